/*
 * Runs a modal window for picking documents to put into an advance distinta. The user filters by
 * due-date range, customer and company bank, refreshes the rows from the server, then ticks rows.
 * Each tick or untick moves the row's Saldo in or out of the running selection totals. Editing a
 * row's advanced amount or extinction date ticks that row automatically. OK sends the entity to
 * the server and wraps the returned document rows in Result.
 */
namespace Pellarex.Contabilita
{
    using Pellarex.Enum;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class ImportaDocumentiDistintaAnticipiManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public GridControlDescriptor RigheDescriptor { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor BancaDitta { get; protected set; }

        public ImportaDocumentiDistintaAnticipiManager()
        {

        }

        public ImportaDocumentiDistintaAnticipiEntity Entity => (mEntity as ImportaDocumentiDistintaAnticipiEntity);

        #region OnEventHandler
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
            RigheDescriptor.AllowAddNew = false;
            RigheDescriptor.AllowDelete = false;
            BancaDitta.ViewName = "BancheDitta";
            BancaDitta.BrowserFilter = BancaDitta_BrowserFilter;
            RigheDescriptor.BeforeDataEdit = RigheDescriptor_BeforeDataEdit;
        }

        /// <summary>
        /// Refuses an edit of ImportoAnticipato by filling CancelMessage when the row has a
        /// negative sign or the entity's presentation type is Nessuno. Other columns, and items
        /// that are not RigaDocumentiDaAnticipare, pass unchanged.
        /// </summary>
        private void RigheDescriptor_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaDocumentiDaAnticipare current = arg.CurrentItem as RigaDocumentiDaAnticipare;
            if (arg.Property == nameof(RigaDocumentiDaAnticipare.ImportoAnticipato) && current != null)
            {
                if (current.Segno == Enum.Segno.Negativo || Entity.TipoPresentazione == TipoPresentazioneAnticipi.Nessuno)
                {
                    arg.CancelMessage = new TextItem("Impossibile modificare l'importo anticipato");
                }
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // SoloFatture is forced on after every base load, overriding whatever the loaded data
            // held.
            Entity.SoloFatture = true;
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            var currentRow = (RigaDocumentiDaAnticipare)e.CurrentItem;
            switch(e.Property)
            {
                case nameof(currentRow.IsSelected):
                    // An OldValue of 0 means the row was not selected, so this change is a tick
                    // and the Saldo is added to both totals; any other old value is an untick and
                    // subtracts it. Example: ticking a row with Saldo 250 when TotaleSelezione is
                    // 100 gives 350.
                    if ((int)e.OldValue == 0)
                    {
                        var messages = new MessageList();
                        // Documents with several installments get a warning, because the proposed
                        // due date is only the first one.
                        if (currentRow.NrRate > 1)
                        {
                            messages.Add(new MessageItem("E' stata selezionato una documento con più rate, la data scadenza proposta fa riferimento alla prima scadenza", -1, MessageType.Warning));
                        }
                        if (!messages.IsEmpty)
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messages);
                        Entity.TotaleSelezioneDistinta += currentRow.Saldo;
                        Entity.TotaleSelezione += currentRow.Saldo;
                    }
                    else
                    {
                        Entity.TotaleSelezioneDistinta -= currentRow.Saldo;
                        Entity.TotaleSelezione -= currentRow.Saldo;
                    }
                    break;
                case nameof(currentRow.ImportoAnticipato):
                case nameof(currentRow.DataEstinzione):
                    // Changing the advanced amount or the extinction date marks the row as
                    // selected. These properties, like IsSelected, never reach the base handler.
                    currentRow.IsSelected = TempTableColumnIsSelected.Selected;
                    break;
                default:
                    base.OnDataSlaveChanged(e);
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // When TotaleSelezione changes, the distinta total is rebuilt as TotaleDistinta plus
            // the selection, for example 1000 + 300 = 1300.
            if(e.Property == nameof(Entity.TotaleSelezione))
            {
                Entity.TotaleSelezioneDistinta = Entity.TotaleDistinta + Entity.TotaleSelezione;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            if(action == SystemActions.Refresh)
            {
                // A refresh needs at least one bound of the due-date range. With both dates null
                // it is blocked by this message, and the base check is skipped.
                if (DBHelper.IsNullDate(Entity.DallaDataScadenza) && DBHelper.IsNullDate(Entity.AllaDataScadenza))
                    return new MessageList() { new MessageItem("Impostare le date di scadenza") };
            }
            return base.OnBeforeAction(action);
        }

        protected override void OnAction(string action)
        {
            switch(action)
            {
                case SystemActions.Refresh:
                    var refreshResult = mServerCommand.ExecuteAction(action, Entity);
                    Entity.Righe = refreshResult.Data.Get<TempTable>("Righe");
                    // The new rows replace the old ones, so the old selection is gone: its amount
                    // is taken off the distinta total and the selection is reset. Example: a
                    // distinta of 1300 with a selection of 300 becomes 1000, with the selection at
                    // 0.
                    Entity.TotaleSelezioneDistinta -= Entity.TotaleSelezione;
                    Entity.TotaleSelezione = 0M;
                    break;
                case SystemActions.Ok:
                    var results = mServerCommand.ExecuteAction(action, Entity);
                    // The server returns the chosen documents under RigheDocumenti as an untyped
                    // IList. Each item is cast to RigaDocumentiDaAnticipare, so an item of any
                    // other type throws InvalidCastException.
                    var list = results.Data.Get<IList>("RigheDocumenti").Cast<RigaDocumentiDaAnticipare>().ToList();
                    Entity.Result = new DocumentiDaAnticipareResult(list);
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("Nazione", FieldNames.CodNazione, TableNames.STDAnagrafiche, DataType.String, Operator.NotEqual, string.Empty));
            arg.Filters.Add(new DataParameter("NazioneIT", FieldNames.TipoNazione, TableNames.STDNazioni, DataType.Decimal, Operator.Equal, 0));
            arg.Filters.Add(new DataParameter("NazioneVuota", FieldNames.CodNazione, TableNames.STDAnagrafiche, DataType.String, Operator.Equal, string.Empty));
            arg.Filters.Add(new DataParameter("NazioneAssente", FieldNames.CodNazione, TableNames.STDAnagrafiche, DataType.String, Operator.Equal, null));
            // The pattern keeps customers whose nation code is not empty and whose nation record
            // has TipoNazione 0, plus customers whose nation code is empty or null.
            arg.Filters.ForceWherePattern = "((Nazione AND NazioneIT) OR  NazioneAssente OR NazioneVuota)";
        }

        private void BancaDitta_BrowserFilter(BrowserFilterArg arg)
        {
            var ass = CurrentUserContext.DivisaBase(UserContext.Current);
            arg.Filters.Add(new DataParameter("DivisaBase", FieldNames.CodDivisa, TableNames.STDBancheDitta, DataType.String, Operator.Equal, ass));
            arg.Filters.Add(new DataParameter("DivisaVuota", FieldNames.CodDivisa, TableNames.STDBancheDitta, DataType.String, Operator.Equal, string.Empty));
            arg.Filters.Add(new DataParameter("CodDivisaNulla", FieldNames.CodDivisa, TableNames.STDBancheDitta, DataType.Complex, Operator.Equal, null));
            // Keeps company banks whose currency is the user's base currency, or whose currency
            // code is empty or null.
            arg.Filters.ForceWherePattern = "(DivisaBase OR  DivisaVuota OR CodDivisaNulla)";
        }
        #endregion
    }
}
