/*
 * Decides when the analytic-movement actions are enabled, checks a document card action before it
 * runs, and sends each action to its handler. OnBeforeAction returns a one-item MessageList when a
 * check fails and null otherwise. For "Save" it fills the ConfermaDocumento entity, shows it as a
 * modal and copies the options the user picked into Entity.OpzioniDocumento. These steps share the
 * fields mConfermaDocumentoEntity and mConfermaDocumentoEntityResult and must run in that order.
 * OnAction switches on the action string, and many of its cases work on the current row taken from
 * RigheDocumento.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Listini;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Produzione;
using Pellarex.Terzisti;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        #region Metodi on_action
        /// <summary>
        /// Enables the commessa analytic movement action only when a commessa causale is set, the
        /// document has GeneraMovimentoCommessa on, and there is something to move: at least one
        /// row with GeneraMovimentoAnaliticoCom, or commessa expenses reported by
        /// GeneraMovAnaComSpese.
        /// </summary>
        protected virtual bool OnAllowAction_MovimentoAnaliticoCom()
        {
            if (String.IsNullOrWhiteSpace(Entity.CodCausaleCommessa))
                return false;

            bool result = (!String.IsNullOrWhiteSpace(Entity.CodCausaleCommessa) &&
                Entity.GeneraMovimentoCommessa && (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(r => r.GeneraMovimentoAnaliticoCom).Count() > 0 || Entity.GeneraMovAnaComSpese())
                );

            // In entity state None the action is also allowed only once the commessa movements
            // exist (MovimentiComGenerati). In any other state the earlier conditions alone
            // decide.
            if (this.Entity.EntityState == CardEntityState.None)
                result = result && Entity.MovimentiComGenerati;

            return result;
        }

        /// <summary>
        /// Works like the commessa check but uses GeneraMovimentoCentroDiCosto, the rows'
        /// GeneraMovimentoAnaliticoCDC and GeneraMovAnaCdcSpese. When the company parameter
        /// GeneraCDCSoloSeGeneraContabilita is on, the document type must also be one of the eight
        /// listed below. For example, with the parameter on and a type outside the list, the result
        /// is false whatever the rows hold.
        /// </summary>
        private bool OnAllowAction_MovimentiAnaliticiCDC()
        {
            // With Impostazioni or ParametriAziendaAnaliticaEDI null, the type gate is skipped
            // rather than failing.
            if (this.Entity.Impostazioni != null && this.Entity.Impostazioni.ParametriAziendaAnaliticaEDI != null &&
                this.Entity.Impostazioni.ParametriAziendaAnaliticaEDI.GeneraCDCSoloSeGeneraContabilita)
            {
                bool verificaGeneraCDC = false;
                // Types not listed keep verificaGeneraCDC false and make the method return false
                // at once.
                switch (Entity.TipoDocumento)
                {
                    case TipologiaDocumento.FN:
                    case TipologiaDocumento.NG:
                    case TipologiaDocumento.RM:
                    case TipologiaDocumento.RT:
                    case TipologiaDocumento.OP:
                    case TipologiaDocumento.ON:
                    case TipologiaDocumento.CP:
                    case TipologiaDocumento.CU:
                        verificaGeneraCDC = true;
                        break;
                }
                if (!verificaGeneraCDC)
                    return false;
            }

            // The gate checks the commessa causale (CodCausaleCommessa), so cost-centre movements
            // also need it set.
            if (String.IsNullOrWhiteSpace(Entity.CodCausaleCommessa))
                return false;

            bool result = (!String.IsNullOrWhiteSpace(Entity.CodCausaleCommessa) &&
                Entity.GeneraMovimentoCentroDiCosto && (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(r => r.GeneraMovimentoAnaliticoCDC).ToList().Count() > 0 || Entity.GeneraMovAnaCdcSpese())
                );

            // As for commessa movements, in state None the movements must already have been
            // generated.
            if (this.Entity.EntityState == CardEntityState.None)
                result = result && Entity.MovimentiCDCGenerati;

            return result;
        }

        /// <summary>
        /// Factory hook used by CompilaConfermaDocumentoEntity. An override can supply a derived
        /// OperazioniDocumenti without changing the Save flow.
        /// </summary>
        protected virtual OperazioniDocumenti GetOperazioniDocumenti()
        {
            return new OperazioniDocumenti();
        }

        /// <summary>
        /// Runs per action before OnAction. A returned MessageList carries the error or warning for
        /// the user, and null means no check failed for that action.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "ApriScadenze":
                    // Payment terms are required only when maturities are not manual. Example:
                    // ScadenzeManuali false and CondizionePagamento blank gives an error bound to
                    // the CondizionePagamento field.
                    if (!this.Entity.ScadenzeManuali && string.IsNullOrWhiteSpace(this.Entity.CondizionePagamento))
                    {
                        return new MessageList() { new MessageItem("Impostare la condizione di pagamento", -1, "CondizionePagamento", MessageType.Error) };
                    }
                    break;
                case "CMInserimentoMultiploProdotti":
                    // For a normal causale the single Deposito is required. With no causale loaded
                    // (CausaleMagazzinoEDI null) neither branch checks anything.
                    if (Entity.CausaleMagazzinoEDI != null && !Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito &&
                        string.IsNullOrWhiteSpace(Entity.Deposito))
                    {
                        return new MessageList() { new MessageItem("E' necessario impostare il deposito", -1, MessageType.Warning) };
                    }
                    else if (Entity.CausaleMagazzinoEDI != null && Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                    {
                        // For warehouse-to-warehouse movements, each side needs its warehouse only
                        // when that side unloads stock (availability flag Negativo).
                        if ((Entity.CausaleMagazzinoEDI.FlagQtaDisponibile == Segno.Negativo && string.IsNullOrWhiteSpace(Entity.Deposito)) ||
                            (Entity.CausaleMagazzino2EDI.FlagQtaDisponibile == Segno.Negativo && string.IsNullOrWhiteSpace(Entity.Deposito2)))
                        {
                            return new MessageList() { new MessageItem("E' necessario impostare il deposito di scarico", -1, MessageType.Warning) };
                        }
                    }
                    break;
                case "Save":
                    // Save flow: load the confirmation template from the server, fill it with this
                    // document's state, then show it modally. The template must be assigned first
                    // because CompilaConfermaDocumentoEntity writes into mConfermaDocumentoEntity.
                    mConfermaDocumentoEntity = mServerCommand.GetEntity<ConfermaDocumentoEntity>("ConfermaDocumento");
                    CompilaConfermaDocumentoEntity();
                    mConfermaDocumentoEntityResult = this.ClientCommand.ShowModal<ConfermaDocumentoEntity>("ConfermaDocumento",
                        mConfermaDocumentoEntity, null, null) as ConfermaDocumentoEntity;
                    // A null modal result is treated as cancellation, and the returned message
                    // leaves the document options untouched.
                    if (mConfermaDocumentoEntityResult == null)
                        return new MessageList() { new MessageItem("Salvataggio Annullato", -1) };
                    // The options are copied only after a non-null result, which
                    // ImpostaOpzioniDaConfermaDocumento depends on because it reads the result
                    // without a null check.
                    ImpostaOpzioniDaConfermaDocumento();                        
                    break;
                case "Duplicate":
                    // Duplicating a document in a currency other than the user's base currency
                    // only informs the user about the recalculation at today's rate; it never
                    // blocks the action.
                    if (Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current))
                        this.ClientCommand.ShowUserMessage(new TextItem("Il Documento verrà ricalcolato con il cambio valido alla data odierna", -1));
                    break;
                case "CMEsplosioneDistintaBase":
                case "SKEsplosioneDistintaBase":
                case "CMEsplosioneDistintaBaseKit":
                case "CMEsplosioneDistintaBaseBundle":
                    // All bill-of-materials explosion actions need a non-zero quantity on the
                    // current row. When there is no current row (r null), no message is returned.
                    var r = RigheDocumento.CurrentItem as RigaDocumentoOperativo;
                    if (r != null && r.Quantita == 0)
                    {
                        return new MessageList() { new MessageItem("Impostare una quantità diversa da zero", -1, MessageType.Warning) };
                    }
                    break;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Moves the five operation flags chosen in the confirmation modal into the document
        /// options used by the save. It requires mConfermaDocumentoEntityResult to be set.
        /// </summary>
        protected virtual void ImpostaOpzioniDaConfermaDocumento()
        {
            Entity.OpzioniDocumento.NumeraDocumento = mConfermaDocumentoEntityResult.NumeraDocumento;
            Entity.OpzioniDocumento.RegistraDocumento = mConfermaDocumentoEntityResult.RegistraDocumento;
            Entity.OpzioniDocumento.RegistraMagazzino = mConfermaDocumentoEntityResult.RegistraMagazzino;
            Entity.OpzioniDocumento.AggiornaValoriMagazzino = mConfermaDocumentoEntityResult.AggiornaValoriMagazzino;
            Entity.OpzioniDocumento.StampaDocumento = mConfermaDocumentoEntityResult.StampaDocumento;
        } 

        /// <summary>
        /// Builds the operations object through the overridable factory, configures it from the
        /// document's current state, and attaches it to the confirmation entity shown at Save.
        /// </summary>
        protected virtual void CompilaConfermaDocumentoEntity()
        {
            OperazioniDocumenti op = GetOperazioniDocumenti();
            op.SetOperazioniDocumenti(ImpostaOperazioniDocumentiParamEntity());
            mConfermaDocumentoEntity.SetOperazioniDocumenti(op);
        }

        /// <summary>
        /// Describes the document's current state (type, accompanying flag, emitted, registered,
        /// warehouse-posted, printed) and starts every requested operation as false. This state is
        /// what SetOperazioniDocumenti receives.
        /// </summary>
        protected virtual OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            return new OperazioniDocumentiParamEntity()
            {
                TipoDocumento = Entity.TipoDocumento,
                Accompagnatoria = Entity.Accompagnatoria,
                DocumentoEmesso = Entity.Emesso,
                DocumentoRegistrato = Entity.Registrato,
                DocumentoRegistratoMagazzino = Entity.Magazzino,
                DocumentoStampato = Entity.Stampato,
                AggiornaValoriMagazzino = false,
                NumeraDocumento = false,
                RegistraDocumento = false,
                RegistraMagazzino = false,
                StampaDocumento = false
            };
        }
        #endregion

        #region Metodi on_action
        /// <summary>
        /// Dispatches card and context-menu actions. The current row is cast with "as" and can be
        /// null; the cases that read r's members assume a row is selected.
        /// </summary>
        protected override void OnAction(string action)
        {
            var r = RigheDocumento.CurrentItem as RigaDocumentoOperativo;

            switch (action)
            {
                case "NoteControparte":
                    // Counterparty notes are inserted only when a counterparty is set
                    // (IdAnagrafica > 0). The notes already held in mControparteResult are reused
                    // when present; otherwise they are loaded as supplier notes for a Fornitore
                    // and as client notes for any other type.
                    if (Entity.IdAnagrafica > 0)
                    {
                        List<Nota> note = null;
                        if(mControparteResult == null )
                            note = AlbeTorCommon.GetNotaArray(mServerCommand.AlbeTor, Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore ? TipoNote.Fornitore : TipoNote.Cliente, Entity.TipoDocumento, Entity.IdAnagrafica);
                        else
                            note = mControparteResult.Note;
                        Entity.InserisciNoteControparte(note);
                    }
                    break;
                case "ApriScadenze":
                    ApriScadenze();
                    break;
                case "ChiudiScadenze":
                    ChiudiScadenze();
                    break;
                case "MovimentoMagazzino":
                    VisualizzaMovimentoMagazzino();
                    break;
                case "PrimaNota":
                    VisualizzaPrimaNota();
                    break;
                case "FiscalitaAgevolata":
                    ApriFiscalitaAgevolata();
                    break;
                case "VisualizzaAttivita":
                    VisualizzaAttivita();
                    break;
                case "InserisciAttivita":
                    InserisciAttivita();
                    break;
                case "MovimentiAnaliticiCDC":
                    ApriMovimentiAnaliticiCDC();
                    break;
                case "MovimentoAnaliticoCom":
                    ApriMovimentoAnaliticoCom();
                    break;
                case "SituazioneClienti":
                    ApriStampaSituazioneClienti();
                    break;
                case "SituazioneFornitori":
                    ApriStampaSituazioneFornitori();
                    break;
                case "CMStampaEtichetteBarCodeDocumenti":
                    ApriStampaEtichetteBarCode();
                    break;
                case "RicalcolaFixing":
                    CalcolaFixing();
                    break;
                case "CalcolaSpeseTrasporto":
                    CalcolaSpeseTrasporto();
                    break;
                case "CMRiapplicaDefault":
                    RicalcolaDefaultRigheDocumento();
                    break;
                case "CMRicalcoloProvvigioni":
                    RicalcolaProvvigioniAgenti();
                    break;
                case "CMRicalcolaTotali":
                    // Recomputes the rows through the entity itself, without the row-by-row
                    // CalcolaTotaliRiga call used by the price actions below.
                    this.Entity.RicalcolaRighe();
                    break;
                case "CMCruscottoArticoli":
                    // The item dashboard opens for the current row's article and first warehouse,
                    // at the date returned by DeterminaDataCalcolo. A null server entity means
                    // nothing is shown.
                    var paramCA = new CruscottoArticoliParamEntity();
                    paramCA.Articolo = r.Articolo;
                    paramCA.Deposito = r.Deposito1;
                    paramCA.DataCalcolo = Entity.DeterminaDataCalcolo(Entity.DataDocumento, Entity.DataRegistrazione);

                    var ortoCA = mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", paramCA);
                    if (ortoCA == null)
                        break;
                    this.ClientCommand.ShowDataView("MonitorArticoli", ortoCA, null);
                    break;
                case "CMClientiProdotto":
                    ClientCommand.ShowActiveCard("ProdottiClienti", r.Articolo);
                    break;
                case "CMFornitoriProdotto":
                    ClientCommand.ShowActiveCard("ProdottiFornitori", r.Articolo);
                    break;
                case "CMImportaProdotti":
                    ImportaRigheDaFile(r.IdRiga, false);
                    break;
                case "CMImportaNote":
                    ImportaNoteDaFile(r.NumeroRiga);
                    break;
                case  "CMIncollaRigheDaXls":
                    ImportaRigheDaFile(r.IdRiga, true);
                    break;
                case "CMInserisciNoteProdotto":
                    // Inserts the article's notes at the current row's position, using its
                    // NumeroRiga and IdRiga. A null result means there are no notes and nothing is
                    // inserted.
                    var noteProdotto = AlbeTorCommon.GetNotaArray(mServerCommand.AlbeTor, TipoNote.Articolo, Entity.TipoDocumento, r.Articolo);
                    if (noteProdotto == null)
                        break;
                    Entity.InserisciNote(noteProdotto, false, r.NumeroRiga, r.IdRiga);
                    break;
                case "CMArticoliEquivalenti":
                    var artParam = new Pellarex.Common.ArticoliEquivalentiParamEntity();
                    artParam.Articolo = r.Articolo;
                    artParam.Deposito = r.Deposito1;
                    artParam.UnitaMisuraBase = r.UnitaMisuraBase;
                    // Availability is computed at the document date, falling back to the
                    // registration date when the document date is the null date.
                    if (!DBHelper.IsNullDate(Entity.DataDocumento))
                        artParam.DataCalcoloDisponibile =  Entity.DataDocumento;
                    else
                        artParam.DataCalcoloDisponibile =  Entity.DataRegistrazione;

                    // A null selection means the modal was closed without a choice. Otherwise the
                    // article is replaced and the same handler as a manual article edit runs, so
                    // the row's dependent fields follow the new article.
                    var prodotto = ClientCommand.ShowModal<string>("ArticoliEquivalenti", null, null, artParam);
                    if (prodotto == null)
                        break;

                    r.Articolo = prodotto;
                    OnDataSlaveChanged_Articolo(r);
                    break;
                case "CMEsplosioneDistintaBase":
                    EsplosioneDistintaBase(r);
                    break;
                case "CMEsplosioneDistintaBaseKit":
                    EsplosioneDistintaBaseKit(r);
                    break;
                case "CMEsplosioneDistintaBaseBundle":
                    EsplosioneDistintaBaseBundle(r);
                    break;
                case "CMImplodiDistintaBase":
                    ImplodiDistintaBase(r);
                    break;
                case "CMDistintaBase":
                    ApriDistintaBase(r.TipoDistinta, r.Articolo, r.IdRevisioneSemilavorato);
                    break;
                case "CMPeriodoCompetenza":
                    VisualizzaPeriodoCompetenza(r);
                    break;
                case "CMArticoliListini":
                    ClientCommand.ShowActiveCard("ArticoloListini", r.Articolo);
                    break;
                case "CMAssociaNote":
                    VisualizzaAssociazioneNote();
                    break;
                case "CMStoricoPrezzi":
                    var paramSP = new StoricoPrezziParamEntity()
                    {
                        Articolo = r.Articolo,
                        IdAnagrafica = Entity.IdAnagrafica,
                        TipoAnagrafica = Entity.TipologiaAnagrafica,
                        UnitaMisura = r.UnitaMisura,
                        TipoDocumento = Entity.TipoDocumento,
                        Quantita = r.Quantita
                    };

                    var confg = AlbeTorCommon.GetParametriAziendaConti(mServerCommand.AlbeTor);

                    // The price-history window ends at the document date, or the registration date
                    // when the document date is null. With NumeroMesiStoricoPrezzi = 6, DataDa
                    // lies six months before DataA.
                    DateTime date = DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione : Entity.DataDocumento;
                    paramSP.DataDa = date.AddMonths(-confg.NumeroMesiStoricoPrezzi);
                    paramSP.DataA = date;
                    paramSP.NumeroSconti = Entity.Impostazioni.NumeroSconti;

                    var resSP = ClientCommand.ShowModal<StoricoPrezziResult>("StoricoPrezzi", null, null, paramSP);
                    if (resSP == null)
                        break;

                    // Price, discounts and unit of measure are copied from the chosen history
                    // entry before the branch, so both paths below use them.
                    r.ValoreUnitario = resSP.ValoreUnitario;
                    r.ScontoAValore = resSP.ScontoAValore;
                    r.Sconto1 = resSP.Sconto1;
                    r.Sconto2 = resSP.Sconto2;
                    r.Sconto3 = resSP.Sconto3;
                    r.Sconto4 = resSP.Sconto4;
                    r.UnitaMisura = resSP.UnitaMisura;

                    // With NuovaRiga the current row also takes the history entry's product and
                    // quantity and goes through InserimentoRigaStoricoPrezzi. Otherwise only this
                    // row's totals and then the document totals are recomputed.
                    if (resSP.NuovaRiga)
                    {
                        r.Articolo = resSP.Prodotto;
                        r.Quantita = resSP.Quantita;
                        InserimentoRigaStoricoPrezzi(r);
                    }
                    else
                    {
                        // Row totals depend on the document exchange rate, the rate of the row's
                        // VAT code, VAT-inclusive pricing and the agent details.
                        // CalcolaTotali(false) must follow so the document totals reflect the new
                        // row values.
                        Entity.CalcolaTotaliRiga(r, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento,
                            Entity.CastellettoIvaEDI.LeggiAliquotaIva(r.Iva), Entity.ValoreUnitarioIvato, Entity.QuadraImpostaInValuta,
                            Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
                        CalcolaTotali(false);
                    }
                    break;
                case "CMInserimentoMultiploProdotti":
                    VisualizzaInserimentoMultiploProdotti();
                    break;
                case "CMAttribuzioneMatricole":
                    AttribuisciMatricole();
                    break;
                case "CMModificaMassivaRighe":
                    ModificaMassivaRighe();
                    break;
                case "CMListiniProdotto":
                    // Parameters for the price-list detail picker: the current article and
                    // promotion, the document date and currency, and whether unit values are
                    // VAT-inclusive. idListinoAcquisto is passed as 0 and FromWidget as false. The
                    // last ShowModal argument is true when the entity state is None.
                    var paramList = new GenericParamEntity();
                    paramList.Parameters.Add(new DataParameter("idAnagrafica", DataType.Int, Entity.IdAnagrafica));
                    paramList.Parameters.Add(new DataParameter("idListinoAcquisto", DataType.Int, 0));
                    paramList.Parameters.Add(new DataParameter("prodotto", DataType.String, r.Articolo));
                    paramList.Parameters.Add(new DataParameter("descrizione", DataType.String, r.Descrizione));
                    paramList.Parameters.Add(new DataParameter("dataListino", DataType.Date, Entity.DataDocumento));
                    paramList.Parameters.Add(new DataParameter("idPromozione", DataType.Int, r.IdPromozione));
                    paramList.Parameters.Add(new DataParameter("FromWidget", DataType.Boolean, false));
                    paramList.Parameters.Add(new DataParameter("Ivato", DataType.Boolean, Entity.ProprietaEDI.TipoValoreUnitario == TipoValoreUnitario.Ivato));
                    paramList.Parameters.Add(new DataParameter("Divisa", DataType.String, Entity.Divisa));
                    paramList.Parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, Entity.TipologiaAnagrafica));
                    var resultsList = ClientCommand.ShowModal<ListinoDettaglioSelezioneResult>("ListinoRigaInfoDettaglioSelezione", null, null, paramList, Entity.EntityState == CardEntityState.None);

                    if (resultsList == null)
                        break;
                    // Price, unit and price-list id always come from the selection. Discounts are
                    // taken only when the selection says ApplicaSuSconti.
                    r.ValoreUnitario = resultsList.ValoreUnitario;
                    r.UnitaMisura = resultsList.UnitaMisura;
                    r.IdListino = resultsList.IdListino;
                    if (resultsList.ApplicaSuSconti)
                    {
                        // A zero discount overwrites the row only when ScontoZeroSignificativo is
                        // set. Example: selection Sconto2 = 0 with the flag off keeps the row's
                        // existing Sconto2; with the flag on it resets it to 0.
                        if (resultsList.ScontoAValore != 0 || (resultsList.ScontoAValore == 0 && Entity.ProprietaEDI.ScontoZeroSignificativo))
                            r.ScontoAValore = resultsList.ScontoAValore;
                        if (resultsList.Sconto1 != 0 || (resultsList.Sconto1 == 0 && Entity.ProprietaEDI.ScontoZeroSignificativo))
                            r.Sconto1 = resultsList.Sconto1;
                        if (resultsList.Sconto2 != 0 || (resultsList.Sconto2 == 0 && Entity.ProprietaEDI.ScontoZeroSignificativo))
                            r.Sconto2 = resultsList.Sconto2;
                        if (resultsList.Sconto3 != 0 || (resultsList.Sconto3 == 0 && Entity.ProprietaEDI.ScontoZeroSignificativo))
                            r.Sconto3 = resultsList.Sconto3;
                        if (resultsList.Sconto4 != 0 || (resultsList.Sconto4 == 0 && Entity.ProprietaEDI.ScontoZeroSignificativo))
                            r.Sconto4 = resultsList.Sconto4;

                    }

                    // Totals are recomputed even when discounts were not applied, because the unit
                    // value and unit of measure have changed.
                    Entity.CalcolaTotaliRiga(r, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento,
                        Entity.CastellettoIvaEDI.LeggiAliquotaIva(r.Iva), Entity.ValoreUnitarioIvato, Entity.QuadraImpostaInValuta,
                        Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
                    CalcolaTotali(false);
                      break;
                case "SKIncollaRigheXLS":
                    ImportaRigheDaFile(r.IdRiga, true);
                    break;
                case "SKTipoRigaLavorazione":
                    // The external-processing row type is set only when the Terzisti or Luogo
                    // module is licensed; otherwise the action changes nothing.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Terzisti) || LicenseHelper.IsEnabled(ModuliGestionali.Luogo))
                        r.TipoRiga = TipoRigaDocumento.LavorazioneEsterna;
                    break;
                case "SKTipoRigaNota":
                case "SKTipoRigaServizio":
                case "SKTipoRigaArticolo":
                case "SKTipoRigaOmaggio":
                    // The row type is set only for a current row whose TipoRiga is still the enum
                    // default, so a row that already has a type is never retyped by these actions.
                    if (r != null && r.TipoRiga == default(TipoRigaDocumento))
                    {
                        switch (action)
                        {
                            case "SKTipoRigaOmaggio":
                                r.TipoRiga = TipoRigaDocumento.Omaggio; break;
                            case "SKTipoRigaNota":
                                r.TipoRiga = TipoRigaDocumento.Nota; break;
                            case "SKTipoRigaServizio":
                                r.TipoRiga = TipoRigaDocumento.Servizio; break;
                            case "SKTipoRigaArticolo":
                                r.TipoRiga = TipoRigaDocumento.Articolo; break;
                        }
                        // Runs the same handler as a manual type edit, so the row's dependent
                        // fields follow the chosen type.
                        OnDataSlaveChanged_TipoRiga(r, r.TipoRiga);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Opens barcode label printing already filtered to this document: each range (number,
        /// registration date, document date) starts and ends on this document's own value.
        /// </summary>
        protected virtual void ApriStampaEtichetteBarCode()
        {
            StampaEtichetteBarCodeDocumentiEntity pm = mServerCommand.GetEntity<StampaEtichetteBarCodeDocumentiEntity>("StampaEtichetteBarCodeDocumenti");
            pm.TipologiaDocumento = Entity.TipoDocumento;
            // Only the four counterparty types below are mapped. Any other type leaves
            // TipoAnagrafica as it came from the server entity.
            switch (Entity.TipologiaAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    pm.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Cliente;
                    break;
                case TipoAnagrafica.Fornitore:
                    pm.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Fornitore;
                    break;
                case TipoAnagrafica.Agente:
                    pm.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Agente;
                    break;
                case TipoAnagrafica.Generica:
                    pm.TipoAnagrafica = TipoAnagraficaClienteFornitoreLeads.Generica;
                    break;
            }
            pm.IdAnagrafica = Entity.IdAnagrafica;
            pm.NumeroDocumentoDa = Entity.NumeroDocumento;
            pm.NumeroDocumentoA = Entity.NumeroDocumento;
            pm.DataRegistrazioneDa = Entity.DataRegistrazione;
            pm.DataRegistrazioneA = Entity.DataRegistrazione;
            pm.DataDocumentoDa = Entity.DataDocumento;
            pm.DataDocumentoA = Entity.DataDocumento;
            ClientCommand.ShowActionView("StampaEtichetteBarCodeDocumenti", pm, null);
        }
            
        #endregion
    }
}
