/*
 * Serves the framework's core server operations from one stateless engine. These cover
 * autocomplete queries, per-user grid and datalist view definitions, login and seat-counted user
 * sessions, queued e-mail, license upload, forwarding of errors and telemetry, hierarchy and
 * range-bound queries, chunked uploads and two-factor checks. Most methods open a fresh DataDB per
 * call, either on the AppConfig connection (sessions, licenses, logs) or on the current tenant
 * database, and take the user and tenant from UserContext and UserContextCore, so a context must
 * be set. The login builders encrypt their arguments with mKEY, and DecryptParameters reverses
 * them before a context provider runs. UpdateSession is the heartbeat: it also expires idle
 * sessions, stores client errors, periodically forwards errors and trims the working set. The only
 * shared state is the CacheManager entries keyed by this type and the static lock used for the
 * working-set flush.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Core;
using Google.Authenticator;

namespace Pellarex.EstroAF.Core
{
    public sealed class CoreEngine
    {
        /// <summary>
        /// Row cap for autocomplete. AutoComplete writes it into SqlSelectHelper.Top, so at most 10
        /// database matches come back, though Menu results are added afterwards without that cap.
        /// </summary>
        private const short TOP = 10;
        /// <summary>
        /// Shared key for the CryptHelper AES calls. The Login and ConfiguratorLogin builders
        /// encrypt each parameter with it and DecryptParameters decrypts with it, so both sides of
        /// the round trip must use the same value.
        /// </summary>
        private const string mKEY = "YOUR-ENCRYPTION-KEY";
        /// <summary>
        /// Idle limit in seconds. UpdateExpiredSession expires a Valid session once DATEDIFF in
        /// seconds from LastAccess exceeds it: last access 10:00:00 and now 10:05:01 gives 301 &gt;
        /// 300.
        /// </summary>
        public const int SESSION_TIMEOUT = 300;
        /// <summary>
        /// Age in days after which RemoveExpiredSession deletes expired or terminated rows.
        /// DATEDIFF(d) counts midnights crossed, so a row closed at 23:59 goes with the first login
        /// after midnight.
        /// </summary>
        public const int REMOVE_EXPIRED_TIMEOUT = 1;

        /// <summary>
        /// Static lock shared by all instances. It serialises the read-check-write of the last
        /// flush time in SafeFlushWoringSet, so two heartbeats cannot both flush.
        /// </summary>
        private static object SyncObject = new object();

        #region autoComplete
        /// <summary>
        /// Returns up to TOP rows of the query configured under queryName whose search field starts
        /// with text, plus matching script menu items for the Menu query. Result columns map by
        /// position: the first must be the search field, the optional second is the additional
        /// text, and columns 2 to 5 fill the remaining values.
        /// </summary>
        public List<AutoCompleteItem> AutoComplete(string queryName, string text, DataParameters parameters)
        {
            AutoCompleteConfig config = AppConfig.GetAutoCompleteConfig(queryName);
            DataDB db = null;
            DataTable table = new DataTable();
            DataParameters queryParameters;
            List<AutoCompleteItem> items;
            string firstValue, secondValue, thirdValue, fourthValue, fifthValue;
            // Queries flagged as config queries run on the AppConfig database and keep the
            // caller's parameters as given; all others run on tenant data.
            if (config.IsConfigDB)
            {
                db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            }
            else
            {
                // With OverrideDBSource in the context, the database comes from the tenant's
                // PARAMETRI row (TargetDBSource) instead of the session database. An empty
                // PARAMETRI result makes Rows[0] throw.
                if (UserContext.Current.ExistData("OverrideDBSource"))
                {
                    DataDB configDb = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
                    DataTable parametersTable = new DataTable();
                    configDb.ExecuteRead(parametersTable, "SELECT * FROM PARAMETRI WHERE IDTenant = @IDTenant ",
                                         new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
                    db = DataDBFactory.DBCreate(AppConfig.GetDBSource(DataTableHelper.GetField<string>(parametersTable.Rows[0], "TargetDBSource"),
                                                                      UserContextCore.Current.IdTenant));
                }
                else
                {
                    db = DataDBFactory.DBCreate();
                }
                // Tenant and deployment parameters are removed for data queries, so they neither
                // become WHERE conditions nor reach a procedure. The removal changes the caller's
                // collection in place.
                if (parameters != null && parameters.Contains("IDTenant"))
                {
                    parameters.Remove(parameters["IDTenant"]);
                }
                if (parameters != null && parameters.Contains("IDDeployment"))
                {
                    parameters.Remove(parameters["IDDeployment"]);
                }
            }
            // When the caller passes a collection, that same instance is used, so the search
            // parameter added below also ends up in the caller's collection.
            queryParameters = null;
            if (parameters != null)
            {
                queryParameters = parameters;
            }
            if (queryParameters == null)
            {
                queryParameters = new DataParameters();
            }
            if (config.IsStoredProcedure)
            {
                // Procedures receive the raw text under the search field's name and do their own
                // matching. The procedure name is the configured Sql without its first five
                // characters, so "exec MyProc" gives "MyProc".
                queryParameters.Add(new DataParameter(config.SearchField, DataType.String, text));
                string procedureName = config.Sql.Substring(5);
                db.ExecuteStoredProc(table, procedureName, queryParameters);
            }
            else
            {
                // Plain queries get a LIKE prefix match: text "ab" becomes "ab%", under the search
                // field's name. The configured WHERE is wrapped in parentheses before the AND, so
                // ORs inside it stay grouped.
                queryParameters.Add(new DataParameter(config.SearchField, config.SearchField, string.Empty, DataType.String, Operator.Like, text + "%"));
                SqlSelectHelper select = new SqlSelectHelper(config.Sql);
                select.Top = Convert.ToString(TOP);
                string where = DataParametersConverter.ToDbWhereStatement(queryParameters);
                if (string.IsNullOrEmpty(select.Where))
                {
                    select.Where = where;
                }
                else
                {
                    select.Where = "(" + select.Where + ") AND " + where;
                }
                string sql = select.Sql;
                // Duplicates are collapsed: if "distinct" appears nowhere in the statement, every
                // "select " in any case is rewritten to "select distinct ", subqueries included.
                if (!sql.ToLower().Contains("distinct"))
                {
                    sql = Regex.Replace(sql, "select ", "select distinct ", RegexOptions.IgnoreCase);
                }
                db.ExecuteRead(table, sql, queryParameters);
            }
            // Checks the shape of the result: the first column must be the search field, compared
            // case-insensitively against the trimmed configured name, or the configuration is
            // reported as wrong.
            if (table.Columns[0].ColumnName.ToLower() != config.SearchField.ToLower().Trim())
            {
                throw new Exception(new TextItem("Configurazione errata per autocomplete '{0}': la prima colonna della query deve essere il searchField ('{1}')", -1,
                                                 new string[] { queryName, config.SearchField }).Text);
            }
            // When an additional text field is configured it must be the second column; a
            // one-column result fails here as well.
            if (!string.IsNullOrEmpty(config.AdditionTextField))
            {
                if (table.Columns.Count == 1 || table.Columns[1].ColumnName.ToLower() != config.AdditionTextField.ToLower())
                {
                    throw new Exception(new TextItem("Configurazione errata per autocomplete '{0}': se AdditionalTextField è definito deve essre la seconda colonna della query", -1,
                                                     new string[] { queryName }).Text);
                }
            }
            // One flag applies to every item, including the menu items added below.
            bool isAdditionalTextVisible = !string.IsNullOrEmpty(config.AdditionTextField);
            items = new List<AutoCompleteItem>();
            firstValue = null;
            secondValue = null;
            thirdValue = null;
            fourthValue = null;
            fifthValue = null;
            // Each row fills up to five values. FirstValue is read by name and the rest by
            // position 1 to 4, and a missing column gives an empty string: a three-column row sets
            // FourthValue and FifthValue to "".
            foreach (DataRow row in table.Rows)
            {
                firstValue = Convert.ToString(row[config.SearchField]);
                secondValue = row.Table.Columns.Count > 1 ? Convert.ToString(row[1]) : string.Empty;
                thirdValue = row.Table.Columns.Count > 2 ? Convert.ToString(row[2]) : string.Empty;
                fourthValue = row.Table.Columns.Count > 3 ? Convert.ToString(row[3]) : string.Empty;
                fifthValue = row.Table.Columns.Count > 4 ? Convert.ToString(row[4]) : string.Empty;
                items.Add(new AutoCompleteItem
                {
                    FirstValue = firstValue,
                    SecondValue = secondValue,
                    ThirdValue = thirdValue,
                    FourthValue = fourthValue,
                    FifthValue = fifthValue,
                    ShowAdditionalText = isAdditionalTextVisible
                });
            }
            // The Menu query also searches script-generated menu items by case-insensitive
            // substring of their description, not by prefix. Each hit carries its parent folder's
            // description (null without a folder), its name and its type as a number; FifthValue
            // stays null and TOP does not apply.
            if (queryName == "Menu")
            {
                List<MenuItemConfig> allMenuItems = AppConfig.GetMenuTree("Root", UserContext.Current.User, false, UserContext.Current.DatabaseInfo.DBSource);
                items.AddRange(allMenuItems
                    .Where(a => a.IsFromScript && a.Description.ToLower().Contains(text.ToLower()))
                    .Select(a =>
                    {
                        MenuItemConfig folder = allMenuItems.FirstOrDefault(b => b.IsFolder && b.Name == a.Parent);
                        return new AutoCompleteItem
                        {
                            FirstValue = a.Description,
                            SecondValue = folder?.Description,
                            ThirdValue = a.Name,
                            FourthValue = ((int)a.Type).ToString(),
                            ShowAdditionalText = isAdditionalTextVisible
                        };
                    }));
            }
            return items;
        }
        #endregion autoComplete

        #region columnDefinitions
        public UserGridDefinitions GetColumnDefinition(string itemName)
        {
            return AppConfig.GetUserGridDefinitions(itemName);
        }

        /// <summary>
        /// Saves a user's grid layout for itemName and returns the re-read definitions under
        /// #NewUserGridDefinitions. For datalist grids ("DL@" prefix) it may first turn the layout
        /// into a new view through the configurator engine, and it may copy the standard list's
        /// format conditions to that view.
        /// </summary>
        public ResultEntity SaveColumnDefinition(string itemName, SaveColumnDefinitions saveColumnDefinitionParams)
        {
            ResultEntity result = new ResultEntity();
            List<UserFormatCondition> formatConditions;
            UserGridDefinitions gridDefinitions;
            // View creation needs all of these: a datalist grid, a list not ending in CreatedByMe
            // or ModifiedByMe, a customisation that carries Sql, the user superuser in any case,
            // and the module checked by IsModuleActive enabled.
            if (itemName.StartsWith("DL@")
                && !IsCreatedOrModifiedByMe(saveColumnDefinitionParams.PropertyPath)
                && saveColumnDefinitionParams.DataListViewCustomization != null
                && !string.IsNullOrEmpty(saveColumnDefinitionParams.DataListViewCustomization.Sql)
                && UserContext.Current.User.ToLower() == "superuser"
                && UserContextCore.Current.IsModuleActive(98))
            {
                string dataListName = itemName.Replace("DL@", "");
                // SDK datalists are left alone. For the others the configurator saves the view,
                // and its result becomes this method's result, so its messages and data travel
                // back to the caller.
                if (!AppConfig.GetDataListConfig(dataListName).IsFromSDK)
                {
                    result = SaveSDPDatalist(dataListName, saveColumnDefinitionParams);
                    if (result.MessageList.HasErrors)
                    {
                        return result;
                    }
                    DataListConfig newConfig = AppConfig.GetDataListConfig(dataListName);
                    result.Data.Add("#NewConfig", SerializeHelper.DataContractSerialize(newConfig, false));
                    // #ListPosition is 1-based: position 3 picks Views index 2, and 0 or less
                    // falls back to the first view. The key is removed, and the chosen view's name
                    // replaces PropertyPath, so the grid definitions below are stored under the
                    // new view.
                    int listPosition = result.Data.Get<int>("#ListPosition");
                    DataListView view = newConfig.Views.ElementAt(Math.Max(0, listPosition - 1));
                    result.Data.Remove("#ListPosition");
                    result.Data.Add("#NewListName", view.ListName);
                    saveColumnDefinitionParams.PropertyPath = view.ListName;
                }
            }
            // A failed save only adds an error message; the method still continues and returns the
            // re-read definitions.
            if (!AppConfig.SaveUserGridDefinitions(itemName, saveColumnDefinitionParams.PropertyPath, saveColumnDefinitionParams.UserNameList,
                                                   saveColumnDefinitionParams.UserColumnDefinitionInfoList, saveColumnDefinitionParams.UserGridSettings))
            {
                result.MessageList.Add(new MessageItem("Non è stato possibile salvare la configurazione delle colonne", -1, MessageType.Error));
            }
            formatConditions = AppConfig.GetFormatConditions(itemName, UserContext.Current.User);
            // When the list, possibly the new view, has no format conditions of its own, the
            // conditions of its standard list are copied to it for the current user.
            if (itemName.StartsWith("DL@") && formatConditions != null
                && !formatConditions.Any(a => a.PropertyPath == saveColumnDefinitionParams.PropertyPath))
            {
                string dataListName = itemName.Replace("DL@", "");
                ResultEntity standardListResult = GetStandardListName(dataListName, saveColumnDefinitionParams.PropertyPath);
                if (standardListResult.MessageList.HasErrors)
                {
                    // If the standard list name cannot be obtained, the method returns without
                    // #NewUserGridDefinitions and without the lookup's error.
                    return result;
                }
                string getStdListName = standardListResult.Data.Get<string>("standardListName");
                if (!string.IsNullOrEmpty(getStdListName) && formatConditions != null)
                {
                    List<UserFormatCondition> standardConditions = formatConditions.Where(a => a.PropertyPath == getStdListName).ToList();
                    if (standardConditions != null && standardConditions.Count > 0)
                    {
                        // PropertyPath and UserName are cleared so the copied conditions detach
                        // from the standard list and its users before they are saved under the new
                        // path for the current user alone.
                        standardConditions.ForEach(a =>
                        {
                            a.PropertyPath = null;
                            a.UserName = null;
                        });
                        AppConfig.SaveFormatCondition(itemName, saveColumnDefinitionParams.PropertyPath,
                                                      new List<string>(new string[] { UserContext.Current.User }), standardConditions);
                        DataListConfig newConfig = AppConfig.GetDataListConfig(dataListName);
                        // #NewConfig may already hold the config from the view save above. It is
                        // replaced so the key carries the config read after the copy.
                        if (result.Data.Contains("#NewConfig"))
                        {
                            result.Data.Remove("#NewConfig");
                        }
                        result.Data.Add("#NewConfig", SerializeHelper.DataContractSerialize(newConfig, false));
                    }
                }
            }
            // The definitions are always re-read from AppConfig, so the client gets what was
            // stored, not what it sent.
            gridDefinitions = GetColumnDefinition(itemName);
            result.Data.Add("#NewUserGridDefinitions", SerializeHelper.DataContractSerialize(gridDefinitions, false));
            return result;
        }

        private ResultEntity GetStandardListName(string itemName, string customListName)
        {
            ResultEntity result = new ResultEntity();
            try
            {
                object engine = TypeHelper.Create("Configurator.SDPDatalistEngine, ConfiguratorEngine");
                MethodInfo method = engine.GetType().GetMethod("GetStandardListName", BindingFlags.Instance | BindingFlags.Public);
                result.Data.Add("standardListName", (string)method.Invoke(engine, new object[] { itemName, customListName }));
            }
            catch (Exception ex)
            {
                result.MessageList.Add(new MessageItem("Recupero nome lista standard fallito", -1, MessageType.Error));
                result.Data.Add("@Error", ExceptionHelper.ToString(ex));
            }
            return result;
        }

        private ResultEntity SaveSDPDatalist(string itemName, SaveColumnDefinitions saveColumnDefinitionParams)
        {
            ResultEntity result = new ResultEntity();
            try
            {
                object engine = TypeHelper.Create("Configurator.SDPDatalistEngine, ConfiguratorEngine");
                result = (ResultEntity)engine.GetType().GetMethod("SaveView", BindingFlags.Instance | BindingFlags.Public)
                                             .Invoke(engine, new object[] { itemName, saveColumnDefinitionParams.PropertyPath, saveColumnDefinitionParams });
            }
            catch (Exception ex)
            {
                result.MessageList.Add(new MessageItem("Definizione vista fallita", -1, MessageType.Error));
                result.Data.Add("@Error", ExceptionHelper.ToString(ex));
            }
            return result;
        }

        /// <summary>
        /// Removes a user's grid layout for itemName and propertyName. For a custom datalist view,
        /// under the same guards as SaveColumnDefinition, it also deletes the view and its format
        /// conditions and reports the replacement view under #NewListName.
        /// </summary>
        public ResultEntity ClearColumnDefinition(string itemName, string propertyName, string userName)
        {
            ResultEntity result = new ResultEntity();
            if (itemName.StartsWith("DL@") && UserContext.Current.User.ToLower() == "superuser"
                && UserContextCore.Current.IsModuleActive(98) && !IsCreatedOrModifiedByMe(propertyName))
            {
                string dataListName = itemName.Replace("DL@", "");
                if (!AppConfig.GetDataListConfig(dataListName).IsFromSDK)
                {
                    // The old view is read before deletion because its Header finds the
                    // replacement afterwards: the first non-catalog view with the same header,
                    // compared case-insensitively.
                    DataListView oldDataListView = AppConfig.GetDataListConfig(dataListName).Views[propertyName];
                    result = DeleteSDPDatalist(dataListName, propertyName);
                    if (result.MessageList.HasErrors)
                    {
                        return result;
                    }
                    ClearFormatConditions(itemName, propertyName);
                    DataListConfig newConfig = AppConfig.GetDataListConfig(dataListName);
                    result.Data.Add("#NewConfig", SerializeHelper.DataContractSerialize(newConfig, false));
                    // When no such view remains, #NewListName is simply left out.
                    DataListView newView = newConfig.Views.FirstOrDefault(a => a.Header.ToLower() == oldDataListView.Header.ToLower() && !a.IsFromCatalog);
                    if (newView != null)
                    {
                        result.Data.Add("#NewListName", newView.ListName);
                    }
                }
            }
            // The grid definitions are cleared in every case, whether or not a view was deleted.
            if (!AppConfig.ClearUserGridDefinitions(itemName, propertyName, userName))
            {
                result.MessageList.Add(new MessageItem("Non è stato possibile rimuovere la configurazione delle colonne", -1, MessageType.Error));
            }
            return result;
        }

        /// <summary>
        /// Format conditions are removed by saving an empty list for the current user, and only
        /// when a condition exists for that property path.
        /// </summary>
        private static void ClearFormatConditions(string itemName, string propertyName)
        {
            if (AppConfig.GetFormatConditions(itemName, UserContext.Current.User).FirstOrDefault(a => a.PropertyPath == propertyName) != null)
            {
                AppConfig.SaveFormatCondition(itemName, propertyName, new List<string>(new string[] { UserContext.Current.User }), new List<UserFormatCondition>());
            }
        }

        /// <summary>
        /// Lists whose names end with CreatedByMe or ModifiedByMe are never turned into or deleted
        /// as custom views. The suffix test is case-sensitive.
        /// </summary>
        private bool IsCreatedOrModifiedByMe(string listName)
        {
            return listName.EndsWith("CreatedByMe") || listName.EndsWith("ModifiedByMe");
        }

        private ResultEntity DeleteSDPDatalist(string itemName, string listName)
        {
            ResultEntity result = new ResultEntity();
            try
            {
                object engine = TypeHelper.Create("Configurator.SDPDatalistEngine, ConfiguratorEngine");
                result = (ResultEntity)engine.GetType().GetMethod("DeleteView", BindingFlags.Instance | BindingFlags.Public)
                                             .Invoke(engine, new object[] { itemName, listName });
            }
            catch (Exception ex)
            {
                result.MessageList.Add(new MessageItem("Definizione vista fallita", -1, MessageType.Error));
                result.Data.Add("@Error", ExceptionHelper.ToString(ex));
            }
            return result;
        }

        public ResultEntity ReadDataListDefinition(string itemName)
        {
            ResultEntity result = new ResultEntity();
            try
            {
                object engine = TypeHelper.Create("Configurator.SDPDatalistEngine, ConfiguratorEngine");
                DataListConfigurationEntity entity = (DataListConfigurationEntity)engine.GetType()
                    .GetMethod("ReadDataListViewConfigurationEntity", BindingFlags.Instance | BindingFlags.Public)
                    .Invoke(engine, new object[] { itemName, AppConfig.GetDataListConfig(itemName) });
                result.Data.Add("@Entity", SerializeHelper.DataContractSerialize(entity, false));
            }
            catch (Exception ex)
            {
                result.MessageList.Add(new MessageItem("Definizione vista fallita", -1, MessageType.Error));
                result.Data.Add("@Error", ExceptionHelper.ToString(ex));
            }
            return result;
        }

        public ResultEntity SaveDataListDefinition(string itemName, DataListConfigurationEntity entity)
        {
            ResultEntity result = new ResultEntity();
            try
            {
                object engine = TypeHelper.Create("Configurator.SDPDatalistEngine, ConfiguratorEngine");
                result = (ResultEntity)engine.GetType().GetMethod("SaveDataListViewConfigurationEntity", BindingFlags.Instance | BindingFlags.Public)
                                             .Invoke(engine, new object[] { itemName, entity });
                if (result.MessageList.HasErrors)
                {
                    return result;
                }
                DataListConfig newConfig = AppConfig.GetDataListConfig(itemName);
                result.Data.Add("@NewConfig", SerializeHelper.DataContractSerialize(newConfig, false));
                string gridItemName = "DL@" + itemName;
                UserGridDefinitions gridDefinitions = AppConfig.GetUserGridDefinitions(gridItemName);
                // Orphans are found by lower-cased names: with views A and B and grid definitions
                // for a, b and c, only c is cleared, once per distinct PropertyPath.
                List<string> existingList = newConfig.Views.Select(a => a.ListName.ToLower()).ToList();
                foreach (IGrouping<string, GridDefinitionInfo> group in gridDefinitions.GridDefinitionInfoList
                             .Where(a => !existingList.Contains(a.PropertyPath.ToLower()))
                             .GroupBy(a => a.PropertyPath))
                {
                    AppConfig.ClearUserGridDefinitions(gridItemName, group.Key, UserContext.Current.User);
                    ClearFormatConditions(gridItemName, group.Key);
                }
                return result;
            }
            catch (Exception ex)
            {
                result.MessageList.Add(new MessageItem("Definizione vista fallita", -1, MessageType.Error));
                result.Data.Add("@Error", ExceptionHelper.ToString(ex));
            }
            return result;
        }

        public Dictionary<string, UserGridDefinitions> GetUserGridSettings(string itemName, string propertyPath)
        {
            return AppConfig.GetUserGridSettings(itemName, propertyPath);
        }

        public Dictionary<string, List<UserFormatCondition>> GetUserFormatConditionsByPropertyPath(string itemName, string propertyPath)
        {
            return AppConfig.GetUserFormatConditionsByPropertyPath(itemName, propertyPath);
        }

        public List<UserFormatCondition> SaveFormatCondition(string itemName, string propertyPath, List<string> userList, List<UserFormatCondition> conditions)
        {
            return AppConfig.SaveFormatCondition(itemName, propertyPath, userList, conditions);
        }
        #endregion columnDefinitions

        /// <summary>
        /// Tenant flags from the current tenant's parameters. Login checks this one for user logins
        /// and LogIntegrationEnabled for service and prime connections.
        /// </summary>
        public bool LogUserEnabled()
        {
            return AppConfig.GetParameter(UserContextCore.Current.IdTenant).EnableLogUsers;
        }

        public bool LogIntegrationEnabled()
        {
            return AppConfig.GetParameter(UserContextCore.Current.IdTenant).EnableIntegrationLog;
        }

        public List<WidgetConfig> GetWidgetGallery(string itemName)
        {
            return AppConfig.GetWidgetGallery(itemName);
        }

        public bool UpdateWidgetSelection(string itemName, List<string> selectedWidgets)
        {
            return AppConfig.SaveWidgetSelection(itemName, selectedWidgets);
        }

        /// <summary>
        /// AppConfig database connection used by the session, license, e-mail queue and log
        /// methods.
        /// </summary>
        private string ConnectionString
        {
            get { return ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString; }
        }

        #region sessions
        /// <summary>
        /// Returns the number of workstations the tenant's license allows, cached per tenant under
        /// Tenant_{id}_WorkstationNumber. Tenant 1 reads the default license and other tenants read
        /// their own license file, which must exist or FileStream throws.
        /// </summary>
        private int GetWorkstationNumber(int idTenant)
        {
            string cacheKey = string.Format("Tenant_{0}_WorkstationNumber", idTenant);
            if (CacheManager.ContainsKey(GetType(), cacheKey))
            {
                return CacheManager.Get<int>(GetType(), cacheKey);
            }
            LicenseEntry licenseEntry = null;
            if (idTenant == 1)
            {
                licenseEntry = License.LicenseReader.GetLicenseEntry();
            }
            else
            {
                using (FileStream stream = new FileStream(ExtensionPathHelper.GetTenantLicense(idTenant), FileMode.Open))
                {
                    licenseEntry = License.LicenseReader.GetLicenseEntry(stream);
                    stream.Close();
                }
            }
            CacheManager.Add(GetType(), cacheKey, licenseEntry.Workstation);
            return licenseEntry.Workstation;
        }

        /// <summary>
        /// Admits a login only within the licensed seat count. It first checks the DBSource, then
        /// deletes old closed rows and expires idle ones so stale sessions stop holding seats, and
        /// then counts the tenant's active sessions on that DBSource. With no sessions a new row is
        /// added. If the same user comes from the same workstation and process name, the old row is
        /// expired and replaced; with the same workstation and another process, or a Valid or
        /// Suspended row elsewhere, AlreadyLoggedIn is thrown. Any other case goes to a seat check.
        /// The method returns true or throws.
        /// </summary>
        public bool CreateSession(int idTenant, string userName, string dbSource, string workstation, int processId, string processName)
        {
            // Session times are kept in the converted time ToIt returns, and the session SQL
            // compares against this same value as @Now.
            DateTime itNow = DateTime.UtcNow.ToIt();
            VerifyDBSource(idTenant, dbSource);
            RemoveExpiredSession(itNow);
            UpdateExpiredSession(itNow);
            List<UserSessionEntity> sessions = GetUserSession(idTenant, dbSource);
            int sessionCount = sessions.Count();
            UserSessionEntity newSession;
            if (sessionCount == 0)
            {
                RemoveExpiredSession(idTenant, userName, dbSource, workstation, processId);
                newSession = new UserSessionEntity
                {
                    IdTenant = idTenant,
                    UserName = userName,
                    DBSource = dbSource,
                    Workstation = workstation,
                    LastAccess = itNow,
                    ProcessName = processName,
                    SessionState = UserSessionState.Valid,
                    ProcessId = processId
                };
                ((IUpdatableEntity)newSession).State = EntityState.Added;
                UpdateUserSession(newSession);
                return true;
            }
            // User and DBSource are matched case-insensitively, and only the first matching active
            // row counts.
            UserSessionEntity userSession = sessions.FirstOrDefault(a => a.IdTenant == idTenant
                                                                         && a.UserName.ToLower() == userName.ToLower()
                                                                         && a.DBSource.ToLower() == dbSource.ToLower());
            if (userSession != null)
            {
                if (userSession.Workstation.ToLower() == workstation.ToLower())
                {
                    if (userSession.ProcessName.ToLower() == processName.ToLower())
                    {
                        ExpireCurrentAndTakeAccess(idTenant, userName, dbSource, workstation, processId, processName, itNow, userSession);
                        return true;
                    }
                    throw LoginException.Create(LoginExceptionTypeEnum.AlreadyLoggedIn);
                }
                // An active row of this user on another workstation that is neither Valid nor
                // Suspended can be taken over, subject to seats.
                if (userSession.SessionState == UserSessionState.Valid || userSession.SessionState == UserSessionState.Suspended)
                {
                    throw LoginException.Create(LoginExceptionTypeEnum.AlreadyLoggedIn);
                }
                // The user's own row is already in the count, hence <=. With 3 licensed seats and
                // 3 active rows, one of them this user's, the login passes, while a user without a
                // row faces the < check below and fails.
                if (sessionCount <= GetWorkstationNumber(idTenant))
                {
                    ExpireCurrentAndTakeAccess(idTenant, userName, dbSource, workstation, processId, processName, itNow, userSession);
                    return true;
                }
                throw LoginException.Create(LoginExceptionTypeEnum.PDLExcedeed);
            }
            // A user without an active row needs a free seat: 2 active of 3 adds a row, while 3 of
            // 3 throws PDLExcedeed.
            if (sessionCount < GetWorkstationNumber(idTenant))
            {
                RemoveExpiredSession(idTenant, userName, dbSource, workstation, processId);
                userSession = new UserSessionEntity
                {
                    IdTenant = idTenant,
                    UserName = userName,
                    DBSource = dbSource,
                    Workstation = workstation,
                    LastAccess = itNow,
                    ProcessName = processName,
                    SessionState = UserSessionState.Valid,
                    ProcessId = processId
                };
                ((IUpdatableEntity)userSession).State = EntityState.Added;
                UpdateUserSession(userSession);
                return true;
            }
            throw LoginException.Create(LoginExceptionTypeEnum.PDLExcedeed);
        }

        /// <summary>
        /// Hands a seat over. The old row becomes Expired with a reason naming the new user,
        /// DBSource and workstation, and UpdateSession later returns that reason to the displaced
        /// client. Closed leftovers for the same key are then deleted and a fresh Valid row is
        /// inserted.
        /// </summary>
        private void ExpireCurrentAndTakeAccess(int idTenant, string userName, string dbSource, string workstation, int processId, string processName,
                                                DateTime itNow, UserSessionEntity userSession)
        {
            userSession.SessionState = UserSessionState.Expired;
            userSession.Reason = string.Format("L'utente {0} ha eseguito l'accesso al DbSource {1} dalla workstation {2}, questa sessione è stata terminata",
                                               userName, dbSource, workstation);
            ((IUpdatableEntity)userSession).State = EntityState.Modified;
            UpdateUserSession(userSession);
            RemoveExpiredSession(idTenant, userName, dbSource, workstation, processId);
            UserSessionEntity newSession = new UserSessionEntity
            {
                IdTenant = idTenant,
                UserName = userName,
                DBSource = dbSource,
                Workstation = workstation,
                LastAccess = itNow,
                ProcessName = processName,
                ProcessId = processId,
                SessionState = UserSessionState.Valid
            };
            ((IUpdatableEntity)newSession).State = EntityState.Added;
            UpdateUserSession(newSession);
        }

        /// <summary>
        /// Any idTenant of 1 or less may use any registered DBSource, while other tenants may use
        /// only their own. No matching row throws a DBSource LoginException before any session
        /// work.
        /// </summary>
        private void VerifyDBSource(int idTenant, string dbSource)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters parameters = new DataParameters
            {
                new DataParameter("idTenant", DataType.Int, idTenant),
                new DataParameter("dbSource", DataType.String, dbSource)
            };
            if ((int)db.ExecuteScalar("select count(*) from DBSources where (@idTenant <= 1 or idTenant = @idTenant) and dbSource = @dbSource", parameters) == 0)
            {
                throw LoginException.Create(LoginExceptionTypeEnum.DBSource);
            }
        }

        /// <summary>
        /// Deletes only expired or terminated rows with exactly this tenant, user, DBSource,
        /// workstation and process id, so a new row for that combination is not inserted beside old
        /// closed ones. Active rows are untouched.
        /// </summary>
        private void RemoveExpiredSession(int idTenant, string userName, string dbSource, string workstation, int processId)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("UserName", DataType.String, userName));
            parameters.Add(new DataParameter("DBSource", DataType.String, dbSource));
            parameters.Add(new DataParameter("ProcessId", DataType.Int, processId));
            parameters.Add(new DataParameter("Workstation", DataType.String, workstation));
            parameters.Add(new DataParameter("SessionExpired", DataType.Int, UserSessionState.Expired));
            parameters.Add(new DataParameter("SessionTerminated", DataType.Int, UserSessionState.Terminated));
            parameters.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            StringBuilder sql = new StringBuilder();
            sql.Append("delete from SysUserSessions ");
            sql.Append("where DBSource = @DBSource ");
            sql.Append("and UserName = @UserName ");
            sql.Append("and Workstation = @WorkStation ");
            sql.Append("and ProcessId = @ProcessId ");
            sql.Append("and SessionState in (@SessionExpired, @SessionTerminated) ");
            sql.Append("and IDTenant = @IDTenant ");
            db.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// The select returns no rows and only supplies the shape of SysUserSessions. The entity's
        /// State, Added or Modified, decides whether ExecuteUpdate inserts or updates.
        /// </summary>
        private void UpdateUserSession(UserSessionEntity userSession)
        {
            DataDBFactory.DBCreate(ConnectionString).ExecuteUpdate((IUpdatableEntity)userSession, "select * from SysUserSessions where 1 = 0");
        }

        /// <summary>
        /// Marks every Valid session of every tenant idle for more than SESSION_TIMEOUT seconds as
        /// Expired, with a timeout reason. It runs at each login and after each heartbeat.
        /// </summary>
        private void UpdateExpiredSession(DateTime itNow)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("SessionValid", DataType.Int, UserSessionState.Valid));
            parameters.Add(new DataParameter("SessionState", DataType.Int, UserSessionState.Expired));
            parameters.Add(new DataParameter("SessionTimeout", DataType.Int, SESSION_TIMEOUT));
            parameters.Add(new DataParameter("Reason", DataType.String, "Timeout scaduto: sessione inattiva"));
            parameters.Add(new DataParameter("Now", DataType.Date, itNow));
            DataDBFactory.DBCreate(ConnectionString).ExecuteCommand(
                "update SysUserSessions set SessionState = @SessionState, Reason = @Reason where SessionState = @SessionValid AND DATEDIFF(s, LastAccess, @Now) > @SessionTimeout",
                parameters);
        }

        /// <summary>
        /// Purges expired and terminated rows of all tenants whose LastAccess lies at least
        /// REMOVE_EXPIRED_TIMEOUT day boundaries back.
        /// </summary>
        private void RemoveExpiredSession(DateTime itNow)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("SessionTimeout", DataType.Int, REMOVE_EXPIRED_TIMEOUT));
            parameters.Add(new DataParameter("SessionExpired", DataType.Int, UserSessionState.Expired));
            parameters.Add(new DataParameter("SessionTerminated", DataType.Int, UserSessionState.Terminated));
            parameters.Add(new DataParameter("Now", DataType.Date, itNow));
            DataDBFactory.DBCreate(ConnectionString).ExecuteCommand(
                "delete from SysUserSessions where DATEDIFF(d, LastAccess, @Now) >= @SessionTimeout and SessionState in (@SessionExpired, @SessionTerminated)",
                parameters);
        }

        /// <summary>
        /// Returns the active sessions of one tenant on one DBSource, meaning every row not in
        /// either closed state. Its count is the seat usage compared with GetWorkstationNumber.
        /// </summary>
        private List<UserSessionEntity> GetUserSession(int idTenant, string dbSource)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("DBSource", DataType.String, dbSource));
            parameters.Add(new DataParameter("SessionExpired", DataType.Int, 4));
            parameters.Add(new DataParameter("SessionTerminated", DataType.Int, 5));
            parameters.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            StringBuilder sql = new StringBuilder();
            sql.Append("select * ");
            sql.Append("from SysUserSessions ");
            sql.Append("where DBSource = @DBSource ");
            sql.Append("and SessionState not in (@SessionExpired, @SessionTerminated) ");
            sql.Append("and IDTenant = @IDTenant ");
            return db.ExecuteRead<List<UserSessionEntity>>(sql.ToString(), parameters);
        }

        /// <summary>
        /// Removes every row of this workstation and process id in the tenant, whatever the user,
        /// DBSource or state, and always returns true.
        /// </summary>
        public bool ClearSession(int idTenant, string workstation, int processId)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Workstation", DataType.String, workstation));
            parameters.Add(new DataParameter("ProcessId", DataType.Int, processId));
            parameters.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            StringBuilder sql = new StringBuilder();
            sql.Append("delete ");
            sql.Append("from SysUserSessions ");
            sql.Append("where Workstation = @Workstation ");
            sql.Append("and ProcessId = @ProcessId ");
            sql.Append("and IDTenant = @IDTenant ");
            db.ExecuteCommand(sql.ToString(), parameters);
            return true;
        }

        /// <summary>
        /// Stops the extension watcher for the tenant's DBSource, then deletes the user's row for
        /// this workstation and process in any state. It always returns true.
        /// </summary>
        public bool QuitSession(int idTenant, string userName, string dbSource, string workstation, int processId)
        {
            ExtensionWatcher.Current.Stop(idTenant, dbSource);
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("UserName", DataType.String, userName));
            parameters.Add(new DataParameter("DBSource", DataType.String, dbSource));
            parameters.Add(new DataParameter("Workstation", DataType.String, workstation));
            parameters.Add(new DataParameter("ProcessId", DataType.Int, processId));
            parameters.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            StringBuilder sql = new StringBuilder();
            sql.Append("delete ");
            sql.Append("from SysUserSessions ");
            sql.Append("where DBSource = @DBSource ");
            sql.Append("and UserName = @UserName ");
            sql.Append("and Workstation = @Workstation ");
            sql.Append("and ProcessId = @ProcessId ");
            sql.Append("and IDTenant = @IDTenant ");
            db.ExecuteCommand(sql.ToString(), parameters);
            return true;
        }

        /// <summary>
        /// Terminates every still-active session of every tenant with the given reason; rows
        /// already closed keep their state and reason. The next overload does the same for one
        /// tenant.
        /// </summary>
        public void ClearAllUserSession(string reason)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("SessionState", DataType.Int, UserSessionState.Terminated));
            parameters.Add(new DataParameter("Reason", DataType.String, reason));
            parameters.Add(new DataParameter("StateExpired", DataType.Int, 4));
            parameters.Add(new DataParameter("SessionTerminated", DataType.Int, 5));
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            StringBuilder sql = new StringBuilder();
            sql.Append("update SysUserSessions ");
            sql.Append("set Reason = @Reason, ");
            sql.Append("SessionState = @SessionState ");
            sql.Append("where SessionState not in (@StateExpired, @SessionTerminated) ");
            db.ExecuteCommand(sql.ToString(), parameters);
        }

        public void ClearAllUserSession(int idTenant, string reason)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            parameters.Add(new DataParameter("SessionState", DataType.Int, UserSessionState.Terminated));
            parameters.Add(new DataParameter("Reason", DataType.String, reason));
            parameters.Add(new DataParameter("StateExpired", DataType.Int, 4));
            parameters.Add(new DataParameter("SessionTerminated", DataType.Int, 5));
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            StringBuilder sql = new StringBuilder();
            sql.Append("update SysUserSessions ");
            sql.Append("set Reason = @Reason, ");
            sql.Append("SessionState = @SessionState ");
            sql.Append("where SessionState not in (@StateExpired, @SessionTerminated) ");
            sql.Append("and IDTenant = @IDTenant ");
            db.ExecuteCommand(sql.ToString(), parameters);
        }

        public ResultEntity UpdateSession(int idTenant, string userName, string dbSource, string workstation, int processId,
                                          UserSessionState sessionState, DateTime now, List<ClientErrorEntity> clientErrors)
        {
            // Overload without a reason: a successful heartbeat then sets the row's Reason to
            // null.
            return UpdateSession(idTenant, userName, dbSource, workstation, processId, sessionState, null, now, clientErrors);
        }

        /// <summary>
        /// Heartbeat for one client process. It refreshes LastAccess, state and reason on the
        /// caller's active row. If no row was updated, it either reactivates an expired row when a
        /// seat is free or returns the stored reason as a message. In every case the finally block
        /// closes the connection, expires idle sessions, stores client errors, forwards errors when
        /// the tenant allows it and may flush the working set.
        /// </summary>
        public ResultEntity UpdateSession(int idTenant, string userName, string dbSource, string workstation, int processId,
                                          UserSessionState sessionState, string reason, DateTime itNow, List<ClientErrorEntity> clientErrors)
        {
            ResultEntity result = null;
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            try
            {
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("UserName", DataType.String, userName));
                parameters.Add(new DataParameter("DBSource", DataType.String, dbSource));
                parameters.Add(new DataParameter("Workstation", DataType.String, workstation));
                parameters.Add(new DataParameter("LastAccess", DataType.Date, itNow));
                parameters.Add(new DataParameter("SessionState", DataType.Int, (int)sessionState));
                parameters.Add(new DataParameter("ProcessId", DataType.Int, processId));
                parameters.Add(new DataParameter("Reason", DataType.String, reason));
                parameters.Add(new DataParameter("StateExpired", DataType.Int, 4));
                parameters.Add(new DataParameter("SessionTerminated", DataType.Int, 5));
                parameters.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
                // The connection is opened explicitly so the update and the SELECT @@ROWCOUNT that
                // follows run on one connection, where @@ROWCOUNT reports the rows the previous
                // statement changed.
                db.Open();
                StringBuilder updateSql = new StringBuilder();
                updateSql.Append("update SysUserSessions ");
                updateSql.Append("set LastAccess = @LastAccess, ");
                updateSql.Append("SessionState = @SessionState, ");
                updateSql.Append("Reason = @Reason, ");
                updateSql.Append("IDTenant = @IDTenant ");
                updateSql.Append("where DBSource = @DBSource ");
                updateSql.Append("and UserName = @UserName ");
                updateSql.Append("and Workstation = @WorkStation ");
                updateSql.Append("and ProcessId = @ProcessId ");
                updateSql.Append("and SessionState not in (@StateExpired, @SessionTerminated) ");
                updateSql.Append("and IDTenant = @IDTenant ");
                db.ExecuteCommand(updateSql.ToString(), parameters);
                // Zero rows means the caller's row is closed or gone, for example after an idle
                // timeout or after another login took the seat.
                if ((int)db.ExecuteScalar("SELECT @@ROWCOUNT", (DataParameters)null) == 0)
                {
                    MessageList messages = new MessageList();
                    StringBuilder selectSql = new StringBuilder();
                    selectSql.Append("select Reason, SessionState ");
                    selectSql.Append("from SysUserSessions ");
                    selectSql.Append("where DBSource = @DBSource ");
                    selectSql.Append("and UserName = @UserName ");
                    selectSql.Append("and Workstation = @WorkStation ");
                    selectSql.Append("and ProcessId = @ProcessId ");
                    selectSql.Append("and IDTenant = @IDTenant ");
                    UserSessionEntity session = db.ExecuteRead<UserSessionEntity>(selectSql.ToString(), parameters);
                    List<UserSessionEntity> activeSessions = GetUserSession(idTenant, dbSource);
                    int activeCount = activeSessions.Count;
                    // Reactivation needs all of these: the row is not Terminated, active sessions
                    // are below the licensed seats, and the user has no Valid or Suspended session
                    // on the same workstation. A session expired by idle timeout while 2 of 3
                    // seats are used comes back this way.
                    if (session.SessionState != UserSessionState.Terminated
                        && activeCount < GetWorkstationNumber(idTenant)
                        && activeSessions.FirstOrDefault(a => a.UserName.ToLower() == userName.ToLower()
                                                              && a.Workstation.ToLower() == workstation.ToLower()
                                                              && (a.SessionState == UserSessionState.Valid || a.SessionState == UserSessionState.Suspended)) == null)
                    {
                        // The reactivation reuses the parameter set with a fixed reason and state
                        // value 1. Its WHERE only matches a row still in the expired state, so it
                        // never inserts.
                        parameters["Reason"].Value = "Sessione riabilitata";
                        parameters["SessionState"].Value = 1;
                        StringBuilder reactivateSql = new StringBuilder();
                        reactivateSql.Append("update SysUserSessions ");
                        reactivateSql.Append("set LastAccess = @LastAccess, ");
                        reactivateSql.Append("SessionState = @SessionState, ");
                        reactivateSql.Append("Reason = @Reason ");
                        reactivateSql.Append("where DBSource = @DBSource ");
                        reactivateSql.Append("and UserName = @UserName ");
                        reactivateSql.Append("and Workstation = @WorkStation ");
                        reactivateSql.Append("and ProcessId = @ProcessId ");
                        reactivateSql.Append("and SessionState = @StateExpired ");
                        reactivateSql.Append("and IDTenant = @IDTenant ");
                        db.ExecuteCommand(reactivateSql.ToString(), parameters);
                    }
                    else
                    {
                        // Otherwise the stored Reason, such as the takeover text from
                        // ExpireCurrentAndTakeAccess, goes back as a message, and a terminated row
                        // is never reactivated.
                        messages.Add(new MessageItem(session.Reason, -1));
                    }
                    // After a reactivation the message list is empty, so the caller sees success.
                    result = new ResultEntity(messages);
                }
                else
                {
                    result = new ResultEntity();
                }
            }
            catch (Exception ex)
            {
                MessageList messages = new MessageList();
                messages.Add(new MessageItem("Errore nell'aggiornamento della sessione: {0}", -1, MessageType.Error, new string[] { ex.Message }));
                result = new ResultEntity(messages);
            }
            finally
            {
                db.Close();
                // The idle-expiry pass runs on every heartbeat, after the caller's own row has
                // been refreshed, so an active caller is never expired by its own call.
                UpdateExpiredSession(itNow);
                SaveClientError(clientErrors);
                if (AppConfig.GetParameter(idTenant).AllowSendError)
                {
                    // Forwarding is opt-in per tenant and is itself throttled to once an hour per
                    // tenant and DBSource.
                    SendClientErrorToMinoTro(idTenant, dbSource);
                }
                SafeFlushWoringSet();
            }
            return result;
        }

        /// <summary>
        /// Trims the process working set at most once an hour across all instances. Without a cache
        /// entry, the last flush counts as two hours ago, so the first call flushes at once: with a
        /// last flush at 09:00, a call at 09:59 skips and one at 10:01 flushes. Exceptions are
        /// swallowed so the heartbeat never fails here.
        /// </summary>
        private void SafeFlushWoringSet()
        {
            try
            {
                lock (SyncObject)
                {
                    DateTime now = DateTime.Now;
                    DateTime lastFlush = now;
                    if (CacheManager.ContainsKey(GetType(), "LastFlushWoringSet"))
                    {
                        lastFlush = CacheManager.Get<DateTime>(GetType(), "LastFlushWoringSet");
                    }
                    else
                    {
                        lastFlush = now.AddHours(-2d);
                    }
                    if ((now - lastFlush).TotalHours > 1d)
                    {
                        MemoryHelper.FlushWorkingSet();
                        CacheManager.Add(GetType(), "LastFlushWoringSet", now);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion sessions

        #region email
        /// <summary>
        /// Queues a message without sending it. It validates the entity, stores it and its
        /// attachments in the tenant database, and makes sure the AppConfig EMail table has a row
        /// for this tenant and DBSource.
        /// </summary>
        public ResultEntity SendEMail(EMailEntity entity)
        {
            ResultEntity result = new ResultEntity();
            // EMailKey links the message to its attachment rows, so an entity without one is
            // refused with an exception, while validation errors come back as messages.
            if (string.IsNullOrEmpty(entity.EMailKey))
            {
                throw new Exception("L'entità non è valida. Utilizzare GetMailEntity() per inizializzarla");
            }
            entity.CheckIsValid(result.MessageList);
            if (result.MessageList.HasErrors)
            {
                return result;
            }
            DataDB appConfigDb = DataDBFactory.DBCreate(ConnectionString);
            ((AbstractUpdatableEntity)entity).State = EntityState.Added;
            entity.UserName = UserContextCore.Current.User;
            List<EMailFile> files = new List<EMailFile>();
            // Attachments are resolved by runtime type. DMS documents are loaded in parts and
            // template attachments are read from SysMailTemplateAttachments; anything else must
            // already be an EMailFile or the cast throws.
            foreach (IEMailFile attachment in entity.AttachmentFiles)
            {
                EMailFile file;
                DMSEMailFile dmsFile = attachment as DMSEMailFile;
                if (dmsFile != null)
                {
                    file = LoadDMSEMailFile(dmsFile);
                }
                else
                {
                    TemplateEMailFile templateFile = attachment as TemplateEMailFile;
                    if (templateFile != null)
                    {
                        file = LoadTemplateEMailFile(templateFile);
                    }
                    else
                    {
                        file = (EMailFile)attachment;
                    }
                }
                ((AbstractUpdatableEntity)file).State = EntityState.Added;
                file.EMailKey = entity.EMailKey;
                // Each stored attachment gets a new GUID as its own key, beside the message key it
                // shares with its siblings.
                file.AttachmentKey = Guid.NewGuid().ToString();
                files.Add(file);
            }
            // Message and attachments go to the current tenant database through separate
            // ExecuteUpdate calls. The AppConfig marker row is written only after both succeed.
            DataDB db = DataDBFactory.DBCreate(UserContextCore.Current.DatabaseInfo);
            db.ExecuteUpdate((IUpdatableEntity)entity, "SELECT * FROM SysEMail");
            db.ExecuteUpdate((IList)files, "SELECT * FROM SysEMailAttachments");
            InsertRecordForStartingJob(appConfigDb, UserContextCore.Current.DatabaseInfo.DBSource);
            return result;
        }

        /// <summary>
        /// Inserts the tenant and DBSource row into EMail only when none exists, so repeated sends
        /// leave a single row.
        /// </summary>
        private void InsertRecordForStartingJob(DataDB appConfigDB, string dbSource)
        {
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            parameters.Add(new DataParameter("@DBSource", DataType.String, dbSource));
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT * FROM EMail WHERE IDTenant = @IDTenant AND DBSource = @DBSource ");
            appConfigDB.ExecuteRead(table, sql.ToString(), parameters);
            if (table.Rows.Count == 0)
            {
                appConfigDB.ExecuteCommand("insert into EMail (IDTenant, DBSource) values (@IDTenant, @DBSource)", parameters);
            }
        }

        /// <summary>
        /// Loads part 1 and, when TotalParts is above 1, appends parts Part+1 through TotalParts in
        /// order into one buffer: TotalParts 3 loads parts 1, 2 and 3 and concatenates them.
        /// </summary>
        private EMailFile LoadDMSEMailFile(DMSEMailFile dmsEMailFile)
        {
            DMSEngineCore dmsEngine = new DMSEngineCore();
            DMSDocInfo docInfo = new DMSDocInfo { IDDoc = dmsEMailFile.IDDoc };
            BinaryFileEntity binaryFile = dmsEngine.LoadFile(docInfo, 1);
            EMailFile file = new EMailFile { Name = dmsEMailFile.Name };
            if (binaryFile.TotalParts == 1)
            {
                file.SetFileContent(binaryFile.Bytes);
            }
            else
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(binaryFile.Bytes, 0, binaryFile.Bytes.Length);
                    stream.Flush();
                    int totalParts = binaryFile.TotalParts;
                    int part = binaryFile.Part;
                    while (part < totalParts)
                    {
                        part = part + 1;
                        binaryFile = dmsEngine.LoadFile(docInfo, part);
                        stream.Write(binaryFile.Bytes, 0, binaryFile.Bytes.Length);
                        stream.Flush();
                    }
                    stream.Seek(0L, SeekOrigin.Begin);
                    file.SetFileContent(stream.ToArray());
                }
            }
            return file;
        }

        private EMailFile LoadTemplateEMailFile(TemplateEMailFile templateEMailFile)
        {
            EMailFile file = new EMailFile { Name = templateEMailFile.Name };
            BinaryFileEntity binaryFile = ReadTemplateAttachment(templateEMailFile);
            file.SetFileContent(binaryFile.Bytes);
            return file;
        }

        /// <summary>
        /// Reads the whole template attachment with one query on the tenant database and wraps it
        /// as a single-part file, Part 1 of 1.
        /// </summary>
        public BinaryFileEntity ReadTemplateAttachment(TemplateEMailFile templateEMailFile)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters
            {
                new DataParameter("IDTemplate", DataType.Int, templateEMailFile.IDTemplate),
                new DataParameter("IDRiga", DataType.Int, templateEMailFile.IDRiga)
            };
            byte[] bytes = db.ExecuteScalar<byte[]>("select FileContent from SysMailTemplateAttachments where IDTemplate = @IDTemplate and IDRiga = @IDRiga", parameters);
            return new BinaryFileEntity { Bytes = bytes, TotalParts = 1, Part = 1 };
        }
        #endregion email

        #region license
        /// <summary>
        /// Creates a tenant from a license only when idDeployment is unset (int.MinValue), idTenant
        /// has more than five digits (123456 passes, 99999 does not) and the context flag
        /// GeneratePrivateCloud is true; otherwise it returns "Operazione non consentita". The
        /// license is verified in a temp file, which is deleted before the outcome is checked, and
        /// then InitializeTenant runs. Any exception becomes a message.
        /// </summary>
        public ResultEntity CreateNewPrivateCloud(byte[] licenseData, int idDeployment, int idTenant)
        {
            try
            {
                ResultEntity result = new ResultEntity();
                if (idDeployment == int.MinValue && idTenant.ToString().Length > 5
                    && Convert.ToBoolean(UserContext.Current.GetData("GeneratePrivateCloud")))
                {
                    string tempFile = SaveLicenseInTempAreaAndVerify(licenseData, result);
                    try
                    {
                        File.Delete(tempFile);
                    }
                    catch (Exception)
                    {
                    }
                    if (result.MessageList.HasErrors)
                    {
                        return result;
                    }
                    result = InitializeTenant(licenseData, idTenant);
                }
                else
                {
                    result.MessageList.Add(new MessageItem("Operazione non consentita", -1, MessageType.Error));
                }
                return result;
            }
            catch (Exception ex)
            {
                return new ResultEntity(new MessageList
                {
                    new MessageItem(string.Format("Si è verificato il seguente errore: {0}", ExceptionHelper.ToString(ex)), -1)
                });
            }
        }

        /// <summary>
        /// Works only in a private cloud context. It replaces the current tenant's license file and
        /// then updates the tenant from the same bytes; a failed save returns the save result and
        /// skips the update.
        /// </summary>
        public ResultEntity UploadPrivateCloudLicense(byte[] licenseData)
        {
            try
            {
                ResultEntity result = new ResultEntity();
                if (UserContextCore.Current.IsPrivateCloud)
                {
                    result = SaveLicenseFile(licenseData, UserContextCore.Current.IdDeployment, UserContextCore.Current.IdTenant, null);
                    if (!result.MessageList.HasErrors)
                    {
                        return UpdateTenant(licenseData);
                    }
                }
                else
                {
                    result.MessageList.Add(new MessageItem("Operazione non consentita", -1, MessageType.Error));
                }
                return result;
            }
            catch (Exception ex)
            {
                return new ResultEntity(new MessageList
                {
                    new MessageItem(string.Format("Si è verificato il seguente errore: {0}", ExceptionHelper.ToString(ex)), -1)
                });
            }
        }

        private ResultEntity UpdateTenant(byte[] licenseData)
        {
            AppConfigEngine.UpdateTenant(licenseData, UserContextCore.Current.IdTenant);
            return new ResultEntity();
        }

        private ResultEntity InitializeTenant(byte[] licenseData, int idTenant)
        {
            return AppConfigEngine.InitializeTenant(licenseData, idTenant);
        }

        /// <summary>
        /// Writes the bytes to a new temp file and checks that they form a valid license for the
        /// installed release. On success it returns the path, which the caller must delete. On
        /// failure it adds "Il file di licenza fornito non è valido" with the reason, deletes the
        /// file and returns null.
        /// </summary>
        private string SaveLicenseInTempAreaAndVerify(byte[] licenseData, ResultEntity result)
        {
            // GetTempFileName already creates the file, so it exists even when verification fails,
            // which is why every path deletes it.
            string tempFile = Path.GetTempFileName();
            File.WriteAllBytes(tempFile, licenseData);
            try
            {
                string applicationRelease = VersionHelper.ReadApplicationRelease();
                string licenseVersion = License.LicenseReader.VerifyLicenseFile(tempFile).DocumentElement
                                               .SelectSingleNode("//SoftwareRegistration/Versione").InnerText;
                // A Release result from CheckVersions between the installed release and the
                // license's Versione is treated as a mismatch and rejected.
                if (VersionHelper.CheckVersions(applicationRelease, licenseVersion, true) == VersionEnum.Release)
                {
                    throw new Exception("la licenza non è relativa alla versione di prodotto installata");
                }
            }
            catch (Exception ex)
            {
                result.MessageList.Add(new MessageItem("Il file di licenza fornito non è valido: '{0}'", -1, MessageType.Error, new string[] { ex.Message }));
                try
                {
                    File.Delete(tempFile);
                }
                catch (Exception)
                {
                }
                return null;
            }
            return tempFile;
        }

        /// <summary>
        /// Verifies the license, then copies it over the tenant's license file: license.xml in the
        /// SearchEstroDllPath folder for tenant 1, the tenant license path otherwise. Copy failures
        /// come back as an error message and are saved as a server error.
        /// </summary>
        public ResultEntity SaveLicenseFile(byte[] licenseData, int idDeployment, int idTenant, string dbSource)
        {
            ResultEntity result = new ResultEntity();
            string tempFile = SaveLicenseInTempAreaAndVerify(licenseData, result);
            if (result.MessageList.HasErrors)
            {
                return result;
            }
            try
            {
                // A missing SearchEstroDllPath setting makes Path.Combine throw, and the catch
                // turns that into the overwrite error message.
                string licensePath = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "license.xml");
                if (idTenant != 1)
                {
                    licensePath = ExtensionPathHelper.GetTenantLicense(idTenant);
                }
                if (File.Exists(licensePath))
                {
                    File.Copy(tempFile, licensePath, true);
                }
                else
                {
                    File.Copy(tempFile, licensePath, false);
                }
                // After the copy, the module check date is pushed back and the deployment's SDK
                // and SDP update dates are reset to the null date value for the idDeployment
                // passed in; an id matching no row changes nothing.
                ForceSyncModuleInfo(idTenant);
                DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
                DataParameters parameters = new DataParameters
                {
                    new DataParameter("Data", DataType.Date, DBHelper.NullDateValue),
                    new DataParameter("IdDeployment", DataType.Int, idDeployment)
                };
                db.ExecuteCommand("UPDATE XmlDeployment SET SDKLastUpdateDate=@Data, SDPLastUpdateDate=@Data WHERE IdDeployment = @IdDeployment", parameters);
            }
            catch (Exception ex)
            {
                result.MessageList.Add(new MessageItem("Non è stato possibile sovrascrivere la licenza corrente: '{0}'", -1, MessageType.Error, new string[] { ex.Message }));
                AppConfig.SaveServerError("CoreEngine", "SaveLicenseFile", ex);
            }
            finally
            {
                // The temp file is deleted in every case, and delete failures are ignored.
                try
                {
                    File.Delete(tempFile);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Moves the tenant's CheckDate in Parametri row 1 two hours earlier, so 10:00 becomes
        /// 08:00 and the stored check looks that much older.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ForceSyncModuleInfo(int idTenant)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IDTenant", DataType.Int, idTenant));
            db.ExecuteCommand("UPDATE [Parametri] SET [CheckDate] = DATEADD(hh, -2, [CheckDate]) WHERE [IDTenant] = @IdTenant AND [IdParametri] = 1", parameters);
        }
        #endregion license

        /// <summary>
        /// Creates the import engine from the qualified name configured for entity.Item, with a new
        /// GUID string as its only constructor argument, and runs the import.
        /// </summary>
        public ResultEntity XmlImport(XmlImportExportEntity entity)
        {
            IXmlImportExportEngine engine = (IXmlImportExportEngine)TypeHelper.CreateNonPublic(
                AppConfig.GetXmlImportExportConfig(entity.Item).EngineImportQualifiedName, new object[] { Guid.NewGuid().ToString() });
            return engine.Import(entity);
        }

        #region login
        public UserContext Login(string user, string cryptedPassword, string dbSource)
        {
            return Login(1, user, cryptedPassword, dbSource);
        }

        /// <summary>
        /// Builds the encrypted parameter set a remote client would send: tenant, user, password,
        /// DBSource, today's date as dd/MM/yyyy, host name, process id and process name, each
        /// AES-encrypted with mKEY, plus PrimeSession true in clear. Login(pars, headers) decrypts
        /// it. cryptedPassword arrives Base64-encoded and is decoded before encryption.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public UserContext Login(int idTenant, string user, string cryptedPassword, string dbSource, Dictionary<string, string> headers)
        {
            // Process id and name and the host name identify the client in its session row, so two
            // processes on one machine get separate sessions.
            Process process = Process.GetCurrentProcess();
            string hostName = Dns.GetHostEntry("LocalHost").HostName;
            DataParameters pars = new DataParameters();
            string cryptedTenant = CryptHelper.EncryptStringAES(idTenant.ToString(), mKEY);
            pars.Add(new DataParameter("IdTenant", DataType.String, cryptedTenant));
            string cryptedUser = CryptHelper.EncryptStringAES(user, mKEY);
            pars.Add(new DataParameter("UserName", DataType.String, cryptedUser));
            string cryptedPasswordAes = CryptHelper.EncryptStringAES(Base64Helper.Decrypt(cryptedPassword), mKEY);
            pars.Add(new DataParameter("Password", DataType.String, cryptedPasswordAes));
            string cryptedDbSource = CryptHelper.EncryptStringAES(dbSource, mKEY);
            pars.Add(new DataParameter("DBSource", DataType.String, cryptedDbSource));
            // Today's server date travels as dd/MM/yyyy text so it fits string encryption;
            // DecryptParameters parses it back with the same format.
            pars.Add(new DataParameter("ApplicationDate", DataType.String, CryptHelper.EncryptStringAES(DateTime.Now.ToString("dd/MM/yyyy"), mKEY)));
            if (pars.FindByName("ClientName") == null)
            {
                pars.Add(new DataParameter("ClientName", DataType.String, CryptHelper.EncryptStringAES(hostName, mKEY)));
            }
            pars.Add(new DataParameter("ProcessId", DataType.String, CryptHelper.EncryptStringAES(process.Id.ToString(), mKEY)));
            pars.Add(new DataParameter("ProcessName", DataType.String, CryptHelper.EncryptStringAES(process.ProcessName, mKEY)));
            pars.Add(new DataParameter("PrimeSession", DataType.Boolean, true));
            return Login(pars, headers);
        }

        public UserContext Login(int idTenant, string user, string cryptedPassword, string dbSource)
        {
            return Login(idTenant, user, cryptedPassword, dbSource, null);
        }

        /// <summary>
        /// Decrypts the parameters, adds each header as one more string parameter and lets the
        /// configured context provider build the context. On success it logs the login if the
        /// tenant's flag is on and drops the user's temp tables in the background. Every failure is
        /// saved as a server error, traced as a failed login and rethrown.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public UserContext Login(DataParameters pars, Dictionary<string, string> headers)
        {
            DataParameters parameters = DecryptParameters(pars);
            string ipAddress = null;
            string clientName = null;
            string user = null;
            string dbSource = null;
            int idTenant = 0;
            bool isServiceConnector = false;
            bool isPrimeSession = false;
            if (parameters.Contains("IPAddress"))
            {
                ipAddress = Convert.ToString(parameters["IPAddress"].Value);
            }
            if (parameters.Contains("ClientName"))
            {
                clientName = Convert.ToString(parameters["ClientName"].Value);
            }
            if (parameters.Contains("UserName"))
            {
                user = Convert.ToString(parameters["UserName"].Value);
            }
            if (parameters.Contains("DBSource"))
            {
                dbSource = Convert.ToString(parameters["DBSource"].Value);
            }
            if (parameters.Contains("IdTenant"))
            {
                idTenant = Convert.ToInt32(parameters["IdTenant"].Value);
            }
            if (parameters.Contains("IsServiceConnector"))
            {
                isServiceConnector = Convert.ToBoolean(parameters["IsServiceConnector"].Value);
            }
            if (parameters.Contains("PrimeSession"))
            {
                isPrimeSession = Convert.ToBoolean(parameters["PrimeSession"].Value);
            }
            // Prime sessions count as service connections, so a login built by the overload above
            // is logged under the integration flag, not the user flag.
            isServiceConnector |= isPrimeSession;
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    parameters.Add(new DataParameter(header.Key, DataType.String, header.Value));
                }
            }
            try
            {
                // The provider comes from ContextProviderFactory; its login, expired-password,
                // empty-password and other exceptions each land in one of the catches below.
                UserContext context = ContextProviderFactory.Create().Create(parameters);
                CoreEngine engine = new CoreEngine();
                bool logEnabled = false;
                if (!isServiceConnector)
                {
                    logEnabled = engine.LogUserEnabled();
                }
                else
                {
                    logEnabled = engine.LogIntegrationEnabled();
                }
                if (logEnabled)
                {
                    EngineUtility.TraceLogUser(true, ipAddress, clientName, null);
                }
                // Temp-table cleanup runs on the thread pool so it does not delay the login; its
                // errors are saved with the user and DBSource, never thrown.
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    try
                    {
                        TempTableEngine.DropUser();
                    }
                    catch (Exception ex)
                    {
                        AppConfig.SaveServerError("CoreEngine", "Login (user:" + user + ", dbSource; " + dbSource + ")", ex);
                    }
                });
                return context;
            }
            catch (LoginException ex)
            {
                AppConfig.SaveServerError("CoreEngine", "Login", ex);
                string message = "LoginException: " + ex.Message;
                // Failed logins are always traced with tenant, user, DBSource, address and client
                // name, whatever the tenant's log flags, unlike successful ones.
                EngineUtility.TraceLogUser(false, idTenant, user, dbSource, ipAddress, clientName, message);
                throw;
            }
            catch (PasswordExpiredException ex)
            {
                AppConfig.SaveServerError("CoreEngine", "Login", ex);
                string message = "PasswordExpiredException: " + ex.ExceptionType.ToString();
                EngineUtility.TraceLogUser(false, idTenant, user, dbSource, ipAddress, clientName, message);
                throw;
            }
            catch (EmptyPasswordException ex)
            {
                AppConfig.SaveServerError("CoreEngine", "Login", ex);
                EngineUtility.TraceLogUser(false, idTenant, user, dbSource, ipAddress, clientName, ExceptionHelper.ToString(ex));
                throw;
            }
            catch (Exception ex)
            {
                AppConfig.SaveServerError("CoreEngine", "Login", ex);
                EngineUtility.TraceLogUser(false, idTenant, user, dbSource, ipAddress, clientName, ExceptionHelper.ToString(ex));
                throw;
            }
        }

        public UserContext Login(DataParameters pars)
        {
            return Login(pars, null);
        }

        /// <summary>
        /// Decrypts the parameters and builds the context through the configurator provider. Temp
        /// tables are dropped only when the context holds no InvalidLicenseException entry.
        /// </summary>
        public UserContext LoginConfigurator(DataParameters pars)
        {
            pars = DecryptParameters(pars);
            UserContext context = new ContextProviderConfigurator().Create(pars);
            if (context.GetData("InvalidLicenseException") == null)
            {
                TempTableEngine.DropUser();
            }
            return context;
        }

        /// <summary>
        /// Builds the same encrypted set as Login, decrypts it at once and creates the context
        /// through the job provider, with no login tracing and no temp-table cleanup.
        /// </summary>
        public UserContext ConfiguratorLogin(int idTenant, string user, string cryptedPassword, string dbSource)
        {
            Process process = Process.GetCurrentProcess();
            string hostName = Dns.GetHostEntry("LocalHost").HostName;
            DataParameters pars = new DataParameters();
            string cryptedTenant = CryptHelper.EncryptStringAES(idTenant.ToString(), mKEY);
            pars.Add(new DataParameter("IdTenant", DataType.String, cryptedTenant));
            string cryptedUser = CryptHelper.EncryptStringAES(user, mKEY);
            pars.Add(new DataParameter("UserName", DataType.String, cryptedUser));
            string cryptedPasswordAes = CryptHelper.EncryptStringAES(Base64Helper.Decrypt(cryptedPassword), mKEY);
            pars.Add(new DataParameter("Password", DataType.String, cryptedPasswordAes));
            string cryptedDbSource = CryptHelper.EncryptStringAES(dbSource, mKEY);
            pars.Add(new DataParameter("DBSource", DataType.String, cryptedDbSource));
            pars.Add(new DataParameter("ApplicationDate", DataType.String, CryptHelper.EncryptStringAES(DateTime.Now.ToString("dd/MM/yyyy"), mKEY)));
            if (pars.FindByName("ClientName") == null)
            {
                pars.Add(new DataParameter("ClientName", DataType.String, CryptHelper.EncryptStringAES(hostName, mKEY)));
            }
            pars.Add(new DataParameter("ProcessId", DataType.String, CryptHelper.EncryptStringAES(process.Id.ToString(), mKEY)));
            pars.Add(new DataParameter("ProcessName", DataType.String, CryptHelper.EncryptStringAES(process.ProcessName, mKEY)));
            pars.Add(new DataParameter("PrimeSession", DataType.Boolean, true));
            // The encrypt-then-decrypt round trip yields the typed values a remote Login would
            // get: an Int tenant and process id and a Date application date.
            pars = DecryptParameters(pars);
            return new ContextProviderJob().Create(pars);
        }

        /// <summary>
        /// Decrypts in place and returns the same collection. IdTenant, UserName, Password,
        /// DBSource and ApplicationDate must be present; NewPassword, ClientName, ProcessId and
        /// ProcessName are decrypted only when present. IdTenant and ProcessId are parsed to Int
        /// and ApplicationDate to Date.
        /// </summary>
        private DataParameters DecryptParameters(DataParameters pars)
        {
            DataParameter tenant = pars["IdTenant"];
            tenant.Type = DataType.Int;
            tenant.Value = int.Parse(CryptHelper.DecryptStringAES((string)tenant.Value, mKEY));
            DataParameter userName = pars["UserName"];
            userName.Value = CryptHelper.DecryptStringAES((string)userName.Value, mKEY);
            DataParameter password = pars["Password"];
            password.Value = CryptHelper.DecryptStringAES((string)password.Value, mKEY);
            if (pars.Contains("NewPassword"))
            {
                DataParameter newPassword = pars["NewPassword"];
                newPassword.Value = CryptHelper.DecryptStringAES((string)newPassword.Value, mKEY);
            }
            DataParameter dbSource = pars["DBSource"];
            dbSource.Value = CryptHelper.DecryptStringAES((string)dbSource.Value, mKEY);
            DataParameter applicationDate = pars["ApplicationDate"];
            applicationDate.Type = DataType.Date;
            // Text that is not exactly in dd/MM/yyyy form makes ParseExact throw, which fails the
            // login.
            applicationDate.Value = DateTime.ParseExact(CryptHelper.DecryptStringAES((string)applicationDate.Value, mKEY), "dd/MM/yyyy", CultureInfo.InvariantCulture);
            if (pars.Contains("ClientName"))
            {
                DataParameter clientName = pars["ClientName"];
                clientName.Value = CryptHelper.DecryptStringAES((string)clientName.Value, mKEY);
            }
            if (pars.Contains("ProcessId"))
            {
                DataParameter processId = pars["ProcessId"];
                processId.Type = DataType.Int;
                processId.Value = int.Parse(CryptHelper.DecryptStringAES((string)processId.Value, mKEY));
            }
            if (pars.Contains("ProcessName"))
            {
                DataParameter processName = pars["ProcessName"];
                processName.Value = CryptHelper.DecryptStringAES((string)processName.Value, mKEY);
            }
            return pars;
        }
        #endregion login

        #region errors
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SaveServerError(string service, string operationName, Exception ex)
        {
            AppConfig.SaveServerError(service, operationName, ex);
        }

        /// <summary>
        /// Null or empty lists are ignored, so heartbeats without errors never touch AppConfig.
        /// </summary>
        private void SaveClientError(List<ClientErrorEntity> clientErrors)
        {
            if (clientErrors == null || clientErrors.Count == 0)
            {
                return;
            }
            AppConfig.SaveClientError(clientErrors);
        }

        /// <summary>
        /// Forwards unsent client and server errors through the REST client, plus the deployment
        /// configuration for tenant 1, at most once an hour per tenant and DBSource. The timestamp
        /// is cached before the work is queued, so concurrent heartbeats do not queue a second
        /// send. Any exception is saved as a server error.
        /// </summary>
        private void SendClientErrorToMinoTro(int idTenant, string dbSource)
        {
            try
            {
                // Runs inside a .vshost.exe application domain never forward anything.
                if (AppDomain.CurrentDomain.FriendlyName.ToLower().EndsWith(".vshost.exe"))
                {
                    return;
                }
                string cacheKey = string.Concat(new object[] { "LAST_SYNCERROR|", idTenant, "|", dbSource }).GetHashCode().ToString();
                DateTime? lastSync = null;
                if (CacheManager.ContainsKey(GetType(), cacheKey))
                {
                    lastSync = CacheManager.Get<DateTime?>(GetType(), cacheKey);
                }
                // With a last send at 09:00, a heartbeat at 09:45 skips and one at 10:01 sends.
                if (!lastSync.HasValue || lastSync.Value.AddHours(1d) < DateTime.Now)
                {
                    // The time is cached even if the background work later fails, so the next try
                    // waits an hour; the rows themselves are restored by the callbacks.
                    CacheManager.Add(GetType(), cacheKey, DateTime.Now);
                    ThreadPoolHelper.QueueUserWorkItem(() =>
                    {
                        try
                        {
                            LicenseEntry licenseEntry = null;
                            int idAttivazione;
                            EdiCloudRESTClient client;
                            if (idTenant == 1)
                            {
                                licenseEntry = License.LicenseReader.GetLicenseEntry();
                            }
                            else
                            {
                                string licensePath = ExtensionPathHelper.GetTenantLicense(idTenant);
                                // A tenant without its own license file sends nothing.
                                if (!File.Exists(licensePath))
                                {
                                    return;
                                }
                                using (FileStream stream = new FileStream(licensePath, FileMode.Open))
                                {
                                    licenseEntry = License.LicenseReader.GetLicenseEntry(stream);
                                    stream.Close();
                                }
                            }
                            idAttivazione = licenseEntry.IdAttivazione;
                            DataDB db = DataDBFactory.DBCreate(ConnectionString);
                            // The read methods mark the rows Checked before anything is posted.
                            // The failure callbacks below set them back to unchecked, so a later
                            // call retries them, while on success they simply stay checked.
                            List<PostClientErrorEntity> clientErrorList = ReadClientErrors(db, idTenant, dbSource, idAttivazione);
                            List<PostServerErrorEntity> serverErrorList = ReadServerErrors(db, idTenant, dbSource, idAttivazione);
                            client = new EdiCloudRESTClient();
                            if (clientErrorList.Count > 0)
                            {
                                client.PostClientErrorsAsync(clientErrorList, null, wex =>
                                {
                                    foreach (PostClientErrorEntity clientError in clientErrorList)
                                    {
                                        clientError.Checked = false;
                                        clientError.State = EntityState.Modified;
                                    }
                                    db.ExecuteUpdate((IList)clientErrorList, "SELECT * FROM [LogClientError]");
                                    AppConfig.SaveServerError("CyteniaCloudRESTClient", "PostClientErrorsAsync", wex);
                                });
                            }
                            if (serverErrorList.Count > 0)
                            {
                                client.PostServerErrorsAsync(serverErrorList, null, wex2 =>
                                {
                                    foreach (PostServerErrorEntity serverError in serverErrorList)
                                    {
                                        serverError.Checked = false;
                                        serverError.State = EntityState.Modified;
                                    }
                                    db.ExecuteUpdate((IList)serverErrorList, "SELECT * FROM [LogServerError]");
                                    AppConfig.SaveServerError("CyteniaCloudRESTClient", "PostServerErrorsAsync", wex2);
                                });
                            }
                            // Only tenant 1 posts the XmlDeployment configuration, and its success
                            // callback marks every XmlDeployment row Checked.
                            if (idTenant == 1)
                            {
                                PostConfigXmlEntity configXml = ReadConfigXmlEntity(db, idAttivazione, idTenant);
                                // configXml is null when every row is already checked; one
                                // specific activation id is also excluded from this post.
                                if (configXml != null && idAttivazione != 25889)
                                {
                                    client.PostConfigXmlAsync(configXml,
                                        () => SetConfigXmlChecked(db),
                                        wex3 => AppConfig.SaveServerError("CyteniaCloudRESTClient", "PostCustomizationAsync", wex3));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            AppConfig.SaveServerError("CoreEngine", "SendClientErrorToMinoTro", ex);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                AppConfig.SaveServerError("CoreEngine", "SendClientErrorToMinoTro", ex);
            }
        }

        /// <summary>
        /// Reads the tenant's and DBSource's unchecked LogClientError rows and marks them Checked
        /// in the same call.
        /// </summary>
        private List<PostClientErrorEntity> ReadClientErrors(DataDB db, int idTenant, string dbSource, int idAttivazione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IDTenant", DataType.Int, idTenant));
            parameters.Add(new DataParameter("DBSource", DataType.String, dbSource));
            parameters.Add(new DataParameter("IdAttivazione", DataType.Int, idAttivazione));
            // @IdAttivazione is selected as a column, so every entity carries the activation id
            // without a loop.
            List<PostClientErrorEntity> errors = db.ExecuteRead<List<PostClientErrorEntity>>(
                "SELECT @IdAttivazione as [IdAttivazione], * FROM [LogClientError] WHERE [Checked] = 0 AND [IDTenant] = @IDTenant AND [DBSource] = @DBSource", parameters);
            if (errors.Count > 0)
            {
                errors.ForEach(a =>
                {
                    a.Checked = true;
                    a.State = EntityState.Modified;
                });
                db.ExecuteUpdate((IList)errors, "SELECT * FROM [LogClientError]");
            }
            return errors;
        }

        /// <summary>
        /// Works like ReadClientErrors for LogServerError, except that the activation id is set on
        /// each entity in code.
        /// </summary>
        private List<PostServerErrorEntity> ReadServerErrors(DataDB db, int idTenant, string dbSource, int IdAttivazione)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IDTenant", DataType.Int, idTenant));
            parameters.Add(new DataParameter("DBSource", DataType.String, dbSource));
            List<PostServerErrorEntity> errors = db.ExecuteRead<List<PostServerErrorEntity>>(
                "SELECT * FROM [LogServerError] WHERE [Checked] = 0 AND [IDTenant] = @IDTenant AND [DBSource] = @DBSource", parameters);
            if (errors.Count > 0)
            {
                foreach (PostServerErrorEntity error in errors)
                {
                    error.IdAttivazione = IdAttivazione;
                    error.Checked = true;
                    error.State = EntityState.Modified;
                }
                db.ExecuteUpdate((IList)errors, "SELECT * FROM [LogServerError]");
            }
            return errors;
        }

        /// <summary>
        /// Takes one unchecked XmlDeployment row of any deployment, with no ORDER BY, and fills in
        /// the activation, the tenant and the tenant's SDK and SDP catalog paths. It returns null
        /// when none is left.
        /// </summary>
        private PostConfigXmlEntity ReadConfigXmlEntity(DataDB db, int idAttivazione, int idTenant)
        {
            PostConfigXmlEntity entity = db.ExecuteRead<PostConfigXmlEntity>("SELECT TOP 1 * FROM [XmlDeployment] WHERE [Checked] = 0");
            if (entity != null)
            {
                entity.IDAttivazione = idAttivazione;
                entity.IDTenant = idTenant;
                entity.SDKFilePath = ExtensionPathHelper.GetSDKCatalogFile(idTenant);
                entity.SDPFilePath = ExtensionPathHelper.GetSDPCatalogFile(idTenant);
            }
            return entity;
        }

        /// <summary>
        /// Marks all XmlDeployment rows Checked, not only the one posted.
        /// </summary>
        private void SetConfigXmlChecked(DataDB db)
        {
            db.ExecuteCommand("UPDATE [XmlDeployment] SET [Checked] = 1");
        }
        #endregion errors

        /// <summary>
        /// Builds the parent/child tree for one card record. It reads the record by pkValue with
        /// the card's read SQL, runs the configured relation query with the record's values as
        /// parameters, checks the result's columns and maps each row to a HierarchyItem. It returns
        /// null when itemName has no card engine config.
        /// </summary>
        public HierarchyEntity GetHierarchyEntity(string itemName, object pkValue)
        {
            CardEngineConfig cardConfig = AppConfig.GetCardEngineConfig(itemName);
            if (cardConfig != null)
            {
                HierarchyConfig config = AppConfig.GetHierarchyConfig(itemName);
                HierarchyEntity hierarchy = new HierarchyEntity { Hierarchy = new List<HierarchyItem>(), CanLoadLeaf = config.CanLoadLeaf };
                DataDB db = DataDBFactory.DBCreate();
                DataParameters parameters = new DataParameters();
                DataTable table = new DataTable();
                db.ExecuteRead(table, cardConfig.GetSqlRead(pkValue));
                // The read must return the record; with no row for pkValue, Rows[0] throws.
                DataRow row = table.Rows[0];
                IEnumerable<HierarchyItem> items;
                // A relation starting with "exec " (any case, after trimming) is a stored
                // procedure. Its parameters are derived from the database and filled from record
                // columns of the same name, and parameters without a matching column keep their
                // derived values.
                if (config.SqlRelation.Trim().ToLower().StartsWith("exec "))
                {
                    string procedureName = Regex.Replace(config.SqlRelation, "^exec\\s+", string.Empty, RegexOptions.IgnoreCase);
                    DataParameters procedureParameters = db.DeriveSPParameters(procedureName);
                    foreach (DataParameter parameter in procedureParameters)
                    {
                        if (table.Columns.Contains(parameter.Name))
                        {
                            parameter.Value = row[parameter.Name];
                        }
                    }
                    table = new DataTable();
                    db.ExecuteStoredProc(table, procedureName, procedureParameters);
                }
                else
                {
                    // Otherwise every column of the record becomes a parameter of that name and
                    // type, so the relation SQL can refer to any of them, such as @CodArt.
                    foreach (DataColumn column in table.Columns)
                    {
                        parameters.Add(new DataParameter(column.ColumnName, ConvertHelper.ToDataType(column.DataType), row[column]));
                    }
                    table = new DataTable();
                    db.ExecuteRead(table, config.SqlRelation, parameters);
                }
                // Parent, child and level columns must exist, and parent and child must be
                // strings; each failure names the item in its error.
                if (!table.Columns.Contains(config.ParentColumn))
                {
                    throw new Exception(new TextItem("Configurazione gerarchica errata item {0}: la colonna padre non è inclusa nella sql di relazione", -1, new string[] { itemName }).Text);
                }
                if (!table.Columns.Contains(config.ChildColumn))
                {
                    throw new Exception(new TextItem("Configurazione gerarchica errata item {0}: la colonna figlia non è inclusa nella sql di relazione", -1, new string[] { itemName }).Text);
                }
                if (!table.Columns.Contains(config.LevelColumn))
                {
                    throw new Exception(new TextItem("Configurazione gerarchica errata item {0}: la colonna livello non è inclusa nella sql di relazione", -1, new string[] { itemName }).Text);
                }
                if (table.Columns[config.ParentColumn].DataType != typeof(string) || table.Columns[config.ChildColumn].DataType != typeof(string))
                {
                    throw new Exception(new TextItem("Configurazione gerarchica errata item {0}: la colonne estratte devono essere di tipo string", -1, new string[] { itemName }).Text);
                }
                // ChildDescription is null when no description column is configured, and Level is
                // read as int.
                items = table.Rows.OfType<DataRow>().Select(a => new HierarchyItem
                {
                    ParentKey = DataTableHelper.GetField<string>(a, config.ParentKey),
                    Parent = DataTableHelper.GetField<string>(a, config.ParentColumn),
                    ParentValue = DataTableHelper.GetField<object>(a, config.ParentValueColumn),
                    ChildKey = DataTableHelper.GetField<string>(a, config.ChildKey),
                    Child = DataTableHelper.GetField<string>(a, config.ChildColumn),
                    ChildValue = DataTableHelper.GetField<object>(a, config.ChildValueColumn),
                    ChildDescription = string.IsNullOrEmpty(config.ChildDescriptionColumn) ? null : DataTableHelper.GetField<string>(a, config.ChildDescriptionColumn),
                    Level = DataTableHelper.GetField<int>(a, config.LevelColumn)
                });
                hierarchy.Hierarchy.AddRange(items);
                return hierarchy;
            }
            return null;
        }

        #region pivot
        /// <summary>
        /// Pivot layouts are stored by AppConfig per item and layout name; these methods only
        /// delegate.
        /// </summary>
        public bool SavePivotSettings(string settingsXml, string itemName, string layoutName, bool isDefault)
        {
            return AppConfig.SavePivotSettings(settingsXml, itemName, layoutName, isDefault);
        }

        public List<PivotDataQuerySetting> GetAllPivotSettings(string itemName)
        {
            return AppConfig.GetAllPivotSettings(itemName);
        }

        public bool DeletePivotSetting(string itemName, string layoutName)
        {
            return AppConfig.DeletePivotSetting(itemName, layoutName);
        }

        public bool MakePivotSettingDefault(string itemName, string layoutName)
        {
            return AppConfig.MakePivotSettingDefault(itemName, layoutName);
        }
        #endregion pivot

        #region rangeConditions
        /// <summary>
        /// Returns MIN and MAX of each listed property over at most 1000 rows of the source
        /// identified by key, with the caller's filters applied. pagedDataRangeConditionType
        /// chooses how the source SQL is built, and an unknown type gives an empty list.
        /// </summary>
        public List<RangeConditionBound> CalculateRangeConditionBounds(string itemName, string key, RangeConditionPagedData pagedDataRangeConditionType,
                                                                       string rowTypeName, List<string> properties, DataParameters filters)
        {
            int top = 1000;
            string[] minMaxStatements = GetSelectMinMaxStatement(rowTypeName, properties);
            string innerSelect = null;
            switch (pagedDataRangeConditionType)
            {
                case RangeConditionPagedData.Datalist:
                    // Datalist item names lose their first three characters, so "DL@Clienti"
                    // becomes "Clienti"; for data queries the first three characters of key are
                    // cut instead.
                    innerSelect = GetSelectTopDatalistForRangeCondition(itemName.Substring(3), key, top, filters);
                    break;
                case RangeConditionPagedData.DataQuery:
                    innerSelect = GetSelectTopDataQueryForRangeCondition(key.Substring(3), top, filters);
                    break;
                case RangeConditionPagedData.PagedData:
                    innerSelect = GetSelectTopPagedDataForRangeCondition(key, top, filters);
                    break;
                case RangeConditionPagedData.TempTable:
                    innerSelect = GetSelectTopTempTableForRangeCondition(key, top, filters);
                    break;
                default:
                    return new List<RangeConditionBound>();
            }
            // The final shape is SELECT MIN(a.X) as MIN_X, MAX(a.X) as MAX_X, ... FROM (inner TOP
            // 1000 select) a.
            return ReadRangeConditionBounds("SELECT " + string.Join(", ", minMaxStatements) + " FROM (" + innerSelect + ") a", filters, properties);
        }

        /// <summary>
        /// For entity row types each property maps to its Column name when that differs from the
        /// property, ignoring case; DataRow sources have no attributes, so names are used as given.
        /// Articolo with Column CodArt gives "MIN(a.CodArt) as MIN_ARTICOLO, MAX(a.CodArt) as
        /// MAX_ARTICOLO". A property listed twice makes Dictionary.Add throw.
        /// </summary>
        private static string[] GetSelectMinMaxStatement(string rowTypeName, List<string> properties)
        {
            string[] statements;
            if (rowTypeName != typeof(DataRow).AssemblyQualifiedName)
            {
                Dictionary<string, string> columns = new Dictionary<string, string>();
                Type rowType = Type.GetType(rowTypeName);
                foreach (string property in properties)
                {
                    ColumnAttribute column = ReflectionHelper.GetAttributeByProperty<ColumnAttribute>(rowType, property);
                    if (column != null && !string.IsNullOrEmpty(column.Name) && column.Name.ToLower() != property.ToLower())
                    {
                        columns.Add(property, column.Name);
                    }
                    else
                    {
                        columns.Add(property, property);
                    }
                }
                statements = columns.Select(a => string.Format("MIN(a.{0}) as MIN_{1}, MAX(a.{0}) as MAX_{1}", a.Value, a.Key.ToUpper())).ToArray();
            }
            else
            {
                statements = properties.Select(a => string.Format("MIN(a.{0}) as MIN_{1}, MAX(a.{0}) as MAX_{1}", a, a.ToUpper())).ToArray();
            }
            return statements;
        }

        /// <summary>
        /// Takes the engine SQL configured under queryName, sets TOP and ANDs the data filters onto
        /// its WHERE; "#USER" filters stay out.
        /// </summary>
        private string GetSelectTopPagedDataForRangeCondition(string queryName, int top, DataParameters filters)
        {
            SqlSelectHelper select = new SqlSelectHelper(AppConfig.GetEngineSqlConfig(queryName).Sql);
            select.Top = top.ToString();
            DataParameters dataFilters = GetFilterOnData(filters);
            if (dataFilters.Count > 0)
            {
                string where = DataParametersConverter.ToDbWhereStatement(dataFilters);
                if (!string.IsNullOrEmpty(where))
                {
                    if (string.IsNullOrEmpty(select.Where))
                    {
                        select.Where = where;
                    }
                    else
                    {
                        select.Where = select.Where + " AND " + where;
                    }
                }
            }
            return select.ToString();
        }

        private string GetSelectTopTempTableForRangeCondition(string key, int top, DataParameters filters)
        {
            // For temp tables, key is put into the SQL directly as the table name.
            string sql = "SELECT TOP " + top.ToString() + " * FROM " + key;
            DataParameters dataFilters = GetFilterOnData(filters);
            if (dataFilters.Count > 0)
            {
                sql = sql + " WHERE " + DataParametersConverter.ToDbWhereStatement(dataFilters);
            }
            return sql;
        }

        /// <summary>
        /// Data queries go through their QRY custom view. The first "SELECT " in any case becomes
        /// "SELECT TOP n ", so +7 skips exactly that word and its space and any text before it is
        /// dropped; data filters are appended after WHERE.
        /// </summary>
        private string GetSelectTopDataQueryForRangeCondition(string dataquery, int top, DataParameters filters)
        {
            DataQueryConfig config = AppConfig.GetDataQueryConfig(dataquery);
            SysCustomViewDAL viewDal = new SysCustomViewDAL("QRY");
            SysCustomView view = viewDal.GetSqlView(dataquery, config.Sql, false);
            int selectIndex = view.Sql.IndexOf("SELECT ", StringComparison.InvariantCultureIgnoreCase);
            string sql = "SELECT TOP " + top.ToString() + " " + view.Sql.Substring(selectIndex + 7);
            DataParameters dataFilters = GetFilterOnData(filters);
            if (dataFilters.Count > 0)
            {
                sql = sql + " WHERE " + DataParametersConverter.ToDbWhereStatement(dataFilters);
            }
            return sql;
        }

        /// <summary>
        /// Catalog views are read as the DL custom view named item_listName and rewritten like data
        /// queries. Other views go through SqlSelectHelper, so the filters join any WHERE they
        /// already have.
        /// </summary>
        private string GetSelectTopDatalistForRangeCondition(string itemName, string listName, int top, DataParameters filters)
        {
            DataListConfig config = AppConfig.GetDataListConfig(itemName);
            DataListView view = config.Views[listName];
            DataParameters dataFilters = GetFilterOnData(filters);
            SysCustomView customView;
            int selectIndex;
            string sql;
            if (view.IsFromCatalog)
            {
                SysCustomViewDAL viewDal = new SysCustomViewDAL("DL");
                customView = viewDal.GetSqlView(config.ItemName + "_" + view.ListName, view.Sql, false);
                selectIndex = customView.Sql.IndexOf("SELECT ", StringComparison.InvariantCultureIgnoreCase);
                sql = "SELECT TOP " + top.ToString() + " " + customView.Sql.Substring(selectIndex + 7);
                if (dataFilters.Count > 0)
                {
                    sql = sql + " WHERE " + DataParametersConverter.ToDbWhereStatement(dataFilters);
                }
                return sql;
            }
            SqlSelectHelper select = new SqlSelectHelper(view.Sql);
            select.Top = top.ToString();
            if (dataFilters.Count > 0)
            {
                if (string.IsNullOrEmpty(select.Where))
                {
                    select.Where = DataParametersConverter.ToDbWhereStatement(dataFilters);
                }
                else
                {
                    select.Where = select.Where + " AND " + DataParametersConverter.ToDbWhereStatement(dataFilters);
                }
            }
            return select.ToString();
        }

        /// <summary>
        /// Keeps every filter except those whose names start with "#USER" (case-sensitive). The
        /// result is a new collection, and the original stays unchanged.
        /// </summary>
        private static DataParameters GetFilterOnData(DataParameters filters)
        {
            return new DataParameters(filters.OfType<DataParameter>().Where(a => !a.Name.StartsWith("#USER")).ToArray());
        }

        /// <summary>
        /// Runs the MIN/MAX select with the full filter set as parameters, including the "#USER"
        /// ones left out of the WHERE. Bounds come only from a single-row result, and a NULL bound,
        /// from an empty sample or all-NULL values, becomes the default of the column's type.
        /// Properties differing only in case share one bound.
        /// </summary>
        private List<RangeConditionBound> ReadRangeConditionBounds(string select, DataParameters filters, List<string> properties)
        {
            List<RangeConditionBound> bounds = new List<RangeConditionBound>();
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            db.ExecuteRead(table, select, filters);
            if (table.Rows.Count == 1)
            {
                DataRow row = table.Rows[0];
                foreach (string propertyName in properties)
                {
                    RangeConditionBound bound = bounds.FirstOrDefault(a => a.Property.ToLower() == propertyName.ToLower());
                    if (bound == null)
                    {
                        bound = new RangeConditionBound { Property = propertyName };
                        bounds.Add(bound);
                    }
                    object value = row["MIN_" + propertyName.ToUpper()];
                    if (value == DBNull.Value)
                    {
                        bound.MinValue = DBHelper.GetDefaultValue(row.Table.Columns["MIN_" + propertyName.ToUpper()].DataType);
                    }
                    else
                    {
                        bound.MinValue = value;
                    }
                    value = row["MAX_" + propertyName.ToUpper()];
                    if (value == DBNull.Value)
                    {
                        bound.MaxValue = DBHelper.GetDefaultValue(row.Table.Columns["MAX_" + propertyName.ToUpper()].DataType);
                    }
                    else
                    {
                        bound.MaxValue = value;
                    }
                }
            }
            return bounds;
        }
        #endregion rangeConditions

        #region documentNavigation
        /// <summary>
        /// Creates the navigation engine configured for the card, hands it the entity and runs its
        /// Read action. A null action result becomes an empty ResultEntity, and cards without
        /// navigation get an error message.
        /// </summary>
        public ResultEntity ReadDocumentNavigation(string itemName, AbstractDocumentNavigationEntity entity)
        {
            ResultEntity result = new ResultEntity();
            CardConfig config = AppConfig.GetCardConfig(itemName);
            if (config.DocumentNavigationConfig != null)
            {
                DocumentNavigationEngineBase engine = (DocumentNavigationEngineBase)TypeHelper.CreateNonPublic(
                    config.DocumentNavigationConfig.EngineQualifiedName, new object[] { itemName });
                engine.SetEntity(entity);
                return engine.ExecuteAction("Read") ?? result;
            }
            result.MessageList.Add(new MessageItem("Navigazione documenti non abilitata per item {0}", -1, MessageType.Error, new string[] { itemName }));
            return result;
        }

        /// <summary>
        /// Same flow as ReadDocumentNavigation, running the ReadDocumentDetail action.
        /// </summary>
        public ResultEntity ReadDocumentDetail(string itemName, AbstractDocumentNavigationEntity entity)
        {
            ResultEntity result = new ResultEntity();
            CardConfig config = AppConfig.GetCardConfig(itemName);
            if (config.DocumentNavigationConfig != null)
            {
                DocumentNavigationEngineBase engine = (DocumentNavigationEngineBase)TypeHelper.CreateNonPublic(
                    config.DocumentNavigationConfig.EngineQualifiedName, new object[] { itemName });
                engine.SetEntity(entity);
                return engine.ExecuteAction("ReadDocumentDetail") ?? result;
            }
            result.MessageList.Add(new MessageItem("Navigazione documenti non abilitata per item {0}", -1, MessageType.Error, new string[] { itemName }));
            return result;
        }
        #endregion documentNavigation

        /// <summary>
        /// Sends one plain-text message straight through SMTP, with no template and no queue, using
        /// the normal mail settings of the current tenant and DBSource. Invalid settings return a
        /// message without sending; any exception returns an error and is saved as a server error.
        /// </summary>
        public ResultEntity SendBaseMail(string receiver, string subject, string body, string attachmentFileName, byte[] attachmentFileContent)
        {
            ResultEntity result = new ResultEntity();
            MailSettingsEDI settings = null;
            try
            {
                MailContent content = new MailContent();
                content.To = receiver;
                content.Cc = null;
                content.Bcc = null;
                content.Subject = subject;
                content.Body = body;
                content.Options.IsHtmlBody = false;
                content.Options.UseTemplate = false;
                // The attachment is added only with a name and non-empty content; otherwise it is
                // skipped silently.
                if (!string.IsNullOrEmpty(attachmentFileName) && attachmentFileContent != null && attachmentFileContent.Length != 0)
                {
                    content.Attachments.Add(new MailAttachment { FileName = attachmentFileName, FileContent = attachmentFileContent });
                }
                MinoTroFactory serverFactory = new MinoTroFactory();
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
                parameters.Add(new DataParameter("DBSource", DataType.String, UserContext.Current.DatabaseInfo.DBSource));
                parameters.Add(new DataParameter("EmailType", DataType.Int, MailType.Normal));
                settings = serverFactory.GetEntityDataInfo<MailSettingsEDI>("DBSourceMailSettings", parameters);
                // Invalid settings are reported without MessageType.Error, unlike the exception
                // path below.
                if (!((EntityDataInfoBase)settings).IsValid)
                {
                    result.MessageList.Add(new MessageItem("Impossibile procedere con l'invio email, verificare che il server SMTP sia impostato correttamente !", -1));
                    return result;
                }
                SMTPClientFacade.SendMessage(content, settings);
                return result;
            }
            catch (Exception ex)
            {
                result.MessageList.Add(new MessageItem("Impossibile procedere con l'invio email, verificare che il server SMTP, la porta e le credenziali di autenticazione siano impostati correttamente !",
                                                       -1, MessageType.Error));
                AppConfig.SaveServerError("CoreEngine", "SendBaseMail", ex);
                return result;
            }
        }

        public List<MenuItemTimeout> GetAllMenuItemTimeout()
        {
            return AppConfig.GetAllMenuItemTimeout();
        }

        /// <summary>
        /// Lists the menu items of type Card or CardOneRow from the full menu tree for the current
        /// user and DBSource, and flags the customised ones.
        /// </summary>
        public List<Designer.CardItemEntity> ReadCardList()
        {
            return AppConfig.GetMenuTree("Root", UserContext.Current.User, true, UserContext.Current.DatabaseInfo.DBSource)
                            .Where(a => a.Type == ItemType.Card || a.Type == ItemType.CardOneRow)
                            .Select(a => new Designer.CardItemEntity { ItemName = a.Name, Description = a.Description, IsCustom = a.IsCustomized() })
                            .ToList();
        }

        #region telemetry
        /// <summary>
        /// Stores a hardware log row in AppConfig under a new counter id and the AppConfig database
        /// release, then posts every unchecked LogHW and LogHWDBSources row of the same activation.
        /// Rows are marked Checked before posting and set back to unchecked in the failure
        /// callback, so they are retried with the next log.
        /// </summary>
        public void SendLogHW(LogHWEntity logEntity)
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            string release = VersionHelper.ReadAppConfigReleaseDatabase(dbConfig);
            logEntity.IdLogHW = GetNextCounter("LogHW", dbConfig);
            logEntity.Release = release;
            logEntity.State = EntityState.Added;
            dbConfig.ExecuteUpdate((IUpdatableEntity)logEntity, "SELECT * FROM [LogHW]");
            // One parameter object serves both reads below.
            DataParameter activationParameter = new DataParameter("IdAttivazione", DataType.Int, logEntity.IdAttivazione);
            List<LogHWEntity> logToSend = dbConfig.ExecuteRead<List<LogHWEntity>>(
                "SELECT * FROM [LogHW] WHERE [IdAttivazione] = @IdAttivazione AND [Checked] = 0", activationParameter);
            if (logToSend.Count > 0)
            {
                // The ids are joined into an IN list, so ids 4 and 7 give "IN (4, 7)".
                dbConfig.ExecuteCommand("UPDATE [LogHW] SET [Checked] = 1 WHERE [IdLogHW] IN ("
                                        + string.Join(", ", logToSend.Select(a => a.IdLogHW).ToArray()) + ")");
            }
            List<LogHWDBSourceEntity> logDBSourceToSend = dbConfig.ExecuteRead<List<LogHWDBSourceEntity>>(
                "SELECT * FROM [LogHWDBSources] WHERE [IdAttivazione] = @IdAttivazione AND [Checked] = 0", activationParameter);
            if (logDBSourceToSend.Count > 0)
            {
                dbConfig.ExecuteCommand("UPDATE [LogHWDBSources] SET [Checked] = 1 WHERE [IdLogHWDBSource] IN ("
                                        + string.Join(", ", logDBSourceToSend.Select(a => a.IdLogHWDBSource).ToArray()) + ")");
            }
            PostLogHWEntity postHWEntity = new PostLogHWEntity { Release = release };
            logToSend.ForEach(a => postHWEntity.LogHWEntities.Add(ToDTO(a)));
            logDBSourceToSend.ForEach(a => postHWEntity.LogHWDBSourceEntities.Add(ToDTO(a)));
            // Nothing is posted when both lists are empty, and the success callback does nothing
            // because the rows are already checked.
            if (postHWEntity.LogHWEntities.Count > 0 || postHWEntity.LogHWDBSourceEntities.Count > 0)
            {
                EdiCloudRESTClient client = new EdiCloudRESTClient();
                client.PostTelemetryDataAsync(postHWEntity, () => { }, ex =>
                {
                    AppConfig.SaveServerError("CyteniaCloudRESTClient", "PostTelemetryDataAsync", ex);
                    try
                    {
                        if (logToSend.Count > 0)
                        {
                            dbConfig.ExecuteCommand("UPDATE [LogHW] SET [Checked] = 0 WHERE [IdLogHW] IN ("
                                                    + string.Join(", ", logToSend.Select(a => a.IdLogHW).ToArray()) + ")");
                        }
                        if (logDBSourceToSend.Count > 0)
                        {
                            dbConfig.ExecuteCommand("UPDATE [LogHWDBSources] SET [Checked] = 0 WHERE [IdLogHWDBSource] IN ("
                                                    + string.Join(", ", logDBSourceToSend.Select(a => a.IdLogHWDBSource).ToArray()) + ")");
                        }
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Copies the fields posted for one DBSource record into its transfer type.
        /// </summary>
        private PostHWDBsourceEntity ToDTO(LogHWDBSourceEntity entity)
        {
            return new PostHWDBsourceEntity
            {
                IdAttivazione = entity.IdAttivazione,
                DBSource = entity.DBSource,
                LastUpdateDate = entity.LastUpdateDate,
                SqlVersion = entity.SqlVersion
            };
        }

        /// <summary>
        /// Copies the fields posted for one hardware record into its transfer type.
        /// </summary>
        private PostHWEntity ToDTO(LogHWEntity entity)
        {
            return new PostHWEntity
            {
                IdAttivazione = entity.IdAttivazione,
                PcName = entity.PcName,
                IsServer = entity.IsServer,
                Is64Bit = entity.Is64Bit,
                IpConfig = entity.IpConfig,
                OSVersion = entity.OSVersion,
                MemoryQtyMB = entity.MemoryQtyMB,
                LastUpdateDate = entity.LastUpdateDate
            };
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int GetNextCounter(string tableName, DataDB db)
        {
            int counter = 0;
            try
            {
                db.Open();
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@TableName", DataType.String, tableName));
                parameters.Add(new DataParameter("@RetValue", DataType.Int, counter, StoredProcedureDirection.Output));
                db.ExecuteStoredProc("SYSGetNextCounter", parameters);
                // The output parameter is the second one added, which is why its value is read
                // from index 1.
                counter = (int)parameters[1].Value;
                db.Close();
            }
            finally
            {
                if (db.IsConnectionOpened)
                {
                    db.Close();
                }
            }
            return counter;
        }
        #endregion telemetry

        #region dbStructure
        /// <summary>
        /// Returns the sorted names of the current database's user tables (type "U") under
        /// TableList. Failures become an error message and a saved server error.
        /// </summary>
        public ResultEntity ReadDBStrunctInfoGetTables()
        {
            ResultEntity result = new ResultEntity();
            try
            {
                DataDB db = DataDBFactory.DBCreate();
                DataTable table = new DataTable();
                db.ExecuteRead(table, "SELECT [name] FROM [sys].[tables] WHERE [type] = 'U' ORDER BY [name]");
                List<string> tableList = table.Rows.OfType<DataRow>().Select(a => DataTableHelper.GetField<string>(a, "name")).ToList();
                result.Data.Add("TableList", (IList)tableList);
            }
            catch (Exception ex)
            {
                result.MessageList.Add(new MessageItem("Recupero elenco tabelle fallito: {0}", -1, MessageType.Error, new string[] { ex.Message }));
                AppConfig.SaveServerError("CoreEngine", "ReadDBStrunctInfoGetTables", ex);
            }
            return result;
        }

        public ResultEntity ReadDBStrunctInfoGetColumns(string tableName)
        {
            ResultEntity result = new ResultEntity();
            try
            {
                List<FieldColumnInfo> columnList = new List<FieldColumnInfo>();
                DataDB db = DataDBFactory.DBCreate();
                DataTable table = new DataTable();
                // The name is bracket-quoted with "]" doubled, so "a]b" becomes "[a]]b]"; WHERE
                // 0=1 returns no rows, so only the schema is filled.
                db.FillSchema(table, "SELECT * FROM [" + tableName.Replace("]", "]]") + "] WHERE 0=1");
                foreach (DataColumn column in table.Columns)
                {
                    columnList.Add(new FieldColumnInfo(column.ColumnName, column.DataType, column.MaxLength));
                }
                result.Data.Add("ColumnList", (IList)columnList);
            }
            catch (Exception ex)
            {
                result.MessageList.Add(new MessageItem("Recupero elenco colonne per tabella {1} fallito: {0}", -1, MessageType.Error, new string[] { ex.Message, tableName }));
                AppConfig.SaveServerError("CoreEngine", "ReadDBStrunctInfoGetColumns", ex);
            }
            return result;
        }
        #endregion dbStructure

        /// <summary>
        /// Looks up the deployment of the tenant's DBSource and runs the extension watcher for it,
        /// returning the watcher's messages.
        /// </summary>
        public MessageList RunExtensionWatcher(int idTenant, string dbSource)
        {
            XmlDeploymentInfo deploymentInfo = XmlDeploymentDAL.GetInfo(dbSource, idTenant);
            return ExtensionWatcher.Current.Run(deploymentInfo.IdDeployment);
        }

        /// <summary>
        /// Receives one chunk of a file. The first chunk comes without a path and gets a new temp
        /// file name, placed in the UploadLargeFilePath folder when that setting exists. Later
        /// chunks send back the path they were given, which must lie inside that folder, or inside
        /// the temp folder when the setting is missing. For 3 parts, calls 1 and 2 return
        /// ChunkFilePath and call 3 returns ServerFilePath.
        /// </summary>
        public ResultEntity UploadLargeFile(BinaryFileEntity binaryFile, string chunkFilePath = null)
        {
            try
            {
                string filePath = chunkFilePath;
                // A client-supplied path outside the upload folder is rejected before anything is
                // written.
                if (!string.IsNullOrEmpty(chunkFilePath) && !IsInsideUploadFolder(chunkFilePath))
                {
                    throw new UnauthorizedAccessException("Percorso del file non valido");
                }
                if (string.IsNullOrEmpty(chunkFilePath))
                {
                    // GetTempFileName creates an empty file in the temp folder; when the setting
                    // exists, only its name is reused in the configured folder.
                    filePath = Path.GetTempFileName();
                    if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["UploadLargeFilePath"]))
                    {
                        filePath = Path.Combine(ConfigurationManager.AppSettings["UploadLargeFilePath"], Path.GetFileName(filePath));
                    }
                }
                binaryFile.SaveToDisk(filePath);
                ResultEntity result = new ResultEntity();
                // Part and TotalParts are 1-based, so Part equal to TotalParts marks the last
                // chunk.
                if (binaryFile.Part == binaryFile.TotalParts)
                {
                    result.Data.Add("ServerFilePath", filePath);
                }
                else
                {
                    result.Data.Add("ChunkFilePath", filePath);
                }
                return result;
            }
            catch (Exception ex)
            {
                // The failing part number is attached to the exception, which is then rethrown
                // unchanged.
                ex.AddInfo("part", binaryFile.Part);
                throw;
            }
        }

        private static bool IsInsideUploadFolder(string path)
        {
            string folder = ConfigurationManager.AppSettings["UploadLargeFilePath"];
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.GetTempPath();
            }
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Bundles in one call the menu folders, menu items, modal items, timeouts, code configs
        /// and code grid definitions that a client caches.
        /// </summary>
        public ClientCacheResult LoadClientCache(string dbSource)
        {
            return new ClientCacheResult
            {
                AreaInfos = AppConfig.GetMenuMainFolders(),
                MenuItems = AppConfig.GetAllMenuItems(dbSource),
                ModalItems = AppConfig.GetAvailableModalItem(),
                MenuItemTimeouts = AppConfig.GetAllMenuItemTimeout(),
                CodeConfigs = AppConfig.GetAllCodeConfig(),
                CodeUserGridDefinitions = AppConfig.GetAllCodeUserGridDefinitions()
            };
        }

        #region twoFactorAuthentication
        /// <summary>
        /// Validates an OTP against the user's stored key after Base64 decoding, using SHA1
        /// time-based codes with a one-minute clock tolerance; the secret is not read as Base32.
        /// When the code is valid and registerMachine is set, the machine is registered as
        /// authenticated.
        /// </summary>
        public bool TwoFactorAuthentication(int idTenant, string user, string OTP, bool registerMachine)
        {
            string cryptedKey = AppConfig.GetUserTFAKey(idTenant, user);
            TwoFactorAuthenticator authenticator = new TwoFactorAuthenticator(HashType.SHA1);
            string secretKey = Base64Helper.Decrypt(cryptedKey);
            bool isValid = authenticator.ValidateTwoFactorPIN(secretKey, OTP, TimeSpan.FromMinutes(1d), false);
            if (isValid && registerMachine)
            {
                AppConfig.RegisterAuthenticatedMachine();
            }
            return isValid;
        }

        /// <summary>
        /// Creates a new secret through AppConfig and returns the QR image URL and the manual entry
        /// key for an authenticator app. The setup code uses the issuer label, the current user as
        /// account, the non-Base32 secret and 3 pixels per QR module.
        /// </summary>
        public SetupTFAConfig SetupTFA()
        {
            string secretKey = Base64Helper.Decrypt(AppConfig.SetupTFA());
            SetupCode setupCode = new TwoFactorAuthenticator(HashType.SHA1).GenerateSetupCode("Onda Vision", UserContextCore.Current.User, secretKey, false, 3);
            return new SetupTFAConfig { QRImageUrl = setupCode.QrCodeSetupImageUrl, ManualEntryKey = setupCode.ManualEntryKey };
        }

        /// <summary>
        /// Switches two-factor authentication on only after the OTP validates against the user's
        /// stored key, so a failed scan leaves it off.
        /// </summary>
        public bool EnableTFA(string OTP)
        {
            bool isValid = TwoFactorAuthentication(UserContextCore.Current.IdTenant, UserContextCore.Current.User, OTP, false);
            if (isValid)
            {
                AppConfig.EnableTFA();
            }
            return isValid;
        }

        /// <summary>
        /// Switching off also requires a valid OTP for the current user.
        /// </summary>
        public bool DisableTFA(string OTP)
        {
            bool isValid = TwoFactorAuthentication(UserContextCore.Current.IdTenant, UserContextCore.Current.User, OTP, false);
            if (isValid)
            {
                AppConfig.DisableTFA(UserContextCore.Current.IdTenant, UserContextCore.Current.User);
            }
            return isValid;
        }
        #endregion twoFactorAuthentication
    }
}
