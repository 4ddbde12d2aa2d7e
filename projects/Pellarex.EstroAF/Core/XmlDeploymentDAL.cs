/*
 * Stores per-deployment configuration metadata in SQL tables and serves it from an in-process
 * cache keyed by deployment id. UpdateAll rewrites one deployment in a single transaction: it
 * empties that id's child tables, writes the supplied object's collections back, replaces the
 * cache entry, commits, and then clears dependent caches. Readers go through
 * GetXmlDeploymentCache, which takes the deployment id from the current user context and, on a
 * miss, loads each table for that id via ReadXmlDeployment; most getters then filter the cached
 * lists by case-insensitive name. GetInfo(dbSource, idTenant) finds or creates the deployment row
 * for this host, tenant and source. Some tables are read or deleted only when the configured
 * database release is high enough.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Pellarex.EstroAF.AppConfigDAL;
using Pellarex.EstroAF;
using System.Data;
using System.Net;
using System.Linq;
using System.Text;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Static, with mCache as its only state, so every caller in the process shares the same cached
    /// deployments.
    /// </summary>
    public static class XmlDeploymentDAL
    {
        /// <summary>
        /// Holds one loaded XmlDeployment per deployment id and is shared across threads.
        /// GetXmlDeploymentCache fills it lazily, UpdateAll overwrites an entry, and CreateEmpty
        /// drops an entry whose id is being handed out again. Getters return the cached lists and
        /// entities themselves. Anything a caller or getter assigns on them, such as Filters or
        /// Users, stays in the cache.
        /// </summary>
        private static ConcurrentDictionary<int, XmlDeployment> mCache = new ConcurrentDictionary<int, XmlDeployment>();
        /// <summary>
        /// GetOverrideControls passes this as the panel name to GetPanelElements, where it is
        /// compared case-insensitively against PanelName.
        /// </summary>
        public const string FAKE_PANEL_NAME = "O";

        /// <summary>
        /// Salvataggio dello XmlDeployment
        /// </summary>
        /// <param name="xmlDeployment"></param>
        public static void UpdateAll(XmlDeployment xmlDeployment)
        {
            // Created before the try so the catch and finally blocks can use it. The delete, every
            // insert and the date update all run on this one connection and transaction.
            DataDB db = GetDataDB();
            try
            {
                // Clean of old informations
                db.Open();
                // The delete and the rewrite share this transaction. If any later step throws, the
                // rollback in the catch puts back the rows this deployment had before.
                db.BeginTransaction();
                
                // Passing true keeps the XmlDeployment row itself, so the id and its server,
                // tenant and source stay in place. Only the child tables for this id are emptied
                // before the new rows go in.
                DeleteAll(true, db, xmlDeployment.Info.IdDeployment);

                // Must follow the delete. It writes the collections into the tables just emptied
                // and then updates the SDK and SDP dates on the kept row.
                UpdateAllCore(db, xmlDeployment.Info.IdDeployment, xmlDeployment);

                // Runs before CommitTransaction. Readers in this process see the new object from
                // this point on, while the commit is still pending.
                UpdateCache(xmlDeployment);

                db.CommitTransaction();

                // Clears the menu-tree cache keys for this deployment only. For id 7 the prefix is
                // "GetMenuTrees21_7_". The trailing underscore keeps keys for deployment 71 from
                // matching. The EDI provider and app config caches are cleared completely, so they
                // are rebuilt from the committed data.
                CacheManager.Remove(typeof(AppConfigDAL.AppConfigSql), a => a.StartsWith("GetMenuTrees21_" + xmlDeployment.Info.IdDeployment.ToString() + "_"));
                EDIProviderCacheStorage.Instance.Clear();

                AppConfig.ClearConfigCache();

            }
            catch (Exception ex)
            {
                // The failure may come before BeginTransaction, for example from Open. Rollback is
                // therefore attempted only when a transaction is actually active.
                if (db.IsTranctionActive)
                {
                    db.RollbackTransaction();
                }
                // The deployment and tenant ids are attached to the exception through AddInfo. The
                // bare throw then rethrows it with its original stack trace.
                ex.AddInfo("IdDeployment", xmlDeployment.Info.IdDeployment);
                ex.AddInfo("IdTenant", xmlDeployment.Info.IDTenant);
                throw;
            }
            finally
            {
                // Runs on both success and failure, so the connection is released either way.
                db.Close();
            }
        }

        /// <summary>
        /// Overwrites any existing entry for this id. The next GetXmlDeploymentCache for that id
        /// returns this object without reading the database.
        /// </summary>
        private static void UpdateCache(XmlDeployment xmlDeployment)
        {
            mCache[xmlDeployment.Info.IdDeployment] = xmlDeployment;
        }

        /// <summary>
        /// Metodo per la pulizia del DB di un sito
        /// </summary>
        /// <param name="db"></param>
        public static void Clean(DataDB db)
        {
            // Calls DeleteAll with the default id of -1, which leaves the WHERE clause empty.
            // Every row of each listed table, including XmlDeployment, is deleted across all
            // deployments. The caller supplies the connection and any transaction around it.
            DeleteAll(false, db);
        }

        public static void DeleteAll(bool onlyChildTable = false)
        {
            DataDB db = GetDataDB();
            // Targets the current context's deployment on a new DataDB with no transaction. With
            // onlyChildTable false the XmlDeployment row is deleted as well. mCache is left as it
            // is.
            DeleteAll(onlyChildTable, db, UserContextCore.Current.IdDeployment);
        }

        /// <summary>
        /// Cancellazione delle tabelle
        /// </summary>
        /// <param name="onlyChildTable"></param>
        private static void DeleteAll(bool onlyChildTable, DataDB db, int idDeployment = -1)
        {
            // A single parameter collection is shared by every DELETE below. When no filter
            // applies it stays empty.
            DataParameters dataParameters = new DataParameters();
            string where = "";
            // The filter is applied only for positive ids. Zero or a negative id, such as the -1
            // default, deletes the rows of all deployments.
            if (idDeployment > 0)
            {
                where = " WHERE IdDeployment = @IdDeployment";
                dataParameters.Add(new DataParameter("IdDeployment", DataType.Int, idDeployment));
            }

            // Every child table is emptied first. XmlDeployment comes last, and only after the
            // onlyChildTable check.
            db.ExecuteCommand("DELETE FROM XmlCodeDataListInfo" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlDashboardParts" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlDataListInfo" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlDataqueryFilters" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlDataquery" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlDataLayers" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlEngineSql" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlEngineSqlOverride" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlEntityDataInfo" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlEntityExtensions" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlFieldBrowserKeys" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlMenuItemTimeout" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlMenuItem" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlNavigatorShortcuts" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlReportFiles" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlRibbonCommand" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlUIExtensionsControls" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlUIExtensions" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlViewSlaves" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlViewInfo" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlWidgetMenuItemLinks" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlWidgetMenuItems" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlArea" + where, dataParameters);

            //OData
            db.ExecuteCommand("DELETE FROM XmlODataFeedUsers" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlODataFeed" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlWSConfig" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlLocaleMessage" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlRestODataFeedServices" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlRestEDIServices" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlRestCardServices" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlRestReportServices" + where, dataParameters);

            db.ExecuteCommand("DELETE FROM XmlApplicationNotificationSecurity" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlApplicationNotificationsReceivers" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlApplicationNotifications" + where, dataParameters);

            db.ExecuteCommand("DELETE FROM XmlSqlCommandsSecurity" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlSqlCommands" + where, dataParameters);

            //Executables
            db.ExecuteCommand("DELETE FROM XmlExecutablesSecurity" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlExecutables" + where, dataParameters);

            db.ExecuteCommand("DELETE FROM XmlDealerFunctionalities " + where, dataParameters);

            db.ExecuteCommand("DELETE FROM XmlPackages" + where, dataParameters);

            db.ExecuteCommand("DELETE FROM XmlPivotDataquery" + where, dataParameters);
            db.ExecuteCommand("DELETE FROM XmlPivotDataqueryFilters" + where, dataParameters);

            // Tables added in later database releases are touched only when the configured release
            // reaches their threshold, so older databases are never sent statements for them.
            // Example: release "3.0.049" becomes 30049, which passes the first check but not the
            // 30050 one.
            string release = VersionHelper.ReadAppConfigReleaseDatabase();
            if (IsGreaterOrEqual(release, "3.0.049"))
            {
                db.ExecuteCommand("DELETE FROM XmlDataListStandardPosition" + where, dataParameters);
            }
            if (IsGreaterOrEqual(release, "3.0.050"))
            {
                db.ExecuteCommand("DELETE FROM XmlExcelDataquery" + where, dataParameters);
                db.ExecuteCommand("DELETE FROM XmlExcelDataqueryFilters" + where, dataParameters);
            }
            if (IsGreaterOrEqual(release, "4.1.000"))
            {
                db.ExecuteCommand("DELETE FROM XmlReportDefault" + where, dataParameters);
            }
            // UpdateAll passes true to stop here. The deployment row survives and its contents can
            // be rewritten under the same id.
            if (onlyChildTable)
            {
                return;
            }
            db.ExecuteCommand("DELETE FROM XmlDeployment" + where, dataParameters);
        }

        /// <summary>
        /// Compares versions by removing the dots and parsing the rest as one integer. "4.1.000"
        /// becomes 41000 and "3.0.050" becomes 30050, so 41000 &gt;= 30050 is true. Both strings
        /// need the same number of digits in each part for the integers to order like the versions.
        /// int.Parse throws on a null or non-numeric version.
        /// </summary>
        private static bool IsGreaterOrEqual(string version1, string version2)
        {
            int v1int = int.Parse(version1.Replace(".", ""));
            int v2int = int.Parse(version2.Replace(".", ""));
            return (v1int >= v2int);
        }

        /// <summary>
        /// Crea un nuovo deployment
        /// </summary>
        /// <param name="dbSource"></param>
        /// <param name="server"></param>
        /// <param name="idTenant"></param>
        /// <returns></returns>
        private static XmlDeploymentInfo CreateEmpty(string dbSource, string server, int idTenant)
        {
            DataDB db = null;
            if (db == null)
            {
                db = GetDataDB();
            }

            // The new id is the current maximum plus one, read without a transaction. Existing ids
            // 1, 2 and 5 give 6.
            int idDeployment = GetNewIdDeployment(db);
            XmlDeployment itemToRemove;
            // An id can come back after the highest deployment row has been deleted, so any object
            // cached under it is dropped first. If TryRemove fails, creation stops with an
            // exception before anything is written.
            if (mCache.ContainsKey(idDeployment) && !mCache.TryRemove(idDeployment, out itemToRemove))
                throw new Exception($"remove cache fallita {idDeployment}");

            XmlDeploymentInfo value = new XmlDeploymentInfo();

            value.State = EntityState.Added;
            value.IDTenant = idTenant;
            value.SDKLastUpdateDate = DateTime.MinValue;
            value.SDPLastUpdateDate = DateTime.MinValue;
            // Stores this machine's host name as resolved by Dns.GetHostEntry. GetInfoCore filters
            // on the same value, so later lookups from this host find the row.
            value.Server = Dns.GetHostEntry("LocalHost").HostName;
            value.DBSource = dbSource;
            value.IdDeployment = idDeployment;
            value.IsUpdating = false;
            // Written through ExecuteUpdate with the entity in the Added state. Only the info row
            // is created; no full deployment is cached here.
            db.ExecuteUpdate(value, "SELECT * FROM XmlDeployment");

            return value;
        }

        /// <summary>
        /// Ritorna le info del deployment corrente
        /// </summary>
        /// <returns></returns>
        public static XmlDeploymentInfo GetInfo(int idDeployment)
        {
            // Answers from the cached deployment of the current user context, loading all its
            // tables on first use.
            return GetXmlDeploymentCache().Info;
        }

        /// <summary>
        /// Ritorna le informazioni relative al deployment
        /// </summary>
        /// <param name="dbSource"></param>
        /// <param name="idTenant"></param>
        /// <returns></returns>
        public static XmlDeploymentInfo GetInfo(string dbSource, int idTenant)
        {
            // Controllo se esiste già
            XmlDeploymentInfo info = GetInfoCore(dbSource, idTenant);

            // Se non esiste creo un deployment vuoto
            if (info == null)
            {
                // No row exists yet for this host, tenant and source, so the first call for a new
                // combination writes a fresh XmlDeployment row with the next id.
                info = CreateEmpty(dbSource, Dns.GetHostEntry("LocalHost").HostName, idTenant);
            }

            return info;
        }

        private static XmlDeploymentInfo GetInfoCore(string dbSource, int idTenant)
        {
            DataParameters parameters = new DataParameters();

            // The host name is part of the key, so each machine gets its own deployment row for
            // the same tenant and source. GetInfo treats a null result as "not found" and creates
            // the row.
            parameters.Add(new DataParameter("Server", DataType.String, Dns.GetHostEntry("LocalHost").HostName));
            parameters.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            parameters.Add(new DataParameter("DBSource", DataType.String, dbSource));
            return GetDataDB().ExecuteRead<XmlDeploymentInfo>("SELECT * FROM XmlDeployment WHERE Server = @Server and DBSource = @DBSource and IdTenant = @IdTenant", parameters);
        }

        /// <summary>
        /// Ritorna il nuovo progressivo deployment
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private static int GetNewIdDeployment(DataDB db)
        {
            // ISNULL turns the MAX of an empty table into 0, so the first deployment gets id 1.
            string statement = "SELECT ISNULL(MAX(IdDeployment), 0) + 1 as NewID From XmlDeployment";
            return db.ExecuteScalar<int>(statement, (DataParameters)null);
        }

        #region MenuItemTimeOut
        public static XmlMenuItemTimeoutEntity GetMenuItemTimeOut(string item)
        {
            // Compares Item case-insensitively through ToLower and returns the first match or
            // null. A null item throws when ToLower is called on it.
            return GetMenuItemsTimeOuts().FirstOrDefault(a => a.Item.ToLower() == item.ToLower());
        }

        public static List<XmlMenuItemTimeoutEntity> GetMenuItemsTimeOuts()
        {
            return GetXmlDeploymentCache().Timeouts;
        }
        #endregion

        #region MenuItem
        public static List<XmlMenuItemEntity> GetMenuItemsListOverride()
        {
            // Returns only override rows. GetMenuItemsList returns the non-override rows, read
            // from the database instead.
            return GetXmlDeploymentCache().MenuItems.Where(a => a.Override).ToList();
        }

        /// <summary>
        /// Unlike most getters, this bypasses the cache and queries XmlMenuItem on every call. That
        /// lets visibility reflect the current tenant and user.
        /// </summary>
        public static List<XmlMenuItemEntity> GetMenuItemsList(string codArea)
        {

            DataDB db = GetDataDB();

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));
            parameters.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            parameters.Add(new DataParameter("UserName", DataType.String, UserContextCore.Current.User));

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT IdDeployment,Item,Description,ItemType, ");
            // When the item's own Visible is 1 or null, the user's security exception decides,
            // defaulting to 1 when there is no exception row. When the item's Visible is 0, the
            // result stays 0. Example: item null and exception 0 gives 0. Item 0 gives 0 whatever
            // the exception says.
            sb.Append("Visible = case isnull(xmi.Visible,1) when 1 then isnull(ms.Visible, 1) else isnull(xmi.Visible, 1) end, ");
            sb.Append("CodArea, Parent, SDP, SPAllowAction, ExtType, ");
            sb.Append("Override, Enabled, DBSourceList, XmlGroups, Size, ");
            sb.Append("UIQualifiedName, EntityQualifiedName, EngineQualifiedName, ManagerQualifiedName,[File], CommandTimeout, FulltextRowId ");
            sb.Append("FROM XmlMenuItem xmi ");
            // The left join keeps menu items that have no security exception row for the user.
            sb.Append("left join FunGetMenuSecurityExeption(@IDTenant, @UserName) ms on xmi.Item = ms.MenuItem ");

            // A null, empty or whitespace area returns the non-override items of every area.
            // Otherwise CodArea is also filtered, and its parameter is added only in that branch.
            if (string.IsNullOrWhiteSpace(codArea))
            {
                sb.Append("WHERE IdDeployment = @IdDeployment and Override = 0 ");

                return db.ExecuteRead<List<XmlMenuItemEntity>>(sb.ToString(), parameters);
            }

            sb.Append("WHERE IdDeployment = @IdDeployment and CodArea = @CodArea and Override = 0 ");

            parameters.Add(new DataParameter("CodArea", DataType.String, codArea));

            return GetDataDB().ExecuteRead<List<XmlMenuItemEntity>>(sb.ToString(), parameters);
        }

        public static XmlMenuItemEntity GetMenuItem(string itemName)
        {
            // Searches all cached menu items, override rows included, and returns the first
            // case-insensitive match on Item.
            return GetXmlDeploymentCache().MenuItems.FirstOrDefault(a => a.Item.ToLower() == itemName.ToLower());
        }
        #endregion

        #region ModalItems
        public static List<XmlMenuItemEntity> GetAvaliableModalItems()
        {
            // Returns modal items that are not overrides, from the cached menu items.
            return GetXmlDeploymentCache().MenuItems.Where(a => a.ItemType == ItemType.Modal && a.Override == false).ToList();
        }
        #endregion

        public static List<XmlAreaEntity> GetAreaList()
        {
            // Returns the cached list object itself, loaded from XmlArea for this deployment.
            return GetXmlDeploymentCache().Areas;
        }

        #region View Info
        public static XmlViewInfoEntity GetViewInfo(string itemName)
        {
            return GetXmlDeploymentCache().ViewInfos.FirstOrDefault(a => a.Item.ToLower() == itemName.ToLower());
        }

        public static List<XmlViewSlavesEntity> GetViewSlaves(string itemName)
        {
            // ViewName is compared with ==, so the case must match exactly, unlike
            // GetViewSlavesOverrideGrids. Grid-override rows are left out here.
            return GetXmlDeploymentCache().ViewSlaves.Where(a => a.ViewName == itemName && !a.IsOverrideGrid).ToList();
        }

        public static List<XmlViewSlavesEntity> GetViewSlavesOverrideGrids(string itemName)
        {
            return GetXmlDeploymentCache().ViewSlaves.Where(a => a.ViewName.ToLower() == itemName.ToLower() && a.IsOverrideGrid).ToList();
        }
        #endregion

        #region UIExtensions 
        public static List<XmlUIExtensionsEntity> GetPanels(string itemName)
        {
            // Returns the UI extension rows whose Item matches case-insensitively.
            return GetXmlDeploymentCache().UIExtensions.Where(a => a.Item.ToLower() == itemName.ToLower()).ToList();
        }

        public static List<XmlUIExtensionsControlsEntity> GetOverrideControls(string itemName)
        {
            return GetPanelElements(itemName, FAKE_PANEL_NAME);
        }

        public static List<XmlUIExtensionsControlsEntity> GetPanelElements(string itemName, string panelName)
        {
            // Filters by item and panel, then orders by the number inside ControlName. If the
            // second character is not a digit, the number starts after two characters; otherwise
            // it starts after one. Example: "C12" has '1' second, so Substring(1) gives 12. "TX5"
            // has 'X' second, so Substring(2) gives 5. A name shorter than two characters, or with
            // non-numeric text after the prefix, throws.
            return GetXmlDeploymentCache().UIExtensionControls.Where(a => a.Item.ToLower() == itemName.ToLower() && a.PanelName.ToLower() == panelName.ToLower()).ToList().OrderBy(a => (!char.IsNumber(a.ControlName[1]) ? System.Convert.ToInt32(a.ControlName.Substring(2)) : System.Convert.ToInt32(a.ControlName.Substring(1)))).ToList(); ;
        }

        public static List<XmlUIExtensionsControlsEntity> GetAllPanelsElements(string itemName)
        {
            // Returns every control of the item across all panels, including the FAKE_PANEL_NAME
            // panel, in load order without the numeric sort.
            return GetXmlDeploymentCache().UIExtensionControls.Where(a => a.Item.ToLower() == itemName.ToLower()).ToList();
        }
        #endregion

        #region EntityExtensions
        public static List<XmlEntityExtensionsEntity> GetEntityExtensions(string itemName)
        {
            // Only rows whose TableName is not 'E' are in this list; the 'E' rows are loaded into
            // EDIEntityExtensions.
            return GetXmlDeploymentCache().EntityExtensions.Where(a => a.Item.ToLower() == itemName.ToLower()).ToList();
        }

        #endregion

        #region DataList
        public static List<XmlDataListInfoEntity> GetDataList(string itemName)
        {
            // The IsEsCode check repeats the load condition, since DataListInfos is read with
            // IsEsCode = 0.
            return GetXmlDeploymentCache().DataListInfos.Where(a => a.Item.ToLower() == itemName.ToLower() && !a.IsEsCode).ToList();
        }

        public static List<XmlDataListStandardPositionEntity> GetDataListStandardPosition(string itemName)
        {
            // This list is loaded only when the release is at least 3.0.049. Below that it holds
            // whatever a new XmlDeployment starts with.
            return GetXmlDeploymentCache().DataListStandardPositions.Where(a => a.ItemName.ToLower() == itemName.ToLower()).ToList();
        }

        #endregion

        #region Reports
        public static List<XmlReportFilesEntity> GetReports(string itemName)
        {
            return GetXmlDeploymentCache().ReportFiles.Where(a => a.MenuItem.ToLower() == itemName.ToLower()).ToList();
        }
        public static XmlReportDefaultEntity GetReportDefault(string itemName)
        {
            // Loaded only from release 4.1.000. string.Equals with OrdinalIgnoreCase does not
            // throw on a null itemName.
            return GetXmlDeploymentCache().ReportDefault.FirstOrDefault(a => string.Equals(a.Item, itemName, StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        #region RibbonCommand
        public static List<XmlRibbonCommandEntity> GetRibbonCommands(string itemName)
        {
            // Sorts by the text of SortOrder followed by Description, so the order is by string,
            // not by number. SortOrder 10 with "A" gives "10A", which sorts before "2B".
            return GetXmlDeploymentCache().Ribbons.Where(a => a.Item.ToLower() == itemName.ToLower()).OrderBy(x => string.Format("{0}{1}", x.SortOrder, x.Description)).ToList();
        }
        #endregion

        #region Codes

        #region EsCodeDataList
        public static List<XmlDataListInfoEntity> GetEsCodeDataList(string viewName)
        {
            // ESCodeDataListInfo is read from XmlCodeDataListInfo with IsEsCode = 1. The match on
            // ViewName ignores case.
            return GetXmlDeploymentCache().ESCodeDataListInfo.Where(a => a.ViewName.ToLower() == viewName.ToLower() && a.IsEsCode).ToList();
        }

        public static List<XmlDataListInfoEntity> GetEsCodeDataList()
        {
            return GetXmlDeploymentCache().ESCodeDataListInfo.Where(a => a.IsEsCode).ToList();
        }

        #endregion

        #region FieldBrowserKeys
        public static List<XmlFieldBrowserKeysEntity> GetFieldBrowserKeys(string viewName)
        {
            // Only enabled field browser rows for the view are returned.
            return GetXmlDeploymentCache().ESCodeFieldBrowsers.Where(a => a.ViewName.ToLower() == viewName.ToLower() && a.Enabled).ToList();
        }

        public static List<XmlFieldBrowserKeysEntity> GetFieldBrowserKeys()
        {
            return GetXmlDeploymentCache().ESCodeFieldBrowsers.Where(a => a.Enabled).ToList();
        }
        #endregion
        #endregion

        #region Dataquery


        public static XmlDataqueryEntity GetDataQuery(string itemName)
        {
            XmlDeployment  deployment = GetXmlDeploymentCache();
            
            // The lookup ignores case. The same cached entity is returned to every caller.
            XmlDataqueryEntity xmlDataQuery = deployment.Dataqueries.FirstOrDefault(a => a.Item.ToLower() == itemName.ToLower());

            if (xmlDataQuery != null)
            {
                // Filters are reassigned on the cached entity on each call. The returned object
                // and the cache share that instance and its rebuilt list.
                xmlDataQuery.Filters = deployment.DataqueryFilters.Where(a => a.Item.ToLower() == itemName.ToLower()).ToList();
            }

            return xmlDataQuery;
        }
        #endregion

        #region PivotDataquery


        public static XmlPivotDataqueryEntity GetPivotDataQuery(string itemName)
        {
            XmlDeployment deployment = GetXmlDeploymentCache();

            // Follows the same pattern as GetDataQuery, over the pivot query and pivot filter
            // lists.
            XmlPivotDataqueryEntity xmlPivotDataQuery = deployment.PivotDataqueries.FirstOrDefault(a => a.Item.ToLower() == itemName.ToLower());

            if (xmlPivotDataQuery != null)
            {
                xmlPivotDataQuery.Filters = deployment.PivotDataqueryFilters.Where(a => a.Item.ToLower() == itemName.ToLower()).ToList();
            }

            return xmlPivotDataQuery;
        }
        #endregion
        #region ExcelDataquery
        public static XmlExcelDataQueryEntity GetExcelDataQuery(string itemName)
        {
            XmlDeployment deployment = GetXmlDeploymentCache();

            // Excel queries and their filters are loaded only from release 3.0.050.
            XmlExcelDataQueryEntity xmlExcelDataQueryEntity = deployment.ExcelDataQuery.FirstOrDefault(a => a.Item.ToLower() == itemName.ToLower());

            if (xmlExcelDataQueryEntity != null)
            {
                xmlExcelDataQueryEntity.Filters = deployment.ExcelDataQueryFilters.Where(a => a.Item.ToLower() == itemName.ToLower()).ToList();
            }

            return xmlExcelDataQueryEntity;
        }

        #endregion


        #region EntityDataInfo
        public static XmlEntityDataInfoEntity GetEntityDataInfo(string ediName)
        {
            // Looks up by Item, ignoring case, and returns null when there is no match.
            return GetXmlDeploymentCache().EntityDataInfos.FirstOrDefault(a => a.Item.ToLower() == ediName.ToLower());
        }

        public static List<XmlEntityExtensionsEntity> GetEDIExtensionProperties(string ediName)
        {
            // Returns the 'E' rows of XmlEntityExtensions, split off at load time.
            return GetXmlDeploymentCache().EDIEntityExtensions.Where(a => a.Item.ToLower() == ediName.ToLower()).ToList();
        }
        #endregion

        #region DataLayers
        public static XmlDataLayerEntity GetDataLayer(string dalName)
        {
            // Matches DalName ignoring case. Override and base rows can both match, and the first
            // one in load order wins.
            return GetXmlDeploymentCache().DataLayers.FirstOrDefault(a => a.DalName.ToLower() == dalName.ToLower());
        }

        public static XmlDataLayerEntity GetDataLayerExtension(string dalName)
        {
            // Matches DalName exactly, with case, among override rows only.
            return GetXmlDeploymentCache().DataLayers.FirstOrDefault(a => a.DalName == dalName && a.Override);
        }
        #endregion


        #region Public functions


        public static List<AvailableCodeView> GetAvaliableESCodes()
        {
            XmlDeployment xmlDeployment = GetXmlDeploymentCache();
            // Pairs each non-override field browser with every ES code data list of the same
            // ViewName, using a case-sensitive match. It keeps one entry per view-and-description
            // text. Example: two browsers for view V joined to one list described D give two
            // identical pairs, which are reduced to one.
            return xmlDeployment.ESCodeFieldBrowsers.Where(x => x.IsOverride == false)
                    .Join(
                        xmlDeployment.ESCodeDataListInfo.Where(x => x.IsEsCode),
                        a => a.ViewName,
                        b => b.ViewName,
                        (a, b) => new AvailableCodeView { ViewName = a.ViewName, Description = b.Description }
                    ).GroupBy(a => (a.ViewName + " | " + a.Description).GetHashCode()).Select(a=>a.First()).ToList();
        }

        #endregion
        #region EngineSql

        public static XmlEngineSqlEntity GetPagedData(string queryName)
        {
            // Matches QueryName ignoring case, over the cached EngineSql list.
            return GetPagedDatas().FirstOrDefault(a => a.QueryName.ToLower() == queryName.ToLower());
        }

        public static List<XmlEngineSqlEntity> GetPagedDatas()
        {
            return GetXmlDeploymentCache().EngineSql;
        }

        public static List<XmlEngineSqlOverrideEntity> GetAllPagedTypeExtensions(int idDeployment)
        {
            // Returns only the enabled override rows of the cached deployment.
            return GetXmlDeploymentCache().EngineSqlOverride.Where(a => a.Enabled == true).ToList();
        }

        #endregion

        #region Widget

        public static XmlWidgetMenuItemsEntity GetWidget(string widgetName)
        {
            // Returns the first non-override widget whose Item matches ignoring case.
            return GetXmlDeploymentCache().WidgetMenuItems.
                FirstOrDefault(a => a.Item.ToLower() == widgetName.ToLower() && !a.Override);
        }

        public static List<XmlWidgetMenuItemLinksEntity> GetWidgetLinks(string widgetName, string itemName)
        {
            // Both the widget and the menu item names are compared ignoring case.
            return GetXmlDeploymentCache().WidgetLiks.
                Where(a => a.Item.ToLower() == widgetName.ToLower() && a.MenuItem.ToLower() == itemName.ToLower()).ToList();
        }

        public static List<XmlWidgetMenuItemsEntity> GetWidgetsForMenuItems(string menuItem)
        {
            XmlDeployment xmlDeployment = GetXmlDeploymentCache();
            // A widget is returned when any link has this MenuItem and the same Item, compared
            // case-sensitively. Each widget appears once, however many links match.
            return xmlDeployment.WidgetMenuItems.Where(a => xmlDeployment.WidgetLiks.Any(b => b.MenuItem == menuItem && a.Item == b.Item)).ToList();
            
        }

        #endregion

        #region Dashboard
        /// <summary>
        /// Restituisce tutti le parti di dashboard
        /// </summary>
        /// <param name="dbSource"></param>
        /// <returns></returns>
        public static List<XmlDashboardPartsEntity> GetDashboardParts(string dbSource)
        {
            // Returns the cached list of the current context's deployment.
            return GetXmlDeploymentCache().DashboardParts;
        }

        /// <summary>
        /// Restituisce la parte di dashboard indicata
        /// </summary>
        /// <param name="dbSource"></param>
        /// <param name="partName"></param>
        /// <returns></returns>
        public static XmlDashboardPartsEntity GetDashboardPart(string dbSource, string partName)
        {
            // Searches the parts by Name, ignoring case, and returns the first match or null.
            return GetDashboardParts(dbSource).FirstOrDefault(a => a.Name.ToLower() == partName.ToLower());
        }

        #endregion

        #region NavigatorShortcuts

        public static List<XmlNavigatorShortcutsEntity> GetShortcuts()
        {
            // Keeps the order by Description given by the load query.
            return GetXmlDeploymentCache().NavigatorShortcuts;
        }

        public static XmlNavigatorShortcutsEntity GetShortcut(string menuItem)
        {
            return GetShortcuts().FirstOrDefault(a => a.MenuItem.ToLower() == menuItem.ToLower());
        }

        #endregion

        #region OData

        public static List<XmlODataFeedEntity> GetAllODataFeeds()
        {
            XmlDeployment xmlDep = GetXmlDeploymentCache();
            // Attaches each feed's users to the cached feed objects, then returns the cached list
            // itself.
            xmlDep.ODataFeeds.ForEach(a => a.Users = GetODataFeedUsers(a.FeedName));
            return xmlDep.ODataFeeds;
        }

        public static XmlODataFeedEntity GetODataFeed(string feedName)
        {
            // Find returns null when there is no match, and Users is filled only for a found feed.
            XmlODataFeedEntity ncrFeed = GetXmlDeploymentCache().ODataFeeds.Find(f => f.FeedName.ToLower() == feedName.ToLower());
            if (ncrFeed != null)
                ncrFeed.Users = GetODataFeedUsers(ncrFeed.FeedName);
            return ncrFeed;
        }

        public static List<XmlODataFeedUserEntity> GetODataFeedUsers(string feedName)
        {
            // Matches FeedName ignoring case against the cached user rows.
            return GetXmlDeploymentCache().ODataFeedUsers.Where(a => a.FeedName.ToLower() == feedName.ToLower()).ToList();
        }

        #endregion

        #region LocaleMessages

        public static XmlLocaleMessageEntity GetLocaleMessage(int idMessage)
        {
            // Finds the message by numeric IdMessage and returns null if none matches.
            return GetXmlDeploymentCache().LocaleMessages.FirstOrDefault(a => a.IdMessage == idMessage);
        }


        public static XmlWSConfigEntity GetWSConfig(string wsName)
        {
            // Matches Name ignoring case and returns the first match or null.
            return GetXmlDeploymentCache().WSConfigs.FirstOrDefault(a => a.Name.ToLower() == wsName.ToLower());
        }
        #endregion

        #region RestCardService

        public static List<XmlRestCardServicesEntity> GetAllRestCardService(string dbSource)
        {
            // Filters by DBSource ignoring case. A null dbSource, or a row with a null DBSource,
            // throws in ToLower.
            return GetXmlDeploymentCache().RestCardServices.Where(a => a.DBSource.ToLower() == dbSource.ToLower()).ToList();
        }

        public static List<XmlRestReportServicesEntity> GetAllRestReportService(string dbSource)
        {
            return GetXmlDeploymentCache().RestReportServices.Where(a => a.DBSource.ToLower() == dbSource.ToLower()).ToList();
        }

        public static List<XmlRestEDIServicesEntity> GetAllRestEDIService(string dbSource)
        {
            return GetXmlDeploymentCache().RestEdiServices.Where(a => a.DBSource.ToLower() == dbSource.ToLower()).ToList();
        }

        public static List<XmlRestODataFeedServicesEntity> GetAllRestODataFeedService(string dbSource)
        {
            return GetXmlDeploymentCache().RestOdataServices.Where(a => a.DBSource.ToLower() == dbSource.ToLower()).ToList();
        }


        #endregion

        #region utils

        public static string GetSlaveName(string viewName, string tableName, bool oneToMany = true)
        {
            // Reads the ViewSlaves table directly on each call, not the cached XmlViewSlaves, and
            // does not filter by deployment. Returns SlaveName from the first row, or null when
            // nothing matches.
            string sql = @"SELECT [ViewName], [SlaveName], [TableName] FROM ViewSlaves WHERE SlaveOneToMany = @oneToMany AND ViewName = @ViewName AND TableName = @TableName";
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@ViewName", DataType.String, viewName));
            pars.Add(new DataParameter("@TableName", DataType.String, tableName));
            pars.Add(new DataParameter("@OneToMany", DataType.Boolean, oneToMany));

            DataTable dt = new DataTable();
            GetDataDB().ExecuteRead(dt, sql, pars);

            if (dt.Rows.Count > 0)
                return dt.Rows[0].Field<String>("SlaveName");
            return null;
        }

        public static string GetTableName(string viewName, string slaveName, bool oneToMany = true)
        {
            // Works like GetSlaveName with the lookup reversed: it takes the slave name and
            // returns TableName from the first matching row, or null.
            string sql = @"SELECT [ViewName], [SlaveName], [TableName] FROM ViewSlaves WHERE SlaveOneToMany = @oneToMany AND ViewName = @ViewName AND SlaveName = @SlaveName";
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@ViewName", DataType.String, viewName));
            pars.Add(new DataParameter("@SlaveName", DataType.String, slaveName));
            pars.Add(new DataParameter("@OneToMany", DataType.Boolean, oneToMany));

            DataTable dt = new DataTable();
            GetDataDB().ExecuteRead(dt, sql, pars);

            if (dt.Rows.Count > 0)
                return dt.Rows[0].Field<String>("TableName");
            return null;
        }

        #endregion

        #region ApplicationNotification

        public static List<XmlApplicationNotificationEntity> GetNotifications(int idDeployment)
        {
            // Each notification in this list already carries its Security and Receivers, filled by
            // ReadNotifications.
            return GetXmlDeploymentCache().Notifications;
        }

        #endregion  // ApplicationNotification

        #region SqlCommands
        public static XmlSqlCommandsEntity GetSqlCommand(string commandName)
        {
            // Matches CommandName ignoring case and returns null when absent.
            return GetXmlDeploymentCache().SqlCommands.Find(command => command.CommandName.ToLower() == commandName.ToLower());
        }

        public static List<XmlSqlCommandsEntity> GetAllSqlCommand()
        {
            return GetXmlDeploymentCache().SqlCommands;
        }

        public static List<XmlSqlCommandsSecurityEntity> GetSqlCommandSecurity(string commandName)
        {
            // An unknown command yields a new empty list. A known command yields its cached
            // Security list.
            XmlSqlCommandsEntity command = GetXmlDeploymentCache().SqlCommands.Find(command1 => command1.CommandName.ToLower() == commandName.ToLower());
            if (command == null)
                return new List<XmlSqlCommandsSecurityEntity>();
            return command.Security;
        }
        #endregion // 

        #region Executables
        public static XmlExecutablesEntity GetExecutable(int idDeployment, string executablename)
        {
            // Matches ExecutableName ignoring case within the current context's cached deployment.
            return GetXmlDeploymentCache().Executables.FirstOrDefault(a => a.ExecutableName.ToLower() == executablename.ToLower());
        }

        public static List<XmlExecutablesEntity> GetAllExecutable()
        {
            return GetXmlDeploymentCache().Executables;
        }
        #endregion  // Executables

        #region DealerFunctionalities

        public static List<XmlDealerFunctionalitiesEntity> GetDealerFunctionalities()
        {
            return GetXmlDeploymentCache().DealerFunctionalities;
        }
        #endregion

        public static List<XmlPackageEntity> GetPackages(int idDeployment)
        {
            // Returns the cached package list of the current context's deployment.
            return GetXmlDeploymentCache().Packages;
        }

        #region Private methods


        /// <summary>
        /// Loads each table for the current context's deployment over one connection. The
        /// connection is opened here and closed in finally, even when a read fails.
        /// </summary>
        private static XmlDeployment ReadXmlDeployment()
        {
            DataDB _dataDB = GetDataDB();

            XmlDeployment xmlDeployment = new XmlDeployment();

            int idDeployment = UserContextCore.Current.IdDeployment;

            string release = VersionHelper.ReadAppConfigReleaseDatabase();

            try
            {
                _dataDB.Open();
                // Sets READ COMMITTED for this session, so each query sees only committed rows.
                _dataDB.ExecuteCommand("SET TRANSACTION ISOLATION LEVEL READ COMMITTED");

                xmlDeployment.Info = _dataDB.ExecuteRead<XmlDeploymentInfo>($"SELECT * FROM XmlDeployment WHERE IdDeployment = {idDeployment}");

                xmlDeployment.Timeouts = _dataDB.ExecuteRead<List<XmlMenuItemTimeoutEntity>>($"SELECT * FROM XmlMenuItemTimeOut WHERE IdDeployment = {idDeployment}");

                xmlDeployment.MenuItems = _dataDB.ExecuteRead<List<XmlMenuItemEntity>>($"SELECT * FROM XmlMenuItem WHERE IdDeployment = {idDeployment}");

                xmlDeployment.ViewInfos = _dataDB.ExecuteRead<List<XmlViewInfoEntity>>($"SELECT * FROM XmlViewInfo WHERE IdDeployment = {idDeployment}");

                // View slaves also get their JSON column definitions and context menus parsed
                // while loading.
                xmlDeployment.ViewSlaves = ReadViewSlavesEntity(_dataDB, idDeployment);

                xmlDeployment.UIExtensions = _dataDB.ExecuteRead<List<XmlUIExtensionsEntity>>($"SELECT * FROM XmlUIExtensions WHERE IdDeployment = {idDeployment}");

                xmlDeployment.UIExtensionControls = _dataDB.ExecuteRead<List<XmlUIExtensionsControlsEntity>>($"SELECT * FROM XmlUIExtensionsControls WHERE IdDeployment = {idDeployment}");

                // XmlEntityExtensions is split by TableName: 'E' rows go to EDIEntityExtensions
                // and all others here. UpdateAllCore writes both lists back to the same table.
                xmlDeployment.EntityExtensions = _dataDB.ExecuteRead<List<XmlEntityExtensionsEntity>>($"SELECT * FROM XmlEntityExtensions WHERE IdDeployment = {idDeployment} AND TableName <> 'E'");

                xmlDeployment.EDIEntityExtensions = _dataDB.ExecuteRead<List<XmlEntityExtensionsEntity>>($"SELECT * FROM XmlEntityExtensions WHERE IdDeployment = {idDeployment} AND TableName = 'E'");

                xmlDeployment.DataListInfos = _dataDB.ExecuteRead<List<XmlDataListInfoEntity>>($"SELECT * FROM XmlDataListInfo WHERE IdDeployment = {idDeployment} AND [IsEsCode] = 0");

                // Uses the same release thresholds as DeleteAll, so only tables present at this
                // release are queried.
                if (IsGreaterOrEqual(release, "3.0.049"))
                {
                    xmlDeployment.DataListStandardPositions = _dataDB.ExecuteRead<List<XmlDataListStandardPositionEntity>>($"SELECT * FROM XmlDataListStandardPosition WHERE IdDeployment = {idDeployment}");
                }

                xmlDeployment.ESCodeDataListInfo = _dataDB.ExecuteRead<List<XmlDataListInfoEntity>>($"SELECT * FROM XmlCodeDataListInfo WHERE IdDeployment = {idDeployment} AND [IsEsCode] = 1");

                xmlDeployment.ReportFiles = _dataDB.ExecuteRead<List<XmlReportFilesEntity>>($"SELECT * FROM XmlReportFiles WHERE IdDeployment = {idDeployment}");

                if (IsGreaterOrEqual(release, "4.1.000"))
                {
                    xmlDeployment.ReportDefault = _dataDB.ExecuteRead<List<XmlReportDefaultEntity>>($"SELECT * FROM XmlReportDefault WHERE IdDeployment = {idDeployment}");
                }

                xmlDeployment.Ribbons = _dataDB.ExecuteRead<List<XmlRibbonCommandEntity>>($"SELECT * FROM XmlRibbonCommand WHERE IdDeployment = {idDeployment}");

                xmlDeployment.ESCodeFieldBrowsers = _dataDB.ExecuteRead<List<XmlFieldBrowserKeysEntity>>($"SELECT * FROM XmlFieldBrowserKeys WHERE IdDeployment = {idDeployment}");

                xmlDeployment.Dataqueries = _dataDB.ExecuteRead<List<XmlDataqueryEntity>>($"SELECT * FROM XmlDataquery  WHERE IdDeployment = {idDeployment}");

                xmlDeployment.DataqueryFilters = _dataDB.ExecuteRead<List<XmlDataQueryFilterEntity>>($"SELECT * FROM XmlDataqueryFilters WHERE IdDeployment = {idDeployment}");

                xmlDeployment.PivotDataqueries = _dataDB.ExecuteRead<List<XmlPivotDataqueryEntity>>($"SELECT * FROM XmlPivotDataquery WHERE IdDeployment = {idDeployment}");

                xmlDeployment.PivotDataqueryFilters = _dataDB.ExecuteRead<List<XmlDataQueryFilterEntity>>($"SELECT * FROM XmlPivotDataqueryFilters WHERE IdDeployment = {idDeployment}");
                if (IsGreaterOrEqual(release, "3.0.050"))
                {
                    xmlDeployment.ExcelDataQuery = _dataDB.ExecuteRead<List<XmlExcelDataQueryEntity>>($"SELECT * FROM XmlExcelDataQuery WHERE IdDeployment = {idDeployment}");

                    xmlDeployment.ExcelDataQueryFilters = _dataDB.ExecuteRead<List<XmlExcelDataQueryFilterEntity>>($"SELECT * FROM XmlExcelDataQueryFilters WHERE IdDeployment = {idDeployment}");
                }

                xmlDeployment.EntityDataInfos = _dataDB.ExecuteRead<List<XmlEntityDataInfoEntity>>($"SELECT * FROM XmlEntityDataInfo WHERE IdDeployment = {idDeployment}");

                xmlDeployment.DataLayers = _dataDB.ExecuteRead<List<XmlDataLayerEntity>>($"SELECT * FROM XmlDataLayers WHERE IdDeployment = {idDeployment}");

                xmlDeployment.EngineSql = _dataDB.ExecuteRead<List<XmlEngineSqlEntity>>($"SELECT * FROM XmlEngineSql WHERE IdDeployment = {idDeployment}");

                xmlDeployment.EngineSqlOverride = _dataDB.ExecuteRead<List<XmlEngineSqlOverrideEntity>>($"SELECT * FROM XmlEngineSqlOverride WHERE IdDeployment = {idDeployment}");

                xmlDeployment.WidgetMenuItems = _dataDB.ExecuteRead<List<XmlWidgetMenuItemsEntity>>($"SELECT * FROM XmlWidgetMenuItems WHERE IdDeployment = {idDeployment}");

                xmlDeployment.WidgetLiks = _dataDB.ExecuteRead<List<XmlWidgetMenuItemLinksEntity>>($"SELECT * FROM XmlWidgetMenuItemLinks WHERE IdDeployment = {idDeployment}");

                xmlDeployment.DashboardParts = _dataDB.ExecuteRead<List<XmlDashboardPartsEntity>>($"SELECT * FROM XmlDashboardParts WHERE IdDeployment = {idDeployment}");

                xmlDeployment.NavigatorShortcuts = _dataDB.ExecuteRead<List<XmlNavigatorShortcutsEntity>>($"SELECT * FROM XmlNavigatorShortcuts WHERE IdDeployment = {idDeployment} ORDER BY [Description]");

                xmlDeployment.ODataFeeds = _dataDB.ExecuteRead<List<XmlODataFeedEntity>>($"SELECT * FROM XmlODataFeed WHERE IdDeployment = {idDeployment}");

                xmlDeployment.ODataFeedUsers = _dataDB.ExecuteRead<List<XmlODataFeedUserEntity>>($"SELECT * FROM XmlODataFeedUsers WHERE IdDeployment = {idDeployment}");

                xmlDeployment.LocaleMessages = _dataDB.ExecuteRead<List<XmlLocaleMessageEntity>>($"SELECT * FROM XmlLocaleMessage WHERE IdDeployment = {idDeployment}");

                xmlDeployment.WSConfigs = _dataDB.ExecuteRead<List<XmlWSConfigEntity>>($"SELECT * FROM XmlWSConfig WHERE IdDeployment = {idDeployment}");

                xmlDeployment.RestCardServices = _dataDB.ExecuteRead<List<XmlRestCardServicesEntity>>($"SELECT * FROM XmlRestCardServices WHERE IdDeployment = {idDeployment}");

                xmlDeployment.RestReportServices = _dataDB.ExecuteRead<List<XmlRestReportServicesEntity>>($"SELECT * FROM XmlRestReportServices WHERE IdDeployment = {idDeployment}");

                xmlDeployment.RestEdiServices = _dataDB.ExecuteRead<List<XmlRestEDIServicesEntity>>($"SELECT * FROM XmlRestEDIServices WHERE IdDeployment = {idDeployment}");

                xmlDeployment.RestOdataServices = _dataDB.ExecuteRead<List<XmlRestODataFeedServicesEntity>>($"SELECT * FROM XmlRestODataFeedServices WHERE IdDeployment = {idDeployment}");

                // Runs two more queries per notification to fill its Security and Receivers lists.
                xmlDeployment.Notifications = ReadNotifications(_dataDB, idDeployment);

                // Also fetches the command security rows and assigns them to their commands.
                xmlDeployment.SqlCommands = ReadSqlCommands(_dataDB, idDeployment);

                xmlDeployment.Executables = _dataDB.ExecuteRead<List<XmlExecutablesEntity>>($"SELECT * FROM XmlExecutables WHERE IdDeployment = {idDeployment}");

                xmlDeployment.DealerFunctionalities = _dataDB.ExecuteRead<List<XmlDealerFunctionalitiesEntity>>($"SELECT * FROM XmlDealerFunctionalities WHERE IdDeployment = {idDeployment}");

                xmlDeployment.Packages = _dataDB.ExecuteRead<List<XmlPackageEntity>>($"SELECT * FROM XmlPackages WHERE IdDeployment = {idDeployment}");

                xmlDeployment.Areas = _dataDB.ExecuteRead<List<XmlAreaEntity>>($"select * from XmlArea WHERE IdDeployment = {idDeployment}");
            }
            finally
            {
                _dataDB.Close();
            }
            return xmlDeployment;
        }

        /// <summary>
        /// Writes each collection through ExecuteUpdate with a SELECT * naming the target table, on
        /// the caller's connection and transaction. DeleteAll must already have emptied this
        /// deployment's rows.
        /// </summary>
        private static void UpdateAllCore(DataDB db, int idDeployment, XmlDeployment xmlDeployment)
        {
            db.ExecuteUpdate(xmlDeployment.Timeouts, "select * from XmlMenuItemTimeOut");

            db.ExecuteUpdate(xmlDeployment.Areas, "select * from XmlArea");

            db.ExecuteUpdate(xmlDeployment.MenuItems, "select * from XmlMenuItem");

            db.ExecuteUpdate(xmlDeployment.Ribbons, "select * from XmlRibbonCommand");

            // The stored procedure runs after areas, menu items and ribbons are written and before
            // the view tables, so it sees those rows for this id.
            db.ExecuteStoredProc("UpdateParents21", new DataParameter("@IdDeployment", DataType.Int, idDeployment));

            db.ExecuteUpdate(xmlDeployment.ViewInfos, "select * from XmlViewInfo");

            db.ExecuteUpdate(xmlDeployment.ViewSlaves, "select * from XmlViewSlaves");

            db.ExecuteUpdate(xmlDeployment.UIExtensions, "select * from XmlUIExtensions");

            db.ExecuteUpdate(xmlDeployment.UIExtensionControls, "select * from XmlUIExtensionsControls");

            db.ExecuteUpdate(xmlDeployment.EntityExtensions, "select * from XmlEntityExtensions");

            db.ExecuteUpdate(xmlDeployment.DataListInfos, "select * from XmlDataListInfo");

            db.ExecuteUpdate(xmlDeployment.DataListStandardPositions, "select * from XmlDataListStandardPosition");

            db.ExecuteUpdate(xmlDeployment.ReportFiles, "select * from XmlReportFiles");

            db.ExecuteUpdate(xmlDeployment.ReportDefault, "select * from XmlReportDefault");

            db.ExecuteUpdate(xmlDeployment.ESCodeDataListInfo, "select * from XmlCodeDataListInfo");

            db.ExecuteUpdate(xmlDeployment.ESCodeFieldBrowsers, "select * from XmlFieldBrowserKeys");

            db.ExecuteUpdate(xmlDeployment.Dataqueries, "select * from [XmlDataquery]");

            db.ExecuteUpdate(xmlDeployment.DataqueryFilters, "select * from [XmlDataqueryFilters]");

            db.ExecuteUpdate(xmlDeployment.PivotDataqueries, "select * from [XmlPivotDataquery]");

            db.ExecuteUpdate(xmlDeployment.PivotDataqueryFilters, "select * from [XmlPivotDataqueryFilters]");

            db.ExecuteUpdate(xmlDeployment.ExcelDataQuery, "select * from XmlExcelDataQuery");

            db.ExecuteUpdate(xmlDeployment.ExcelDataQueryFilters, "select * from XmlExcelDataQueryFilters");

            db.ExecuteUpdate(xmlDeployment.EntityDataInfos, "select * from XmlEntityDataInfo");

            // These go into the same XmlEntityExtensions table as EntityExtensions. On the next
            // read, ReadXmlDeployment separates them again by TableName 'E'.
            db.ExecuteUpdate(xmlDeployment.EDIEntityExtensions, "select * from XmlEntityExtensions");

            db.ExecuteUpdate(xmlDeployment.EngineSql, "select * from XmlEngineSql");

            db.ExecuteUpdate(xmlDeployment.EngineSqlOverride, "select * from XmlEngineSqlOverride");

            db.ExecuteUpdate(xmlDeployment.WidgetMenuItems, "select * from XmlWidgetMenuItems");

            db.ExecuteUpdate(xmlDeployment.WidgetLiks, "select * from XmlWidgetMenuItemLinks");

            db.ExecuteUpdate(xmlDeployment.NavigatorShortcuts, "select * from XmlNavigatorShortcuts");

            db.ExecuteUpdate(xmlDeployment.DashboardParts, "select * from XmlDashboardParts");

            db.ExecuteUpdate(xmlDeployment.ODataFeeds, "select * from XmlODataFeed");
            db.ExecuteUpdate(xmlDeployment.ODataFeedUsers, "select * from XmlODataFeedUsers");

            db.ExecuteUpdate(xmlDeployment.DataLayers, "select * from XmlDataLayers");

            db.ExecuteUpdate(xmlDeployment.WSConfigs, "select * from XmlWSConfig");
            db.ExecuteUpdate(xmlDeployment.LocaleMessages, "select * from XmlLocaleMessage");

            db.ExecuteUpdate(xmlDeployment.RestCardServices, "select * from XmlRestCardServices");
            db.ExecuteUpdate(xmlDeployment.RestReportServices, "select * from XmlRestReportServices");
            db.ExecuteUpdate(xmlDeployment.RestEdiServices, "select * from XmlRestEDIServices");
            db.ExecuteUpdate(xmlDeployment.RestOdataServices, "select * from XmlRestODataFeedServices");

            db.ExecuteUpdate(xmlDeployment.Notifications, "select * from XmlApplicationNotifications");
            // Security and receiver rows are flattened from every notification with SelectMany. A
            // notification whose list is null makes SelectMany throw.
            db.ExecuteUpdate(xmlDeployment.Notifications.SelectMany(a => a.Security).ToList(), "select * from XmlApplicationNotificationSecurity");
            db.ExecuteUpdate(xmlDeployment.Notifications.SelectMany(a => a.Receivers).ToList(), "select * from XmlApplicationNotificationsReceivers");

            db.ExecuteUpdate(xmlDeployment.SqlCommands, "select * from XmlSqlCommands");
            // Command security rows are flattened the same way from each command's Security list.
            db.ExecuteUpdate(xmlDeployment.SqlCommands.SelectMany(a => a.Security).ToList(), "select * from XmlSqlCommandsSecurity");

            db.ExecuteUpdate(xmlDeployment.Executables, "select * from XmlExecutables");

            db.ExecuteUpdate(xmlDeployment.DealerFunctionalities, "select * from XmlDealerFunctionalities");

            db.ExecuteUpdate(xmlDeployment.Packages, "select * from XmlPackages");

            // Update xmlDeployment dates.
            DataParameters par = new DataParameters();
            // Only the two dates are changed on the kept XmlDeployment row. Its tenant, server and
            // source stay as they were created.
            par.Add(new DataParameter("@SDKUpdateDate", DataType.Date, xmlDeployment.Info.SDKLastUpdateDate));
            par.Add(new DataParameter("@SDPUpdateDate", DataType.Date, xmlDeployment.Info.SDPLastUpdateDate));
            par.Add(new DataParameter("@IdDeployment", DataType.Int, idDeployment));

            db.ExecuteCommand("UPDATE XmlDeployment SET SDKLastUpdateDate = @SDKUpdateDate, SDPLastUpdateDate = @SDPUpdateDate WHERE IdDeployment = @IdDeployment", par);
        }

        private static DataDB GetDataDB()
        {
            // Each call builds a new DataDB from the AppConfig connection string. Steps that must
            // share a connection or transaction have to pass the same instance.
            return DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
        }

        private static XmlDeployment GetXmlDeploymentCache()
        {
            // Keyed by the current context's deployment id. On a miss the whole deployment is read
            // and stored. Later calls for that id return the stored object until UpdateAll
            // replaces it or CreateEmpty drops it.
            int idDeployment = UserContextCore.Current.IdDeployment;
            if (!mCache.ContainsKey(idDeployment))
            {
                mCache[idDeployment] = ReadXmlDeployment();
            }
            return mCache[idDeployment];
        }

        private static List<XmlSqlCommandsEntity> ReadSqlCommands(DataDB _dataDB, int idDeployment)
        {
            List<XmlSqlCommandsEntity> lstSql = _dataDB.ExecuteRead<List<XmlSqlCommandsEntity>>($"SELECT * FROM XmlSqlCommands WHERE IdDeployment = {idDeployment}");

            // Security rows for the whole deployment are fetched once, through a separate DataDB
            // from GetDataDB rather than _dataDB.
            var lstSecurity = GetSqlCommandSecurity(idDeployment);

            // Each command gets the security rows whose CommandName matches ignoring case.
            // Example: command "Foo" gets a row named "FOO" but not one named "Bar".
            lstSql.ForEach(a => a.Security = lstSecurity.Where(x => x.CommandName.ToLower() == a.CommandName.ToLower()).ToList());

            return lstSql;
        }

        private static List<XmlApplicationNotificationEntity> ReadNotifications(DataDB _dataDB, int idDeployment)
        {
            List<XmlApplicationNotificationEntity> lstNotifications = _dataDB.ExecuteRead<List<XmlApplicationNotificationEntity>>($"SELECT * FROM XmlApplicationNotifications WHERE IdDeployment = {idDeployment}");

            // One parameter collection serves every notification, and only the Name value changes
            // per loop. Three notifications therefore cost six extra queries.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDeployment", DataType.Int, idDeployment));
            parameters.Add(new DataParameter("Name", DataType.String, null));

            foreach (XmlApplicationNotificationEntity notification in lstNotifications)
            {
                parameters["Name"].Value = notification.Name;

                notification.Security = _dataDB.ExecuteRead<List<XmlApplicationNotificationSecurityEntity>>(
                                                                                        "SELECT * FROM [XmlApplicationNotificationSecurity] WHERE [IdDeployment] = @IdDeployment AND [Name] = @Name"
                                                                                        , parameters);

                notification.Receivers = _dataDB.ExecuteRead<List<XmlApplicationNotificationsReceiverEntity>>(
                                                                                        "SELECT * FROM [XmlApplicationNotificationsReceivers] WHERE [IdDeployment] = @IdDeployment AND [Name] = @Name"
                                                                                        , parameters);
            }
            return lstNotifications;
        }

        private static List<XmlViewSlavesEntity> ReadViewSlavesEntity(DataDB _dataDB, int idDeployment)
        {
            var lstVs = _dataDB.ExecuteRead<List<XmlViewSlavesEntity>>($"SELECT * FROM XmlViewSlaves WHERE IdDeployment = {idDeployment}");
            // Values that are blank, or whose trimmed text starts with '<', are not deserialized;
            // only their raw string stays on the entity.
            foreach (var vs in lstVs)
            {
                // convert from Json to ColumnDefintionInfo
                if (!string.IsNullOrWhiteSpace(vs.ColumnDefinitions) && !vs.ColumnDefinitions.Trim().StartsWith("<"))
                    vs.ColumnDefinitionsEntity = JsonHelper.Deserialize<List<ColumnDefintionInfo>>(vs.ColumnDefinitions);
                if (!string.IsNullOrWhiteSpace(vs.AdvancedColumnDefinitions) && !vs.AdvancedColumnDefinitions.Trim().StartsWith("<"))
                    vs.AdvancedColumnDefinitionsEntity = JsonHelper.Deserialize<List<ColumnDefintionInfo>>(vs.AdvancedColumnDefinitions);

                //ridondanza nel json per evitare la doppia deserializzazione se il json è newFormat
                if (!string.IsNullOrWhiteSpace(vs.OverrideContextMenu) && !vs.OverrideContextMenu.Trim().StartsWith("<"))
                {
                    // Deserializes the context menu once and splits the entries by IsRowAction
                    // into row actions and grid actions.
                    var ctInfos = JsonHelper.Deserialize<List<ContextMenuInfo>>(vs.OverrideContextMenu);
                    vs.OverrideRowActionsEntity = ctInfos.Where(a => a.IsRowAction).ToList();
                    vs.OverrideGridActionsEntity = ctInfos.Where(a => !a.IsRowAction).ToList();
                }

            }
            return lstVs;
        }

        private static List<XmlSqlCommandsSecurityEntity> GetSqlCommandSecurity(int idDeployment)
        {
            // Uses a parameterized query on its own DataDB and returns every command security row
            // of the deployment.
            return GetDataDB().ExecuteRead<List<XmlSqlCommandsSecurityEntity>>("SELECT * FROM XmlSqlCommandsSecurity WHERE IdDeployment = @IdDeployment", new DataParameters { new DataParameter("IdDeployment", DataType.Int, idDeployment) });
        }

        #endregion
    }
}
