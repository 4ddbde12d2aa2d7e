/*
 * Resolves per-item configuration objects for the current user and tenant, such as cards, card
 * engines, modals, reports, EDI, data views, data queries and wizards, and clears the in-memory
 * caches that hold them. The cached getters first look in a dictionary of JSON strings keyed by
 * item and user. On a miss they try the DAL's database configuration, then extension-assembly
 * builders, then script builders. Results are then decorated with templates, user grid
 * definitions, widget selection and user format conditions. Cache hits are deserialized into fresh
 * objects, so decorating a result never alters the stored string. Every getter ends in
 * VerifyConfig, which turns a missing configuration into a NullConfigException.
 */
using Pellarex.EstroAF.AppConfigDAL;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF
{
    public static partial class AppConfig
    {
        /// <summary>
        /// Cancellazione della cache di configurazione
        /// </summary>
        public static void ClearConfigCache()
        {
            // With a user context, only the current tenant's entries are evicted, chosen by key
            // suffix. Without one, every cache is emptied for all tenants at once.
            if (Core.UserContextCore.Current != null)
            {
                // The suffix is wrapped in '#' on both sides so tenants do not collide: for tenant
                // 7 the suffix is "#7#", and a key ending "#17#" does not match it because the
                // character before the 7 is '1', not '#'.
                var postfix = "#" + Core.UserContextCore.Current.IdTenant + "#";

                // Each per-item cache is filtered with the same suffix; the user-settings cache is
                // handled separately below by exact key.
                ClearConfigCache(mCacheCardConfig, postfix);
                ClearConfigCache(mCacheAutoCardConfig, postfix);
                ClearConfigCache(mCacheCardEngineConfig, postfix);
                ClearConfigCache(mCacheEDIConfig, postfix);
                ClearConfigCache(mCacheDataLayerConfig, postfix);
                ClearConfigCache(mCacheDBSource, postfix);
                ClearConfigCache(mCacheCodeConfig, postfix);
                ClearConfigCache(mCacheModalConfig, postfix);
                ClearConfigCache(mCacheAutoModalConfig, postfix);
                ClearConfigCache(mCacheReportConfig, postfix);
                ClearConfigCache(mCacheUserGridDefinitions, postfix);
                ClearConfigCache(mCacheUserFormatConditions, postfix);
                ClearConfigCache(mCacheParametri, postfix);
                ClearConfigCache(mCacheDataListConfig, postfix);
                ClearConfigCache(mCacheAllMenuItem, postfix);

                // The EDI extension catalog is cleared with the same tenant suffix, keeping it
                // consistent with the cleared EDI config cache.
                EDIExtensionCatalog.Clear(postfix);

                // The DAL keeps its own cache, so it is cleared as well; otherwise the next miss
                // here would be refilled from stale DAL data.
                CreateAppConfigDAL().ClearCache();
                // User settings are removed under the single key from GetUserSettingsCacheKey
                // instead of by suffix, so only that one entry goes.
                mCacheUserSettings.TryRemove(GetUserSettingsCacheKey(), out _);
            }
            else
            {
                // No tenant is known here, so whole dictionaries are cleared, including user
                // settings and the menu-item cache.
                mCacheCardConfig.Clear();
                mCacheAutoCardConfig.Clear();
                mCacheCardEngineConfig.Clear();
                mCacheEDIConfig.Clear();
                mCacheDataLayerConfig.Clear();
                mCacheDBSource.Clear();
                mCacheCodeConfig.Clear();
                mCacheModalConfig.Clear();
                mCacheAutoModalConfig.Clear();
                mCacheReportConfig.Clear();
                mCacheUserGridDefinitions.Clear();
                mCacheUserFormatConditions.Clear();
                mCacheParametri.Clear();
                mCacheDataListConfig.Clear();
                mCacheUserSettings.Clear();

                mCacheAllMenuItem.Clear();

                EDIExtensionCatalog.Clear();
            }
        }
        /// <summary>
        /// Removes every entry whose key ends with postfix. The matching pairs are copied with
        /// ToList before any removal, because removing from the dictionary while enumerating it
        /// through Where would break the enumeration.
        /// </summary>
        private static void ClearConfigCache<T>(IDictionary<string, T> cacheDictionary, string postfix)
        {
            foreach (var cacheItem in cacheDictionary.Where(o => o.Key.EndsWith(postfix)).ToList())
            {
                cacheDictionary.Remove(cacheItem.Key);
            }
        }

        /// <summary>
        /// Restituisce la ActionViewConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static ActionViewConfig GetActionViewConfig(string itemName)
        {
            // No cache is used here: a database configuration wins and gets extension additions
            // merged in; otherwise the extension assembly builds the config from the item's
            // ActionView templates.
            IAppConfigDAL dal = CreateAppConfigDAL();
            ActionViewConfig ret = dal.GetActionViewConfig(itemName);
            if (ret != null)
            {
                ExtensionConfig.Current.AddExtension(ret);
            }
            else
            {
                List<TemplateEntity> templates = dal.GetTemplates(itemName, TemplateType.ActionView);
                ret = ExtensionConfig.Current.GetActionViewConfig(itemName, templates);
            }

            // The decoration steps run even when ret is null, since each helper ignores null.
            // VerifyConfig then raises the error for a missing config.
            AddTemplateBase(ret);
            AddUserGridDefinitions(itemName, ret);
            ApplyWidgetSelection(itemName, ret);
            AddUserFormatConditions(itemName, ret);

            return VerifyConfig(ret, itemName);
        }
        /// <summary>
        /// Aggiunge griglie personalizzate alla configurazione
        /// </summary>
        /// <param name="itemName">Nome item</param>
        /// <param name="config">Configurazione</param>
        private static void AddUserGridDefinitions(string itemName, IUserGridDefinitionConfig config)
        {
            // A null config is skipped silently; the caller's VerifyConfig reports it afterwards.
            if (config != null)
            {
                // Replaces any grid definitions the config already had with the ones stored for
                // this item name.
                config.UserGridDefinitions = GetUserGridDefinitions(itemName);
            }
        }
        /// <summary>
        /// Aggiunge le formattazioni condizionali alla configurazione
        /// </summary>
        /// <param name="itemName">Nome item</param>
        /// <param name="config">Configurazione</param>
        private static void AddUserFormatConditions(string itemName, IUserFormatConditionConfig config)
        {
            if (config != null)
            {
                // Reads the user from UserContext.Current, so a user context must be present
                // whenever a non-null config reaches this point.
                config.FormatConditions = GetFormatConditions(itemName, UserContext.Current.User);
            }
        }
        /// <summary>
        /// Aggiunge la proprietà Template alla CardConfig
        /// </summary>
        private static void AddCardItemTemplate(TemplateType templateType, CardConfig config, IAppConfigDAL dal)
        {
            if (config != null)
            {
                // Templates are reloaded from the DAL for the card's own ItemName, replacing any
                // list that came from the cache or a builder. This keeps AddTemplateBase from
                // adding a second "Base" entry on a cached config.
                config.Templates = dal.GetTemplates(config.ItemName, templateType);
                // This value only reflects database templates; AddTemplateBase sets HasTemplate
                // again right after.
                config.HasTemplate = config.Templates != null && config.Templates.Count > 0;
                AddTemplateBase(config);
                // After AddTemplateBase the list is non-null and holds at least one default, so
                // the name is the first default in list order. That is a database template flagged
                // as default, or "Base" when none is.
                config.DefaultTemplateName = config.Templates.FirstOrDefault(a => a.TemplateDefault)?.TemplateName;
            }
        }
        /// <summary>
        /// Inserts a synthetic "Base" template at index 0, creating the list if Templates is null.
        /// Base becomes the default only when no existing template is flagged default. For example,
        /// [A, B(default)] becomes [Base, A, B] with B still the default, while [A] becomes
        /// [Base(default), A]. The insert changes the existing list, so calling this twice on the
        /// same config adds Base twice.
        /// </summary>
        private static void AddTemplateBase(ITemplateConfig config)
        {
            if (config != null)
            {
                var templates = config.Templates ?? new List<TemplateEntity>();
                var templateEntity = new TemplateEntity { TemplateName = "Base", ItemName = config.ItemName, Type = TemplateType.None };
                templates.Insert(0, templateEntity);
                if (templates.FirstOrDefault(a => a.TemplateDefault) == null) templateEntity.TemplateDefault = true;
                config.Templates = templates;
                // Always true at this point, because Base was just added.
                config.HasTemplate = config.Templates.Count > 0;
            }
        }
        /// <summary>
        /// Restituisce la CodeWindowConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static CodeWindowConfig GetCodeWindowConfig(string itemName)
        {
            // Only the database source is consulted, with no cache and no builder fallback, so an
            // item without database configuration fails in VerifyConfig.
            IAppConfigDAL dal = CreateAppConfigDAL();

            var ret = dal.GetCodeWindowConfig(itemName);
            if (ret != null)
            {
                ExtensionConfig.Current.AddExtension(ret);
            }

            return VerifyConfig(ret, itemName);
        }

        /// <summary>
        /// Restituisce la CardConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static CardConfig GetCardConfig(string itemName)
        {
            // Card configs are found in this order: cache, database, extension builder (regular or
            // auto), then script builder. Decoration and script extensions are then applied on
            // every call.
            CardConfig retMem = null;

            String cacheKey = null;
            // Set only on a cache miss with no database config, from the menu item's IsFromScript.
            // It stays false on cache hits and decides below whether script extensions are
            // applied.
            Boolean cacheIsAutoCardConfig = false;
            // Caching only happens for a logged-in user; otherwise cacheKey stays null and nothing
            // is read or stored.
            if (IsUserLogged())
            {
                cacheKey = GetCacheKey(itemName, UserContext.Current.User);
                // Two caches are checked. Entries from the auto cache are deserialized as
                // AutoCardConfig, so that subtype survives the JSON round trip.
                if (mCacheCardConfig.ContainsKey(cacheKey))
                {
                    retMem = JsonHelper.Deserialize<CardConfig>(mCacheCardConfig[cacheKey]);
                }

                if (retMem == null && mCacheAutoCardConfig.ContainsKey(cacheKey))
                {
                    retMem = JsonHelper.Deserialize<AutoCardConfig>(mCacheAutoCardConfig[cacheKey]);
                }
            }
            IAppConfigDAL dal = CreateAppConfigDAL();

            if (retMem == null)
            {
                Boolean isAutoCardConfig = false;
                retMem = dal.GetCardConfig(itemName);
                if (retMem != null)
                {
                    ExtensionConfig.Current.AddExtension(retMem);
                }
                else
                {
                    // The menu item is looked up in the extension assembly first, then in scripts.
                    // It decides whether the card is auto, comes from script, or is a single-row
                    // card.
                    MenuItemConfig itemMenu = ExtensionConfig.Current.GetMenuItem(itemName);
                    if (itemMenu == null)
                    {
                        itemMenu = ScriptConfig.Current.GetMenuItem(itemName);
                    }
                    cacheIsAutoCardConfig = itemMenu.IsFromScript;
                    var templates = dal.GetTemplates(itemName, TemplateType.Card);
                    DMSConfig DMSConfig = dal.GetDMSConfig(itemName);
                    // IsAuto chooses the auto-card builder. isAutoCardConfig then routes the
                    // result into the auto cache, so a later hit comes back as AutoCardConfig.
                    if (!itemMenu.IsAuto)
                    {
                        retMem = ExtensionConfig.Current.GetCardConfig(itemName, templates, DMSConfig);
                    }
                    else
                    {
                        isAutoCardConfig = true;
                        retMem = ExtensionConfig.Current.GetAutoCardConfig(itemName, templates, DMSConfig);
                    }
                    // When the extension builder returns nothing, the script builder is tried with
                    // the same templates and DMS configuration.
                    if (retMem == null)
                    {
                        retMem = ScriptConfig.Current.GetCardConfig(itemName, templates, DMSConfig);
                    }

                    // A CardOneRow menu item forces SingleRow. This happens only when the config
                    // is built, and the flag is then kept in the cached JSON.
                    if (itemMenu.Type == ItemType.CardOneRow)
                    {
                        retMem.SingleRow = true;
                    }
                }

                // The undecorated config is what gets cached. Templates, user grids, widgets and
                // format conditions are recomputed on every call, including cache hits.
                if (!String.IsNullOrEmpty(cacheKey))
                {
                    if (isAutoCardConfig)
                    {
                        mCacheAutoCardConfig[cacheKey] = JsonHelper.Serialize(retMem);
                    }
                    else
                    {
                        mCacheCardConfig[cacheKey] = JsonHelper.Serialize(retMem);
                    }
                }

                // The DMS class sync with the database runs only when the config was built here,
                // not on a cache hit.
                ApplySdkDmsClass(retMem.ItemName, retMem.SdkDmsIdClasseDocumentale, retMem.DMSConfig);

            }

            // Aggiunta dei template dal DB
            AddCardItemTemplate(TemplateType.Card, retMem, dal);

            // Aggiunta delle configurazioni griglia utente
            AddUserGridDefinitions(itemName, retMem);

            // Applicazione della selezione widget
            ApplyWidgetSelection(itemName, retMem);

            // Aggiunta delle formattazioni condizionali utente
            AddUserFormatConditions(itemName, retMem);

            // Script extensions are skipped for script-origin menu items and for requests that
            // carry an "IsConfigurator" value in the user context.
            if (!cacheIsAutoCardConfig && UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") == null)
            {
                ScriptConfig.Current.AddExtension(retMem);
            }

            return VerifyConfig(retMem, itemName);
        }

        /// <summary>
        /// When the DMS source is enabled and a non-zero class id is given, this makes the
        /// DMSItemClasse row for the item carry that class id. It inserts the row with Predefinito
        /// 0 if none exists, or updates IdClasse if it differs. In both cases DMS is then enabled
        /// on the config. A zero id or a disabled source leaves both the database and the config
        /// untouched.
        /// </summary>
        private static void ApplySdkDmsClass(string _itemName, int _idClasseDocumentale, DMSConfig dmsConfig)
        {
            if (dmsConfig.DbSourceEnabled)
            {
                if (_idClasseDocumentale != 0)
                {
                    var db = DataDBFactory.DBCreate(UserContext.Current.DatabaseInfo);

                    DataParameter dpItemName = new DataParameter("ItemName", DataType.String, _itemName);
                    DataParameter dpIdClasse = new DataParameter("IdClasse", DataType.Int, _idClasseDocumentale);
                    // The same parameter set is reused for the existence check, the class lookup
                    // and the insert or update.
                    DataParameters dps = new DataParameters();
                    dps.Add(dpItemName);
                    dps.Add(dpIdClasse);

                    // Empty or null means no row exists for the item yet.
                    var queryValue = db.ExecuteScalar<String>("SELECT ItemName FROM DMSItemClasse WHERE ItemName LIKE @ItemName", dps);
                    if (String.IsNullOrEmpty(queryValue))
                    {
                        db.ExecuteCommand("INSERT INTO DMSItemClasse (ItemName, IdClasse, Predefinito) VALUES (@ItemName, @IDClasse, 0)", dps);
                        dmsConfig.Enabled = true;
                    }
                    else
                    {
                        // The stored class id is read first so the UPDATE runs only when the id
                        // actually changes; for example, stored 4 and requested 4 issues no write.
                        Int32 _dmsIdClasseDocumentale = db.ExecuteScalar<Int32>("SELECT IdClasse FROM DMSItemClasse WHERE ItemName LIKE @ItemName", dps);
                        if (_dmsIdClasseDocumentale != _idClasseDocumentale)
                        {
                            db.ExecuteCommand("UPDATE [DMSItemClasse] SET [IdClasse] = @IdClasse WHERE [ItemName] LIKE @ItemName", dps);
                        }
                        dmsConfig.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Restituisce la CardEngineConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static CardEngineConfig GetCardEngineConfig(string itemName)
        {
            // Card engine configs follow the same order as cards, but with a single cache. Script
            // extensions are applied before caching, so they are stored in the JSON and not
            // reapplied on cache hits.
            CardEngineConfig retMem = null;

            String cacheKey = null;
            Boolean isFromScriptMenuItem = false;

            if (IsUserLogged())
            {
                cacheKey = GetCacheKey(itemName, UserContext.Current.User);
                if (mCacheCardEngineConfig.ContainsKey(cacheKey))
                {
                    retMem = JsonHelper.Deserialize<CardEngineConfig>(mCacheCardEngineConfig[cacheKey]);
                }
            }
            if (retMem == null)
            {
                retMem = CreateAppConfigDAL().GetCardEngineConfig(itemName);
                if (retMem != null)
                {
                    ExtensionConfig.Current.AddExtension(retMem);
                }
                else
                {
                    // The menu item comes through GetMenuItem with the current user, not from the
                    // extension and script lookups that GetCardConfig calls directly.
                    MenuItemConfig itemMenu = GetMenuItem(itemName, UserContext.Current.User);
                    isFromScriptMenuItem = itemMenu.IsFromScript;
                    if (!itemMenu.IsAuto)
                    {
                        retMem = ExtensionConfig.Current.GetCardEngineConfig(itemName);
                    }
                    else
                    {
                        retMem = ExtensionConfig.Current.GetAutoCardEngineConfig(itemName);
                    }

                    if (retMem == null)
                    {
                        retMem = ScriptConfig.Current.GetCardEngineConfig(itemName);
                    }
                }

                // Database configs also receive script extensions here; only script-origin menu
                // items and configurator requests skip them.
                if (!isFromScriptMenuItem && UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") == null)
                {
                    ScriptConfig.Current.AddExtension(retMem);
                }

                // Stored only for logged-in users, after script extensions were applied.
                if (!String.IsNullOrEmpty(cacheKey))
                {
                    mCacheCardEngineConfig[cacheKey] = JsonHelper.Serialize(retMem);
                }
            }

            return VerifyConfig(retMem, itemName);
        }

        /// <summary>
        /// Restituisce la ModalConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static ModalConfig GetModalConfig(string itemName)
        {
            // Modal configs use a regular cache and an auto cache. Script configs go to the auto
            // cache and everything else to the regular cache; database hits are not cached here.
            IAppConfigDAL dal = CreateAppConfigDAL();
            ModalConfig ret = null;

            // Verifica se in cache
            String cacheKey = null;
            if (IsUserLogged())
            {
                cacheKey = GetCacheKey(itemName, UserContext.Current.User);
                // The regular cache is checked first. An auto-cache hit is deserialized as
                // AutoModalConfig to keep that subtype.
                if (mCacheModalConfig.ContainsKey(cacheKey))
                {
                    ret = JsonHelper.Deserialize<ModalConfig>(mCacheModalConfig[cacheKey]);
                }
                else if (mCacheAutoModalConfig.ContainsKey(cacheKey))
                {
                    ret = JsonHelper.Deserialize<AutoModalConfig>(mCacheAutoModalConfig[cacheKey]);
                }
            }

            if (ret == null)
            {
                // Configurazioni da DB
                ret = dal.GetModalConfig(itemName);
                if (ret != null)
                {
                    ExtensionConfig.Current.AddExtension(ret);
                }
                else
                {
                    // Stops a script-supplied config from also being written to the regular cache
                    // under the same key.
                    bool isCacheAutoModalConfig = false;

                    // Configurazioni da Extension DLL
                    ret = ExtensionConfig.Current.GetModalConfig(itemName);

                    // A script config replaces the extension result only outside configurator
                    // requests and only when a cache key exists. For a user who is not logged in,
                    // the extension result is kept even if a script config exists.
                    if (UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") == null)
                    {
                        // Configurazioni da script
                        ModalConfig scriptConfig = ScriptConfig.Current.GetModalConfig(itemName);
                        if (scriptConfig != null && !String.IsNullOrEmpty(cacheKey))
                        {
                            isCacheAutoModalConfig = true;
                            mCacheAutoModalConfig[cacheKey] = JsonHelper.Serialize(scriptConfig);
                            ret = scriptConfig;
                        }
                    }

                    // Only a non-null extension result is cached. A config found in the database
                    // is fetched from the DAL again on the next call.
                    if (!isCacheAutoModalConfig && ret != null && !String.IsNullOrEmpty(cacheKey))
                    {
                        mCacheModalConfig[cacheKey] = JsonHelper.Serialize(ret);
                    }
                }
            }

            // Aggiunta delle configurazioni griglia utente
            AddUserGridDefinitions(itemName, ret);

            // Aggiunta delle formattazioni condizionali utente
            AddUserFormatConditions(itemName, ret);

            // Grid definitions and format conditions added just above are per-call decoration and
            // never part of the cached JSON.
            return VerifyConfig(ret, itemName);
        }

        /// <summary>
        /// Restituisce la ActiveCardConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static ActiveCardConfig GetActiveCardConfig(string itemName)
        {
            // No cache is used: the database config wins, otherwise the extension builder receives
            // the ActiveCard templates and the item's DMS configuration.
            IAppConfigDAL dal = CreateAppConfigDAL();
            ActiveCardConfig ret = dal.GetActiveCardConfig(itemName);
            if (ret != null)
            {
                ExtensionConfig.Current.AddExtension(ret);
            }
            else
            {
                // Configurazioni da Extension DLL
                ExtensionConfig.Current.GetMenuItem(itemName);
                // Templates and DMS configuration come from the DAL even when the extension
                // assembly builds the config.
                var templates = dal.GetTemplates(itemName, TemplateType.ActiveCard);
                DMSConfig DMSConfig = dal.GetDMSConfig(itemName);
                ret = ExtensionConfig.Current.GetActiveCardConfig(itemName, templates, DMSConfig);
            }

            // Aggiunta delle configurazioni griglia utente
            AddUserGridDefinitions(itemName, ret);

            // Aggiunta delle configurazioni widget e formattazioni condizionali utenti
            ApplyWidgetSelection(itemName, ret);
            AddUserFormatConditions(itemName, ret);
            return VerifyConfig(ret, itemName);
        }

        /// <summary>
        /// Restituisce la DataViewConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static DataViewConfig GetDataViewConfig(string itemName)
        {
            // Same shape as GetActionViewConfig: database first, otherwise the extension builder
            // with DataView templates, then the same decoration.
            IAppConfigDAL dal = CreateAppConfigDAL();
            DataViewConfig ret = dal.GetDataViewConfig(itemName);
            if (ret != null)
            {
                ExtensionConfig.Current.AddExtension(ret);
            }
            else
            {
                var templates = dal.GetTemplates(itemName, TemplateType.DataView);
                ret = ExtensionConfig.Current.GetDataViewConfig(itemName, templates);
            }

            AddTemplateBase(ret);
            AddUserGridDefinitions(itemName, ret);
            ApplyWidgetSelection(itemName, ret);
            AddUserFormatConditions(itemName, ret);

            return VerifyConfig(ret, itemName);
        }

        /// <summary>
        /// Restituisce la DataQueryConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static DataQueryConfig GetDataQueryConfig(string itemName)
        {
            // Data query configs come only from the extension assembly; the DAL is used just for
            // templates.
            IAppConfigDAL dal = CreateAppConfigDAL();
            DataQueryConfig ret = ExtensionConfig.Current.GetDataQueryConfig(itemName);
            if (!string.IsNullOrEmpty(ret.SqlDetail))
            {
                var listParameter = new List<string>();
                // Collects parameter names from the detail SQL: each "@" followed by word
                // characters. The "@" is stripped and duplicates are dropped. For example, "a=@Id
                // AND b=@Id OR c=@Code" gives ["Id", "Code"]. In "@@ROWCOUNT" only the second "@"
                // starts a match, yielding "ROWCOUNT".
                var matches = Regex.Matches(ret.SqlDetail, @"@\w+\b");
                foreach (Match match in matches)
                {
                    listParameter.Add(match.Value.Replace("@", string.Empty));
                }
                ret.SqlDetailParameters = listParameter.Distinct().ToList();
            }
            // User grids and format conditions are keyed with a "QR@" prefix, so a data query does
            // not share them with another item of the same name.
            AddUserGridDefinitions("QR@" + itemName, ret);
            AddUserFormatConditions("QR@" + itemName, ret);

            // Templates are replaced from the DAL before Base is added; HasTemplate is set here
            // and recalculated by AddTemplateBase.
            var templates = dal.GetTemplates(itemName, TemplateType.DataQuery);
            ret.Templates = templates;
            ret.HasTemplate = templates.Count > 0;
            AddTemplateBase(ret);
            AddExcelTemplatesDataQuery(ret);
            return VerifyConfig(ret, itemName);
        }

        /// <summary>
        /// Restituisce la PivotDataQueryConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static PivotDataQueryConfig GetPivotDataQueryConfig(string itemName)
        {
            // Pivot queries reuse the DataQuery template type, so they load the same templates as
            // a data query with the same item name.
            IAppConfigDAL dal = CreateAppConfigDAL();
            PivotDataQueryConfig ret = ExtensionConfig.Current.GetPivotDataQueryConfig(itemName);
            var templates = dal.GetTemplates(itemName, TemplateType.DataQuery);
            ret.Templates = templates;
            ret.HasTemplate = templates.Count > 0;
            AddTemplateBase(ret);
            AddExcelTemplatesPivotDataQuery(ret);
            // A pivot setting saved for the current user replaces the default only when one
            // exists; otherwise the builder's default stays.
            var setting = CreatePivotDataQuerySettingDAL().GetPivotSetting(itemName, UserContextCore.Current.User);
            if (setting != null)
            {
                ret.DefaultSetting = setting;
            }

            return VerifyConfig(ret, itemName);
        }

        /// <summary>
        /// Restituisce la ExcelDataQueryConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static ExcelDataQueryConfig GetExcelDataQueryConfig(string itemName)
        {
            // Same steps as GetDataQueryConfig without the SQL parameter parsing or user grids,
            // using ExcelDataQuery templates.
            IAppConfigDAL dal = CreateAppConfigDAL();
            ExcelDataQueryConfig ret = ExtensionConfig.Current.GetExcelDataQueryConfig(itemName);
            var templates = dal.GetTemplates(itemName, TemplateType.ExcelDataQuery);
            ret.Templates = templates;
            ret.HasTemplate = templates.Count > 0;
            AddTemplateBase(ret);
            AddExcelTemplatesExcelDataQuery(ret);
            return VerifyConfig(ret, itemName);
        }

        /// <summary>
        /// Aggiunge i modelli Excel collegati all'opzione per l'Export di DataQUery
        /// </summary>
        /// <param name="config">Configurazione</param>
        private static void AddExcelTemplatesPivotDataQuery(PivotDataQueryConfig config)
        {
            // A new UserExcelTemplateDAL is created on each call; the export template names are
            // looked up by the config's ItemName.
            IExcelTemplateDAL dal = new UserExcelTemplateDAL();
            config.ExportExcelTemplates = dal.GetExcelTemplateName(config.ItemName);
        }

        /// <summary>
        /// Aggiunge i modelli Excel collegati all'opzione per l'Excel di DataQuery
        /// </summary>
        /// <param name="config">Configurazione</param>
        private static void AddExcelTemplatesExcelDataQuery(ExcelDataQueryConfig config)
        {
            // Same lookup as the pivot version, applied to an Excel data query config.
            IExcelTemplateDAL dal = new UserExcelTemplateDAL();
            config.ExportExcelTemplates = dal.GetExcelTemplateName(config.ItemName);
        }

        /// <summary>
        /// Aggiunge i modelli Excel collegati all'opzione per l'Export di DataQuery
        /// </summary>
        /// <param name="config">Configurazione</param>
        private static void AddExcelTemplatesDataQuery(DataQueryConfig config)
        {
            // Same lookup, applied to a plain data query config.
            IExcelTemplateDAL dal = new UserExcelTemplateDAL();
            config.ExportExcelTemplates = dal.GetExcelTemplateName(config.ItemName);
        }

        /// <summary>
        /// Restituisce la WizardConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static WizardConfig GetWizardConfig(string itemName)
        {

            // Same shape as GetActionViewConfig: database first, otherwise the extension builder
            // with Wizard templates, then the same decoration.
            IAppConfigDAL dal = CreateAppConfigDAL();
            WizardConfig ret = dal.GetWizardConfig(itemName);
            if (ret != null)
            {
                ExtensionConfig.Current.AddExtension(ret);
            }
            else
            {
                var templates = dal.GetTemplates(itemName, TemplateType.Wizard);
                ret = ExtensionConfig.Current.GetWizardConfig(itemName, templates);
            }

            AddTemplateBase(ret);
            AddUserGridDefinitions(itemName, ret);
            ApplyWidgetSelection(itemName, ret);
            AddUserFormatConditions(itemName, ret);

            return VerifyConfig(ret, itemName);
        }

        /// <summary>
        /// Verifica che la configurazione sia presente
        /// </summary>
        /// <typeparam name="T">Tipo della configurazione</typeparam>
        /// <param name="config">Configurazione</param>
        private static T VerifyConfig<T>(T config, string itemName)
        {
            // typeof(T) is the declared type argument, so the message names, for example,
            // CardConfig even when the instance would have been an AutoCardConfig.
            if (config is null)
            {
                throw new NullConfigException("Config non valido (tipologia: " + typeof(T).Name + " opzione: " + itemName + ")\r\nNel caso di opzioni automatiche controllare le impostazioni dalle maschere del configuratore");
            }
            return config;
        }

        /// <summary>
        /// Verifica che la config DataLayerConfig sia presente e abbia un QualifiedName
        /// </summary>
        /// <param name="config">Configurazione</param>
        private static DataLayerConfig VerifyDataLayerConfig(DataLayerConfig config, string dalName)
        {
            // A config whose QualifiedName is empty or whitespace is rejected with the same
            // message as a missing one.
            if (config is null)
            {
                throw new NullConfigException("Config non valido (tipologia: " + typeof(DataLayerConfig).Name + " opzione: " + dalName + ")\r\nControllare le impostazioni di configurazione");
            }
            if (String.IsNullOrWhiteSpace(config.QualifiedName))
            {
                throw new NullConfigException("Config non valido (tipologia: " + typeof(DataLayerConfig).Name + " opzione: " + dalName + ")\r\nControllare le impostazioni di configurazione");
            }
            return config;
        }

        /// <summary>
        /// Restituisce la ReportConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static ReportConfig GetReportConfig(string itemName)
        {
            // Reports cache the finished object: script extensions, the Base template and format
            // conditions are all applied before serialization. A cache hit returns them without
            // recomputing, and the format conditions stored are those of the user in the key.
            String cacheKey = null;
            ReportConfig certConfig = null;
            if (IsUserLogged())
            {
                cacheKey = GetCacheKey(itemName, UserContext.Current.User);
                if (mCacheReportConfig.ContainsKey(cacheKey))
                {
                    certConfig = JsonHelper.Deserialize<ReportConfig>(mCacheReportConfig[cacheKey]);
                }
            }

            ReportConfig ret = certConfig;
            if (ret == null)
            {
                IAppConfigDAL dal = CreateAppConfigDAL();
                ret = dal.GetReportConfig(itemName);
                if (ret != null)
                {
                    ExtensionConfig.Current.AddExtension(ret);
                }
                else
                {
                    // Templates are loaded before the menu lookup, so they are passed to whichever
                    // builder is chosen.
                    MenuItemConfig itemMenu = ExtensionConfig.Current.GetMenuItem(itemName);
                    var templates = dal.GetTemplates(itemName, TemplateType.Report);
                    if (itemMenu is null)
                    {
                        itemMenu = ScriptConfig.Current.GetMenuItem(itemName);
                    }
                    if (!itemMenu.IsAuto)
                    {
                        ret = ExtensionConfig.Current.GetReportConfig(itemName, templates);
                    }
                    else
                    {
                        ret = ExtensionConfig.Current.GetAutoReportConfig(itemName, templates);
                    }
                    if (ret == null)
                    {
                        ret = ScriptConfig.Current.GetReportConfig(itemName, templates);
                    }
                }

                // Unlike cards, reports found in the database also receive script extensions,
                // unless the request is marked as configurator.
                if (UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") == null)
                {
                    ScriptConfig.Current.AddExtension(ret);
                }

                AddTemplateBase(ret);
                AddUserFormatConditions(itemName, ret);

                if (!String.IsNullOrEmpty(cacheKey))
                {
                    mCacheReportConfig[cacheKey] = JsonHelper.Serialize(ret);
                }
            }

            return VerifyConfig(ret, itemName);
        }

        /// <summary>
        /// Restituisce tutte le ReportScheduleEntity
        /// </summary>
        public static List<ReportScheduleEntity> GetAllReportScheduleEntities()
        {
            // Passes straight through to the DAL, with no caching.
            return CreateAppConfigDAL().GetAllReportSchedules();
        }

        /// <summary>
        /// Restituisce le ReportScheduleEntity del report
        /// </summary>
        /// <param name="reportItemName">Nome report</param>
        public static List<ReportScheduleEntity> GetReportScheduleEntities(string reportItemName)
        {
            // Passes straight through to the DAL for one report, with no caching.
            return CreateAppConfigDAL().GetReportSchedules(reportItemName);
        }

        /// <summary>
        /// Restituisce la EDIConfig corrispondente all'itemName
        /// </summary>
        /// <param name="itemName">Nome item</param>
        public static EDIConfig GetEDIConfig(string itemName)
        {
            String cacheKey = null;
            EDIConfig retConfig = null;
            if (IsUserLogged())
            {
                // The key is built without a user, unlike the other getters here, although caching
                // still requires a logged-in user.
                cacheKey = GetCacheKey(itemName, null);
                if (mCacheEDIConfig.ContainsKey(cacheKey))
                {
                    retConfig = JsonHelper.Deserialize<EDIConfig>(mCacheEDIConfig[cacheKey]);
                }
            }

            EDIConfig ret = retConfig;
            if (ret == null)
            {
                ret = CreateAppConfigDAL().GetEDIConfig(itemName);
                if (ret != null)
                {
                    ExtensionConfig.Current.AddExtension(ret);
                }
                else
                {
                    // The extension builder is the only fallback; EDI has no script or template
                    // step.
                    ret = ExtensionConfig.Current.GetEDIConfig(itemName);
                }

                if (!String.IsNullOrEmpty(cacheKey))
                {
                    mCacheEDIConfig[cacheKey] = JsonHelper.Serialize(ret);
                }
            }

            return VerifyConfig(ret, itemName);
        }

        /// <summary>
        /// Restituisce la DataListConfig corrispondente all'itemName del Loader collegato
        /// </summary>
        /// <param name="cardItemName">Nome loader collegato alla DataList</param>
        public static DataListConfig GetDataListConfig(string cardItemName)
        {
            // Delegates to the shared core with false as its flag argument.
            return GetDataListConfigCore(cardItemName, false);
        }
    }
}
