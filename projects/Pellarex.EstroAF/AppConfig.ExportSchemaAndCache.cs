/*
 * The AppConfig partial class serves export schemas, menu timeouts, the configurator menu tree,
 * tenant operations and pending migrations. Most of these methods create a new data-access object
 * through CreateAppConfigDAL and pass the call straight to it. GetExportSchemaDefaultInfos adds to
 * the stored defaults the primary-key and required properties it finds by reflection on the entity
 * type and its nested updatable entities. GetAllMenuItemTimeout and ConfiguratorReadMenuTree merge
 * the data-layer results with ExtensionConfig entries. The static concurrent dictionaries at the
 * end are caches shared by the whole class, and XmlUpdateAction pairs a release range with a
 * delegate that updates an XDocument.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;



namespace Pellarex.EstroAF
{
    public static partial class AppConfig
    {
        /// <summary>
        /// True only when there is a current user context and that context carries database info;
        /// because &amp;&amp; short-circuits, DatabaseInfo is never read when Current is null.
        /// </summary>
        private static bool IsUserLogged()
        {
            return (UserContextCore.Current != null && UserContextCore.Current.DatabaseInfo != null);
        }

        public static Core.SchemaDefaultInfos GetExportSchemaDefaultInfos(string itemName)
        {
            // The MinimalProperties list returned here is changed in place by
            // AddPkAndRequiredEntityProperty, so the caller gets the stored entries plus the ones
            // found by reflection.
            Core.SchemaDefaultInfos schDefaults = CreateAppConfigDAL().GetExportSchemaDefaultInfos(itemName);
            CardEngineConfig cardEngineConfig = GetCardEngineConfig(itemName);

            Core.MenuItemConfig menuItem = GetMenuItem(itemName);

            AddPkAndRequiredEntityProperty(itemName, schDefaults.MinimalProperties, menuItem.EntityQualifiedName, cardEngineConfig.PrimaryKeyName, cardEngineConfig.SlavesConfig);

            // SlaveTables is replaced, not merged. The empty-string key stands for the master
            // table and each slave key maps to its own table, so a slave whose key is also ""
            // would make Add throw on the duplicate key.
            schDefaults.SlaveTables = new Dictionary<string, string>();
            schDefaults.SlaveTables.Add("", cardEngineConfig.TableName);

            foreach (KeyValuePair<string, CardEngineSlaveConfig> item in cardEngineConfig.SlavesConfig)
            {
                schDefaults.SlaveTables.Add(item.Key, item.Value.TableName);
            }

            return schDefaults;
        }

        /// <summary>
        /// Adds the property mapped to pkName and every [Required] property of the type, skipping
        /// any already listed under the same slave name (a null SlaveName counts as ""). It then
        /// calls itself for each property whose type derives from AbstractUpdatableEntity, using
        /// that property's name as the slave name. Only top-level slaves found in the slaves map
        /// pass a key, their ForeignKey. For example, a slave "Lines" with ForeignKey "ORDER_ID"
        /// makes the nested call add the property whose column name is order_id, under SlaveName
        /// "Lines". Deeper levels get null slaves and therefore no key.
        /// </summary>
        private static void AddPkAndRequiredEntityProperty(string itemName, List<Core.RestCardMinimalPropertyEntity> minimalProperties, string assemblyQualifiedName, string pkName, Dictionary<string, CardEngineSlaveConfig> slaves, string slaveName = null)
        {
            // The name must be assembly-qualified for Type.GetType to resolve types that live
            // outside the calling assembly and the core library.
            Type curType = Type.GetType(assemblyQualifiedName);

            List<PropertyInfo> properties = ReflectionHelper.GetProperties(curType);

            string propSlaveName = (slaveName ?? string.Empty);

            if (!string.IsNullOrEmpty(pkName))
            {
                // Picks the first property whose column attribute name equals pkName, ignoring
                // case.
                PropertyInfo pkProperty = properties.FirstOrDefault(a => a.CustomAttributes.FirstOrDefault(b => b.AttributeType == typeof(ColumnAttribute)) != null && a.GetCustomAttribute<ColumnAttribute>().Name.ToLower() == pkName.ToLower());

                if (pkProperty != null && minimalProperties.FirstOrDefault(a => a.PropertyName == pkProperty.Name && (a.SlaveName ?? string.Empty) == propSlaveName) is null)
                {
                    minimalProperties.Add(new RestCardMinimalPropertyEntity() { PropertyName = pkProperty.Name, SlaveName = propSlaveName, ItemName = itemName, EntityTypeName = curType.Name });
                }
            }

            foreach (PropertyInfo reqPropInfo in properties.Where(a => a.CustomAttributes.FirstOrDefault(b => b.AttributeType == typeof(RequiredAttribute)) != null))
            {
                // The duplicate check here ignores case in the property name, while the key check
                // above compares property names exactly.
                if (minimalProperties.FirstOrDefault(a => a.PropertyName.ToLower() == reqPropInfo.Name.ToLower() && (a.SlaveName ?? string.Empty) == propSlaveName) is null)
                {
                    minimalProperties.Add(new RestCardMinimalPropertyEntity() { PropertyName = reqPropInfo.Name, SlaveName = propSlaveName, ItemName = itemName, EntityTypeName = curType.Name });
                }
            }

            // Uses the type's public properties directly, not the ReflectionHelper list, when
            // looking for nested updatable entities.
            foreach (PropertyInfo propInfo in curType.GetProperties().Where(a => a.PropertyType.IsClass && typeof(AbstractUpdatableEntity).IsAssignableFrom(a.PropertyType)))
            {
                if (slaves != null && slaves.ContainsKey(propInfo.Name))
                {
                    CardEngineSlaveConfig slaveConfig = slaves[propInfo.Name];
                    AddPkAndRequiredEntityProperty(itemName, minimalProperties, propInfo.PropertyType.AssemblyQualifiedName, slaveConfig.ForeignKey, null, propInfo.Name);
                }
                else
                {
                    AddPkAndRequiredEntityProperty(itemName, minimalProperties, propInfo.PropertyType.AssemblyQualifiedName, null, null, propInfo.Name);
                }
            }
        }

        public static ResultEntity SaveExportSchema(string itemName, string schemaName, List<Core.ExportProperty> schema, bool checkSchemaName)
        {
            return CreateAppConfigDAL().SaveExportSchema(itemName, schemaName, schema, checkSchemaName);
        }

        public static List<Core.ExportProperty> ReadExportSchema(string itemName, string schemaName)
        {
            return CreateAppConfigDAL().ReadExportSchema(itemName, schemaName);
        }
        public static List<string> ReadExportSchemaNames(string itemName)
        {
            return CreateAppConfigDAL().ReadExportSchemaNames(itemName);
        }

        public static void DeleteExportSchema(string itemName, string schemaName)
        {
            CreateAppConfigDAL().DeleteExportSchema(itemName, schemaName);
        }

        public static XMLDALConfig GetXMLDALConfig(string itemName)
        {
            return CreateAppConfigDAL().GetXMLDALConfig(itemName);
        }

        /// <summary>
        /// Merges timeouts from three sources: data-layer entries first, then extension entries,
        /// then script entries.
        /// </summary>
        public static List<Core.MenuItemTimeout> GetAllMenuItemTimeout()
        {
            List<Core.MenuItemTimeout> rv = CreateAppConfigDAL().GetAllMenuItemTimeout();

            List<Core.MenuItemTimeout> extItems = ExtensionConfig.Current.GetAllMenuItemTimeout();

            // Pairs data-layer and extension entries whose item names match, ignoring case. Each
            // matched data-layer entry keeps the larger CommandTimeout: for example, 30 and 120
            // give 120.
            List<(Core.MenuItemTimeout ProdTimeout, Core.MenuItemTimeout CustomTimeout)> joinedItems = rv.Join(extItems, a => a.Item.ToLower(), b => b.Item.ToLower(), (c, d) => (c, d)).ToList();

            joinedItems.ForEach(a => { a.ProdTimeout.CommandTimeout = Math.Max(a.ProdTimeout.CommandTimeout, a.CustomTimeout.CommandTimeout); });

            // Adds only the extension entries that matched nothing. Script entries are then
            // appended with no matching, so an item can appear more than once.
            rv.AddRange(extItems.Except(joinedItems.Select(a => a.CustomTimeout)));

            rv.AddRange(ScriptConfig.Current.GetAllMenuItemTimeout());

            return rv;
        }


        /// <summary>
        /// Reads the folder tree for the user, then adds extension folders whose parent is "root"
        /// or a node already in the list. Each pass of the outer loop places at most one folder, so
        /// a child listed before its parent is placed on a later pass. For example, with B (child
        /// of A) before A (parent root), pass one places A at level 0 and pass two places B at
        /// level 1. Passes are capped at the starting count of extension folders.
        /// </summary>
        public static List<Core.MenuItemConfig> ConfiguratorReadMenuTree(string user, bool allNodes)
        {
            List<Core.MenuItemConfig> rv = CreateAppConfigDAL().ConfiguratorReadMenuTree(user, allNodes);

            ExtensionConfig.Current.AddExtension(rv);

            string platform = "";


            List<Core.MenuItemConfig> toAddItems = ExtensionConfig.Current.GetMenuItemList(platform).Where(a => a.Type == ItemType.Folder).ToList();

            int baseListCount = toAddItems.Count;

            for (int i = 0; i < baseListCount && toAddItems.Count > 0; i++)
            {
                foreach (Core.MenuItemConfig menuItem in toAddItems)
                {
                    if (menuItem.Parent.ToLower() == "root")
                    {
                        menuItem.TreeLevel = 0;
                    }
                    else
                    {
                        // Parent lookup compares names exactly, while the root check above ignores
                        // case.
                        Core.MenuItemConfig parentMenuItem = rv.FirstOrDefault(a => a.Name == menuItem.Parent);
                        if (parentMenuItem != null)
                        {
                            menuItem.TreeLevel = Convert.ToInt16(parentMenuItem.TreeLevel + 1);
                        }
                    }
                    // A folder whose TreeLevel is still -1 has not been placed and waits for a
                    // later pass.
                    if (menuItem.TreeLevel != -1)
                    {
                        rv.Add(menuItem);
                        toAddItems.Remove(menuItem);
                        // Leaving the foreach right after Remove is required, because changing the
                        // list during enumeration makes the enumerator throw
                        // InvalidOperationException.
                        break;
                    }
                }
            }


            // Drops every entry that is not a folder, data-layer entries included, before sorting
            // with MenuItemComparer.
            rv.RemoveAll(x => !x.IsFolder);
            rv = rv.OrderBy(a => a, new Pellarex.EstroAF.AppConfigDAL.MenuItemComparer<Core.MenuItemConfig>()).ToList();

            return rv;
        }

        /// <summary>
        /// The tenant methods pass the license bytes and tenant id unchanged to the data layer.
        /// </summary>
        public static void CreateNewTenant(byte[] licenseData, int idTenant)
        {
            CreateAppConfigDAL().CreateNewTenant(licenseData, idTenant);
        }

        public static void UpdateTenant(byte[] licenseData, int idTenant)
        {
            CreateAppConfigDAL().UpdateTenant(licenseData, idTenant);
        }

        public static void DeleteTenant(int idTenant)
        {
            CreateAppConfigDAL().DeleteTenant(idTenant);
        }

        public static List<Core.DBMigrationEntity> GetPendingDBMigrations(bool isConfig)
        {
            return CreateAppConfigDAL().GetPendingDBMigrations(isConfig);
        }

        /// <summary>
        /// Static caches shared process-wide; ConcurrentDictionary allows reads and writes from
        /// several threads without an outer lock. Most caches map a string key to a string, user
        /// settings are keyed by an int, and menu items by a string to a list.
        /// </summary>
        private static ConcurrentDictionary<string, string> mCacheCardConfig = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheAutoCardConfig = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheCardEngineConfig = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheEDIConfig = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheDataLayerConfig = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheDBSource = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheCodeConfig = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheModalConfig = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheAutoModalConfig = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheReportConfig = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheUserGridDefinitions = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheUserFormatConditions = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheParametri = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<string, string> mCacheDataListConfig = new ConcurrentDictionary<string, string>();
        private static ConcurrentDictionary<int, Core.UIUserSettings> mCacheUserSettings = new ConcurrentDictionary<int, Core.UIUserSettings>();
        private static ConcurrentDictionary<string, List<MenuItemConfig>> mCacheAllMenuItem = new ConcurrentDictionary<string, List<MenuItemConfig>>();
    }


    /// <summary>
    /// Holds a start release, an end release and an update delegate that takes an XDocument, a
    /// string and a bool; the constructor only stores the three values.
    /// </summary>
    internal class XmlUpdateAction
    {
        public string StartRelease { get; set; }
        public string EndRelease { get; set; }
        public Action<XDocument, string, bool> UpdateAction { get; set; }
        public XmlUpdateAction(string startRelease, string endRelease, Action<XDocument, string, bool> updateAction)
        {
            this.StartRelease = startRelease;
            this.EndRelease = endRelease;
            this.UpdateAction = updateAction;
        }
    }

}
