/*
 * Drives the document card's reactions to user edits and commands. It filters the commessa browser
 * by allocation type, validity dates and open state, and applies a payment condition while warning
 * about footer changes. It blocks counterparty changes when installments are already closed,
 * clears linked accrual and VAT dates after date edits, and renumbers the document. It also opens
 * the modal dialogs for opening and closing due dates and for favourable taxation, applying their
 * results to Entity. Every method works on the shared Entity through mServerCommand and
 * ClientCommand. The field mNonChiedereAggiornamentoDataDocumento links the two date-reset
 * methods, so a registration-date prompt suppresses the next document-date prompt.
 */
using Pellarex.Common;
using Pellarex.CRM;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Intrastat;
using Pellarex.Magazzino;
using Pellarex.Scadenziario;
using Pellarex.Vendite;
using Newtonsoft.Json.Linq;
using System;
using Pellarex.Operativi;
using System.Linq;
using System.Net.Mime;
using System.Windows;
using EnumCore = Pellarex.Enum;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        /// <summary>
        /// Builds the commessa browser filter. Example: with TipoRipartoCausaleAnalitica = Costo,
        /// the pattern "(TipoRiparto OR TipoRipartoTutti) " matches commesse whose TipoRiparto is
        /// Costi or Entrambi. Any other non-Nessuno value matches Ricavi or Entrambi.
        /// </summary>
        private void FiltraCommessaPerTipoRipartizione(BrowserFilterArg arg)
        {
            if (Entity.TipoRipartoCausaleAnalitica != EnumCore.TipoRipartoAnalitico.Nessuno)
            {
                // Each name in the pattern refers to a DataParameter name added below. The
                // trailing space lets later text be appended with "AND".
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti) ";
                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, Entity.TipoRipartoCausaleAnalitica == EnumCore.TipoRipartoAnalitico.Costo ? EnumCore.TipoRipartoCdcCom.Costi : EnumCore.TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, EnumCore.TipoRipartoCdcCom.Entrambi));
            }

            // The validity-date and closed-state filters are added only for documents already
            // saved, not for new (Added) ones.
            if (Entity.EntityState != CardEntityState.Added)
            {
                if (Entity.Impostazioni.AbilitaGestioneDateValidita)
                {
                    // The pattern gets a leading AND only when something is already in it. The
                    // four alternatives accept a commessa whose validity range contains the
                    // reference date, with an empty start or end bound treated as open on that
                    // side.
                    if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                        arg.Filters.ForceWherePattern += "AND ((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
                    else
                        arg.Filters.ForceWherePattern += "((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";

                    // The reference date is DataDocumento, falling back to DataRegistrazione when
                    // that is the null date. Each pattern term needs its own parameter name, so
                    // the same column and value appear again with the suffix 2.
                    arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("DataFineValidita2", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual, !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("DataInizioValidita", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual, !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("DataInizioValidita2", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual, !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione));
                    // These "Vuota" parameters carry null with Equal and are used by the pattern
                    // for commesse with a missing start or end date.
                    arg.Filters.Add(new DataParameter("DataFineValiditaVuota", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataFineValiditaVuota2", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataInizioValiditaVuota", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataInizioValiditaVuota2", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                }

                // Chiusa = false excludes closed commesse. The term is appended with AND, or it
                // becomes the whole pattern when nothing precedes it.
                if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    arg.Filters.ForceWherePattern += " AND Chiusa";
                else
                    arg.Filters.ForceWherePattern = "Chiusa";
                arg.Filters.Add(new DataParameter("Chiusa", "Chiusa", "ANACommesse", DataType.Boolean, Operator.Equal, false));
            }
        }

        /// <summary>
        /// Loads the payment condition by its code and collects warnings into a single list that is
        /// shown once at the end.
        /// </summary>
        private void SetDefaultPagamento()
        {
            var cndPagamento = Pellarex.Common.AlbeTorCommon.GetCondizionePagamento(mServerCommand.AlbeTor, Entity.CondizionePagamento);
            MessageList lMsgList = new MessageList();
            // The check runs before Entity.SetDefaultPagamento, so it compares the current footer
            // values with the condition. It warns if the percentage differs or a fixed discount
            // amount is nonzero.
            if (Entity.CodaDocumento.Sconto != cndPagamento.PercentualeSconto || Entity.CodaDocumento.ImportoSconto != 0)
            {
                lMsgList.Add(new MessageItem("E' stato variato lo sconto finale del documento", -1, MessageType.Warning));
            }

            if (Entity.CodaDocumento.Maggiorazione != cndPagamento.PercentualeMaggiorazione || Entity.CodaDocumento.ImportoMaggiorazione != 0)
            {
                lMsgList.Add(new MessageItem("E' stata variata la maggiorazione finale del documento", -1, MessageType.Warning));
            }

            // The advance-payment warning applies only to a Fattura whose EDI properties generate
            // a prima nota, meaning any type other than Nessuna.
            if (cndPagamento.PagamentoAnticipato && Entity.TipoDocumento == EnumCore.TipologiaDocumento.Fattura && (Entity.ProprietaEDI.TipoPrimaNota != EnumCore.TipoPrimaNotaContabileDoc.Nessuna))
            {
                lMsgList.Add(new MessageItem("La condizione di pagamento scelta prevede un pagamento anticipato, verificare la congruenza delle proprietà del documento", -1, MessageType.Warning));
            }
            Entity.SetDefaultPagamento(cndPagamento);

            // Runs after the condition has been applied. It is reported as an error bound to the
            // CondizionePagamento field.
            if (cndPagamento.IsValid && cndPagamento.NumeroRate == 0)
            {
                lMsgList.Add(new MessageItem("Condizione di Pagamento presenta un numero di rate pari a zero.", -1, MessageType.Error, new string[] { "CondizionePagamento" }));
            }
            if (lMsgList.Count != 0)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), lMsgList);
            }

            // With automatic closing of due dates, the advance is locked and both Acconto and
            // AccontoVB are zeroed. Otherwise it is editable only when AccontoInCassa is set.
            if (Entity.Impostazioni.ChiusuraAutomaticaScadenze)
            {
                Acconto.IsReadOnly = true;
                Entity.Acconto = 0;
                Entity.AccontoVB = 0;

            }
            else
                Acconto.IsReadOnly = !Entity.AccontoInCassa;
            // Clearing the flag means ControlloRateChiuse can again report closed installments for
            // this document.
            Entity.ScadenzeModificate = false;
        }

        /// <summary>
        /// Counterparty-change guard. When closed installments exist, it shows the message and
        /// restores the previous IdAnagrafica from e.OldValue, which must hold a boxed int. It then
        /// returns false; true lets the change proceed.
        /// </summary>
        private bool ControlloRateChiuseModificaAngrafica(EstroAF.DataChangedEventArgs e)
        {
            if (ControlloRateChiuse())
            {
                var pLista = new MessageList();
                pLista.Add(new MessageItem("Impossibile modificare il Cliente / Fornitore.\n" + "Il documento ha già delle rate chiuse", -1, "IdAnagrafica"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), pLista);

                Entity.IdAnagrafica = (int)e.OldValue;
                return false;
            }

            return true;
        }


        /// <summary>
        /// Reports closed installments only in one case: the document generates due dates, has a
        /// nonzero linked due-date id, and its due dates were not manually modified.
        /// UtilityScadenze.ChiusureCollegate must also find closures linked to the opening rows.
        /// Derived managers may override it.
        /// </summary>
        protected virtual bool ControlloRateChiuse()
        {
            //controllo se ci sono rate chiuse
            if (Entity.GeneraScadenze && Entity.IdScadenzaCollegata != 0 && !Entity.ScadenzeModificate && UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura))
                return true;
            return false;
        }

        /// <summary>
        /// Empties HiddenValues first so every document flag is shown, then locks the listed flags
        /// and the ScadenzeModificate option as read-only.
        /// </summary>
        private void DisabilitaFlagDocumento()
        {
            OperazioniDocumento.HiddenValues.Clear();

            //Aggiungo "Emesso" alla lista dei campi Readonly
            OperazioniDocumento.ReadonlyValues.Add("Emesso");
            OperazioniDocumento.ReadonlyValues.Add("Registrato");
            OperazioniDocumento.ReadonlyValues.Add("Magazzino");
            OperazioniDocumento.ReadonlyValues.Add("Stampato");
            OperazioniDocumento.ReadonlyValues.Add("Inviato");

            OpzioniContabili.ReadonlyValues.Add("ScadenzeModificate");
        }


        /// <summary>
        /// Reacts to a document-date change. It acts only when DataIva or DataCompetenza is set and
        /// at least one of them is configured to derive from the document date.
        /// </summary>
        private void InizializzaDateDaDataDocumento()
        {
            if (!(DBHelper.IsNullDate(Entity.DataIva) && DBHelper.IsNullDate(Entity.DataCompetenza)))
            {
                if (Entity.Impostazioni.CompetenzaDaDataDocumento || Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    bool chiede = false;
                    // The user is not asked when dates are automatic, or when the previous
                    // registration-date change left the flag set. In every non-automatic path the
                    // flag is reset to false afterwards.
                    if (Entity.Impostazioni.DateCompetenzaAutomatiche)
                        chiede = true;
                    else
                    {
                        if (mNonChiedereAggiornamentoDataDocumento)
                            chiede = true;
                        else if (this.ClientCommand.ShowUserMessage(new TextItem("E' stata modificata la data Documento. Si desidera reinizializzare le date collegate"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                            chiede = true;
                        mNonChiedereAggiornamentoDataDocumento = false;
                    }

                    // Only the dates configured to derive from the document date are cleared to
                    // the null date.
                    if (chiede)
                    {
                        if (Entity.Impostazioni.CompetenzaDaDataDocumento)
                            Entity.DataCompetenza = DBHelper.NullDateValue;

                        if (Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                            Entity.DataIva = DBHelper.NullDateValue;
                    }
                }
            }
        }

        /// <summary>
        /// The mirror of the document-date case, for dates not derived from the document date.
        /// Example: the user changes the registration date and answers No, which sets the flag to
        /// true. A later document-date change then clears the document-derived dates without asking
        /// and resets the flag.
        /// </summary>
        private void InizializzaDateDaDataRegistrazione()
        {
            if (!(DBHelper.IsNullDate(Entity.DataIva) && DBHelper.IsNullDate(Entity.DataCompetenza)))
            {
                if (!Entity.Impostazioni.CompetenzaDaDataDocumento || !Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    bool chiede = false;
                    if (Entity.Impostazioni.DateCompetenzaAutomatiche)
                    {
                        chiede = true;
                        // In automatic mode the flag is cleared, so a following document-date
                        // change behaves normally.
                        mNonChiedereAggiornamentoDataDocumento = false;
                    }
                    else
                    {
                        if (this.ClientCommand.ShowUserMessage(new TextItem("E' stata modificata la data Registrazione. Si desidera reinizializzare le date collegate"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                            chiede = true;

                        // Set whatever the answer, so the next document-date change does not
                        // prompt again.
                        mNonChiedereAggiornamentoDataDocumento = true;
                    }

                    if (chiede)
                    {
                        // Only dates not derived from the document date are cleared here.
                        if (!Entity.Impostazioni.CompetenzaDaDataDocumento)
                            Entity.DataCompetenza = DBHelper.NullDateValue;

                        if (!Entity.Impostazioni.CompetenzaIvaDaDataDocumento)
                            Entity.DataIva = DBHelper.NullDateValue;
                    }
                }
            }
        }

        private void StampaDocumento()
        {
            // Prints the report named by GetItemNameStampa directly, with no extra parameters.
            this.ClientCommand.ShowReport(GetItemNameStampa, null, null, null, PrintAction.Print);
        }

        /// <summary>
        /// Formats the number typed by the user through the document numbering. It stores the
        /// result as both the document number and the numbering's full number, and marks it as
        /// manually modified.
        /// </summary>
        private void NumeroModificato(string numeroDocumento)
        {
            string numeroCompleto = Entity.NumerazioneDocumentoEDI.FormattaNumeroDocumento(numeroDocumento);

            Entity.NumeroDocumento = numeroCompleto;
            Entity.NumeroDocumentoModificato = true;
            Entity.NumerazioneDocumentoEDI.NumeroCompleto = numeroCompleto;
            // UltimoNumero and Protocollo both take the value returned by GetUltimoNumero on the
            // numbering.
            Entity.NumerazioneDocumentoEDI.UltimoNumero = Entity.NumerazioneDocumentoEDI.GetUltimoNumero();
            Entity.Protocollo = Entity.NumerazioneDocumentoEDI.GetUltimoNumero();

            var parametriAziendaContabili = Pellarex.Common.AlbeTorCommon.GetParametriAziendaContabili(mServerCommand.AlbeTor);

            //se ddt-vendita o ddt acquisto o ddt conferma o ddt rientro o rettifiche fiscali della parte valori allora partita e riferimento rimangono quelli originali
            if (Entity.TipoDocumento == EnumCore.TipologiaDocumento.DDTEmesso || Entity.TipoDocumento == EnumCore.TipologiaDocumento.DDTRicevuto || Entity.TipoDocumento == EnumCore.TipologiaDocumento.DDT_Conferma ||
                Entity.TipoDocumento == EnumCore.TipologiaDocumento.RDDT_Conferma || Entity.TipoDocumento == EnumCore.TipologiaDocumento.RDDT_Vendita ||
                Entity.TipoDocumento == EnumCore.TipologiaDocumento.RettificaFatturaValoriAcquisto || Entity.TipoDocumento == EnumCore.TipologiaDocumento.RettificaFatturaValoriVendita ||
                Entity.TipoDocumento == EnumCore.TipologiaDocumento.RettificaFatturaValoriConferma ||
                Entity.TipoDocumento == EnumCore.TipologiaDocumento.DDTRientroVendita || Entity.TipoDocumento == EnumCore.TipologiaDocumento.DDTRientroAcquisto)
            {
                // For the listed DDT, return and value-rectification types, partita and
                // riferimento are recomputed from the registration date. For every other type they
                // are left untouched here.
                Entity.Partita = Entity.NumerazioneDocumentoEDI.GetPartita(Entity.DataRegistrazione, parametriAziendaContabili.PartitaDaNumeroDocumento);
                Entity.Riferimento = Entity.NumerazioneDocumentoEDI.GetRiferimento(Entity.DataRegistrazione, Entity.TipoDocumento, Entity.TipoRegistro, Entity.CodiceNumerazione);
            }
        }

        private void ApriScadenze()
        {
            // The VAT summary is computed from the server first when it is invalid, before the
            // opening parameters are generated from the entity.
            if (!Entity.CastellettoIvaEDI.IsValid)
                Entity.SetCastellettoIva(AlbeTorOperativo.GetCastellettoIva(mServerCommand.AlbeTor, Entity));

            var pParameters = Entity.GeneraParametriScadenzeApertura(mRileggiScadenze);

            var pEntityInput = mServerCommand.GetEntity<ApertureEntity>("ScadenzeAperture", pParameters);
            // solo se non sto facendo rigenerazioni inizializzo le righe scadenze
            if (!pEntityInput.ParametriGenerazioneScadenze.RigeneraRataZero && !pEntityInput.ParametriGenerazioneScadenze.RigeneraRighe)
                pEntityInput.RigheScadenze = new ObservableList<RigaScadenza>(Entity.ScadenzeApertura.OrderBy(a => a.NumeroRata).ToList());

            var outputParameters = this.ClientCommand.ShowModal<AperturaScadenzeOutput>("ScadenzeAperture", pEntityInput, null, null, (Entity.EntityState == CardEntityState.Added));
            // A null result means the dialog was closed without confirming, and the document is
            // left unchanged.
            if (outputParameters == null)
            {
                return;
            }
            if (outputParameters.Messaggi != null && outputParameters.Messaggi.HasInfos)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), outputParameters.Messaggi);
            }

            Entity.SetScadenze(outputParameters.ScadenzeEDI);
            // Manual due dates detach the document from its payment condition. The condition code
            // is emptied and the payment defaults are reset with an empty code.
            if (outputParameters.ScadenzeManuali)
            {
                Entity.ScadenzeModificate = true;
                Entity.ScadenzeManuali = true;
                Entity.CondizionePagamento = string.Empty;
                Entity.Impostazioni.SetDefaultPagamento(Entity, false, string.Empty);
            }

            // Any opening row with an edited amount, date, note, document date or number, or with
            // a bank differing from the document's banks, marks the due dates as modified.
            if (outputParameters.ScadenzeEDI.Aperture.Where(a => a.ImportoModificato || a.DataModificata || a.AnnotazioneModificata || a.DataDocumentoModificata || a.NumeroDocumentoModificato ||
                a.BancaCliente != Entity.BancaCliFor || a.BancaDitta != Entity.BancaDitta).Count() != 0)
            {
                Entity.ScadenzeModificate = true;
            }
        }

        /// <summary>
        /// New documents use the summary dialog. Saved documents use the supplier dialog when the
        /// counterparty is Fornitore, and the client dialog for every other counterparty type.
        /// </summary>
        private void ChiudiScadenze()
        {
            var parameters = Entity.GeneraParametriScadenzeChiusura();

            ChiusuraScadenzeOutput outputParameters = null;
            if (Entity.EntityState == CardEntityState.Added)
            {
                outputParameters = this.ClientCommand.ShowModal<ChiusuraScadenzeOutput>("ScadenzeChiusureSintetico", null, null, parameters, false);
            }
            else if (Entity.TipologiaControparte == EnumCore.TipoAnagraficaOperativa.Fornitore)
            {
                outputParameters = this.ClientCommand.ShowModal<ChiusuraScadenzeOutput>("ScadenzeChiusure", null, null, parameters, (Entity.EntityState == CardEntityState.Added));
            }
            else
            {
                outputParameters = this.ClientCommand.ShowModal<ChiusuraScadenzeOutput>("ScadenzeChiusureClienti", null, null, parameters, (Entity.EntityState == CardEntityState.Added));
            }
            if (outputParameters != null)
            {
                // An empty closure list removes this document's closure rows, matched by
                // IdScadenza, and unlinks it by zeroing IdScadenza. Otherwise the returned due
                // dates replace the current ones.
                if (outputParameters.ScadenzeEDI.Chiusure.Count == 0)
                {
                    Entity.ScadenzeChiusura.RemoveAll(a => a.IdScadenza == Entity.IdScadenza);
                    Entity.IdScadenza = 0;
                }
                else
                    Entity.SetScadenze(outputParameters.ScadenzeEDI);
            }
        }

        private void ApriFiscalitaAgevolata()
        {
            // Only VAT rates of type NonSoggetto are offered to the favourable-taxation dialog.
            var listaAliquote = AlbeTorCommon.GetAliquotaIvaArray(mServerCommand.AlbeTor).ToList().Where(a => a.TipologiaIva == EnumCore.TipoIva.NonSoggetto).ToList();

            var Parameter = Entity.GeneraParametriBlackList(listaAliquote);

            var outputParameters = this.ClientCommand.ShowModal<DatiFiscalitaAgevolata>("FiscalitaAgevolata", null, null, Parameter, false);

            // A null result leaves the document's favourable-taxation data unchanged.
            if (outputParameters != null)
                Entity.SetFiscalitaAgevolata(outputParameters);
        }
        private void ControlloControparte()
        {
            // Warns only when the warehouse causale is valid and its counterparty type differs
            // from the document's.
            if (Entity.CausaleMagazzinoEDI.IsValid && Entity.CausaleMagazzinoEDI.TipoControparte != Entity.TipologiaControparte)
            {
                if (Entity.TipologiaControparte != EnumCore.TipoAnagraficaOperativa.Cliente && Entity.TipologiaControparte != EnumCore.TipoAnagraficaOperativa.ClienteFornitore)
                {
                    var pMessages = new MessageList();
                    pMessages.Add(new MessageItem("La controparte della causale di magazzino è Cliente, potrebbero verificarsi incongruenze nel movimento.", -1));
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), pMessages);
                }
                else if (Entity.TipologiaControparte != EnumCore.TipoAnagraficaOperativa.Fornitore)
                {
                    var pMessages = new MessageList();
                    pMessages.Add(new MessageItem("La controparte della causale di magazzino è Fornitore, potrebbero verificarsi incongruenze nel movimento.", -1));
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), pMessages);
                }
            }
        }

        protected void OnDataChanged_CausaleIntrastat()
        {
            var pCausaleIntrastat = AlbeTorIntrastat.GetCausaliIntrastat(mServerCommand.AlbeTor, Entity.CausaleIntrastat);
            if (pCausaleIntrastat.IsValid)
            {
                // NoIntraQuater follows the Rettifica flag of the selected Intrastat causale. An
                // invalid or unknown causale leaves it unchanged.
                Entity.NoIntraQuater = pCausaleIntrastat.Rettifica;
            }
        }

        private void VisualizzaMovimentoMagazzino()
        {
            this.ClientCommand.ShowCard(ItemName.GetItemName(EnumCore.TipologiaDocumento.MovimentoDiMagazzino), Entity.IdMovimentoMagazzino);
        }

        private void VisualizzaPrimaNota()
        {
            // The prima nota card name depends on the document's register type, so the matching
            // register card opens on IdPrimaNota.
            this.ClientCommand.ShowCard(ItemName.GetItemName(EnumCore.TipologiaDocumento.PrimaNotaDefinitiva, Entity.TipoRegistro), Entity.IdPrimaNota);
        }
    }
}
