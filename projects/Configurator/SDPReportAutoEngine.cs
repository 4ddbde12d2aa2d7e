/*
 * Edits one automatic report menu entry. The Read overloads build an SDPReportAutoEntity in one of
 * three ways: blank, from a template, or from the deployed menu item, report default and report
 * file records. CheckUpdate checks each report filter against the template database. Update then
 * rewrites the item's ReportAuto node under MenuItems, saves or deletes the report file, and
 * stores the config. Column lists fetched during checking are cached per table name in
 * mTableSchemas for the life of the engine instance, so repeated filters on one table read the
 * schema once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Data;
using System.IO.Compression;

namespace Configurator
{
    public class SDPReportAutoEngine : SDPReportEngineBase
    {
        /// <summary>
        /// Column lists keyed by real table name; CheckUpdate adds an entry on first use of a
        /// table, and entries are only ever added.
        /// </summary>
        private Dictionary<string, List<DataColumn>> mTableSchemas = new Dictionary<string, List<DataColumn>>();

        protected SDPReportAutoEngine(string itemName)
            : base(itemName)
        {
        }


        public SDPReportAutoEntity Entity
        {
            get
            {
                return (SDPReportAutoEntity)this.mBusinessEntity;
            }
        }

        /// <summary>
        /// Starting values for a new item; both State and EntityState are set to Added, and
        /// EntityState is the value Update switches on.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            SDPReportAutoEntity entity = new SDPReportAutoEntity();
            entity.Init("SDPReportAuto", "Item");
            entity.Item = string.Empty;
            entity.ReportFileBuffer = null;
            entity.PanelType = PanelType.OneColumn;
            entity.State = EntityState.Added;
            entity.EntityState = CardEntityState.Added;
            entity.SDP = true;
            entity.ViewerType = ReportViewerType.CR;
            entity.TemplateDbSource = this.GetTemplateDBSource();

            return entity;
        }

        /// <summary>
        /// pkValue must be the item name as a string; the cast throws on any other type.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            string name = (string)pkValue;

            SDPReportAutoEntity entity = new SDPReportAutoEntity();
            entity.Init("SDPReportAuto", "Item");
            entity.Item = name;

            this.ReadConfiguration(entity);

            XmlReportDefaultEntity file = XmlDeploymentDAL.GetReportDefault(name);
            // With no report default record the viewer falls back to CR, and the viewer type also
            // picks the reports folder used below.
            entity.ViewerType = file?.ViewerType ?? ReportViewerType.CR;

            // Only the first report file record is used; if there is none, ReportFileName stays
            // unset.
            XmlReportFilesEntity report = XmlDeploymentDAL.GetReports(name).FirstOrDefault();
            if (report != null)
            {
                // The full path is the viewer's reports folder plus RelativePath plus FileName,
                // e.g. folder R, relative path sub and file a.rpt give R, sub, a.rpt joined with
                // the platform separator.
                string path = Path.Combine(this.GetReportsPath(entity.ViewerType), report.RelativePath, report.FileName);
                entity.ReportFileName = path;
            }

            entity.TemplateDbSource = this.GetTemplateDBSource();
            return entity;
        }

        /// <summary>
        /// Entities loaded from a template are always marked SDP, whatever the template held.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            SDPReportAutoEntity entity = base.ReadFromTemplate(templateName) as SDPReportAutoEntity;
            entity.SDP = true;
            return entity;
        }

        /// <summary>
        /// Runs the base read of menu, panels and filters first, then takes SDP from the menu item
        /// when one exists; otherwise SDP keeps its current value.
        /// </summary>
        protected override void ReadConfiguration(SDPReportEntityBase entity)
        {
            base.ReadConfiguration(entity);

            XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(entity.Item);
            if (menuItem != null)
            {
                ((SDPReportAutoEntity)entity).SDP = menuItem.SDP;
            }
        }

        /// <summary>
        /// Checking goes on only if the SDP operation check returns null; any returned message
        /// becomes a single error and stops all further checks.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            var sdpCheck = EstroHelper.CheckSDPOperation();
            if (sdpCheck != null)
            {
                messageList.Add(new MessageItem(sdpCheck.Text, -1, MessageType.Error));
                return;
            }

            //Controllo dati obbligatori
            //Controllo se esiste la tabella proprietà
            DataTable dtblTempTable = new DataTable();
            DataDB templateDB = this.GetTemplateDataDB(this.Entity.DBSources);
            // The duplicate-name check runs only for new items.
            if (this.Entity.EntityState == CardEntityState.Added)
                this.CheckExistingMenuItem(base.Entity.Item, messageList);

            foreach (var fRow in this.Entity.ReportFilters)
            {
                // Quotes are doubled so the name fits inside the SQL literal, e.g. Tab'1 becomes
                // Tab''1; a null name becomes empty, matches nothing and so gets the not-found
                // error.
                string escapedTableName = (fRow.RealTableName ?? string.Empty).Replace("'", "''");

                // One table is reused for every filter, so its rows are cleared to stop an earlier
                // match from counting for this filter.
                dtblTempTable.Clear();
                templateDB.ExecuteRead(dtblTempTable, string.Format("select distinct name from sys.tables where name = '{0}'", escapedTableName));

                // Views are valid sources too: a filter is rejected only when neither sys.tables
                // nor sys.views has the name.
                if (dtblTempTable.Rows.Count == 0)
                {
                    //Non ho trovato la tabella cerco fra le viste
                    DataTable dtblTempView = new DataTable();
                    templateDB.ExecuteRead(dtblTempView, string.Format("select distinct name from sys.views where name = '{0}'", escapedTableName));
                    if (dtblTempView.Rows.Count == 0)
                    {
                        // The key ReportFilters.N ties the error to the filter's position in the
                        // list; continue skips the column check, which would need the schema of an
                        // object that does not exist.
                        messageList.Add(new MessageItem(@"La tabella o la vista ""{0}"" non esiste. Inserire un valore corretto ",
                        -1,
                        "ReportFilters." + this.Entity.ReportFilters.IndexOf(fRow).ToString(),
                        MessageType.Error,
                        fRow.RealTableName));

                        continue;
                    }
                }

                List<DataColumn> columnsList = null;
                // The schema is fetched once per real table name and reused for later filters and
                // for later CheckUpdate calls on this instance.
                if (this.mTableSchemas.Keys.Contains(fRow.RealTableName))
                {
                    columnsList = this.mTableSchemas[fRow.RealTableName];
                }
                else
                {
                    columnsList = templateDB.GetSchemaColumns(fRow.RealTableName);
                    this.mTableSchemas.Add(fRow.RealTableName, columnsList);
                }

                //Controllo se la proprietà esiste nella tabella filtri
                if (columnsList.FirstOrDefault(a => a.ColumnName.ToLower() == fRow.FieldName.ToLower()) == null)
                {
                    // Both names are lowered before comparing, so the match ignores case; a
                    // missing field adds an error keyed Fields.N without stopping the check of the
                    // remaining filters.
                    messageList.Add(new MessageItem(@"La proprietà inserita ""{0}"" non esiste all'interno della tabella ""{1}"" ",
                        -1,
                        "Fields." + this.Entity.ReportFilters.IndexOf(fRow).ToString(),
                        MessageType.Error,
                        fRow.FieldName, fRow.RealTableName));
                }
            }
        }

        /// <summary>
        /// Loads the SDP config XML and finds this item's ReportAuto node under MenuItems by
        /// ItemName; the result is null if no node exists. It then changes the node according to
        /// EntityState and saves the whole document; any other state saves it unchanged.
        /// </summary>
        protected override void Update(DataDB db)
        {
            XDocument xDocument = this.GetSDPConfigXML();
            XElement eMenuItems = this.SafeGetRootChild("MenuItems", xDocument);
            XElement eCurrentItem = xDocument.XPathSelectElements("//MenuItems/ReportAuto").FirstOrDefault(e => (string)e.Attribute("ItemName") == this.Entity.Item);

            this.CheckSDPNode(eCurrentItem);

            //Aggiorno la struttura XML
            switch (this.Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:

                    string dbSource = string.Empty;
                    // The value Tutte is written as an empty DBSources value; ReadConfiguration
                    // turns an empty or blank list back into Tutte when reading.
                    if (this.Entity.DBSources != "Tutte")
                        dbSource = this.Entity.DBSources;

                    // The new ReportAuto element goes to SubstituteNode together with the current
                    // node and the MenuItems root; Files and the extension nodes are then built
                    // under the element it returns.
                    XElement eReportAuto = XDocumentHelper.SubstituteNode(eCurrentItem, new XElement("ReportAuto",
                        new XAttribute("ItemName", this.Entity.Item),
                        new XAttribute("SDP", true),
                        new XAttribute("Parent", this.Entity.Parent),
                        XDocumentHelper.CreatOptionalAttribute("Description", this.Entity.Description),
                        XDocumentHelper.CreatOptionalAttribute("DBSources", dbSource),
                        XDocumentHelper.CreatOptionalAttribute("Enabled", this.Entity.Enabled, true),
                        XDocumentHelper.CreatOptionalAttribute("ViewerType", ((int)this.Entity.ViewerType).ToString())), eMenuItems);


                    /*Ipotizzo esista solo 1 report*/
                    string mFilename = Path.GetFileName(this.Entity.ReportFileName);
                    // The file is saved straight into the viewer's reports folder, and only the
                    // bare file name is recorded as RptUserFile, so no subfolder from the source
                    // path is kept.
                    var mDestinationBaseFilename = Path.Combine(this.GetReportsPath(this.Entity.ViewerType), mFilename);
                    var relFilename = Path.Combine(mFilename);

                    SaveReportFile(this.Entity.ReportFileName, this.Entity.ReportFileBuffer, string.Empty, mDestinationBaseFilename, this.Entity.ViewerType);

                    XElement eFiles = XDocumentHelper.AddNodeWithIndent(eReportAuto, new XElement("Files"));
                    XDocumentHelper.AddNodeWithIndent(eFiles, new XElement("AddFile",
                        new XAttribute("Description", this.Entity.Description),
                        new XAttribute("RptUserFile", relFilename)));

                    this.AddExtensionProperties(eReportAuto);

                    break;
                case CardEntityState.Deleted:

                    // Deletion removes the report file from the viewer's folder if it is there,
                    // then detaches the item's node so the save below writes the document without
                    // it.
                    string filename = Path.GetFileName(this.Entity.ReportFileName);
                    string path = Path.Combine(this.GetReportsPath(this.Entity.ViewerType), filename);
                    if (File.Exists(path))
                        File.Delete(path);

                    eCurrentItem.Remove();
                    break;
            }

            this.SaveSDPConfig(xDocument);
        }


    }
}
