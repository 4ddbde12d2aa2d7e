/*
 * Edits a configured data query: it loads the query's SQL, filters, totals columns, timeout and
 * Excel templates from the deployment XML and a per-item folder, checks the SQL and its settings
 * against the columns the query returns, and writes everything back into the SDP configuration
 * XML. Read builds the card entity that the editor works on. CheckUpdate validates the entity
 * before Update runs. Update rewrites the DataQuery node and the Timeout node, syncs the template
 * files on disk, and saves the XML at the end. Both Read and Update treat the "Tutte" DBSources
 * value as the marker for no explicit source list.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Configurator
{
    /// <summary>
    /// Card engine for items of type DataQuery, built on the shared SDP engine base, which holds
    /// the current entity in mBusinessEntity.
    /// </summary>
    public class DataQueryEngine : SDPCommonEngineBase
    {
        protected DataQueryEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base class's current entity. The cast fails if the base holds any
        /// entity other than a DataQueryEntity.
        /// </summary>
        public DataQueryEntity Entity
        {
            get
            {
                return (DataQueryEntity)mBusinessEntity;
            }
        }

        /// <summary>
        /// Creates a blank entity for a new query. State is Added, so CheckUpdate also runs the
        /// duplicate menu item check on it.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            var entity = new DataQueryEntity();

            entity.Init("SDPDataquery", "Item");
            entity.State = EntityState.Added;
            entity.EntityState = CardEntityState.None;
            entity.SDP = true;
            // A new query starts with the tenant's configured operation timeout. Update later
            // stores this value as the item's Timeout seconds.
            ParameterEntity aParameter = AppConfig.GetParameter(UserContextCore.Current.IdTenant);
            entity.CommandTimeout = aParameter.OperationTimeout;

            return entity;
        }

        /// <summary>
        /// Loads an existing query by its item name, which is the primary key. If the DAL finds no
        /// data query, the entity comes back with only Item set. If the query exists but has no
        /// menu item, only ItemType is filled in as well.
        /// </summary>
        protected override AbstractCardEntity Read(Object pkValue, Boolean onlyBrowsing)
        {
            string itemName = (string)pkValue;
            var entity = new DataQueryEntity();
            entity.Init("SDPDataquery", "Item");
            entity.Item = itemName;
            entity.EntityState = CardEntityState.None;

            XmlDataqueryEntity dataQuery = XmlDeploymentDAL.GetDataQuery(itemName);
            if (dataQuery != null)
            {
                entity.ItemType = ItemType.DataQuery;
                XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(itemName);
                if (menuItem != null)
                {
                    entity.Parent = menuItem.Parent;
                    entity.Description = menuItem.Description;
                    entity.Enabled = menuItem.Enabled;
                    entity.Visible = menuItem.Visible;
                    entity.DBSources = menuItem.DBSourceList;
                    entity.SDP = menuItem.SDP;
                    // A blank source list becomes the "Tutte" marker. Update turns that marker
                    // back into an empty DBSources value, so the pair round-trips.
                    if (string.IsNullOrWhiteSpace(entity.DBSources))
                    {
                       entity.DBSources = "Tutte";
                    }
                    // The timeout is optional. When no Timeout entry exists for the item,
                    // CommandTimeout keeps the entity's default.
                    XmlMenuItemTimeoutEntity menuItemTimeOut = XmlDeploymentDAL.GetMenuItemTimeOut(itemName);
                    if (menuItemTimeOut != null)
                    {
                        entity.CommandTimeout = menuItemTimeOut.CommandTimeout;
                    }

                    entity.PrimaryKey = dataQuery.PrimaryKey;
                    entity.CardPK = dataQuery.CardLinkValue;
                    entity.CardItemName = dataQuery.LinkedCard;
                    entity.Sql = dataQuery.Sql;
                    entity.SqlDetail = dataQuery.SqlDetail;
                    entity.DocumentKey = dataQuery.DocumentKey;
                    entity.DocumentType = dataQuery.DocumentType;
                    entity.ColumnTotal1 = dataQuery.ColumnTotal1;
                    entity.ColumnTotal2 = dataQuery.ColumnTotal2;
                    entity.ColumnTotal3 = dataQuery.ColumnTotal3;
                    entity.ColumnTotal4 = dataQuery.ColumnTotal4;
                    entity.ColumnTotal5 = dataQuery.ColumnTotal5;

                    // The ORDER BY is read from its separate stored value and not from the SQL
                    // text. CheckUpdate rejects any SQL that contains its own ORDER BY clause.
                    entity.OrderBy = dataQuery.OriginalSqlOrderBy;

                    // Filters are copied as Unchanged, so only later edits in the editor mark them
                    // as changed.
                    var entityFilters = new List<DataQueryFilter>();
                    foreach (var dataQueryFilter in dataQuery.Filters)
                    {
                        entityFilters.Add(new DataQueryFilter()
                        {
                            Item = itemName,
                            FieldName = dataQueryFilter.FieldName,
                            Position = dataQueryFilter.Position,
                            FilterType = dataQueryFilter.FilterType,
                            ViewName = dataQueryFilter.ViewName,
                            OperatorDataQuery = dataQueryFilter.Operator,
                            IsMandatory = dataQueryFilter.IsMandatory,
                            State = EntityState.Unchanged
                        });
                    }

                    entity.Filters = new ObservableList<DataQueryFilter>(entityFilters);
                    entity.Templates = ReadTemplates(itemName);

                    // The default template is marked by setting IsMandatory on the matching
                    // template. Update writes the first template with IsMandatory set back as the
                    // DefaultTemplate attribute. A name with no matching file on disk is dropped
                    // silently.
                    if (!string.IsNullOrEmpty(dataQuery.DefaultTemplate))
                    {
                        DataQueryTemplateEntity dataQueryTemplate = entity.Templates.FirstOrDefault(x => x.TemplateName == dataQuery.DefaultTemplate);
                        if (dataQueryTemplate != null)
                        {
                            dataQueryTemplate.IsMandatory = true;
                        }
                    }
                }
            }

            // Set last so that the property assignments above do not leave the freshly loaded
            // entity in a changed state.
            entity.State = EntityState.Unchanged;
            return entity;
        }

        /// <summary>
        /// Entities created from a template are forced to SDP, the same as blank new entities.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            var entity = base.ReadFromTemplate(templateName) as DataQueryEntity;
            entity.SDP = true;
            return entity;
        }        

        /// <summary>
        /// Validates the entity before saving and adds an error to messageList for each problem
        /// found. If the main SQL fails to run, the method stops after that error, because every
        /// later check needs the result columns.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            DataTable dt = new DataTable();
            MessageItem messageItem = EstroHelper.CheckDataQueryOperation();
            // Only entities that are not yet modified are checked for a clash with an existing
            // menu item.
            if (Entity.State != EntityState.Modified)
            {
                CheckExistingMenuItem(Entity.Item, messageList);
            }

            if (messageItem != null)
            {
                messageList.Add(new MessageItem(messageItem.Text, -1, MessageType.Error));
            }

            DataDB dbTemplate = GetTemplateDataDB();

            try
            {
                // The SQL is run with TOP 0 and with no WHERE or ORDER BY, which returns the
                // column schema without any rows.
                SqlSelectHelper selectHelper = new SqlSelectHelper(Entity.Sql);
                selectHelper.OrderBy = null;
                selectHelper.Where = null;
                selectHelper.Top = "0";
                dbTemplate.ExecuteRead(dt, selectHelper.Sql);
            }
            catch (Exception ex)
            {
                messageList.Add(new MessageItem("L'interrogazione SQL principale ha generato l'errore seguente \r\n{0}", -1, "Sql", MessageType.Error, ex.Message));
                return;
            }

           // Lower-cased result column names. This is a deferred query over dt.Columns, so it is
           // evaluated again at each use below.
           var columnNames = from DataColumn a in dt.Columns select a.ColumnName.ToLower();
            CheckColumnTotal(Entity.ColumnTotal1, "Colonna 1", columnNames, messageList);
            CheckColumnTotal(Entity.ColumnTotal2, "Colonna 2", columnNames, messageList);
            CheckColumnTotal(Entity.ColumnTotal3, "Colonna 3", columnNames, messageList);
            CheckColumnTotal(Entity.ColumnTotal4, "Colonna 4", columnNames, messageList);
            CheckColumnTotal(Entity.ColumnTotal5, "Colonna 5", columnNames, messageList);

            // The SQL is parsed again without the overrides above, to detect an ORDER BY written
            // into the query itself.
            if (!string.IsNullOrEmpty( new SqlSelectHelper(Entity.Sql).OrderBy) )
            {
                messageList.Add(new MessageItem("Non possibile indicare nella query la clausola di order by", -1, MessageType.Error));
            }
   
            // Removes each asc/desc keyword with its trailing separators and splits on commas to
            // get the bare field names. For example, "Name asc, Date DESC" becomes "Name,Date,"
            // and then ["Name", "Date"]. A part such as " Date" with no direction is trimmed
            // below.
            string[] separetedOrderBy = Regex.Replace(Entity.OrderBy??string.Empty, @"\s(asc|desc)\b[,\s]*", ",",RegexOptions.IgnoreCase).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i=0; i< separetedOrderBy.Length;i++)
            {
                string orderByPart = separetedOrderBy[i].Trim();
                if (string.IsNullOrEmpty(orderByPart))
                {
                    continue;
                }
                // The match ignores case, so "NAME" passes against a column named name.
                if(columnNames.FirstOrDefault(a=> a.ToLower() ==orderByPart.ToLower()) == null)
                {
                    messageList.Add(new MessageItem("I campi dell'ordinamento devono essere presenti nella risultato della select. (campo: {0})", -1, MessageType.Error, orderByPart));
                }
            }

            // Except is a distinct set difference, so a missing field appears only once here even
            // if several filters use it.
            var excepts =  (from a in Entity.Filters select a.FieldName.ToLower()).Except(columnNames);
            if( excepts.Count() > 0)
            {
                // Joins back to Filters to report each missing field with the casing the user
                // typed.
                var joined = (from a in Entity.Filters join b in excepts on a.FieldName.ToLower() equals b select a).Select(a => a.FieldName);
                messageList.Add(new MessageItem("Uno o più filtri non sono inclusi nel risultato della SQL, controllare: {0}", -1, MessageType.Error, string.Join(", ", joined)));
            }

        }

        /// <summary>
        /// Skips an empty total setting. Otherwise the setting is trimmed and lower-cased before
        /// comparison, because columnNames is already lower case. The message quotes the value as
        /// entered.
        /// </summary>
        private void CheckColumnTotal(string columnTotal, string name, IEnumerable<string> columnNames, MessageList messageList)
        {
            if (string.IsNullOrEmpty(columnTotal))
            {
                return;
            }

            if(columnNames.FirstOrDefault(a => a == columnTotal.Trim().ToLower()) == null){
                messageList.Add(new MessageItem("La colonna {0} non compare nel risultato della SQL, correggere il valore di {1}", -1, MessageType.Error, columnTotal, name));
            }
        }

        /// <summary>
        /// Rebuilds or removes this item's DataQuery node in the SDP config and then saves the
        /// document. Any exception thrown before SaveSDPConfig, including one from the template
        /// file handling, leaves the saved XML unchanged.
        /// </summary>
        protected override void Update(DataDB db)
        {
            XDocument xmlDoc = GetSDPConfigXML();
            XElement menuItems = SafeGetRootChild("MenuItems", xmlDoc);
            // Looks up any existing DataQuery node for this item by its ItemName attribute. It may
            // be null when the item is new.
            XElement dataqueryNode = xmlDoc.XPathSelectElements("//MenuItems/DataQuery").FirstOrDefault(e => (string)e.Attribute("ItemName") == Entity.Item);
            CheckSDPNode(dataqueryNode);

            switch (Entity.EntityState)
            {
                case CardEntityState.Modified:
                case CardEntityState.None:

                    // An empty value is stored for the "Tutte" marker, and Read turns an empty
                    // value back into that marker.
                    string dbSources = string.Empty;
                    if (Entity.DBSources != "Tutte")
                    {
                        dbSources = Entity.DBSources;
                    }

                    // Builds the full DataQuery element from the entity and passes it to
                    // SubstituteNode together with the old node, if any, and the MenuItems parent.
                    // The returned element receives the Query and QueryFilters children below.
                    XElement menuItemtNode = XDocumentHelper.SubstituteNode(dataqueryNode, new XElement("DataQuery",
                        new XAttribute("ItemName", Entity.Item),
                        new XAttribute("SDP", true),
                        new XAttribute("Description", Entity.Description),
                        new XAttribute("Parent", Entity.Parent),
                         XDocumentHelper.CreatOptionalAttribute("DBSources", dbSources),
                         XDocumentHelper.CreatOptionalAttribute("ColumnTotal1", Entity.ColumnTotal1),
                         XDocumentHelper.CreatOptionalAttribute("ColumnTotal2", Entity.ColumnTotal2),
                          XDocumentHelper.CreatOptionalAttribute("ColumnTotal3",Entity.ColumnTotal3),
                         XDocumentHelper.CreatOptionalAttribute("ColumnTotal4", Entity.ColumnTotal4),
                         XDocumentHelper.CreatOptionalAttribute("ColumnTotal5", Entity.ColumnTotal5),
                         XDocumentHelper.CreatOptionalAttribute("OrderBy", Entity.OrderBy),
                         XDocumentHelper.CreatOptionalAttribute("Enabled", Entity.Enabled, true)
                     ), menuItems);

                    XDocumentHelper.AddNodeWithIndent(menuItemtNode, new XElement("Query",
                        new XAttribute("PrimaryKey", Entity.PrimaryKey),
                        XDocumentHelper.CreatOptionalAttribute("CardLinkValue", Entity.CardPK),
                        XDocumentHelper.CreatOptionalAttribute("LinkedCard", Entity.CardItemName),
                        XDocumentHelper.CreatOptionalAttribute("DocumentType", Entity.DocumentType),
                        XDocumentHelper.CreatOptionalAttribute("DocumentKey", Entity.DocumentKey),
                       new XAttribute("Sql", Entity.Sql),
                       XDocumentHelper.CreatOptionalAttribute("SqlDetail", Entity.SqlDetail)
                       ));

                    // The full SQL is run here, unlike the TOP 0 check, so that each filter's
                    // column data type can be taken from the result schema.
                    DataTable dt = new DataTable();
                    GetTemplateDataDB().ExecuteRead(dt, Entity.Sql);

                    XElement filters = new XElement("QueryFilters");
                    XElement dataQueryFilter = null;
                    foreach (DataQueryFilter filter in Entity.Filters)
                    {
                        // Each filter's DataType comes from the .NET type of the result column
                        // with the same name, mapped by DBHelper.GetDbColumnType.
                        dataQueryFilter =
                            new XElement("QueryFilter",
                            new XAttribute("Position", filter.Position),
                            new XAttribute("FieldName", filter.FieldName),
                            new XAttribute("Type", filter.FilterType.ToString()),
                            new XAttribute("DataType", DBHelper.GetDbColumnType(dt.Columns[filter.FieldName].DataType))
                            );

                        if (!string.IsNullOrEmpty(filter.ViewName))
                        {
                            dataQueryFilter.Add(new XAttribute("ViewName", filter.ViewName));
                        }

                        // Operator, ViewName and IsMandatory are written only when set, which
                        // keeps the filter elements small for the default case.
                        if (filter.OperatorDataQuery != OperatorDataQuery.NotSet)
                        {
                            dataQueryFilter.Add(new XAttribute("Operator", filter.OperatorDataQuery));
                        }

                        if (filter.IsMandatory)
                        {
                            dataQueryFilter.Add(new XAttribute("IsMandatory", filter.IsMandatory));
                        }

                        XDocumentHelper.AddNodeWithIndent(filters, dataQueryFilter);
                    }

                    XDocumentHelper.AddNodeWithIndent(menuItemtNode, filters);

                    // The DefaultTemplate attribute and the file sync run only when the entity has
                    // a template list. Files are written or deleted before the XML is saved.
                    if (Entity.Templates != null)
                    {
                        var template = Entity.Templates.FirstOrDefault(x => x.IsMandatory);
                        if (template != null)
                        {
                            menuItemtNode.Add(new XAttribute("DefaultTemplate", template.TemplateName));
                        }

                        UpdateDataQueryTemplates();
                    }

                    // The timeout lives in a separate ItemsTimeout section, keyed by ItemName.
                    // Read picks it up again through GetMenuItemTimeOut.
                    XElement itemsTimeOutNode = SafeGetRootChild("ItemsTimeout", xmlDoc);
                    XElement itemTimeout = xmlDoc.XPathSelectElements("//ItemsTimeout//Timeout").FirstOrDefault(e => (string)e.Attribute("ItemName") == Entity.Item);
                    XDocumentHelper.SubstituteNode(itemTimeout, new XElement("Timeout",
                    new XAttribute("ItemName", Entity.Item),
                    new XAttribute("Seconds", Entity.CommandTimeout)),
                    itemsTimeOutNode);
                    break;
                // Deletion removes only the DataQuery node. The Timeout entry and the template
                // folder are left in place.
                case CardEntityState.Deleted:
                    dataqueryNode.Remove();
                    break;
            }

            SaveSDPConfig(xmlDoc);
        }

        /// <summary>
        /// Applies template changes to the item's folder: first it deletes the files of templates
        /// removed from the list, then it writes the added templates that carry file content.
        /// localpath is declared outside the loops so that the error message can name the file
        /// being handled when the IOException was thrown.
        /// </summary>
        private void UpdateDataQueryTemplates()
        {
            string xlsUser = GetXlsUserForlder(Entity.Item);

            string localpath = null;
            try
            {
                // Removed templates are taken from the list's deleted-item tracking, because they
                // are no longer in the list itself.
                foreach (DataQueryTemplateEntity template in ((IListTrackingDelete)Entity.Templates).GetDeleted())
                {
                    localpath = Path.Combine(xlsUser, template.LocalTemplatePath);
                    if (File.Exists(localpath))
                    {
                        File.Delete(localpath);
                    }
                }
            }
            catch (IOException ioEx)
            {
                throw new Exception("Non è stato possibile rimuovere il template " + Path.GetFileName(localpath), ioEx);
            }

            try
            {
                // Only new templates with uploaded bytes are written. Unchanged templates already
                // exist on disk.
                foreach (var template in Entity.Templates.Where(a => a.State == EntityState.Added && a.BinaryFile != null))
                {
                    // Only the file name of the stored path is kept, so the file always lands
                    // directly in the item's folder.
                    localpath = Path.Combine(xlsUser, Path.GetFileName(template.LocalTemplatePath));
                    // Se esistente lo cancello
                    if (File.Exists(localpath))
                    {
                        File.Delete(localpath);
                    }

                    // Creates the item's folder if needed, since a query's first template may
                    // arrive before the folder exists.
                    SetupHelper.FolderCreate(Path.GetDirectoryName(localpath), FolderCreateEnum.SkipIfExists);
                    template.BinaryFile.BytesToFile(localpath);
                }
            }
            catch (IOException ioEx)
            {
                throw new Exception("Non è stato salvare il template " + Path.GetFileName(localpath), ioEx);
            }
        }

        /// <summary>
        /// Lists the template files in the item's folder, sorted by name. A missing folder gives an
        /// empty list and never null, so callers can search it right away.
        /// </summary>
        private ObservableList<DataQueryTemplateEntity> ReadTemplates(string itemName)
        {
            List<DataQueryTemplateEntity> templates = new List<DataQueryTemplateEntity>();

            string xlsUser = GetXlsUserForlder(itemName);

            if (Directory.Exists(xlsUser))
            {
                this.ReadTemplatesCore(templates, xlsUser, "*.xls?");
                templates = templates.OrderBy(a => a.TemplateName).ToList();
            }

            return new ObservableList<DataQueryTemplateEntity>(templates);
        }

        /// <summary>
        /// Each item's templates live in XlsUser/&lt;itemName&gt; under the tenant's extension
        /// path.
        /// </summary>
        private static string GetXlsUserForlder(string itemName)
        {
            var deployment = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "XlsUser");
            return Path.Combine(deployment, itemName);
        }

        /// <summary>
        /// Adds one Unchanged template entity per file that matches the pattern, using the file
        /// name without its extension as the template name and the bare file name as its local
        /// path.
        /// </summary>
        private void ReadTemplatesCore(List<DataQueryTemplateEntity> templates, string xlsUser, string extension)
        {
            string[] files = Directory.GetFiles(xlsUser, extension);
            foreach (var file in files)
            {
                templates.Add(new DataQueryTemplateEntity()
                {
                    TemplateName = Path.GetFileNameWithoutExtension(file),
                    LocalTemplatePath = Path.GetFileName(file),
                    TemplateDate = File.GetLastWriteTimeUtc(file).ToIt(),
                    State = EntityState.Unchanged
                });
            }  
        }
    }
}
