/*
 * Builds configuration objects for application items (cards, card engines, data lists, code
 * browsers, EDI entities, autocomplete queries, XML import/export and widgets) by reading metadata
 * tables through connections opened with ConnectionString. Card methods also open a connection
 * from DataDBFactory.DBCreate() with no argument to read the column schema of the item's table and
 * slave tables. GetCardConfig merges the view info, slave rows, reports, templates, widgets,
 * hierarchy flag and navigation settings from helper calls into one object. Code browser
 * configurations are checked after filling and throw when the unique key is not key 1 or a key
 * type is neither integer nor string. EDI rows are loaded once into a shared cache entry that
 * later calls reuse.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pellarex.EstroAF.AppConfigDAL
{
    internal partial class AppConfigSql : IAppConfigDAL
    {
        #region Public methods

        #region Card

        /// <summary>
        /// Returns null when GetViewInfo yields no rows; otherwise every card-level field is read
        /// from the first ViewInfo row only, and slaves, reports, widgets and templates come from
        /// their own lookups for the same item name.
        /// </summary>
        public CardConfig GetCardConfig(string itemName)
        {
            var viewInfo = GetViewInfo(itemName);
            if (viewInfo.Rows.Count == 0)
            {
                // non sono riuscito a recuperare la scheda
                return null;
            }
            var viewSlaves = GetViewSlaves(itemName);
            var viewReports = GetViewReports(itemName);

            var mainDB = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            // The WHERE 0=1 condition matches no rows, so FillSchema fills only the column
            // metadata. The table name from the ViewInfo row is placed directly in the statement
            // text, so it must be a name the target database recognises.
            mainDB.FillSchema(table, String.Format("SELECT * FROM {0} WHERE 0=1", DataTableHelper.GetField<string>(viewInfo.Rows[0], "TblName")));
            // Templates are read once, before the object is built, so HasTemplate and the
            // Templates property set below come from the same list.
            List<TemplateEntity> templates = GetTemplates(itemName, TemplateType.Card);
            var cardConfig = new CardConfig()
            {
                ItemName = itemName,
                Description = DataTableHelper.GetField<string>(viewInfo.Rows[0], "Description"),
                TableName = DataTableHelper.GetField<string>(viewInfo.Rows[0], "TblName"),
                PrimaryKeyName = DataTableHelper.GetField<string>(viewInfo.Rows[0], "PrimaryKey"),
                IsCounter = DataTableHelper.GetField<bool>(viewInfo.Rows[0], "IsCounter"),
                Attribute = DataTableHelper.GetField<CardAttribute>(viewInfo.Rows[0], "Attribute"),
                SPAllowAction = DataTableHelper.GetField<string>(viewInfo.Rows[0], "SPAllowAction"),
                HasTemplate = templates != null && templates.Any(),
                MemoFieldName = DataTableHelper.GetField<string>(viewInfo.Rows[0], "MemoFieldName"),
                DMSConfig = GetDMSConfig(itemName),
                NotesEnabled = DataTableHelper.GetField<bool>(viewInfo.Rows[0], "NotesEnabled"),
                TimelineEnabled = DataTableHelper.GetField<bool>(viewInfo.Rows[0], "TimelineEnabled")
            };
            // Runs after the initializer because it needs the TableName just assigned.
            cardConfig.MirrorTableConfig = GetMirrorTableConfig(cardConfig.TableName);

            // SingleRow is set only when the menu item option equals 8; any other value leaves it
            // at its default.
            if (GetMenuItemOption(itemName) == 8)
            {
                cardConfig.SingleRow = true;
            }

            // One FieldColumnInfo per schema column, keyed by column name, with the .NET type and
            // MaxLength that FillSchema reported.
            foreach (DataColumn column in table.Columns)
            {
                var info = new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength);
                cardConfig.FieldColumns.Add(column.ColumnName, info);
            }

            // Each slave row produces a Slave keyed by its SlaveName, and its own table schema is
            // read the same way as the card's main table.
            foreach (DataRow slaveRow in viewSlaves.Rows)
            {
                string idSlave = DataTableHelper.GetField<string>(slaveRow, "SlaveName");
                string tableSlave = DataTableHelper.GetField<string>(slaveRow, "TableName");
                string foreignKeySlave = DataTableHelper.GetField<string>(slaveRow, "ForeignKey");
                string rowKeySlave = DataTableHelper.GetField<string>(slaveRow, "RowKey");
                bool oneToManySlave = DataTableHelper.GetField<bool>(slaveRow, "SlaveOneToMany");
                var slave = new Slave(idSlave, tableSlave, foreignKeySlave, rowKeySlave, oneToManySlave);

                // The slave is added to the card before its columns are filled; the loop below
                // works on that same object, so the columns end up on the registered slave.
                cardConfig.Slaves.Add(idSlave, slave);
                DataTable slaveTable = new DataTable();
                mainDB.FillSchema(slaveTable, String.Format("select * from {0} where 0=1", DataTableHelper.GetField<string>(slaveRow, "TableName")));
                foreach (DataColumn column in slaveTable.Columns)
                {
                    var info = new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength);
                    slave.FieldColumnInfo.Add(column.ColumnName, info);
                }
            }

            cardConfig.Templates = templates;

            cardConfig.Reports.AddRange(viewReports);
            // Passing null as the second argument asks only whether the item has any widget
            // available.
            cardConfig.HasAvailableWidgets = HasWidgetAvailable(itemName, null);
            var widgetList = GetWidgetContextual(itemName);
            cardConfig.Widgets.AddRange(widgetList);

            // The hierarchy check and navigation settings use the ConnectionString connection, not
            // the schema connection opened above.
            var db = DataDBFactory.DBCreate(ConnectionString);
            // ExecuteScalar returns null when no HierarchicalItems row matches, so HasValue is
            // true exactly when at least one row exists for the item.
            cardConfig.HasHierarchy = db.ExecuteScalar<int?>("SELECT 1 FROM [HierarchicalItems] WHERE [Item] = @Item", new DataParameter("Item", DataType.String, itemName)).HasValue;
            cardConfig.DocumentNavigationConfig = ReadDocumentNavigationConfig(db, itemName);
            return cardConfig;
        }

        /// <summary>
        /// Lighter counterpart of GetCardConfig for the engine side: it adds the SqlRead statements
        /// and the slave RowNumber field, but reads no reports, templates, widgets or hierarchy
        /// data; null is returned when the item has no ViewInfo row.
        /// </summary>
        public CardEngineConfig GetCardEngineConfig(string itemName)
        {
            var viewInfo = GetViewInfo(itemName);
            if (viewInfo.Rows.Count == 0)
            {
                // non sono riuscito a recuperare la scheda
                return null;
            }
            var viewSlaves = GetViewSlaves(itemName);

            var cardEngineConfig = new CardEngineConfig()
            {
                ItemName = itemName,
                SPAllowAction = DataTableHelper.GetField<string>(viewInfo.Rows[0], "SPAllowAction"),
                TableName = DataTableHelper.GetField<string>(viewInfo.Rows[0], "TblName"),
                PrimaryKeyName = DataTableHelper.GetField<string>(viewInfo.Rows[0], "PrimaryKey"),
                IsCounter = DataTableHelper.GetField<bool>(viewInfo.Rows[0], "IsCounter"),
                SqlRead = DataTableHelper.GetField<string>(viewInfo.Rows[0], "SqlRead"),
                TimelineEnabled = DataTableHelper.GetField<bool>(viewInfo.Rows[0], "TimelineEnabled")
            };

            var mainDB = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            // Uses the TableName already copied into the config, so the schema read here matches
            // the table the engine will work on.
            mainDB.FillSchema(table, String.Format("SELECT * FROM {0} WHERE 0=1", cardEngineConfig.TableName));
            foreach (DataColumn column in table.Columns)
            {
                var info = new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength);
                cardEngineConfig.Add(column.ColumnName, info);
            }

            if (viewSlaves.Rows.Count > 0)
            {
                foreach (DataRow slaveRow in viewSlaves.Rows)
                {
                    // Each slave row becomes a CardEngineSlaveConfig with its own SqlRead
                    // statement and is registered through the config's Add overload for slaves.
                    var slave = new CardEngineSlaveConfig()
                    {
                        SlaveName = DataTableHelper.GetField<string>(slaveRow, "SlaveName"),
                        TableName = DataTableHelper.GetField<string>(slaveRow, "TableName"),
                        ForeignKey = DataTableHelper.GetField<string>(slaveRow, "ForeignKey"),
                        RowKey = DataTableHelper.GetField<string>(slaveRow, "RowKey"),
                        RowNumber = DataTableHelper.GetField<string>(slaveRow, "RowNumber"),
                        OneToMany = DataTableHelper.GetField<bool>(slaveRow, "SlaveOneToMany"),
                        SqlRead = DataTableHelper.GetField<string>(slaveRow, "SqlRead")
                    };
                    cardEngineConfig.Add(slave);
                }
            }

            // Mirror table settings are looked up by table name, not by item name.
            cardEngineConfig.MirrorTableEngineConfig = GetMirrorTableEngineConfig(cardEngineConfig.TableName);
            return cardEngineConfig;
        }

        #endregion

        #region DataList

        /// <summary>
        /// With fromCode the query uses a left join and no NotVisible filter, so lists whose view
        /// has no menu item, or whose menu item is hidden, are still returned, with a null
        /// ItemType; otherwise only rows with a visible menu item count. Null is returned when no
        /// row matches.
        /// </summary>
        public DataListConfig GetDataListConfig(string itemName, bool fromCode = false)
        {
            var db = DataDBFactory.DBCreate(ConnectionString);
            DataTable table = new DataTable();
            var parameters = new DataParameter("@Item", DataType.String, itemName);
            if (fromCode)
            {
                db.ExecuteRead(table, "select m.ItemType, d.* from DataListInfo d left join MenuItems m on d.ViewName = m.Item where d.ItemName = @Item", parameters);
            }
            else
            {
                db.ExecuteRead(table, "select m.ItemType, d.* from DataListInfo d inner join MenuItems m on d.ViewName = m.Item where d.ItemName = @Item and NotVisible = 0", parameters);
            }

            if (table.Rows.Count > 0)
            {
                return FillDataListConfig(itemName, table.Rows);
            }

            return null;
        }


        /// <summary>
        /// Each DataListInfo row becomes one DataListView, while the item-level values (ItemType
        /// and the by-me flag) are read from the first row only, so with several views the first
        /// row decides them.
        /// </summary>
        private DataListConfig FillDataListConfig(string itemName, DataRowCollection rows)
        {
            DataListConfig dataList = new DataListConfig();

            // HasDetail is derived rather than stored: it is true whenever SqlDetail is neither
            // null nor empty.
            var views = rows.OfType<DataRow>().Select(a => new DataListView()
            {
                ListName = DataTableHelper.GetField<string>(a, "ListName"),
                Description = DataTableHelper.GetField<string>(a, "Description"),
                Header = DataTableHelper.GetField<string>(a, "Header"),
                ViewName = DataTableHelper.GetField<string>(a, "ViewName"),
                PrimaryKeyColumn = DataTableHelper.GetField<string>(a, "PrimaryKeyColumn"),
                SqlDetail = DataTableHelper.GetField<string>(a, "SqlDetail"),
                TableName = DataTableHelper.GetField<string>(a, "TableName"),
                HasDetail = !String.IsNullOrEmpty(DataTableHelper.GetField<string>(a, "SqlDetail")),
                ColumnDefinitions = DataTableHelper.GetField<string>(a, "ColumnDefinitions"),
                FormatConditions = DataTableHelper.GetField<string>(a, "FormatConditions"),
                Sql = DataTableHelper.GetField<string>(a, "Sql"),
                OnlineDayColumn = DataTableHelper.GetField<string>(a, "OnlineDayColumn")
            }).ToList();

            ((List<DataListView>)dataList.Views).AddRange(views);
            dataList.ItemName = itemName;
            dataList.ItemType = DataTableHelper.GetField<ItemType>(rows[0], "ItemType");

            var db = DataDBFactory.DBCreate(ConnectionString);
            // Navigation and Excel settings are looked up by item name on a new ConnectionString
            // connection.
            dataList.DocumentNavigationConfig = this.ReadDocumentNavigationConfig(db, itemName);
            dataList.ExcelImportExport = this.ReadExcelImportExport(db, itemName);
            // The stored flag is inverted: AvoidByMeList = true gives CreateByMeList = false.
            dataList.CreateByMeList = !DataTableHelper.GetField<bool>(rows[0], "AvoidByMeList");
            return dataList;
        }

        /// <summary>
        /// Returns false for an empty item name without querying, and also when no ViewInfo row
        /// exists or its ExcelImportExport column is null.
        /// </summary>
        private bool ReadExcelImportExport(DataDB db, string itemName)
        {
            if (string.IsNullOrEmpty(itemName))
            {
                return false;
            }

            var result = db.ExecuteScalar<bool?>("SELECT [ExcelImportExport] FROM [ViewInfo] WHERE [Item] = @Item", new DataParameter("Item", DataType.String, itemName));
            return result != null && result.Value;
        }

        #endregion

        #region Template

        // Torna vero se l'item passato ha un template
        public bool HasTemplate(string itemName, ItemType itemType)
        {
            // Only Card, Modal and Report items map to a template type; every other item type
            // returns false without touching the database.
            TemplateType templateType = TemplateType.None;
            switch (itemType)
            {
                case ItemType.Card: { templateType = TemplateType.Card; } break;
                case ItemType.Modal: { templateType = TemplateType.Modal; } break;
                case ItemType.Report: { templateType = TemplateType.Report; } break;
                default: { return false; }
            }

            var templates = GetTemplates(itemName, templateType);
            return templates != null && templates.Any();
        }

        #endregion

        #region Code

        /// <summary>
        /// Lists the views that have a row flagged IsDataField = 1, with their descriptions.
        /// </summary>
        public List<AvailableCodeView> GetAvailableCodeView()
        {
            var db = DataDBFactory.DBCreate(ConnectionString);

            return db.ExecuteRead<List<AvailableCodeView>>("select ViewName, description from ViewFieldBrowser where IsDataField = 1");
        }

        /// <summary>
        /// Rows are ordered by KeyNumber, so the first row, which FillCodeConfig uses for the
        /// header fields, is the one with the lowest key number. Throws on a null name, returns
        /// null when the view has no rows, and throws when the unique key is not key 1.
        /// </summary>
        public CodeConfig GetCodeConfig(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException();
            }

            var db = DataDBFactory.DBCreate(ConnectionString);
            DataTable viewInfo = new DataTable();
            var parameters = new DataParameter("@viewName", DataType.String, name);
            db.ExecuteRead(viewInfo, "SELECT ViewFieldBrowser.*, FieldBrowser.QuickInsertQualifiedAssemblyName FROM ViewFieldBrowser LEFT JOIN FieldBrowser ON ViewFieldBrowser.ViewName = FieldBrowser.ViewName WHERE ViewFieldBrowser.ViewName = @viewName order by ViewFieldBrowser.KeyNumber", parameters);
            if (viewInfo.Rows.Count > 0)
            {
                CodeConfig cardConfig = new CodeConfig();
                this.FillCodeConfig(cardConfig, viewInfo.Rows.OfType<DataRow>());
                // For example a view whose unique key is configured as key 2 is rejected here with
                // an exception naming the view.
                if (cardConfig.UniqueKey.KeyNumber != 1)
                {
                    throw new Exception(new TextItem("La chiave univoca deve essere la chiave 1, modificare la configurazione della vista {0}", -1, new string[] { name }).Text);
                }
                return cardConfig;
            }

            return null;
        }

        /// <summary>
        /// Header fields come from the first row, and every row, including the first, becomes one
        /// SearchKeyInfo; the caller decides that order. The type check runs after SearchKeys is
        /// assigned, so on an exception the passed config is already partly filled.
        /// </summary>
        private void FillCodeConfig(CodeConfig config, IEnumerable<DataRow> rows)
        {
            var headerRow = rows.First();

            config.LinkedCard = DataTableHelper.GetField<string>(headerRow, "LinkedCard");
            config.LinkedCardField = DataTableHelper.GetField<string>(headerRow, "LinkCardField");
            config.ViewName = DataTableHelper.GetField<string>(headerRow, "ViewName");
            config.Description = DataTableHelper.GetField<string>(headerRow, "Description");
            config.CodeType = DataTableHelper.GetField<short>(headerRow, "Type");

            config.IsConfigDB = DataTableHelper.GetField<bool>(headerRow, "IsConfigDB");
            config.QuickInsertQualifiedAssemblyName = DataTableHelper.GetField<string>(headerRow, "QuickInsertQualifiedAssemblyName");

            var searchKeyList = new List<SearchKeyInfo>();
            foreach (DataRow row in rows)
            {
                var searchKeyInfo = new SearchKeyInfo()
                {
                    KeyNumber = DataTableHelper.GetField<short>(row, "KeyNumber"),
                    TypeName = DataTableHelper.GetField<string>(row, "SearchFieldDataType"),
                    DataType = DBHelper.GetDbColumnType(DataTableHelper.GetField<string>(row, "SearchFieldDataType")),
                    SearchField = DataTableHelper.GetField<string>(row, "SearchField"),
                    SearchTable = DataTableHelper.GetField<string>(row, "SearchTableName"),
                    IsUniqueKey = DataTableHelper.GetField<bool>(row, "IsDataField"),
                    IsEditKey = DataTableHelper.GetField<bool>(row, "IsEditField"),
                    IsLabelKey = DataTableHelper.GetField<bool>(row, "IsLabelField"),
                    KeyDescription = DataTableHelper.GetField<string>(row, "KeyDescription"),
                    ItemName = DataTableHelper.GetField<string>(row, "ItemName"),
                    ListName = DataTableHelper.GetField<string>(row, "ListName"),
                    ListDescription = DataTableHelper.GetField<string>(row, "Description"),
                    ColumnDefinitions = DataTableHelper.GetField<string>(row, "ColumnDefinitions"),
                    Sql = DataTableHelper.GetField<string>(row, "Sql")
                };
                searchKeyList.Add(searchKeyInfo);
            }
            config.SearchKeys = searchKeyList;


            // Any key whose mapped type is neither Int nor String rejects the whole view; for
            // example, a key 3 whose mapped type is neither of those makes the message name key 3
            // of that view.
            var invalidKey = config.SearchKeys.FirstOrDefault(a => a.DataType != DataType.Int && a.DataType != DataType.String);
            if (invalidKey != null)
            {
                throw new Exception(new TextItem("Le chiavi degli Browser devono essere intere o stringhe. Modificare la configurazione della vista {0} per la chiave {1}", -1, new string[] { config.ViewName, invalidKey.KeyNumber.ToString() }).Text);
            }
        }

        /// <summary>
        /// Fills the list description, SQL and column definitions of the given key from the
        /// DataListInfo row matching both its ListName and ItemName; when no row matches, the key
        /// is left unchanged.
        /// </summary>
        public void FillSearchKey(SearchKeyInfo key)
        {
            var db = DataDBFactory.DBCreate(ConnectionString);
            var viewInfo = new DataTable();
            var p = new DataParameters();
            p.Add(new DataParameter("@listName", DataType.String, key.ListName));
            p.Add(new DataParameter("@itemName", DataType.String, key.ItemName));

            db.ExecuteRead(viewInfo, "select * from datalistinfo where ListName = @listName and itemname = @itemname", p);
            if (viewInfo.Rows.Count > 0)
            {
                key.ListDescription = DataTableHelper.GetField<string>(viewInfo.Rows[0], "Description");
                key.Sql = DataTableHelper.GetField<string>(viewInfo.Rows[0], "Sql");
                key.ColumnDefinitions = DataTableHelper.GetField<string>(viewInfo.Rows[0], "ColumnDefinitions");
            }
        }

        /// <summary>
        /// Reads every browser row at once and groups them by ViewName. There is no ORDER BY, so
        /// the header row of each group is whichever row the database returns first. A single
        /// invalid view throws and fails the whole call, and an empty table gives null, not an
        /// empty list.
        /// </summary>
        public List<CodeConfig> GetAllCodeConfig()
        {
            var db = DataDBFactory.DBCreate(ConnectionString);
            DataTable viewInfo = new DataTable();
            db.ExecuteRead(viewInfo, "SELECT ViewFieldBrowser.*, FieldBrowser.QuickInsertQualifiedAssemblyName FROM ViewFieldBrowser LEFT JOIN FieldBrowser ON ViewFieldBrowser.ViewName = FieldBrowser.ViewName");
            if (viewInfo.Rows.Count > 0)
            {
                List<CodeConfig> result = new List<CodeConfig>();
                foreach (var viewGroup in viewInfo.Rows.OfType<DataRow>().GroupBy(a => DataTableHelper.GetField<string>(a, "ViewName")))
                {
                    CodeConfig cardConfig = new CodeConfig();
                    this.FillCodeConfig(cardConfig, viewGroup.ToList());
                    if (cardConfig.UniqueKey.KeyNumber != 1)
                    {
                        throw new Exception(new TextItem("La chiave univoca deve essere la chiave 1, modificare la configurazione della vista {0}", -1, new string[] { cardConfig.ViewName }).Text);
                    }
                    result.Add(cardConfig);
                }
                return result;
            }

            return null;
        }

        #endregion

        #region EDI
        /// <summary>
        /// Throws for a null or empty name. Names are matched case-insensitively, and the caller
        /// receives a new EDIConfig filled by EntityMapper.Copy, not the cached instance itself.
        /// </summary>
        public EDIConfig GetEDIConfig(string entityName)
        {
            if (string.IsNullOrEmpty(entityName))
            {
                throw new Exception("Nome Entity nullo o non valido");
            }

            var db = DataDBFactory.DBCreate(ConnectionString);
            List<EDIConfig> ediConfig = null;

            // The first call loads every EntityDataInfo row and stores the list under one cache
            // key for this type; later calls skip the query.
            if (!CacheManager.ContainsKey(typeof(AppConfigSql), "ALLEDICONFIG"))
            {
                ediConfig = db.ExecuteRead<List<EDIConfig>>("select * from EntityDataInfo");

                CacheManager.Add(typeof(AppConfigSql), "ALLEDICONFIG", ediConfig);
            }

            // The list is still null here only when it was not loaded in this call, so the cached
            // list is fetched instead.
            if (ediConfig == null)
            {
                ediConfig = CacheManager.Get<List<EDIConfig>>(typeof(AppConfigSql), "ALLEDICONFIG");
            }

            // Both sides are lowered before comparison, so "Order" and "ORDER" find the same
            // entity.
            var searchItem = ediConfig.FirstOrDefault(a => a.EntityName.ToLower() == entityName.ToLower());

            if (searchItem != null)
            {
                var result = new EDIConfig();
                EntityMapper.Copy(searchItem, result);

                return result;
            }

            return null;
        }
        #endregion

        #region Autocomplete

        /// <summary>
        /// Three reserved query names return fixed SQL Server catalog queries without opening a
        /// connection; the match is exact and case-sensitive. Any other name is read from the
        /// AutoCompleteSql table.
        /// </summary>
        public AutoCompleteConfig GetAutoCompleteConfig(string queryName)
        {
            if (queryName == "ScriptTables")
            {
                // Lists user tables, skipping those whose name starts with an underscore, ordered
                // by name.
                return new AutoCompleteConfig()
                {
                    Sql = "select [name] from [sys].[tables] where [type] = 'U' and substring([name], 1, 1) != '_' order by [name]",
                    SearchField = "name"
                };
            }
            if (queryName == "ScriptPrimaryKeys")
            {
                // Returns the primary key columns of the table passed as @TblName, each with its
                // SQL type name as extra text.
                return new AutoCompleteConfig()
                {
                    Sql = "select col_name(idc.[object_id], idc.[column_id]) as [colName], t.[name] as [sqlTypeName]\r\nfrom \r\n    sys.indexes idx \r\n        inner join sys.index_columns idc on idx.[object_id] = idc.[object_id] and idx.[index_id] = idc.[index_id] \r\n        inner join sys.columns idt on idc.column_id = idt.column_id and idc.[object_id] = idt.[object_id]\r\n        inner join sys.types t on idt.system_type_id = t.system_type_id\r\nwhere idx.[is_primary_key] = 1 AND object_name(idc.[object_id]) = @TblName",
                    SearchField = "colName",
                    AdditionTextField = "sqlTypeName"
                };
            }
            if (queryName == "ScriptTableFields")
            {
                // Returns the column names of the table passed as @TableName.
                return new AutoCompleteConfig()
                {
                    Sql = "select [name], object_name([object_id]) from [sys].[columns] where object_name([object_id]) = @TableName",
                    SearchField = "name"
                };
            }

            var db = DataDBFactory.DBCreate(ConnectionString);
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@query", DataType.String, queryName));

            return db.ExecuteRead<AutoCompleteConfig>("select * from AutoCompleteSql where QueryName = @query", parameters);
        }
        #endregion

        #region Xml Import Export
        /// <summary>
        /// Reads the XmlImportExportInfo settings for the item; the shape of the result on no match
        /// depends on ExecuteRead.
        /// </summary>
        public XmlImportExportConfig GetXmlImportExportConfig(string itemName)
        {
            var db = DataDBFactory.DBCreate(ConnectionString);
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@itemName", DataType.String, itemName));


            return db.ExecuteRead<XmlImportExportConfig>("select * from XmlImportExportInfo where item = @itemName", parameters);
        }

        #endregion Xml Import Export

        #region Widget

        /// <summary>
        /// Searches the full widget list, not filtered by menu item, and returns the first widget
        /// whose name matches case-insensitively, or null.
        /// </summary>
        private WidgetConfig FilterWidgetConfig(string widgetItem)
        {
            var list = GetWidgetItemList();
            return list.FirstOrDefault(a => a.Name.ToLower() == widgetItem.ToLower());
        }

        /// <summary>
        /// Widgets come from the catalog joined to menu items of type 23 and to modules enabled for
        /// the current tenant. They are then narrowed by FilterWidgetConfigList and by their
        /// WidgetMenuItems links, optionally only those for menuItem.
        /// </summary>
        private List<WidgetConfig> GetWidgetItemList(string menuItem = null)
        {
            var db = DataDBFactory.DBCreate(ConnectionString);

            var p = new DataParameters();
            p.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            p.Add(new DataParameter("@DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
            p.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            // The DBSource conditions are skipped when the current DBSource is null or '---',
            // because isnull turns null into '---' and the comparison then holds.
            var sql = @"	
  SELECT 
--distinct 
    WidgetCatalog.Item, WidgetCatalog.WidgetType, MenuItems.[Description], WidgetCatalog.FullDescription, MenuItems.UIQualifiedName, MenuItems.EngineQualifiedName, MenuItems.EntityQualifiedName, MenuItems.CodArea, @IDTenant
  FROM 
    WidgetCatalog
        INNER JOIN MenuItems ON WidgetCatalog.Item = MenuItems.Item and MenuItems.ItemType = 23 -- 23 Widget
--		INNER JOIN
--			  (
--				SELECT DISTINCT ga.CodArea, UserName 
--				FROM GroupsArea ga inner join UserGroups ON ga.CodGroup = UserGroups.CodGroup AND UserGroups.IDTenant = @IDTenant
--				WHERE (@UserName Is null OR UserGroups.UserName = @UserName) AND ga.IDTenant = @IDTenant
--			  ) AS MenuUserSercurity ON MenuItems.CodArea = MenuUserSercurity.CodArea
        INNER JOIN MenuItemModule On WidgetCatalog.item = MenuItemModule.Item 
        LEFT JOIN DBSourcesFunctionality On MenuItemModule.CodModule = DBSourcesFunctionality.CodModule and DBSourcesFunctionality.[Enabled] = 1 and DBSourcesFunctionality.IDTenant = @IDTenant
        INNER JOIN MenuModuleInfo On MenuItemModule.CodModule = MenuModuleInfo.CodModule and MenuModuleInfo.[Enabled] = 1 AND MenuModuleInfo.IDTenant = @IDTenant
        LEFT JOIN MenuItemModule mw On WidgetCatalog.item = mw.Item 
        LEFT JOIN DBSourcesFunctionality dfw On mw.CodModule = dfw.CodModule and dfw.[Enabled] = 1 and dfw.IDTenant = @IDTenant
    WHERE (DBSourcesFunctionality.DBSource = @DBSource Or isnull(@DBSource, '---') = '---')
      AND (dfw.DBSource = @DBSource Or isnull(@DBSource, '---') = '---')
      AND DBSourcesFunctionality.IDTenant = @IDTenant	
";
            var widgetItemList = db.ExecuteRead<List<WidgetConfig>>(sql, p);

            // The catalog rows pass through FilterWidgetConfigList before any menu-item linking.
            widgetItemList = this.FilterWidgetConfigList(db, widgetItemList);


            // All widget-to-menu links are read, then narrowed case-insensitively to the requested
            // menu item when one is given.
            var widgetMenuItemsList = db.ExecuteRead<List<WidgetMenuItemsEntity>>("SELECT * FROM [WidgetMenuItems]");

            if (!string.IsNullOrEmpty(menuItem))
            {
                widgetMenuItemsList = widgetMenuItemsList.Where(a => a.MenuItemName.ToLower() == menuItem.ToLower()).ToList();
            }


            // Widgets with WidgetType.None are kept whether or not they are linked to a menu item.
            var widgetItemListDistinct = widgetItemList.Where(a => a.WidgetType == WidgetType.None);

            // The join keeps each linked widget once per matching link, returning the same
            // instance each time, and Distinct drops the repeats; for example, a widget linked to
            // two menu items with no filter appears once. Union then adds the None-type widgets,
            // and the result is sorted by Description.
            return widgetItemList.Join(widgetMenuItemsList, a => a.Name.ToLower(), b => b.Item.ToLower(), (c, d) => { return c; }).Distinct().Union(widgetItemListDistinct).OrderBy(a => a.Description).ToList();
        }

        #endregion Widget

        #endregion
    }
}
