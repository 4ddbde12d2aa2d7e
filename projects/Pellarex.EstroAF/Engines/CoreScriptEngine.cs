/*
 * Serves a script-customisation editor. ScriptSave stores a script definition and returns the
 * refreshed extension definitions for the edited item. A group of methods runs SQL against the
 * current user's SQL Server database. ReadViewNames merges base view configuration with
 * script-level excluded keys, and ReadScriptFolderTree builds a folder tree that includes catalog
 * folders. The remaining methods pass reads and saves of enums, modal items, modules, card items
 * and report items through to ScriptExtensionDAL. The class has no fields: each SQL method opens
 * its own DataDB from UserContext, and the configuration methods share only the AppConfig and
 * CacheManager state.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.Engines.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Pellarex.EstroAF.Engines
{
    public class CoreScriptEngine
    {
        #region Save Script

        /// <summary>
        /// Saves the definition first, then reloads the item's engine configuration and returns its
        /// extension definitions, serialised as JSON under "EntityExtensionDefinitions". If the
        /// item is not in the menu configuration, the result carries only the info message. On
        /// failure, itemName is attached to the exception and it is rethrown.
        /// </summary>
        public ResultEntity ScriptSave(string itemName, ScriptEditorDefinition scriptResult)
        {
            ResultEntity result = new ResultEntity();
            try
            {

                // Definisco la nuova definizione in Database
                ScriptExtensionDAL.SaveScriptDefinition(scriptResult);

                // Ricavo la configurazione aggiornata
                MenuItemConfig menuItemConfig = AppConfig.GetMenuItem(itemName);
                if (menuItemConfig != null)
                {
                    ScriptEditorEntityDefinitions entityDefinitions = new ScriptEditorEntityDefinitions();
                    // The cache is cleared after the save and before the type-specific getters
                    // run, so they rebuild configuration rather than return what was cached before
                    // this call.
                    AppConfig.ClearConfigCache();
                    switch (menuItemConfig.Type)
                    {
                        case ItemType.Card:
                        case ItemType.CardOneRow:
                        case ItemType.CardAuto:
                            CardEngineConfig cardEngineConfig = AppConfig.GetCardEngineConfig(itemName);
                            entityDefinitions.EntityExtension = cardEngineConfig.Extension.Definitions;
                            // Each entry of SlavesConfig becomes one slave item holding its name
                            // and extension definitions, so the client receives master and slave
                            // extensions in a single payload.
                            entityDefinitions.SlaveDefinitions = cardEngineConfig.SlavesConfig.Select(a => new ScriptEditorSlaveEntityDefinitions()
                            {
                                SlaveName = a.Value.SlaveName,
                                EntityExtension = a.Value.Extension.Definitions
                            }).ToList();
                            break;
                        case ItemType.Modal:
                            ModalConfig modalConfig = AppConfig.GetModalConfig(itemName);
                            entityDefinitions.EntityExtension = modalConfig.Extension.Definitions;
                            break;
                        case ItemType.Report:
                        case ItemType.ReportAuto:
                            ReportConfig reportConfig = AppConfig.GetReportConfig(itemName);
                            entityDefinitions.EntityExtension = reportConfig.Extension.Definitions;
                            break;
                        // For other item types entityDefinitions stays empty, but it is still
                        // serialised and added to Data.
                        default:
                            break;
                    }
                    result.Data.Add("EntityExtensionDefinitions", JsonHelper.Serialize(entityDefinitions));
                }


                // Save result
                result.MessageList.Add(new MessageItem("Script di personalizzazione salvato correttamente", -1, MessageType.Info));

                return result;
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace while adding itemName as context.
                ex.AddInfo("itemName", itemName);
                throw;
            }
        }

        #endregion



        #region Test SQL


        /// <summary>
        /// Builds a new SQL Server DataDB from the current user's DatabaseInfo on every call,
        /// passing the caller's timeout straight through, so every public SQL method below targets
        /// that user's database.
        /// </summary>
        private static DataDB GetDataDB(int timeout)
        {
            DatabaseInfo databaseInfo = UserContext.Current.DatabaseInfo;
            return DataDBFactory.DBCreate(DataDBType.SqlServer, databaseInfo.Server, databaseInfo.DatabaseName, databaseInfo.User, databaseInfo.Password, timeout);
        }


        /// <summary>
        /// Test runner for the SQL editor that reports failures instead of throwing from the query.
        /// A SqlException shows its message as-is, while any other exception is formatted by
        /// ExceptionHelper; the fourth argument fills the {0} placeholder. On success ErrorMessage
        /// is left unset and DataTable holds the rows.
        /// </summary>
        public ScriptSQLEditorResult GetSQLEditorResult(string sql, int timeout)
        {
            ScriptSQLEditorResult scriptSQLEditorResult = new ScriptSQLEditorResult();
            try
            {
                DataDB dataDB = GetDataDB(timeout);

                // Test query
                DataTable dataTable = new DataTable();
                dataDB.ExecuteRead(dataTable, sql);

                // Restituisce datatable
                scriptSQLEditorResult.DataTable = dataTable;
            }
            catch (SqlException ex)
            {
                scriptSQLEditorResult.ErrorMessage = new MessageItem("Verifica SQL Fallita:\n\n{0}", -1, MessageType.Error, ex.Message);
            }
            catch (Exception ex)
            {
                scriptSQLEditorResult.ErrorMessage = new MessageItem("Verifica SQL Fallita:\n\n{0}", -1, MessageType.Error, ExceptionHelper.ToString(ex));
            }

            return scriptSQLEditorResult;

        }

        /// <summary>
        /// Unlike GetSQLEditorResult, exceptions from the query reach the caller unchanged.
        /// </summary>
        public DataTable GetDataTable(string sql, int timeout)
        {
            DataDB dataDB = CoreScriptEngine.GetDataDB(timeout);
            DataTable dataTable = new DataTable();
            dataDB.ExecuteRead(dataTable, sql);
            return dataTable;
        }

        /// <summary>
        /// Same as GetDataTable, but the parameters are handed to ExecuteRead together with the SQL
        /// text.
        /// </summary>
        public DataTable GetDataTableWithParameters(string sql, DataParameters parameters, int timeout)
        {
            DataDB dataDB = CoreScriptEngine.GetDataDB(timeout);
            DataTable dataTable = new DataTable();
            dataDB.ExecuteRead(dataTable, sql, parameters);
            return dataTable;
        }

        /// <summary>
        /// Opens the connection explicitly around ExecuteUpdate, which writes the rows of dt using
        /// sql, and returns an empty ResultEntity; exceptions propagate.
        /// </summary>
        public ResultEntity UpdateDataTable(DataTable dt, string sql, int timeout)
        {
            DataDB dataDB = CoreScriptEngine.GetDataDB(timeout);
            dataDB.Open();
            dataDB.ExecuteUpdate(dt, sql);
            dataDB.Close();
            return new ResultEntity();
        }


        /// <summary>
        /// Esegue una stored procedure
        /// </summary>
        /// <param name="storedProcedure"></param>
        /// <param name="parameters"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public ResultEntity ExecuteSP(string storedProcedure, DataParameters parameters, int timeout)
        {
            // The rows produced by the procedure are returned in Data under the key "SPResult".
            DataDB dataDB = CoreScriptEngine.GetDataDB(timeout);
            DataTable dataTable = new DataTable();
            dataDB.ExecuteStoredProc(dataTable, storedProcedure, parameters);
            return new ResultEntity()
            {
                Data = { { "SPResult", dataTable } }
            };
        }


        /// <summary>
        /// Esegue un comando SQL
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public ResultEntity ExecuteCommand(string sql, DataParameters parameters, int timeout)
        {
            // Runs the command without collecting rows, so the returned ResultEntity is always
            // empty; failures propagate.
            DataDB dataDB = CoreScriptEngine.GetDataDB(timeout);
            dataDB.ExecuteCommand(sql, parameters);
            return new ResultEntity();
        }



        #endregion


        #region View Names

        /// <summary>
        /// Legge la lista delle view name con le chiavi di ricerca, gestendo anche le modifiche Base E di scripting
        /// </summary>
        /// <returns></returns>
        public List<ViewNameEntity> ReadViewNames()
        {
            // Every base configuration becomes one entity whose keys are sorted by KeyNumber and
            // all marked Include = true. Script overrides are applied afterwards, in the loop
            // further down.
            List<CodeConfig> configs = AppConfig.GetAllCodeConfig().ToList<CodeConfig>();

            // Recupero gli override delle view
            List<ViewNameEntity> scriptViewNames = ScriptExtensionDAL.ReadViewNameEntityList();

            List<ViewNameEntity> curViewNames = new List<ViewNameEntity>();

            // Read conf
            foreach (CodeConfig config in configs)
            {
                ViewNameEntity v = new ViewNameEntity()
                {
                    Description = config.Description,
                    ViewName = config.ViewName,
                    Keys = new List<ViewNameKeyEntity>(),
                    CardItemName = config.LinkedCard,
                    EditField = config.EditKey?.SearchField,
                    LabelField = config.LabelKey?.SearchField,
                    IsFromCatalog = config.IsFromCatalog,
                    IsFromScript = config.IsFromScript,
                    IsOverride = config.IsOverride
                };
                // Prepara SearchKey
                foreach (SearchKeyInfo keyInfo in config.SearchKeys.OrderBy(a => a.KeyNumber))
                {
                    v.Keys.Add(new ViewNameKeyEntity()
                    {
                        Number = keyInfo.KeyNumber,
                        Table = keyInfo.SearchTable,
                        Field = keyInfo.SearchField,
                        ListName = keyInfo.ListName,
                        Description = keyInfo.KeyDescription,
                        Include = true,
                        IsFromCatalog = keyInfo.IsFromCatalog,
                        IsOverride = keyInfo.IsOverride,
                        IsFromScript = keyInfo.IsFromScript,
                        State = EntityState.Unchanged
                    });
                }
                // Prepara lista liste
                foreach (IGrouping<string, SearchKeyInfo> group in config.SearchKeys.GroupBy(a => a.ListName))
                {
                    // A list takes its SQL from the first key with that ListName in SearchKeys
                    // order. For example, keys with ListName A, B, A yield two lists, and A uses
                    // the SQL of the first A key.
                    SearchKeyInfo item = group.First();
                    v.ListNameEntities.Add(new ViewListNameEntity()
                    {
                        ListName = group.Key,
                        SQL = item.Sql,
                        State = EntityState.Unchanged,
                    });
                }

                curViewNames.Add(v);
                // The entity is marked Unchanged after it is built, so the editor starts from an
                // unmodified state.
                v.State = EntityState.Unchanged;

            }

            // Attenzione: devo rendere persistenti le variazioni a cascata (esecuzione indipendentemente dal Config Manager)
            foreach (ViewNameEntity scriptCodeConfig in scriptViewNames.Where(a => a.Keys.Any(b => !b.Include)))
            {
                ViewNameEntity config = curViewNames.FirstOrDefault(a => a.ViewName.ToLower() == scriptCodeConfig.ViewName.ToLower());
                if (config != null)
                {
                    foreach (ViewNameKeyEntity key in scriptCodeConfig.Keys.Where(a => !a.Include))
                    {
                        config.Keys.Add(new ViewNameKeyEntity()
                        {
                            Number = key.Number,
                            Table = key.Table,
                            Field = key.Field,
                            ListName = key.ListName,
                            Description = key.Description,
                            Include = false,
                            IsFromCatalog = key.IsFromCatalog,
                            IsOverride = key.IsOverride,
                            IsFromScript = key.IsFromScript,
                            State = EntityState.Unchanged
                        });
                    }
                    // Aggiorno lista
                    config.IsOverride = scriptCodeConfig.IsOverride;
                    // The keys are re-sorted so that appended keys fall into place. For example,
                    // base keys 1 and 3 plus excluded key 2 give 1, 2, 3.
                    config.Keys = config.Keys.OrderBy(a => a.Number).ToList();

                }
            }
            return curViewNames;
        }




        /// <summary>
        /// Non è necessario eseguire le modifiche anche a livello di gestione configurazione base perchè le definizioni extension rimangono cablate da WEB
        /// fino al prossimo riavvio del pool.
        /// </summary>
        /// <param name="viewNameList"></param>
        /// <returns></returns>
        public ResultEntity UpdateViewNames(List<ViewNameEntity> viewNameList)
        {
            ResultEntity result = new ResultEntity();
            try
            {
                // Salvo nelle definizioni di scripting
                ScriptExtensionDAL.SaveCodeConfig(viewNameList);

                // Remove from cache
                CacheManager.Remove(typeof(SysCustomViewDAL), a => a.StartsWith("CODE_"));

                // Restituisco lista codeconfig aggiornate
                List<CodeConfig> configs = AppConfig.GetAllCodeConfig();
                result.Data.Add("UpdatedCodeConfig", configs);
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Restituisce la standard SQL per uno specifico elenco
        /// </summary>
        /// <param name="viewName"></param>
        /// <param name="listName"></param>
        /// <returns></returns>
        public ResultEntity GetViewNameStandardSQL(string viewName, string listName)
        {
            ResultEntity result = new ResultEntity();
            try
            {
                // If no configuration exists for viewName, a NullConfigException is turned into an
                // error message rather than an exception.
                CodeConfig codeConfig = AppConfig.GetStandardCodeConfig(viewName);
                // The list name is matched case-insensitively and the first matching key supplies
                // the SQL. With no match, the method returns an error message instead of throwing.
                SearchKeyInfo searchKeyInfo = codeConfig.SearchKeys.FirstOrDefault(a => a.ListName.ToLower() == listName.ToLower());
                if (searchKeyInfo != null)
                {
                    result.Data.Add("StandardSQL", searchKeyInfo.Sql);
                    return result;
                }
                // Errore
                result.MessageList.Add(new MessageItem("Non esiste un elenco {0} da cui recuperare la query standard", -1, MessageType.Error, listName));

            }
            catch (NullConfigException)
            {
                result.MessageList.Add(new MessageItem("Non esiste alcuna configurazione per il browser {0}", -1, MessageType.Error, viewName));
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }




        #endregion


        #region Update Enum Names

        public ResultEntity UpdateEnumNames(List<EnumEntity> enumEntities)
        {
            ResultEntity result = new ResultEntity();
            try
            {
                // Persists the enums and returns an empty result; any failure propagates.
                ScriptExtensionDAL.SaveControlEnum(enumEntities);
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }


        #endregion




        #region Modal Card

        public List<MenuItemEntity> ReadModalItems()
        {
            try
            {
                // Pure pass-through to the DAL; exceptions propagate unchanged.
                return ScriptExtensionDAL.ReadModalItems();
            }
            catch (Exception)
            {
                throw;
            }
        }



        public ResultEntity UpdateModalItem(MenuItemEntity modalItem)
        {
            ResultEntity result = new ResultEntity();
            try
            {
                // The DAL's own result is returned. The configuration cache is cleared only after
                // a successful save.
                result = ScriptExtensionDAL.SaveModalItem(modalItem);
                AppConfig.ClearConfigCache();
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        #endregion



        #region Modules


        public List<ModuleVBScriptEntity> ReadModulesVBScript()
        {
            try
            {
                return ScriptExtensionDAL.ReadModulesVBScript();
            }
            catch (Exception)
            {
                throw;
            }
        }


        public string ReadModulesVBScriptBody(string moduleName)
        {
            try
            {
                return ScriptExtensionDAL.ReadModulesVBScriptBody(moduleName);
            }
            catch (Exception ex)
            {
                // A null module name is recorded as "not defined", so the context is always
                // present.
                ex.AddInfo("moduleName", moduleName ?? "not defined");
                throw;
            }

        }


        public ResultEntity UpdateModuleVBScript(ModuleVBScriptEntity entity)
        {
            try
            {
                return ScriptExtensionDAL.UpdateModuleVBScript(entity);
            }
            catch (Exception ex)
            {
                // The null-conditional keeps a null entity from raising a second exception while
                // the context is added.
                ex.AddInfo("moduleName", entity?.Name ?? "not defined");
                throw;
            }
        }



        #endregion


        #region ScriptCardItem


        public List<ScriptCardMenuItemEntity> ReadScriptCardItems()
        {
            try
            {
                // Pass-through to the DAL.
                return ScriptExtensionDAL.ReadScriptCardItems();
            }
            catch (Exception)
            {
                throw;
            }
        }


        public ResultEntity SaveScriptCardItem(ScriptCardMenuItemEntity entity)
        {
            try
            {
                // ItemName is attached as context on failure, with "not defined" when the entity
                // is null.
                return ScriptExtensionDAL.SaveScriptCardItem(entity);
            }
            catch (Exception ex)
            {
                ex.AddInfo("itemName", entity?.ItemName ?? "not defined");
                throw;
            }
        }


        #endregion


        #region ScriptReportItem


        public List<ScriptReportMenuItemEntity> ReadScriptReportItems()
        {
            try
            {
                // Pass-through to the DAL.
                return ScriptExtensionDAL.ReadScriptReportItems();
            }
            catch (Exception)
            {
                throw;
            }
        }


        public ResultEntity SaveScriptReportItem(ScriptReportMenuItemEntity entity)
        {
            try
            {
                // Same handling as SaveScriptCardItem, but for report items.
                return ScriptExtensionDAL.SaveScriptReportItem(entity);
            }
            catch (Exception ex)
            {
                ex.AddInfo("itemName", entity?.ItemName ?? "not defined");
                throw;
            }
        }


        #endregion



        #region ScriptFolderTree

        /// <summary>
        /// Starts from the folders in the current user's configurator menu tree. Each catalog main
        /// folder is then added as a root entry, followed by its catalog subfolders depth-first. A
        /// second pass appends catalog folders that have a parent, one level below that parent.
        /// </summary>
        public List<MenuItemConfig> ReadScriptFolderTree()
        {
            List<MenuItemConfig> lstMenuItem = ConfigEngine.ConfiguratorReadMenuTree(UserContextCore.Current.User, true).Where(a => a.IsFolder).ToList();
            List<MenuItemConfig> listWithExtensions = AppConfig.GetAllMenuItems(UserContextCore.Current.DatabaseInfo.DBSource).Where(a => a.IsFolder).ToList();

            #region Parent Folder with Extensions
            foreach (AreaInfo item in AppConfig.GetMenuMainFolders().Where(x => x.IsFromCatalog))
            {
                MenuItemConfig parentFolderExtensions = new MenuItemConfig()
                {
                    Name = item.Name,
                    Area = item.Area,
                    IsFolder = true,
                    IsFromCatalog = true,
                    Description = item.Description
                };

                lstMenuItem.Add(parentFolderExtensions);

                // At the root the subtree is matched by Area, because the children's Parent holds
                // the area; deeper levels match by folder Name.
                GetSubTreeExtensions(lstMenuItem, listWithExtensions, 1, item.Area);
            }

            #endregion

            #region Tree Folders Extensions
            // This pass adds the objects from listWithExtensions themselves and sets their
            // TreeLevel in place, separately from the copies made by GetSubTreeExtensions.
            foreach (MenuItemConfig item in listWithExtensions.Where(x => x.IsFromCatalog && !string.IsNullOrEmpty(x.Parent)).ToList())
            {
                MenuItemConfig treeParrent = listWithExtensions.FirstOrDefault(x => x.Name == item.Parent);
                if (treeParrent != null)
                {
                    // Because items are updated in list order, a parent handled earlier in this
                    // loop passes on its new level. For example, a parent at level 2 gives its
                    // child level 3.
                    item.TreeLevel = Convert.ToInt16(treeParrent.TreeLevel + 1);
                    lstMenuItem.Add(item);
                }
            }


            #endregion


            return lstMenuItem;

        }

        /// <summary>
        /// Adds a copy of each catalog child of parent at contTreeLevel, then recurses into that
        /// child at the next level. For example, F1 (Parent X) and F2 (Parent F1) are added in the
        /// order F1 at level 1, then F2 at level 2.
        /// </summary>
        private void GetSubTreeExtensions(List<MenuItemConfig> lstMenuItem, List<MenuItemConfig> MenuItems, Int16 contTreeLevel, string parent)
        {
            IEnumerable<MenuItemConfig> subMenuLevelExtensions = MenuItems.Where(x => x.IsFromCatalog && x.Parent == parent);
            if (subMenuLevelExtensions.Any())
            {
                foreach (MenuItemConfig item in subMenuLevelExtensions)
                {
                    MenuItemConfig menuItemConfig = new MenuItemConfig()
                    {
                        Name = item.Name,
                        Area = item.Area,
                        IsFolder = item.IsFolder,
                        IsFromCatalog = item.IsFromCatalog,
                        Description = item.Description,
                        TreeLevel = contTreeLevel,
                        Parent = parent
                    };

                    lstMenuItem.Add(menuItemConfig);

                    GetSubTreeExtensions(lstMenuItem, MenuItems, (Int16)(contTreeLevel + 1), item.Name);
                }
            }

        }




        #endregion

        #region Parameters Rules

        /// <summary>
        /// The DAL records problems in messageList. If any of them is an error, only the messages
        /// are returned. Otherwise the checked parameters are returned under
        /// "ScriptFieldParameters" and the message list is not included.
        /// </summary>
        public ResultEntity CheckScriptFieldParameters(List<ScriptFieldParameter> scriptFieldParameters)
        {
            MessageList messageList = new MessageList();
            List<ScriptFieldParameter> result = ScriptExtensionDAL.CheckScriptFieldParameters(scriptFieldParameters, messageList);
            if (messageList.HasErrors)
            {
                return new ResultEntity(messageList);
            }
            return new ResultEntity()
            {
                Data = { { "ScriptFieldParameters", result } }
            };

        }


        #endregion

    }
}
