/*
 * Prepares and runs user actions on a sales document card: importing rows from barcodes or barcode
 * files, showing customer credit-limit messages, and setting which row-grid columns are hidden and
 * which header controls are read-only. The read-only rules cover public-administration fields,
 * agents, withholding tax and the transport sheet. The import method packs the document header
 * into a GenericParamEntity and hands it to a modal view, then gathers any per-row import errors
 * into one message. The transport-sheet methods go from the chosen party type (holder, customer,
 * supplier, company) to the editable state and lookup view of the matching field. They reset the
 * stored party when the document is new or modified, then ask AlbeTorCommon for the party data and
 * copy a valid result onto the entity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex;

namespace Pellarex.Vendite
{
    public partial class DocumentoVenditaManager : DocumentoOperativoManager
    {
        /// <summary>
        /// Importazione di righe da BarCode
        /// </summary>
        /// <param name="idRiga"></param>
        private void ImportaRigheDaBarCode(Int32 idRiga, TipoImportazioneBarCode tipoImportazioneBarCode)
        {
            // Builds one parameter bag holding the document header, the warehouse movement setup
            // and the pricing settings. The barcode selection view reads it, so every parameter
            // name must match what that view expects.
            GenericParamEntity tParam = new GenericParamEntity();

            // The import mode goes in as a parameter as well as choosing the view below, so the
            // view knows whether it is reading scanned codes or a file.
            tParam.Parameters.Add(new DataParameter("TipoImportazioneBarCode", DataType.Int, tipoImportazioneBarCode));
            tParam.Parameters.Add(new DataParameter("IdRiga", DataType.Int, idRiga));
            tParam.Parameters.Add(new DataParameter("Deposito1", DataType.String, Entity.Deposito));
            tParam.Parameters.Add(new DataParameter("Causale1", DataType.String, Entity.CausaleMagazzino));

            //verifico l'impostazione del movimento da deposito a deposito della prima causale
            tParam.Parameters.Add(new DataParameter("Causale1_MovimentoDaDepositoADeposito", DataType.Boolean,
                (Entity.CausaleMagazzinoEDI != null && Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)));

            //verifico l'impostazione del flag che sul movimento indica se incide sulla quantita disponibile
            tParam.Parameters.Add(new DataParameter("Causale1_FlagQtaDisponibile", DataType.Int,
                (Entity.CausaleMagazzinoEDI == null ? default(Segno) : Entity.CausaleMagazzinoEDI.FlagQtaDisponibile)));

            //verifico che non siano stati aggiornati i depositi sul movimento stesso
            if (!string.IsNullOrWhiteSpace(Entity.Deposito2))
            {
                // A second warehouse typed on the document takes priority over the default one set
                // on the first causale.
                tParam.Parameters.Add(new DataParameter("Deposito2", DataType.String, Entity.Deposito2));
            }
            else
            {
                // With no causale loaded, Deposito2 is passed as null rather than left out, so the
                // parameter is always present.
                tParam.Parameters.Add(new DataParameter("Deposito2", DataType.String, (Entity.CausaleMagazzinoEDI == null ? null : Entity.CausaleMagazzinoEDI.Deposito2)));
            }

            // The user's second causale is used only when both its code and its loaded EDI object
            // exist; a code whose EDI did not load falls through to the defaults of the first
            // causale.
            if (!string.IsNullOrWhiteSpace(Entity.CausaleMagazzino2) && Entity.CausaleMagazzino2EDI != null)
            {
                // When the first condition holds, the inner null checks below on
                // CausaleMagazzino2EDI always pass.
                tParam.Parameters.Add(new DataParameter("Causale2", DataType.String, Entity.CausaleMagazzino2));

                //verifico l'impostazione del movimento da deposito a deposito della seconda causale
                tParam.Parameters.Add(new DataParameter("Causale2_MovimentoDaDepositoADeposito", DataType.Boolean,
                    (Entity.CausaleMagazzino2EDI != null && Entity.CausaleMagazzino2EDI.MovimentoDaDepositoADeposito)));

                //verifico l'impostazione del flag che sul movimento indica se incide sulla quantita disponibile
                tParam.Parameters.Add(new DataParameter("Causale2_FlagQtaDisponibile", DataType.Int,
                    (Entity.CausaleMagazzino2EDI == null ? default(Segno) : Entity.CausaleMagazzino2EDI.FlagQtaDisponibile)));
            }
            else
            {
                //la causale due non è compilata dall'utente verifico se esiste nelle impostazioni della causale uno
                tParam.Parameters.Add(new DataParameter("Causale2", DataType.String, (Entity.CausaleMagazzinoEDI == null ? null : Entity.CausaleMagazzinoEDI.Causale2)));

                //verifico l'impostazione del movimento da deposito a deposito della seconda causale
                tParam.Parameters.Add(new DataParameter("Causale2_MovimentoDaDepositoADeposito", DataType.Boolean,
                    (Entity.CausaleMagazzinoEDI != null && Entity.CausaleMagazzinoEDI.CausaleMagazzino2 != null && Entity.CausaleMagazzinoEDI.CausaleMagazzino2.MovimentoDaDepositoADeposito)));

                //verifico l'impostazione del flag che sul movimento indica se incide sulla quantita disponibile
                tParam.Parameters.Add(new DataParameter("Causale2_FlagQtaDisponibile", DataType.Int,
                    (Entity.CausaleMagazzinoEDI == null || Entity.CausaleMagazzinoEDI.CausaleMagazzino2 == null ? default(Segno) : Entity.CausaleMagazzinoEDI.CausaleMagazzino2.FlagQtaDisponibile)));
            }

            // The remaining parameters copy header data (type, dates, counterpart, currency, job,
            // agent, commissions, description handling, RAEE and declaration id) so the view can
            // build rows on the same basis as rows entered by hand.
            tParam.Parameters.Add(new DataParameter("TipoFamiglia", DataType.Int, Entity.TipoFamiglia));
            tParam.Parameters.Add(new DataParameter("TipoDocumento", DataType.Int, Entity.TipoDocumento));
            tParam.Parameters.Add(new DataParameter("TipoControparte", DataType.Int, Entity.TipologiaControparte));
            tParam.Parameters.Add(new DataParameter("DataRegistrazione", DataType.Date, Entity.DataRegistrazione));
            tParam.Parameters.Add(new DataParameter("DataDocumento", DataType.Date, Entity.DataDocumento));
            tParam.Parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            tParam.Parameters.Add(new DataParameter("NumeroSconti", DataType.Int, Entity.Impostazioni.NumeroSconti));
            tParam.Parameters.Add(new DataParameter("ValoreUnitarioIvato", DataType.Boolean, Entity.ValoreUnitarioIvato));
            tParam.Parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, Entity.TipologiaAnagrafica));
            tParam.Parameters.Add(new DataParameter("DataCompetenza", DataType.Date, Entity.DataCompetenza));
            tParam.Parameters.Add(new DataParameter("DataListinoDaDataConsegna", DataType.Date, Entity.ProprietaEDI.DataListinoDaDataConsegna));
            tParam.Parameters.Add(new DataParameter("Divisa", DataType.String, Entity.Divisa));
            tParam.Parameters.Add(new DataParameter("Commessa", DataType.String, Entity.Commessa));
            tParam.Parameters.Add(new DataParameter("Sottocommessa", DataType.String, Entity.Sottocommessa));
            tParam.Parameters.Add(new DataParameter("SoggettoDichiarazioneIntento", DataType.Boolean, Entity.SoggettoDichiarazioneIntento));
            tParam.Parameters.Add(new DataParameter("IdAgente", DataType.Int, this.Entity.Agente));
            // The explicit casts need Entity.Impostazioni to be an Impostazioni and ProprietaEDI
            // to be a ProprietaDocumento; any other runtime type throws InvalidCastException here,
            // before any view opens.
            tParam.Parameters.Add(new DataParameter("CategoriaCliFor", DataType.String, ((Impostazioni)Entity.Impostazioni).Categoria));
            tParam.Parameters.Add(new DataParameter("TipoProvvigioneAgente1", DataType.Int,this.Entity.ProprietaVenditaEDI.TipoProvvigioneAgente1));
            tParam.Parameters.Add(new DataParameter("TipoProvvigioneAgente2", DataType.Int,this.Entity.ProprietaVenditaEDI.TipoProvvigioneAgente2));
            tParam.Parameters.Add(new DataParameter("Proprieta", DataType.String, ((ProprietaDocumento)Entity.ProprietaEDI).CodiceProprieta));
            tParam.Parameters.Add(new DataParameter("GestisciDescrizioniAggiuntive", DataType.Boolean, Entity.ProprietaEDI.GestisciDescrizioniAggiuntive));
            tParam.Parameters.Add(new DataParameter("TipoGestioneDescrizioni", DataType.Int, Entity.ProprietaEDI.TipoGestioneDescrizioni));
            tParam.Parameters.Add(new DataParameter("EsplosioneAutomaticaRAEE", DataType.Boolean, Entity.ProprietaEDI.EsplosioneAutomaticaRAEE));
            tParam.Parameters.Add(new DataParameter("IdDichiarazione", DataType.Int, Entity.IdDichiarazione));

            // Scanning mode opens the view without asking for a result, so nothing after it runs
            // for that mode.
            if (tipoImportazioneBarCode == TipoImportazioneBarCode.BarCode)
            {
                //Non voglio avere valori di ritorno
                ClientCommand.ShowModal(MainViews.SelezioneSchemaImportazioneBarCode, null, Entity, tParam, false);
            }
            else
            {
                // File mode returns a BarCodeRigaResult; a null result leaves the document
                // untouched and shows nothing.
                BarCodeRigaResult tResult = ClientCommand.ShowModal<BarCodeRigaResult>(MainViews.SelezioneSchemaImportazioneBarCodeDaFile, null, Entity, tParam, false);
                if (tResult != null)
                {
                    // Error lists of every imported row are merged into one list, so the user sees
                    // a single message instead of one per row.
                    MessageList messageList = new MessageList();

                    foreach (RigaDocumentoCommonResult tRigaResult in tResult.RigheDocumento)
                    {
                        // Rows with a null error list are skipped rather than added.
                        if (tRigaResult.MessaggiErroreImportazione != null)
                            messageList.AddRange(tRigaResult.MessaggiErroreImportazione);
                    }

                    // The message is shown only when at least one row reported an error.
                    if (messageList.Count > 0)
                        ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di importazione del file", -1), messageList);
                }
            }
        }

        /// <summary>
        /// Typed view of the counterpart result; the as cast gives null when mControparteResult
        /// holds another kind of result or is null.
        /// </summary>
        private ClienteResult ClienteResult
        {
            get
            {
                return mControparteResult as ClienteResult;
            }
        }

        /// <summary>
        /// Riporta nella scheda dei clienti tutti i messaggi di errore relativi al fido del cliente
        /// </summary>
        /// <param name="messageList"></param>
        private void ControlloMessaggiFidoDaDuplicazione(MessageList messageList)
        {
            // Null or empty lists show nothing, so callers can pass the messages of a duplication
            // without checking them first.
            if (messageList != null && messageList.Count > 0)
            {
                ClientCommand.ShowUserMessage(new TextItem("Fido:",-1), messageList);
            }
        }

        /// <summary>
        /// Verifca se sono presenti messaggi di errore in riferimento al fiso cliente o se si supera l'esposizione finanziaria
        /// </summary>
        /// <param name="oldValue"></param>
        private bool ControlloMessaggiFido(int oldValue)
        {
            // Copies the customer's stored credit-limit errors into a fresh list and shows them.
            // The method returns false on every path.
            MessageList messageList = new MessageList();

            // No check is made for issued DDTs and sales offers, and none when the customer result
            // carries no error list; ClienteResult must be non-null to reach the last test.
            if (Entity.TipoDocumento != TipologiaDocumento.DDTEmesso && 
                Entity.TipoDocumento != TipologiaDocumento.OffertaDiVendita
                && this.ClienteResult.ErroriFido != null)
            {
                // A list that exists but is empty shows no message.
                if( this.ClienteResult.ErroriFido.Count > 0)
                {
                    foreach (var item in this.ClienteResult.ErroriFido)
                    {
                        messageList.Add(item);
                    }

                    ClientCommand.ShowUserMessage(new TextItem("Fido:", -1), messageList);
                }
            }

            return false;
        }

        private void VisualizzaFidoCliente()
        {
            // Opens the credit card of the document's counterpart; the id is boxed to object to
            // match the ShowCard argument.
            ClientCommand.ShowCard(MainViews.FidoClienti, (object)Entity.IdAnagrafica);
        }

        private void ImpostaVisibilitaColonneConai()
        {
            // The CONAI detail action is shown only when the module is licensed and the customer's
            // settings mark it subject to CONAI; otherwise it is hidden.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Conai) && Entity.Impostazioni.ClienteSoggettoConai)
            {
                // The Contains check before Remove means a column that is already visible is left
                // as it is.
                if (RigheDocumento.HiddenColumns.Contains("Action_CMDettaglioConai"))
                    RigheDocumento.HiddenColumns.Remove("Action_CMDettaglioConai");
            }
            else
            {
                RigheDocumento.HiddenColumns.Add("Action_CMDettaglioConai");
            }
        }

        /// <summary>
        /// Impostazione della visibilità delle colonne relative ai calcoli Agenti
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneAgenti()
        {
            // The agent columns are shown only with the Agenti module licensed and an agent set on
            // the document; an agent id of 0 counts as no agent and hides all three columns.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Agenti) && Entity.Agente != 0)
            {
                if (RigheDocumento.HiddenColumns.Contains("Action_CMDettaglioAgenti"))
                    RigheDocumento.HiddenColumns.Remove("Action_CMDettaglioAgenti");

                if (RigheDocumento.HiddenColumns.Contains("ImportoScontoAgenti"))
                    RigheDocumento.HiddenColumns.Remove("ImportoScontoAgenti");

                if (RigheDocumento.HiddenColumns.Contains("ImportoProvvigioneAgenti"))
                    RigheDocumento.HiddenColumns.Remove("ImportoProvvigioneAgenti");
            }
            else
            {
                // The three agent columns are always hidden together, matching the three that are
                // shown together above.
                RigheDocumento.HiddenColumns.Add("Action_CMDettaglioAgenti");
                RigheDocumento.HiddenColumns.Add("ImportoProvvigioneAgenti");
                RigheDocumento.HiddenColumns.Add("ImportoScontoAgenti");
            }
        }

        /// <summary>
        /// Impostazione della visibilità della colonna Ritenuta Acconto
        /// </summary>
        private void ImpostaVisibilitaColonnaSoggettoRitenutaAcconto()
        {
            // Follows the document footer: the withholding column is visible only while the footer
            // marks the document as subject to withholding tax.
            if (Entity.CodaDocumento.SoggettoARitenutaAccontoAttiva)
            {
                if (RigheDocumento.HiddenColumns.Contains("SoggettoARitenutaAccontoAttiva"))
                    RigheDocumento.HiddenColumns.Remove("SoggettoARitenutaAccontoAttiva");
            }
            else
            {
                RigheDocumento.HiddenColumns.Add("SoggettoARitenutaAccontoAttiva");
            }
        }

        private void AbilitaControlliPA()
        {
            // PA fields are editable only for public-body counterparts; the document PA state
            // stays editable in every case.
            try
            {
                if (this.Entity.Impostazioni.IsEntePubblico)
                {
                    this.ControlliPA.IsReadOnly = false;
                    // CodiceDestinatario is unlocked only here and is not locked in the else
                    // branch, so it keeps whatever state it had before.
                    this.CodiceDestinatario.IsReadOnly = false;
                }
                else
                {
                    this.ControlliPA.IsReadOnly = true;
                }

                this.StatoDocumentoPA.IsReadOnly = false;
                //nascondo lo stato "la prestazione non e' ancora conclusa"
                this.StatoDocumentoPA.HiddenValues.Add(8);
            }
            catch (Exception ex)
            {
                // Notes whether Impostazioni was null plus the document type and id, so a failure
                // in these lines can be traced to a document.
                StringBuilder tStrB = new StringBuilder();
                tStrB.AppendLine("Eccezione: " + ex.Data.ToString());
                if (this.Entity.Impostazioni == null)
                {
                    tStrB.AppendLine("Impostazioni a null");
                }
                else
                {
                    tStrB.AppendLine("Coda a null");
                }

                tStrB.AppendLine("Itemname: " + this.Entity.TipoDocumento.ToString());
                tStrB.AppendLine("PK: " + this.Entity.IdDocumento.ToString());

                // The note is stored Base64-encoded in the exception's Data under DebugData, and
                // throw; rethrows the same exception with its stack trace.
                ex.Data.Add("DebugData", Convert.ToBase64String(Encoding.UTF8.GetBytes(tStrB.ToString())));

                throw;
            }

        }

        private void AbilitazioneAgentiInTesta()
        {
            // Without the Agenti license the read-only state of these fields is not changed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Agenti))
            {
                // The second agent and both area managers can be edited only when the document
                // manages agents in its header.
                IdAgente2.IsReadOnly = !Entity.GestioneAgentiinTesta;
                IdCapoArea1.IsReadOnly = !this.Entity.GestioneAgentiinTesta;
                IdCapoArea2.IsReadOnly = !this.Entity.GestioneAgentiinTesta;
            }
        }

        public void AbilitaControlliRitenutaAcconto()
        {
            // Every withholding control is locked first and unlocked only if the conditions below
            // hold, so each call starts from a known state.
            RitenutaRicevutaFiscale.IsReadOnly = true;
            SoggettoARitenutaAccontoAttiva.IsReadOnly = true;
            // A chained assignment: both tax type and payment reason take the read-only value of
            // SoggettoARitenutaAccontoAttiva, here true.
            this.CDTipoRitenuta.IsReadOnly = this.CDCausalePagamento.IsReadOnly = SoggettoARitenutaAccontoAttiva.IsReadOnly;
            CalcoliManuali.IsReadOnly = true;

            // Withholding applies only to customer documents that are not VAT declarations,
            // customer orders or issued DDTs, and only when the company itself has withholding
            // enabled.
            if (this.Entity.TipoDocumento != TipologiaDocumento.DichiarazioneIVA &&
                    this.Entity.TipoDocumento != TipologiaDocumento.OrdineDaCliente &&
                    this.Entity.TipoDocumento != TipologiaDocumento.DDTEmesso &&
                    this.Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente &&
                    this.Entity.CodaDocumento.AziendaSoggettoRitenutaAccontoAttiva)
            {
                RitenutaRicevutaFiscale.IsReadOnly = false;

                // For example, a customer invoice with company and document both subject and
                // manual calculation on leaves all five controls editable; with manual off, only
                // CalcoliManuali stays locked.
                if (this.Entity.CodaDocumento.SoggettoARitenutaAccontoAttiva)
                {
                    SoggettoARitenutaAccontoAttiva.IsReadOnly = false;
                    this.CDTipoRitenuta.IsReadOnly = this.CDCausalePagamento.IsReadOnly = SoggettoARitenutaAccontoAttiva.IsReadOnly;

                    if (this.Entity.CodaDocumento.RitenutaAccontoManuale)
                    {
                        CalcoliManuali.IsReadOnly = false;
                    }
                }
                else
                {
                    // The document is not subject: the flags are set again to the same read-only
                    // state, so tax type and payment reason stay locked.
                    SoggettoARitenutaAccontoAttiva.IsReadOnly = true;
                    CalcoliManuali.IsReadOnly = true;
                    this.CDTipoRitenuta.IsReadOnly = this.CDCausalePagamento.IsReadOnly = SoggettoARitenutaAccontoAttiva.IsReadOnly;
                }
            }
        }

        /// <summary>
        /// Passing true makes the transport-sheet fields read-only. Committente and proprietario
        /// also stay locked for the company and holder types, whose data does not come from a
        /// picked counterpart.
        /// </summary>
        private void AbilitaControlliSchedaDiTrasporto(Boolean abilitaScheda)
        {
            SchedaDiTrasposto.IsReadOnly = abilitaScheda;
            IdCommittente.IsReadOnly = abilitaScheda || this.Entity.CodaDocumento.TipoCommittente == TipoAnagraficaSchedaTrasporto.Azienda || this.Entity.CodaDocumento.TipoCommittente == TipoAnagraficaSchedaTrasporto.Intestatario;
            IdCaricatore.IsReadOnly = abilitaScheda;
            IdProprietarioMerce.IsReadOnly = abilitaScheda || this.Entity.CodaDocumento.TipoProprietarioMerce == TipoAnagraficaSchedaTrasporto.Azienda || this.Entity.CodaDocumento.TipoProprietarioMerce == TipoAnagraficaSchedaTrasporto.Intestatario;
            IdVettoreSchedaTrasporto.IsReadOnly = abilitaScheda;
        }

        private void ImpostaCommittente()
        {
            // Each committente type sets whether a counterpart may be picked and, for customers
            // and suppliers, which list the lookup opens.
            switch (this.Entity.CodaDocumento.TipoCommittente)
            {
                case TipoAnagraficaSchedaTrasporto.Intestatario:
                    IdCommittente.IsReadOnly = true;
                    break;
                case TipoAnagraficaSchedaTrasporto.Cliente:
                    IdCommittente.IsReadOnly = false;
                    this.IdCommittente.ViewName = MainViews.AnagraficaClienti;
                    break;
                case TipoAnagraficaSchedaTrasporto.Fornitore:
                    IdCommittente.IsReadOnly = false;
                    this.IdCommittente.ViewName = MainViews.AnagraficaFornitori;
                    break;
                case TipoAnagraficaSchedaTrasporto.Azienda:
                    IdCommittente.IsReadOnly = true;
                    // For the company type the company data is requested at once, with no
                    // counterpart id.
                    ImpostaDatiSchedaTrasporto(TipoDatoSchedaTrasporto.Committente, true, false);
                    break;
                default:
                    IdCommittente.IsReadOnly = true;
                    break;
            }

            // When the document is new or modified, changing the type drops the committente picked
            // before, since it may belong to the other list.
            if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
            {
                this.Entity.CodaDocumento.Committente = 0;

                // The text data is not reset for the company type, because the switch above has
                // just requested company data for it.
                if (this.Entity.CodaDocumento.TipoCommittente != TipoAnagraficaSchedaTrasporto.Azienda)
                {
                    this.Entity.CodaDocumento.DatiCommittente = String.Empty;
                }
            }
        }

        private void ImpostaProprietarioMerce()
        {
            // Same logic as the committente, applied to the owner of the goods.
            switch (this.Entity.CodaDocumento.TipoProprietarioMerce)
            {
                case TipoAnagraficaSchedaTrasporto.Intestatario:
                    IdProprietarioMerce.IsReadOnly = true;
                    break;
                case TipoAnagraficaSchedaTrasporto.Cliente:
                    IdProprietarioMerce.IsReadOnly = false;
                    this.IdProprietarioMerce.ViewName = MainViews.AnagraficaClienti;
                    break;
                case TipoAnagraficaSchedaTrasporto.Fornitore:
                    IdProprietarioMerce.IsReadOnly = false;
                    this.IdProprietarioMerce.ViewName = MainViews.AnagraficaFornitori;
                    break;
                case TipoAnagraficaSchedaTrasporto.Azienda:
                    IdProprietarioMerce.IsReadOnly = true;
                    // For the company type, owner data are requested from the company right away.
                    ImpostaDatiSchedaTrasporto(TipoDatoSchedaTrasporto.Proprietario, true, false);
                    break;
                default:
                    IdProprietarioMerce.IsReadOnly = true;
                    break;
            }

            // On new or modified documents a type change clears the owner id, and clears the text
            // data unless the type is company.
            if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
            {
                this.Entity.CodaDocumento.ProprietarioMerce = 0;

                if (this.Entity.CodaDocumento.TipoProprietarioMerce != TipoAnagraficaSchedaTrasporto.Azienda)
                {
                    this.Entity.CodaDocumento.DatiProprietarioMerce = String.Empty;
                }
            }
        }

        /// <summary>
        /// When azienda is true, the data comes from the company and no counterpart id is used.
        /// When daProprieta is true, the id comes from document defaults (first carrier, document
        /// customer, sales property loader) rather than from the transport-sheet fields.
        /// </summary>
        /// <summary>
        /// Data of the party the user picked on the transport sheet (not the company's); with
        /// daProprieta the party comes from the document's properties.
        /// </summary>
        private void ImpostaDatiSchedaTrasporto(TipoDatoSchedaTrasporto tipoDato, Boolean daProprieta = false)
        {
            // Shorthand for the non-company case: forwards with azienda set to false.
            ImpostaDatiSchedaTrasporto(tipoDato, false, daProprieta);
        }

        private void ImpostaDatiSchedaTrasporto(TipoDatoSchedaTrasporto tipoDato, Boolean azienda, Boolean daProprieta)
        {
            // The id stays 0 for company data and for any tipoDato the switch below does not
            // handle.
            Int32 idAnagrafica = 0;
            if (!azienda)
            {
                switch (tipoDato)
                {
                    // Carrier: Vettore1 of the document when daProprieta is set, otherwise the
                    // carrier picked on the transport sheet.
                    case TipoDatoSchedaTrasporto.Vettore:
                        if (daProprieta)
                            idAnagrafica = Entity.CodaDocumento.Vettore1;
                        else
                            idAnagrafica = Entity.CodaDocumento.VettoreSchedaTrasporto;
                        break;
                    case TipoDatoSchedaTrasporto.Committente:
                    case TipoDatoSchedaTrasporto.Proprietario:
                        // Committente and proprietario share one case: with daProprieta both take
                        // the document's counterpart, otherwise the id stored for that role.
                        if (daProprieta)
                            idAnagrafica = Entity.IdAnagrafica;
                        else
                            idAnagrafica = (tipoDato == TipoDatoSchedaTrasporto.Committente ? Entity.CodaDocumento.Committente : Entity.CodaDocumento.ProprietarioMerce);
                        break;
                    case TipoDatoSchedaTrasporto.Caricatore:
                        // Loader: the one from the sales property with daProprieta, otherwise the
                        // one stored on the document footer.
                        if (daProprieta)
                            idAnagrafica = Entity.ProprietaVenditaEDI.Caricatore;
                        else
                            idAnagrafica = Entity.CodaDocumento.Caricatore;
                        break;
                }
            }

            SchedaTrasportoResult tResult = null;
            // Company data use the overload with no counterpart id; every other case passes the id
            // resolved above, which may be 0.
            if (azienda)
            {
                tResult = AlbeTorCommon.GetSchedaTrasportoResult(this.mServerCommand.AlbeTor, tipoDato, daProprieta);
            }
            else
            {
                tResult = AlbeTorCommon.GetSchedaTrasportoResult(this.mServerCommand.AlbeTor, idAnagrafica, tipoDato, daProprieta);
            }

            // Only a valid result is copied onto the entity, so an invalid lookup leaves the
            // existing transport-sheet data as they were.
            if (tResult.IsValid)
            {
                Entity.ImpostaDatiSchedaTrasporto(tResult, tipoDato);
            }
        }
    }
}
