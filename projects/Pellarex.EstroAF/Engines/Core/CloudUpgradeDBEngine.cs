/*
 * Upgrades one tenant's database so that its structure matches the template database
 * "_VisionDBMaster" on the same server. If that succeeds, it applies the pending fix script, or on
 * a beta build it writes the application release into sysrelease. Create builds the engine: it
 * resolves the target DatabaseInfo, opens a DataDB on it and reads the target's current release,
 * which later decides which before and after scripts run. Execute first prepares the run, then
 * sets the tenant's updating flag, runs the structural update and clears the flag in a finally
 * block. Both of its return points save the accumulated text log as an AutoDBUpdateLog row in the
 * AppConfig database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Engines;
using System.Xml.Serialization;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Engines.Core
{
    public class CloudUpgradeDBEngine : TempTableSupportBase
    {
        /// <summary>
        /// Tenant id. Execute treats 1 as the single-tenant case when it builds the IsMultiTenant
        /// parameter.
        /// </summary>
        private int mIdTenant;
        private string mDbSource;
        /// <summary>
        /// Target connection data, shared by every step. Execute overwrites its CommandTimeOut
        /// before the update starts.
        /// </summary>
        private DatabaseInfo mTargetDatabaseInfo;
        private DataDB mTargetDataDB;
        /// <summary>
        /// Release the target had when Create ran. Nothing else assigns it, so updates made later
        /// in the run do not change which scripts are chosen.
        /// </summary>
        private string mActualTargetDBRelease;

        /// <summary>
        /// Callers must build the engine through Create. The item name passed to the base class is
        /// tenant and source joined by an underscore: tenant 5 with source "Main" gives "5_Main".
        /// </summary>
        private CloudUpgradeDBEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Errors are added to the returned ResultEntity only when the template is missing or an
        /// exception is thrown. When CompareAndUpdateStructure returns false, the outcome is
        /// recorded only in the saved log row.
        /// </summary>
        public ResultEntity Execute()
        {
            ResultEntity result = new ResultEntity();

            DataDB templateDataDB = null;
            // The template is opened with the target's server and credentials, so it has to live
            // on the target's server.
            string templateDBName = "_VisionDBMaster";
            // First means the preparation succeeded, then means the update succeeded. Its final
            // value is stored as ExecutionResult.
            bool toUpdate = false;

            // Logger
            StringLog log = new StringLog(true);
            // Taken before any work starts. It is used both for the log header and for the
            // StartTime column.
            DateTime startTime = DateTime.UtcNow.ToIt();

            try
            {
                log.StartEvent();

                // Con "esterno" mi riferisco al DB sorgente (il master per il db cloud)
                templateDataDB = DataDBFactory.DBCreate(DataDBType.SqlServer, mTargetDatabaseInfo.Server, templateDBName, mTargetDatabaseInfo.User, mTargetDatabaseInfo.Password, 300);

                // The existence check goes through master. When the template is missing, toUpdate
                // is still false, the updating flag is never touched, and a failed log row is
                // saved before returning.
                if (!ExistsDb(mTargetDatabaseInfo.Server, mTargetDatabaseInfo.User, mTargetDatabaseInfo.Password, templateDBName))
                {
                    result.MessageList.Add(new MessageItem("Database template mancante", -1, MessageType.Error));
                    log.Error("Database template mancante");
                    log.Info("Fine esecuzione " + DateTime.UtcNow.ToIt().ToString("dd/MM/yyyy HH:mm:ss"));
                    log.EndEvent(false);
                    SaveLog(toUpdate, log.GetAll(), startTime);
                    return result;
                }

                // The template's release is logged as the product version.
                string dbVersion = VersionHelper.ReadDBReleaseDatabase(templateDataDB);

                // NOTE START: Questa parte è replicata per compatibilità nella funzione MakeDbCopy. Se si dovesse modificare, replicare la modifica anche li.
                log.Info("===========================================================");
                log.Info("Inizio operazione: " + startTime.ToString("dd/MM/yyyy HH:mm:ss"));
                log.Info("Versione prodotto: {0}", dbVersion);
                log.Info("Target: Tenant {0}, DBSource: {1}, sysrelease={2}", mIdTenant, mDbSource, mActualTargetDBRelease);
                log.Info("Target db: server={0}, database={1}, user={2}", mTargetDatabaseInfo.Server, mTargetDatabaseInfo.DatabaseName, mTargetDatabaseInfo.User);
                log.Info("===========================================================");

                // IsMultiTenant is true for every tenant except 1. For example, tenant 3 gives
                // true and tenant 1 gives false.
                DataParameters parameters = new DataParameters()
                {
                    new DataParameter("IsMultiTenant", DataType.Boolean, (mIdTenant == 1) ? false : true)
                };
                var entity = AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", parameters);
                // Later steps read CommandTimeOut from this same object. That covers
                // CompareAndUpdateStructure, the before and after script runners and
                // UpdateSysReleaseForBeta.
                mTargetDatabaseInfo.CommandTimeOut = entity.ConfiguratorOperationTimeout;
                log.Info("Target DBSource Commandtimeout={0}", mTargetDatabaseInfo.CommandTimeOut);
                // NOTE END

                toUpdate = true;
            }
            catch (Exception ex)
            {
                if (log != null)
                {
                    log.Error("", "preparazione", ex);
                }

                // Any failure here happens before the updating flag is set and before any script
                // runs against the target.
                result.MessageList.Add(new MessageItem("Si è verificato un errore nella fase iniziale dell'operazione di aggiornamento, nessuno dato è stato modificato.", -1, MessageType.Error));
                AppConfig.SaveServerError("CloudUpdateDBEngine", "Execute", ex);
                log.EndEvent(false);
                // This skips the update block. The final SaveLog below still runs and records a
                // failed outcome.
                toUpdate = false;
            }

            if (toUpdate)
            {
                try
                {
                    log.Info("Updating flag a true");
                    // The flag is raised before any structural change. The finally block lowers it
                    // whether the update returns or throws.
                    AppConfig.SetUpdatingFlag(mIdTenant, mTargetDatabaseInfo.DBSource, true);

                    // aggiorno il DB
                    toUpdate = CompareAndUpdateStructure(log, mTargetDatabaseInfo, templateDBName);

                    // se l'aggiornamento è avvenuto con successo e non è in corso uno sviluppo applico l'ultima fix (se presente)
                    if (toUpdate)
                    {
                        // ApplyLastFix rethrows a failure of the zipped script. The catch below
                        // then turns it into a failed run.
                        ApplyLastFix(log, mTargetDatabaseInfo);
                    }

                    log.Info("===========================================================");
                    log.Info("Aggiornamento terminato " + (toUpdate ? "con successo" : "con errori"));
                }
                catch (Exception ex)
                {
                    log.Error("", "", ex);

                    result.MessageList.Add(new MessageItem("Si è verificato un errore inatteso nell'aggiornamento dei dati della azienda", -1, MessageType.Error));
                    AppConfig.SaveServerError("CloudUpdateDBEngine", "Execute", ex);
                    toUpdate = false;
                }
                finally
                {
                    log.Info("Updating flag a false");
                    AppConfig.SetUpdatingFlag(mIdTenant, mTargetDatabaseInfo.DBSource, false);

                    // The event is closed with the final outcome, after the flag has been reset.
                    log.EndEvent(toUpdate);
                }
            }

            // Reached after a preparation failure as well as after the update, so a log row is
            // always attempted on this path.
            log.Info("Fine esecuzione " + DateTime.UtcNow.ToIt().ToString("dd/MM/yyyy HH:mm:ss"));
            log.Info("===========================================================");
            SaveLog(toUpdate, log.GetAll(), startTime);
            return result;
        }

        /// <summary>
        /// Reads the target's release immediately, so the target database has to be reachable when
        /// the engine is created.
        /// </summary>
        public static CloudUpgradeDBEngine Create(int idTenant, string dbSource)
        {
            CloudUpgradeDBEngine engine = new CloudUpgradeDBEngine(idTenant + "_" + dbSource)
            {
                // DatabaseInfo del db target
                mTargetDatabaseInfo = AppConfig.GetDBSource(dbSource, idTenant)
            };

            // creo il dataDB target 
            engine.mTargetDataDB = DataDBFactory.DBCreate(engine.mTargetDatabaseInfo);

            // salvo gli altri dati
            engine.mIdTenant = idTenant;
            engine.mDbSource = dbSource;

            engine.mActualTargetDBRelease = VersionHelper.ReadDBReleaseDatabase(engine.mTargetDataDB);

            return engine;
        }
        /// <summary>
        /// Uses its own AppConfig connection. A failure here is only passed to SaveServerError, so
        /// Execute still returns its result. IDLog comes from GetNextCounter, and the entity is
        /// marked Added so that ExecuteUpdate treats it as a new row.
        /// </summary>
        private void SaveLog(bool successed, string logContent, DateTime startTime)
        {
            // questa funzione non prevede la condivisione della transazione, opero con il db AppConfig (che sarebbe da rendere configurabile)
            try
            {
                DataDB dataDB = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

                AutoDBUpdateLogEntity entity = new AutoDBUpdateLogEntity
                {
                    IDLog = GetNextCounter("AutoDBUpdateLog"),
                    IDTenant = mIdTenant,
                    DBSource = mDbSource,
                    StartTime = startTime,
                    EndTime = DateTime.UtcNow.ToIt(),
                    ExecutionResult = successed,
                    Sent = false,
                    LogContent = logContent,
                    State = EntityState.Added
                };
                dataDB.ExecuteUpdate(entity, "SELECT * FROM [AutoDBUpdateLog]");
            }
            catch (Exception ex)
            {
                AppConfig.SaveServerError("CloudUpdateDBEngine", "Execute", ex);
            }
        }

        /// <summary>
        /// Esegue l'update e il confronto delle strutture
        /// </summary>
        /// <param name="log"></param>
        /// <returns></returns>
        private bool CompareAndUpdateStructure(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, string templateDatabaseName)
        {
            bool result = true;

            log.Info("===========================================================");
            log.Section("Struttura");
            try
            {
                // The callback runs the before scripts at step a_Start and the after scripts at
                // step l_CopyPredefinedData. It does nothing at any other step, and it writes to
                // the outer log rather than to the logger argument.
                UpdateOptions updateOptions = new UpdateOptions
                {
                    CommandTimeout = targetDatabaseInfo.CommandTimeOut,
                    Log = log,
                    SetSingleUser = true,
                    ExtractScriptFromSource = true,
                    CustomizeStepCallback = (step, currentDB, logger) =>
                    {
                        switch (step)
                        {
                            case UpdateSteps.a_Start:
                                ExecuteUpdateBeforeSql(log, targetDatabaseInfo, templateDatabaseName);
                                break;

                            case UpdateSteps.l_CopyPredefinedData:
                                ExecuteUpdateAfterSQL(log, targetDatabaseInfo, templateDatabaseName);
                                break;
                        }
                    }
                };

                DatabaseUpdaterFacade.Update(targetDatabaseInfo.Server, targetDatabaseInfo.User, targetDatabaseInfo.Password, 
                    targetDatabaseInfo.DatabaseName, templateDatabaseName,
                    null, updateOptions);
            }
            catch
            {
                result=false;
            }

            return result;
        }

        /// <summary>
        /// Applica le sql di aggiornamento before sys
        /// </summary>
        /// <param name="log"></param>
        /// <returns></returns>
        private bool ExecuteUpdateBeforeSql(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, string templateDatabaseName)
        {
            bool result = true;

            DataTable dt = ReadBeforeAfterUpdateSql(targetDatabaseInfo, templateDatabaseName, true);
            // A separate connection to the target, with the adjusted command timeout.
            DataDB dataDB = DataDBFactory.DBCreate(DataDBType.SqlServer, targetDatabaseInfo.Server, targetDatabaseInfo.DatabaseName, targetDatabaseInfo.User, targetDatabaseInfo.Password, targetDatabaseInfo.CommandTimeOut);

            log.Info("===========================================================");
            log.Section("UpdateBeforeSQL");

            if (dt.Rows.Count > 0)
            {
                // A null sql value would make SplitByGO throw.
                foreach (var command in dt.Rows.Cast<DataRow>().Select(b => new { Id = b.GetField<int>("ID"), Sql = b.GetField<string>("sql") }))
                {
                    log.Info("BeforeSQL ID: {0}", command.Id);
                    foreach (var item in SplitByGO(command.Sql))
                    {
                        log.Sql(item);
                        dataDB.ExecuteCommand(item);
                    }
                }
            }
            else
            {
                log.Info("Nessuno script di update da eseguire prima di aggiornare");
            }

            return result;
        }

        /// <summary>
        /// Applica le sql di aggiornamento  AfterSYS
        /// </summary>
        /// <param name="log">Logger di esecuzione</param>
        /// <returns></returns>
        private bool ExecuteUpdateAfterSQL(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, string templateDatabaseName)
        {
            bool result = true;

            log.Info("===========================================================");
            log.Section("UpdateAfterSQL");

            DataDB dataDB = DataDBFactory.DBCreate(DataDBType.SqlServer, targetDatabaseInfo.Server, targetDatabaseInfo.DatabaseName, targetDatabaseInfo.User, targetDatabaseInfo.Password, targetDatabaseInfo.CommandTimeOut);
            DataTable dt = ReadBeforeAfterUpdateSql(targetDatabaseInfo, templateDatabaseName, false);

            //uso la stessa logica di GetUnsendScripts perchè alcuni AS400 ignorano la condizione where nel ExecuteRead. Lavorare sulla tabella è affidabile.
            if (dt.Rows.Count > 0)
            {
                // Each row's script is split at GO lines, and every batch is logged before it is
                // executed.
                foreach (var command in dt.Rows.Cast<DataRow>().Select(b => new { Id = b.GetField<int>("ID"), Sql = b.GetField<string>("sql") }))
                {
                    log.Info("AfterSQL ID: {0}", command.Id);
                    foreach (var item in SplitByGO(command.Sql))
                    {
                        log.Sql(item);
                        dataDB.ExecuteCommand(item);
                    }
                }
            }
            else
            {
                log.Info("Nessuno script di update da eseguire dopo l'aggiornamento");
            }

            return result;
        }

        /// <summary>
        /// Legge le sql di aggiornamento prima/dopo update strutture
        /// </summary>
        /// <param name="before">Restituisce gli script da eseguire prima o dopo l'aggiornamento</param>
        /// <returns></returns>
        private DataTable ReadBeforeAfterUpdateSql(DatabaseInfo targetDatabaseInfo, string templateDatabaseName, bool before)
        {
            DataDB sourceDataDB = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
           

            DataParameters parameters = new DataParameters();
            //prendo  release delle sql ignorando la revisione finale e il valore release nel caso di interruzione dell'upgrade
            var actualRelease = VersionHelper.GetMajorAndMinor(mActualTargetDBRelease);
      
            parameters.Add(new DataParameter("ActualRelease", DataType.String, actualRelease));
            parameters.Add(new DataParameter("IsConfig", DataType.Boolean, false));
            
            
            DataTable newTable = new DataTable();
            if (before)
            {
                // SUBSTRING starting at 0 returns DATALENGTH minus 4 characters. For a varchar
                // value "1.2.345", DATALENGTH is 7 and the result is "1.2".
                sourceDataDB.ExecuteRead(newTable,
                                "SELECT [ID], [sql] FROM [UpdateBeforeSQL] where SUBSTRING([SysRelease], 0, DATALENGTH([SysRelease]) - 3) >= @ActualRelease and [IsConfig] = @IsConfig", parameters);
            }
            else
            {
                sourceDataDB.ExecuteRead(newTable,
                                "SELECT [ID], [sql] FROM [UpdateAfterSQL] where SUBSTRING([SysRelease], 0, DATALENGTH([SysRelease]) - 3) >= @ActualRelease and [IsConfig] = @IsConfig", parameters);
            }

            return newTable;
        }

        /// <summary>
        /// Funzione che splitta lo script tramite GO.
        /// </summary>
        /// <param name="sql">Script</param>
        /// <returns></returns>
        private List<string> SplitByGO(string sql)
        {
            // Splits at the word "GO" at the start of any line, in any case, whatever follows it on that
            // line. The GO text is removed, and pieces that are empty or only whitespace are
            // dropped. sql must not be null, or Regex.Split throws.
            return Regex.Split(sql, "^GO\\b", RegexOptions.IgnoreCase | RegexOptions.Multiline).Where(a => !string.IsNullOrEmpty(a.Trim())).ToList();
        }

        /// <summary>
        /// On a non-beta build, the target's release is read again after the structural update and
        /// compared with the application release. The zipped fix is applied only when CheckVersions
        /// returns Fix, and it sets the release to appVersion.
        /// </summary>
        private void ApplyLastFix(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo)
        {
            // la release delle beta può essere uguale tra versioni diverse. Per evitare di andatre a skippare la fix cambiano la sysRel. Per questo in questo caso
            // cambio la sysreleseDB con la versione attuale
            if (!VersionHelper.IsBeta())
            {
                log.Section("ApplyLastFix");

                // This connection is opened without the adjusted command timeout.
                var dbVersion = VersionHelper.ReadDBReleaseDatabase(DataDBFactory.DBCreate(DataDBType.SqlServer, targetDatabaseInfo.Server, targetDatabaseInfo.DatabaseName, targetDatabaseInfo.User, targetDatabaseInfo.Password));
                var appVersion = VersionHelper.ReadApplicationRelease();

                if (VersionHelper.CheckVersions(appVersion, dbVersion, false) == VersionEnum.Fix)
                {
                    try
                    {
                        // May be null when FixDb.zip is absent. The null is passed on to
                        // ApplyZippedScript unchanged.
                        var file = GetUpdateDBZippedScript();

                        DatabaseUpdaterFacade.ApplyZippedScript(targetDatabaseInfo.Server, targetDatabaseInfo.User, targetDatabaseInfo.Password, targetDatabaseInfo.DatabaseName, file,
                            new ApplyZippedScriptOptions { Log = log, UpdateRelease = true, UpdateToRelease = appVersion });
                    }
                    catch (Exception)
                    {
                        // bloccante
                        throw;
                    }
                }
                else
                {
                    log.Info("Nessuna fix da applicare (db: {0}, app: {1})", dbVersion, appVersion);
                }
            }
            else
            {
                UpdateSysReleaseForBeta(targetDatabaseInfo);
            }
        }

        private string GetUpdateDBZippedScript()
        {
            // Path.Combine throws ArgumentNullException if the ServerFilesPath setting is missing.
            var file = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], @"Fix\Sql\FixDb.zip");
            if (File.Exists(file))
            {
                return file;
            }

            return null;
        }

        private void UpdateSysReleaseForBeta(DatabaseInfo targetDatabaseInfo)
        {
            // There is no WHERE clause, so every row of sysrelease gets the application release.
            var sql = "update sysrelease set ReleaseDataBase = @ReleaseDataBase";
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("ReleaseDataBase", DataType.String, VersionHelper.ReadApplicationRelease()));
            var dataDB = DataDBFactory.DBCreate(DataDBType.SqlServer, targetDatabaseInfo.Server, targetDatabaseInfo.DatabaseName, targetDatabaseInfo.User, targetDatabaseInfo.Password, targetDatabaseInfo.CommandTimeOut);
            dataDB.ExecuteCommand(sql, parameters);
        }

        /// <summary>
        /// Returns true only when the scalar from sys.databases equals 1.
        /// </summary>
        private bool ExistsDb(string server, string user, string password, string database)
        {
            // faccio la ddb su master. sviluppo temporaneo per prova cloud
            var dataDB = DataDBFactory.DBCreate(DataDBType.SqlServer, server, "master", user, password);
            var parameters = new DataParameters();

            parameters.Add(new DataParameter("DatabaseName", DataType.String, database));

            var exists = dataDB.ExecuteScalar<int>(@"
                    IF EXISTS(SELECT * FROM sys.databases WHERE name = @DatabaseName)
	                    SELECT 1
                    ELSE
	                    SELECT 0", parameters);

            return exists == 1;
        }
        
    }

}
