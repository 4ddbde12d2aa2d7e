/*
 * Drives an advance-settlement screen. It wires the lookups for sezionale, causale, bank and
 * distinta, keeps the distinta filter and the date-range filter from being used together, and
 * keeps TotaleRighe in step as grid rows are selected or their amounts edited. Refresh and Save
 * are sent with the entity to mServerCommand. Before Save, the rows that are not unselected are
 * gathered into RigheSelezionate and checked. After a Save with no messages, the user is told
 * about the generated journal entry and the bank, distinta and row data are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class EstinzioneAnticipiManager : UIManagerBase
    {
        /// <summary>
        /// Server command created in OnInit. It runs Refresh and Save, and its AlbeTor feeds the
        /// exercise, numbering, bank and company-account lookups below.
        /// </summary>
        protected ActionViewCommand mServerCommand;
        #region Constructors

        public EstinzioneAnticipiManager()
        {
        }

        #endregion

        #region Properties

        public EstinzioneAnticipiEntity Entity
        {
            get
            {
                return mEntity as EstinzioneAnticipiEntity;
            }
        }

        public CodeControlDescriptor SezionaleContabile { get; protected set; }

        public CodeControlDescriptor CausaleContabile { get; protected set; }

        public GridControlDescriptor RigheEstinzioneAnticipi { get; protected set; }

        public CodeControlDescriptor Banca { get; protected set; }

        public CodeControlDescriptor Distinta { get; protected set; }

        public ControlDescriptor DateDistinta { get; protected set; }

        #endregion

        #region Events

        /// <summary>
        /// Sets the lookup view names and attaches the browser filter and edit-check callbacks that
        /// the later handlers rely on.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<ActionViewCommand>();

            this.SezionaleContabile.ViewName = "SezionaliContabili";

            this.CausaleContabile.ViewName = "CausaliContabili";
            this.CausaleContabile.BrowserFilter = this.CausaleContabile_BrowserFilter;
            this.SezionaleContabile.BrowserFilter = this.SezionaleContabile_BrowserFilter;

            // Grid rows cannot be added by hand; they only come from the data returned by Refresh.
            this.RigheEstinzioneAnticipi.AllowAddNew = false;
            this.RigheEstinzioneAnticipi.BeforeDataEdit = this.RigheEstinzioneAnticipi_BeforeDataEdit;
            this.Banca.ViewName = "BancheDitta";
            this.Banca.BrowserFilter = this.Banca_BrowserFilter;

            this.Distinta.ViewName = "DistinteAnticipi";
            this.Distinta.BrowserFilter = this.Distinta_BrowserFilter;
        }

        /// <summary>
        /// On each load RigheSelezionate is reset to an empty list, which ControlloRigheSelezionate
        /// later clears and refills. The read-only state of the distinta filters is then derived
        /// from the loaded values.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            Entity.RigheSelezionate = new List<RigaEstinzioneAnticipi>();

            ImpostaViewNameSezionale();

            GestisciFiltriDistinta();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // A bank change picks a new ledger account: the bank's portfolio account, or the
                // company cash account when no bank is set.
                case "BancaDitta":
                    ImpostaContoContabile();
                    break;
                case "DataRegistrazione":
                    OnDataChanged_DataRegistrazione();
                    break;
                // Any of the three distinta-filter fields re-runs the rule that lets only one kind
                // of distinta filter be active.
                case "DaDataDistinta":
                case "ADataDistinta":
                case "DistintaSelezionata":
                    GestisciFiltriDistinta();
                    break;
            }
        }

        /// <summary>
        /// Row-level changes from the grid keep the header TotaleRighe in line with the selected
        /// rows.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            RigaEstinzioneAnticipi joinRow;
            switch (e.Property)
            {
                case "IsSelected":
                    joinRow = e.CurrentItem as RigaEstinzioneAnticipi;
                    OnDataChanged_IsSelected(joinRow);
                    break;
                case "ImportoDaEstinguere":
                    joinRow = e.CurrentItem as RigaEstinzioneAnticipi;
                    OnDataChanged_ImportoDaEstinguere(e, joinRow);
                    break;
            }
        }

        /// <summary>
        /// joinRow is the grid's current row and may be null. The two "Apri" actions are enabled by
        /// OnAllowAction only when a row is current and carries a non-zero id.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            ResultEntity resultLoad = new ResultEntity();
            RigaEstinzioneAnticipi joinRow = this.RigheEstinzioneAnticipi.CurrentItem as RigaEstinzioneAnticipi;

            switch (action)
            {
                case "Refresh":
                    resultLoad = this.mServerCommand.ExecuteAction("Refresh", this.Entity);
                    break;

                case "ApriPrimaNota":
                    this.ClientCommand.ShowCard("PrimeNoteDocumenti", joinRow.IdPrimaNota);
                    break;
                case "ApriDocumento":
                    this.ApriDocumentoCollegato(joinRow);
                    break;
                case "Cancel":
                    this.SvuotaCruscotto();
                    break;
                case "Save":
                    // The server result goes to SalvaEstinzione, which only acts when the result
                    // has no messages.
                    resultLoad = this.mServerCommand.ExecuteAction("Save", this.Entity);
                    this.SalvaEstinzione(resultLoad);
                    break;
            }
        }

        /// <summary>
        /// Enables opening the journal entry or the linked document only when a current row exists
        /// and its id is non-zero; an id of 0 means there is nothing to open.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaEstinzioneAnticipi joinRow = this.RigheEstinzioneAnticipi.CurrentItem as RigaEstinzioneAnticipi;

            switch (action)
            {
                case "ApriPrimaNota":
                    return (joinRow != null) ? joinRow.IdPrimaNota != 0 : false;

                case "ApriDocumento":
                    return (joinRow != null) ? joinRow.IdDoc != 0 : false;

                default:
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// The base result is discarded; only the messages collected here for Save and Refresh are
        /// returned.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);

            MessageList message = new MessageList();
            switch (action)
            {
                case "Save":
                    this.ControlloRigheSelezionate(message);
                    break;
                case "Refresh":
                    // Zero means "not chosen". Refresh needs at least one of bank or distinta to
                    // narrow the rows.
                    if (Entity.BancaDitta == 0 && Entity.DistintaSelezionata == 0)
                    {
                        message.Add(new MessageItem("E' obbligatorio selezionare almeno uno tra i filtri Distinta e Banca", -1, MessageType.Error));
                    }
                    break;
            }

            return message;
        }

        #endregion

        #region private method



        /// <summary>
        /// Only a save that came back without messages shows the outcome dialog and then clears the
        /// filters.
        /// </summary>
        private void SalvaEstinzione(ResultEntity result)
        {
            if (!result.HasMessages)
            {
                MessaggioCreazionePrimaNota(result);
                this.PulisciFiltri();
            }
        }

        /// <summary>
        /// The old exercise code is read before EDIEsercizio is replaced, so EDIEsercizio must
        /// already be set. Numbering is checked again only when the new date falls in a different
        /// exercise; moving the date within the same exercise skips the check.
        /// </summary>
        private void OnDataChanged_DataRegistrazione()
        {
            var oldCodiceEsercizio = this.Entity.EDIEsercizio.CodiceEsercizio;
            this.Entity.EDIEsercizio = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.DataRegistrazione);
            if (this.Entity.EDIEsercizio.CodiceEsercizio != oldCodiceEsercizio)
            {
                RefreshNumerazioni();
            }
        }

        private void ApriDocumentoCollegato(RigaEstinzioneAnticipi riga)
        {
            var item = SetItemNameApriDocumento(riga);

            if (!string.IsNullOrEmpty(item))
            {
                this.ClientCommand.ShowCard(item, riga.IdDoc);
            }
        }

        /// <summary>
        /// Without a sezionale there is nothing to check. Otherwise it warns when no valid
        /// definitive journal-entry numbering exists for that sezionale at the registration date.
        /// </summary>
        private void RefreshNumerazioni()
        {
            if (string.IsNullOrWhiteSpace(this.Entity.SezionaleContabile)) return;

            if (!AlbeTorCommon.GetNumerazioneDocumento(this.mServerCommand.AlbeTor, TipologiaDocumento.PrimaNotaDefinitiva, this.Entity.DataRegistrazione, TipoFamigliaDocumento.Contabile, TipoRegistro.IVA, this.Entity.SezionaleContabile).IsValid)
            {
                var messages = new MessageList();
                messages.Add(new MessageItem("Sezionale non presente", -1, "SezionaleContabile"));
                this.ClientCommand.ShowUserMessage("Attenzione", messages);
            }
        }

        /// <summary>
        /// Maps the row's document type to the card to open. Any type not listed returns an empty
        /// string, and ApriDocumentoCollegato then opens nothing.
        /// </summary>
        private static string SetItemNameApriDocumento(RigaEstinzioneAnticipi riga)
        {
            string itemName = string.Empty;

            switch (riga.TipoDoc)
            {
                case TipologiaDocumento.FatturaEmessa:
                    itemName = "FattureEmesse";
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    itemName = "NoteAccreditoEmesse";
                    break;
                case TipologiaDocumento.FatturaRicevuta:
                    itemName = "FattureRicevute";
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    itemName = "NoteAccreditoRicevute";
                    break;
                case TipologiaDocumento.PrimaNotaDefinitiva:
                    itemName = "PrimeNoteDocumenti";
                    break;
                case TipologiaDocumento.PrimaNotaProvvisoria:
                    itemName = "PrimeNoteDocumentiProvv";
                    break;
                case TipologiaDocumento.PrimaNotaRettifica:
                    itemName = "PrimeNoteContabiliRett";
                    break;
            }

            return itemName;
        }

        /// <summary>
        /// A chosen distinta locks the date range and clears both dates. With no distinta, any date
        /// that is set locks the distinta lookup and forces it to 0. With neither set, both are
        /// editable. Example: DaDataDistinta set and DistintaSelezionata 0 gives Distinta read-only
        /// and DateDistinta editable.
        /// </summary>
        private void GestisciFiltriDistinta()
        {
            if (this.Entity.DistintaSelezionata != 0)
            {
                this.DateDistinta.IsReadOnly = true;
                this.Entity.DaDataDistinta = DBHelper.NullDateValue;
                this.Entity.ADataDistinta = DBHelper.NullDateValue;
            }
            else
            {
                if (!DBHelper.IsNullDate(this.Entity.DaDataDistinta) || !DBHelper.IsNullDate(this.Entity.ADataDistinta))
                {
                    this.Distinta.IsReadOnly = true;
                    this.Entity.DistintaSelezionata = 0;
                    this.DateDistinta.IsReadOnly = false;

                    return;
                }

                this.DateDistinta.IsReadOnly = false;
                this.Distinta.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Run after a successful save. It clears the rows, the total, the bank and the distinta;
        /// the date range and the other header fields are kept.
        /// </summary>
        private void PulisciFiltri()
        {
            this.Entity.Righe = null;
            this.Entity.TotaleRighe = Decimal.Zero;

            this.Entity.BancaDitta = 0;
            this.Entity.DistintaSelezionata = 0;
        }

        /// <summary>
        /// The named parameters are combined by ForceWherePattern: the bank relationship must be
        /// advance or factoring, and the presentation type must be distinta anticipi.
        /// </summary>
        private void Banca_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRapportoAnticipi", "TipoRapporto", "STDBancheDitta", DataType.String, Operator.Equal, TipoRapporto.Anticipo));
            arg.Filters.Add(new DataParameter("TipoRapportoFactoring", "TipoRapporto", "STDBancheDitta", DataType.String, Operator.Equal, TipoRapporto.Factoring));
            arg.Filters.Add(new DataParameter("TipoPresentazioneAnticipi", "TipoPresentazioneAnticipi", "STDBancheDitta", DataType.Int, Operator.Equal, TipoPresentazioneAnticipi.DistintaAnticipi));

            arg.Filters.ForceWherePattern = "(TipoRapportoAnticipi OR TipoRapportoFactoring) AND TipoPresentazioneAnticipi";

            // With validity dates enabled, a bank is also kept if its end of validity is on or
            // after the application date or is null.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern += " AND (DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDBancheDitta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "STDBancheDitta", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Offers only distinta-anticipi distinte that are definitive or partly closed. Each bound
        /// that is set (from date, to date, bank) adds its own parameter and an AND term to the
        /// pattern.
        /// </summary>
        private void Distinta_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "TipoPresentazione AND (StatoDistintaPresDef OR StatoDistintaChiusPar) ";

            arg.Filters.Add(new DataParameter("TipoPresentazione", "TipoPresentazione", "COGDistinteAnticipiTeste", DataType.Int, Operator.Equal, TipoPresentazioneAnticipi.DistintaAnticipi));
            arg.Filters.Add(new DataParameter("StatoDistintaPresDef", "StatoDistinta", "COGDistinteAnticipiTeste", DataType.Int, Operator.Equal, StatoDistinteAnticipi.Definitiva));
            arg.Filters.Add(new DataParameter("StatoDistintaChiusPar", "StatoDistinta", "COGDistinteAnticipiTeste", DataType.Int, Operator.Equal, StatoDistinteAnticipi.ChiusaParzialmente));

            if (!DBHelper.IsNullDate(this.Entity.DaDataDistinta))
            {
                arg.Filters.Add(new DataParameter("DataDistintaDa", "DataDistinta", "COGDistinteAnticipiTeste", DataType.Date, Operator.GreatEqual, this.Entity.DaDataDistinta));
                arg.Filters.ForceWherePattern += " AND DataDistintaDa";
            }

            if (!DBHelper.IsNullDate(this.Entity.ADataDistinta))
            {
                arg.Filters.Add(new DataParameter("DataDistintaA", "DataDistinta", "COGDistinteAnticipiTeste", DataType.Date, Operator.LessEqual, this.Entity.ADataDistinta));
                arg.Filters.ForceWherePattern += " AND DataDistintaA";
            }

            if (this.Entity.BancaDitta != 0)
            {
                arg.Filters.Add(new DataParameter("IdBancaDitta", "IdBancaDitta", "COGDistinteAnticipiTeste", DataType.Int, Operator.Equal, this.Entity.BancaDitta));
                arg.Filters.ForceWherePattern += " AND IdBancaDitta";
            }
        }

        /// <summary>
        /// Causali are limited to those with TipoRegIva 0 and a finance movement type.
        /// </summary>
        private void CausaleContabile_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, 0));
            arg.Filters.Add(new DataParameter("TipoMovimento", "COGViewCausaliContabili.IdTipoMovimento", null, DataType.Int, Operator.Equal, (int)TipoMovimentoContabile.Finanziario));
        }

        /// <summary>
        /// Sezionali are limited to the current exercise only when one has been resolved and is
        /// valid; otherwise they are not filtered.
        /// </summary>
        private void SezionaleContabile_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.EDIEsercizio != null && this.Entity.EDIEsercizio.IsValid)
            {
                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, this.Entity.EDIEsercizio.CodiceEsercizio));
            }
        }

        /// <summary>
        /// Editing ImportoDaEstinguere on an unselected row is cancelled with a message. Because of
        /// this, amount edits in OnDataChanged_ImportoDaEstinguere only reach selected rows.
        /// </summary>
        private void RigheEstinzioneAnticipi_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var joinRow = arg.CurrentItem as RigaEstinzioneAnticipi;
            if (arg.Property == "ImportoDaEstinguere" && 
                joinRow.IsSelected == TempTableColumnIsSelected.Unselected)
            {
                arg.CancelMessage = new TextItem("Selezionare la riga prima di modificare i campi");
            }
        }

        /// <summary>
        /// With a bank set, the portfolio account is copied only if the bank lookup is valid;
        /// otherwise ContoContabile is left unchanged. With bank 0, the company's cash account is
        /// used.
        /// </summary>
        private void ImpostaContoContabile()
        {
            if (this.Entity.BancaDitta != 0)
            {
                BancaDitta banca = AlbeTorCommon.GetBancheDitta(this.mServerCommand.AlbeTor, this.Entity.BancaDitta);
                if (banca.IsValid)
                {
                    this.Entity.ContoContabile = banca.CodiceContoPortafoglio;
                }
            }
            else
            {
                this.Entity.ContoContabile = AlbeTorCommon.GetParametriAziendaConti(this.mServerCommand.AlbeTor).ContoCassa;
            }
        }

        private void ImpostaViewNameSezionale()
        {
            this.SezionaleContabile.ViewName = "SezionaliContabili";
        }

        private void SvuotaCruscotto()
        {
            this.Entity.Righe = null;
        }

        /// <summary>
        /// Takes the row's previous amount back out of the running total.
        /// </summary>
        private void CalcolaTotaleRigheOldValue(RigaEstinzioneAnticipi riga, decimal oldImporto)
        {
            this.Entity.TotaleRighe -= oldImporto;

        }

        /// <summary>
        /// Selecting a row adds its current amount and deselecting subtracts it. Example: total
        /// 100, select a row of 40 gives 140, deselect it again gives 100.
        /// </summary>
        private void OnDataChanged_IsSelected(RigaEstinzioneAnticipi riga)
        {
            if (riga.IsSelected == TempTableColumnIsSelected.Selected)
            {
                this.Entity.TotaleRighe += riga.ImportoDaEstinguere;
            }
            else
            {
                this.Entity.TotaleRighe -= riga.ImportoDaEstinguere;
            }

        }

        /// <summary>
        /// Adds the new amount, then subtracts the old one. Example: total 80 including a row at
        /// 30, edited to 50: 80+50=130, then 130-30=100. e.OldValue is cast to decimal, so it must
        /// hold a boxed decimal.
        /// </summary>
        private void OnDataChanged_ImportoDaEstinguere(DataSlaveChangedEventArgs e, RigaEstinzioneAnticipi riga)
        {
            this.Entity.TotaleRighe += riga.ImportoDaEstinguere;
            if ((decimal)e.OldValue != Decimal.Zero)
            {
                this.CalcolaTotaleRigheOldValue(riga, (decimal)e.OldValue);
            }
        }

        /// <summary>
        /// Rebuilds RigheSelezionate from every row that is not Unselected. It reports an error
        /// when none is selected, and one error per row whose amount exceeds the balance still open
        /// (ImportoAnticipato minus ImportoEstinto). Example: anticipated 100, settled 70, amount
        /// 40 exceeds 30 and gives an error.
        /// </summary>
        private MessageList ControlloRigheSelezionate(MessageList messageList)
        {
            this.Entity.RigheSelezionate.Clear();

            if (this.Entity.Righe != null)
            foreach (RigaEstinzioneAnticipi item in this.Entity.Righe)
            {
                if (item.IsSelected != TempTableColumnIsSelected.Unselected)
                {
                    this.Entity.RigheSelezionate.Add(item);
                }
            }

            if (this.Entity.RigheSelezionate.Count == 0)
            {
                messageList.Add(new MessageItem("Selezionare almeno una riga", -1, MessageType.Error));
            }
            else
            {
                foreach (var item in this.Entity.RigheSelezionate)
                {
                    if (item.ImportoDaEstinguere > (item.ImportoAnticipato - item.ImportoEstinto))
                    {
                        messageList.Add(new MessageItem("L'Importo da Estinguere di una delle righe selezionate supera il saldo che rimane da estinguere. Correggere il valore e riprovare", -1, MessageType.Error));
                    }
                }

                if (Entity.RigheSelezionate.Count > 0)
                {
                    // Sums the selected amounts per IdAnagrafica and counts the parties whose sum
                    // is negative. Example: for one party, an invoice of 100 and a credit note of
                    // -150 give -50, which is counted.
                    var query =
                        (from anass in Entity.RigheSelezionate
                         group anass by anass.IdAnagrafica into anassGroup
                         select new
                         {
                             Value = anassGroup.Sum(u => u.ImportoDaEstinguere)
                         }).Where(u => u.Value < 0).Count();

                    if (query != 0)
                    {
                        // Added without an explicit message type, unlike the errors above.
                        messageList.Add(new MessageItem("Sono presenti clienti per cui le fatture non compensano le note di credito", -1));
                    }
                }
            }
            return messageList;
        }

        /// <summary>
        /// Reads the outcome flags from result.Data. On completion it offers to open the new entry,
        /// with a warning variant when closing some open schedules failed, and then empties the
        /// rows. Otherwise it shows the server's messages.
        /// </summary>
        private void MessaggioCreazionePrimaNota(ResultEntity result)
        {
            if (result.Data.Get<bool>("Completata"))
            {
                if (!result.Data.Get<bool>("ChiusuraScadenzeContoPortafoglioFallita"))
                {
                    if (this.ClientCommand.ShowUserMessage("Creazione della prima nota avvenuta con successo. Vuoi aprirla?", UserMessageButton.YesNo) == UserMessageResult.Yes)
                    {
                        this.ClientCommand.ShowCard("PrimeNoteContabili", result.Data.Get<int>("IdPrimaNota"));
                    }
                }
                else
                {
                    if (this.ClientCommand.ShowUserMessage("Creazione della prima nota avvenuta con successo. Non è stato possibile chiudere alcune scadenze aperte in fase di presentazione, pertanto è necessario controllare le scadenze della prima nota generata. Vuoi aprirla?", UserMessageButton.YesNo) == UserMessageResult.Yes)
                    {
                        this.ClientCommand.ShowCard("PrimeNoteContabili", result.Data.Get<int>("IdPrimaNota"));
                    }
                }
                this.SvuotaCruscotto();
            }
            else
            {
                this.ClientCommand.ShowUserMessage("Creazione della prima nota non riuscita", result.MessageList);
            }
        }
        #endregion
    }
}
