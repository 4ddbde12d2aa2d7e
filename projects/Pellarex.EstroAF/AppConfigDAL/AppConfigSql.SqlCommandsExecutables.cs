/*
 * Provides the SQL-backed side of the application configuration layer: client error logging,
 * per-tenant status rows for notifications, SQL commands and executables, export schemas, REST
 * card settings, menu trees, cache clearing and mirror-table profiles. Almost every method opens a
 * fresh DataDB from DataDBFactory, builds a DataParameters set and runs one read, command or
 * ExecuteUpdate, so no connection or other state is kept between calls. The three status families
 * share one shape: a Get that returns the stored row or a new Added entity, a LastDate upsert
 * keyed by tenant and name, a Set that pushes an entity through ExecuteUpdate, and a Clean that
 * purges rows checked seven or more days before a given date. Notification and executable
 * definitions come from table functions scoped to the current deployment, while SQL command
 * definitions come from XmlDeploymentDAL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.AppConfigDAL
{
    internal partial class AppConfigSql : IAppConfigDAL
    {
        #region IAppConfigDAL Members

        /// <summary>
        /// Gives each error an id from the SYSGetNextCounter procedure, normalises its date and
        /// release, marks it Added, and then writes the whole list with a single ExecuteUpdate on
        /// LogClientError. A purge of old rows is queued afterwards. Every exception from the try
        /// block goes to SaveServerError, so callers never see a failure.
        /// </summary>
        public void SaveClientError(List<ClientErrorEntity> clientErrors)
        {
            try
            {
                // Read once before the loop, so every error without its own release gets the same
                // value.
                string release = VersionHelper.ReadApplicationRelease();

                var db = DataDBFactory.DBCreate(ConnectionString);

                // The parameter set is built once and reused for every counter call. @TableName
                // selects the counter and @RetValue is the output slot that receives the next id.
                DataParameters p = new DataParameters();
                p.Add(new DataParameter("@TableName", DataType.String, "LogClientError"));
                p.Add(new DataParameter("@RetValue", DataType.Int, 0, StoredProcedureDirection.Output));

                foreach (ClientErrorEntity error in clientErrors)
                {
                    // Reset before each call, so a value left from the previous iteration cannot
                    // be read back if the procedure does not set it.
                    p["RetValue"].Value = 0;
                    db.ExecuteStoredProc("SYSGetNextCounter", p);
                    // p[1] is the second parameter added, @RetValue, read here by position
                    // although it is reset by name above. If the output comes back null, the
                    // unboxing cast throws and the catch logs it, and then no error in the batch
                    // is saved.
                    error.IdLog = (int)p[1].Value;
                    error.ErrorDate = error.ErrorDate.ToIt();
                    // Only errors that arrive without a release are stamped. A value sent by the
                    // client is kept.
                    if (string.IsNullOrEmpty(error.SysRelease))
                    {
                        error.SysRelease = release;
                    }
                    error.State = EntityState.Added;
                }

                // Runs once, after every id has been assigned. With an empty list the loop does
                // nothing and the update receives the empty list.
                db.ExecuteUpdate(clientErrors, "SELECT * FROM [LogClientError]");

                // Runs on a worker thread and reuses the same db object. An exception thrown
                // inside the lambda is outside this method's try block, so it is not sent to
                // SaveServerError.
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    // The cutoff is the current UTC time passed through the same ToIt call used
                    // for ErrorDate, minus one month. For example, a normalised now of 15 March
                    // removes rows dated 15 February or earlier.
                    db.ExecuteCommand("DELETE FROM [LogClientError] WHERE [ErrorDate] <= @Date", new DataParameter("Date", DataType.Date, DateTime.UtcNow.ToIt().AddMonths(-1)));
                });
            }
            catch (Exception ex)
            {
                // Records the failure with this class and method name, and the method then returns
                // normally.
                SaveServerError("AppConfigSql", "SaveClientError", ex);
            }
        }

        /// <summary>
        /// Returns the HierarchicalItems row whose Item equals itemName, as mapped by ExecuteRead.
        /// </summary>
        public HierarchyConfig GetHierarchyConfig(string itemName)
        {
            return DataDBFactory.DBCreate(ConnectionString).ExecuteRead<HierarchyConfig>("SELECT * FROM [HierarchicalItems] WHERE [Item] = @Item",
                    new DataParameter("Item", DataType.String, itemName));
        }

        /// <summary>
        /// Returns every stored notification status row for the tenant.
        /// </summary>
        public List<ApplicationNotificationStatus> GetApplicationNotificationStatus(int idTenant)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdTenant", DataType.Int, idTenant));

            return db.ExecuteRead<List<ApplicationNotificationStatus>>("SELECT * FROM [ApplicationNotificationStatus] WHERE [IDTenant] = @IDTenant", p);
        }

        /// <summary>
        /// Upsert: IF EXISTS chooses between an UPDATE of LastCheck and an INSERT of a new row.
        /// Repeated calls from one caller therefore refresh a single row per tenant and name
        /// instead of adding new ones.
        /// </summary>
        public void SetApplicationNotificationLastDate(int idTenant, string name, DateTime date)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            p.Add(new DataParameter("Name", DataType.String, name));
            p.Add(new DataParameter("Now", DataType.Date, date));

            string sql = @"
                    IF EXISTS(SELECT 1 FROM [ApplicationNotificationStatus] WHERE [IDTenant] = @IdTenant AND [Name] = @Name)
                        UPDATE [ApplicationNotificationStatus] 
                        SET [LastCheck] = @Now 
                        WHERE [IDTenant] = @IDTenant AND [Name] = @Name
                    ELSE
                        INSERT INTO [ApplicationNotificationStatus]([IDTenant], [Name], [LastCheck]) 
                        VALUES (@IDTenant, @Name, @Now)";
            db.ExecuteCommand(sql, p);
        }

        /// <summary>
        /// Writes the entity through ExecuteUpdate, using the table's full select as the column
        /// template. No tenant or key is added here, so the entity must already carry them.
        /// </summary>
        public void SetApplicationNotificationStatus(ApplicationNotificationStatus appNotificationStatus)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            db.ExecuteUpdate(appNotificationStatus, "SELECT * FROM [ApplicationNotificationStatus]");
        }

        public void CleanApplicationNotificationStatus(DateTime date)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            // DATEDIFF with dd counts midnight boundaries, not 24-hour spans. A LastCheck of 1
            // March 23:00 against a date of 8 March 00:10 gives 7, so that row is deleted. Rows
            // whose LastCheck is null are always kept.
            db.ExecuteCommand("DELETE FROM [ApplicationNotificationStatus] WHERE [LastCheck] IS NOT NULL AND DATEDIFF(dd, [LastCheck], @Now) >= 7",
                new DataParameter("Now", DataType.Date, date));
        }

        /// <summary>
        /// Loads the deployment's merged notifications, then fills Security and Receivers on each
        /// one from ExtensionConfig.Current. This costs two extension lookups per notification.
        /// </summary>
        public List<ApplicationNotificationConfig> GetNotifications()
        {
            List<ApplicationNotificationConfig> notifications = GetMergedNotifications();
            foreach (var notification in notifications)
            {
                notification.Security = GetApplicationNotificationSecurity(notification);
                notification.Receivers = GetApplicationNotificationReceivers(notification);
            }
            return notifications;
        }

        /// <summary>
        /// Restitutisce la configurazione di Security dell'applicationNotification dalle Extensions.
        /// </summary>
        /// <param name="notification">Notifica da controllare</param>
        private static List<ApplicationNotificationSecurityConfig> GetApplicationNotificationSecurity(ApplicationNotificationConfig notification)
        {
            return ExtensionConfig.Current.GetApplicationNotificationSecurity(notification);
        }

        /// <summary>
        /// Restitutisce la configurazione di Receivers dell'applicationNotification dalle Extensions.
        /// </summary>
        private static List<ApplicationNotificationReceiverConfig> GetApplicationNotificationReceivers(ApplicationNotificationConfig notification)
        {
            return ExtensionConfig.Current.GetApplicationNotificationReceivers(notification);
        }

        /// <summary>
        /// Reads the table function FunSDPApplicationNotifications for the current user context's
        /// deployment id, so the result depends on UserContextCore.Current being set for the
        /// caller.
        /// </summary>
        private List<ApplicationNotificationConfig> GetMergedNotifications()
        {
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));

            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            return db.ExecuteRead<List<ApplicationNotificationConfig>>("SELECT * FROM FunSDPApplicationNotifications(@IdDeployment)", p);
        }

        /// <summary>
        /// Removes the single status row for this tenant and notification name, if it exists.
        /// </summary>
        public void DeleteApplicationNotificationStatus(int idTenant, string name)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            p.Add(new DataParameter("Name", DataType.String, name));
            db.ExecuteCommand("DELETE FROM [ApplicationNotificationStatus] WHERE [IDTenant] = @IDTenant AND [Name] = @Name", p);
        }
        public void CleanSqlCommandStatus(DateTime date)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            // Applies the same seven-midnight purge as the notification status table, here to
            // SqlCommandsStatus.
            db.ExecuteCommand("DELETE FROM [SqlCommandsStatus] WHERE [LastCheck] IS NOT NULL AND DATEDIFF(dd, [LastCheck], @Now) >= 7",
                new DataParameter("Now", DataType.Date, date));
        }

        /// <summary>
        /// Same IF EXISTS upsert as the notification version, keyed on tenant and CommandName in
        /// SqlCommandsStatus.
        /// </summary>
        public void SetApplicationSqlCommandLastDate(int idTenant, string commandName, DateTime date)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IDTenant", DataType.Int, idTenant));
            p.Add(new DataParameter("CommandName", DataType.String, commandName));
            p.Add(new DataParameter("Now", DataType.Date, date));

            string sql = @"
                    IF EXISTS(SELECT 1 FROM [SqlCommandsStatus] WHERE [IDTenant] = @IDTenant AND [CommandName] = @CommandName)
                        UPDATE [SqlCommandsStatus] 
                        SET [LastCheck] = @Now 
                        WHERE [IDTenant] = @IDTenant AND [CommandName] = @CommandName
                    ELSE
                        INSERT INTO [SqlCommandsStatus]([IDTenant], [CommandName], [LastCheck]) 
                        VALUES (@IDTenant, @CommandName, @Now)";
            db.ExecuteCommand(sql, p);
        }

        /// <summary>
        /// Never returns null. When no row exists, a new entity is built with the key fields
        /// filled, LastCheck and ScheduledRun set to DBHelper.NullDateValue, and State Added, so
        /// callers can tell a never-stored status from a stored one.
        /// </summary>
        public SqlCommandStatusConfig GetSqlCommandStatus(int idTenant, string commandName)
        {
            string sql =
                @"
                SELECT * 
                FROM SqlCommandsStatus 
                WHERE IDTenant = @IDTenant and CommandName = @CommandName ";
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IDTenant", DataType.Int, idTenant));
            p.Add(new DataParameter("CommandName", DataType.String, commandName));
            SqlCommandStatusConfig retVal = db.ExecuteRead<SqlCommandStatusConfig>(sql, p);
            if (retVal == null)
            {
                retVal = new SqlCommandStatusConfig();
                retVal.CommandName = commandName;
                retVal.IDTenant = idTenant;
                retVal.LastCheck = DBHelper.NullDateValue;
                retVal.ScheduledRun = DBHelper.NullDateValue;
                retVal.State = EntityState.Added;
            }
            return retVal;
        }

        /// <summary>
        /// Definitions come from the deployment XML, not from SQL. With onlyActiveOnes set, only
        /// Enabled entries are converted; for example, five entries with two enabled yield two
        /// configs.
        /// </summary>
        public List<SqlCommandConfig> GetSqlCommands(bool onlyActiveOnes = false)
        {
            List<XmlSqlCommandsEntity> list = XmlDeploymentDAL.GetAllSqlCommand();
            if (onlyActiveOnes)
                return list.Where(a => a.Enabled).Select(sqlCommand => ToSqlCommandConfig(sqlCommand)).ToList();

            else return list.Select(sqlCommand => ToSqlCommandConfig(sqlCommand)).ToList();
        }

        /// <summary>
        /// Deletes the status row matching tenant and command name. Nothing happens if no row
        /// matches.
        /// </summary>
        public void DeleteSqlCommandStatus(int idTenant, string commandName)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IDTenant", DataType.Int, idTenant));
            p.Add(new DataParameter("CommandName", DataType.String, commandName));
            db.ExecuteCommand("DELETE FROM [SqlCommandsStatus] WHERE [IDTenant] = @IDTenant AND [CommandName] = @CommandName", p);
        }

        /// <summary>
        /// Pushes the entity through ExecuteUpdate on SqlCommandsStatus. An entity fresh from
        /// GetSqlCommandStatus arrives with State Added.
        /// </summary>
        public void SetSqlCommandStatus(SqlCommandStatusConfig sqlCommandStatus)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            db.ExecuteUpdate(sqlCommandStatus, "SELECT * FROM [SqlCommandsStatus]");
        }

        /// <summary>
        /// Same upsert pattern again, keyed on tenant and ExecutableName in ExecutablesStatus.
        /// </summary>
        public void SetExecutableLastDate(int idTenant, string executableName, DateTime now)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IDTenant", DataType.Int, idTenant));
            p.Add(new DataParameter("ExecutableName", DataType.String, executableName));
            p.Add(new DataParameter("Now", DataType.Date, now));

            string sql = @"
                    IF EXISTS(SELECT 1 FROM [ExecutablesStatus] WHERE [IDTenant] = @IDTenant AND [ExecutableName] = @ExecutableName)
                        UPDATE [ExecutablesStatus] 
                        SET [LastCheck] = @Now 
                        WHERE [IDTenant] = @IDTenant AND [ExecutableName] = @ExecutableName
                    ELSE
                        INSERT INTO [ExecutablesStatus]([IDTenant], [ExecutableName], [LastCheck]) 
                        VALUES (@IDTenant, @ExecutableName, @Now)";
            db.ExecuteCommand(sql, p);
        }

        public void CleanExecutablesStatus(DateTime date)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            // Same purge rule as the other status tables: only rows with a non-null LastCheck at
            // least seven day boundaries before date are removed.
            db.ExecuteCommand("DELETE FROM [ExecutablesStatus] WHERE [LastCheck] IS NOT NULL AND DATEDIFF(dd, [LastCheck], @Now) >= 7",
                new DataParameter("Now", DataType.Date, date));
        }

        public List<ExecutableConfig> GetExecutables()
        {
            return GetMergedExecutables();
        }

        /// <summary>
        /// Reads the FunSDPExecutable table function for the current deployment id taken from
        /// UserContextCore.Current.
        /// </summary>
        private List<ExecutableConfig> GetMergedExecutables()
        {
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));

            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            return db.ExecuteRead<List<ExecutableConfig>>("SELECT * FROM FunSDPExecutable(@IdDeployment)", p);
        }

        /// <summary>
        /// Mirrors GetSqlCommandStatus: it returns the stored row or a new Added entity with
        /// null-date markers, so the result is never null.
        /// </summary>
        public ExecutableStatus GetExecutableStatus(int idTenant, string executableName)
        {
            string sql =
                @"
                SELECT * 
                FROM ExecutablesStatus 
                WHERE IDTenant = @IDTenant and ExecutableName = @ExecutableName ";
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IDTenant", DataType.Int, idTenant));
            p.Add(new DataParameter("ExecutableName", DataType.String, executableName));
            ExecutableStatus retVal = db.ExecuteRead<ExecutableStatus>(sql, p);
            if (retVal == null)
            {
                retVal = new ExecutableStatus();
                retVal.ExecutableName = executableName;
                retVal.IDTenant = idTenant;
                retVal.LastCheck = DBHelper.NullDateValue;
                retVal.ScheduledRun = DBHelper.NullDateValue;
                retVal.State = EntityState.Added;
            }
            return retVal;
        }

        /// <summary>
        /// Deletes by tenant and executable name. No error is raised when nothing matches.
        /// </summary>
        public void DeleteExecutableStatus(int idTenant, string executableName)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("IDTenant", DataType.Int, idTenant));
            p.Add(new DataParameter("ExecutableName", DataType.String, executableName));
            db.ExecuteCommand(@"DELETE FROM [ExecutablesStatus] WHERE IDTenant = @IDTenant and ExecutableName = @ExecutableName", p);
        }

        /// <summary>
        /// Writes the executable status entity through ExecuteUpdate on ExecutablesStatus.
        /// </summary>
        public void SetExecutableStatus(ExecutableStatus exeStatus)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            db.ExecuteUpdate(exeStatus, "SELECT * FROM [ExecutablesStatus]");
        }

        /// <summary>
        /// Passes the XML deployment data straight through, with no SQL involved.
        /// </summary>
        public List<XmlDealerFunctionalitiesEntity> GetDealerFunctionalities()
        {
            return XmlDeploymentDAL.GetDealerFunctionalities();
        }

        public void SavePivotSettings(string pivotSetting, string itemName, string userName)
        {
        }

        /// <summary>
        /// Uses the DataDB supplied by the caller instead of creating one, so the caller chooses
        /// which connection serves the read.
        /// </summary>
        private DocumentNavigationConfig ReadDocumentNavigationConfig(DataDB dbConfig, string itemName)
        {
            return dbConfig.ExecuteRead<DocumentNavigationConfig>("SELECT * FROM [DocumentNavigationItems] WHERE [Item] = @Item",
                new DataParameter("Item", DataType.String, itemName));
        }

        public List<RestUserPropertyOrder> GetRestCardPropertyOrder(string itemName)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("Item", DataType.String, itemName));

            // ORDER BY NrRiga makes the returned list follow that column's sequence.
            return db.ExecuteRead<List<RestUserPropertyOrder>>("SELECT * FROM [RestCardPropertyOrder] WHERE [ItemName] = @Item ORDER BY [NrRiga]", p);
        }

        public List<RestCardPropertyExcluded> GetRestCardPropertyExcluded(string itemName)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("Item", DataType.String, itemName));

            return db.ExecuteRead<List<RestCardPropertyExcluded>>("SELECT * FROM [RestCardPropertyExcluded] WHERE [ItemName] = @Item", p);
        }

        /// <summary>
        /// Unlike most methods here, the export schema methods call DBCreate without
        /// ConnectionString. A save either stops with a warning or replaces every row stored under
        /// the item and schema name.
        /// </summary>
        public ResultEntity SaveExportSchema(string itemName, string schemaName, List<ExportProperty> schema, bool checkSchemaName)
        {
            ResultEntity res = new ResultEntity();
            var db = DataDBFactory.DBCreate();
            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("@ItemName", DataType.String, itemName));
            parms.Add(new DataParameter("@SchemaName", DataType.String, schemaName));

            // Runs only when checkSchemaName is true. Finding an existing row stops the save with
            // nothing written, so the caller can ask for confirmation and call again with
            // checkSchemaName false to overwrite.
            if (checkSchemaName && db.ExecuteRead<ExportProperty>("SELECT TOP 1 * FROM [SysExportSchema] WHERE [ItemName] = @ItemName and [SchemaName] = @SchemaName", parms) != null)
            {
                // The schemaName argument fills the {0} placeholder of the message, and the
                // message is returned as a Warning with code -1.
                res.MessageList.Add(new MessageItem("Esiste già uno schema con nome {0}.\nVuoi sovrascrivere lo schema esistente?", -1, MessageType.Warning, schemaName));
                return res;
            }

            string sql = "delete from [SysExportSchema] where [ItemName] = @ItemName and [SchemaName] = @SchemaName ";

            // Deleting first makes an overwrite replace the whole schema instead of merging with
            // it. With an empty schema list, the old rows are still removed and nothing is
            // inserted.
            db.ExecuteCommand(sql, parms);

            // Every property is stamped Added and given the item and schema names just deleted,
            // whatever values it carried before, so the inserted rows belong to this schema.
            schema.ForEach(s => { s.State = EntityState.Added; s.SchemaName = schemaName; s.ItemName = itemName; });

            db.ExecuteUpdate(schema, "select * from SysExportSchema");

            return res;
        }


        public List<ExportProperty> ReadExportSchema(string itemName, string schemaName)
        {
            var db = DataDBFactory.DBCreate();
            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("@ItemName", DataType.String, itemName));
            parms.Add(new DataParameter("@SchemaName", DataType.String, schemaName));
            // Returns every stored property row of one item's schema.
            return db.ExecuteRead<List<ExportProperty>>("select * from SysExportSchema where ItemName = @ItemName and SchemaName = @SchemaName ", parms);
        }


        public List<string> ReadExportSchemaNames(string itemName)
        {

            DataDB db = DataDBFactory.DBCreate();
            DataParameters p = new DataParameters();
            p.Add(new DataParameter("@ItemName", DataType.String, itemName));
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, "select DISTINCT SchemaName from SysExportSchema where ItemName = @ItemName", p);
            // Collects the distinct names and sorts them with the default string ordering; for
            // example, rows b and a come back as a, b. An item with no schemas yields an empty
            // list.
            return dt.Rows.OfType<DataRow>().Select(a => DataTableHelper.GetField<string>(a, "SchemaName")).OrderBy(a => a).ToList();
        }

        /// <summary>
        /// Restituisce la configurazione di importazione degli XML.
        /// </summary>
        public XMLDALConfig GetXMLDALConfig(string itemName)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            DataParameter p = new DataParameter("Item", DataType.String, itemName);
            // Returns the ImportXMLDAL row whose ItemName equals itemName.
            return db.ExecuteRead<XMLDALConfig>("SELECT * FROM [ImportXMLDAL] WHERE [ItemName] = @Item", p);
        }

        public void DeleteExportSchema(string itemName, string schemaName)
        {
            var db = DataDBFactory.DBCreate();
            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("@ItemName", DataType.String, itemName));
            parms.Add(new DataParameter("@SchemaName", DataType.String, schemaName));
            // Removes every row of one export schema. Nothing happens if the schema does not
            // exist.
            db.ExecuteCommand("DELETE FROM [SysExportSchema] WHERE [ItemName] = @ItemName AND [SchemaName] = @SchemaName", parms);
        }

        #endregion

        #region Configurator

        /// <summary>
        /// Lettura del menu' tree
        /// </summary>
        public List<MenuItemConfig> ConfiguratorReadMenuTree(string user, bool allNodes)
        {
            // Works on a new AppConfigSql instance instead of this one. It starts the tree at ROOT
            // and orders the returned items by Description.
            AppConfigSql appConfigSql = new AppConfigSql();
            List<MenuItemConfig> itemsConfig =
                appConfigSql.GetMenuTree(
                "ROOT", user, allNodes, null, true).OrderBy(a => a.Description).ToList();

            return itemsConfig;
        }

        #endregion

        public void ClearCache()
        {
            string allEdiConfig = "ALLEDICONFIG";

            // The existence check means the ALLEDICONFIG entry is removed only when it is actually
            // cached.
            if (CacheManager.ContainsKey(GetType(), allEdiConfig))
                CacheManager.Remove(GetType(), allEdiConfig);

            // clear for real menu trees for current deployment
            string keyMenu = "GetMenuTrees21_" + UserContextCore.Current.IdDeployment.ToString() + "_";

            // Removes every entry under this type whose key starts with the deployment prefix. For
            // deployment 3 the prefix is GetMenuTrees21_3_, and the trailing underscore keeps it
            // from also matching the keys of deployment 31.
            CacheManager.Remove(GetType(), a => a.StartsWith(keyMenu));
        }

        /// <summary>
        /// Tenant lifecycle and pending migrations are not served by this class: each of these four
        /// members throws NotSupportedException.
        /// </summary>
        public void CreateNewTenant(byte[] licenseData, int idTenant)
        {
            throw new NotSupportedException();
        }

        public void UpdateTenant(byte[] licenseData, int idTenant)
        {
            throw new NotSupportedException();
        }

        public void DeleteTenant(int idTenant)
        {
            throw new NotSupportedException();
        }

        public List<DBMigrationEntity> GetPendingDBMigrations(bool isConfig)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Rejects a null name with ArgumentNullException. After that it delegates to
        /// SafeGetMirrorTableConfig, which itself never throws.
        /// </summary>
        private MirrorTableConfig GetMirrorTableConfig(string MasterTableName)
        {
            if (MasterTableName is null)
                throw new ArgumentNullException();

            return SafeGetMirrorTableConfig(MasterTableName);
        }

        /// <summary>
        /// Returns a default MirrorTableConfig when no row matches or any exception occurs, since
        /// the catch returns the same object. Because the WHERE clause filters on mt.IDTenant,
        /// profiles without a DBSourceMirrorTables row for this tenant are dropped despite the left
        /// join.
        /// </summary>
        private MirrorTableConfig SafeGetMirrorTableConfig(string MasterTableName)
        {
            MirrorTableConfig retVal = new MirrorTableConfig();
            try
            {
                var db = DataDBFactory.DBCreate(ConnectionString);

                DataParameters p = new DataParameters
                {
                    new DataParameter("@MasterTableName", DataType.String, MasterTableName),
                    new DataParameter("@IDTenant", DataType.String, UserContextCore.Current.IdTenant),
                };

                const string sql = @"select mtp.CodSyncProfile, mtp.Description, mtp.ExcludeFieldList, mtp.EnableActionModify, mtp.CheckDeleteOnSlaves, mtp.ModifyMessage
, mt.[DBSourceMaster], mt.[DBSourceSlave]
from [dbo].MirrorTableProfiles mtp
left join [dbo].[DBSourceMirrorTables] mt on mtp.CodSyncProfile = mt.CodSyncProfile
where mt.IDTenant = @IDTenant and mtp.MasterTableName = @MasterTableName";

                DataTable tbl = new DataTable();
                db.ExecuteRead(tbl, sql, p);

                // The first row supplies DBSourceMaster, and every row, the first included,
                // becomes one slave entry.
                if (tbl.Rows.Count > 0)
                {
                    var row = tbl.Rows[0];

                    retVal.ConfigEnabled = true;
                    retVal.DBSourceMaster = DataTableHelper.GetField<string>(row, "DBSourceMaster");

                    var slaves = new List<MirrorTableSlaveConfig>();
                    foreach (DataRow dr in tbl.Rows)
                    {
                        slaves.Add(new MirrorTableSlaveConfig()
                        {
                            DBSourceSlave = DataTableHelper.GetField<string>(dr, "DBSourceSlave"),
                            CodSyncProfile = DataTableHelper.GetField<string>(dr, "CodSyncProfile"),
                            ExcludeFieldList = DataTableHelper.GetField<string>(dr, "ExcludeFieldList"),
                            EnableActionModify = DataTableHelper.GetField<bool>(dr, "EnableActionModify"),
                            CheckDeleteOnSlaves = DataTableHelper.GetField<bool>(dr, "CheckDeleteOnSlaves"),
                            ModifyMessage = DataTableHelper.GetField<string>(dr, "ModifyMessage")
                        });
                    }
                    retVal.DBSourceSlaves = slaves;
                    // Picks the slave whose DBSourceSlave matches the current database's DBSource,
                    // ignoring case, or null if none does. A row with a null DBSourceSlave throws
                    // here and reaches the catch, which returns the object with ConfigEnabled and
                    // DBSourceSlaves already set but SlaveConfig unset.
                    var slaveConfig = retVal.DBSourceSlaves.FirstOrDefault(x => x.DBSourceSlave.ToLower() == UserContext.Current.DatabaseInfo.DBSource.ToLower());

                    retVal.SlaveConfig = slaveConfig;
                }
                return retVal;
            }
            catch (Exception)
            {
                // The exception is discarded without logging, and the caller receives whatever had
                // been filled in so far.
                return retVal;
            }
        }

        /// <summary>
        /// Applies the same null check as GetMirrorTableConfig before delegating to
        /// SafeGetMirrorTableEngineConfig.
        /// </summary>
        private MirrorTableEngineConfig GetMirrorTableEngineConfig(string MasterTableName)
        {
            if (MasterTableName is null)
                throw new ArgumentNullException();

            return SafeGetMirrorTableEngineConfig(MasterTableName);
        }
    }
}
