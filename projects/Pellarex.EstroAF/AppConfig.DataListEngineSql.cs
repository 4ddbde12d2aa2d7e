/*
 * Resolves named configuration objects for data lists, SQL engines, code lookups, widgets, modal
 * items and data layers. Most lookups try the data-access layer from CreateAppConfigDAL first,
 * fall back to ExtensionConfig.Current, and for some types to ScriptConfig.Current, passing DAL
 * results through AddExtension. Several lookups cache configs as serialized JSON in shared static
 * dictionaries keyed by GetCacheKey, so each hit deserializes a fresh object that callers may
 * change. Data lists can gain two derived views filtered on the current user. Engine SQL configs
 * are built from a prefix on the query name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Collections.Concurrent;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.AppConfigDAL;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public static partial class  AppConfig
    {
        /// <summary>
        /// A cache hit is used only for a logged-in user, but a miss writes the cache either way.
        /// The JSON is written before derived views, templates, user grid definitions and format
        /// conditions are added, so the cache holds the base config and those additions are rebuilt
        /// on every call on the freshly deserialized object.
        /// </summary>
        private static DataListConfig GetDataListConfigCore(string cardItemName, bool fromCode)
        {
            DataListConfig config = null;
            // The "DL@" prefix keeps data-list entries apart from other keys; the same prefixed
            // name is passed to AddUserGridDefinitions and AddUserFormatConditions below.
            string cacheKey = GetCacheKey("DL@" + cardItemName);

            IAppConfigDAL dal = CreateAppConfigDAL();

            if (IsUserLogged() && mCacheDataListConfig.ContainsKey(cacheKey))
            {
                config = JsonHelper.Deserialize<DataListConfig>(mCacheDataListConfig[cacheKey]);
            }

            if (config == null)
            {
                config = dal.GetDataListConfig(cardItemName, fromCode);
                // A DAL result is passed through AddExtension. When the DAL has nothing, the
                // extension layer is tried only if the menu item is not flagged IsFromScript;
                // script items go straight to ScriptConfig below.
                if (config != null)
                    ExtensionConfig.Current.AddExtension(config);
                else
                    if (!GetMenuItem(cardItemName).IsFromScript)
                        config = ExtensionConfig.Current.GetDataListConfig(cardItemName);
                
                if (config == null)
                {
                    // ScriptConfig is the last source, and a config found there is also passed
                    // through AddExtension.
                    config = ScriptConfig.Current.GetDataListConfig(cardItemName);
                    if (config != null)
                        ExtensionConfig.Current.AddExtension(config);
                }

                // Whatever the three sources produced is serialized and stored, including a null
                // result.
                mCacheDataListConfig[cacheKey] = JsonHelper.Serialize(config);
            }            

            DataListView view = config.DefaultView;

            // CreateByMeList adds two views cloned from the default view. The first keeps rows
            // whose UtenteInserimento matches $User, the second rows whose Utente matches it.
            if (config != null && config.CreateByMeList)
            {
                // The clone leaves the default view untouched. For a view named "Orders", this one
                // becomes "OrdersCreatedByMe".
                DataListView other = view.Clone() as DataListView;
                other.ListName = string.Format("{0}CreatedByMe", view.ListName);
                other.Header = new TextItem("Creati da me", -1).Text;

                // SqlSelectHelper splits the view SQL into editable Select and Where parts. Each
                // of the four audit columns missing from the result columns is appended to the
                // select list, qualified by TableName when set. For example, with TableName "T"
                // and no Utente column, " ,T.Utente " is appended.
                SqlSelectHelper helper = new SqlSelectHelper(other.Sql);
                XElement cols = null;

                if (helper.GetResultColumn("Utente") == null)
                    helper.Select += string.Format(" ,{0}Utente ", string.IsNullOrWhiteSpace(other.TableName) ? string.Empty : string.Format("{0}.", other.TableName));
                if (helper.GetResultColumn("UltimaModifica") == null)
                    helper.Select += string.Format(" ,{0}UltimaModifica ", string.IsNullOrWhiteSpace(other.TableName) ? string.Empty : string.Format("{0}.", other.TableName));
                if (helper.GetResultColumn("UtenteInserimento") == null)
                    helper.Select += string.Format(" ,{0}UtenteInserimento ", string.IsNullOrWhiteSpace(other.TableName) ? string.Empty : string.Format("{0}.", other.TableName));
                if (helper.GetResultColumn("DataInserimento") == null)
                    helper.Select += string.Format(" ,{0}DataInserimento ", string.IsNullOrWhiteSpace(other.TableName) ? string.Empty : string.Format("{0}.", other.TableName));
                
                // The column definitions are XML under a Columns root, each child naming its field
                // in a Property attribute. A Text or Date definition with CharNumber 15 and the
                // default view's TableName as filter-bar prefix is added only when neither lookup
                // finds that Property.
                if (!string.IsNullOrWhiteSpace(other.ColumnDefinitions))
                {
                    XDocument xDocument = XDocument.Parse(other.ColumnDefinitions);
                    cols = xDocument.XPathSelectElement("Columns");
                    var xAllColumns = xDocument.XPathSelectElements("Columns/*");
                    if (xAllColumns.Where(a=>a.Attribute("Property").Value == "Utente").FirstOrDefault() == null)
                        if (xAllColumns.Where(a => a.GetAttributeValue<string>("Property") == "Utente").FirstOrDefault() == null)
                        {
                            XElement elemToAdd = new XElement("TextDefinition",
                                new XAttribute("Property", "Utente"),
                                new XAttribute("Description", "Utente"),
                                new XAttribute("CharNumber", "15"),
                                new XAttribute("FilterbarTablePrefix", view.TableName));

                            cols.AddNodeWithIndent(elemToAdd);
                        }
                    if (xAllColumns.Where(a => a.Attribute("Property").Value == "UltimaModifica").FirstOrDefault() == null)
                        if (xAllColumns.Where(a => a.GetAttributeValue<string>("Property") == "UltimaModifica").FirstOrDefault() == null)
                        {
                            XElement elemToAdd = new XElement("DateDefinition",
                                 new XAttribute("Property", "UltimaModifica"),
                                 new XAttribute("Description", "Ultima Modifica"),
                                 new XAttribute("CharNumber", "15"),
                                 new XAttribute("FilterbarTablePrefix", view.TableName));
                            cols.AddNodeWithIndent(elemToAdd);
                        }
                    if (xAllColumns.Where(a => a.Attribute("Property").Value == "UtenteInserimento").FirstOrDefault() == null)
                        if (xAllColumns.Where(a => a.GetAttributeValue<string>("Property") == "UtenteInserimento").FirstOrDefault() == null)
                        {
                            XElement elemToAdd = new XElement("TextDefinition",
                                 new XAttribute("Property", "UtenteInserimento"),
                                 new XAttribute("Description", "Utente Inserimento"),
                                 new XAttribute("CharNumber", "15"),
                                 new XAttribute("FilterbarTablePrefix", view.TableName));
                            cols.AddNodeWithIndent(elemToAdd);
                        }
                    if (xAllColumns.Where(a => a.Attribute("Property").Value == "DataInserimento").FirstOrDefault() == null)
                        if (xAllColumns.Where(a => a.GetAttributeValue<string>("Property") == "DataInserimento").FirstOrDefault() == null)
                        {
                            XElement elemToAdd = new XElement("DateDefinition",
                                 new XAttribute("Property", "DataInserimento"),
                                 new XAttribute("Description", "Data Inserimento"),
                                 new XAttribute("CharNumber", "15"),
                                 new XAttribute("FilterbarTablePrefix", view.TableName));
                            cols.AddNodeWithIndent(elemToAdd);
                        }

                    // cols is kept after this block so the second derived view reuses the same
                    // augmented column set.
                    other.ColumnDefinitions = cols.ToString();
                }

                // Captured after the audit columns are added but before the Where change, so the
                // ModifiedByMe view starts from the widened select without the created-by filter.
                string sqlAllItems = helper.Sql;
                string myWhere = "UtenteInserimento = $User";
                if (!string.IsNullOrEmpty(other.TableName))
                    myWhere = other.TableName + "." + myWhere;

                // The user filter is ANDed onto any existing condition. For example, Where "Stato
                // = 1" with TableName "T" becomes "Stato = 1 AND T.UtenteInserimento = $User".
                if (string.IsNullOrEmpty(helper.Where))
                    helper.Where = myWhere;
                else
                    helper.Where = string.Format("{0} AND {1}", helper.Where, myWhere);

                other.Sql = helper.Sql;
                config.Views.Add(other);

                // The second view is cloned from the default view again, so it carries none of the
                // first view's changes except what is reapplied here.
                other = view.Clone() as DataListView;
                other.ListName = string.Format("{0}ModifiedByMe", view.ListName);
                other.Header = new TextItem("Modificati da me", -1).Text;

                helper = new SqlSelectHelper(sqlAllItems);
                myWhere = "Utente = $User";
                if (!string.IsNullOrEmpty(other.TableName))
                    myWhere = other.TableName + "." + myWhere;
                if (string.IsNullOrEmpty(helper.Where))
                    helper.Where = myWhere;
                else
                    helper.Where = string.Format("{0} AND {1}", helper.Where, myWhere);

                other.Sql = helper.Sql;
                // With no column definitions, cols stays null and the clone keeps the default
                // view's definitions.
                other.ColumnDefinitions = cols == null ? other.ColumnDefinitions : cols.ToString();

                config.Views.Add(other);
            }
            // Templates and per-user additions are applied on every call, after caching, so they
            // always come from their sources.
            AddDataListTemplates(cardItemName, config, dal);
             
            AddUserGridDefinitions("DL@" + cardItemName, config);
            AddUserFormatConditions("DL@" + cardItemName, config);
            
            return VerifyConfig(config, cardItemName);
        }

        /// <summary>
        /// Modal items read ExtensionTemplates and all other items read ColorTemplates. HasTemplate
        /// reflects only the DAL list, checked before AddTemplateBase runs. The default name is
        /// that of the first template flagged TemplateDefault, or null when none is.
        /// </summary>
        private static void AddDataListTemplates(string itemName, DataListConfig config, IAppConfigDAL dal)
        {
            TemplateType type = TemplateType.ColorTemplates;

            if (config.ItemType == ItemType.Modal)
                type = TemplateType.ExtensionTemplates;

            var list = dal.GetTemplates(itemName, type);
            config.Templates = list;
           
            config.HasTemplate = list != null && list.Count > 0;
            AddTemplateBase(config);

            config.DefaultTemplateName = config.Templates.FirstOrDefault(a => a.TemplateDefault)?.TemplateName;
        }
        
        /// <summary>
        /// The query-name prefix picks the builder: "CODE#", "QRY#", "PIQRY#" or "DL#". Names with
        /// none of these go to the DAL and then the extension layer, and only that path runs
        /// through VerifyConfig.
        /// </summary>
        public static EngineSqlConfig GetEngineSqlConfig(string queryName)
        {
            if (queryName.StartsWith("CODE#"))
            {
                return CreateEngineSqlConfigFromCodeConfig(queryName);
            }
           else  if (queryName.StartsWith("QRY#"))
            {
                return CreateEngineSqlConfigFromDataQueryConfig(queryName);
            }
           else  if (queryName.StartsWith("PIQRY#"))
            {
                return CreateEngineSqlConfigFromPivotDataQueryConfig(queryName);
            }
            else if (queryName.StartsWith("DL#"))
            {
                return CreateEngineSqlConfigFromDataListConfig(queryName);
            }

            EngineSqlConfig config = CreateAppConfigDAL().GetEngineSqlConfig(queryName);
            if (config == null)
                config = ExtensionConfig.Current.GetEngineSqlConfig(queryName);

            return VerifyConfig(config, queryName);
        }

        private static EngineSqlConfig CreateEngineSqlConfigFromDataQueryConfig(string queryName)
        {
            // Substring(4) removes "QRY#", so "QRY#Sales" reads from QRY_Sales. A dotted primary
            // key keeps only its last segment, for example "T.Id" becomes "Id".
            string viewName = queryName.Substring(4);
            DataQueryConfig config = GetDataQueryConfig(viewName);
            if (config.PrimaryKey.Contains("."))
                config.PrimaryKey = config.PrimaryKey.Split('.').Last();
            EngineSqlConfig engineSql = new EngineSqlConfig
            {
                TableName = "QRY_" + viewName,
                Sql = "SELECT * FROM [QRY_" + viewName + "]",
                PrimaryKeyName = config.PrimaryKey,
                OrderBy = config.SqlOrderBy
            };
            return engineSql;
        }

        private static EngineSqlConfig CreateEngineSqlConfigFromPivotDataQueryConfig(string queryName)
        {
            // Substring(6) removes "PIQRY#". No primary key is set, and OrderBy "1" orders by the
            // first result column.
            string viewName = queryName.Substring(6);

            EngineSqlConfig engineSql = new EngineSqlConfig
            {
                TableName = "PIQRY_" + viewName,
                Sql = "SELECT * FROM [PIQRY_" + viewName + "]",
                OrderBy = "1"
            };

            return engineSql;
        }
        private static EngineSqlConfig CreateEngineSqlConfigFromCodeConfig(string queryName)
        {
            // Substring(5) removes "CODE#". The unique-key SQL gets a constant IsSelected column
            // of 0 in front of its select list and is ordered by the search field.
            string viewName = queryName.Substring(5);
            CodeConfig config = GetCodeConfig(viewName);
            var ret = new EngineSqlConfig
            {
                TableName = config.UniqueKey.SearchTable,
                PrimaryKeyName = config.UniqueKey.SearchField,
                OrderBy = config.UniqueKey.SearchField
            };

            SqlSelectHelper helper = new SqlSelectHelper(config.UniqueKey.Sql);
            helper.Select = "0 as IsSelected, " + helper.Select;
            ret.Sql = helper.ToString();

            return ret;
        }

        private static EngineSqlConfig CreateEngineSqlConfigFromDataListConfig(string itemAndListName)
        {
            // For "DL#Item#List", parts[1] is "Item" (the data list) and parts[2] is "List" (the
            // view), and the table name becomes "DL_Item_List". Any name with fewer than three
            // '#'-separated parts fails on the index.
            string[] parts = itemAndListName.Split('#');
            var dataListView = GetDataListConfig(parts[1]).Views[parts[2]];
            string pk = dataListView.PrimaryKeyColumn;

            if (pk.Contains("."))
                pk = pk.Split('.').Last();

            var ret = new EngineSqlConfig
            {
                TableName = itemAndListName.Replace('#','_'),
                Sql = "SELECT * FROM [QRY_" + itemAndListName.Replace('#', '_') + "]",
                PrimaryKeyName = pk
            };

            // OrderBy is set only when the view has an OnlineDayColumn, sorting that column
            // descending; otherwise it stays unset.
            if (!string.IsNullOrEmpty(dataListView.OnlineDayColumn))
                ret.OrderBy = dataListView.OnlineDayColumn +  " DESC";

            
            // The Sql returned is the view's own SQL with the constant IsSelected column
            // prepended.
            SqlSelectHelper helper = new SqlSelectHelper(dataListView.Sql);
            helper.Select = "0 as IsSelected, " + helper.Select;
            ret.Sql = helper.ToString();

            return ret;
        }

        /// <summary>
        /// Both cache read and write happen only for a logged-in user, because cacheKey stays null
        /// otherwise. The sources are the DAL and then the extension layer. The script layer is
        /// consulted only when a user context exists without "IsConfigurator" data.
        /// </summary>
        public static CodeConfig GetCodeConfig(string name)
        {            
            IAppConfigDAL dal = CreateAppConfigDAL();
            CodeConfig codeConfig = null;
            string cacheKey = null;

           
            if (IsUserLogged())
            {
                cacheKey = GetCacheKey(name);
                if (mCacheCodeConfig.ContainsKey(cacheKey))
                {
                    codeConfig = JsonHelper.Deserialize<CodeConfig>(mCacheCodeConfig[cacheKey]);
                }
            }

            if (codeConfig == null)
            {
                codeConfig = dal.GetCodeConfig(name);
                if (codeConfig != null)
                    ExtensionConfig.Current.AddExtension(codeConfig);
                else
                    codeConfig = ExtensionConfig.Current.GetCodeConfig(name);

                if (UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") == null)
                {
                    if (codeConfig != null)
                        ScriptConfig.Current.AddExtension(codeConfig);
                    else
                        codeConfig = ScriptConfig.Current.GetCodeConfig(name);
                }

                if (codeConfig != null)
                {
                    // Catalog-backed search keys without a ListDescription are filled by the DAL
                    // before caching, so cached copies already include them.
                    foreach (var keyInfo in codeConfig.SearchKeys.Where(a => a.IsFromCatalog && a.ListDescription == null))
                    {
                        dal.FillSearchKey(keyInfo);
                    }
                }

                // A config that is missing or has no search keys throws, and nothing is cached for
                // that name.
                if (codeConfig == null || (codeConfig != null && codeConfig.SearchKeys.Count == 0))
                    throw new Exception("ViewName " + name + " non esistente o chiavi di ricerca non definite");

                if (!string.IsNullOrEmpty(cacheKey))
                    mCacheCodeConfig[cacheKey] = JsonHelper.Serialize(codeConfig);
            }           

            return VerifyConfig(codeConfig, name);
        }

        /// <summary>
        /// Reads the DAL only, with no cache and no extension or script layers.
        /// </summary>
        public static CodeConfig GetStandardCodeConfig(string name)
        {
            return VerifyConfig(CreateAppConfigDAL().GetCodeConfig(name), name);
        }

        public static List<AvailableCodeView> GetAvailableCodeView()
        {
            // The DAL list must be non-null because extension views are appended to it. The merged
            // list is sorted by ViewName.
            List<AvailableCodeView> ret = CreateAppConfigDAL().GetAvailableCodeView();
            ret.AddRange(ExtensionConfig.Current.GetAvailableCodeView());

            return ret.OrderBy(a => a.ViewName).ToList();
        }
        public static AutoCompleteConfig GetAutoCompleteConfig(string queryName)
        {
            return VerifyConfig(CreateAppConfigDAL().GetAutoCompleteConfig(queryName), queryName);
        }

        public static WidgetConfig GetWidgetConfig(string itemName)
        {
            // The DAL config is extended when found; otherwise the extension layer supplies it.
            var config = CreateAppConfigDAL().GetWidgetConfig(itemName);
            if (config != null)
                ExtensionConfig.Current.AddExtension(config);
            else
                config = ExtensionConfig.Current.GetWidgetConfig(itemName);

            return VerifyConfig(config, itemName);
        }

        public static List<WidgetConfig> GetWidgetGallery(string itemName)
        {
            IAppConfigDAL dal = CreateAppConfigDAL();

            // Extension widgets are wrapped in a throwaway CardConfig so FillMissingWidgetInfo can
            // complete them before they join the DAL gallery. Each gallery entry is then flagged
            // with the user's selection.
            var configList = dal.GetWidgetGallery(itemName);
            var extWidgets = ExtensionConfig.Current.GetWidgetGallery(itemName);
            dal.FillMissingWidgetInfo(new CardConfig { Widgets = extWidgets });
            configList.AddRange(extWidgets);

            MarkUserWidgetSelection(itemName, configList);
            
            return VerifyConfig(configList, itemName);
        }

        /// <summary>
        /// HasAvailableWidgets is set before filtering, so it reflects the widgets configured
        /// rather than those selected. An empty user selection removes every widget.
        /// </summary>
        private static void ApplyWidgetSelection(string itemName, IWidgetHostConfig config)
        {
            if (config != null)
            {
                config.HasAvailableWidgets = config.Widgets.Count > 0;

                IUserWidgetSelectionDAL dalUWS = CreateUserWidgetSelectionDAL();

                var widgetSelected = dalUWS.GetUserSelection(itemName);

                config.Widgets.RemoveAll(a => !widgetSelected.Contains(a.Name));

                // Missing widget info is filled only for widgets the user kept.
                CreateAppConfigDAL().FillMissingWidgetInfo(config);

                if (widgetSelected.Count > 0)
                {
                    // Widgets follow the user's saved order. For example, a selection of [B, A]
                    // puts B first.
                    config.Widgets = config.Widgets.OrderBy(a => widgetSelected.IndexOf(a.Name)).ToList();
                }
            }
        }

        private static void MarkUserWidgetSelection(string itemName, List<WidgetConfig> configList)
        {
            var dalUWS = CreateUserWidgetSelectionDAL();
            var widgetSelected = dalUWS.GetUserSelection(itemName);

            // ToList copies the list, but its items are the same objects, so IsSelected is set on
            // the entries of configList.
            configList.ToList().ForEach(a =>
               a.IsSelected = widgetSelected.Contains(a.Name)
            );
        }

        public static List<MenuItemConfig> GetAvailableModalItem()
        {
            // The key depends on the tenant only, so all users of a tenant share one cached list.
            // Sessions carrying "IsConfigurator" data neither read nor write the cache.
            string cacheKey = string.Format("ALLMODALSCONFIG-{0}-", UserContextCore.Current.IdTenant);
            bool useCache = true;
            if (UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") != null)
                useCache = false;

            if (useCache && CacheManager.ContainsKey(typeof(List<MenuItemConfig>), cacheKey))
            {
                return CacheManager.Get<List<MenuItemConfig>>(typeof(List<MenuItemConfig>), cacheKey);
            }

            // DAL modal items are extended, and then extension and script items are appended to
            // the same list.
            var ret = CreateAppConfigDAL().MenuReadModalItems();
            if (ret != null)
                ExtensionConfig.Current.AddExtension(ret);

            ret.AddRange(ExtensionConfig.Current.GetAvailableModalItem());
            ret.AddRange(ScriptConfig.Current.GetAvailableModalItem());

            if (useCache)
                CacheManager.Add(typeof(List<MenuItemConfig>), cacheKey, ret);

            return ret;
        }

        public static void ClearAvailableModalItemCache()
        {
            // This key format must match the one built in GetAvailableModalItem, or the removal
            // misses the cached entry.
            string cacheKey = string.Format("ALLMODALSCONFIG-{0}-", UserContextCore.Current.IdTenant);
            CacheManager.Remove(typeof(List<MenuItemConfig>), cacheKey);
        }
        public static List<string> GetDefaultWidgets(string itemName)
        {
            return CreateAppConfigDAL().GetDefaultWidgets(itemName);
        }

        public static XmlImportExportConfig GetXmlImportExportConfig(string itemName)
        {
            return VerifyConfig(CreateAppConfigDAL().GetXmlImportExportConfig(itemName), itemName);
        }

        /// <summary>
        /// Follows the same logged-in-only cache pattern as GetCodeConfig, with no script layer. A
        /// null result is also serialized and cached. The result is checked with
        /// VerifyDataLayerConfig.
        /// </summary>
        public static DataLayerConfig GetDataLayerConfig(string dalName)
        {
            DataLayerConfig config = null;

            string cacheKey = null;

            if (IsUserLogged())
            {
                cacheKey = GetCacheKey(dalName);
                if (mCacheDataLayerConfig.ContainsKey(cacheKey))
                {
                    config = JsonHelper.Deserialize<DataLayerConfig>(mCacheDataLayerConfig[cacheKey]);
                }
            }

            if (config == null)
            {
                config = CreateAppConfigDAL().GetDataLayerConfig(dalName);
                if (config != null)
                    ExtensionConfig.Current.AddExtension(config);
                else
                    config = ExtensionConfig.Current.GetDataLayerConfig(dalName);

                if (!string.IsNullOrEmpty(cacheKey))
                    mCacheDataLayerConfig[cacheKey] = JsonHelper.Serialize(config);
            }
            return VerifyDataLayerConfig(config, dalName);
        }

        public static HierarchyConfig GetHierarchyConfig(string itemName)
        {
            return CreateAppConfigDAL().GetHierarchyConfig(itemName);
        }

        public static List<MenuItemConfig> GetAllMenuItems(string dbsource)
        {
            // The key is built from the user alone, without dbsource. Once a user's menu tree is
            // cached, later calls return it whatever dbsource they pass.
            string cacheKey = GetCacheKey("AllMenuItems", UserContext.Current.User);
            if (mCacheAllMenuItem.ContainsKey(cacheKey))
                return mCacheAllMenuItem[cacheKey];

            // The full tree is read from the "Root" node for the current user before it is cached.
            var ret = GetMenuTree("Root", UserContext.Current.User, true, dbsource);

            mCacheAllMenuItem[cacheKey] = ret;

            return ret;
        }
    }
}
