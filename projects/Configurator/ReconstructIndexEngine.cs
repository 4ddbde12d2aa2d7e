/*
 * Runs maintenance on a company database in the background and reports its end through a temporary
 * log table. Execute creates the table, queues the work on the thread pool and returns the table
 * name at once. The worker raises the compatibility level if needed, rebuilds every index,
 * truncates scratch tables, shrinks the database, updates statistics and, outside SqlAzure,
 * shrinks the log file. The company's updating flag is set for the whole run and cleared in
 * finally. The client polls CheckStatus, which reads the newest row of that table: no row yet
 * means the work is still running, and a single row is written when it succeeds or fails.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Engines;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Core;
using System.Data;

namespace Configurator
{
    public class ReconstructIndexEngine : ModalEngineBase
    {
        private ReconstructIndexEngine(string itemName) : base(itemName) { }
        private ReconstructIndexEntity Entity
        {
            get { return (ReconstructIndexEntity)mEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // base.Read fills mEntity, which Entity casts; the value base.Read returns is not
            // used.
            base.Read(param);
            //leggo l'entity come al solito
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            switch (actionName)
            {
                case "Execute":
                    #region Creazione tabella temporanea
                    // SELECT ... INTO with WHERE 1=0 creates a table with Log and Success columns
                    // but no rows; the table name is TempTableEngine's placeholder.
                    string sqlTableTemplate = string.Format("SELECT CONVERT(varchar(max), '') as Log, convert(bit, 0) as Success INTO {0} WHERE 1=0", TempTableEngine.TablePlaceHolder);

                    TempTable table = TempTableEngine.Create<CloudImportDBLogItemEntity>(mItemName, sqlTableTemplate, "ReconstructIndexTable", null, true);
                    // The Log column is set to VARCHAR(MAX) on tempdb, so a whole failure log can
                    // be stored in it.
                    TempDBExt.ExecuteCommandOnTempdb(DataDBFactory.DBCreate(), "ALTER TABLE " + table.TableName + " ALTER COLUMN [LOG] VARCHAR(MAX)");

                    StringLog log = new StringLog(true);
                    #endregion

                    // The worker runs after Action has returned, and progress reaches the client
                    // only through the rows written by LogTableWrite.
                    ThreadPoolHelper.QueueUserWorkItem((a) =>
                    {
                        try
                        {
                            log.Info("Inizio ottimizzazione della Azienda: " + Entity.DBSource);
                            DatabaseInfo dbSource = AppConfig.GetDBSource(Entity.DBSource, UserContextCore.Current.IdTenant);
                            log.Info("Imposto il flag di IsUpdating");
                            AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.DBSource, true);

                            bool isMultitenant = false;
                            // Any tenant other than 1 counts as multitenant. The flag selects
                            // which ParametriEstro options are read for the command timeout.
                            if (UserContextCore.Current.IdTenant != 1)
                            {
                                isMultitenant = true;
                            }

                            DataParameters parameters = new DataParameters();
                            parameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultitenant));
                            var tenantOptions = AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", parameters);
                            dbSource.CommandTimeOut = tenantOptions.ConfiguratorOperationTimeout;
                            log.Info("Impostazioni del tempo di timeout a: " + dbSource.CommandTimeOut);

                            DataDB db = DataDBFactory.DBCreate(dbSource);

                            log.Info("Ottimizzazione del database.");
                            DBSourceDataLayer dbSourceDataLayer = base.CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");
                            DBSourceInfoResult dbSourceInfo = dbSourceDataLayer.GetDBSourceInformation(dbSource.DBSource);
                            // The level is only ever raised. A server version of 150 with a
                            // database at 130 sets 150, while equal values leave the level
                            // unchanged.
                            if (dbSourceInfo.ServerProductVersion > dbSourceInfo.DatabaseCompatibilityLevel)
                            {
                                log.Info("Il database " + dbSource.DatabaseName + " risulta con un livello di compatibilità inferiore a quello del server, verrà quindi aggiornato.");
                                log.Info("La versione della compatibilità che verrà impostata è la numero: " + dbSourceInfo.ServerProductVersion + " la compatibilità di provenienza è: " + dbSourceInfo.DatabaseCompatibilityLevel);
                                dbSourceDataLayer.SetCompatibilityLevel(db, dbSource.DatabaseName, dbSourceInfo.ServerProductVersion);
                                log.Info("Compatibilità correttamente impostata");
                            }

                            log.Info("Inizio operazione di RICOSTRUZIONE DEGLI INDICI del database.");
                            DataTable tables = new DataTable();
                            // Every base table of the database is listed, and all of its indexes
                            // are rebuilt one table at a time. Names are bracket-quoted with ]
                            // doubled, so a]b becomes [a]]b].
                            db.ExecuteRead(tables, "SELECT table_name FROM information_schema.tables WHERE table_type = 'base table'");
                            foreach (DataRow tableRow in tables.Rows)
                            {
                                string tablename = Convert.ToString(tableRow["table_name"]);
                                log.Info(string.Format("\tricostruzione indici tabella {0}", tablename));
                                db.ExecuteCommand(string.Format("ALTER INDEX ALL ON [{0}] REBUILD", tablename.Replace("]", "]]")));
                            }

                            // Scratch tables are emptied before the shrink. Failures there are
                            // logged without stopping the rest of the maintenance.
                            SafeTruncateTable(db, log);

                            log.Info("Inizio operazione di SHRINK del database.");
                            // Single quotes in the database name are doubled before it is placed
                            // in the DBCC command.
                            string shrinkDatabase = "DBCC SHRINKDATABASE ('" + dbSource.DatabaseName.Replace("'", "''") + "', TRUNCATEONLY); ";
                            db.ExecuteCommand(shrinkDatabase);

                            log.Info("Inizio operazione di Aggiornamento delle STATISTICHE del database.");
                            string updateStatistics = "EXEC sp_updatestats;";
                            db.ExecuteCommand(updateStatistics);

                            // The log-file shrink is skipped on SqlAzure servers, where only a
                            // message is logged.
                            if (!DBHelper.IsSqlAzureDB(dbSource.Server))
                            {
                                log.Info("Inizio operazione di compressione del LOG del database.");
                                log.Info("Recupero nome del file di log");
                                StringBuilder sqlFile = new StringBuilder();
                                sqlFile.AppendLine("SELECT name ");
                                sqlFile.AppendLine("FROM sys.master_files ");
                                // sys.master_files is filtered by database id and log type, and
                                // only the first log file found is shrunk.
                                sqlFile.AppendFormat("WHERE database_id = DB_ID('{0}') ", dbSource.DatabaseName.Replace("'", "''"));
                                sqlFile.AppendLine("and type_desc = 'log' ");
                                DataTable dtFile = new DataTable();
                                db.ExecuteRead(dtFile, sqlFile.ToString());
                                if (dtFile.Rows.Count > 0)
                                {
                                    string nameFile = dtFile.Rows[0].GetField<string>("name");
                                    log.Info("Nome del file di log: " + nameFile);
                                    StringBuilder sqlShrink = new StringBuilder();
                                    // With TRUNCATEONLY the target size 0 is ignored, so only
                                    // unused space at the end of the log file is released.
                                    sqlShrink.AppendFormat("DBCC SHRINKFILE('{0}', 0, TRUNCATEONLY) ", nameFile.Replace("'", "''"));
                                    db.ExecuteCommand(sqlShrink.ToString());
                                }
                            }
                            else
                            {
                                log.Info("SHRINK del file di log non possibile in quanto il database si trova su un nodo SqlAzure.");
                            }

                            // Success writes an empty Log with Success true, so CheckStatus then
                            // returns an empty LogContent.
                            LogTableWrite(table.TableName, "", true);
                        }
                        catch (Exception ex)
                        {
                            log.Info("Ottimizzazione del database: " + Entity.DBSource + " fallita");
                            log.Error(ExceptionHelper.ToString(ex));
                            // On failure, the whole collected log is stored with Success false,
                            // which CheckStatus reports as ErrorOccurred.
                            LogTableWrite(table.TableName, log.GetAll(), false);
                        }
                        finally
                        {
                            // Cleared in finally, so a failed run does not leave the company
                            // marked as updating.
                            AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.DBSource, false);
                        }
                    });

                    //Restituisce la tabella da monitorare nella parte client
                    result.Data.Add("ReconstructIndexTable", table.TableName);
                    break;
                case "CheckStatus":
                    // The table name supplied in the entity goes into the query text, so it must
                    // first resolve to an existing object; otherwise an ArgumentException is
                    // thrown.
                    if (!TableExists(Entity.ReconstructIndexTable))
                    {
                        throw new ArgumentException("Tabella di log non valida");
                    }
                    StringBuilder sql = new StringBuilder();
                    sql.Append("SELECT TOP 1 * ");
                    sql.AppendFormat("FROM {0} ", Entity.ReconstructIndexTable);
                    // Only the newest row, by IdColumn, is read.
                    sql.Append("ORDER BY IdColumn DESC ");

                    CloudImportDBLogItemEntity logItem = DataDBFactory.DBCreate().ExecuteRead<CloudImportDBLogItemEntity>(sql.ToString());
                    if (logItem != null)
                    {
                        // OperationEnded is Success and ErrorOccurred is its inverse; with no row
                        // both are false, meaning the worker is still running. Line breaks in
                        // LogContent are encoded as [@rn].
                        result.Data.Add("OperationEnded", logItem.Success);
                        result.Data.Add("ErrorOccurred", !logItem.Success);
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

        /// <summary>
        /// OBJECT_ID returns NULL for an unknown name, and a null name is sent as an empty string,
        /// so both cases return false.
        /// </summary>
        private bool TableExists(string tableName)
        {
            DataParameters sqlParams = new DataParameters();
            sqlParams.Add(new DataParameter("TableName", DataType.String, tableName ?? string.Empty));
            DataTable check = new DataTable();
            DataDBFactory.DBCreate().ExecuteRead(check, "SELECT OBJECT_ID(@TableName) AS IdObject", sqlParams);
            return check.Rows.Count > 0 && check.Rows[0][0] != DBNull.Value;
        }

        /// <summary>
        /// Writes one status row on a new default connection. The text and the flag are passed as
        /// parameters, while the table name is formatted into the command.
        /// </summary>
        private void LogTableWrite(string tableName, string log, bool success)
        {
            DataParameters sqlParams = new DataParameters();
            sqlParams.Add(new DataParameter("Log", DataType.String, log));
            sqlParams.Add(new DataParameter("Success", DataType.Boolean, success));
            DataDBFactory.DBCreate().ExecuteCommand(string.Format("INSERT INTO {0}(Log, Success) VALUES(@Log, @Success)", tableName), sqlParams);
        }

        /// <summary>
        /// Empties tables named _MAGIndiciMagazzino or starting with _TMP or _RPT. In LIKE, [_]
        /// matches a literal underscore rather than any single character.
        /// </summary>
        private void SafeTruncateTable(DataDB db, StringLog log)
        {
            string tablename = string.Empty;
            try
            {
                DataTable tables = new DataTable();
                db.ExecuteRead(tables, "SELECT table_name FROM information_schema.tables WHERE table_name Like '[_]MAGIndiciMagazzino' OR table_name LIKE '[_]TMP%' OR table_name LIKE '[_]RPT%'");
                foreach (DataRow tableRow in tables.Rows)
                {
                    tablename = Convert.ToString(tableRow["table_name"]);
                    log.Info(string.Format("\tTRUNCATE della tabella {0}", tablename));
                    db.ExecuteCommand(string.Format("TRUNCATE TABLE [{0}] ", tablename.Replace("]", "]]")));
                }
            }
            catch (Exception ex)
            {
                // The first failure ends the loop, so later tables are left as they are. The
                // failing table's name is logged and the exception is not rethrown.
                log.Info("TRUNCATE della tabella: " + tablename + " fallita");
                log.Error(ExceptionHelper.ToString(ex));
            }
        }
    }
}
