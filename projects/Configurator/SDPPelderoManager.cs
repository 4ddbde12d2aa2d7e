/*
 * Edits SDPPeldero report customisations: the entity's logo and the TXTRows grid, where each row
 * ties a menu item (ItemName) and data source to a custom .rpt file, a description and a viewer
 * type. OnInit wires the grid and lookup descriptors. Data-change handlers validate file
 * extensions and keep derived row fields in step, and the Save check rejects incomplete rows and
 * asks before overwriting shared file names. Report editing goes through ShowReportDesignerCore,
 * either on the current row or on a clone made by ExtendCustomFile, and writes the designer's file
 * and description back to that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.IO;
using System.Data;

namespace Configurator
{
    public class SDPPelderoManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; its AlbeTor is what the ItemName handler queries for report files and
        /// default viewer types.
        /// </summary>
        private CardCommand mServerCommand;
        public GridControlDescriptor TXTRowGrid { get; protected set; }
        public CodeControlDescriptor ItemDescriptor { get; protected set; }
        public ModalControlDescriptor ChooseGroupDescriptor { get; protected set; }
        public CodeControlDescriptor ExistingDBSource { get; protected set; }
        public ControlDescriptor ShowReportDesigner { get; protected set; }
        public ControlDescriptor SelectReportFile { get; protected set; }
        public ComboControlDescriptor ViewerType { get; protected set; }

        public SDPPelderoEntity Entity
        {
            get
            {
                return (SDPPelderoEntity)mEntity;
            }
        }

        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<CardCommand>();

            // While the current row has no ItemName, editing any other column is cancelled with a
            // message, so the menu item must be chosen first.
            TXTRowGrid.BeforeDataEdit += (arg) =>
            {
                if (arg.Property != "ItemName" && string.IsNullOrWhiteSpace((TXTRowGrid.CurrentItem as SDPTxtFileRow).ItemName))
                {
                    arg.CancelMessage = new TextItem("E' necessario scegliere un fincato");
                }
            };

            TXTRowGrid.CurrentPositionChanged += (arg) =>
            {
            };

            ItemDescriptor.ViewName = "ReportPeldero";

            this.ChooseGroupDescriptor.ItemName = "ChooseGroup";
            // Before the group chooser opens, the current row's Gruppo is passed as ClientParam;
            // with no current SDPTxtFileRow the parameter stays unset.
            ChooseGroupDescriptor.BeforeOpen = (arg) =>
            {
                if (this.TXTRowGrid.CurrentItem != null)
                {
                    var r = this.TXTRowGrid.CurrentItem as SDPTxtFileRow;
                    if (r != null)
                    {
                        arg.ClientParam = r.Gruppo;
                    }
                }
            };

            ExistingDBSource.ViewName = "DBSources";

            // Users cannot edit the viewer type here; the ItemName handler sets it from the item's
            // default.
            this.ViewerType.IsReadOnly = true;
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "SelectTemplate":
                case "SaveTemplate":
                case "DeleteTemplate":
                    // Template actions are denied for every tenant but 1; for tenant 1 the break
                    // hands the decision to the base class.
                    if (UserContextCore.Current.IdTenant != 1)
                    {
                        return false;
                    }
                    break;
                case "ShowReportDesigner":
                     bool isSaveOrEdit = (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Modified);

                    SDPTxtFileRow currentRowReport = TXTRowGrid.CurrentItem as SDPTxtFileRow;
                    // With no current row the null-conditional yields null, which never equals
                    // ReportViewerType.None, so the designer stays disabled; it also needs the
                    // card in Modified state and an OriginalRptFile.
                    return currentRowReport?.ViewerType == ReportViewerType.None && isSaveOrEdit && !string.IsNullOrWhiteSpace(currentRowReport?.OriginalRptFile);
                case "ExtendCustomFile":
                    bool isModifiedForExtend = (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Modified);
                    SDPTxtFileRow currentRowExtend = TXTRowGrid.CurrentItem as SDPTxtFileRow;
                    // Extending needs the same viewer type and card state but no OriginalRptFile.
                    return currentRowExtend?.ViewerType == ReportViewerType.None && isModifiedForExtend;
            }
            return base.OnAllowAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "LogoFile":
                    if (!string.IsNullOrWhiteSpace(Entity.LogoFile))
                    {
                        // The extension check ignores case, so "Logo.PNG" passes; a rejected file
                        // clears the folder and buffer and stops further handling.
                        if (Path.GetExtension(Entity.LogoFile).ToLower() != ".png")
                        {
                            var messageList = new MessageList();
                            messageList.Add(new MessageItem("Validi solo i file con estensione png!", -1, "File"));
                            ClientCommand.ShowUserMessage(new TextItem("Valore non valido"), messageList);
                            Entity.LogoFileFolder = null;
                            Entity.LogoFileBuffer = null;
                            return;
                        }
                        // A valid logo keeps its folder and a BinaryResultEntity built from its
                        // path; a blank LogoFile clears both.
                        Entity.LogoFileFolder = Path.GetDirectoryName(Entity.LogoFile);
                        Entity.LogoFileBuffer = new BinaryResultEntity(Entity.LogoFile);
                    }
                    else
                    {
                        Entity.LogoFileFolder = null;
                        Entity.LogoFileBuffer = null;
                    }
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            switch (e.Property)
            {
                case "Predefinito":
                    SDPTxtFileRow sdpRow = e.CurrentItem as SDPTxtFileRow;
                    // Checking a row as Predefinito unchecks every other row with the same
                    // ItemName and DBSource, compared trimmed, lower-cased and with null as empty,
                    // so " Main " matches "main"; unchecking a row changes nothing else.
                    if (sdpRow.Predefinito)
                    {
                        Entity.TXTRows.Where(a => a.ItemName == sdpRow.ItemName && a != sdpRow
                            && (a.DBSource ?? string.Empty).Trim().ToLower() == (sdpRow.DBSource ?? string.Empty).Trim().ToLower()).ToList().ForEach(a => a.Predefinito = false);
                    }
                    break;
                case "ItemName":
                    SDPTxtFileRow itemNameRow = e.CurrentItem as SDPTxtFileRow;
                    if (itemNameRow != null)
                    {
                        if (!string.IsNullOrWhiteSpace(itemNameRow.ItemName))
                        {
                            // The first report file registered for the item becomes
                            // OriginalRptFile; if none is found the previous value is kept.
                            var reportFileCollection = AlbeTorConfigurator.GetReportFilesByItemName(mServerCommand.AlbeTor, itemNameRow.ItemName).ToList();
                            if (reportFileCollection.Count > 0)
                            {
                                var reportFile = reportFileCollection.FirstOrDefault();
                                if (reportFile != null)
                                    itemNameRow.OriginalRptFile = reportFile.FileName;
                            }

                            // Within this branch the viewer type comes from the item's
                            // ReportDefault entry.
                            ReportDefaultEDI defaultReport = this.mServerCommand.AlbeTor.GetEntityDataInfo<ReportDefaultEDI>("ReportDefault", new DataParameter("Item", DataType.String, itemNameRow.ItemName));
                            itemNameRow.ViewerType = defaultReport.ViewerType;
                        }
                        else
                        {
                            // Clearing the item resets the row to no original file and the CR
                            // viewer.
                            itemNameRow.OriginalRptFile = string.Empty;
                            itemNameRow.ViewerType = ReportViewerType.CR;
                        }

                        // Whatever the item, any custom file chosen before the change is dropped
                        // from the row.
                        itemNameRow.File = null;
                        itemNameRow.FileFolder = null;
                        itemNameRow.FileBuffer = null;
                    }
                    break;
                case "File":
                    SDPTxtFileRow fileRow = e.CurrentItem as SDPTxtFileRow;
                    if (fileRow != null)
                    {
                        if (!string.IsNullOrWhiteSpace(fileRow.File))
                        {
                            // Only .rpt files are accepted, in any case; a rejected file clears
                            // File, FileFolder and FileBuffer and returns.
                            if (Path.GetExtension(fileRow.File).ToLower() != ".rpt")
                            {
                                var messageList = new MessageList();
                                messageList.Add(new MessageItem("Validi solo i file con estensione rpt!", -1, "File"));
                                ClientCommand.ShowUserMessage(new TextItem("Valore non valido"), messageList);
                                fileRow.File = null;
                                fileRow.FileFolder = null;
                                fileRow.FileBuffer = null;
                                return;
                            }

                            // For "C:\r\Fattura.rpt", NomeFileRPT becomes "Fattura.rpt" and
                            // FileFolder "C:\r"; the buffer is built from the full path.
                            fileRow.NomeFileRPT = Path.GetFileName(fileRow.File);
                            fileRow.FileFolder = Path.GetDirectoryName(fileRow.File);
                            fileRow.FileBuffer = new BinaryResultEntity(fileRow.File);
                        }
                        else
                        {
                            fileRow.File = null;
                            fileRow.FileFolder = null;
                            fileRow.FileBuffer = null;
                        }
                    }
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = new MessageList();
            switch (action)
            {
                case "Save":
                    // Only added or modified rows are checked; the query is lazy and is re-run by
                    // each use below.
                    var updatedFiles = Entity.TXTRows.Where(a => a.State == EntityState.Added || a.State == EntityState.Modified);
                    // A row missing menu item, description or file name blocks the save with an
                    // error.
                    var emptyRow = updatedFiles.FirstOrDefault(a => string.IsNullOrEmpty(a.ItemName) || string.IsNullOrEmpty(a.Descrizione) || string.IsNullOrEmpty(a.NomeFileRPT));
                    if (emptyRow != null)
                    {
                        result.Add(new MessageItem("L'elenco dei file personalizzati contiene elementi non validi. Ogni personalizzazione deve avere voce di menu, descrizione e file assegnati", -1, MessageType.Error));
                        return result;
                    }

                    // Rows sharing a file name with any updated row are gathered
                    // case-insensitively, then grouped by exact NomeFileRPT; an updated row and an
                    // untouched row both using "Fattura.rpt" form a group of two and trigger the
                    // warning.
                    IEnumerable<IGrouping<string, SDPTxtFileRow>> toOverwriteFiles = Entity.TXTRows
                        .Where(txtRow => updatedFiles.Any(f => string.Equals(f.NomeFileRPT, txtRow.NomeFileRPT, StringComparison.OrdinalIgnoreCase)))
                        .GroupBy(txtRow => txtRow.NomeFileRPT)
                        .Where(groupedRows => (groupedRows.Count() > 1));

                    if (toOverwriteFiles.Any())
                    {
                        TextItem msg = new TextItem("Attenzione, i seguenti file, utilizzati su più report, verranno sovrascritti: {0}{1}", -1, new string[] { Environment.NewLine, string.Join(Environment.NewLine, toOverwriteFiles.Select(x => x.Key)) });
                        // Any answer but Yes cancels the save with an error.
                        if (ClientCommand.ShowUserMessage(msg, UserMessageButton.YesNo) != UserMessageResult.Yes)
                        {
                            result.Add(new MessageItem("Operazione annullata dall'utente", -1, MessageType.Error));
                            return result;
                        }
                    }
                    break;
            }

            // When the checks pass, the local list is discarded and the base class's result
            // decides.
            return base.OnBeforeAction(action);
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "ShowReportDesigner":
                    SDPTxtFileRow currednRow = (SDPTxtFileRow)TXTRowGrid.CurrentItem;
                    ShowReportDesignerCore(currednRow);
                    break;
                case "ExtendCustomFile":
                    // The clone keeps the row's item and settings but moves its File into
                    // ExtendedFile and clears File, NomeFileRPT and Descrizione, so the designer
                    // starts from the extended file and the Save check blocks the new row while
                    // NomeFileRPT or Descrizione is empty.
                    SDPTxtFileRow rowToExtend = (SDPTxtFileRow)((SDPTxtFileRow)TXTRowGrid.CurrentItem).Clone();
                    rowToExtend.ExtendedFile = rowToExtend.File;
                    rowToExtend.File = null;
                    rowToExtend.NomeFileRPT = null;
                    rowToExtend.Descrizione = null;
                    rowToExtend.State = EntityState.Added;
                    Entity.TXTRows.Add(rowToExtend);
                    ClientCommand.ShowUserMessage(new MessageItem("La stampa deve essere ora personalizzata e salvata tramite il Designer."));

                    ShowReportDesignerCore(rowToExtend);
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        private void ShowReportDesignerCore(SDPTxtFileRow row)
        {
            // Source priority is custom file, then extended base, then original. Only the bare
            // name is used, so "C:\x\Fattura.rpt" opens "Peldero\Fattura".
            string originalReportForSource = row.File ?? row.ExtendedFile ?? row.OriginalRptFile;
            string sourceForReportPath = Path.Combine("Peldero", Path.GetFileNameWithoutExtension(originalReportForSource));
            ResultEntity result = ClientCommand.ShowReportDesigner(Entity.Item, sourceForReportPath);
            if (result.HasData)
            {
                string originalReportFile = result.Data.Get<string>("ReportFile");
                // A report saved under a path other than the source (ordinal, case-sensitive
                // comparison) becomes the row's own file: File and NomeFileRPT take its bare name
                // and ExtendedFile is dropped, so "D:\out\Fattura2.rpt" gives "Fattura2.rpt".
                if (!string.Equals(sourceForReportPath, originalReportFile))
                {
                    string reportNoPath = Path.GetFileName(originalReportFile);
                    row.File = reportNoPath;
                    row.NomeFileRPT = reportNoPath;
                    row.ExtendedFile = null;
                }

                string reportDescription = result.Data.Get<string>("ReportDescription");
                // The description is replaced only by a non-blank value that differs from the
                // current one.
                if (!string.IsNullOrWhiteSpace(reportDescription) && !string.Equals(row.Descrizione, reportDescription))
                {
                    row.Descrizione = reportDescription;
                }
            }
        }

        private void EnsureViewerType(SDPTxtFileRow row)
        {
            // A null row is treated as a CR row; CR and DE leave the file selector editable, None
            // makes it read-only and any other value leaves it as it was.
            if (row == null)
                row = new SDPTxtFileRow() { ViewerType = ReportViewerType.CR };
            switch (row.ViewerType)
            {
                case ReportViewerType.CR:
                    this.SelectReportFile.IsReadOnly = false;
                    break;
                case ReportViewerType.DE:
                    this.SelectReportFile.IsReadOnly = false;
                    break;
                case ReportViewerType.None:
                    this.SelectReportFile.IsReadOnly = true;
                    break;
            }
        }
    }
}
