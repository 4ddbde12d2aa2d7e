/*
 * Drives an export dialog that works with an ExportItemEntity and a server command. OnDataLoaded
 * fills the entity from an ExportItemInput client parameter and builds the schema combo list, and
 * switching the export type points the destination picker at either a folder or an Excel
 * save-file. On Ok, OnBeforeAction checks the destination and asks before overwriting, then
 * ExportRecords asks the server to start the export and starts a 60-second timer. Each timer tick
 * sends a CallCheckState custom command, and the CheckState action polls the server until a zip
 * named after the export item is returned, then unpacks it into the destination. The timer is
 * restarted after each poll that finds nothing, and it is disposed with the manager.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using System.Data;
using Timer = System.Timers.Timer;

namespace Pellarex.EstroAF
{
    public class ExportManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit, and used for both the Export and the CheckState server requests.
        /// </summary>
        protected ModalCommand mServerCommand;
        EnumCollection<ComboItem> mExportSchemaCollection;

        /// <summary>
        /// Interval of 60 seconds. The elapsed handler stops it on every tick, and only
        /// ExportRecords or an unfinished CheckState poll starts it again, so ticks don't pile up
        /// while a check runs.
        /// </summary>
        private Timer mPollingTimer;

        //Properties
        public ExportItemEntity Entity => (ExportItemEntity)base.Entity;
        public SelectFileControlDescriptor DestinationControlDescriptor { get; protected set; }
        public ComboControlDescriptor UIExportTypeControlDescriptor { get; protected set; }

        /// <summary>
        /// Each item's Value equals its position in the list. OnBeforeAction relies on this when it
        /// indexes the list by Entity.ExportSchemaValue.
        /// </summary>
        public EnumCollection<ComboItem> ExportSchemaCollection
        {
            get => mExportSchemaCollection;
            set
            {
                // Change notification is raised only when a different collection instance is
                // assigned.
                if (mExportSchemaCollection != value)
                {
                    mExportSchemaCollection = value;
                    RaiseNotifyPropertyChanged("ExportSchemaCollection");
                }
            }
        }

        //Overrides
        public override void OnInit()
        {
            base.OnInit();

            //Server command
            mServerCommand = CreateCommand<ModalCommand>();

            //Timer
            mPollingTimer = new Timer(60000);
            // The interval is in milliseconds, so 60000 is one minute between server checks.
            mPollingTimer.Elapsed += PollingTimer_Elapsed;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Without an ExportItemInput, the entity keeps its loaded values and only the picker
            // is set to folder selection.
            if (ClientParam is ExportItemInput inputParameters)
            {
                Entity.ExportItemName = inputParameters.ExportItemName;
                Entity.ExportListName = inputParameters.ExportListName;

                Entity.DestinationFolder = inputParameters.LastExportPath;
                Entity.UIExportType = inputParameters.LastExportType;

                Entity.Filters = inputParameters.Parameters;

                // Any last export type other than Excel falls back to XML.
                if (inputParameters.LastExportType == UIImportExportType.Excel)
                {
                    Entity.SourceType = ImportSourceType.EXCEL;

                    SetDialogForExcelExport();
                }
                else
                {
                    Entity.SourceType = ImportSourceType.XML;

                    SetDialogForXmlExport();
                }

                // The Excel entry is hidden by its integer value as a string, and the combo is
                // locked so the user can't switch type at all.
                if (!inputParameters.IsExcelExportEnabled)
                {
                    UIExportTypeControlDescriptor.HiddenValues.Add(((int)UIImportExportType.Excel).ToString());
                    UIExportTypeControlDescriptor.IsReadOnly = true;
                }

                //Fill up the export schema collection
                var lReturnCollection = new EnumCollection<ComboItem>();

                // The two fixed entries take values 0 and 1.
                lReturnCollection.Add(new ComboItem { Text = "Standard", Value = 0 });
                lReturnCollection.Add(new ComboItem { Text = "Tutte le proprietà", Value = 1 });

                // Starts at 2 so that each schema's value matches its index. For example, the
                // third name in ExportSchemaList gets value 4.
                Int32 ws = 2;

                foreach (String schemaName in Entity.ExportSchemaList)
                {
                    lReturnCollection.Add(new ComboItem() { Text = schemaName, Value = ws++ });
                }

                this.ExportSchemaCollection = lReturnCollection;

                // The stored schema name is matched case-insensitively. If nothing matches,
                // ExportSchemaValue keeps the value it already had.
                if (!string.IsNullOrEmpty(inputParameters.LastExportSchema))
                {
                    var schema = lReturnCollection.FirstOrDefault(a => a.Text.ToLower() == inputParameters.LastExportSchema.ToLower());

                    if (schema != null)
                    {
                        Entity.ExportSchemaValue = schema.Value;
                    }
                }
            }
            else
            {
                DestinationControlDescriptor.DialogType = DialogType.SelectDirectory;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Retargets the destination picker whenever the user changes the export type, before
            // the base class handles the change.
            if (e.Property == UC.UIExportType)
            {
                if (Entity.UIExportType == UIImportExportType.Excel)
                {
                    SetDialogForExcelExport();
                }
                else
                {
                    SetDialogForXmlExport();
                }
            }

            base.OnDataChanged(e);
        }

        //Methods
        private void SetDialogForXmlExport()
        {
            Entity.SourceType = ImportSourceType.XML;

            DestinationControlDescriptor.DialogType = DialogType.SelectDirectory;
            // An empty filter, because folder selection needs none.
            DestinationControlDescriptor.Filter = "";
        }

        private void SetDialogForExcelExport()
        {
            Entity.SourceType = ImportSourceType.EXCEL;

            DestinationControlDescriptor.DialogType = DialogType.SaveFile;
            // For Excel, the destination is a single .xlsx file path rather than a folder.
            DestinationControlDescriptor.Filter = "Excel file|*.xlsx";
        }

        /// <summary>
        /// Splits on commas and drops empty pieces. For example, "1,,2" gives two items, "1" and
        /// "2", as objects.
        /// </summary>
        private List<object> SplitValues(string exportPkValuesAsString)
        {
            return exportPkValuesAsString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Cast<object>().ToList();
        }

        protected override MessageList OnBeforeAction(string action)
        {
            //Get base results
            MessageList messages = base.OnBeforeAction(action) ?? new MessageList();

            // Destination checks run only for Ok, and only after the mandatory-field check has
            // passed.
            if (action == UC.Ok)
            {
                //Validate mandatory fields
                if (String.IsNullOrEmpty(Entity.DestinationFolder))
                {
                    messages.Add(new MessageItem("Indicare la destinazione", -1, UC.DestinationFolder, MessageType.Error));
                }

                if (!messages.HasErrors)
                {
                    // For Excel, an existing file triggers an overwrite confirmation. A path that
                    // does not exist yet is accepted as a new file.
                    if (Entity.SourceType == ImportSourceType.EXCEL)
                    {
                        if (File.Exists(Entity.DestinationFolder))
                        {
                            if ((File.GetAttributes(Entity.DestinationFolder) & FileAttributes.Directory) == FileAttributes.Directory)
                            {
                                messages.Add(new MessageItem("Indicare un file Excel come destinazione di 'Esporta in'", -1, MessageType.Error));
                            }
                            else
                            {
                                // Answering No returns at once with only an Info message, so
                                // ExportSchemaName is not filled in.
                                if (ClientCommand.ShowUserMessage(new TextItem("Esiste già un file con il nome selezionato, il file di destinazione verrà sovrascritto. Vuoi procedere con l'operazione?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                                {
                                    messages.Add(new MessageItem("Esportazione interrotta dall'utente.", -1, MessageType.Info));
                                    return messages;
                                }
                            }
                        }
                        else if (Directory.Exists(Entity.DestinationFolder))
                        {
                            messages.Add(new MessageItem("Indicare un file Excel come destinazione di 'Esporta in'", -1, MessageType.Error));
                        }
                    }
                    else if (!Directory.Exists(Entity.DestinationFolder))
                    {
                        messages.Add(new MessageItem("La cartella di destinazione non esiste", -1, UC.DestinationFolder, MessageType.Error));
                    }
                    else if (Directory.GetFiles(Entity.DestinationFolder).Length > 0)
                    {
                        if (ClientCommand.ShowUserMessage(new TextItem("La cartella di esportazione non è vuota, i file con lo stesso nome di quelli esportati verranno sovrascitti. Vuoi procedere con l'operazione?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                        {
                            messages.Add(new MessageItem("Esportazione interrotta dall'utente.", -1, MessageType.Info));
                            return messages;
                        }
                    }

                    // Copies the chosen schema's display text into the entity for the server.
                    // ExportSchemaValue must be a valid index into the list.
                    if (this.ExportSchemaCollection != null)
                    {
                        Entity.ExportSchemaName = this.ExportSchemaCollection[Entity.ExportSchemaValue].Text;
                    }
                }
            }


            //Return
            return messages;
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case UC.Ok:
                    // Ok only starts the export. Completion is picked up later by CheckState
                    // polls.
                    ExportRecords();
                    break;

                case UC.CheckState:
                    bool stopPollingTimer = false;
                    // Each tick's poll asks the server whether the export has finished.
                    ResultEntity checkState = mServerCommand.ExecuteAction(UC.CheckState, Entity);

                    // The export is ready when the returned data holds an entry with this key. For
                    // example, an export item named Orders is looked up as Orders.zip.
                    string zipFileName = Entity.ExportItemName + ".zip";

                    if (!checkState.MessageList.HasErrors)
                    {
                        if (checkState.Data.Contains(zipFileName))
                        {
                            ExtractZip(checkState, zipFileName);
                            stopPollingTimer = true;

                            ClientCommand.CustomCommand(UC.UnsetBusyIndicator);
                            // ExtractZip adds its own errors to checkState.MessageList, so the
                            // window closes only if extraction succeeded as well.
                            if (!checkState.MessageList.HasErrors)
                            {
                                ClientCommand.CustomCommand(UC.Close);
                            }
                        }
                    }
                    else
                    {
                        Entity.Feedback = new TextItem("Esportazione fallita, si è verificato un errore.", -1);
                        ClientCommand.ShowUserMessage(new TextItem("Esportazione fallita", -1), checkState.MessageList);

                        stopPollingTimer = true;

                        ClientCommand.CustomCommand(UC.UnsetBusyIndicator);
                    }

                    // Neither ready nor failed, so the next poll is scheduled a minute from now.
                    if (!stopPollingTimer)
                    {
                        mPollingTimer?.Start();
                    }
                    break;

                default:
                    base.OnAction(action);
                    break;
            }
        }

        private void ExportRecords()
        {
            // Cleared first, so it is true only once the server has accepted the request.
            Entity.NoClose = false;

            Entity.Feedback = new TextItem(" ", -1);
            ResultEntity result = mServerCommand.ExecuteAction(UC.Export, Entity);

            if (result.MessageList.HasErrors)
            {
                ClientCommand.ShowUserMessage(new TextItem("Esportazione fallita", -1), result.MessageList);
                // Reset so that a later attempt starts with the server's record count check again.
                Entity.IgnoreCount = false;
                return;
            }

            Entity.NoClose = true;

            // The server reports that the list holds more records than Entity.Top allows, and
            // gives the full count in PkCount.
            if (result.Data.Contains("RecordExcluded") && result.Data.Get<bool>("RecordExcluded"))
            {
                Int32 pkCount = result.Data.Get<Int32>("PkCount");

                // Example: with 500 listed and Top 100, Yes sets Top to 500, No keeps 100, and
                // Cancel stops with nothing exported.
                switch (ClientCommand.ShowUserMessage(new TextItem("Attenzione: il numero di record in elenco ({0}) differisce da quelli da esportare ({1}).\n\nPremi 'Sì' per esportarli tutti, 'No' per esportare solo i primi {1} oppure 'Annulla' per abbandondare", -1, new string[] { pkCount.ToString(), Entity.Top.ToString() }), UserMessageButton.YesNoCancel))
                {
                    case UserMessageResult.Cancel:
                        Entity.Feedback = new TextItem("Nessun record esportato", -1);
                        return;
                    case UserMessageResult.Yes:
                        Entity.Top = pkCount;
                        break;
                }

                // The request is sent again with IgnoreCount set, through the recursive
                // ExportRecords call below.
                Entity.IgnoreCount = true;

                ClientCommand.CustomCommand(UC.SetBusyIndicator);
                ExportRecords();
                // NoClose is still false only if the repeated request failed at the server, so the
                // busy indicator set just above is cleared.
                if (!Entity.NoClose)
                {
                    ClientCommand.CustomCommand(UC.UnsetBusyIndicator);
                }

                return;
            }

            Entity.Feedback = new TextItem("Esportazione in corso, attendere...", -1);

            // Stop then Start restarts the one-minute countdown from now, even if a previous
            // countdown was running.
            mPollingTimer?.Stop();
            mPollingTimer?.Start();

            ClientCommand.CustomCommand(UC.SetBusyIndicator);
            Entity.IgnoreCount = false;
        }

        private void PollingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a timer thread. Any exception from sending the command is swallowed, so the
            // timer stays stopped after a failure.
            try
            {
                mPollingTimer?.Stop();
                ClientCommand.CustomCommand(UC.CallCheckState, null);
            }
            catch (Exception)
            {
            }
        }

        private void ExtractZip(ResultEntity result, string zipFileName)
        {
            // SourceType picks the extension filter handed to ZipHelper.Unzip. XML keeps the empty
            // pattern.
            var searchPattern = "";
            switch (Entity.SourceType)
            {
                case ImportSourceType.JSON:
                    searchPattern = ".json";
                    break;
                case ImportSourceType.EXCEL:
                    searchPattern = ".xls|.xlsx";
                    break;
                default:
                    break;
            }

            // The zip content comes as a byte array stored under the zip file name key.
            byte[] exportedFiles = result.Data.Get<byte[]>(zipFileName);

            //Creo un file temporaneo per i documenti esportati
            string tempZipPath = Path.GetTempFileName();

            //Scrivo il contenuto dell'array di byte zip nel file appena creato
            File.WriteAllBytes(tempZipPath, exportedFiles);

            //Cartella di appoggiào in cui estrarre i documenti
            string tempExportFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // A randomly named folder under the temp path keeps each extraction separate from
            // earlier ones.
            SetupHelper.FolderCreate(tempExportFolder, FolderCreateEnum.SkipIfExists);

            //Estrazione
            ZipHelper.Unzip(tempZipPath, tempExportFolder, searchPattern);

            // For Excel, only the first extracted file is copied, and it goes straight to the
            // destination file path, overwriting it.
            if (Entity.SourceType == ImportSourceType.EXCEL)
            {
                var exportedDocument = Directory.EnumerateFiles(tempExportFolder).FirstOrDefault();
                if (exportedDocument != null)
                {
                    SetupHelper.FileCopy(exportedDocument, Entity.DestinationFolder, true);
                    File.Delete(exportedDocument);
                }
                else
                {
                    result.MessageList.Add(new MessageItem("Nessun file esportato", -1, MessageType.Error));
                }
            }
            else
            {
                foreach (var filePath in Directory.EnumerateFiles(tempExportFolder))
                {
                    var fileName = Path.GetFileName(filePath);
                    // The content info file is not copied. It is left in the temp folder, which is
                    // deleted below.
                    if (fileName == "XmlContentInfo.xml")
                    {
                        continue;
                    }

                    // Each remaining file keeps its name inside the destination folder, and
                    // existing files are overwritten.
                    SetupHelper.FileCopy(filePath, Path.Combine(Entity.DestinationFolder, Path.GetFileName(filePath)), true);
                    File.Delete(filePath);
                }
            }

            // Temp files are removed before reporting the result, whether extraction succeeded or
            // failed.
            SetupHelper.FileDelete(tempZipPath);
            SetupHelper.FolderDelete(tempExportFolder);

            // On errors, Entity.Result is left unset, so nothing is remembered for the next
            // export.
            if (result.MessageList.HasErrors)
            {
                Entity.Feedback = new TextItem("Esportazione fallita, si è verificato un errore.", -1);
                ClientCommand.ShowUserMessage(new TextItem("Esportazione fallita", -1), result.MessageList);
                return;
            }

            Entity.Feedback = new TextItem("Esportazione conclusa", -1);
            ClientCommand.ShowUserMessage(new TextItem("Operazione completata", -1), UserMessageButton.OK);

            //Save last export path and type
            Entity.Result = new ExportItemResult
            {
                ExportPath = Entity.DestinationFolder,
                ExportType = Entity.UIExportType,
                ExportSchemaName = Entity.ExportSchemaName
            };
        }

        /// <summary>
        /// The timer is stopped before base disposal so no tick sends a command meanwhile. It is
        /// then disposed and nulled, so the later ?. calls do nothing.
        /// </summary>
        public override void Dispose()
        {
            mPollingTimer?.Stop();

            base.Dispose();

            if (mPollingTimer != null)
            {
                mPollingTimer.Dispose();
                mPollingTimer = null;
            }
        }
    }
    /// <summary>
    /// Client parameter read by ExportManager.OnDataLoaded. The Last fields restore the previous
    /// destination, type and schema name.
    /// </summary>
    public class ExportItemInput
    {
        public string ExportItemName { get; set; }
        public string ExportListName { get; set; }
        public string PkValue { get; set; }
        public string LastExportPath { get; set; }
        public UIImportExportType LastExportType { get; set; }
        public string LastExportSchema { get; set; }
        public DataParameters Parameters { get; set; }
        public bool IsExcelExportEnabled { get; set; }
    }

    /// <summary>
    /// Set as Entity.Result only after a successful export. Its fields mirror the Last fields of
    /// ExportItemInput for the next run.
    /// </summary>
    public class ExportItemResult
    {
        public string ExportPath { get; set; }
        public UIImportExportType ExportType { get; set; }
        public string ExportSchemaName { get; set; }
    }
}
