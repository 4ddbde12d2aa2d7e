/*
 * Edits report overrides stored as ReportOverride nodes in the SDP configuration XML, each holding
 * extra report files and filter fields shown in a panel. Read loads the item, its panel and its
 * existing report files from XmlDeploymentDAL. PrepareUpdate drops deleted rows and fills panel
 * defaults, and CheckUpdate validates each filter's table and field against the template database.
 * Update rewrites the item's node, writes or deletes report files in the reports folder, then
 * saves the document. File paths for reports pass through GetPathInReportsFolder, which throws for
 * paths that leave the reports folder.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Configurator
{
    public class SDPReportExtEngine : SDPReportEngineBase
    {
        #region Members

        /// <summary>
        /// Caches column lists by table name for the life of the engine, so CheckUpdate reads each
        /// table's schema from the database once even across repeated checks. Entries are never
        /// removed or refreshed.
        /// </summary>
        Dictionary<string, List<System.Data.DataColumn>> mTableSchemas = new Dictionary<string, List<System.Data.DataColumn>>();
        #endregion Members

        #region Singleton

        protected SDPReportExtEngine(string itemName) : base(itemName) { }
        #endregion Properties

        #region Properties
        /// <summary>
        /// Casts mBusinessEntity, so any other entity type held there makes the cast throw.
        /// </summary>
        public SDPReportExtEntity Entity
        {
            get
            {
                return (SDPReportExtEntity)mBusinessEntity;
            }
        }
        #endregion Properties

        #region Read

        /// <summary>
        /// A new item starts as Added/Inserting, so Update writes a fresh ReportOverride node; only
        /// the peldero list is loaded here.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            SDPReportExtEntity entity = new SDPReportExtEntity();
            entity.Init("SDPReportExt", "Item");

            entity.State = EntityState.Added;
            entity.EntityState = CardEntityState.Added;

            entity.PelderoList = ReadReportPeldero();
            return entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The primary key must be the item name as a string; any other type makes the cast
            // throw.
            string item = (string)pkValue;

            var entity = new SDPReportExtEntity();
            entity.Init("SDPReportExt", "Item");

            entity.Item = item;

            entity.PelderoList = ReadReportPeldero();

            ReportDefaultEDI reportDefaultEdi = AlbeTor.GetEntityDataInfo<ReportDefaultEDI>("ReportDefault",
                                                                              new DataParameter("Item", DataType.String, entity.Item));

            // ViewerType is set here because Update and SaveReportFile use it to pick the reports
            // folder.
            entity.ViewerType = reportDefaultEdi.ViewerType;
            ReadConfiguration(entity);
            return entity;
        }

        protected override void ReadConfiguration(SDPReportEntityBase entity)
        {
            base.ReadConfiguration(entity);

            SDPReportExtEntity sdpEntity = (entity as SDPReportExtEntity);

            #region PanelTitle

            // A blank group list is shown as the sentinel Tutti, which Update turns back into an
            // empty Groups value.
            if (string.IsNullOrWhiteSpace(sdpEntity.Groups))
            {
                sdpEntity.Groups = "Tutti";
            }

            // Only the first panel returned for the item is used; with no panel, title and type
            // stay unset.
            var panel = XmlDeploymentDAL.GetPanels(entity.Item).FirstOrDefault();

            if (panel != null)
            {
                sdpEntity.PanelTitle = panel.Description;
                sdpEntity.PanelType = panel.PanelType;
            }

            

            #region Custom File

            var reports = XmlDeploymentDAL.GetReports(sdpEntity.Item);

            //files
            foreach (var report in reports)
            {
                // Each existing report becomes an Unchanged row with a null FileBuffer and with
                // Name also kept in OriginalFile. FileName holds only the last part of the stored
                // path, so Sales\Month.rpt gives Month.rpt.
                var reportCustomFile = new SDPCustomFileRow();
                reportCustomFile.State = EntityState.Unchanged;
                reportCustomFile.OriginalFile = report.Name;
                reportCustomFile.Name = report.Name;
                reportCustomFile.File = report.FileName;
                reportCustomFile.FileName = Path.GetFileName(report.FileName);
                reportCustomFile.FileFolder = String.Empty;
                reportCustomFile.FileBuffer = null;

                reportCustomFile.RelativePath = report.RelativePath;
                reportCustomFile.Enabled = report.Enabled;
                reportCustomFile.IsDefault = report.IsDefault;
                reportCustomFile.Description = report.Description;
                // User name, DB sources and groups are set empty on every loaded row.
                reportCustomFile.UserName = String.Empty;
                reportCustomFile.DBSources = String.Empty;
                reportCustomFile.Groups = String.Empty;
                reportCustomFile.State = EntityState.Unchanged;
                sdpEntity.CustomFiles.Add(reportCustomFile);
            }

            #endregion Custom File
            #endregion PanelTitle
        }
        #endregion Read

        protected override void PrepareUpdate()
        {
            // After the base preparation, filter and file rows marked Deleted are removed from
            // their lists, so CheckUpdate and Update only see rows that remain.
            base.PrepareUpdate();

            //cancella i filtri non utilizzati
            Entity.ReportFilters.Where(a => a.State == EntityState.Deleted || a.State == EntityState.Deleted).ToList().ForEach(a => Entity.ReportFilters.Remove(a));

            //cancella i custom files o report non utilizzati
            Entity.CustomFiles.Where(a => a.State == EntityState.Deleted || a.State == EntityState.Deleted).ToList().ForEach(a => Entity.CustomFiles.Remove(a));

            // A panel type of None becomes FormCollapsible, so the AddPanelSDP node written by
            // Update gets a concrete type.
            if (Entity.PanelType == PanelType.None)
            {
                Entity.PanelType = PanelType.FormCollapsible;
            }

            // A title is generated only when filters exist. Without a title, Update writes no
            // panel and no filters.
            if (String.IsNullOrEmpty(Entity.PanelTitle) && Entity.ReportFilters.Count() > 0)
            {
                Entity.PanelTitle = GetPanelTitle();
            }
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            #region Check!

            // The SDP operation check runs first. When it returns a message, that text is the only
            // error reported and no filter is checked.
            MessageItem smps = EstroHelper.CheckSDPOperation();

            if (smps != null)
            {
                messageList.Add(new MessageItem(smps.Text, -1, MessageType.Error));
                return;
            }

            var datatable = new System.Data.DataTable();
            // Filters are checked against the template database chosen from the entity's DBSources
            // value.
            DataDB db = GetTemplateDataDB(Entity.DBSources);

            foreach (var fRow in Entity.ReportFilters)
            {
                datatable.Clear();
                DataParameters tableParameters = new DataParameters();
                tableParameters.Add(new DataParameter("@TableName", DataType.String, fRow.RealTableName));
                db.ExecuteRead(datatable, "select distinct name from sys.tables where name = @TableName", tableParameters);

                // A missing table yields one error keyed ReportFilters.n, n being the filter's
                // index, and skips the field and title checks for that row.
                if (datatable.Rows.Count == 0)
                {
                    messageList.Add(new MessageItem(
                        "La tabella \"{0}\" non esiste. Inserire un valore corretto ",
                        -1,
                        "ReportFilters." + Entity.ReportFilters.IndexOf(fRow),
                        MessageType.Error,
                        fRow.RealTableName));
                }
                else
                {
                    List<System.Data.DataColumn> schema = null;

                    if (mTableSchemas.Keys.Contains(fRow.RealTableName))
                    {
                        schema = mTableSchemas[fRow.RealTableName];
                    }
                    else
                    {
                        schema = db.GetSchemaColumns(fRow.RealTableName);
                        mTableSchemas.Add(fRow.RealTableName, schema);
                    }

                    // Column names match without regard to case, so CustomerId matches customerid.
                    if (schema.FirstOrDefault(a => a.ColumnName.ToLower() == fRow.FieldName.ToLower()) == null)
                    {
                        messageList.Add(new MessageItem(
                            "La proprietà inserita \"{0}\" non esiste all'interno della tabella \"{1}\" ",
                            -1,
                            "Fields." + Entity.ReportFilters.IndexOf(fRow),
                            MessageType.Error,
                            fRow.FieldName, fRow.RealTableName));
                    }
                    // Field and title errors share the key Fields.n, so one row can get two
                    // messages under the same key.
                    if (string.IsNullOrEmpty(fRow.Title))
                    {
                        messageList.Add(new MessageItem(
                            "Inserire una descrizione !",
                            -1,
                            "Fields." + Entity.ReportFilters.IndexOf(fRow),
                            MessageType.Error));
                    }
                }
            }
            #endregion Check!
        }

        protected override void Update(DataDB db)
        {
            // Update edits the whole SDP configuration document in memory and saves it at the end,
            // whatever the entity state.
            XDocument xdoc = GetSDPConfigXML();

            XElement parentNode = SafeGetRootChild("MenuItems", xdoc);
            // Finds the existing override by ItemName; it can be null for a new item, and
            // CheckSDPNode receives it before any change.
            XElement reportOverride = xdoc.XPathSelectElements("//MenuItems/ReportOverride").FirstOrDefault(e => (string)e.Attribute("ItemName") == Entity.Item);
            CheckSDPNode(reportOverride);
            string dbsource;
            string sgroups;
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:

                    // The sentinels Tutte and Tutti mean no restriction and are written as empty
                    // strings; for example, Groups Tutti gives an empty sgroups.
                    dbsource = string.Empty;
                    if (Entity.DBSources != "Tutte")
                    {
                        dbsource = Entity.DBSources;
                    }
                    sgroups = string.Empty;
                    if (Entity.Groups != "Tutti")
                    {
                        sgroups = Entity.Groups;
                    }

                    // A new ReportOverride with SDP true is built and handed to SubstituteNode
                    // together with the old node and the MenuItems node. The node it returns
                    // receives all the child sections below.
                    var reportOverrideNew = XDocumentHelper.SubstituteNode(reportOverride
                        , new XElement("ReportOverride"
                            , new XAttribute("ItemName", Entity.Item)
                            , new XAttribute("SDP", true)
                            , XDocumentHelper.CreatOptionalAttribute("DBSources", dbsource)
                            , XDocumentHelper.CreatOptionalAttribute("Groups", sgroups)
                            , XDocumentHelper.CreatOptionalAttribute("Enabled",Entity.Enabled,true)
                            ), parentNode);

                    #region Custom Files

                    // Custom files are grouped by Name, with one Extend element per Name whose
                    // File attribute is that Name. For example, rows named A, A and B give two
                    // Extend nodes holding two and one AddFile.
                    var fileGroup = Entity.CustomFiles.GroupBy(p => p.Name)
                        .Select(g => new { FileName = g.Key, CustomFiles = (g.ToList()) })
                        .ToList();

                    XElement extensionsNode = reportOverrideNew.AddNodeWithIndent(new XElement("FileExtensions"));

                    foreach (var current in fileGroup)
                    {
                        String fileName = current.FileName;
                        List<SDPCustomFileRow> addCustomFiles = current.CustomFiles.ToList();

                        var extension = extensionsNode.AddNodeWithIndent(new XElement("Extend"));
                        extension.Add(new XAttribute("File", fileName));

                        foreach (var addCustomFile in addCustomFiles)
                        {
                            // SaveReportFile runs for every row, but its relative name is stored
                            // in RptUserFile only when the row has a File.
                            string realFileName = SaveReportFile(addCustomFile);

                            var addFileNode = extension.AddNodeWithIndent(new XElement("AddFile"));
                            addFileNode.Add(new XAttribute("Description", addCustomFile.Description));
                            addFileNode.Add(new XAttribute("RptUserFile", !String.IsNullOrWhiteSpace(addCustomFile.File) ? realFileName : String.Empty));

                            // IsDefault is written only when true; otherwise the attribute is left
                            // out.
                            if (addCustomFile.IsDefault)
                            {
                                addFileNode.Add(new XAttribute("IsDefault", true));
                            }
                        }
                    }

                    #endregion Custom Files

                    // The counter spans all filters, so names run Filter1, Filter2 and so on in
                    // list order. Each name ties an AddPropertyFilter to the control that binds to
                    // it.
                    short i = 0;
                    // EntityExtensions and UIExtensions are always added, and they stay empty when
                    // the panel title is blank.
                    var entityOverrideNode = reportOverrideNew.AddNodeWithIndent(new XElement("EntityExtensions"));
                    var uiOverrideNode = reportOverrideNew.AddNodeWithIndent(new XElement("UIExtensions"));

                    if (!string.IsNullOrWhiteSpace(Entity.PanelTitle))
                    {
                        var addPanel = uiOverrideNode.AddNodeWithIndent(new XElement("AddPanelSDP"
                            , new XAttribute("Description", Entity.PanelTitle), new XAttribute("Type", Entity.PanelType.ToString())));

                        foreach (var rFilter in Entity.ReportFilters)
                        {
                            string filterName = string.Format("Filter{0}", (++i).ToString());

                            //Entity Override
                            var addPropertyFilter = entityOverrideNode.AddNodeWithIndent(new XElement("AddPropertyFilter"));
                            addPropertyFilter.Add(new XAttribute("Name", filterName));
                            // Data type and control type are looked up from the real table and
                            // field, while ReportTableName stores the filter's Table value.
                            addPropertyFilter.Add(new XAttribute("DataType", FindDataType(rFilter.RealTableName, rFilter.FieldName)));
                            addPropertyFilter.Add(new XAttribute("Operator", rFilter.Operator));
                            addPropertyFilter.Add(new XAttribute("ReportTableName", rFilter.Table));
                            addPropertyFilter.Add(new XAttribute("ReportFieldName", rFilter.FieldName));

                            //UIOverride !!
                            string controlType = FindControlType(rFilter.RealTableName, rFilter.FieldName, rFilter.ViewName);
                            var controlPropertyFilter = addPanel.AddNodeWithIndent(new XElement(controlType));
                            controlPropertyFilter.Add(new XAttribute("Description", rFilter.Title));
                            controlPropertyFilter.Add(new XAttribute("Width", rFilter.Width));
                            // DataValue is a binding expression on the same filter name as the
                            // AddPropertyFilter above.
                            controlPropertyFilter.Add(new XAttribute("DataValue", CreateBindingExpression(filterName, string.Empty, true)));
                            if (!string.IsNullOrWhiteSpace(rFilter.ViewName))
                            {
                                controlPropertyFilter.Add(new XAttribute("ViewName", rFilter.ViewName));
                            }
                        }
                    }

                    break;
                case CardEntityState.Deleted:
                    foreach (var addCustomFile in Entity.CustomFiles)
                    {
                        // On delete, each custom file is removed from the reports folder before
                        // the node is removed. A path outside the reports folder throws before the
                        // node is touched.
                        Pellarex.EstroAF.Core.SetupHelper.FileDelete(GetPathInReportsFolder(GetReportsPath(Entity.ViewerType), addCustomFile.RelativePath, addCustomFile.FileName));
                    }

                    reportOverride.Remove();
                    break;
            }

            SaveSDPConfig(xdoc);
        }

        #region Commons

        /// <summary>
        /// Salva il file del report e restituisce il relativo nome con il percorso relativo
        /// </summary>
        /// <param name="addCustomFile">File del report da salvare</param>
        /// <returns>Nome del file senza percorso assoluto</returns>
        private string SaveReportFile(SDPCustomFileRow addCustomFile)
        {
            // The returned name is RelativePath joined with FileName, so Sales and Month.rpt give
            // Sales\Month.rpt on Windows. The file itself is written to the checked full path.
            string relativeName = Path.Combine(addCustomFile.RelativePath, addCustomFile.FileName);
            string fileName = GetPathInReportsFolder(GetReportsPath(Entity.ViewerType), addCustomFile.RelativePath, addCustomFile.FileName);

            SaveReportFile(addCustomFile.File, addCustomFile.FileBuffer, addCustomFile.RelativePath, fileName, Entity.ViewerType);

            return relativeName;
        }

        /// <summary>
        /// Returns the three parts joined, but only after resolving them to absolute paths and
        /// checking that both folder and file lie under the reports folder; an empty reportsPath
        /// stands for the current directory. With reportsPath C:\R, relativePath ..\X and fileName
        /// a.rpt, the folder resolves to C:\X\, which does not start with C:\R\, so it throws. A
        /// rooted relativePath such as D:\X makes Path.Combine drop the reports folder and fails
        /// the same test.
        /// </summary>
        private static string GetPathInReportsFolder(string reportsPath, string relativePath, string fileName)
        {
            string combined = Path.Combine(reportsPath, relativePath, fileName);

            // Root and folder end in exactly one separator, so C:\Rx\ cannot pass as lying inside
            // C:\R\.
            string root = Path.GetFullPath(String.IsNullOrEmpty(reportsPath) ? "." : reportsPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullFolder = Path.GetFullPath(Path.Combine(root, relativePath))
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullFile = Path.GetFullPath(Path.Combine(root, relativePath, fileName));

            // The length test rejects a file path equal to the root itself, which happens when
            // relativePath and fileName are both empty.
            if (!fullFolder.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                || !fullFile.StartsWith(root, StringComparison.OrdinalIgnoreCase)
                || fullFile.Length <= root.Length)
            {
                throw new UnauthorizedAccessException(String.Format("Il file \"{0}\" non si trova all'interno della cartella dei report", combined));
            }

            return combined;
        }

        /// <summary>
        /// Lists the Item values of ViewReportPeldero.
        /// </summary>
        private List<SDPPelderoName> ReadReportPeldero()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select Item FROM ViewReportPeldero ");

            // Reads through the default connection from DataDBFactory, mapping each Item row to an
            // SDPPelderoName.
            return DataDBFactory.DBCreate().ExecuteRead<List<SDPPelderoName>>(sb.ToString());
        }

        #endregion Commons
    }
}
