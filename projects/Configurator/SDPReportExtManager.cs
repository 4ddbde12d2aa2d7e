/*
 * Manages the extension-report card. The user picks a menu item, and the card looks up that item's
 * viewer type, maintains its list of custom report files and edits its report filter rows. OnInit
 * wires the descriptors and browser filters. A change to Item resolves the viewer type through the
 * server command and locks the file grid when Entity.IsFincato is true. Edits to CustomFiles rows
 * fill them from the file browser, validate .rpt files and keep a single default per original
 * file. The designer actions open either the selected row or a cloned extension of it, and write
 * the designer's result back into that row.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.IO;
using System.Linq;

namespace Configurator
{
    public class SDPReportExtManager : CommonUIManager
    {
        private CardCommand mServerCommand;

        /// <summary>
        /// The descriptors are dereferenced in OnInit without null checks and have protected
        /// setters, so they must be assigned before OnInit runs.
        /// </summary>
        public ModalControlDescriptor ChooseDBSourceDescriptor { get; protected set; }

        public ModalControlDescriptor ChooseGroupDescriptor { get; protected set; }

        public CodeControlDescriptor ItemDescriptor { get; protected set; }

        public ModalControlDescriptor ChooseViewDescriptor { get; protected set; }

        public ComboControlDescriptor ColumnFormatInfoDescriptor { get; protected set; }

        public CodeControlDescriptor ReportFileDescriptor { get; protected set; }

        public GridControlDescriptor ReportFileListDescriptor { get; protected set; }

        public GridControlDescriptor ReportFilters { get; protected set; }

        public AutoCompleteControlDescriptor Grid_RealTableName { get; protected set; }

        public AutoCompleteControlDescriptor Grid_FieldName { get; protected set; }

        public ControlDescriptor ShowReportDesigner { get; protected set; }

        public ControlDescriptor SelectReportFile { get; protected set; }

        public ComboControlDescriptor ViewerType { get; protected set; }

        public SDPReportExtEntity Entity
        {
            get { return (SDPReportExtEntity)mEntity; }
        }

        public override void OnInit()
        {
            // Created first because OnDataChanged and OnDataSlaveChanged later read
            // mServerCommand.AlbeTor for lookups.
            mServerCommand = CreateCommand<CardCommand>();

            #region ChooseDBSourceDescriptor

            ChooseDBSourceDescriptor.ItemName = "ChooseDBSource";
            ChooseDBSourceDescriptor.BeforeOpen = (arg) =>
            {
                arg.ClientParam = Entity.DBSources;
            };

            #endregion

            #region ChooseGroupDescriptor

            ChooseGroupDescriptor.ItemName = "ChooseGroup";
            ChooseGroupDescriptor.BeforeOpen = (arg) =>
            {
                // Entity.Groups is read each time the group modal opens.
                arg.ClientParam = Entity.Groups;
            };

            #endregion

            #region ItemDescriptor

            ChooseViewDescriptor.ItemName = "ChooseView";

            ItemDescriptor.ViewName = "ESCodeSDPMenu";
            // Filters apply only while State is Added; for a loaded entity the browser adds no
            // parameters.
            ItemDescriptor.BrowserFilter = (arg) =>
            {
                if (Entity.State == EntityState.Added)
                {
                    // Filtro per estensioni di Report
                    arg.Filters.Add(new DataParameter("ExtTypePar", "ExtType", "", DataType.Int, Operator.Equal, 0));
                    // Filtro per voci di menu per Report sottomenu
                    arg.Filters.Add(new DataParameter("ItemTypePar", "ItemType", "", DataType.Int, Operator.In, new int[] { 6 }));
                }
            };
            #endregion

            #region ColumnFormatInfoDescriptor

            ColumnFormatInfoDescriptor.HiddenValues.Add(Convert.ToInt32(ControlFormatInfo.Editor));
            ColumnFormatInfoDescriptor.HiddenValues.Add(Convert.ToInt32(ControlFormatInfo.CreateView));
            ColumnFormatInfoDescriptor.HiddenValues.Add(Convert.ToInt32(ControlFormatInfo.EditView));

            #endregion ColumnFormatInfoDescriptor

            #region Report Filters

            ChooseViewDescriptor.BeforeOpen = new Action<BeforeOpenArg>(ChooseViewDescriptor_BeforeOpen);
            ReportFilters.BeforeDataEdit = new Action<BeforeDataEditArg>(ReportFilters_BeforeDataEdit);
            ReportFileDescriptor.ViewName = "SDPReportFile";
            // The report-file browser is limited to the current Item while the entity is Added or
            // Modified. Its LastBrowserResult is later read by OnDataSlaveChanged to fill
            // RelativePath.
            ReportFileDescriptor.BrowserFilter = (arg) =>
            {
                if (Entity.State == EntityState.Added || Entity.State == EntityState.Modified)
                    arg.Filters.Add(new DataParameter("ItemPar", "Item", "", DataType.String, Operator.Equal, Entity.Item));
            };
            Grid_RealTableName.QueryName = "Tables";
            Grid_FieldName.QueryName = "TablesField";//Filtro su tutte le colonne
            Grid_FieldName.BrowserFilter = (arg) =>
            {
                var currentItem = ReportFilters.CurrentItem as SDPReportFilterRow;
                if (currentItem != null)
                    arg.Filters.Add(new DataParameter("@TableName", "Table_name", "[INFORMATION_SCHEMA].[COLUMNS]", DataType.String, Operator.Equal, currentItem.RealTableName));
            };
            ReportFilters.HiddenColumns.Add(nameof(SDPReportFilterRow.Table));

            #endregion

            #region Report file list

            // A row's Description cannot be edited until the row has a File.
            ReportFileListDescriptor.BeforeDataEdit = (arg) =>
            {
                var customFile = arg.CurrentItem as SDPCustomFileRow;
                if (customFile != null && arg.Property == nameof(SDPCustomFileRow.Description) && String.IsNullOrWhiteSpace(customFile.File))
                {
                    // Impostazione di una personalizzazione grafica del report
                    arg.CancelMessage = new TextItem("Impostare un report personalizzato.", -1);
                }
            };
            #endregion

            // ViewerType is never editable here; its value is set from the server lookup in
            // OnDataChanged.
            ViewerType.IsReadOnly = true;
        }

        #region ShowReportDesigner

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // After every action, Item can be edited only on an Added entity.
            if (Entity.State == EntityState.Added)
            {
                ItemDescriptor.IsReadOnly = false;
            }
            else
            {
                ItemDescriptor.IsReadOnly = true;
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "ShowReportDesigner":
                    // OnAllowAction enables this action only when the current row is an
                    // SDPCustomFileRow with a non-blank Name, which the direct cast relies on.
                    var customFile = (SDPCustomFileRow)ReportFileListDescriptor.CurrentItem;
                    ShowReportDesignerCore(customFile);
                    break;

                case "ExtendCustomFile":
                    // Clones the selected row, moves its File into ExtendedFile, and clears File,
                    // FileName and Description. It then adds the clone to CustomFiles as Added and
                    // opens the designer on it; there, File is null, so the source falls back to
                    // ExtendedFile.
                    var currentCustomFile = (SDPCustomFileRow)((SDPCustomFileRow)ReportFileListDescriptor.CurrentItem).Clone();
                    currentCustomFile.ExtendedFile = currentCustomFile.File;
                    currentCustomFile.File = null;
                    currentCustomFile.FileName = null;
                    currentCustomFile.Description = null;
                    currentCustomFile.State = EntityState.Added;
                    Entity.CustomFiles.Add(currentCustomFile);
                    ClientCommand.ShowUserMessage(new MessageItem("La stampa deve essere ora personalizzata e salvata tramite il Designer.", -1));
                    ShowReportDesignerCore(currentCustomFile);
                    break;

                default:
                    base.OnAction(action);
                    break;
            }
        }

        #endregion ShowReportDesigner

        protected override bool OnAllowAction(string action)
        {
            if (EstroHelper.CheckSDPOperation() != null)
                return false;

            switch (action)
            {
                case "Load":
                    // Load is denied while the card state is None and allowed in any other state.
                    if (Entity.EntityState == CardEntityState.None)
                        return false;
                    return true;

                case "OpenMemo":
                    return true;

                case "SelectTemplate":
                case "DeleteTemplate":
                case "SaveTemplate":
                    if (UserContextCore.Current.IdTenant != 1)
                        return false;
                    break;

                case "ShowReportDesigner":
                    // The designer is allowed only for the DE viewer in Modified state and only on
                    // a row with a non-blank Name. With no row selected, the ?. operator yields
                    // null and the result is false.
                    bool isModified = Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Modified;
                    var currentCustomFile = ReportFileListDescriptor.CurrentItem as SDPCustomFileRow;
                    if (Entity.ViewerType == ReportViewerType.DE && isModified)
                    {
                        return !String.IsNullOrWhiteSpace(currentCustomFile?.Name);
                    }
                    return false;

                case "ExtendCustomFile":
                    bool isModifiedForExtend = Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Modified;
                    // Extending uses the same viewer and state conditions but only needs some row
                    // to be selected, not a Name.
                    return (Entity.ViewerType == ReportViewerType.DE && isModifiedForExtend && ReportFileListDescriptor.CurrentItem is SDPCustomFileRow);

                default:
                    return base.OnAllowAction(action);
            }

            return base.OnAllowAction(action);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            CheckSDPOperation();
        }

        /// <summary>
        /// Gestione delle logiche di controllo sul cambiamento del valore del campo principale
        /// </summary>
        /// <param name="e">Parametri per la gestione dei controlli</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == nameof(Entity.Item))
            {
                if (!String.IsNullOrWhiteSpace(Entity.Item))
                {
                    // Acquisizione del ViewerType effettivo del Report, utilizzato in seguito per il fincato
                    var rd = mServerCommand.AlbeTor.GetEntityDataInfo<ReportDefaultEDI>("ReportDefault", new DataParameter(nameof(Entity.Item), DataType.String, Entity.Item));
                    Entity.ViewerType = rd.ViewerType;
                }
                else
                {
                    // Predisposizione di default
                    Entity.ViewerType = ReportViewerType.CR;
                }

                // The file grid is locked, and a message shown, whenever IsFincato is true for a
                // non-blank Item. Clearing Item or choosing another item unlocks it.
                if (!String.IsNullOrWhiteSpace(Entity.Item) && Entity.IsFincato(Entity.Item))
                {
                    ReportFileListDescriptor.IsReadOnly = true;
                    ClientCommand.ShowUserMessage(new TextItem("Si è scelto di personalizzare una stampa di un Fincato, per personalizzarne i file RPT è necessario utilizzare la mashera di Personalizzazione dei Peldero.", -1));
                }
                else
                {
                    ReportFileListDescriptor.IsReadOnly = false;
                }
            }
        }

        #region Report files gestione personalizzazioni grafiche e predefiniti sulla stessa voce di menu

        /// <summary>
        /// Rettifica del file di personalizzazione dell'utente, gestione del cambio tra personalizzato e standard,
        /// carica il file personalizzato dal server, inserito  dall'utente.
        /// </summary>
        /// <param name="e">Parametri per la gestione dei controlli</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.DataSlave)
            {
                case nameof(Entity.CustomFiles):
                    {
                        // cfRow is used without a null check, so rows of CustomFiles are expected
                        // to be SDPCustomFileRow instances.
                        SDPCustomFileRow cfRow = e.CurrentItem as SDPCustomFileRow;
                        switch (e.Property)
                        {
                            case nameof(cfRow.OriginalFile):
                                // Originale selezionato
                                if (ReportFileDescriptor.LastBrowserResult != null)
                                {
                                    // Scelto il file originale, vado a estrarre dal file di configurazione il path dello stesso file
                                    cfRow.RelativePath = ReportFileDescriptor.LastBrowserResult[nameof(cfRow.RelativePath)].ToString();

                                    // Leggo le informazioni dal file report
                                    ReportFileEDI rf = AlbeTorConfigurator.GetReportFiles(mServerCommand.AlbeTor, cfRow.OriginalFile);
                                    // When the file information is not valid, Name keeps its
                                    // previous value while RelativePath is still updated.
                                    if (rf.IsValid)
                                    {
                                        cfRow.Name = rf.FileName;
                                    }
                                }
                                else
                                {
                                    // With no browser result, for example when the original is
                                    // cleared, every dependent field is reset, and the row is
                                    // disabled and loses its default flag.
                                    cfRow.RelativePath = String.Empty;
                                    cfRow.Name = String.Empty;
                                    cfRow.File = String.Empty;
                                    cfRow.Description = String.Empty;
                                    cfRow.Enabled = false;
                                    cfRow.IsDefault = false;
                                }
                                break;

                            case nameof(cfRow.IsDefault):
                                if (cfRow.IsDefault)
                                {
                                    // Keeps one default per OriginalFile. With rows A (File x,
                                    // original o) and B (File y, original o), checking A clears B.
                                    // Rows with the same File as the changed row are not touched,
                                    // and unchecking affects no other row.
                                    Entity.CustomFiles.Where(a => a.File != cfRow.File && a.OriginalFile == cfRow.OriginalFile).ToList().ForEach(a => a.IsDefault = false);
                                }
                                break;

                            case nameof(cfRow.File):
                                // Scelto il file, questo viene validato, normalmente viene esteso dal nome del report Originale selezionato
                                // tranne nel caso di personalizzazione estesa
                                if ((Path.GetExtension(cfRow.File) ?? String.Empty).ToLower() != ".rpt")
                                {
                                    MessageList list = new MessageList();
                                    list.Add(new MessageItem("Validi solo i file con estensione rpt!", -1, nameof(cfRow.File)));
                                    ClientCommand.ShowUserMessage(new TextItem("Valore non valido", -1), list);
                                    cfRow.File = null;
                                    cfRow.FileName = null;
                                    cfRow.FileFolder = null;
                                    cfRow.FileBuffer = null;
                                }
                                else
                                {
                                    // For "C:\r\a.rpt", FileName becomes "a.rpt" and FileFolder
                                    // becomes the full directory "C:\r".
                                    cfRow.FileName = Path.GetFileName(cfRow.File);
                                    cfRow.FileFolder = Path.GetDirectoryName(cfRow.File);
                                    cfRow.FileBuffer = new BinaryResultEntity(cfRow.File);
                                }
                                break;
                        }
                        break;
                    }

                case nameof(Entity.ReportFilters):
                    {
                        var currentItem = e.CurrentItem as SDPReportFilterRow;
                        switch (e.Property)
                        {
                            case nameof(SDPReportFilterRow.FieldName):
                                // Picking a field resets the width to 150 each time.
                                currentItem.Width = 150;
                                break;

                            case nameof(SDPReportFilterRow.RealTableName):
                                // Keeps the hidden Table column in step with RealTableName.
                                currentItem.Table = currentItem.RealTableName;
                                break;
                        }
                    }
                    break;
            }
        }

        private void ReportFilters_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var currentItem = arg.CurrentItem as SDPReportFilterRow;
            if (currentItem != null)
            {
                // Cancels edits to any other column until RealTableName is filled; RealTableName
                // itself is always editable.
                if (arg.Property != nameof(SDPReportFilterRow.RealTableName) && String.IsNullOrWhiteSpace(currentItem.RealTableName))
                    arg.CancelMessage = new TextItem("E' necessario specificare il nome della tabella.", -1);
            }
        }

        private void ChooseViewDescriptor_BeforeOpen(BeforeOpenArg arg)
        {
            var currentItem = arg.CurrentItem as SDPReportFilterRow;
            if (currentItem != null)
            {
                // Applies the same table-name rule when the view chooser opens.
                if (arg.Property != nameof(SDPReportFilterRow.RealTableName) && String.IsNullOrWhiteSpace(currentItem.RealTableName))
                    arg.CancelMessage = new TextItem("E' necessario specificare il nome della tabella.", -1);
            }
        }

        /// <summary>
        /// Attivo i pulsanti necessari alla gestione del tipo di visualizzatore utilizzato, quindi
        /// File di report o designer di Devexpress.
        /// </summary>
        private void EnsureViewerType()
        {
            // CR and Native hide the designer action column, and only Native unlocks file
            // selection; DE shows the designer column. The Contains checks stop the same column
            // name from being added twice. Any other value changes nothing.
            switch (Entity.ViewerType)
            {
                case ReportViewerType.CR:
                    SelectReportFile.IsReadOnly = true;
                    if (!ReportFileListDescriptor.HiddenColumns.Contains("Action_ShowReportDesigner"))
                    {
                        ReportFileListDescriptor.HiddenColumns.Add("Action_ShowReportDesigner");
                    }
                    break;
                case ReportViewerType.Native:
                    SelectReportFile.IsReadOnly = false;
                    if (!ReportFileListDescriptor.HiddenColumns.Contains("Action_ShowReportDesigner"))
                    {
                        ReportFileListDescriptor.HiddenColumns.Add("Action_ShowReportDesigner");
                    }
                    break;
                case ReportViewerType.DE:
                    SelectReportFile.IsReadOnly = true;
                    if (ReportFileListDescriptor.HiddenColumns.Contains("Action_ShowReportDesigner"))
                    {
                        ReportFileListDescriptor.HiddenColumns.Remove("Action_ShowReportDesigner");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Designer DevExpress
        /// </summary>
        /// <param name="customFile">File personalizzazione</param>
        /// <returns>File personalizzazione impostatato</returns>
        private SDPCustomFileRow ShowReportDesignerCore(SDPCustomFileRow customFile)
        {   //Utilizzo estensione, file personalizzato, file originale
            // The source is File, then ExtendedFile, then Name. For RelativePath "Reports\Sales"
            // with File null and ExtendedFile "inv.rpt", designerReport becomes
            // "Reports\Sales\inv".
            var sourceReport = customFile.File ?? customFile.ExtendedFile ?? customFile.Name;
            var designerReport = Path.Combine(customFile.RelativePath, Path.GetFileNameWithoutExtension(sourceReport));
            var res = ClientCommand.ShowReportDesigner(Entity.Item, designerReport);
            if (res.HasData)
            {
                var reportFile = res.Data.Get<String>("ReportFile");

                // Confronto del nome della Personalizzazione estesa ottenuta con quella vuota preesistente
                if (!String.Equals(designerReport, reportFile))
                {
                    var fileName = Path.GetFileName(reportFile);
                    customFile.File = fileName;
                    customFile.FileName = fileName;
                    customFile.ExtendedFile = null;
                }

                var reportDescription = res.Data.Get<String>("ReportDescription");

                // Gestione della descrizione della Personalizzazione
                if (!String.IsNullOrWhiteSpace(reportDescription) && !String.Equals(customFile.Description, reportDescription))
                {
                    customFile.Description = reportDescription;
                }
            }

            // Returns the same instance it changed; both callers here ignore the return value.
            return customFile;
        }

        #endregion Report files gestione personalizzazioni grafiche e predefiniti sulla stessa voce di menu
    }
}
