/*
 * Implements IAppConfigDAL from two sources: an XML document loaded once from the folder named by
 * the SearchEstroDllPath app setting, and SQL tables reached through DataDBFactory. Card, list,
 * code-browser, autocomplete, EDI, data-layer and menu settings come from elements under /Root
 * whose Name (or QueryName, DalName) matches case-insensitively, and card settings also read live
 * table schemas with FillSchema and user templates from SysTemplates. Tenant, user, group,
 * migration and flag methods run SQL on the AppConfig connection string, and CreateNewTenant and
 * DeleteTenant wrap their statements in one transaction. Most other members create a new
 * AppConfigSql per call and forward to it, or return fixed values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Configuration;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System.Text;

namespace Pellarex.EstroAF.AppConfigDAL
{
    /// <summary>
    /// Apart from mDocument it keeps no fields, so calls on one instance share only the parsed XML;
    /// the menu list is cached separately through CacheManager under this type and the key
    /// GetMenuTree.
    /// </summary>
    internal class ConfiguratorConfigSql : IAppConfigDAL
    {
        const string sqlGetTemplates = @"select TemplateName, Category, [User], TemplateType, ItemName from SysTemplates where TemplateType = @Type and ItemName = @Item and ([User] in (@User, '') or [User] is null) ";
        /// <summary>
        /// Marks one shared template (User empty or NULL) of the item and type as default. TOP 1 has no
        /// ORDER BY, so which shared template is picked is up to SQL Server. If the item has no
        /// shared template, the subquery yields NULL, no row matches, and the update changes
        /// nothing.
        /// </summary>
        const string sqlSetDefaultTemplate = @"update systemplates set TemplateDefault = 1 where itemname = @Item and TemplateType = @Type and isnull([user], '') = '' and templatename =  (select top 1 TemplateName from systemplates where ItemName = @Item and TemplateType = @Type and isnull([user], '') = '')";

        /// <summary>
        /// Parsed configuration XML, filled on first use by GetXDocument and reused afterwards by
        /// every XML-backed method of this instance; edits to the file after that first load are
        /// not seen by the same instance.
        /// </summary>
        XDocument mDocument;

        /// <summary>
        /// Costruttore di default della classe
        /// </summary>
        internal ConfiguratorConfigSql()
        {
        }

        /// <summary>
        /// Reads the templates with sqlGetTemplates, passing the item, the template type as its int
        /// value and the current user from UserContext.Current. When the list is non-null and none
        /// of its entries has TemplateDefault set, it runs sqlSetDefaultTemplate with the same
        /// parameter set. The list returned is the one read before that update.
        /// </summary>
        List<TemplateEntity> GetTemplates(string itemName, TemplateType type)
        {
            var dbConfig = DataDBFactory.DBCreate();
            DataParameters dParams = new DataParameters();

            dParams.Add(new DataParameter("@Item", DataType.String, itemName));
            dParams.Add(new DataParameter("@Type", DataType.Int, (int)type));
            dParams.Add(new DataParameter("@User", DataType.String, UserContext.Current.User));
            // ExecuteRead maps the result rows onto TemplateEntity objects; a null result skips
            // the default-marking step entirely and null is returned to the caller.
            var templates = dbConfig.ExecuteRead<List<TemplateEntity>>(sqlGetTemplates, dParams);

            // se almeno una delle proprietà di default sono null le sistemo come default. 
            // Questa cosa potrebbe essere molto costosa... per il momento la lascio qui, ma è un messaggio di richiamo.
            if (templates != null)
            {
                // se non ho trovato i default

                var def = templates.Where((TemplateEntity a) => a.TemplateDefault).ToList();
                if (def.Count == 0)
                {
                    // The update text reads only @Item and @Type from dParams, so the template it
                    // marks is always a shared one, whoever the current user is.
                    dbConfig.ExecuteCommand(sqlSetDefaultTemplate, dParams);
                }
            }

            return templates;
        }

        /// <summary>
        /// Builds a one-row table describing a card: the item name, attributes of the matching
        /// /Root/ViewInfo element, and the engine and entity qualified names of the /Root/MenuTree
        /// element with the same name. Both lookups use First, so an item missing from either
        /// section throws InvalidOperationException instead of returning an empty table.
        /// </summary>
        DataTable GetViewInfo(string itemName)
        {
            if (itemName == null)
                throw new ArgumentNullException();

            // Callers read Rows[0] by these exact column names, so renaming one here requires the
            // same change in GetCardConfig and GetCardEngineConfig.
            DataTable modelTable = new DataTable()
            {
                Columns =
                {
                    new DataColumn("Item", typeof(string)),
                    new DataColumn("Description", typeof(string)),
                    new DataColumn("TblName", typeof(string)),
                    new DataColumn("PrimaryKey", typeof(string)),
                    new DataColumn("IsCounter", typeof(bool)),
                    new DataColumn("Attribute", typeof(int)),
                    new DataColumn("SqlRead", typeof(string)),
                    new DataColumn("SPAllowAction", typeof(string)),
                    new DataColumn("EngineQualifiedName", typeof(string)),
                    new DataColumn("EntityQualifiedName", typeof(string)),
                }
            };

            // view info
            XDocument document = GetXDocument();
            // Both sides are lower-cased, so Name="Customers" in the XML answers itemName
            // "customers"; an element without a Name attribute makes the lambda throw
            // NullReferenceException while the search passes over it.
            XElement viewItem = document.Element("Root").Element("ViewInfo").Elements().First(a => a.Attribute("Name").Value.ToLower() == itemName.ToLower());

            DataRow row = modelTable.NewRow();
            row["Item"] = itemName;
            row["Description"] = viewItem.GetAttributeValue<string>("Description");
            row["TblName"] = viewItem.GetAttributeValue<string>("TblName");
            row["PrimaryKey"] = viewItem.GetAttributeValue<string>("PrimaryKey");
            row["IsCounter"] = viewItem.GetAttributeValue<bool>("IsCounter");
            row["Attribute"] = viewItem.GetAttributeValue<short>("Attribute");
            row["SqlRead"] = viewItem.GetAttributeValue<string>("SqlRead");
            row["SPAllowAction"] = viewItem.GetAttributeValue<string>("SPAllowAction");

            // menu item tree
            XElement menuItem = document.Element("Root").Element("MenuTree").Elements().First(a => a.Attribute("Name").Value.ToLower() == itemName.ToLower());

            // These two values come from the menu tree and not from ViewInfo, so a card needs an
            // entry in both sections for this method to succeed.
            row["EngineQualifiedName"] = menuItem.GetAttributeValue<string>("EngineQualifiedName");
            row["EntityQualifiedName"] = menuItem.GetAttributeValue<string>("EntityQualifiedName");
            modelTable.Rows.Add(row);
            // AcceptChanges leaves the single row in the Unchanged state, so consumers receive a
            // table with no pending additions.
            modelTable.AcceptChanges();
            
            return modelTable;
        }

        /// <summary>
        /// Returns one row per /Root/ViewSlaves element whose Name matches the item
        /// case-insensitively. An item with no slave elements gets a table with the eight columns
        /// and no rows, unlike GetViewInfo, which throws when its element is missing.
        /// </summary>
        DataTable GetViewSlaves(string itemName)
        {
            if (itemName == null)
                throw new ArgumentNullException();

            DataTable modelTable = new DataTable();
            modelTable.Columns.Add(new DataColumn("ViewName", typeof(string)));
            modelTable.Columns.Add(new DataColumn("SlaveName", typeof(string)));
            modelTable.Columns.Add(new DataColumn("TableName", typeof(string)));
            modelTable.Columns.Add(new DataColumn("ForeignKey", typeof(string)));
            modelTable.Columns.Add(new DataColumn("SlaveOneTomany", typeof(bool)));
            modelTable.Columns.Add(new DataColumn("SqlRead", typeof(string)));
            modelTable.Columns.Add(new DataColumn("RowNumber", typeof(string)));
            modelTable.Columns.Add(new DataColumn("RowKey", typeof(string)));

            XDocument document = GetXDocument();
            // Where keeps every match, so an item declared by three slave elements produces three
            // rows in document order.
            IEnumerable<XElement> query = document.Element("Root").Element("ViewSlaves").Elements().Where(a => a.Attribute("Name").Value.ToLower() == itemName.ToLower());

            foreach (XElement item in query)
            {
                DataRow row = modelTable.NewRow();

                row["ViewName"] = item.GetAttributeValue<string>("Name");
                row["SlaveName"] = item.GetAttributeValue<string>("SlaveName");
                row["TableName"] = item.GetAttributeValue<string>("TableName");
                row["ForeignKey"] = item.GetAttributeValue<string>("ForeignKey");
                row["SlaveOneTomany"] = item.GetAttributeValue<bool>("SlaveOneTomany");
                row["SqlRead"] = item.GetAttributeValue<string>("SqlRead");
                row["RowNumber"] = item.GetAttributeValue<string>("RowNumber");
                row["RowKey"] = item.GetAttributeValue<string>("RowKey");
                modelTable.Rows.Add(row);
            }
            // AcceptChanges runs once after all rows are added, so every returned row is
            // Unchanged.
            modelTable.AcceptChanges();
            return modelTable;
        }

        DataTable GetViewReports(string code, string user)
        {
            // Returns null for any code and user.
            return null;
        }


        /// <summary>
        /// Torna la opzione del voce di menù di tipo cartella o contenuto di cartella o tabelle 
        /// </summary>
        int GetMenuItemOption(string itemName)
        {
            // Reads the ItemType attribute of the first MenuTree element with the matching name
            // and converts it to int; a missing element throws from First, and non-numeric text
            // throws FormatException from Convert.ToInt32.
            XDocument document = GetXDocument();
            var item = document.Element("Root").Element("MenuTree").Elements().First(a => a.Attribute("Name").Value.ToLower() == itemName.ToLower());
            return Convert.ToInt32(item.Attribute("ItemType").Value);
        }

        public CodeWindowConfig GetCodeWindowConfig(string itemName)
        {
            // Only ItemName is filled; every other CodeWindowConfig member keeps whatever default
            // its constructor gives it.
            CodeWindowConfig item = new CodeWindowConfig();
            item.ItemName = itemName;
            return item;
        }

        /// <summary>
        /// Assembles a CardConfig from GetViewInfo's single row, the slave rows of GetViewSlaves,
        /// the DataView templates and the live column schema of the main table and of each slave
        /// table. GetViewInfo runs first, so an item absent from ViewInfo or MenuTree fails before
        /// any database call is made.
        /// </summary>
        public CardConfig GetCardConfig(string itemName)
        {
            DataTable viewInfo = GetViewInfo(itemName);
            DataTable viewSlaves = GetViewSlaves(itemName);
            GetViewReports(itemName, UserContext.Current.User);
            var dbs = DataDBFactory.DBCreate();
            DataTable mainTableSchema = new DataTable();
            // The WHERE 0=1 filter returns no rows, so FillSchema fetches only the column names,
            // types and lengths of the table named in TblName.
            dbs.FillSchema(mainTableSchema, string.Format("SELECT * FROM {0} WHERE 0=1", viewInfo.Rows[0].GetField<string>("TblName")));

            // The template query, and possibly the default-marking update, runs here, after the
            // main table schema has been read.
            List<TemplateEntity> templates = GetTemplates(itemName, TemplateType.DataView);

            CardConfig result = new CardConfig()
            {
                ItemName = itemName,
                Description = viewInfo.Rows[0].GetField<string>("Description"),
                TableName = viewInfo.Rows[0].GetField<string>("TblName"),
                PrimaryKeyName = viewInfo.Rows[0].GetField<string>("PrimaryKey"),
                IsCounter = viewInfo.Rows[0].GetField<bool>("IsCounter"),
                Attribute = viewInfo.Rows[0].GetField<CardAttribute>("Attribute"),
                SPAllowAction = viewInfo.Rows[0].GetField<string>("SPAllowAction"),
                HasTemplate = templates != null && templates.Count > 0,
            };


            // The memo field name is fixed here rather than read from the XML or the schema.
            result.MemoFieldName = "IdMemoNote";

            if (viewInfo.Columns.Contains("NotesEnabled"))
            {
                result.NotesEnabled = viewInfo.Rows[0].GetField<bool>("NotesEnabled");
            }

            // Document management is reported disabled for every card built by this method.
            result.DMSConfig = new DMSConfig()
            {
                Enabled = false,
            };

            // GetMenuItemOption reads the MenuTree ItemType a second time; only the value 8 sets
            // SingleRow to true, any other value leaves it at its default.
            if (GetMenuItemOption(itemName) == 8)
            {
                result.SingleRow = true;
            }

            #region main table columns
            // Each schema column becomes a FieldColumnInfo keyed by column name, carrying the .NET
            // type and MaxLength as FillSchema reported them.
            foreach (DataColumn column in mainTableSchema.Columns)
            {
                FieldColumnInfo fieldColumn = new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength);
                result.FieldColumns.Add(column.ColumnName, fieldColumn);
            }
            #endregion

            #region slaves columns
            // For each slave row a Slave is built and registered under its SlaveName first, then
            // its own table's columns are added to that same Slave object.
            foreach (DataRow item in viewSlaves.Rows)
            {
                
                string slaveName = item.GetField<string>("SlaveName");
                string tableName = item.GetField<string>("TableName");
                string foreignKey = item.GetField<string>("ForeignKey");
                string rowKey = item.GetField<string>("RowKey");
                bool slaveOneToMany = item.GetField<bool>("SlaveOneToMany");
                Slave slave = new Slave(slaveName, tableName, foreignKey, rowKey, slaveOneToMany);
                result.Slaves.Add(slaveName, slave);


                DataTable slaveTableSchema = new DataTable();
                // The same empty-result schema query is run once per slave, so a card with N
                // slaves costs N+1 schema queries in addition to the template query.
                dbs.FillSchema(slaveTableSchema, string.Format("select * from {0} where 0=1", item.GetField<string>("TableName")));
                foreach (DataColumn column in slaveTableSchema.Columns)
                {
                    FieldColumnInfo fieldColumn = new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength);
                    slave.FieldColumnInfo.Add(column.ColumnName, fieldColumn);
                }
            }
           #endregion

            // Templates is the same list used above to set HasTemplate, so the two always agree in
            // this method.
            result.Templates = templates;
            return result;
        }

        /// <summary>
        /// Builds the engine-side view of a card: table, key, counter flag, SqlRead and
        /// SPAllowAction from ViewInfo, every column of the main table's live schema, and one
        /// CardEngineSlaveConfig per ViewSlaves row. Unlike GetCardConfig it reads no templates and
        /// no slave table schemas.
        /// </summary>
        public CardEngineConfig GetCardEngineConfig(string itemName)
        {
            DataTable item = GetViewInfo(itemName);
            DataTable viewSlaves = GetViewSlaves(itemName);
            CardEngineConfig result = new CardEngineConfig()
            {
                ItemName = itemName,
                SPAllowAction = item.Rows[0].GetField<string>("SPAllowAction"),
                TableName = item.Rows[0].GetField<string>("TblName"),
                PrimaryKeyName = item.Rows[0].GetField<string>("PrimaryKey"),
                IsCounter = item.Rows[0].GetField<bool>("IsCounter"),
                SqlRead = item.Rows[0].GetField<string>("SqlRead"),
            };
            var dbs = DataDBFactory.DBCreate();
            DataTable mainTableSchema = new DataTable();
            // result.TableName was filled from TblName just above, so this schema query targets
            // the same table as the one in GetCardConfig.
            dbs.FillSchema(mainTableSchema, string.Format("SELECT * FROM {0} WHERE 0=1", result.TableName));
            foreach (DataColumn column in mainTableSchema.Columns)
            {
                FieldColumnInfo fieldColumn = new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength);
                result.Add(column.ColumnName, fieldColumn);
            }

            #region slaves
            if (viewSlaves.Rows.Count > 0)
            {
                // Slaves are added in the order GetViewSlaves returned them, which is document
                // order in the XML.
                foreach (DataRow slaveRow in viewSlaves.Rows)
                {
                    CardEngineSlaveConfig slave = new CardEngineSlaveConfig();
                    slave.SlaveName = slaveRow.GetField<string>("SlaveName");
                    slave.TableName = slaveRow.GetField<string>("TableName");
                    slave.ForeignKey = slaveRow.GetField<string>("ForeignKey");
                    slave.RowKey = slaveRow.GetField<string>("RowKey");
                    slave.RowNumber = slaveRow.GetField<string>("RowNumber");
                    // The fields are copied one to one, including RowNumber and SqlRead, which the
                    // Slave constructor used by GetCardConfig does not receive.
                    slave.OneToMany = slaveRow.GetField<bool>("SlaveOneTomany");
                    slave.SqlRead = slaveRow.GetField<string>("SqlRead");
                    result.Add(slave);
                    
                }
            }

            #endregion

            return result;
        }


        /// <summary>
        /// Returns one DataListView per /Root/DataListInfo element whose Name matches the item, so
        /// an item with several named lists yields several views, and none yields an empty Views
        /// collection. The MenuTree entry is required: First throws when it is missing.
        /// </summary>
        public DataListConfig GetDataListConfig(string itemName, bool fromCode = false)
        {
            XDocument document = GetXDocument();

            //Recupero elemento di configurazione di DataListInfo
            IEnumerable<XElement> views = document.Element("Root").Element("DataListInfo").Elements().Where(a => a.Attribute("Name").Value.ToLower() == itemName.ToLower());


            //Recupero elemento di configurazione del Menu per determinare il Tipo dell'item
            var itemMenu = document.Element("Root").Element("MenuTree").Elements().First(a => a.Attribute("Name").Value.ToLower() == itemName.ToLower());
            // Enum.Parse accepts either a member name or its numeric text, and throws
            // ArgumentException when the ItemType text is neither.
            ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), itemMenu.Attribute("ItemType").Value);
           
            DataListConfig result = new DataListConfig();
            result.ItemName = itemName;
            // CreateByMeList is set false for every list built by this method.
            result.CreateByMeList = false;

            foreach (XElement item in views)
            {
                // HasDetail is derived from SqlDetail being non-empty rather than read from an
                // attribute of its own.
                DataListView view = new DataListView()
                {
                    ListName = item.GetOptionalAttributeValue<string>("ListName"),
                    Description = item.GetOptionalAttributeValue<string>("Description"),
                    Header = item.GetOptionalAttributeValue<string>("Header"),
                    ViewName = item.GetOptionalAttributeValue<string>("ViewName"),
                    PrimaryKeyColumn = item.GetOptionalAttributeValue<string>("PrimaryKeyColumn"),
                    SqlDetail = item.GetOptionalAttributeValue<string>("SqlDetail"),
                    TableName = item.GetOptionalAttributeValue<string>("TableName"),
                    HasDetail = !string.IsNullOrEmpty(item.GetOptionalAttributeValue<string>("SqlDetail")),
                    Sql = item.GetOptionalAttributeValue<string>("Sql"),
                };

                // Only the first child node of ColumnDefinitions is kept, as its ToString text; an
                // absent or empty element leaves the view's ColumnDefinitions unset, and further
                // child nodes are ignored.
                var columnDefinitions = item.Element("ColumnDefinitions");
                if (columnDefinitions != null && columnDefinitions.FirstNode != null)
                {
                    view.ColumnDefinitions = columnDefinitions.FirstNode.ToString();
                }

                result.Views.Add(view);
            }

            // HasTemplate chooses the template type from the menu ItemType (Report or DataView)
            // and returns false for other types, whereas the Templates list below always uses
            // DataView; each of the two calls runs the template query on its own.
            result.HasTemplate = HasTemplate(itemName, itemType);
            result.Templates = GetTemplates(itemName, TemplateType.DataView);

            return result;
        }

        /// <summary>
        /// Loads Configurator.xml from the folder in the SearchEstroDllPath app setting on first
        /// use, stores it in mDocument and returns the stored document afterwards. A missing
        /// setting makes ToString throw NullReferenceException, and a missing file makes
        /// XDocument.Load throw, leaving mDocument null so the next call tries again.
        /// </summary>
        private XDocument GetXDocument()
        {
            if (mDocument == null)
            {
                // With the setting C:\App\bin, Path.Combine yields C:\App\bin\Configurator.xml.
                string configPath = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"].ToString(), "Configurator.xml");
                mDocument = XDocument.Load(configPath);
            }

            return mDocument;
        }



        /// <summary>
        /// Reads ActionView templates and sets HasTemplate from whether that list is non-empty; a
        /// null list counts as no template.
        /// </summary>
        public ActionViewConfig GetActionViewConfig(string itemName)
        {
            var result = new ActionViewConfig()
            {
                ItemName = itemName,
                Templates = GetTemplates(itemName, TemplateType.ActionView),
            };
            result.HasTemplate = result.Templates != null && result.Templates.Count > 0;
            return result;
        }

        public ModalConfig GetModalConfig(string itemName)
        {
            // ModalConfig receives only the item name and its ActionView templates; unlike
            // GetActionViewConfig, HasTemplate is not set here.
            var result = new ModalConfig();
            result.ItemName = itemName;
            result.ItemName = itemName;

            result.Templates = GetTemplates(itemName, TemplateType.ActionView);
            return result;

        }


        /// <summary>
        /// Collects every FieldBrowserKey element whose Name matches case-insensitively, one
        /// element per search key, and lets FillCodeConfig turn them into SearchKeyInfo entries of
        /// one CodeConfig.
        /// </summary>
        public CodeConfig GetCodeConfig(string name)
        {
            if (name == null)
                throw new ArgumentNullException();

            XDocument document = GetXDocument();
            var itemList = document.Element("Root").Element("FieldBrowserKey").Elements().Where(a => a.Attribute("Name").Value.ToLower() == name.ToLower());
            CodeConfig config = new CodeConfig();
            FillCodeConfig(config, itemList);
            return config;
        }



        /// <summary>
        /// Groups FieldBrowserKey elements by their exact Name and produces one CodeConfig per
        /// group. GroupBy compares names case-sensitively, unlike GetCodeConfig: elements named
        /// Cust and cust form two configs here but a single config for GetCodeConfig("cust").
        /// </summary>
        public List<CodeConfig> GetAllCodeConfig()
        {

            XDocument document = GetXDocument();
            var codeConfigsKeys = document.Element("Root").Element("FieldBrowserKey").Elements().GroupBy(a => a.GetAttributeValue<string>("Name"));

            List<CodeConfig> configs = new List<CodeConfig>();
            foreach (var codeItem in codeConfigsKeys)
            {
                CodeConfig config = new CodeConfig();

                // ToList materialises the group so FillCodeConfig can index its first element and
                // then enumerate all of them again.
                FillCodeConfig(config, codeItem.ToList());

                configs.Add(config);
            }

            return configs;
        }

        /// <summary>
        /// The first key element picks the DataListInfo entry whose Name equals the key's ItemName
        /// and whose ListName equals the key's ListName, both lower-cased. That list entry supplies
        /// the linked card, description, SQL and column definitions copied into every
        /// SearchKeyInfo, while the per-key fields come from each element of itemList in sequence
        /// order. The ItemName and ListName of later keys do not influence which list entry is
        /// used.
        /// </summary>
        private void FillCodeConfig(CodeConfig config, IEnumerable<XElement> itemList)
        {
            XDocument document = GetXDocument();

            // An empty sequence, as GetCodeConfig passes for an unknown name, makes ElementAt(0)
            // throw ArgumentOutOfRangeException.
            var item = itemList.ElementAt(0);

            //Recupero elemento di configurazione del DataListInfo
            XElement itemView = document.Element("Root").Element("DataListInfo").Elements()
                .FirstOrDefault(a => a.Attribute("Name").Value.ToLower() == item.Attribute("ItemName").Value.ToLower()
                    && a.Attribute("ListName").Value.ToLower() == item.Attribute("ListName").Value.ToLower());

            // LinkedCard, LinkedCardField and ViewName are set only when the list entry has a
            // ViewName attribute; ViewName takes the browser key's own Name, not the list's view
            // name.
            if (itemView.Attribute("ViewName") != null)
            {
                config.LinkedCard = itemView.Attribute("ViewName").Value;
                config.LinkedCardField = itemView.Attribute("PrimaryKeyColumn").Value;
                config.ViewName = item.Attribute("Name").Value;
            }

            List<SearchKeyInfo> allKeys = new List<SearchKeyInfo>();
            foreach (XElement searchKey in itemList)
            {
                // TypeName keeps the raw SearchFieldDataType text and DataType its conversion by
                // DBHelper.GetDbColumnType; IsUniqueKey is read from the IsDataField attribute,
                // and the list description and SQL come from itemView, not from the key.
                SearchKeyInfo keyInfo = new SearchKeyInfo()
                {
                    KeyNumber = searchKey.GetAttributeValue<short>("KeyNumber"),
                    TypeName = searchKey.GetAttributeValue<string>("SearchFieldDataType"),
                    DataType = DBHelper.GetDbColumnType(searchKey.GetAttributeValue<string>("SearchFieldDataType")),
                    SearchField = searchKey.GetAttributeValue<string>("SearchField"),
                    SearchTable = searchKey.GetAttributeValue<string>("SearchTableName"),
                    IsUniqueKey = searchKey.GetAttributeValue<bool>("IsDataField"),
                    IsEditKey = searchKey.GetAttributeValue<bool>("IsEditField"),
                    IsLabelKey = searchKey.GetAttributeValue<bool>("IsLabelField"),
                    KeyDescription = searchKey.GetAttributeValue<string>("KeyDescription"),
                    ItemName = searchKey.GetAttributeValue<string>("ItemName"),
                    ListName = searchKey.GetAttributeValue<string>("ListName"),
                    ListDescription = itemView.GetAttributeValue<string>("Description"),
                    Sql = itemView.GetAttributeValue<string>("Sql")
                };

                // itemView does not change inside the loop, so every key receives the same
                // ColumnDefinitions text.
                var columnDefinitions = itemView.Element("ColumnDefinitions");
                if (columnDefinitions != null && columnDefinitions.FirstNode != null)
                {
                    keyInfo.ColumnDefinitions = columnDefinitions.FirstNode.ToString();
                }

                allKeys.Add(keyInfo);
            }

            // SearchKeys is replaced as a whole with the new list, in the order of the key
            // elements.
            config.SearchKeys = allKeys;
        }

        /// <summary>
        /// Rejects a null or empty entity name with a plain Exception before touching the XML. The
        /// matched EntityDataInfo element must carry Name, EntityQualifiedName,
        /// ProviderQualifiedName and Sql, because each is read through .Value; EntityName takes the
        /// XML's spelling rather than the caller's.
        /// </summary>
        public EDIConfig GetEDIConfig(string entityName)
        {
            if (string.IsNullOrEmpty(entityName))
                throw new Exception("Nome Entity nullo o non valido");

            XDocument document = GetXDocument();

            XElement entityDataInfo = document.Element("Root").Element("EntityDataInfo").Elements().FirstOrDefault(a => a.Attribute("Name").Value.ToLower() == entityName.ToLower());
            
            EDIConfig result = new EDIConfig()
            {
                EntityName = entityDataInfo.Attribute("Name").Value,
                EntityQualifiedName = entityDataInfo.Attribute("EntityQualifiedName").Value,
                ProviderQualifiedName = entityDataInfo.Attribute("ProviderQualifiedName").Value,
                Sql = entityDataInfo.Attribute("Sql").Value
            };
            
            return result;
        }


        /// <summary>
        /// Matches /Root/AutoCompleteSql elements on QueryName, not Name, both sides lower-cased;
        /// the result's AdditionTextField is filled from the AdditionalTextField attribute.
        /// </summary>
        public AutoCompleteConfig GetAutoCompleteConfig(string name)
        {
            XDocument document = GetXDocument();

            XElement viewAutoComplete = document.Element("Root").Element("AutoCompleteSql").Elements().FirstOrDefault(a => a.Attribute("QueryName").Value.ToLower() == name.ToLower());
            AutoCompleteConfig result = new AutoCompleteConfig()
            {
                IsConfigDB = viewAutoComplete.GetAttributeValue<bool>("IsConfigDB"),
                SearchField = viewAutoComplete.GetAttributeValue<string>("SearchField"),
                Sql = viewAutoComplete.GetAttributeValue<string>("Sql"),
                AdditionTextField = viewAutoComplete.GetAttributeValue<string>("AdditionalTextField"),
            };

            return result;
        }



        public List<MenuItemConfig> GetMenuTree(string parentFolder, string user, bool allItems, string dbsource, bool onlyFolder = false)
        {
            // Delegates to GetAllMenuItems, so the cached menu list is served whenever
            // CacheManager holds one.
            return GetAllMenuItems();
        }

        /// <summary>
        /// Like most forwarding members below, a new AppConfigSql is created for the single call,
        /// so nothing from it is kept on this class between calls.
        /// </summary>
        public string GetMenuItemArea(string itemName)
        {
            var appDal = new AppConfigSql();

            return appDal.GetMenuItemArea(itemName);
        }

        public List<MenuItemConfig> MenuReadTree(string parentFolder, string user)
        {
            // Sorts by a string made of tree level, a folder flag and description, so at the same
            // level folders come before items and each group is alphabetical. For TreeLevel 2, a
            // folder Sales gives "20Sales" and an item Orders gives "21Orders", so the folder
            // sorts first.
            return GetMenuTree(parentFolder, user, false, null).OrderBy(a => a.TreeLevel + (a.IsFolder ? "0" : "1") + a.Description).ToList();
        }

        #region private members
        /// <summary>
        /// Returns the list CacheManager holds for this type under the key GetMenuTree when there
        /// is one; otherwise maps every /Root/MenuTree/Item, copies the CardAttribute of the
        /// ViewInfo item with the same name onto each card entry and applies the tenant rule for
        /// the dbsource entry. ClearCache removes the same key.
        /// </summary>
        private List<MenuItemConfig> GetAllMenuItems()
        {
            if (CacheManager.ContainsKey(GetType(), "GetMenuTree"))
            {
                return CacheManager.Get<List<MenuItemConfig>>(GetType(), "GetMenuTree");
            }
            else
            {
                XDocument document = GetXDocument();
                // The mapped entries keep document order; ordering is applied only by
                // MenuReadTree.
                var menuModel = document.XPathSelectElements("/Root/MenuTree/Item").ToList().Select(a => ReadMenuItemConfig(a)).ToList();
                var viewItems = document.XPathSelectElements("/Root/ViewInfo/Item").ToList();
                // Only entries of type Card are given an Attribute here; a card without a ViewInfo
                // item of the same name keeps its Attribute unchanged.
                foreach (var item in menuModel.Where(a => a.Type == ItemType.Card))
                {
                    var result = viewItems.FirstOrDefault(a => a.GetAttributeValue<string>("Name").ToLower() == item.Name.ToLower());
                    if (result != null)
                    {
                        item.Attribute = result.GetOptionalAttributeValue<CardAttribute>("Attribute", CardAttribute.None);
                    }
                }
                // For every tenant other than 1, the entry named dbsource in any letter case is
                // forced to CardAttribute.OnlyModify, overriding what ViewInfo gave it; tenant 1
                // keeps the ViewInfo value.
                if (UserContextCore.Current.IdTenant != 1)
                {
                    var menuDbSource = menuModel.FirstOrDefault(a => a.Name.ToLower() == "dbsource");
                    if (menuDbSource != null)
                    {
                        menuDbSource.Attribute = CardAttribute.OnlyModify;
                    }
                }
                return menuModel;
            }
        }

        public MenuItemConfig GetMenuItem(string itemName, string user)
        {
            // Compares names lower-cased over the full menu list and returns null when no entry
            // matches.
            return GetAllMenuItems().FirstOrDefault(a => a.Name.ToLower() == itemName.ToLower());
        }

        /// <summary>
        /// Maps one MenuTree element through typed attribute reads; IsEnabled is set true for every
        /// item, whatever the XML holds.
        /// </summary>
        private static MenuItemConfig ReadMenuItemConfig(XElement item)
        {
            return new MenuItemConfig()
            {
                Area = item.GetAttributeValue<string>("CodArea"),
                Description = item.GetAttributeValue<string>("Description"),
                Name = item.GetAttributeValue<string>("Name"),
                Parent = item.GetAttributeValue<string>("Parent"),
                SortIndex = item.GetAttributeValue<short>("SortIndex"),
                TreeLevel = item.GetAttributeValue<short>("TreeLevel"),
                Type = item.GetAttributeValue<ItemType>("ItemType"),
                UIQualifiedName = item.GetAttributeValue<string>("UIQualifiedName"),
                EngineQualifiedName = item.GetAttributeValue<string>("EngineQualifiedName"),
                Visible = item.GetAttributeValue<bool>("Visible"),
                EntityQualifiedName = item.GetAttributeValue<string>("EntityQualifiedName"),
	    IsEnabled = true,

            };
        }

        #endregion

        public bool GetMenuItemEnable(string itemName, string user)
        {
            // Returns true for any item and user.
            return true;
        }

        /// <summary>
        /// Returns the top-level folders: MenuTree elements whose ItemType text is exactly "1",
        /// Parent is empty and Visible is exactly "True". These are plain string comparisons, so
        /// Visible="true" or ItemType="01" excludes an element; Parent and Visible are read only
        /// after the earlier tests pass.
        /// </summary>
        public List<AreaInfo> GetMenuMainFolders()
        {
            XDocument document = GetXDocument();
            IEnumerable<XElement> query = document.Element("Root").Element("MenuTree").Elements().Where(a => a.Attribute("ItemType").Value == "1" && a.Attribute("Parent").Value == "" && a.Attribute("Visible").Value == "True");

            List<AreaInfo> result = new List<AreaInfo>();
            foreach (XElement item in query)
            {
                // Enabled and Visible are set true for every folder returned, and SortIndex is
                // parsed as a 16-bit integer, so text outside that range throws OverflowException.
                result.Add(new AreaInfo()
                {
                    Area = item.Attribute("CodArea").Value,
                    Description = item.Attribute("Description").Value,
                    Name = item.Attribute("Name").Value,
                    Enabled = true,
                    Visible = true,
                    SortIndex = Convert.ToInt16(item.Attribute("SortIndex").Value)
                });
            }
            
            return result;
        }



        public List<AreaVisibility> GetAreaVisibility(int idTenant, string userName)
        {
            var appDal = new AppConfigSql();

            // Area visibility comes from AppConfigSql, while the folder list above comes from the
            // XML.
            return appDal.GetAreaVisibility(idTenant, userName);
        }



        public List<MenuItemTimeout> GetAllMenuItemTimeout()
        {
            var appDal = new AppConfigSql();

            return appDal.GetAllMenuItemTimeout();
        }

        public List<string> ReadMyMenuItems()
        {
            // Returns a new empty list on each call.
            return new List<string>();
        }


        /// <summary>
        /// Reads the tenant's DBSources rows from the AppConfig database, with ExecuteRead mapping
        /// columns onto DatabaseInfo.
        /// </summary>
        public List<DatabaseInfo> GetDBSources(int idTenant)
        {
            var dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

            return dbConfig.ExecuteRead<List<DatabaseInfo>>("select * from DBSources where IDTenant = @IDTenant", new DataParameter("@IDTenant", DataType.String, idTenant));
        }

        /// <summary>
        /// For AppConfig or a blank name, builds DatabaseInfo by parsing the AppConfig connection
        /// string itself; any other name is looked up through AppConfigSql. Either way, a non-null
        /// result then has CommandTimeOut replaced by ConfiguratorOperationTimeout from the
        /// tenant's Parametri row with idparametri 1, read either through a connection built from
        /// the parsed parts or through the AppConfig connection string.
        /// </summary>
        public DatabaseInfo GetDBSource(string dbSource, int idTenant)
        {
            DatabaseInfo result = null;
            string connectionString = ConfigurationManager.ConnectionStrings["AppConfig"].ToString();

            DataParameters dParams = new DataParameters();
            dParams.Add(new DataParameter("DBSource", DataType.String, dbSource));
            dParams.Add(new DataParameter("IdTenant", DataType.String, idTenant));

            DataDB dbSourceConnection = null;

            // A null, empty or whitespace-only name follows the same path as the name AppConfig.
            if (dbSource == "AppConfig" || string.IsNullOrWhiteSpace(dbSource))
            {
                string[] items = connectionString.Split(';');
                string server = string.Empty;
                string db = string.Empty;
                string user = string.Empty;
                string password = string.Empty;
                int commandTimeout = 0;

                // Each segment is split at its first '=', the key lower-cased and trimmed and the
                // value kept as written. For "Server=db1; Database=cfg" the keys are server and
                // database and db becomes "cfg", because the space sits before the key; segments
                // without '=' and unknown keys are skipped.
                for (int i = 0; i < items.Length; i++)
                {
                    string item = items[i];
                    int pos = item.IndexOf("=");
                    string key = pos < 0 ? string.Empty : item.Substring(0, pos).ToLower().Trim();
                    if (!string.IsNullOrEmpty(key))
                    {
                        switch (key)
                        {
                            case "server":
                                server = item.Substring(pos + 1);
                                break;
                            case "database":
                                db = item.Substring(pos + 1);
                                break;
                            case "user id":
                                user = item.Substring(pos + 1);
                                break;
                            case "password":
                                // A plain password is passed through Base64Helper.Encrypt, whereas
                                // a crypt_password value is taken verbatim; when both appear, the
                                // later segment wins.
                                password = Base64Helper.Encrypt(item.Substring(pos + 1));
                                break;
                            case "crypt_password":
                                password = item.Substring(pos + 1);
                                break;
                            case "commandtimeout":
                                // A non-numeric commandtimeout throws FormatException; a parsed
                                // value does not reach the caller, because this branch always
                                // produces a result whose timeout is replaced below.
                                commandTimeout = Convert.ToInt32(item.Substring(pos + 1));
                                break;
                        }
                    }
                }

                // DBSource is set to AppConfig even when the caller passed a blank name.
                result = new DatabaseInfo() { DBSource = "AppConfig", DatabaseName = db, Server = server, User = user, Password = password, CommandTimeOut = commandTimeout };
                dbSourceConnection = DataDBFactory.DBCreate(DataDBType.SqlServer, result.Server, result.DatabaseName, result.User, result.Password);
            }
            else
            {
                var appDal = new AppConfigSql();
                // A null result from AppConfigSql skips the timeout query below and null is
                // returned.
                result = appDal.GetDBSource(dbSource, idTenant);

                dbSourceConnection = DataDBFactory.DBCreate(connectionString);
            }

            // ExecuteScalar<int> converts the single value read from Parametri, filtered on the
            // tenant parameter built at the start.
            if (result != null)
                result.CommandTimeOut = dbSourceConnection.ExecuteScalar<int>("select ConfiguratorOperationTimeout from Parametri where idparametri = 1 AND IdTenant = @IdTenant", dParams);

            return result;
        }

        public List<UserEntity> GetUsers()
        {
            var dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

            // The tenant comes from UserContextCore.Current rather than from an argument.
            return dbConfig.ExecuteRead<List<UserEntity>>("select * from Users where IDTenant = @IDTenant", new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant));
        }

        public string GetUserPassword(string user, int idTenant)
        {
            var dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            DataParameters para = new DataParameters();
            para.Add(new DataParameter("@IDTenant", DataType.String, idTenant));
            para.Add(new DataParameter("@user", DataType.String, user));

            // Returns the stored Password column as read, with no transformation applied in this
            // method.
            return dbConfig.ExecuteScalar<string>("select Password from Users where UserName = @user and IDTenant = @IDTenant", para);
        }

        public List<GroupEntity> GetUserGroups(string user)
        {
            // A null user throws ArgumentNullException; each GroupEntity returned carries only
            // CodGroup, since no other column is selected.
            if (user == null)
                throw new ArgumentNullException();

            var dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            DataParameters para = new DataParameters();
            para.Add(new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant));
            para.Add(new DataParameter("@user", DataType.String, user));

            return dbConfig.ExecuteRead<List<GroupEntity>>("select CodGroup from userGroups where UserName = @user and IDTenant = @IDTenant", para);
        }

        public List<GroupEntity> GetGroups()
        {
            var dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            DataParameters para = new DataParameters();
            para.Add(new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant));

            // Lists the current tenant's groups with code, description and lock flag.
            return dbConfig.ExecuteRead<List<GroupEntity>>("select CodGroup, Description, Locked from Groups where IDTenant = @IDTenant", para);
        }

        public List<AreaSecurity> GetUserAreaSecurity(string user)
        {
            // Grants every listed action on a single area named Principale, whatever the user.
            return new List<AreaSecurity>
            {
                new AreaSecurity()
                {
                    Area = "Principale",
                    ActionDelete = true,
                    ActionExecute = true,
                    ActionInsert = true,
                    ActionModify = true,
                    ActionPrint = true,
                }
            };
        }

        public List<MenuSecurity> GetUserMenuSecurity(string user)
        {
            // Throws NotSupportedException for any user.
            throw new NotSupportedException("Impossibile usare questa chiamata dal configuratore.");
        }

        public Rights GetUserSecurity(string user)
        {
            // Returns the same Rights for any user: every deny flag false and CompanyTemplateAllow
            // false.
            return new Rights()
            {
                ExportDeny = false,
                PrintDeny = false,
                ReadOnly = false,
                TemplateDeny = false,
                CompanyTemplateAllow = false
            };
        }

        /// <summary>
        /// Two-factor authentication members from here to DisableTFA pass their arguments unchanged
        /// to AppConfigSql and return its result.
        /// </summary>
        public string GetUserTFAKey(int idTenant, string user)
        {
            var appDal = new AppConfigSql();

            return appDal.GetUserTFAKey(idTenant, user);
        }

        public TFAConfig LoginRequiresTFA(int idTenant, string user, string clientName)
        {
            var appDal = new AppConfigSql();

            return appDal.LoginRequiresTFA(idTenant, user, clientName);
        }

        public void RegisterAuthenticatedMachine()
        {
            var appDal = new AppConfigSql();

            appDal.RegisterAuthenticatedMachine();
        }

        public string SetupTFA()
        {
            var appDal = new AppConfigSql();

            return appDal.SetupTFA();
        }

        public void EnableTFA()
        {
            var appDal = new AppConfigSql();

            appDal.EnableTFA();
        }

        public void DisableTFA(int idTenant, string user)
        {
            var appDal = new AppConfigSql();

            appDal.DisableTFA(idTenant, user);
        }

        #region Widget
        public List<string> GetDefaultWidgets(string itemName)
        {
            // Returns an empty list for any item.
            return new List<string>();
        }

        public WizardConfig GetWizardConfig(string itemName)
        {
            // Only Templates is filled, using the ActionView type.
            WizardConfig result = new WizardConfig();
            result.Templates = GetTemplates(itemName, TemplateType.ActionView);
            return result;
        }

        /// <summary>
        /// Report items look up Report templates, card items DataView templates, and every other
        /// ItemType returns false without a query. A null list counts as no template, and the call
        /// can also trigger the default-marking update in GetTemplates.
        /// </summary>
        bool HasTemplate(string itemName, ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.Report:
                case ItemType.Card:

                    TemplateType useType = TemplateType.DataView;
                    if (itemType == ItemType.Report)
                    {
                        useType = TemplateType.Report;
                    }

                    var templates = GetTemplates(itemName, useType);
                    return templates != null && templates.Count > 0;
                default:
                    return false;
            }
            
        }

        #endregion

        public void UpdateLogUsers(int idTenant, string userName, string dbSource, bool success, string ipAddress, string clientName, string message = null)
        {
            
        }

        public void CleanLogUsers(int idTenant)
        {

        }

        public void UpdateLogServices(int idTenant, string userName, string dbSource, string itemName, string pkValue, int serviceType, int actionType)
        {

        }

        public void CleanLogServices(int idTenant)
        {

        }

        /// <summary>
        /// Keeps MenuTree elements whose ItemType parses to ItemType.Modal and maps each with
        /// direct .Value reads, so every listed attribute must be present on a modal element.
        /// Enum.Parse runs on every element while filtering, so one unparsable ItemType anywhere in
        /// MenuTree makes the whole call throw ArgumentException.
        /// </summary>
        public List<MenuItemConfig> MenuReadModalItems()
        {
            List<MenuItemConfig> models = new List<MenuItemConfig>();
            XDocument document = GetXDocument();
            var menu = document.Element("Root").Element("MenuTree").Elements().Where(a => (ItemType)Enum.Parse(typeof(ItemType), a.Attribute("ItemType").Value) == ItemType.Modal);
            foreach (XElement item in menu)
            {
                MenuItemConfig model = new MenuItemConfig()
                {
                    Area = item.Attribute("CodArea").Value,
                    Description = item.Attribute("Description").Value,
                    Name = item.Attribute("Name").Value,
                    Parent = item.Attribute("Parent").Value,
                    SortIndex = Convert.ToInt16(item.Attribute("SortIndex").Value),
                    TreeLevel = Convert.ToInt16(item.Attribute("TreeLevel").Value),
                    Type = (ItemType)Enum.Parse(typeof(ItemType), item.Attribute("ItemType").Value),
                    UIQualifiedName = item.Attribute("UIQualifiedName").Value,
                    EngineQualifiedName = item.Attribute("EngineQualifiedName").Value,
                    Visible = Convert.ToBoolean(item.Attribute("Visible").Value),
                    EntityQualifiedName = item.Attribute("EntityQualifiedName").Value,
			IsEnabled = true,
                };
                models.Add(model);
            }

            return models;
        }



        #region IAppConfigDAL
        //Nessuna differenza tra Config e XML
        List<TemplateEntity> IAppConfigDAL.GetTemplates(string itemName, TemplateType type)
        {
            // These explicit implementations route interface calls to the private members of the
            // same name, so interface and internal callers get identical behaviour.
            return GetTemplates(itemName, type);
        }
        bool IAppConfigDAL.HasTemplate(string itemName, ItemType itemType)
        {
            return HasTemplate(itemName, itemType);
        }
        #endregion

        public void FillSearchKey(SearchKeyInfo key)
        {
        }

        public List<AvailableCodeView> GetAvailableCodeView()
        {
            var appDal = new AppConfigSql();

            // Available code views come from AppConfigSql, not from the FieldBrowserKey section of
            // the XML.
            return appDal.GetAvailableCodeView();
        }

        public DMSConfig GetDMSConfig(string itemName)
        {
           // Returns a new DMSConfig with default values, independent of itemName.
           return new DMSConfig();
        }

        #region widget
        public void FillMissingWidgetInfo(IWidgetHostConfig config)
        {
        }

        #endregion

        /// <summary>
        /// Reports the agent active when no SCHWatchDog row has a Next time earlier than the
        /// database server's clock. If Next is 10:05 and the server reads 10:07, a row comes back
        /// and the method returns false; an empty result returns true.
        /// </summary>
        public bool IsAgentActive()
        {
            var dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            DataTable dt = new DataTable();
            dbConfig.ExecuteRead(dt, "SELECT 1 FROM [SCHWatchDog] Where getdate() > [Next]");
            return dt.Rows.Count == 0;
        }

        public List<UserPropertyEntity> GetUserProperty(string user, string dbSource)
        {
            // Returns an empty list for any user and data source.
            return new List<UserPropertyEntity>();
        }

        public void UpdateUser(UserEntity user)
        {
        }

        public List<DatabaseInfo> GetUserDbSources(string user)
        {
            var appDal = new AppConfigSql();

            // User, parameter and tenant lookups from here on come from AppConfigSql, even though
            // this class reads card and list settings from its own XML.
            return appDal.GetUserDbSources(user);
        }

        public UserEntity GetUser(string user, int idTenant)
        {
            var appDal = new AppConfigSql();

            return appDal.GetUser(user, idTenant);
        }

        public ParameterEntity GetParameter(int idTenant)
        {
            var appDal = new AppConfigSql();
            
            return appDal.GetParameter(idTenant);
        }

        public void SetParameter(ParameterEntity entity)
        {
            var appDal = new AppConfigSql();

            appDal.SetParameter(entity);
        }

        /// <summary>
        /// Restituisce le impostazioni della personalizzazione dell'UI
        /// </summary>
        public UIUserSettings GetUIUserSettings(string userName, int idTenant)
        {
            // Returns null for any user and tenant.
            return null;
        }

        public TenantDeploymentEntity GetTenant(int idTenant)
        {
            var appDal = new AppConfigSql();

            return appDal.GetTenant(idTenant);
        }

        public List<TenantDeploymentEntity> GetAllTenants()
        {
            var appDal = new AppConfigSql();

            return appDal.GetAllTenants();
        }

        public List<TenantDeploymentEntity> GetAllActiveTenants()
        {
            var appDal = new AppConfigSql();

            return appDal.GetAllActiveTenants();
        }

        /// <summary>
        /// Replaces the content of AutomaticUpdates: when the table has any row, every row is
        /// deleted, then the given entity is written through ExecuteUpdate with the same SELECT
        /// text. These statements use DataDBFactory.DBCreate() with no connection string, unlike
        /// the AppConfig-based members of this class.
        /// </summary>
        public void SetFixToUpdate(AutomaticUpdatesEntity automaticUpdateEntity)
        {
            var dbConfig = DataDBFactory.DBCreate();
            DataTable temp = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * FROM AutomaticUpdates");
            dbConfig.ExecuteRead(temp, sb.ToString());
            if (temp.Rows.Count > 0)
            {
                // The DELETE has no WHERE clause, so it removes every row of the table.
                dbConfig.ExecuteCommand("DELETE FROM AutomaticUpdates ");
            }


            dbConfig.ExecuteUpdate(automaticUpdateEntity, sb.ToString());
        }

        public AutomaticUpdatesEntity GetAutomaticUpdate(int idTenant)
        {
            var appDal = new AppConfigSql();

            // Reading the pending update and marking it installed go through AppConfigSql rather
            // than the connection used by SetFixToUpdate.
            return appDal.GetAutomaticUpdate(idTenant);
        }

        public void AutomaticUpdateInstalled()
        {
            var appDal = new AppConfigSql();

            appDal.AutomaticUpdateInstalled();
        }

        #region Job
        public List<JobEntity> ReadJobs()
        {
            var appDal = new AppConfigSql();

            // Job reads and writes are forwarded to AppConfigSql unchanged.
            return appDal.ReadJobs();
        }

        public void UpdateJobs(List<JobEntity> jobList)
        {
            var appDal = new AppConfigSql();

            appDal.UpdateJobs(jobList);
        }

        public void UpdateJob(JobEntity job)
        {
            var appDal = new AppConfigSql();

            appDal.UpdateJob(job);
        }

        /// <summary>
        /// For AppConfig the flag is the presence of a DBSources row named AppConfig: that row is
        /// always deleted, then inserted again with Updating = 1 only when updating is true. Any
        /// other source has its Updating column set for the given tenant and name, and a match of
        /// zero rows changes nothing. With canRaiseException false every exception, including a
        /// failed connection, is swallowed and the call returns normally.
        /// </summary>
        public void SetUpdatingFlag(int idTenant, string dbSource, bool updating, bool canRaiseException = true)
        {
            // marcatura di inizio e fine modifiche 
            try
            {
                var dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

                if (dbSource == "AppConfig")
                {
                    dbConfig.ExecuteCommand("DELETE FROM DBSources WHERE DBSource = 'AppConfig'");
                    if (updating)
                    {
                        dbConfig.ExecuteCommand("INSERT INTO DBSources(DBSource, [Description],[Server], Db, UserID, Updating) VALUES ('AppConfig', 'AppConfig', 'server', 'AppConfig', 'SuperUser', 1)");
                    }
                }
                else
                {
                    DataParameters dParams = new DataParameters();
                    dParams.Add(new DataParameter("Updating", DataType.Boolean, updating));
                    dParams.Add(new DataParameter("DBSource", DataType.String, dbSource));
                    dParams.Add(new DataParameter("IDTenant", DataType.Int, idTenant));

                    dbConfig.ExecuteCommand("UPDATE DBSources SET Updating = @Updating WHERE IDTenant = @IDTenant AND DBSource = @DBSource", dParams);
                }
            }
            catch (Exception)
            {
                // throw without an argument rethrows the caught exception with its original stack
                // trace.
                if (canRaiseException)
                {
                    throw;
                }
            }
        }

        #endregion

        #region Notification
        public int InsertNotification(NotificationEntity entity)
        {
            var appDal = new AppConfigSql();

            // Notification members up to GetNewIdNotification forward to AppConfigSql and return
            // its result unchanged.
            return appDal.InsertNotification(entity);

        }

        public void InsertNotificationUser(NotificationEntity entity, List<string> notificationReceivers)
        {
            var appDal = new AppConfigSql();

            appDal.InsertNotificationUser(entity, notificationReceivers);

        }

        public List<NotificationUserEntity> DismissNotification(NotificationUserEntity notification)
        {
            var appDal = new AppConfigSql();

            return appDal.DismissNotification(notification);

        }

        public List<NotificationUserEntity> DismissAllNotification()
        {
            var appDal = new AppConfigSql();

            return appDal.DismissAllNotification();
        }

        public void CleanNotification(int idTenant)
        {
            var appDal = new AppConfigSql();
            appDal.CleanNotification(idTenant);
        }

        public List<NotificationUserEntity> GetUserNotifications()
        {
            var appDal = new AppConfigSql();

            return appDal.GetUserNotifications();
        }

        public int GetNewIdNotification(DataDB dbConfig)
        {
           var appDal = new AppConfigSql();

            // The caller's DataDB is handed on to AppConfigSql together with the request.
            return appDal.GetNewIdNotification(dbConfig);
        }
        #endregion

        /// <summary>
        /// Reads the WSConfig row whose Name equals serviceName from the AppConfig database and
        /// maps it to one WSConfig; the query has no tenant filter.
        /// </summary>
        public WSConfig GetWSConfig(string serviceName)
        {
            var dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            DataParameters dparams = new DataParameters();
            dparams.Add(new DataParameter("@ServiceName", DataType.String, serviceName));
            return dbConfig.ExecuteRead<WSConfig>("SELECT * FROM WSConfig WHERE Name = @ServiceName", dparams);
        }
        
        /// <summary>
        /// Sincronizza la ModuleMenuInfo tra i .Mai presenti in directory e quelli recuperati dal menu
        /// </summary>
        public void SyncModuleInfo(bool forceUpdate = false)
        {
            AppConfigSql appConfig = new AppConfigSql();
            // Module info synchronisation is performed entirely by AppConfigSql, with forceUpdate
            // passed through.
            appConfig.SyncModuleInfo(forceUpdate);
        }

        public void SaveServerError(string service, string operationName, Exception ex)
        {
            AppConfigSql appConfig = new AppConfigSql();
            // Server and client error records, from here and SaveClientError, are stored by
            // AppConfigSql.
            appConfig.SaveServerError(service, operationName, ex);
        }

        public ODataFeedConfig GetODataFeedConfig(string feedName)
        {
            AppConfigSql appConfig = new AppConfigSql();
            // OData feed settings come from AppConfigSql, not from the XML document.
            return appConfig.GetODataFeedConfig(feedName);
        }

        public List<ODataFeedConfig> GetAllODataFeedConfigs()
        {
            AppConfigSql appConfig = new AppConfigSql();
            return appConfig.GetAllODataFeedConfigs();
        }

        /// <summary>
        /// Legge il file XML di configurazione per recuperare le informazioni generali del Data Layer
        /// </summary>
        public DataLayerConfig GetDataLayerConfig(string dalName)
        {
           

            // Finds the /Root/DataLayers element whose DalName matches case-insensitively; First
            // throws InvalidOperationException when there is none.
            XDocument document = GetXDocument();

            var dal = document.Element("Root").Element("DataLayers").Elements().First(a => a.Attribute("DalName").Value.ToLower() == dalName.ToLower());

            // DalName takes the caller's spelling, not the XML's, while QualifiedName comes from
            // the matched element.
            DataLayerConfig info = new DataLayerConfig()
            {
                DalName = dalName,
                QualifiedName = dal.GetAttributeValue<string>("QualifiedName"),
            };

            return info;
        }

        public  List<XmlRestODataFeedServicesEntity> GetAllRestODataFeedServices(string dbSource)
        {
            AppConfigSql appConfig = new AppConfigSql();

            // REST OData feed services are looked up per data source by AppConfigSql.
            return appConfig.GetAllRestODataFeedServices(dbSource);
        }

        public XmlRestODataFeedServicesEntity GetRestODataFeedService(string dbSource, string feedName)
        {
            AppConfigSql appConfig = new AppConfigSql();

            return appConfig.GetRestODataFeedService(dbSource, feedName);
        }

        public List<ApplicationNotificationStatus> GetApplicationNotificationStatus(int idTenant)
        {
            AppConfigSql appConfig = new AppConfigSql();

            // Application notification status members up to DeleteApplicationNotificationStatus
            // forward to AppConfigSql unchanged.
            return appConfig.GetApplicationNotificationStatus(idTenant);
        }

        public void SetApplicationNotificationStatus(ApplicationNotificationStatus appNotificationStatus)
        {
            AppConfigSql appConfig = new AppConfigSql();
            appConfig.SetApplicationNotificationStatus(appNotificationStatus);
        }

        public void SetApplicationNotificationLastDate(int idTenant, string name, DateTime atDate)
        {
            AppConfigSql appConfig = new AppConfigSql();
            appConfig.SetApplicationNotificationLastDate(idTenant, name, atDate);
        }

        public void CleanApplicationNotificationStatus(DateTime date)
        {
            AppConfigSql appConfig = new AppConfigSql();
            appConfig.CleanApplicationNotificationStatus(date);
        }

        public List<ApplicationNotificationConfig> GetNotifications()
        {
            AppConfigSql appConfig = new AppConfigSql();

            return appConfig.GetNotifications();
        }

        public void DeleteApplicationNotificationStatus(int idTenant, string name)
        {
            AppConfigSql appConfig = new AppConfigSql();

            appConfig.DeleteApplicationNotificationStatus(idTenant, name);
        }

        public void SetApplicationSqlCommandLastDate(int idTenant, string commandName, DateTime now)
        {
            AppConfigSql appConfig = new AppConfigSql();
            // SQL command status and schedule members up to SetSqlCommandStatus forward to
            // AppConfigSql unchanged.
            appConfig.SetApplicationSqlCommandLastDate(idTenant, commandName, now);
        }

        public void CleanSqlCommandStatus(DateTime date)
        {
            AppConfigSql appConfig = new AppConfigSql();
            appConfig.CleanSqlCommandStatus(date);
        }

        public SqlCommandStatusConfig GetSqlCommandStatus(int idTenant, string commandName)
        {
            AppConfigSql appConfig = new AppConfigSql();

            return appConfig.GetSqlCommandStatus(idTenant, commandName);
        }

        public List<SqlCommandConfig> GetSqlCommands(bool onlyActiveOnes = false)
        {
            AppConfigSql appConfig = new AppConfigSql();

            return appConfig.GetSqlCommands(onlyActiveOnes);
        }

        public void DeleteSqlCommandStatus(int idTenant, string commandName)
        {
            AppConfigSql appConfig = new AppConfigSql();

            appConfig.DeleteSqlCommandStatus(idTenant, commandName);
        }

        public void SetSqlCommandStatus(SqlCommandStatusConfig sqlCommandStatus)
        {
            AppConfigSql appConfig = new AppConfigSql();
            appConfig.SetSqlCommandStatus(sqlCommandStatus);
        }

        public void SetExecutableLastDate(int idTenant, string executableName, DateTime now)
        {
            AppConfigSql appConfig = new AppConfigSql();
            // Executable status members up to SetExecutableStatus forward to AppConfigSql
            // unchanged.
            appConfig.SetExecutableLastDate(idTenant, executableName, now);
        }

        public void CleanExecutablesStatus(DateTime date)
        {
            AppConfigSql appConfig = new AppConfigSql();
            appConfig.CleanExecutablesStatus(date);
        }

        public List<ExecutableConfig> GetExecutables()
        {
            AppConfigSql appConfig = new AppConfigSql();

            return appConfig.GetExecutables();
        }

        public ExecutableStatus GetExecutableStatus(int idTenant, string executableName)
        {
            AppConfigSql appConfig = new AppConfigSql();

            return appConfig.GetExecutableStatus(idTenant, executableName);
        }

        public void DeleteExecutableStatus(int idTenant, string executableName)
        {
            AppConfigSql appConfig = new AppConfigSql();

            appConfig.DeleteExecutableStatus(idTenant, executableName);
        }

        public void SetExecutableStatus(ExecutableStatus exeStatus)
        {
            AppConfigSql appConfig = new AppConfigSql();
            appConfig.SetExecutableStatus(exeStatus);
        }

        public List<RestUserPropertyOrder> GetRestCardPropertyOrder(string itemName)
        {
            AppConfigSql appConfig = new AppConfigSql();
            // REST property order and exclusions for a card come from AppConfigSql.
            return appConfig.GetRestCardPropertyOrder(itemName);
        }

        public List<RestCardPropertyExcluded> GetRestCardPropertyExcluded(string itemName)
        {
            AppConfigSql appConfig = new AppConfigSql();
            return appConfig.GetRestCardPropertyExcluded(itemName);
        }

        public void SaveClientError(List<ClientErrorEntity> clientErrors)
        {
            AppConfigSql appConfig = new AppConfigSql();
            appConfig.SaveClientError(clientErrors);
        }

        public HierarchyConfig GetHierarchyConfig(string itemName)
        {
            // Returns null for any item.
            return null;
        }

        public SchemaDefaultInfos GetExportSchemaDefaultInfos(string itemName)
        {
            // Throws NotSupportedException for any item.
            throw new NotSupportedException();
        }

        public List<MenuItemConfig> ConfiguratorReadMenuTree(string user, bool allNodes)
        {
            AppConfigSql appConfig = new AppConfigSql();
            // The configurator's menu tree is read by AppConfigSql, unlike GetMenuTree, which
            // reads the XML.
            return appConfig.ConfiguratorReadMenuTree(user, allNodes);
        }

        /// <summary>
        /// Removes the cached menu list stored under this type and the GetMenuTree key, so the next
        /// GetAllMenuItems call rebuilds it from the XML held in mDocument.
        /// </summary>
        public void ClearCache()
        {
            if (CacheManager.ContainsKey(GetType(), "GetMenuTree"))
            {
                CacheManager.Remove(GetType(), "GetMenuTree");
            }
        }

        /// <summary>
        /// Metodo per l'inerimento di un nuovo tenant nell'installazione di EstroAF
        /// </summary>
        public void CreateNewTenant(byte[] licenseData, int idTenant)
        {
            // Provisions a tenant in one transaction on the AppConfig database: the deployment row
            // built from the license data, copies of tenant 1's module, area, dashboard, web
            // service and report-default rows, a Parametri row with fixed defaults, nine locked
            // groups, a DBSources entry, and a SuperUser with its source, groups and security.
            // debugData gains each step's name as it starts, so on failure the exception carries
            // the trail of steps reached, the last one being where it failed.
            var dbConn = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            string debugData = string.Empty;
            try
            {
                // BeginTransaction runs on this opened connection, and the finally block closes it
                // only if it is still open.
                dbConn.Open();

                dbConn.BeginTransaction();

                //  TenantDeployment
                TenantDeployment tenant = new TenantDeployment(idTenant, licenseData);
                // Marked Added before ExecuteUpdate, whereas UpdateTenant marks an existing row
                // Modified.
                tenant.State = EntityState.Added;
                debugData += "TenantDeployment " + Environment.NewLine;
                dbConn.ExecuteUpdate(tenant, @"SELECT * FROM [TenantDeployment]");

                debugData += "MenuModuleInfo " + Environment.NewLine;
                // Rows of IDTenant = 1 serve as the template for the new tenant; idTenant is
                // formatted into the SQL text as an integer literal.
                dbConn.ExecuteCommand(string.Format(@"
                    INSERT INTO [MenuModuleInfo] ([IDTenant], [CodModule], [Description], [Enabled], [Position], [CodArea], [Funzionalita], [CodModuleLink], [Predefined], [Preset])
                    SELECT {0} [IDTenant], [CodModule], [Description], [Enabled], [Position], [CodArea], [Funzionalita], [CodModuleLink], [Predefined], [Preset]
                    FROM [MenuModuleInfo]
                    WHERE IDTenant = 1"
                , idTenant));

                debugData += "Parametri " + Environment.NewLine;
                // IdParametri is 1, the row GetDBSource later reads ConfiguratorOperationTimeout
                // from, set here to 300.
                dbConn.ExecuteCommand(string.Format(@"
                    INSERT INTO [Parametri] ([IDTenant], [IdParametri], [LeggeSicurezza], [EnableLogUsers], [EnableLogCardService], [ChannelMultiplicationFactor], [OperationTimeout], [ConfiguratorOperationTimeout], 
                                             [TargetDBSource], [CheckDate], [AutomaticUpdate], [AutomaticUpdatesServer], [AutomaticUpdateTimeout], [EnableTestUpdate], [SMTPTimeout]) 
                    VALUES ({0}, 1, 1, 0, 0, 10, 300, 300, 'Zalnolio', getdate(), 1, 'autoupdate.example/AutomaticUpdates', 300, 0, 30)", idTenant));

                debugData += "Groups " + Environment.NewLine;
                // These nine group codes are the ones the GroupsArea copy and the SuperUser
                // memberships below refer to, so the three lists have to stay in step.
                dbConn.ExecuteCommand(string.Format("INSERT INTO [Groups] ([IDTenant], [CodGroup], [Description], [IDMemoNote], [Locked]) VALUES ({0}, 'ACQUISTI', 'Gruppo Acquisti', 0, 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [Groups] ([IDTenant], [CodGroup], [Description], [IDMemoNote], [Locked]) VALUES ({0}, 'AMMINISTRAZIONE', 'Gruppo Amministrazione', 0, 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [Groups] ([IDTenant], [CodGroup], [Description], [IDMemoNote], [Locked]) VALUES ({0}, 'ANAGRAFICHE', 'Gruppo Anagrafiche', 0, 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [Groups] ([IDTenant], [CodGroup], [Description], [IDMemoNote], [Locked]) VALUES ({0}, 'ANALITICA', 'Gruppo Analitica', 0, 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [Groups] ([IDTenant], [CodGroup], [Description], [IDMemoNote], [Locked]) VALUES ({0}, 'CRM', 'Gruppo CRM', 0, 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [Groups] ([IDTenant], [CodGroup], [Description], [IDMemoNote], [Locked]) VALUES ({0}, 'MAGAZZINO', 'Gruppo Magazzino', 0, 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [Groups] ([IDTenant], [CodGroup], [Description], [IDMemoNote], [Locked]) VALUES ({0}, 'PRODUZIONE', 'Gruppo Produzione', 0, 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [Groups] ([IDTenant], [CodGroup], [Description], [IDMemoNote], [Locked]) VALUES ({0}, 'SERVIZI', 'Gruppo Servizi', 0, 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [Groups] ([IDTenant], [CodGroup], [Description], [IDMemoNote], [Locked]) VALUES ({0}, 'VENDITE', 'Gruppo Vendite', 0, 1)", idTenant));

                debugData += "GroupsArea " + Environment.NewLine;
                // Only area rights of those nine groups are copied from tenant 1.
                dbConn.ExecuteCommand(string.Format(@"
                    INSERT INTO [GroupsArea] ([IDTenant], [CodGroup], [CodArea], [Visible], [ActionInsert], [ActionDelete], [ActionModify], [ActionPrint], [ActionExecute])
                    SELECT {0} [IDTenant], [CodGroup], [CodArea], [Visible], [ActionInsert], [ActionDelete], [ActionModify], [ActionPrint], [ActionExecute]
                    FROM [GroupsArea] 
                    WHERE [IDTenant] = 1
                    AND [CodGroup] IN ('ACQUISTI', 'AMMINISTRAZIONE', 'ANAGRAFICHE', 'ANALITICA', 'CRM', 'MAGAZZINO', 'PRODUZIONE', 'SERVIZI', 'VENDITE')", idTenant));


                // Server, user and password of the new data source are taken from the AppConfig
                // connection string; only the database name differs, built from the tenant id
                // followed by a fixed suffix, so tenant 12 gets a name starting with 12_.
                DatabaseInfo connInfo = Core.ConnectionStringHelper.GetDatabaseInfo(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

                string server = connInfo.Server;
                string db = string.Format("{0}_Zalnolio", idTenant);
                string user = connInfo.User;
                string password = connInfo.Password;

                debugData += "DBSources " + Environment.NewLine;
                DataParameters dbSourceParams = new DataParameters();
                dbSourceParams.Add(new DataParameter("Server", DataType.String, server));
                dbSourceParams.Add(new DataParameter("Db", DataType.String, db));
                dbSourceParams.Add(new DataParameter("UserID", DataType.String, user));
                dbSourceParams.Add(new DataParameter("Password", DataType.String, password));
                // Server, database, user and password go in as parameters, while the tenant id and
                // the fixed values are part of the SQL text.
                dbConn.ExecuteCommand(string.Format(@"
                    INSERT INTO [DBSources] ([IDTenant], [DBSource], [Description], [Server], [Db], [UserID], [Password], [IDMemoNote], [Updating], [DMSType], [DMSConnectionInfo], [DMSMaxFileSize], [OnlineDayInterval]) 
                    VALUES ({0}, 'Zalnolio', 'Zalnolio', @Server, @Db, @UserID, @Password, 0, 0, 0, NULL, 10, 365)"
                , idTenant), dbSourceParams);

                debugData += "Users " + Environment.NewLine;
                DataParameters userParams = new DataParameters();
                userParams.Add(new DataParameter("Password", DataType.String, Base64Helper.Encrypt(idTenant.ToString())));
                dbConn.ExecuteCommand(string.Format(@"
                    INSERT INTO [Users] ([IDTenant], [UserName], [Description], [Password], [Predefined], [ForceUpdate], [UltimaModifica]) 
                    VALUES ({0}, 'SuperUser', 'SuperUser', @Password, 1, 1,  getdate())", idTenant), userParams);

                debugData += "UserDBSources " + Environment.NewLine;
                // The SuperUser is linked to the data source inserted above, and its group
                // memberships follow.
                dbConn.ExecuteCommand(string.Format("INSERT INTO [UserDBSources] ([IDTenant], [UserName], [DBSource]) VALUES ({0}, 'SuperUser', 'Zalnolio')", idTenant));

                debugData += "UserGroups " + Environment.NewLine;
                dbConn.ExecuteCommand(string.Format("INSERT INTO [UserGroups] ([IDTenant], [UserName], [CodGroup], [Predefined]) VALUES ({0}, 'SuperUser', 'ACQUISTI', 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [UserGroups] ([IDTenant], [UserName], [CodGroup], [Predefined]) VALUES ({0}, 'SuperUser', 'AMMINISTRAZIONE', 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [UserGroups] ([IDTenant], [UserName], [CodGroup], [Predefined]) VALUES ({0}, 'SuperUser', 'ANAGRAFICHE', 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [UserGroups] ([IDTenant], [UserName], [CodGroup], [Predefined]) VALUES ({0}, 'SuperUser', 'ANALITICA', 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [UserGroups] ([IDTenant], [UserName], [CodGroup], [Predefined]) VALUES ({0}, 'SuperUser', 'CRM', 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [UserGroups] ([IDTenant], [UserName], [CodGroup], [Predefined]) VALUES ({0}, 'SuperUser', 'MAGAZZINO', 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [UserGroups] ([IDTenant], [UserName], [CodGroup], [Predefined]) VALUES ({0}, 'SuperUser', 'PRODUZIONE', 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [UserGroups] ([IDTenant], [UserName], [CodGroup], [Predefined]) VALUES ({0}, 'SuperUser', 'SERVIZI', 1)", idTenant));
                dbConn.ExecuteCommand(string.Format("INSERT INTO [UserGroups] ([IDTenant], [UserName], [CodGroup], [Predefined]) VALUES ({0}, 'SuperUser', 'VENDITE', 1)", idTenant));

                debugData += "UserSecurity " + Environment.NewLine;
                dbConn.ExecuteCommand(string.Format(@"
                    INSERT INTO [UserSecurity] ([IDTenant], [UserName], [ExportDeny], [ReadOnly], [PrintDeny], [TemplateDeny], [Predefined], [CompanyTemplateAllow], [AllowReportScheduler], [AllowVBScript], [AllowDEReportDesigner]) 
                    VALUES ({0}, 'SuperUser', 0, 0, 0, 0, 1, 1, 1, 1, 1)", idTenant));

                // Only tenant 1's predefined dashboard part grants are copied.
                dbConn.ExecuteCommand(string.Format(@"
                    INSERT INTO [DashboardTenantPartGroups]([IDTenant], [IDPart], [CodGroup], [Predefined]) 
                    SELECT {0} [IDTenant], [IDPart], [CodGroup], [Predefined] 
                    FROM [DashboardTenantPartGroups]
                    WHERE [IDTenant] = 1 AND [Predefined] = 1", idTenant));

                debugData += "WSConfig " + Environment.NewLine;
                dbConn.ExecuteCommand(string.Format(@"
                    INSERT INTO [WSConfig] ([IDTenant], [Name], [Description], [WSType], [Sql], [IsConfigDB], [Enabled], [ResultType], [CodeQN])
                    SELECT {0} [IDTenant], [Name], [Description], [WSType], [Sql], [IsConfigDB], [Enabled], [ResultType], [CodeQN]
                    FROM [WSConfig] 
                    WHERE IDTenant = 1", idTenant));

                debugData += "DEReportDefault " + Environment.NewLine;
                dbConn.ExecuteCommand(string.Format(@"
                    INSERT INTO [DEReportDefault] ([IDTenant], [Item], [ViewerType], [Predefined])
                    SELECT {0} [IDTenant], [Item], [ViewerType], [Predefined]
                    FROM [DEReportDefault] 
                    WHERE IDTenant = 1", idTenant));

                // The commit is reached only if every step above succeeded; any exception skips
                // it.
                dbConn.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The tenant id and the step trail are attached to the exception, which is then
                // rethrown with its original stack trace.
                ex.Data.Add("idTenant", idTenant);
                ex.AddDebugData(debugData);

                // Rollback runs only while a transaction is still active, so a failure in Open or
                // BeginTransaction does not attempt it.
                if (dbConn.IsTranctionActive)
                {
                    dbConn.RollbackTransaction();
                }

                throw;
            }
            finally
            {
                if (dbConn.IsConnectionOpened)
                {
                    dbConn.Close();
                }
            }

        }

        /// <summary>
        /// Refreshes an existing deployment row from new license data: reads it by tenant id, lets
        /// TenantDeployment.Load apply the license, marks it Modified and writes it back. No
        /// transaction or explicit Open is used, unlike CreateNewTenant; on failure the tenant id
        /// is added to the exception and it is rethrown.
        /// </summary>
        public void UpdateTenant(byte[] licenseData, int idTenant)
        {
            var dbConn = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            try
            {
                DataParameter idTenantParam = new DataParameter("IdTenant", DataType.Int, idTenant);

                //  TenantDeployment
                TenantDeployment tenant = dbConn.ExecuteRead<TenantDeployment>("SELECT * FROM [TenantDeployment] WHERE [IDTenant] = @IdTenant", idTenantParam);
                tenant.Load(licenseData);
                tenant.State = EntityState.Modified;
                dbConn.ExecuteUpdate(tenant, @"SELECT * FROM [TenantDeployment]");
            }
            catch (Exception ex)
            {
                ex.Data.Add("idTenant", idTenant);
                throw;
            }
        }

        /// <summary>
        /// Removes the tenant's Users and TenantDeployment rows in one transaction, users first;
        /// the tenant's rows in the other tables CreateNewTenant fills are not touched by this
        /// method.
        /// </summary>
        public void DeleteTenant(int idTenant)
        {
            var dbConn = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            try
            {
                DataParameter idTenantParam = new DataParameter("idTenant", DataType.Int, idTenant);
                dbConn.Open();

                dbConn.BeginTransaction();

                dbConn.ExecuteCommand(@"delete from Users where idtenant = @idTenant", idTenantParam);
                dbConn.ExecuteCommand(@"delete from TenantDeployment where idtenant = @idTenant", idTenantParam);

                dbConn.CommitTransaction();
            }
            catch (Exception ex)
            {
                ex.Data.Add("idTenant", idTenant);

                if (dbConn.IsTranctionActive)
                {
                    dbConn.RollbackTransaction();
                }
                throw;
            }
            finally
            {
                if (dbConn.IsConnectionOpened)
                {
                    dbConn.Close();
                }
            }
        }
        /// <summary>
        /// Selects migrations of one kind in ascending ID order.
        /// </summary>
        const string SqlReadDBMigrations =
        @"
                SELECT m.ID, m.Sql
                FROM DBMigrations m
                WHERE m.IsConfig = @IsConfig
                ORDER BY m.ID";

        /// <summary>
        /// Returns the DBMigrations rows whose IsConfig equals the flag, read from the AppConfig
        /// database, ordered by ID.
        /// </summary>
        public List<DBMigrationEntity> GetPendingDBMigrations(bool isConfig)
        {
            var dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            var sqlParams = new DataParameters();
            sqlParams.Add(new DataParameter("IsConfig", DataType.Boolean, isConfig));

            return dbConfig.ExecuteRead<List<DBMigrationEntity>>(SqlReadDBMigrations, sqlParams);
        }

        public void AddToMyMenu(MenuItemConfig menuItem)
        {
            var appDal = new AppConfigSql();

            // My-menu changes, here and in RemoveFromMyMenu, are stored by AppConfigSql; they do
            // not alter the XML menu or its cache.
            appDal.AddToMyMenu(menuItem);
        }

        public List<UserReminder> DeleteExpiredUserReminder(string user)
        {
            var appDal = new AppConfigSql();

            return appDal.DeleteExpiredUserReminder(user);
        }

        public void DeleteExportSchema(string itemName, string schemaName)
        {
            var appDal = new AppConfigSql();

            appDal.DeleteExportSchema(itemName, schemaName);
        }

        public bool DeleteUserDashboard(int idDashboard)
        {
            var appDal = new AppConfigSql();

            // Dashboard members in this part of the class forward to AppConfigSql and return its
            // result unchanged.
            return appDal.DeleteUserDashboard(idDashboard);
        }

        public ActiveCardConfig GetActiveCardConfig(string itemName)
        {
            var appDal = new AppConfigSql();

            // Active card settings come from AppConfigSql, not from the ViewInfo section used by
            // GetCardConfig.
            return appDal.GetActiveCardConfig(itemName);
        }

        public List<DashboardPartConfig> GetAllDashboardParts()
        {
            var appDal = new AppConfigSql();

            return appDal.GetAllDashboardParts();
        }

        public List<ReportScheduleEntity> GetAllReportSchedules()
        {
            var appDal = new AppConfigSql();

            return appDal.GetAllReportSchedules();
        }

        public string GetCloudUserPassword(string user, string cloudUser)
        {
            var appDal = new AppConfigSql();

            return appDal.GetCloudUserPassword(user, cloudUser);
        }

        public List<FunctionalityEntity> GetDBSourceFunctionality(string dbSource)
        {
            var appDal = new AppConfigSql();

            return appDal.GetDBSourceFunctionality(dbSource);
        }

        public List<AreaInfo> GetDashboardArea()
        {
            var appDal = new AppConfigSql();

            return appDal.GetDashboardArea();
        }

        public List<DashboardConfig> GetDashboardConfig(string codArea)
        {
            var appDal = new AppConfigSql();

            return appDal.GetDashboardConfig(codArea);
        }

        public DashboardPartConfig GetDashboardPartConfig(string idPart)
        {
            var appDal = new AppConfigSql();

            return appDal.GetDashboardPartConfig(idPart);
        }

        public DataViewConfig GetDataViewConfig(string itemName)
        {
            var appDal = new AppConfigSql();

            // Data view settings are read by AppConfigSql rather than built from the XML like data
            // lists.
            return appDal.GetDataViewConfig(itemName);
        }

        public List<XmlDealerFunctionalitiesEntity> GetDealerFunctionalities()
        {
            var appDal = new AppConfigSql();

            return appDal.GetDealerFunctionalities();
        }

        public EngineSqlConfig GetEngineSqlConfig(string queryName)
        {
            var appDal = new AppConfigSql();

            // Engine SQL settings are looked up by query name in AppConfigSql.
            return appDal.GetEngineSqlConfig(queryName);
        }

        public string GetLocaleMessage(int idMessage)
        {
            var appDal = new AppConfigSql();

            return appDal.GetLocaleMessage(idMessage);
        }

        public List<MenuOptionInfo> GetMenuOptions()
        {
            var appDal = new AppConfigSql();

            return appDal.GetMenuOptions();
        }

        public DataTable GetModuleInfo()
        {
            var appDal = new AppConfigSql();

            // The module table is returned as AppConfigSql builds it.
            return appDal.GetModuleInfo();
        }

        public ReportConfig GetReportConfig(string itemName)
        {
            var appDal = new AppConfigSql();

            // Report settings and report schedules come from AppConfigSql.
            return appDal.GetReportConfig(itemName);
        }

        public List<ReportScheduleEntity> GetReportSchedules(string reportItemName)
        {
            var appDal = new AppConfigSql();

            return appDal.GetReportSchedules(reportItemName);
        }

        public List<NavigatorNewItemShortcut> GetShortcuts()
        {
            var appDal = new AppConfigSql();

            return appDal.GetShortcuts();
        }

        public List<DashboardConfig> GetUserDashboardConfig()
        {
            var appDal = new AppConfigSql();

            return appDal.GetUserDashboardConfig();
        }

        public List<UserFeed> GetUserFeed(string user)
        {
            var appDal = new AppConfigSql();

            return appDal.GetUserFeed(user);
        }

        public List<UserPostit> GetUserPostit(string user)
        {
            var appDal = new AppConfigSql();

            return appDal.GetUserPostit(user);
        }

        public List<UserReminder> GetUserReminder(string user, bool allReminder)
        {
            var appDal = new AppConfigSql();

            return appDal.GetUserReminder(user, allReminder);
        }

        public WidgetConfig GetWidgetConfig(string itemName)
        {
            var appDal = new AppConfigSql();

            // Widget settings and gallery come from AppConfigSql, while GetDefaultWidgets above
            // returns an empty list.
            return appDal.GetWidgetConfig(itemName);
        }

        public List<WidgetConfig> GetWidgetGallery(string itemName)
        {
            var appDal = new AppConfigSql();

            return appDal.GetWidgetGallery(itemName);
        }

        public XMLDALConfig GetXMLDALConfig(string itemName)
        {
            var appDal = new AppConfigSql();

            // XML DAL and import/export settings are read through AppConfigSql, not from this
            // class's XML document.
            return appDal.GetXMLDALConfig(itemName);
        }

        public XmlImportExportConfig GetXmlImportExportConfig(string itemName)
        {
            var appDal = new AppConfigSql();

            return appDal.GetXmlImportExportConfig(itemName);
        }

        public Boolean IsEmailServiceActive()
        {
            var appDal = new AppConfigSql();

            // Whether the email service is active is answered by AppConfigSql.
            return appDal.IsEmailServiceActive();
        }

        public List<ExportProperty> ReadExportSchema(string itemName, string schemaName)
        {
            var appDal = new AppConfigSql();

            // Export schema reads, saves and deletes all go through AppConfigSql.
            return appDal.ReadExportSchema(itemName, schemaName);
        }

        public List<string> ReadExportSchemaNames(string itemName)
        {
            var appDal = new AppConfigSql();

            return appDal.ReadExportSchemaNames(itemName);
        }

        public void RemoveFromMyMenu(MenuItemConfig menuItem)
        {
            var appDal = new AppConfigSql();

            appDal.RemoveFromMyMenu(menuItem);
        }

        public ResultEntity RenameDashboard(DashboardConfig config)
        {
            var appDal = new AppConfigSql();

            return appDal.RenameDashboard(config);
        }

        public ResultEntity SaveExportSchema(string itemName, string schemaName, List<ExportProperty> schema, bool checkSchemaName)
        {
            var appDal = new AppConfigSql();

            return appDal.SaveExportSchema(itemName, schemaName, schema, checkSchemaName);
        }

        public ResultEntity SaveUserDashboardConfig(DashboardConfig config)
        {
            var appDal = new AppConfigSql();

            // The user dashboard is saved by AppConfigSql and its ResultEntity returned unchanged.
            return appDal.SaveUserDashboardConfig(config);
        }

        public void SetUIUserSettings(UIUserSettings settings)
        {
            var appDal = new AppConfigSql();

            // UI user settings are saved through AppConfigSql, whereas GetUIUserSettings above
            // returns null.
            appDal.SetUIUserSettings(settings);
        }

        public void UpdateUserPostit(UserPostit userPostit)
        {
            var appDal = new AppConfigSql();

            appDal.UpdateUserPostit(userPostit);
        }

        public void UpdateUserReminder(UserReminder userReminder)
        {
            var appDal = new AppConfigSql();

            appDal.UpdateUserReminder(userReminder);
        }

        public void UpdateWatchDog(int timerDelayMilliSec)
        {
            var appDal = new AppConfigSql();

            // IsAgentActive reads the SCHWatchDog table directly, while updating the watchdog and
            // VerifyAgentIsAlive go through AppConfigSql.
            appDal.UpdateWatchDog(timerDelayMilliSec);
        }

        public void UserUpdateFeed(UserFeed userFeed)
        {
            var appDal = new AppConfigSql();

            appDal.UserUpdateFeed(userFeed);
        }

        public void VerifyAgentIsAlive()
        {
            var appDal = new AppConfigSql();

            // The agent check runs entirely in AppConfigSql and returns nothing to the caller.
            appDal.VerifyAgentIsAlive();
        }

    }
}
