/*
 * Drives an import dialog. An ImportItemInput client parameter fills the entity, and the chosen
 * type switches the source picker between folder selection and opening an Excel file. The
 * ImportFolder action is checked in OnBeforeAction: an Excel file must exist, be non-empty and
 * have the right extension, and an XML folder must hold xml files. OnAction then zips the source,
 * sends the bytes to the server in one request and records an ImportItemResult. Ok is always
 * refused through OnAllowAction. Picking a successful row in the imported files list opens that
 * record's card without closing the window.
 */
using Pellarex.EstroAF.Core;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF
{
    //ImportManager
    public class ImportManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used for the ImportFolder server request.
        /// </summary>
        protected ModalCommand mServerCommand;

        //Properties
        public ImportEntity Entity => (ImportEntity)base.Entity;
        public ListViewControlDescriptor ImportFiles { get; protected set; }
        public SelectFileControlDescriptor SourcePathControlDescriptor { get; protected set; }
        public ComboControlDescriptor UIExportTypeControlDescriptor { get; protected set; }

        //Overrides
        public override void OnInit()
        {
            base.OnInit();

            //Server command
            mServerCommand = CreateCommand<ModalCommand>();

            // Routes row selection in the imported files list to ImportFiles_UserSelect.
            ImportFiles.UserSelect = ImportFiles_UserSelect;

            // Folder selection is the default until OnDataLoaded knows the import type.
            SourcePathControlDescriptor.DialogType = DialogType.SelectDirectory;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Without an ImportItemInput, the entity and the folder picker stay as they are.
            if (ClientParam is ImportItemInput inputParameters)
            {
                Entity.ImportItemName = inputParameters.ImportItemName;
                Entity.SourcePath = inputParameters.SourcePath;
                Entity.UIImportType = inputParameters.UIImportType;

                if (inputParameters.UIImportType == UIImportExportType.Excel)
                {
                    Entity.SourceType = ImportSourceType.EXCEL;

                    SetDialogForExcelExport();
                }
                else
                {
                    Entity.SourceType = ImportSourceType.XML;

                    SetDialogForXmlExport();
                }

                // Hides the Excel entry by its integer value as a string and locks the combo, so
                // Excel can't be chosen.
                if (!inputParameters.IsExcelImportEnabled)
                {
                    UIExportTypeControlDescriptor.HiddenValues.Add(((int)UIImportExportType.Excel).ToString());
                    UIExportTypeControlDescriptor.IsReadOnly = true;
                }
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            if (e.Property == UC.UIImportType)
            {
                if (Entity.UIImportType == UIImportExportType.Excel)
                {
                    // SourceType is set here because these SetDialog methods, unlike the export
                    // ones, only change the picker.
                    Entity.SourceType = ImportSourceType.EXCEL;

                    SetDialogForExcelExport();
                }
                else
                {
                    Entity.SourceType = ImportSourceType.XML;

                    SetDialogForXmlExport();
                }
            }

            base.OnDataChanged(e);
        }

        //Methods
        private void SetDialogForXmlExport()
        {
            SourcePathControlDescriptor.DialogType = DialogType.SelectDirectory;
            SourcePathControlDescriptor.Filter = "";
        }

        private void SetDialogForExcelExport()
        {
            SourcePathControlDescriptor.DialogType = DialogType.OpenFile;
            SourcePathControlDescriptor.Filter = "Excel files|*.xlsx";
        }

        
        /// <summary>
        /// Every action other than Ok is left to the base class.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            //Altrimenti non riesco a chiamare il comando di import
            if (action == UC.Ok)
            {
                return false;
            }

            return base.OnAllowAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            //Get base results
            MessageList messages = base.OnBeforeAction(action) ?? new MessageList();

            if (action == UC.ImportFolder)
            {
                // Cleared first, so a failed check leaves no result from an earlier import.
                Entity.Result = null;

                if (string.IsNullOrEmpty(Entity.SourcePath))
                {
                    messages.Add(new MessageItem("Indicare path da cui importare", -1, UC.SourcePath, MessageType.Error));
                }

                if (!messages.HasErrors)
                {
                    var isDirectory = Directory.Exists(Entity.SourcePath);

                    // For Excel, the path must be an existing, non-empty file and not a folder.
                    if (Entity.SourceType == ImportSourceType.EXCEL)
                    {
                        if (isDirectory)
                        {
                            messages.Add(new MessageItem("Definire il file Excel da importare", -1, UC.SourcePath, MessageType.Error));
                        }
                        else
                        {
                            var fileInfo = new FileInfo(Entity.SourcePath);

                            if (!fileInfo.Exists)
                            {
                                messages.Add(new MessageItem("Il file Excel da importare non è presente al path indicato", -1, UC.SourcePath, MessageType.Error));
                            }
                            else if (fileInfo.Length == 0)
                            {
                                messages.Add(new MessageItem("Indicare un file Excel con dimensione > 0", -1, UC.SourcePath, MessageType.Error));
                            }
                            else if (fileInfo.Extension != ".xls" && fileInfo.Extension != ".xlsx")
                            {
                                messages.Add(new MessageItem("Indicare un file Excel con estensione .xls o .xlsx", -1, UC.SourcePath, MessageType.Error));
                            }
                        }
                    }
                    else
                    {
                        if (!Directory.Exists(Entity.SourcePath))
                        {
                            messages.Add(new MessageItem("Indicare path sorgente", -1, UC.SourcePath, MessageType.Error));
                        }
                        else if (Directory.GetFiles(Entity.SourcePath, "*.xml").Length == 0)
                        {
                            messages.Add(new MessageItem("Nessun file xml presente al path indicato", -1, UC.SourcePath, MessageType.Error));
                        }
                    }

                    if (!messages.HasErrors)
                    {
                        // Timeout is raised to at least 15 before multiplying. For example,
                        // Timeout 10 stores 54000 and Timeout 20 stores 72000 under the "Import"
                        // key.
                        UserContext.Current.SetData("Import", Math.Max(15, Entity.Timeout) * 3600);
                    }
                }
            }

            return messages;
        }

        protected override void OnAction(string action)
        {
            if (action == UC.ImportFolder)
            {
                string zipFile = null;

                if (Entity.SourceType == ImportSourceType.EXCEL)
                {
                    // The zip path is rebuilt from the source file: C:\in\data.xlsx gives
                    // C:\in\data.zip, next to the source.
                    ZipHelper.ZipFile(Path.GetDirectoryName(Entity.SourcePath), Entity.SourcePath, false);
                    zipFile = Path.Combine(Path.GetDirectoryName(Entity.SourcePath), $"{Path.GetFileNameWithoutExtension(Entity.SourcePath)}.zip");
                }
                else
                {
                    zipFile = ZipFolder(Entity.SourcePath);
                }

                // The whole zip is loaded into memory and deleted before the server call, so it is
                // removed even if that call fails.
                Entity.ImportPackage = File.ReadAllBytes(zipFile);
                File.Delete(zipFile);

                ResultEntity result = mServerCommand.ExecuteAction(UC.ImportFolder, Entity);

                if (result.MessageList.HasErrors)
                {
                    // A result is still recorded on errors, with ImportSuccessful set to false.
                    ClientCommand.ShowUserMessage(new TextItem("Importazione terminata con errori", -1));
                }

                Entity.Result = new ImportItemResult { SourcePath = Entity.SourcePath, ImportSuccessful = !result.MessageList.HasErrors, ImportType = Entity.UIImportType };
            }
            else
            {
                base.OnAction(action);
            }
        }

        private void ImportFiles_UserSelect(UserSelectArg arg)
        {
            // The dialog stays open. Only rows marked Success open a card, looked up by
            // ImportItemName and the row's PkValue.
            arg.CloseWindow = false;

            //Get current item
            if (arg.CurrentItem is ImportFile row && row.Success)
            {
                ClientCommand.ShowCard(Entity.ImportItemName, row.PkValue);
            }
        }

        private string ZipFolder(string sourcePath)
        {
            // GetTempFileName creates an empty .tmp file. The zip is written into it and then
            // renamed with a .zip extension.
            string tempZipFile = Path.GetTempFileName();
            ZipHelper.Zip(sourcePath, tempZipFile, false);

            //Rinomino il file aggiungendo l'estensione corretta
            string zipFile = Path.ChangeExtension(tempZipFile, "zip");
            File.Move(tempZipFile, zipFile);
            return zipFile;
        }
    }
    /// <summary>
    /// Client parameter read by ImportManager.OnDataLoaded. IsExcelImportEnabled set to false locks
    /// the type combo away from Excel.
    /// </summary>
    public class ImportItemInput
    {
        public string ImportItemName { get; set; }
        public string SourcePath { get; set; }
        public UIImportExportType UIImportType { get; set; }
        public bool IsExcelImportEnabled { get; set; }
    }

    /// <summary>
    /// Stored in Entity.Result after each ImportFolder action, whether or not the server reported
    /// errors.
    /// </summary>
    public class ImportItemResult
    {
        public string SourcePath { get; set; }
        public bool ImportSuccessful { get; set; }
        public UIImportExportType ImportType { get; set; }
    }
}
