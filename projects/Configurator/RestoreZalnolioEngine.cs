/*
 * Restores a company database from the AppDBDemo.zip backup as a modal engine action. "Execute"
 * creates a temporary log table, queues RestoreDatabase on a thread-pool worker and returns the
 * table name at once. "CheckStatus" then reads the newest row of that table so callers can poll
 * for the result. The restore sets the tenant's updating flag, drops any existing target database,
 * recreates it from the backup with timeout and Azure options, applies SQL fixes and extensions,
 * and writes a success or failure row. The flag is cleared in finally. RestoreDatabase and
 * CreateTempTable are virtual so subclasses can change the backup source or the log table.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.Engines;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using System.IO;
using System.Data;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class RestoreZalnolioEngine : ModalEngineBase
    {
        protected RestoreZalnolioEngine(string itemName) : base(itemName) { }
        /// <summary>
        /// This cast assumes the base engine has loaded an mEntity of type RestoreZalnolioEntity;
        /// any other type raises InvalidCastException.
        /// </summary>
        protected RestoreZalnolioEntity Entity
        {
            get { return (RestoreZalnolioEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            return Entity;
        }

        /// <summary>
        /// Unknown action names fall through and return an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            switch (actionName)
            {
                case "Execute":
                    ExecuteRestoreZalnoLio(result); 
                    break;
                case "CheckStatus":
                    // The table name is formatted straight into the SQL text, so it is checked
                    // first to name an existing object.
                    if (!TableExists(Entity.RestoreZalnolioTable))
                    {
                        throw new ArgumentException("Tabella di log non valida");
                    }
                    StringBuilder sql = new StringBuilder();
                    sql.Append("SELECT TOP 1 * ");
                    sql.AppendFormat("FROM {0} ", Entity.RestoreZalnolioTable);
                    // Ordering by IdColumn descending reads only the newest row written by
                    // LogTableWrite.
                    sql.Append("ORDER BY IdColumn DESC ");

                    CloudImportDBLogItemEntity logItem = DataDBFactory.DBCreate().ExecuteRead<CloudImportDBLogItemEntity>(sql.ToString());
                    // No row means the restore is still running, so both flags are false. A
                    // success row gives OperationEnded true and ErrorOccurred false, and a failure
                    // row gives the reverse.
                    if (logItem != null)
                    {
                        result.Data.Add("OperationEnded", logItem.Success);
                        result.Data.Add("ErrorOccurred", !logItem.Success);
                        // Line breaks are replaced by the "[@rn]" token so the log travels as a
                        // single line.
                        result.Data.Add("LogContent", logItem.Log.Replace(Environment.NewLine, "[@rn]"));
                    }
                    else
                    {
                        result.Data.Add("OperationEnded", false);
                        result.Data.Add("ErrorOccurred", false);
                    }
                    break;
                default: break;
            }
            return result;
        }

        protected void ExecuteRestoreZalnoLio(ResultEntity result)
        {
            // The table is created before queuing the work so its name can be returned to the
            // caller while the restore is still running.
            TempTable table = CreateTempTable();
            StringLog log = new StringLog(true);
            ThreadPoolHelper.QueueUserWorkItem((x) =>
                {
                    RestoreDatabase(table, log);
                });
            result.Data.Add("RestoreZalnolioTable", table.TableName);
        }

        protected virtual void RestoreDatabase(TempTable table, StringLog log)
        {
            try
            {
                log.Info("Inizio ripristino della Azienda: " + Entity.DBSource);
                log.Info("Imposto il flag di IsUpdating");
                AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.DBSource, true);
                
                bool isMultitenant = false;
                // Tenant id 1 is treated as single-tenant, and any other id as multitenant, which
                // later selects the Azure drop.
                if (UserContextCore.Current.IdTenant != 1)
                {
                    isMultitenant = true;
                }

                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultitenant));
                var tenantOptions = AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", parameters);
                log.Info("Impostazioni del tempo di timeout a: " + tenantOptions.ConfiguratorOperationTimeout);

                // The connection targets master because the target database is dropped and
                // recreated.
                DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, Entity.Server, "master", Entity.UserName, Base64Helper.Encrypt(Entity.Password));

                log.Info("Inizio operazione di ripristino del database.");
                if (DatabaseHelper.ExistDB(db, Entity.Database))
                {
                    //torna monouser
                    log.Info("Impostazione database in SingleUser");
                    // Single-user mode is set before the drop so other connections do not block
                    // it.
                    DatabaseHelper.SetSingleUser(db, Entity.Database);
                    log.Info("Rimozione database");
                    if (isMultitenant)
                    {
                        DatabaseHelper.DropAzureDatabase(db, Entity.Database);
                    }
                    else
                    {
                        DatabaseHelper.DropDatabase(db, Entity.Database);
                    }
                }

                CreateOptions options = new CreateOptions();
                options.CommandTimeout = tenantOptions.ConfiguratorOperationTimeout;
                options.Log = log;

                // For Azure SQL servers the database goes into an elastic pool named after the
                // server, as S2 edition, and the connection test is retried 6 times with a delay
                // of 10.
                if (DBHelper.IsSqlAzureDB(Entity.Server))
                {
                    options.ElasticPoolName = GetElasticPoolName(Entity.Server);
                    options.DatabaseEdition = DatabaseEdition.AzureS2;
                    options.ConnectionTestRetryNumber = 6;
                    options.ConnectionTestRetryDelay = 10;
                }

                // This is the same path the download subclass writes the zip to.
                string backup = Path.Combine(ConfigurationManager.AppSettings["BackupNetworkPath"], "AppDBDemo.zip");
                log.Info("Ripristino del database demo");
                DatabaseUpdaterFacade.Create(Entity.Server, Entity.UserName, Base64Helper.Encrypt(Entity.Password), Entity.Database, backup, options);
                base.CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer").ApplySqlFixAndExtensionsSql(Entity.DBSource);

                LogTableWrite(table.TableName, "", true);
            }
            catch (Exception ex)
            {
                log.Info("Ripristino del database: " + Entity.DBSource + " fallito");
                log.Error(ExceptionHelper.ToString(ex));
                LogTableWrite(table.TableName, log.GetAll(), false);
            }
            finally
            {
                AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.DBSource, false);
            }
        }

        private string GetElasticPoolName(string server)
        {
            // The first host label plus "pool" is used, so "myserver.database.windows.net" gives
            // "myserverpool".
            string[] split = server.Split('.');
            return split[0] + "pool";
        }

        protected virtual TempTable CreateTempTable()
        {
            // SELECT INTO with WHERE 1=0 creates an empty table that has only Log and Success
            // columns.
            string sqlTableTemplate = string.Format("SELECT CONVERT(varchar(max), '') as Log, convert(bit, 0) as Success INTO {0} WHERE 1=0", TempTableEngine.TablePlaceHolder);
            TempTable table = TempTableEngine.Create<CloudImportDBLogItemEntity>(mItemName, sqlTableTemplate, "RestoreZalnoLioTable", null, true);
            // The Log column is widened to VARCHAR(MAX) so a long restore log fits.
            TempDBExt.ExecuteCommandOnTempdb(DataDBFactory.DBCreate(), "ALTER TABLE " + table.TableName + " ALTER COLUMN [LOG] VARCHAR(MAX)");
            return table;
        }

        private bool TableExists(string tableName)
        {
            DataParameters sqlParams = new DataParameters();
            // A null name becomes an empty string. OBJECT_ID returns NULL for unknown names, which
            // makes the check return false.
            sqlParams.Add(new DataParameter("TableName", DataType.String, tableName ?? string.Empty));
            DataTable check = new DataTable();
            DataDBFactory.DBCreate().ExecuteRead(check, "SELECT OBJECT_ID(@TableName) AS IdObject", sqlParams);
            return check.Rows.Count > 0 && check.Rows[0][0] != DBNull.Value;
        }

        /// <summary>
        /// Each call appends one row, and CheckStatus treats the newest row as the current outcome.
        /// </summary>
        protected void LogTableWrite(string tableName, string log, bool success)
        {
            DataParameters sqlParams = new DataParameters();
            sqlParams.Add(new DataParameter("Log", DataType.String, log));
            sqlParams.Add(new DataParameter("Success", DataType.Boolean, success));
            DataDBFactory.DBCreate().ExecuteCommand(string.Format("INSERT INTO {0}(Log, Success) VALUES(@Log, @Success)", tableName), sqlParams);
        }
    }
}
