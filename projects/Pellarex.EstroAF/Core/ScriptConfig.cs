/*
 * Builds and extends runtime configuration objects for cards, card engines, reports, data lists,
 * code-lookup views, modals and menu items from script definitions read through
 * ScriptExtensionDAL. One shared instance, created on first use, is reached through Current, and
 * the class holds no other state. Most public members act or return a result only when
 * UserContextCore.Current reports module 98 active; GetModalConfig, GetAllMenuItemTimeout,
 * GetAvailableModalItem and AddExtension for a menu list skip that check. Field definitions and
 * slave tables are merged by adding only names not yet present. Code-lookup views are rebuilt by
 * ConvertoToCodeConfig, either merged onto a standard view or created new, and may query the
 * database to infer key types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.Engines;
using System.Data;
using Pellarex.EstroAF;


namespace Pellarex.EstroAF.Core
{

    public class ScriptConfig
    {
        /// <summary>
        /// Backing field for Current; it stays null until Current is first read and then keeps that
        /// one instance for the lifetime of the type.
        /// </summary>
        private static ScriptConfig mCurrent;
        /// <summary>
        /// Private, so Current is the only way to get an instance.
        /// </summary>
        private ScriptConfig()
        {
        }
        public static ScriptConfig Current
        {
            // Creates the instance on the first read and returns that same instance on later
            // reads.
            get
            {
                if (mCurrent == null)
                    mCurrent = new ScriptConfig();
                return mCurrent;
            }
        }
        /// <summary>
        /// Merges script-defined extension properties and one-to-many slave tables into an engine
        /// config for the same item name. Master-level properties (empty SlaveName) go into
        /// config.Extension.Definitions, and properties tagged with a slave name go into the
        /// matching slave's definitions. In each case a property whose name already exists,
        /// compared ignoring case, is left as it is. The 1:N slave step below runs even when no
        /// extension properties were read.
        /// </summary>
        public void AddExtension(CardEngineConfig config)
        {
            if (UserContextCore.Current.IsModuleActive(98))
            {
                var extensions = ScriptExtensionDAL.ReadEntityExtension(config.ItemName);
                if (extensions != null)
                {
                    foreach (var extension in extensions.Where(a => string.IsNullOrEmpty(a.SlaveName)))
                    {
                        var col = config.Extension.Definitions.FirstOrDefault(a => a.Name.ToLower() == extension.Property.ToLower());
                        if (col == null)
                            config.Extension.Definitions.Add(new FieldColumnInfo(extension.Property, System.Type.GetType(DBHelper.GetTypeFromDataType(extension.DataType)), extension.MaxLength));
                    }
                    foreach (var slaveItem in config.SlavesConfig)
                    {
                        // A slave receives only properties whose SlaveName equals its SlavesConfig
                        // key exactly, so this match is case-sensitive, unlike the property-name
                        // check.
                        foreach (var slaveExtension in extensions.Where(a => a.SlaveName == slaveItem.Key))
                        {
                            var col = slaveItem.Value.Extension.Definitions.FirstOrDefault(a => a.Name.ToLower() == slaveExtension.Property.ToLower());
                            if (col == null)
                                slaveItem.Value.Extension.Definitions.Add(new FieldColumnInfo(slaveExtension.Property, System.Type.GetType(DBHelper.GetTypeFromDataType(slaveExtension.DataType)), slaveExtension.MaxLength));
                        }
                    }
                }
                // Each 1:N slave table not already a key in SlavesConfig is added as an automatic
                // one-to-many slave joined on the master's primary key name; a table that is
                // already configured keeps its existing settings.
                var slaveExt = ScriptExtensionDAL.ReadSlave1NExtension(config.ItemName);
                if (slaveExt != null)
                {
                    foreach (var slave in slaveExt)
                    {
                        if (!config.SlavesConfig.ContainsKey(slave.TableName))
                        {
                            // The table name is used as dictionary key, TableName and SlaveName
                            // alike, while RowKey and RowNumber come from the script record.
                            config.SlavesConfig.Add(slave.TableName, new CardEngineSlaveConfig { 
                                IsAuto = true, 
                                TableName = slave.TableName, 
                                ForeignKey = config.PrimaryKeyName, 
                                RowKey = slave.RowKey, 
                                RowNumber = slave.RowNumber, 
                                OneToMany = true ,
                                SlaveName = slave.TableName});
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds script 1:N slave tables to a card config and does nothing for a null config. Unlike
        /// the engine overload it adds no extension properties, and for each new slave it reads the
        /// table's column list from the database to fill its FieldColumnInfo.
        /// </summary>
        public void AddExtension(CardConfig config)
        {
            if (UserContextCore.Current.IsModuleActive(98) && config!= null)
            {
                // The database handle is created before the script read, even when no slave ends
                // up being added.
                var DataAppInfo = DataDBFactory.DBCreate();

                var slaveExt = ScriptExtensionDAL.ReadSlave1NExtension(config.ItemName);
                if (slaveExt != null)
                {
                    foreach (var slave in slaveExt)
                    {
                        // Tables already in config.Slaves are skipped, so existing slave settings
                        // take precedence over script ones.
                        if (!config.Slaves.ContainsKey(slave.TableName))
                        {
                            var Columns = DataAppInfo.GetFieldColumnInfo(slave.TableName);
                            var slaveFieldColumnInfo = new Dictionary<string, FieldColumnInfo>();
                            // Columns are keyed by their Name, and Dictionary.Add throws if two
                            // columns share a name.
                            Columns.ForEach(new System.Action<FieldColumnInfo>((FieldColumnInfo a) => slaveFieldColumnInfo.Add(a.Name, a)));
                            config.Slaves.Add(slave.TableName, new Slave { 
                                FieldColumnInfo = slaveFieldColumnInfo, 
                                OneToMany = true, 
                                ForeignKey = config.PrimaryKeyName, 
                                SlaveName = slave.TableName, 
                                RowKey = slave.RowKey, 
                                TableName = slave.TableName });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the script view by name ignoring case, so "CUSTOMERS" matches a script view
        /// "Customers", and builds it as a new view with no standard config to merge. Returns null
        /// when the module is off or no view matches.
        /// </summary>
        public CodeConfig GetCodeConfig(string viewName)
        {
            if (UserContextCore.Current.IsModuleActive(98))
            {
                var scriptViewName = ScriptExtensionDAL.ReadViewNameEntityList().FirstOrDefault(a => a.ViewName.ToLower() == viewName.ToLower());
                if (scriptViewName != null)
                    return ConvertoToCodeConfig(scriptViewName);
            }
            return null;
        }

        /// <summary>
        /// Runs the list merge on a one-item list so a single standard config follows the same
        /// replacement or addition rules. It then copies the result back onto the caller's object
        /// through EntityMapper.Copy, so the caller's own object, not a new one, carries the
        /// outcome.
        /// </summary>
        public void AddExtension(CodeConfig codeConfig)
        {
            if (UserContextCore.Current.IsModuleActive(98))
            {
                var actl = new List<CodeConfig> { codeConfig };
                AddExtension(actl);
                // The list still holds an entry with this view name, either the original or the
                // script replacement that reuses its exact name, so First finds one; other script
                // views appended to the list are discarded.
                var tmp = actl.First(a => a.ViewName.ToLower() == codeConfig.ViewName.ToLower());
                EntityMapper.Copy(tmp, codeConfig);
                codeConfig.SearchKeys = tmp.SearchKeys;
                // IsOverride is set here even when no script view matched and the original entry
                // was copied onto itself.
                codeConfig.IsOverride = true;
            }
        }

        /// <summary>
        /// Applies every script view to the given list. A view whose name matches a standard entry
        /// exactly (case-sensitive) replaces it with a merged custom config flagged IsOverride, and
        /// any other script view is appended as a new config. Replaced entries end up at the end of
        /// the list.
        /// </summary>
        public void AddExtension(List<CodeConfig> allCodeConfig)
        {
            if (UserContextCore.Current.IsModuleActive(98))
            {
                foreach (var viewNameEntity in ScriptExtensionDAL.ReadViewNameEntityList())
                {

                    var standardItem = allCodeConfig.FirstOrDefault(a => a.ViewName == viewNameEntity.ViewName);
                    if (standardItem != null)
                    {
                        //
                        // Se è scritto nella tabella ViewName
                        //  -sostituisco lo standard con quello custom
                        //
                        allCodeConfig.Remove(standardItem);
                        // The standard entry is passed in so its first search key, catalog flag,
                        // linked card and quick-insert type are kept.
                        var customItem = ConvertoToCodeConfig(viewNameEntity, standardItem);
                        customItem.IsOverride = true;
                        allCodeConfig.Add(customItem);
                    }
                    else
                    {
                        //
                        // Lo aggiungo ex novo
                        //
                        var newItem = ConvertoToCodeConfig(viewNameEntity);
                        // A new view is built with IsFromScript true and only the script keys
                        // marked Include.
                        allCodeConfig.Add(newItem);
                    }
                }
            }
        }

        /// <summary>
        /// Resuisce i modal configurati
        /// </summary>
        public ModalConfig GetModalConfig(string itemName)
        {
            // No module check is made here; the modal item is matched by name ignoring case, and
            // null is returned when none matches.
            var modalItem = ScriptExtensionDAL.ReadModalItems().FirstOrDefault(a => a.ItemName.ToLower() == itemName.ToLower());

            if (modalItem != null)
            {
                // The result is an AutoModalConfig with the script's width and height and an empty
                // template list, so HasTemplate stays false.
                ModalConfig result = new AutoModalConfig
                {
                    ItemName = modalItem.ItemName,
                    Width = modalItem.Width,
                    Height = modalItem.Height,
                    HasTemplate = false,
                    Templates = new List<TemplateEntity>()
                };
                // A null extension read is treated as an empty list, and only master-level
                // properties (empty SlaveName) become definitions, replacing any definitions the
                // new config started with.
                var extensions = ScriptExtensionDAL.ReadEntityExtension(itemName) ?? new List<ScriptEntityExtension>();
                result.Extension.Definitions = new List<FieldColumnInfo>();
                result.Extension.Definitions.AddRange(extensions.Where(a => string.IsNullOrEmpty(a.SlaveName)).Select(a => new FieldColumnInfo(a.Property, System.Type.GetType(DBHelper.GetTypeFromDataType(a.DataType)), a.MaxLength)));
                // When no property qualifies, a single string column "_NoProp" with length 0 is
                // added, so the returned definitions list is never empty.
                if (result.Extension.Definitions.Count == 0)
                    result.Extension.Definitions.Add(new FieldColumnInfo("_NoProp", typeof(string), 0));
                return result;
            }
            return null;
        }

        /// <summary>
        /// Restituisce tutti i timeout sulle voci di menu
        /// </summary>
        public List<MenuItemTimeout> GetAllMenuItemTimeout()
        {
            // Builds one timeout entry per modal item record, pairing its item name with its
            // command timeout; no module check is made.
            return ScriptExtensionDAL.ReadModalItems().Select(a => new MenuItemTimeout { Item = a.ItemName, CommandTimeout = a.CommandTimeout }).ToList();
        }

        /// <summary>
        /// Restituisce i modal script disponibili
        /// </summary>
        public List<MenuItemConfig> GetAvailableModalItem()
        {
            // Each modal item record is converted through ToMenuItemConfig; no module check is
            // made.
            return ScriptExtensionDAL.ReadModalItems().Select(a => ToMenuItemConfig(a)).ToList();
        }

        #region Converter
        /// <summary>
        /// Maps a script menu record to a menu item config marked as new (EntityState.Added), from
        /// script, visible and at tree level 0, with a missing parent placed under "Root". Card and
        /// Report items get a fixed window type, default engine and entity type names only where
        /// the record left them empty, IsAuto, and WIDTH and HEIGHT stored as strings in
        /// Properties. Modal items get a default window type and IsAuto, and any other item type
        /// gets none of these.
        /// </summary>
        private MenuItemConfig ToMenuItemConfig(MenuItemEntity item)
        {
            var result = new MenuItemConfig
            {
                Name = item.ItemName,
                EngineQualifiedName = item.EngineQualifiedName,
                EntityQualifiedName = item.EntityQualifiedName,
            };
            result.Parent = item.Parent ?? "Root";
            result.CommandTimeout = item.CommandTimeout;
            result.Description = item.Description;
            result.IsFromScript = true;
            result.TreeLevel = 0;
            result.Type = item.ItemType;
            result.Visible = true;
            result.Area = item.Area;
            result.State = EntityState.Added;
            switch (item.ItemType)
            {
                case ItemType.Card:
                    result.UIQualifiedName = "Pellarex.EstroAF.WPF.WindowScriptCard, WpfEstro";
                    if (string.IsNullOrEmpty(result.EngineQualifiedName))
                        result.EngineQualifiedName = "Pellarex.EstroAF.Engines.CardEngineBase, CoreEngines";
                    if (string.IsNullOrEmpty(result.EntityQualifiedName))
                        result.EntityQualifiedName = "Pellarex.EstroAF.Core.AutoCardEntity, CoreEntity";
                    result.IsAuto = true;
                    // The numbers are stored as text, so a width of 800 is kept as "800" under
                    // WIDTH.
                    result.Properties.Add("WIDTH", item.Width.ToString());
                    result.Properties.Add("HEIGHT", item.Height.ToString());
                    break;
                case ItemType.Report:
                    result.UIQualifiedName = "Pellarex.EstroAF.WPF.WindowScriptReport, WpfEstro";
                    if (string.IsNullOrEmpty(result.EngineQualifiedName))
                        result.EngineQualifiedName = "Pellarex.EstroAF.Engines.ReportEngineBase, CoreEngines";
                    if (string.IsNullOrEmpty(result.EntityQualifiedName))
                        result.EntityQualifiedName = "Pellarex.EstroAF.AutoEntity.AutoReportEntity, CoreEntity";
                    result.IsAuto = true;
                    result.Properties.Add("WIDTH", item.Width.ToString());
                    result.Properties.Add("HEIGHT", item.Height.ToString());
                    break;
                case ItemType.Modal:
                    // The ?? keeps any window type the new MenuItemConfig already carries and
                    // falls back to WindowAutoModal otherwise.
                    result.UIQualifiedName = result.UIQualifiedName ?? "Pellarex.EstroAF.WPF.WindowAutoModal, WpfEstro";
                    result.IsAuto = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Builds a code-lookup config from a script view. Without a standard config the view is
        /// marked from script and not from catalog, and its linked card is the script's
        /// CardItemName. With one, the catalog flag, linked card and quick-insert type come from
        /// the standard and IsFromScript from the script record. CodeType is 0 and IsConfigDB false
        /// in both cases.
        /// </summary>
        private CodeConfig ConvertoToCodeConfig(ViewNameEntity viewNameEntity, CodeConfig stdCodeConfig = null)
        {
            var result = new CodeConfig
            {
                ViewName = viewNameEntity.ViewName,
                Description = viewNameEntity.Description,
                IsConfigDB = false,
                IsFromCatalog = stdCodeConfig == null ? false : stdCodeConfig.IsFromCatalog,
                IsFromScript = stdCodeConfig == null ? true : viewNameEntity.IsFromScript,
                LinkedCard = stdCodeConfig != null ? stdCodeConfig.LinkedCard : viewNameEntity.CardItemName,
                CodeType = 0,
                SearchKeys = new List<SearchKeyInfo>(),
                QuickInsertQualifiedAssemblyName = stdCodeConfig == null ? null : stdCodeConfig.QuickInsertQualifiedAssemblyName,
            };
            // The linked card field is filled only when the linked item resolves through AppConfig
            // to a Card, CardOneRow or CardAuto menu item; it is then that card engine's primary
            // key name, and otherwise it stays unset.
            if (!string.IsNullOrEmpty(result.LinkedCard))
            {
                var linkedCard = AppConfig.GetMenuItem(result.LinkedCard);
                if (linkedCard != null &&
                    (linkedCard.Type == ItemType.Card || linkedCard.Type == ItemType.CardOneRow || linkedCard.Type == ItemType.CardAuto))
                {
                    var cardConfig = AppConfig.GetCardEngineConfig(result.LinkedCard);
                    result.LinkedCardField = cardConfig.PrimaryKeyName;
                }
            }
            // The database handle is used only when a key's .NET type has to be inferred from its
            // list SQL.
            var db = DataDBFactory.DBCreate();
            if (stdCodeConfig != null)
            {
                AddCustomKeyToStandardView(result, stdCodeConfig, viewNameEntity, db);
            }
            else
            {
                // For a new view only keys flagged Include are added.
                AddCustomKeyToNewView(result, viewNameEntity, viewNameEntity.Keys.Where(a => a.Include), db);
            }
            return result;
        }

        /// <summary>
        /// Aggiunge le keys custom allo standard, come prima cosa deve verificare 
        /// se ci sono delle keys standard sostituite o eliminate
        /// </summary>
        private void AddCustomKeyToStandardView(CodeConfig codeCfg, CodeConfig stdCodeConfig, ViewNameEntity viewNameEntity, DataDB db)
        {
            // The standard key numbered 1 is carried over as the unique key, keeping its table,
            // field, flags, columns and types from the standard. Only its Sql comes from a script
            // list sharing its ListName, and that Sql is null when no such list exists.
            var stdUniqueKey = stdCodeConfig.SearchKeys.FirstOrDefault(a => a.KeyNumber == 1);
            var customListName = viewNameEntity.ListNameEntities.FirstOrDefault(a => a.ListName == stdUniqueKey.ListName);

            var unikey = new SearchKeyInfo
            {
                KeyNumber = stdUniqueKey.KeyNumber,
                KeyDescription = stdUniqueKey.KeyDescription,
                SearchTable = stdUniqueKey.SearchTable,
                SearchField = stdUniqueKey.SearchField,
                IsFromScript = false,
                IsUniqueKey = true,
                IsEditKey = stdUniqueKey.IsEditKey,
                IsLabelKey = stdUniqueKey.IsLabelKey,
                ListName = stdUniqueKey.ListName,
                ListDescription = stdUniqueKey.KeyDescription,
                ColumnDefinitions = stdUniqueKey.ColumnDefinitions,
                Sql = customListName == null ? null : customListName.SQL,
                DataType = stdUniqueKey.DataType,
                TypeName = stdUniqueKey.TypeName
            };
            // IsFromScript marks keys whose SQL the script changed: standard Sql "SELECT code FROM
            // t" with a same-named script list "SELECT code, name FROM t" gives true, while an
            // identical list or no list leaves it false.
            if (customListName != null && stdUniqueKey.Sql != customListName.SQL)
                unikey.IsFromScript = true;
            codeCfg.SearchKeys.Add(unikey);

            // The other standard keys, in KeyNumber order, are kept only when the script has a key
            // with the same number and Include set; a standard key absent from the script or
            // excluded there is dropped.
            foreach (var stdKey in stdCodeConfig.SearchKeys.OrderBy(a => a.KeyNumber).Skip(1))
            {
                var customKey = viewNameEntity.Keys.FirstOrDefault(a => a.Number == stdKey.KeyNumber);
                if (customKey != null && customKey.Include)
                {
                    // Here the script list is found through the script key's ListName, while
                    // ListName on the result stays the standard one.
                    customListName = viewNameEntity.ListNameEntities.FirstOrDefault(a => a.ListName == customKey.ListName);

                    var key = new SearchKeyInfo
                    {
                        KeyNumber = stdKey.KeyNumber,
                        KeyDescription = stdKey.KeyDescription,
                        SearchTable = stdKey.SearchTable,
                        SearchField = stdKey.SearchField,
                        IsFromScript = false,
                        IsUniqueKey = false,
                        IsEditKey = stdKey.IsEditKey,
                        IsLabelKey = stdKey.IsLabelKey,
                        ListName = stdKey.ListName,
                        ListDescription = stdKey.KeyDescription,
                        ColumnDefinitions = stdKey.ColumnDefinitions,
                        Sql = customListName == null ? null : customListName.SQL,
                        DataType = stdKey.DataType,
                        TypeName = stdKey.TypeName
                    };
                    if (customListName != null && stdKey.Sql != customListName.SQL)
                        key.IsFromScript = true;
                    codeCfg.SearchKeys.Add(key);

                }
            }
            // Script keys beyond the standard count are added as new keys by position, not by
            // number, and without the Include filter. With 3 standard keys and 5 script keys, the
            // 4th and 5th script entries are added.
            AddCustomKeyToNewView(codeCfg, viewNameEntity, viewNameEntity.Keys.Skip(stdCodeConfig.SearchKeys.Count), db);
        }

        /// <summary>
        /// Aggiunge tutte le Key custom perchè è una nuova ViewName
        /// </summary>
        private void AddCustomKeyToNewView(CodeConfig codeCfg, ViewNameEntity viewNameEntity, IEnumerable<Designer.ViewNameKeyEntity> keys, DataDB db)
        {
            foreach (var viewNameKey in keys)
            {
                var customListName = viewNameEntity.ListNameEntities.FirstOrDefault(a => a.ListName == viewNameKey.ListName);
                if (customListName != null)
                {
                    if (string.IsNullOrEmpty(viewNameKey.NetType))
                    {
                        // The leading SELECT, in any letter case and followed by whitespace,
                        // becomes "SELECT TOP 1 " so the probe returns at most one row. For
                        // example, "select  code, name from t" turns into "SELECT TOP 1 code, name
                        // from t", and SQL not starting with SELECT is left unchanged.
                        var sqlkey = Regex.Replace(customListName.SQL.Trim(), @"^SELECT\s+", "SELECT TOP 1 ", RegexOptions.IgnoreCase); ;
                        var schema = db.FillSchema2(sqlkey, null);
                        // When FillSchema2 returns a schema table, the type comes from its
                        // DataType entry for the field. Otherwise the query is run into a
                        // DataTable and the matching column's type is taken, and if no column
                        // matches, NetType stays empty.
                        if (schema != null)
                        {
                            viewNameKey.NetType = GetType(schema, viewNameKey.Field).FullName;
                        }
                        else
                        {
                            var dt = new DataTable();
                            db.ExecuteRead(dt, sqlkey);
                            var dc = dt.Columns.OfType<DataColumn>().FirstOrDefault(a => a.ColumnName.ToLower() == viewNameKey.Field.ToLower());
                            if (dc != null)
                                viewNameKey.NetType = dc.DataType.FullName;
                        }
                    }


                    var key = new SearchKeyInfo
                    {
                        KeyNumber = viewNameKey.Number,
                        KeyDescription = viewNameKey.Description,
                        SearchTable = viewNameKey.Table,
                        SearchField = viewNameKey.Field,
                        IsFromScript = viewNameKey.IsFromScript,
                        IsUniqueKey = viewNameKey.Number == 1,
                        IsEditKey = viewNameKey.Field.ToLower() == viewNameEntity.EditField.ToLower(),
                        IsLabelKey = viewNameKey.Field.ToLower() == viewNameEntity.LabelField.ToLower(),
                        ListName = viewNameKey.ListName,
                        ListDescription = viewNameKey.Description,
                        Sql = customListName.SQL,
                        DataType = DBHelper.GetDbColumnType(viewNameKey.NetType),
                        TypeName = System.Type.GetType(viewNameKey.NetType).FullName
                    };
                    codeCfg.SearchKeys.Add(key);
                }
            }
        }

        /// <summary>
        /// Returns the DataType of the schema row whose ColumnName equals field, by setting a row
        /// filter on the schema's DefaultView and reading its first row; the filter stays set on
        /// that view afterwards.
        /// </summary>
        private System.Type GetType(DataTable dtSchema, string field)
        {
            dtSchema.DefaultView.RowFilter = "ColumnName = '" + field + "'";
            return (System.Type)dtSchema.DefaultView[0]["DataType"];
        }

        /// <summary>
        /// Adds master-level script properties (empty SlaveName) to a report config, skipping names
        /// already present ignoring case. Slave-tagged properties are ignored, and the definitions
        /// list is created only when at least one master-level property exists.
        /// </summary>
        public void AddExtension(ReportConfig config)
        {
            if (UserContextCore.Current.IsModuleActive(98))
            {
                var extensions = ScriptExtensionDAL.ReadEntityExtension(config.ItemName);
                if (extensions != null)
                {
                    foreach (var extension in extensions.Where(a => string.IsNullOrEmpty(a.SlaveName)))
                    {
                        if (config.Extension.Definitions == null)
                            config.Extension.Definitions = new List<FieldColumnInfo>();
                        var col = config.Extension.Definitions.FirstOrDefault(a => a.Name.ToLower() == extension.Property.ToLower());
                        if (col == null)
                            config.Extension.Definitions.Add(new FieldColumnInfo(extension.Property, System.Type.GetType(DBHelper.GetTypeFromDataType(extension.DataType)), extension.MaxLength));
                    }
                }
            }
        }
        /// <summary>
        /// Appends every script menu item except Modal, Widget and Wizard types, converted through
        /// ToMenuItemConfig, without a module check and without checking names already in the list.
        /// </summary>
        public void AddExtension(List<MenuItemConfig> menuList)
        {
            var menu = ScriptExtensionDAL.ReadAllMenuItems();
            menuList.AddRange(menu.Where(a => a.ItemType != ItemType.Modal && a.ItemType != ItemType.Widget && a.ItemType != ItemType.Wizard).Select(a => ToMenuItemConfig(a)));
        }

        /// <summary>
        /// Builds a card engine config from script data and the table schema. Master properties
        /// fill FieldColumns and the primary key is added if missing. AddExtension then adds
        /// extension definitions and 1:N slaves, and finally every table column not yet defined is
        /// added to the master and slave definitions. Because script definitions are added first, a
        /// column defined by the script keeps its script type and length over the schema one.
        /// </summary>
        public CardEngineConfig GetCardEngineConfig(string itemName)
        {
            if (UserContextCore.Current.IsModuleActive(98))
            {
                //
                // Lettura tabella principale
                //
                var sci = ScriptExtensionDAL.ReadScriptCardItems().FirstOrDefault(a => a.ItemName.ToLower() == itemName.ToLower());
                if (sci == null) return null;
                // IsCounter needs both a numeric key and the script counter flag, so a counter
                // flag on a text key has no effect.
                var engineConfig = new CardEngineConfig
                {
                    ItemName = sci.ItemName,
                    PrimaryKeyName = sci.PrimaryKeyName,
                    TableName = sci.TableName,
                    IsCounter = sci.IsPrimaryKeyNumeric && sci.IsCounter
                };
                foreach (var extension in (ScriptExtensionDAL.ReadEntityExtension(itemName) ?? new List<ScriptEntityExtension>()).Where(a => string.IsNullOrEmpty(a.SlaveName)))
                {
                    // Types here come from DBHelper.GetTypeFromDBDataType on the data type's
                    // string form, a different conversion from the one AddExtension uses for
                    // Extension definitions.
                    engineConfig.FieldColumns.Add(extension.Property, new FieldColumnInfo(extension.Property, DBHelper.GetTypeFromDBDataType(extension.DataType.ToString()), extension.MaxLength));
                }
                // A primary key missing from the properties, compared ignoring case, is added as
                // int when numeric and string otherwise, with length 0.
                if (!engineConfig.FieldColumns.Any(a => a.Key.ToLower() == sci.PrimaryKeyName.ToLower()))
                {
                    engineConfig.FieldColumns.Add(sci.PrimaryKeyName, new FieldColumnInfo(sci.PrimaryKeyName, sci.IsPrimaryKeyNumeric ? typeof(int) : typeof(string), 0));
                }
                // AddExtension has to run before the schema loops, since the 1:N slaves it adds
                // are given column definitions only by the slave loop below.
                AddExtension(engineConfig);

                var DataAppInfo = Pellarex.EstroAF.DataDBFactory.DBCreate();
                // Columns come from the schema of "Select * from" followed by the table name as it
                // is.
                var tableColumns = DataAppInfo.GetSchemaColumnsFromSql(string.Format("Select * from {0}", engineConfig.TableName));

                if (engineConfig.Extension.Definitions == null)
                    engineConfig.Extension.Definitions = new List<FieldColumnInfo>();
                foreach (var item in tableColumns)
                {
                    if (!engineConfig.Extension.Definitions.Any(a => a.Name.ToLower() == item.ColumnName.ToLower()))
                    {
                        engineConfig.Extension.Definitions.Add(new FieldColumnInfo(item.ColumnName, item.DataType, item.MaxLength));
                    }
                }

                // Each slave, declared or added by AddExtension, gets the columns of its own table
                // that it does not yet define.
                foreach (var slave in engineConfig.SlavesConfig)
                {
                    if (slave.Value.Extension.Definitions == null)
                        slave.Value.Extension.Definitions = new List<FieldColumnInfo>();


                    foreach (var slaveItem in DataAppInfo.GetSchemaColumnsFromSql(string.Format("Select * from {0}", slave.Value.TableName)))
                    {
                        if (!slave.Value.Extension.Definitions.Any(a => a.Name.ToLower() == slaveItem.ColumnName.ToLower()))
                        {
                            slave.Value.Extension.Definitions.Add(new FieldColumnInfo(slaveItem.ColumnName, slaveItem.DataType, slaveItem.MaxLength));
                        }
                    }
                }

                return engineConfig;
            }
            return null;
        }

        /// <summary>
        /// Builds a card config from the script card record, or returns null when none matches the
        /// name ignoring case. IsCounter here follows only the numeric-key flag, unlike
        /// GetCardEngineConfig, and HasTemplate is true only for a non-null, non-empty template
        /// list. FieldColumns get the master properties plus the primary key when missing, and
        /// AddExtension then adds 1:N slaves with columns read from the database.
        /// </summary>
        public CardConfig GetCardConfig(string itemName, List<TemplateEntity> templates, DMSConfig dmsConfig)
        {
            if (UserContextCore.Current.IsModuleActive(98))
            {
                var cardMenuItem = ScriptExtensionDAL.ReadScriptCardItems().FirstOrDefault(a => a.ItemName.ToLower() == itemName.ToLower());
                if (cardMenuItem == null) return null;

                var config = new CardConfig
                {
                    ItemName = itemName,
                    DMSConfig = dmsConfig,
                    Templates = templates,
                    HasTemplate = templates != null && templates.Count > 0,
                    IsCounter = cardMenuItem.IsPrimaryKeyNumeric,
                    SPAllowAction = null,
                    Attribute = 0,
                    TableName = cardMenuItem.TableName,
                    PrimaryKeyName = cardMenuItem.PrimaryKeyName,
                    Description = cardMenuItem.Description,
                    IsFromScript = true
                };
                foreach (var scc in (ScriptExtensionDAL.ReadEntityExtension(itemName) ?? new List<ScriptEntityExtension>()).Where(a => string.IsNullOrEmpty(a.SlaveName)))
                {
                    config.FieldColumns.Add(scc.Property, new FieldColumnInfo(scc.Property, DBHelper.GetTypeFromDBDataType(scc.DataType.ToString()), scc.MaxLength));
                }
                if (!config.FieldColumns.Any(a => a.Key.ToLower() == cardMenuItem.PrimaryKeyName.ToLower()))
                {
                    config.FieldColumns.Add(cardMenuItem.PrimaryKeyName, new FieldColumnInfo(cardMenuItem.PrimaryKeyName, cardMenuItem.IsPrimaryKeyNumeric ? typeof(int) : typeof(string), 0));
                }
                AddExtension(config);

                return config;
            }
            return null;
        }

        /// <summary>
        /// Builds a one-view data list for a script card. The config is prepared first and
        /// discarded, with a null result, when no card record matches the name ignoring case.
        /// </summary>
        public DataListConfig GetDataListConfig(string itemName)
        {
            if (UserContextCore.Current.IsModuleActive(98))
            {
                var dataListConfig = new DataListConfig
                {
                    ItemName = itemName,
                    ExcelImportExport = false,
                    ItemType = ItemType.Card,
                    IsFromScript = true,
                };
                var cardMenuItem = ScriptExtensionDAL.ReadScriptCardItems().FirstOrDefault((a) => a.ItemName.ToLower() == itemName.ToLower());
                if (cardMenuItem == null) return null;
                // The single view "Completa" lists all columns of the card table with the name in
                // square brackets, so table Orders gives "SELECT * FROM [Orders]". The view is
                // keyed on the card's primary key and does not use simple mode.
                dataListConfig.Views.Add(new DataListView
                {
                    CardItemName = itemName,
                    Description = new TextItem("{0}", -1, new string[] { cardMenuItem.Description }).Text,
                    Header = "Completa",
                    HasDetail = false,
                    ViewName = itemName,
                    ListName = itemName,
                    PrimaryKeyColumn = cardMenuItem.PrimaryKeyName,
                    Sql = "SELECT * FROM [" + cardMenuItem.TableName + "]",
                    TableName = cardMenuItem.TableName,
                    UseSimpleMode = false
                });
                return dataListConfig;

            }
            return null;
        }

        /// <summary>
        /// Searches all script menu items, modal ones included, by name ignoring case and converts
        /// the match; it returns null when the module is off or nothing matches.
        /// </summary>
        public MenuItemConfig GetMenuItem(string itemName)
        {
            if (UserContextCore.Current.IsModuleActive(98))
            {
                var item = ScriptExtensionDAL.ReadAllMenuItems().Where(a => a.ItemName.ToLower() == itemName.ToLower()).FirstOrDefault();
                if (item == null)
                    return null;
                return ToMenuItemConfig(item);
            }
            return null;
        }
        /// <summary>
        /// Builds a report config for a script report record, or returns null when none matches
        /// ignoring case. The report file path yields one source and one custom file:
        /// "Reports\Sales.rpt" gives source "Sales" with file "Sales.rpt" and an empty relative
        /// path.
        /// </summary>
        public ReportConfig GetReportConfig(string itemName, List<TemplateEntity> templates)
        {
            if (UserContextCore.Current.IsModuleActive(98))
            {
                var itemReport = ScriptExtensionDAL.ReadScriptReportItems().FirstOrDefault(a => a.ItemName.ToLower() == itemName.ToLower());
                if (itemReport == null)
                    return null;
                var config = new ReportConfig
                {
                    ItemName = itemName,
                    Templates = templates,
                    HasTemplate = templates != null && templates.Count > 0,
                    ViewerType = itemReport.ViewerType,
                    IsCustom = true,
                    IsFromScript = true
                };
                //
                //se chiede il filtro deve usare quel report file senza altri sostituti
                //
                var rs = new ReportSource { Name = Path.GetFileNameWithoutExtension(itemReport.ReportFile), RelativePath = string.Empty };
                rs.Files.Add(new ReportFile { Name = Path.GetFileName(itemReport.ReportFile), Description = itemReport.Description, IsCustom = true });
                config.ReportSources.Add(rs);
                // Definitions is reset to an empty list first, so after AddExtension it holds only
                // script properties, or the "_NoProp" placeholder when there are none.
                config.Extension.Definitions = new List<FieldColumnInfo>();
                AddExtension(config);
                if (config.Extension.Definitions.Count == 0)
                    config.Extension.Definitions.Add(new FieldColumnInfo("_NoProp", typeof(string), 0));
                // Each script field parameter becomes an entity property filter linking the
                // control field to a report table and field, with its data type and operator.
                ScriptExtensionDAL.ReadScriptFieldParameters(itemName).ForEach(a => config.Extension.EntityPropertyFilters.Add(new ReportField { Name = a.ControlField, ReportFieldName = a.FieldName, ReportTableName = a.TableName, DataType = a.DataType, Operator = a.Operator }));

                return config;
            }
            return null;
        }

        #endregion
    }
}
