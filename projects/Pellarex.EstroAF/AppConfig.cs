/*
 * Static entry point for application configuration reads and writes. Each public method gets a
 * data-access object, usually from CreateAppConfigDAL, which picks the configurator or the regular
 * SQL implementation from the current user context, and forwards the call to it. Several lookups
 * then merge in data from ExtensionConfig.Current and ScriptConfig.Current, either adding to what
 * the DAL returned or standing in when it found nothing. Database sources, grid definitions,
 * format conditions, parameters and UI user settings pass through static caches shared by all
 * callers; four of these hold JSON text, so each hit returns a fresh copy, while saves drop or
 * replace the affected entries.
 */
using System;
using System.Linq;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Pellarex.EstroAF
{
    public static partial class AppConfig
    {
        #region MENU & MENUITEM

        /// <summary>
        /// Builds the menu below parentFolder in four steps: catalog items from the DAL plus
        /// extension items, then script items of type None hung under parents already present, then
        /// typed script items placed by parent or enabled area, and finally a sort. TreeLevel
        /// carries the depth, and -1 marks an item that could not be placed; such items are left
        /// out of the result.
        /// </summary>
        public static List<MenuItemConfig> GetMenuTree(string parentFolder, string user, bool allCustomItems, string dbsource)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            #region MenuItem da catalogo

            // ret is the working list: every later step looks up parents in it and appends to it,
            // so items placed earlier can act as parents for items placed later.
            List<MenuItemConfig> ret = dal.GetMenuTree(parentFolder, user, allCustomItems, dbsource, false);
            
            ExtensionConfig.Current.AddExtension(ret);

            // Reperisce l'area dell'elemento di inizio caricamento
            string parentArea = "";
            // parentArea selects which extension items are loaded below. With allCustomItems it
            // stays empty; otherwise it is the Area of the first returned item, or the area the
            // DAL reports for parentFolder when nothing was returned.
            if (!allCustomItems)
                if (ret != null && ret.Count > 0)
                    parentArea = ret[0].Area;
                else
                    parentArea = dal.GetMenuItemArea(parentFolder);

            #endregion

            #region MenuItem script di progetto o script xml

            // gli script devono essere considerati all'avvio per determinare l'elenco completo dei folder
            List<MenuItemConfig> fromScriptItems = ExtensionConfig.Current.GetMenuItemList(parentArea);

            // ScriptConfig adds its items to the same list, so script items go through the same
            // split and placement as extension items.
            ScriptConfig.Current.AddExtension(fromScriptItems);

            #endregion

            #region MenuItem Personali

            // Names of the user's personal items; a typed item is flagged IsMyMenu below when its
            // Name is in this list, compared exactly.
            List<string> personalMenuItems = dal.ReadMyMenuItems();

            #endregion

            #region Inserisce gli item con padre noto a DB e applicazione GUI

            // Elenco completo da aggiungere ordinati dall'elemento senza padre
            List<MenuItemConfig> typedItems = fromScriptItems.Where(a => a.Type != ItemType.None).ToList();

            // elenco item con parte che inizia da icona personalizzata
            // non devono mai essere verificate le relazioni con il padre
            List<MenuItemConfig> leafCustomItems = fromScriptItems.Where(a => a.Type == ItemType.None).ToList();

            //Affinchè possa avvenire l'aggiunta l'item deve assumere il valore TreeLevel >= 0
            int totItems = leafCustomItems.Count;
            // Each pass places at most one LeafCustom item and then restarts. With n items, n
            // passes are enough to place every item whose parent is parentFolder or is already in
            // ret, whatever their order. Items whose parent never shows up stay in leafCustomItems and are
            // dropped.
            for (int i = 0; i < totItems && leafCustomItems.Count > 0; i++)
            {
                // Parents are looked up only in ret, which at this point holds catalog and
                // extension items plus LeafCustom items placed in earlier passes. Typed script
                // items are added only in the next region, so a LeafCustom item cannot hang under
                // one of them.
                foreach (MenuItemConfig menuItem in leafCustomItems)
                {
                    // Verifico se padri item da aggiungere coincidono con item passato
                    if (menuItem.Parent == parentFolder)
                        menuItem.TreeLevel = 0;
                    else
                    {
                        // recupero il padre se è noto per poter aggiungere l'item
                        MenuItemConfig itemparent = ret.FirstOrDefault(a => a.Name == menuItem.Parent);

                        // inserire il nuovo item quando il padre è stato inserito
                        if (itemparent != null)
                            menuItem.TreeLevel = Convert.ToInt16(itemparent.TreeLevel + 1);
                    }

                    // An item that matched neither parentFolder nor a parent in ret keeps its
                    // incoming TreeLevel and stays in the list for the next pass.
                    if (menuItem.TreeLevel != -1)
                    {
                        ret.Add(menuItem);
                        leafCustomItems.Remove(menuItem);
                        // The break is required. Adding to ret and removing from leafCustomItems while
                        // iterating leafCustomItems would make the next MoveNext throw
                        // InvalidOperationException.
                        break;
                    }
                }
            }

            #endregion

            #region Inserisce l'elenco item da aggiungere rimanenti

            // Area names used as a fallback parent for typed items whose Parent is not an item
            // already in ret.
            List<string> enabledAreas = ExtensionConfig.Current.GetEnabledAreas();

            //Affinchè possa avvenire l'aggiunta l'item deve assumere il valore TreeLevel >= 0
            foreach (MenuItemConfig menuItem in typedItems)
            {
                // Typed items with a blank Parent, or with Parent "root" in any case, are skipped
                // entirely: they are not added and their IsMyMenu flag is not set.
                if (string.IsNullOrWhiteSpace(menuItem.Parent))
                {
                    continue;
                }
                if (menuItem.Parent.ToLower().Equals("root"))
                {
                    continue;
                }

                // Resetting to -1 means only the parent lookup below can place the item, whatever
                // TreeLevel it arrived with.
                menuItem.TreeLevel = -1; //  forzo un valore  -1  per inizializzare

                if (!string.IsNullOrEmpty(menuItem.Parent))
                {
                    if (menuItem.Parent.ToLower() == "root")
                        menuItem.TreeLevel = 0;
                    else
                    {
                        // recupero il padre se è noto per poter aggiungere l'item
                        MenuItemConfig itemparent =
                            ret.FirstOrDefault(a => a.Name == menuItem.Parent);

                        // inserire il nuovo item quando il padre è stato inserito
                        if (itemparent == null)
                        {
                            // Area names are matched case-insensitively; a match makes the item a
                            // top-level entry of that area.
                            if(enabledAreas.Any(a=>a.ToLower() == menuItem.Parent.ToLower()))
                            {
                                menuItem.TreeLevel = 0;
                                if (menuItem.IsFromScript && String.IsNullOrEmpty(menuItem.Area))
                                {
                                    // Only script items with no Area take it, spelled as in
                                    // enabledAreas rather than as in Parent.
                                    menuItem.Area = enabledAreas.First(a => a.ToLower() == menuItem.Parent.ToLower());
                                }
                            }
                        }
                        else
                        {
                            // One level below the parent, e.g. parent TreeLevel 0 gives 1 and 1
                            // gives 2; a missing Area is inherited from the parent.
                            // Convert.ToInt16 throws OverflowException above 32767.
                            menuItem.TreeLevel = Convert.ToInt16(itemparent.TreeLevel + 1);
                            if (string.IsNullOrEmpty(menuItem.Area))
                            {
                                menuItem.Area = itemparent.Area;
                            }
                        }
                    }
                }

                // Only items from typedItems that reach this point get the personal-menu flag. LeafCustom
                // items from leafCustomItems keep whatever IsMyMenu they already had.
                menuItem.IsMyMenu = personalMenuItems.Contains(menuItem.Name);

                // Items still at -1, i.e. with neither a known parent nor an enabled area, are
                // dropped.
                if (menuItem.TreeLevel != -1)
                {
                    ret.Add(menuItem);
                }
            }

            #endregion

            // Sorting with MenuItemComparer returns a new list; ret itself keeps insertion order.
            return ret.OrderBy(a => a, new AppConfigDAL.MenuItemComparer<MenuItemConfig>()).ToList();
        }

        /// <summary>
        /// Shortcuts from the DAL, passed to ExtensionConfig.AddExtension; the list handed to it is
        /// the one returned.
        /// </summary>
        public static List<NavigatorNewItemShortcut> GetShortcuts()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            List<NavigatorNewItemShortcut> ret = dal.GetShortcuts();

            ExtensionConfig.Current.AddExtension(ret);

            return ret;
        }

        public static MenuItemConfig GetMenuItem(string itemName)
        {
            // Uses the user of the current context.
            return GetMenuItem(itemName, UserContext.Current.User);
        }

        /// <summary>
        /// Resolves an item in order: the database when a user is logged in, then the modal items,
        /// then ExtensionConfig; the first non-null result wins, and null means no source has it.
        /// </summary>
        public static MenuItemConfig GetMenuItem(string itemName, string user)
        {
            MenuItemConfig ret = null;

            //DB 
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            if (IsUserLogged())
            {
                // In configurator mode the DAL is queried directly for this user; the user
                // argument is used only on this path.
                if (UserContext.Current.ExistData("IsConfigurator"))
                    ret = dal.GetMenuItem(itemName, user);
                else
                {
                    // Otherwise the item comes from GetAllMenuItems for the context's database
                    // source, matched case-insensitively; the first match wins.
                    ret = GetAllMenuItems(UserContext.Current.DatabaseInfo.DBSource).FirstOrDefault(a => a.Name.ToLower() == itemName.ToLower());

                    if (ret != null)
                        ret = JsonHelper.Deserialize<MenuItemConfig>(
                            JsonHelper.Serialize(ret, null), null);
                }
            }

            //MEMORIA - MENU' MODALE
            if (ret == null)
                ret = GetAvailableModalItem().FirstOrDefault(a => a.Name.ToLower() == itemName.ToLower());

            //Cerca elemento di menu in configurazione riservata
            if (ret == null)
                ret = ExtensionConfig.Current.GetMenuItem(itemName);

            return ret;
        }
        
        /// <summary>
        /// Main folders from the DAL, with area visibility for the context tenant and user passed
        /// to ExtensionConfig together with the list that is returned.
        /// </summary>
        public static List<AreaInfo> GetMenuMainFolders()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            // Elenco completo dei nomi di folder
            List<AreaInfo> ret = dal.GetMenuMainFolders();

            // Reperimento area visibilities
            List<AreaVisibility>
                areaVisibilityList = dal.GetAreaVisibility(UserContextCore.Current.IdTenant, UserContext.Current.User);

            ExtensionConfig.Current.AddExtension(ret, areaVisibilityList);

            return ret;
        }

        public static List<MenuOptionInfo> GetMenuOptions()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetMenuOptions();
        }

        #endregion

        #region MyAf

        public static List<MenuItemConfig> MenuReadMyMenu()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            // allCustomItems is true, so GetMenuTree loads extension items with an empty area;
            // only items flagged IsMyMenu are kept, ordered by Description.
            List<MenuItemConfig> temp = GetMenuTree("Root", UserContext.Current.User, true, UserContext.Current.DatabaseInfo.DBSource);

            return temp
                .Where(a => a.IsMyMenu)
                .OrderBy(a => a.Description)
                .ToList()
                .OrderBy(a => a.Description)
                .ToList();
        }

        public static void AddToMyMenu(MenuItemConfig menuItem)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.AddToMyMenu(menuItem);
        }

        public static void RemoveFromMyMenu(MenuItemConfig menuItem)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.RemoveFromMyMenu(menuItem);
        }

        #endregion

        #region WEB SERVICE

        /// <summary>
        /// Looks in the database first; ExtensionConfig is consulted only when the DAL returns
        /// null.
        /// </summary>
        public static WSConfig GetWSConfig(String serviceName)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            WSConfig ret = dal.GetWSConfig(serviceName);

            return ret ?? ExtensionConfig.Current.GetWSConfig(serviceName);
        }

        #endregion

        #region USER ATTIVITA

        /// <summary>
        /// This region and the user region below mostly forward calls to a DAL created for each
        /// call, so they follow the configurator or regular mode of the current context.
        /// </summary>
        public static List<UserPostit> GetUserPostit(string user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserPostit(user);
        }

        public static void UpdateUserPostit(UserPostit userPostit)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.UpdateUserPostit(userPostit);
        }

        public static List<UserReminder> GetUserReminder(string user, bool allReminder)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserReminder(user, allReminder);
        }

        public static void UpdateUserReminder(UserReminder userReminder)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.UpdateUserReminder(userReminder);
        }

        public static List<UserReminder> DeleteExpiredUserReminder(string user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.DeleteExpiredUserReminder(user);
        }

        public static List<UserFeed> GetUserFeed(string user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserFeed(user);
        }

        public static void UserUpdateFeed(UserFeed userFeed)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.UserUpdateFeed(userFeed);
        }

        #endregion

        #region USER & GROUPS

        public static void UpdateUser(UserEntity user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.UpdateUser(user);
        }

        public static List<DatabaseInfo> GetUserDbSources(string user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserDbSources(user);
        }

        public static List<DatabaseInfo> GetDBSources(int idTenant)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetDBSources(idTenant);
        }

        /// <summary>
        /// Returns the database source for a tenant, going through mCacheDBSource only while a user
        /// is logged in.
        /// </summary>
        public static DatabaseInfo GetDBSource(string dbSource, int idTenant)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            DatabaseInfo dbinfo = null;

            string cacheKey = null;

            if (IsUserLogged())
            {
                // Upper-casing folds case, e.g. tenant 3 and "Prod" give "@DBINFO#3#PROD", the
                // same key as "prod".
                cacheKey = ("@dbinfo#" + idTenant + "#" + dbSource).ToUpper();
                if (mCacheDBSource.ContainsKey(cacheKey))
                {
                    // Cached values are JSON text, so every hit returns a new object that the
                    // caller may change freely.
                    dbinfo = JsonHelper.Deserialize<DatabaseInfo>(mCacheDBSource[cacheKey], null);
                }
            }

            if (dbinfo == null)
            {
                dbinfo = dal.GetDBSource(dbSource, idTenant);

                // Null results are not cached, so a missing source reaches the DAL on every call;
                // with no user logged in, cacheKey stays null and nothing is stored.
                if (!string.IsNullOrEmpty(cacheKey) && dbinfo != null)
                    mCacheDBSource[cacheKey] = JsonHelper.Serialize(dbinfo, null);
            }

            return dbinfo;
        }

        public static List<FunctionalityEntity> GetDBSourceFunctionality(string dbSource)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetDBSourceFunctionality(dbSource);
        }

        public static UserEntity GetUser(string user)
        {
            // Tenant taken from UserContextCore.
            return GetUser(user, UserContextCore.Current.IdTenant);
        }

        public static UserEntity GetUser(string user, int IdTenant)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUser(user, IdTenant);
        }

        public static List<UserEntity> GetUsers()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUsers();
        }

        public static string GetUserPassword(string user, int idTenant)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserPassword(user, idTenant);
        }

        public static List<GroupEntity> GetUserGroups(string user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserGroups(user);
        }

        public static List<GroupEntity> GetGroups()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetGroups();
        }

        public static List<AreaSecurity> GetUserAreaSecurity(string user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserAreaSecurity(user);
        }

        public static List<MenuSecurity> GetUserMenuSecurity(string user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserMenuSecurity(user);
        }

        public static Rights GetUserSecurity(string user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserSecurity(user);
        }

        /// <summary>
        /// Reperisce la password dell'utente cloud dall'utente associato
        /// </summary>
        public static string GetCloudUserPassword(string user, string cloudUser)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetCloudUserPassword(user, cloudUser);
        }

        public static System.Data.DataTable GetModuleInfo()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetModuleInfo();
        }

        public static List<UserPropertyEntity> GetUserProperty(string user, string dbSource)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserProperty(user, dbSource);
        }

        #region TFA

        /// <summary>
        /// The TFA methods forward to the DAL; the parameterless ones rely on the DAL to work out
        /// tenant and user.
        /// </summary>
        public static string GetUserTFAKey(int idTenant, string user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetUserTFAKey(idTenant, user);
        }

        public static TFAConfig LoginRequiresTFA(int idTenant, string user, string clientName)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.LoginRequiresTFA(idTenant, user, clientName);
        }

        public static void RegisterAuthenticatedMachine()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.RegisterAuthenticatedMachine();
        }

        public static string SetupTFA()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.SetupTFA();
        }

        public static void EnableTFA()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.EnableTFA();
        }

        public static void DisableTFA(int idTenant, string user)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.DisableTFA(idTenant, user);
        }

        #endregion

        #endregion

        #region LOGS

        public static void UpdateLogUsers(int idTenant, string userName, string dbSource, bool success, string ipAddress,
            string clientName, string message = null)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.UpdateLogUsers(idTenant, userName, dbSource, success, ipAddress, clientName, message);
        }

        public static void CleanLogUsers(int idTenant)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.CleanLogUsers(idTenant);
        }

        public static void CleanNotifications(int idTenant)
        {
            // Uses the DAL method CleanNotification.
            var dal = CreateAppConfigDAL();

            dal.CleanNotification(idTenant);
        }

        public static void UpdateLogServices(int idTenant, string userName, string dbSource, string itemName, string pkValue, int serviceType, int actionType)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.UpdateLogServices(idTenant, userName, dbSource, itemName, pkValue, serviceType, actionType);
        }

        public static void CleanLogServices(int idTenant)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            dal.CleanLogServices(idTenant);
        }

        #endregion

        #region Widget
        public static bool SaveWidgetSelection(string itemName, List<string> selectedWidgets)
        {
            // Widget selections use their own DAL, independent of configurator mode.
            var dal = CreateUserWidgetSelectionDAL();
            return dal.SetUserSelection(itemName, selectedWidgets);
        }

        #endregion

        #region Grid

        /// <summary>
        /// Reperimento UserGridDefinitions di 1 itemName, unico valore in cache sempre usato
        /// </summary>
        public static UserGridDefinitions GetUserGridDefinitions(string itemName)
        {
            // Key built by GetCacheKey from itemName and "<user>#UserGridDefinitions" for the
            // context user, so Save and Clear must build it the same way for their invalidation to
            // hit.
            string cacheKey = GetCacheKey(itemName, UserContext.Current.User + "#" + nameof(UserGridDefinitions));

            if (mCacheUserGridDefinitions.ContainsKey(cacheKey))
            {
                // Returns a fresh copy on every hit; unlike GetDBSource, this cache is used
                // whether or not a user is logged in.
                return JsonHelper.Deserialize<UserGridDefinitions>(mCacheUserGridDefinitions[cacheKey], null);
            }

            var dal = CreateUserGridDefinitionDAL();
            UserGridDefinitions ret = dal.GetColumnDefinitions(itemName, UserContext.Current.User);
            // The DAL result is serialized and stored without a null check.
            if (!string.IsNullOrEmpty(cacheKey))
                mCacheUserGridDefinitions[cacheKey] = JsonHelper.Serialize(ret, null);
            return ret;
        }

        public static bool SaveUserGridDefinitions(string itemName, string propertyName,
            List<string> userNameList, List<UserColumnDefinitionInfo> userColumnDefintionInfo, UserGridSettings userGridSettings)
        {
            var dal = CreateUserGridDefinitionDAL();

            var ret = dal.SetColumnDefinitions(itemName, propertyName, userNameList, userColumnDefintionInfo, userGridSettings);

            // Cache entries are touched only when the DAL reports success; a failed save leaves
            // them as they were.
            if (ret)
            {
                //Cancella i valori di cache degli utenti impattati
                if (UserContext.Current != null)
                {
                    // Drops the entry of each user whose definitions were written, so their next
                    // read reloads from the DAL.
                    foreach (var user in userNameList)
                    {
                        var key = GetCacheKey(itemName, user + "#" + nameof(UserGridDefinitions));
                        if (mCacheUserGridDefinitions.ContainsKey(key))
                        {
                            string config = null;
                            mCacheUserGridDefinitions.TryRemove(key, out config);
                        }
                    }
                }
                else
                {
                    // Without a user context, the whole grid definition cache is emptied.
                    mCacheUserGridDefinitions.Clear();
                }
            }
            return ret;
        }

        public static bool ClearUserGridDefinitions(string itemName, string propertyName, string userName)
        {
            var dal = CreateUserGridDefinitionDAL();

            var key = GetCacheKey(itemName, userName + "#" + nameof(UserGridDefinitions));

            // The cache entry is removed before the DAL call, so it is gone even if the delete
            // fails, and the next read reloads.
            ClearConfigCache(mCacheUserGridDefinitions, key);

            return dal.ClearColumnDefinitions(itemName, propertyName, userName);
        }

        public static Dictionary<string, UserGridDefinitions> GetUserGridSettings(string itemName, string propertyPath)
        {
            var dal = CreateUserGridDefinitionDAL();

            return dal.GetUserGridSettings(itemName, propertyPath);
        }

        #endregion

        #region Escalation

        public static Dictionary<string, List<UserFormatCondition>> GetUserFormatConditionsByPropertyPath(string itemName, string propertyPath)
        {
            var dal = CreateUserFormatConditionDAL();
            return dal.GetFormatConditionsByPropertyPath(itemName, propertyPath);
        }

        public static List<UserFormatCondition> SaveFormatCondition(string itemName, string propertyPath, List<string> userList, List<UserFormatCondition> conditions)
        {
            var dal = CreateUserFormatConditionDAL();
            // Same invalidation scheme as SaveUserGridDefinitions, with the
            // "#UserFormatConditions" suffix that GetFormatConditions also uses.
            if (dal.SetFormatConditions(itemName, propertyPath, userList, conditions))
            {
                //Cancella i valori di cache degli utenti impattati
                if (UserContext.Current != null)
                {
                    foreach (var user in userList)
                    {
                        var key = GetCacheKey(itemName, user + "#UserFormatConditions");
                        if (mCacheUserFormatConditions.ContainsKey(key))
                        {
                            string config = null;
                            mCacheUserFormatConditions.TryRemove(key, out config);
                        }
                    }
                }
                else
                {
                    mCacheUserFormatConditions.Clear();
                }
            }
            // The result is the context user's list, reloaded through GetFormatConditions after
            // invalidation; without a context it is null.
            return UserContext.Current != null ? GetFormatConditions(itemName, UserContext.Current.User) : null;
        }

        public static List<UserFormatCondition> GetFormatConditions(string itemName, string user)
        {
            // The key is built from the context user and the literal suffix
            // "#UserFormatConditions"; the DAL is queried with the user argument.
            var cacheKey = GetCacheKey(itemName, UserContext.Current.User + "#UserFormatConditions");

            if (mCacheUserFormatConditions.ContainsKey(cacheKey))
            {
                // Returns a new deserialized list on each hit; the result is stored below without
                // a null check.
                return JsonHelper.Deserialize<List<UserFormatCondition>>(mCacheUserFormatConditions[cacheKey], null);
            }

            var dal = CreateUserFormatConditionDAL();
            var ret = dal.GetFormatConditions(itemName, user);

            if (!string.IsNullOrEmpty(cacheKey))
                mCacheUserFormatConditions[cacheKey] = JsonHelper.Serialize(ret, null);

            return ret;
        }

        #endregion
        public static string GetLocaleMessage(int idMessage)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            string ret = string.Empty;

            // Ids below 30000 come from the database and the rest from ExtensionConfig, e.g. 29999
            // goes to the DAL and 30000 to the extension configuration.
            if (idMessage < 30000)
                ret = dal.GetLocaleMessage(idMessage);
            else
                ret = ExtensionConfig.Current.GetLocaleMessage(idMessage);

            return ret;
        }


        /// <summary>
        /// Returns a new DAL each call. With a context that holds IsConfigurator data it is
        /// ConfiguratorConfigSql, otherwise AppConfigSql, also when there is no context at all.
        /// </summary>
        private static AppConfigDAL.IAppConfigDAL CreateAppConfigDAL()
        {
            AppConfigDAL.IAppConfigDAL ret = null;

            if (UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") != null)
                ret = new AppConfigDAL.ConfiguratorConfigSql();
            else
            {
                ret = new AppConfigDAL.AppConfigSql();
            }

            return ret;
        }

        private static AppConfigDAL.IPivotDataQuerySettingDAL CreatePivotDataQuerySettingDAL()
        {
            return new AppConfigDAL.PivotDataQuerySettingDAL();
        }

        private static AppConfigDAL.IUserGridDefinitionDAL CreateUserGridDefinitionDAL()
        {
            return new AppConfigDAL.UserGridDefinitionDAL();
        }

        private static AppConfigDAL.IUserWidgetSelectionDAL CreateUserWidgetSelectionDAL()
        {
            return new AppConfigDAL.UserWidgetSelectionDAL();
        }

        private static AppConfigDAL.IUserFormatConditionDAL CreateUserFormatConditionDAL()
        {
            return new AppConfigDAL.UserFormatConditionDAL();
        }

        #region Service

        public static bool IsEmailServiceActive()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.IsEmailServiceActive();
        }

        public static bool IsAgentActive()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.IsAgentActive();
        }

        #endregion

        #region SelettoreView  - ApplicationConfig

        /// <summary>
        /// Code configurations from the DAL; the enrichment and checks below run only when a
        /// context exists and is not in configurator mode.
        /// </summary>
        public static List<CodeConfig> GetAllCodeConfig()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            List<CodeConfig> ret = dal.GetAllCodeConfig();

            if (UserContext.Current != null && UserContext.Current.GetData("IsConfigurator") == null)
            {
                //Per ogni CodeConfig li arricchisce e verifica la correttezza
                ExtensionConfig.Current.AddCodeConfigFromXml(ret);
                // Entries added by the XML and script sources are enriched and checked along with
                // the database ones.
                ScriptConfig.Current.AddExtension(ret);
                foreach (var entry in ret)
                {
                    // Catalog search keys without ListDescription are filled through the DAL,
                    // which changes the key objects in place.
                    foreach (var searchKey in entry.SearchKeys.Where(a =>
                        a.IsFromCatalog && a.ListDescription == null))
                    {
                        dal.FillSearchKey(searchKey);
                    }

                    if (entry == null || (entry != null && entry.SearchKeys.Count == 0))
                        throw new Exception("ViewName " + entry.ViewName + " non esistente o chiavi di ricerca non definite");
                    
                    // VerifyConfig checks each entry against its ViewName after its search keys
                    // have been filled.
                    VerifyConfig(entry, entry.ViewName);
                }
            }

            return ret;
        }

        public static List<UserGridDefinitions> GetAllCodeUserGridDefinitions()
        {
            // Column definitions for code browsers come straight from UserGridDefinitionDAL and
            // are not cached.
            var dal = new AppConfigDAL.UserGridDefinitionDAL();

            return dal.GetAllCodeBrowserColumnDefinitions();
        }

        public static UserGridDefinitions GetCodeUserGridDefinitions(string viewName)
        {
            var dal = new AppConfigDAL.UserGridDefinitionDAL();

            // Definitions for the context user and the given view.
            return dal.GetCodeBrowserColumnDefinitions(UserContext.Current.User, viewName);
        }

        #endregion

        #region Parameter
        /// <summary>
        /// Tenant parameters, cached only while a user is logged in.
        /// </summary>
        public static ParameterEntity GetParameter(int idTenant)
        {
            ParameterEntity entity = null;

            string cacheKey = null;

            if (IsUserLogged())
            {
                // The key depends only on what GetCacheKey adds to "_Parameters_", not on
                // idTenant.
                cacheKey = GetCacheKey("_Parameters_", null);
                if (mCacheParametri.ContainsKey(cacheKey))
                {
                    entity = JsonHelper.Deserialize<ParameterEntity>(mCacheParametri[cacheKey], null);
                }
            }


            if (entity == null)
            {
                entity = CreateAppConfigDAL().GetParameter(idTenant);

                // Unlike GetDBSource, a null result is stored as well.
                if (!string.IsNullOrEmpty(cacheKey))
                    mCacheParametri[cacheKey] = JsonHelper.Serialize(entity, null);
            }

            return entity;
        }

        public static void SetParameter(ParameterEntity entity)
        {
            // Writes through the DAL only; mCacheParametri is left as it is.
            CreateAppConfigDAL().SetParameter(entity);
        }

        #endregion

        #region User settings
        /// <summary>
        /// UI settings for the context user, cached as the object itself rather than JSON, so every
        /// hit returns the same instance.
        /// </summary>
        public static UIUserSettings GetUIUserSettings(string userName, int idTenant)
        {
            // The key comes from the current context, not from userName and idTenant.
            int key = GetUserSettingsCacheKey();
            if (mCacheUserSettings.TryGetValue(key, out var ret))
            {
                // State is reset on each hit, so changes a caller made to the shared instance
                // without saving are no longer marked as pending.
                ret.State = EntityState.Unchanged;

                return ret;
            }

            var dal = CreateAppConfigDAL();
            ret = dal.GetUIUserSettings(userName, idTenant);

            // TryAdd keeps an entry added by another thread in the meantime; null results are not
            // cached.
            if (ret != null) mCacheUserSettings.TryAdd(key, ret);

            return ret;
        }

        public static void SetUIUserSettings(UIUserSettings settings)
        {
            var dal = CreateAppConfigDAL();

            // The DAL write comes first; if it throws, the cache keeps the previous settings.
            dal.SetUIUserSettings(settings);

            // aggiorna cache
            int key = GetUserSettingsCacheKey();
            // The saved object itself becomes the cached instance, marked Unchanged.
            settings.State = EntityState.Unchanged;
            mCacheUserSettings[key] = settings;
        }

        private static int GetUserSettingsCacheKey()
        {
            // Hash of "#tenant#USER#", e.g. tenant 5 and "user1" give the hash of "#5#USER1#".
            // Without UserContextCore every call shares the key int.MinValue.
            return UserContextCore.Current != null
                ? $"#{UserContextCore.Current.IdTenant}#{UserContext.Current.User.ToUpper()}#".GetHashCode()
                : int.MinValue;
        }

        #endregion

        #region Tenant
        public static bool CheckIdTenantIsActive(int idTenant)
        {
            var tenant = CreateAppConfigDAL().GetTenant(idTenant);
            // False both when the tenant does not exist and when it is inactive.
            return tenant != null && tenant.IsActive;
        }

        public static List<TenantDeploymentEntity> GetAllTenants()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetAllTenants();
        }

        public static List<TenantDeploymentEntity> GetAllActiveTenants()
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetAllActiveTenants();
        }

        public static TenantDeploymentEntity GetTenant(int idTenant)
        {
            AppConfigDAL.IAppConfigDAL dal = CreateAppConfigDAL();

            return dal.GetTenant(idTenant);
        }
        #endregion

    }
}
