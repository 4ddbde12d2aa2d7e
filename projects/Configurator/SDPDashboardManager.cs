/*
 * Holds two UI managers for configurator cards: a dashboard card and an automatic report card.
 * Both managers block every action while EstroHelper.CheckSDPOperation() returns non-null, always
 * allow OpenMemo, and pass template actions to the base only for tenant id 1. The report manager
 * wires its modal, combo, grid and autocomplete descriptors in OnInit. It then reacts to load,
 * field changes and filter-row changes: it locks Item outside the Added state, lets the viewer
 * type be edited only in the Modified card state, accepts only .rpt report files, and requires a
 * table name before a filter row is edited.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.IO;

namespace Configurator
{
    public class SDPDashboardManager : CommonUIManager
    {
        private CardCommand mServerCommand;

        public SDPDashboardManager()
        {
        }

        /// <summary>
        /// A direct cast, so a bound entity of any other type throws InvalidCastException rather
        /// than yielding null.
        /// </summary>
        public SDPDashboardEntity Entity
        {
            get { return (SDPDashboardEntity)mEntity; }
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            CheckSDPOperation();
        }

        protected override bool OnAllowAction(string action)
        {
            // A non-null helper result disables every action, including OpenMemo, before the
            // switch is reached.
            if (EstroHelper.CheckSDPOperation() != null)
                return false;

            switch (action)
            {
                case "OpenMemo":
                    return true;

                // The template actions reach the base only for tenant id 1, through the break and
                // the final return; every other tenant gets false here.
                case "SelectTemplate":
                case "SaveTemplate":
                case "DeleteTemplate":
                    if (UserContextCore.Current.IdTenant != 1)
                        return false;
                    break;

                // All other actions are decided entirely by the base, which can also still deny
                // template actions for tenant 1.
                default:
                    return base.OnAllowAction(action);
            }

            return base.OnAllowAction(action);
        }
    }

    public class SDPReportAutoManager : CommonUIManager
    {
        private CardCommand mServerCommand;

        /// <summary>
        /// The descriptors have protected setters and are dereferenced in OnInit without null
        /// checks, so they must be assigned before OnInit runs.
        /// </summary>
        public ModalControlDescriptor ParentDescriptor { get; protected set; }

        public ModalControlDescriptor ChooseDBSourceDescriptor { get; protected set; }

        public ModalControlDescriptor ChooseViewDescriptor { get; protected set; }

        public ComboControlDescriptor ColumnFormatInfoDescriptor { get; protected set; }

        public ControlDescriptor ItemDescriptor { get; protected set; }

        public GridControlDescriptor ReportFilters { get; protected set; }

        public AutoCompleteControlDescriptor Grid_RealTableName { get; protected set; }

        public AutoCompleteControlDescriptor Grid_FieldName { get; protected set; }

        public ComboControlDescriptor ViewerType { get; protected set; }

        public SDPReportAutoEntity Entity
        {
            get { return (SDPReportAutoEntity)mEntity; }
        }

        public SDPReportAutoManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            #region ChooseDBSourceDescriptor

            ChooseDBSourceDescriptor.ItemName = "ChooseDBSource";
            // Entity.DBSources is read when the modal opens, not when the handler is attached, so
            // later edits to the entity reach the dialog.
            ChooseDBSourceDescriptor.BeforeOpen = (arg) =>
            {
                arg.ClientParam = Entity.DBSources;
            };

            #endregion

            #region ParentDescriptor

            ParentDescriptor.ItemName = "ChooseParentInTree";
            // Only the parent chooser sets ModalValidation; the other modals here leave it
            // untouched.
            ParentDescriptor.ModalValidation = true;
            ParentDescriptor.BeforeOpen = (BeforeOpenArg arg) =>
            {
                arg.ClientParam = Entity.Parent;
            };

            #endregion ParentDescriptor

            #region ChooseViewDescriptor

            ChooseViewDescriptor.ItemName = "ChooseView";

            #endregion ChooseViewDescriptor

            #region ColumnFormatInfoDescriptor

            // These three format values are removed from the column format combo, so users cannot
            // pick them.
            ColumnFormatInfoDescriptor.HiddenValues.Add(Convert.ToInt32(ControlFormatInfo.Editor));
            ColumnFormatInfoDescriptor.HiddenValues.Add(Convert.ToInt32(ControlFormatInfo.CreateView));
            ColumnFormatInfoDescriptor.HiddenValues.Add(Convert.ToInt32(ControlFormatInfo.EditView));

            #endregion ColumnFormatInfoDescriptor

            #region Report Filters

            // Opening the view chooser applies the same table-name rule as editing a filter row;
            // both handlers are defined at the end of the class.
            ChooseViewDescriptor.BeforeOpen = new Action<BeforeOpenArg>(ChooseViewDescriptor_BeforeOpen);
            ReportFilters.BeforeDataEdit = new Action<BeforeDataEditArg>(ReportFilters_BeforeDataEdit);
            Grid_RealTableName.QueryName = "Tables";
            Grid_FieldName.QueryName = "TablesField";//Filtro su tutte le colonne
            // Limits the column lookup to the table chosen on the current filter row; with no
            // current filter row no parameter is added, so the query runs unfiltered.
            Grid_FieldName.BrowserFilter = (arg) =>
            {
                var currentItem = ReportFilters.CurrentItem as SDPReportFilterRow;
                if (currentItem != null)
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, currentItem.RealTableName));
            };
            // Table is hidden because OnDataSlaveChanged fills it from RealTableName.
            ReportFilters.HiddenColumns.Add(nameof(SDPReportFilterRow.Table));

            #endregion

            // CR is removed from the selectable viewer types.
            ViewerType.HiddenValues.Add((int)ReportViewerType.CR);
            // This advisory warning is shown each time OnInit runs, before any data is loaded.
            var ml = new MessageList()
            {
                new MessageItem("Dalla versione 4.0 si consiglia di implementare le stampe automatiche con la nuova funzionalità 'Stampe' di VBScript.", -1, MessageType.Warning)
            };
            ClientCommand.ShowUserMessage(new TextItem("Consiglio", -1), ml);
        }

        /// <summary>
        /// Runs after every action: Item can be edited only on a newly Added entity and is locked
        /// in every other state.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (Entity.State == EntityState.Added)
            {
                ItemDescriptor.IsReadOnly = false;
            }
            else
            {
                ItemDescriptor.IsReadOnly = true;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            if (EstroHelper.CheckSDPOperation() != null)
                return false;
            switch (action)
            {
                case "Modify":
                case "Delete":
                    // Modify and Delete depend only on Entity.SDP and never reach the base, so a
                    // report with SDP false cannot be changed or removed.
                    return this.Entity.SDP;

                case "OpenMemo":
                    return true;

                case "SelectTemplate":
                case "SaveTemplate":
                case "DeleteTemplate":
                    if (UserContextCore.Current.IdTenant != 1)
                        return false;
                    break;

                default:
                    return base.OnAllowAction(action);
            }

            return base.OnAllowAction(action);
        }

        /// <summary>
        /// After loading, the viewer-type lock is recomputed. When SDP is false, a warning explains
        /// that the report is defined in SDKConfig.xml rather than SDPConfig.xml, which matches the
        /// Modify and Delete denial in OnAllowAction.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            CheckSDPOperation();
            EnsureViewerType();
            if (!this.Entity.SDP)
            {
                MessageList ml = new MessageList();
                ml.Add(new MessageItem("Questo report è stato definito incorrettamente in SDKConfig.xml, anziché in SDPConfig.xml.", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Operazione di modifica non consentita", -1), ml);
            }
        }

        /// <summary>
        /// Il tipo di visualizzatore è modificabile solo in stato modificabile con archivio.
        /// </summary>
        private void EnsureViewerType()
        {
            // Viewer type stays read-only in every card state except Modified; for example, it is
            // read-only in None and Added.
            ViewerType.IsReadOnly = !(Entity.EntityState == CardEntityState.Modified);
        }

        /// <summary>
        /// Gestione delle logiche di controllo sul cambiamento del valore del campo principale
        /// </summary>
        /// <param name="e">Parametri per la gestione dei controlli</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case nameof(Entity.Item):
                    if (String.IsNullOrEmpty(Entity.Item))
                        return;
                    Entity.Item = Entity.Item;
                    break;

                case nameof(Entity.Parent):
                    break;
                case nameof(Entity.ReportFileName):
                    if (String.IsNullOrEmpty(Entity.ReportFileName))
                        return;
                    // The extension check ignores case, so "Sales.RPT" passes. "Sales.pdf" shows a
                    // warning and returns, which keeps ReportFileName as typed and leaves the
                    // folder and buffer unchanged.
                    if (Path.GetExtension(Entity.ReportFileName).ToLower() != ".rpt")
                    {
                        var list = new MessageList();
                        list.Add(new MessageItem("Validi solo i file con estensione rpt!", -1, "File"));
                        ClientCommand.ShowUserMessage(new TextItem("Valore non valido", -1), list);
                        return;
                    }
                    // Only the name of the immediate parent directory is kept; for
                    // "C:\Reports\Sales\a.rpt" ReportFileFolder becomes "Sales".
                    Entity.ReportFileFolder = Directory.GetParent(Entity.ReportFileName).Name;
                    Entity.ReportFileBuffer = new BinaryResultEntity(Entity.ReportFileName);
                    break;

                // A state change recomputes the viewer-type lock, so the lock follows the card
                // into and out of Modified.
                case nameof(Entity.EntityState):
                    EnsureViewerType();
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.DataSlave)
            {
                case nameof(Entity.ReportFilters):
                    {
                        // The current row is used without a null check, so rows of ReportFilters
                        // are expected to be SDPReportFilterRow instances.
                        var currentItem = e.CurrentItem as SDPReportFilterRow;
                        switch (e.Property)
                        {
                            case nameof(SDPReportFilterRow.FieldName):
                                // Picking a field resets the column width to 150 each time,
                                // overwriting any earlier width.
                                currentItem.Width = 150;
                                break;

                            case nameof(SDPReportFilterRow.RealTableName):
                                // Keeps the hidden Table column equal to RealTableName.
                                currentItem.Table = currentItem.RealTableName;
                                break;
                        }
                        break;
                    }
            }
        }

        private void ReportFilters_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var currentItem = arg.CurrentItem as SDPReportFilterRow;
            if (currentItem != null)
            {
                // Editing any column except RealTableName on a row with a blank RealTableName is
                // cancelled with a message. RealTableName itself always stays editable, so the
                // user can fill it in first.
                if (arg.Property != nameof(SDPReportFilterRow.RealTableName) && String.IsNullOrWhiteSpace(currentItem.RealTableName))
                    arg.CancelMessage = new TextItem("E' necessario specificare il nome della tabella.", -1);
            }
        }

        private void ChooseViewDescriptor_BeforeOpen(BeforeOpenArg arg)
        {
            var currentItem = arg.CurrentItem as SDPReportFilterRow;
            if (currentItem != null)
            {
                // Applies the same rule when the view chooser opens for the current row.
                if (arg.Property != nameof(SDPReportFilterRow.RealTableName) && String.IsNullOrWhiteSpace(currentItem.RealTableName))
                    arg.CancelMessage = new TextItem("E' necessario specificare il nome della tabella.", -1);
            }
        }
    }
}
