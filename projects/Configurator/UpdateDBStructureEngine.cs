/*
 * Runs database structure updates as background work and serves their progress by ticket. The
 * UpdateDBStructure action resolves the target database for the current tenant and starts a log
 * event whose ticket is returned at once. A thread-pool item then tries the migration path first,
 * which runs only on beta builds when the DBStructureUpdateStrategy setting is Migration.
 * Otherwise it takes the comparison path: pre-update backup, updating flag on, template restored
 * from a zip, structure compared, backup restored on failure, ApplyLastFix, template dropped, flag
 * off. ReadFeedback and GetFeedbackLog read that log by ticket, and Read fills the entity with the
 * versions the update logs.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.License;
using Pellarex.Configurator.Log;
using Pellarex.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Globalization;

namespace Configurator //ATTENZIONE: NON CAMBIARE IL NAMESPACE
{
    /// <summary>
    /// Engine whose actions act on the UpdateDBStructureEntity held by the base class. Every update
    /// step reads Entity for the target name, versions and config flags, so those values must be
    /// set, as Read does, before an action runs.
    /// </summary>
    public class UpdateDBStructureEngine: ActionViewEngineBase
    {
        private UpdateDBStructureEngine(string itemName): base(itemName)
        {
        }

        /// <summary>
        /// Uses an "as" cast, so this is null when the base entity is of another type; CheckEntity
        /// reports that case as an error.
        /// </summary>
        private UpdateDBStructureEntity Entity => mEntity as UpdateDBStructureEntity;

        /// <summary>
        /// Dispatches on the action name and returns a ResultEntity whose Data key depends on the
        /// action: "Ticket", "LogItems" or "FeedbackLog". Only UpdateDBStructure changes the
        /// database, and it does so on another thread, so it returns before the work ends.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity res = new ResultEntity();

            DataDBFactory.DBCreate();

            UpdateStructureLog log = null;
            switch (actionName)
            {
                case "UpdateDBStructure":
                    {
                        // Connection details come from the DB source name in the entity and the
                        // tenant of the current user context.
                        DatabaseInfo targetDatabaseInfo =
                            AppConfig.GetDBSource(Entity.TargetDB, UserContextCore.Current.IdTenant);
                        // This log is keyed by the resolved DBSource, while the two feedback
                        // actions build theirs from Entity.TargetDB.
                        log = new UpdateStructureLog(targetDatabaseInfo.DBSource);
                        // The value returned by StartEvent is the ticket that callers later pass
                        // to ReadFeedback and GetFeedbackLog. Because of the "as" cast it is null
                        // when StartEvent does not return a string.
                        var entity = log.StartEvent(null) as string;

                        // The closure captures log and targetDatabaseInfo, and the methods it
                        // calls read Entity, so this engine instance must stay usable after Action
                        // has returned.
                        ThreadPoolHelper.QueueUserWorkItem(a =>
                        {
                            // False means the migration path was not taken: the build is not beta,
                            // the strategy is not Migration, or an exception was thrown before
                            // migrations started. Once migrations start this returns true even if
                            // they fail, so a failed migration run is never followed by a
                            // comparison update.
                            if (!SafeTryApplyDBMigrations(log, targetDatabaseInfo))
                            {
                                SafeUpdateDBStructure(log, targetDatabaseInfo);
                            }

                        }, null);

                        // Only the ticket is returned here; the outcome is found later through the
                        // feedback actions.
                        res.Data.Add("Ticket", entity);
                    }

                    break;
                case "ReadFeedback":
                    {
                        log = new UpdateStructureLog(Entity.TargetDB);
                        // Returns the log entries recorded under the given ticket.
                        var entities = log.ReadFeedback(Entity.Ticket);
                        res.Data.Add("LogItems", entities);
                    }

                    break;
                case "GetFeedbackLog":
                    {
                        log = new UpdateStructureLog(Entity.TargetDB);
                        var logContent = log.ReadLogFile(Entity.Ticket);
                        // The log text goes back as UTF-8 bytes, not as a string.
                        var logBytes = Encoding.UTF8.GetBytes(logContent);
                        res.Data.Add("FeedbackLog", logBytes);
                    }
                    break;
                default:
                    // Any action name other than the three above throws.
                    throw new NotImplementedException();
            }

            return res;
        }

        #region Update DB Structure

        /// <summary>
        /// Comparison update path. A step runs only if the one before it succeeded, except template
        /// removal and flag clearing, which run whenever the backup succeeded. Both the normal end
        /// and the catch call OperationCompleted and EndEvent, so a client polling the ticket
        /// always gets an outcome.
        /// </summary>
        void SafeUpdateDBStructure(UpdateStructureLog log, DatabaseInfo targetDatabaseInfo)
        {
            try
            {
                log.Info("DBSource: {0} - DB: {1} - Versione DB: {2} - Versione prodotto: {3}",
                        Entity.TargetDB,
                        targetDatabaseInfo.DatabaseName,
                        Entity.DBVersion,
                        Entity.ProductVersion);

                log.Info("Target: server={0}, database={1}, user={2}", targetDatabaseInfo.Server, targetDatabaseInfo.DatabaseName, targetDatabaseInfo.User);

                // Se è Multitenant e está lavorando su un'azienda diversa da quella principale bisogna
                // avvisare i metodi che gestiscono il DataAccess per ottenere una connessione corretta.
                var isMultiTenant = false;
                // Tenant 1 counts as the main company. For example, IdTenant 3 sets isMultiTenant
                // to true, and that is passed to the parameter read below.
                if (UserContextCore.Current.IdTenant != 1)
                {
                    isMultiTenant = true;
                }

                DataParameters parms = new DataParameters();
                parms.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));
                // Reads the ParametriEstro settings, which supply the timeout applied to the
                // update.
                ParametriBelveNor par = AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", parms);

                // This changes the shared DatabaseInfo object, so the backup, template creation,
                // structure update, restore and SQL scripts that read CommandTimeOut later all use
                // this value.
                targetDatabaseInfo.CommandTimeOut = par.ConfiguratorOperationTimeout;

                log.Info("Impostazione commandTimeout a configuratorOperationTimeout: {0}", par.ConfiguratorOperationTimeout);

                // Only a setting equal to "true", in any letter case, turns this on. A missing or
                // different value leaves backup and restore enabled.
                bool disableBackupWhenUpdating =
                    string.Equals(ConfigurationManager.AppSettings["UtfPrivateCloud"], "true", StringComparison.OrdinalIgnoreCase);

                // Backup pre-aggiornamento
                var preUpdateBackupName = CreatePreUpdateBackupName(targetDatabaseInfo);
                // Returns true when the backup is skipped, on Azure SQL or when disabled, and
                // false only when it throws. On false nothing else runs, and the update is logged
                // as failed.
                var status = PreUpdateBackup(log, targetDatabaseInfo, preUpdateBackupName, disableBackupWhenUpdating);

                if (status)
                {
                    // The flag stays set while the target is changed and is cleared at the end of
                    // this block. If an exception escapes, the catch clears it, passing false as
                    // the last argument.
                    AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.TargetDB, true, true);

                    // Backup database da zip in tmpdb
                    var templateDatabaseName = CreateTemplateDatabaseName(targetDatabaseInfo);
                    // The template built from the zip is the reference that
                    // CompareAndUpdateStructure brings the target in line with.
                    status = CreateTemplateDatabase(log, targetDatabaseInfo, templateDatabaseName);

                    if (status)
                    {
                        // Aggiornamento struttura
                        status = CompareAndUpdateStructure(log, targetDatabaseInfo, templateDatabaseName);
                    }

                    // Ristorazione backup pre-update in caso di errori
                    if (status == false && disableBackupWhenUpdating == false)
                    {
                        // Runs when template creation or the comparison failed.
                        // RestorePreUpdateBackup also skips Azure SQL servers, as PreUpdateBackup
                        // does, so a restore is attempted only where a backup was taken.
                        RestorePreUpdateBackup(log, targetDatabaseInfo, preUpdateBackupName);
                    }

                    // Applicazione FIX
                    if (status == true)
                        ApplyLastFix(log, targetDatabaseInfo);

                    // Rimozione backup da tmpdb
                    RemoveTemplateDB(log, targetDatabaseInfo, templateDatabaseName);
                    // Clears the flag whatever the status was. RemoveTemplateDB swallows its own
                    // errors, so this line is always reached.
                    AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.TargetDB, false, true);
                }

                log.Info("Aggiornamento database {0} terminato", Entity.TargetDB);
                // Status here is false if the backup, template creation or comparison failed.
                log.OperationCompleted(status);
                log.EndEvent(status);
            }
            catch (Exception ex)
            {
                // Any exception that reaches here, including one from a before or after SQL
                // script, ends the event as failed.
                log.Error("Errore generico");
                log.Error("Upgrade", "Generico", ex);
                AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.TargetDB, false, false);
                log.OperationCompleted(false);
                log.EndEvent(false);
            }
        }

        /// <summary>
        /// Returns true only when the migration path ran. For example, a beta build with
        /// DBStructureUpdateStrategy set to "migration" runs migrations and returns true, while a
        /// missing setting keeps Comparison and returns false.
        /// </summary>
        bool SafeTryApplyDBMigrations(UpdateStructureLog log, DatabaseInfo targetDatabaseInfo)
        {
            try
            {
                // MIGRAZIONI DISPONIBILI SOLO CON RELEASE BETA
                if (!VersionHelper.IsBeta())
                {
                    // Non-beta builds always use the comparison path.
                    return false;
                }

                // DEFAULT ACCUMULATIVO
                var strategy = DBStructureUpdateStrategy.Comparison;

                var strategyStr = ConfigurationManager.AppSettings["DBStructureUpdateStrategy"];
                // Parsing ignores case. A null or unparsable setting leaves the default Comparison
                // strategy.
                if (Enum.TryParse<DBStructureUpdateStrategy>(strategyStr, true, out var overriddenStrategy))
                {
                    strategy = overriddenStrategy;
                }

                // SALTO L'ESECUZIONE SE NON SONO NEL CORRETTO STRATEGIA
                if (strategy != DBStructureUpdateStrategy.Migration)
                {
                    return false;
                }

                // ESECUZIONE MIGRAZIONI
                SafeApplyDBMigrations(log, targetDatabaseInfo);
                // Returns true even when migrations failed, because SafeApplyDBMigrations logs
                // that failure and closes the event itself.
                return true;
            }
            catch
            {
                // An exception before migrations start sends control to the comparison path.
                return false;
            }
        }

        /// <summary>
        /// Migration path. It takes no backup and sets no updating flag; it applies the pending
        /// migrations, runs ApplyLastFix only if every migration succeeded, and then closes the log
        /// event.
        /// </summary>
        void SafeApplyDBMigrations(UpdateStructureLog log, DatabaseInfo targetDatabaseInfo)
        {
            try
            {
                log.Info("DBSource: {0} - DB: {1} - Versione DB: {2} - Versione prodotto: {3}",
                        Entity.TargetDB,
                        targetDatabaseInfo.DatabaseName,
                        Entity.DBVersion,
                        Entity.ProductVersion);

                log.Info("Target: server={0}, database={1}, user={2}", targetDatabaseInfo.Server, targetDatabaseInfo.DatabaseName, targetDatabaseInfo.User);

                log.Info("Aggiornamento struttura database {0} tramite migrazioni", Entity.TargetDB);

                // Which migrations are pending depends on whether the target is the configuration
                // database.
                var dbMigrations = AppConfig.GetPendingDBMigrations(Entity.TargetIsConfig);
                var result = ApplyDBMigrationsCore(log, targetDatabaseInfo, dbMigrations);
                // On a beta build, ApplyLastFix only writes the application release into
                // sysrelease.
                if (result == true)
                    ApplyLastFix(log, targetDatabaseInfo);

                log.Info("Aggiornamento database {0} terminato", Entity.TargetDB);
                log.OperationCompleted(result);
                log.EndEvent(result);
            }
            catch (Exception ex)
            {
                log.Error("Errore generico");
                log.Error("Upgrade", "Generico", ex);
                log.OperationCompleted(false);
                log.EndEvent(false);
            }
        }

        string CreateTemplateDatabaseName(DatabaseInfo targetDatabaseInfo)
        {
            // For example, a target database named Db1 gets the template name "_0_template_Db1".
            // An existing database with that name is dropped by CreateTemplateDatabase.
            return $"_0_template_{targetDatabaseInfo.DatabaseName}";
        }

        string CreatePreUpdateBackupName(DatabaseInfo targetDatabaseInfo)
        {
            // Uses the current DB version and the local time down to the second as
            // day.month.year-hour.minute.second, so two backups taken in different seconds get
            // different names. The value is only a file name, with no directory.
            return $"{targetDatabaseInfo.DatabaseName}_v{Entity.DBVersion}_preupdate_{DateTime.Now.ToString("dd.MM.yyyy-HH.mm.ss")}.bak";
        }

        /// <summary>
        /// Writes the application release into ReleaseDataBase in every row of sysrelease. Quotes
        /// are doubled, so a release O'1 is written as 'O''1', and a null release becomes an empty
        /// string.
        /// </summary>
        void UpdateSysReleaseForBeta(DatabaseInfo targetDatabaseInfo)
        {
            var db = DataDBFactory.DBCreate(DataDBType.SqlServer, targetDatabaseInfo.Server, targetDatabaseInfo.DatabaseName,
                                            targetDatabaseInfo.User, targetDatabaseInfo.Password, targetDatabaseInfo.CommandTimeOut);
            db.ExecuteCommand(
                "update sysrelease set ReleaseDataBase = '" + (VersionHelper.ReadApplicationRelease() ?? "").Replace("'", "''") + "'");
        }

        /// <summary>
        /// Brings the database to the latest ApplyLastFix level. Beta builds only stamp the
        /// release, and configuration targets are skipped. Otherwise the SQL runs only when
        /// CheckVersions returns VersionEnum.Fix for the application and database releases.
        /// </summary>
        void ApplyLastFix(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo)
        {
            if (VersionHelper.IsBeta())
            {
                UpdateSysReleaseForBeta(targetDatabaseInfo);
                return;
            }

            if (Entity.TargetIsConfig)
                return;

            log.Section("ApplyLastFix");

            var appRelease = VersionHelper.ReadApplicationRelease();
            // This connection is created without the configured command timeout.
            var dbRelease =
                VersionHelper.ReadDBReleaseDatabase(DataDBFactory.DBCreate(DataDBType.SqlServer,
                                                                           targetDatabaseInfo.Server, targetDatabaseInfo.DatabaseName,
                                                                           targetDatabaseInfo.User, targetDatabaseInfo.Password));

            if (VersionHelper.CheckVersions(appRelease, dbRelease) != VersionEnum.Fix)
            {
                log.Info("Nessuna fix da applicare (db: {0}, app: {1})", dbRelease, appRelease);
                return;
            }

            // The data layer works from the DB source name in Entity.TargetDB, not from
            // targetDatabaseInfo.
            var db = CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");
            var res = db.ApplySqlFixAndExtensionsSql(Entity.TargetDB);
            // Any message at all, even a purely informational one, is relayed by type, and the
            // method returns without reading and logging the new release.
            if (res.HasMessages)
            {
                foreach (var messageItem in res.MessageList)
                {
                    switch (messageItem.Type)
                    {
                        case MessageType.Error:
                        {
                            log.Error(messageItem.Text);
                            break;
                        }
                        case MessageType.Warning:
                        {
                            log.Warning(messageItem.Text);
                            break;
                        }
                        default:
                        {
                            log.Info(messageItem.Text);
                            break;
                        }
                    }
                }
                return;
            }

            // The release is read again after the SQL has run, so the message logs the version now
            // stored.
            dbRelease =
                VersionHelper.ReadDBReleaseDatabase(DataDBFactory.DBCreate(DataDBType.SqlServer,
                                                                           targetDatabaseInfo.Server, targetDatabaseInfo.DatabaseName,
                                                                           targetDatabaseInfo.User, targetDatabaseInfo.Password));

            log.Info("Azienda aggiornata a versione {0}", dbRelease);
        }

        /// <summary>
        /// Drops the template database, working from master because SQL Server cannot drop the
        /// database a connection is using. Errors are logged and not rethrown, so the caller always
        /// goes on to clear the updating flag.
        /// </summary>
        static void RemoveTemplateDB(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, string templateDatabaseName)
        {
            log.Section("Rimozione template");
            log.Info("Rimozione database template dal db server");
            try
            {
                var db = DataDBFactory.DBCreate(DataDBType.SqlServer, targetDatabaseInfo.Server, "master", targetDatabaseInfo.User, targetDatabaseInfo.Password);
                // Single-user mode closes other connections that would block the DROP.
                DatabaseHelper.SetSingleUser(db, templateDatabaseName);
                // A "]" in the name is doubled so that the bracketed identifier stays valid.
                db.ExecuteCommand($"DROP DATABASE [{templateDatabaseName.Replace("]", "]]")}]");
                log.Info("Rimozione database template dal server eseguito");
            }
            catch (Exception ex)
            {
                log.Error("Non è stato possibile rimuovere il database template ristorato");
                log.Error("Remove", "DB Template", ex);
            }
        }

        /// <summary>
        /// Restores the target from the file that PreUpdateBackup wrote. It does nothing on Azure
        /// SQL, and a failure is only logged, so the caller's status is not changed.
        /// </summary>
        void RestorePreUpdateBackup(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, string preUpdateBackupName)
        {
            if (DBHelper.IsSqlAzureDB(targetDatabaseInfo.Server) == false)
            {
                log.Section("Ripristino");
                log.Info("Ripristino il database target dal file {0}", preUpdateBackupName);
                try
                {
                    DatabaseHelper.RestoreDB(targetDatabaseInfo.DatabaseName, targetDatabaseInfo.Server,
                                             targetDatabaseInfo.User, targetDatabaseInfo.Password, "", "", "", "",
                                             preUpdateBackupName,
                                             targetDatabaseInfo.CommandTimeOut, true);
                }
                catch (Exception ex)
                {
                    log.Error("Update", "Restore backup pre-update", ex);
                }
            }
        }

        /// <summary>
        /// Updates the target to match the template through DatabaseUpdaterFacade and returns false
        /// if it throws. The catch logs nothing itself. The callback hooks three update steps, and
        /// the overrides list set at b_PrepareForUpdate is the one applied at l_CopyPredefinedData,
        /// so that step order is needed.
        /// </summary>
        bool CompareAndUpdateStructure(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, string templateDatabaseName)
        {
            bool status = true;
            log.Section("Struttura");

            var databaseName = "AppDBNew.zip";
            var db = DataDBFactory.DBCreate(targetDatabaseInfo);
            // A SysExcludeTables table marks the target as the configuration database. That
            // changes the zip used, turns off single-user mode and turns on the report override
            // and XmlDeployment steps. CreateTemplateDatabase instead picks its zip from
            // Entity.IsApplicationDatabase.
            var isAppConfig = DatabaseHelper.ExistTable(db, "SysExcludeTables");
            if (isAppConfig) databaseName = "AppConfig.zip";
            // If BackupNetworkPath is missing, Path.Combine throws here, outside the try, so the
            // error reaches the caller's catch instead of producing false.
            databaseName = Path.Combine(
                ConfigurationManager.AppSettings["BackupNetworkPath"], databaseName);

            try
            {
                var options = new UpdateOptions() { CommandTimeout = targetDatabaseInfo.CommandTimeOut, Log = log, SetSingleUser = !isAppConfig };
                List<DEReportDefaultOverride> deReportDefaultOverrides = null;
                options.CustomizeStepCallback = (step, b, c) =>
                {
                    switch (step)
                    {
                        case UpdateSteps.b_PrepareForUpdate:
                            // The overrides are read before DeleteAllXmlDeployments runs, because
                            // the query reads XmlDeployment data that the deletion removes.
                            deReportDefaultOverrides = PrepareDEReportDefaultOverrides(log, targetDatabaseInfo, isAppConfig);
                            DeleteAllXmlDeployments(log, isAppConfig);
                            ExecuteUpdateBeforeSql(log, targetDatabaseInfo, templateDatabaseName);
                            break;
                        case UpdateSteps.i_UpdateSysRelease:
                            // The after-update scripts run at the step where the release is
                            // written.
                            ExecuteUpdateAfterSQL(log, targetDatabaseInfo, templateDatabaseName);
                            break;
                        case UpdateSteps.l_CopyPredefinedData:
                            ApplyDEReportDefaultOverrides(log, targetDatabaseInfo, isAppConfig, deReportDefaultOverrides);
                            break;
                    }
                };
                DatabaseUpdaterFacade.Update(targetDatabaseInfo.Server, targetDatabaseInfo.User, targetDatabaseInfo.Password,
                                             targetDatabaseInfo.DatabaseName, templateDatabaseName, databaseName,
                                             options);
            }
            catch
            {
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Runs the UpdateBeforeSQL rows that match the current release, each split into GO batches
        /// run one after another on the target. It always returns true; a failing batch throws out
        /// of the method instead.
        /// </summary>
        bool ExecuteUpdateBeforeSql(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, string templateDatabaseName)
        {
            bool status = true;

            // Ottengo le query in UpdateBeforeSQL
            var dt = ReadBeforeAfterUpdateSql(targetDatabaseInfo, templateDatabaseName, true);

            var db = DataDBFactory.DBCreate(DataDBType.SqlServer, targetDatabaseInfo.Server,
                                            targetDatabaseInfo.DatabaseName,
                                            targetDatabaseInfo.User, targetDatabaseInfo.Password, targetDatabaseInfo.CommandTimeOut);
            log.Section("UpdateBeforeSQL");
            // With no matching rows only a message is logged.
            if (dt.Rows.Count > 0)
            {
                // Eseguo gli ordini di aggiornamento
                foreach (var item in dt.Rows.Cast<DataRow>().Select(
                        b => new
                        {
                            Id = DataTableHelper.GetField<int>(b, "ID"),
                            Sql = DataTableHelper.GetField<string>(b, "sql")
                        }))
                {
                    log.Info($"BeforeSQL ID: {item.Id}");
                    // GO is a batch separator for client tools, not T-SQL, so each piece is sent
                    // as its own command.
                    foreach (var sql in SplitByGO(item.Sql))
                    {
                        log.Sql(sql);
                        db.ExecuteCommand(sql);
                    }
                }
            }
            else
            {
                log.Info("Nessuno script di update da eseguire prima di aggiornare");
            }

            return status;
        }

        /// <summary>
        /// Same pattern as ExecuteUpdateBeforeSql, but it reads UpdateAfterSQL. It also returns
        /// true in every case that does not throw.
        /// </summary>
        bool ExecuteUpdateAfterSQL(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, string templateDatabaseName)
        {
            bool status = true;

            // Ottengo le query in UpdateAfterSQL
            log.Section("UpdateAfterSQL");
            var db = DataDBFactory.DBCreate(DataDBType.SqlServer, targetDatabaseInfo.Server,
                                            targetDatabaseInfo.DatabaseName,
                                            targetDatabaseInfo.User, targetDatabaseInfo.Password, targetDatabaseInfo.CommandTimeOut);
            var dt = ReadBeforeAfterUpdateSql(targetDatabaseInfo, templateDatabaseName, false);
            if (dt.Rows.Count > 0)
            {
                // Eseguo l'aggiornamento
                foreach (var item in dt.Rows.Cast<DataRow>().Select(
                        b => new
                        {
                            Id = DataTableHelper.GetField<int>(b, "ID"),
                            Sql = DataTableHelper.GetField<string>(b, "sql")
                        }))
                {
                    log.Info($"AfterSQL ID: {item.Id}");
                    foreach (var sql in SplitByGO(item.Sql))
                    {
                        log.Sql(sql);
                        db.ExecuteCommand(sql);
                    }
                }
            }
            else
            {
                log.Info("Nessuno script di update da eseguire dopo l'aggiornamento");
            }

            return status;
        }

        /// <summary>
        /// Reads before or after scripts from the template database when the target is the
        /// configuration database, and from the AppConfig connection string otherwise. SUBSTRING
        /// starting at 0 returns one character fewer than its length argument, so the compared
        /// prefix is DATALENGTH minus four characters long. The prefix is compared as a string
        /// against ActualRelease, and IsConfig must match the target.
        /// </summary>
        DataTable ReadBeforeAfterUpdateSql(DatabaseInfo targetDatabaseInfo, string templateDatabaseName, bool before)
        {
            DataDB db;
            if (Entity.TargetIsConfig)
            {
                db = DataDBFactory.DBCreate(DataDBType.SqlServer,
                                            targetDatabaseInfo.Server, templateDatabaseName,
                                            targetDatabaseInfo.User, targetDatabaseInfo.Password, targetDatabaseInfo.CommandTimeOut);
            }
            else
            {
                db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            }

            var parms = new DataParameters();
            // Entity.DBVersion is the value Read loaded through ReadActualVersion.
            var actualRel = VersionHelper.GetMajorAndMinor(Entity.DBVersion);
            parms.Add(new DataParameter("ActualRelease", DataType.String, actualRel));
            parms.Add(new DataParameter("IsConfig", DataType.Boolean, Entity.TargetIsConfig));

            var dt = new DataTable();
            if (before)
                db.ExecuteRead(dt,
                               "SELECT [ID], [sql] FROM [UpdateBeforeSQL] where SUBSTRING([SysRelease], 0, DATALENGTH([SysRelease]) - 3) >= @ActualRelease and [IsConfig] = @IsConfig",
                               parms);
            else
                db.ExecuteRead(dt,
                               "SELECT [ID], [sql] FROM [UpdateAfterSQL] where SUBSTRING([SysRelease], 0, DATALENGTH([SysRelease]) - 3) >= @ActualRelease and [IsConfig] = @IsConfig",
                               parms);

            return dt;
        }

        /// <summary>
        /// Empties the XmlDeployment data, and only when the target is the configuration database.
        /// It runs inside the prepare step, after the report overrides have been read.
        /// </summary>
        static void DeleteAllXmlDeployments(IDatabaseUpdaterLog log, bool isAppConfig)
        {
            if (!isAppConfig)
                return;

            log.Section("DeleteAllXmlDeployments");
            log.Info("Pulizia tabelle figlie di XmlDeployment");
            XmlDeploymentDAL.DeleteAll(true);
        }

        /// <summary>
        /// Collects tenant and menu item pairs to insert into DEReportDefault. It does this only
        /// for the configuration database when its release is below 4.1. Pairs come from deployed
        /// report files and from the fifth field of .txt files in each tenant's RptUser/Peldero
        /// folder.
        /// </summary>
        private List<DEReportDefaultOverride> PrepareDEReportDefaultOverrides(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, bool isAppConfig)
        {
            const string V4_1 = "4.1";

            var result = new List<DEReportDefaultOverride>();

            if (!isAppConfig)
                return result;

            log.Section("PrepareDEReportDefaultOverrides");

            var db = DataDBFactory.DBCreate(targetDatabaseInfo);

            var dbRelease = VersionHelper.ReadAppConfigReleaseDatabase(db);
            var actualRel = VersionHelper.GetMajorAndMinor(dbRelease);

            // Both values are parsed with the invariant culture, so "." is the decimal separator.
            // For example, 3.9 is below 4.1 and the overrides are read, while 4.1 or 4.2 skip the
            // step. A value that is not a plain decimal makes Parse throw.
            var actualRelDecimal = decimal.Parse(actualRel, CultureInfo.InvariantCulture);
            var targetRelDecimal = decimal.Parse(V4_1, CultureInfo.InvariantCulture);

            if (actualRelDecimal >= targetRelDecimal)
            {
                log.Info("Preparazione DEReportDefault non necessaria con release di partenza {0}", actualRel);
                return result;
            }

            log.Info("Lettura estensioni report esistenti effettuate con Crystal tramite SDK/SDP");
            // DISTINCT removes duplicates only from this query. Pairs added later from text files
            // are not checked against it.
            result = db.ExecuteRead<List<DEReportDefaultOverride>>(@"
                select distinct d.IDTenant, f.MenuItem Item
                from XmlReportFiles f
                inner join XmlDeployment d on d.IdDeployment = f.IdDeployment
                inner join MenuItems m on m.Item = f.MenuItem
            ");

            log.Info("Lettura estensioni report esistenti effettuate con Crystal tramite TXT");
            var entries = db.ExecuteRead<List<TenantDeployment>>(@"
                select IDTenant from TenantDeployment
            ");

            foreach (var entry in entries)
            {
                var extensionPathName = ExtensionPathHelper.GetPath(entry.IDTenant);
                var reportUserPath = Path.Combine(extensionPathName, "RptUser", "Peldero");
                // A tenant without this folder adds nothing.
                if (!Directory.Exists(reportUserPath)) continue;

                foreach (var file in SetupHelper.GetFileEntries(reportUserPath).Where(
                    f => string.Equals(Path.GetExtension(f.Name), ".txt", StringComparison.OrdinalIgnoreCase)))
                {
                    var lines = File.ReadAllLines(Path.Combine(reportUserPath, file.RelativeFileName));
                    foreach (var line in lines)
                    {
                        var tokens = line.Split(new[] { ';' });
                        // Lines with fewer than five ';' fields are ignored. For example,
                        // "a;b;c;d; M01 " yields the item "M01", and a blank fifth field yields
                        // nothing.
                        if (tokens.Length < 5) continue;

                        var item = tokens[4].Trim();
                        if (!string.IsNullOrWhiteSpace(item))
                        {
                            result.Add(new DEReportDefaultOverride()
                            {
                                IDTenant = entry.IDTenant,
                                Item = item
                            });
                        }
                    }
                }
            }

            // Every entry is marked Added, so ExecuteUpdate in ApplyDEReportDefaultOverrides
            // receives all of them as new entities.
            result.ForEach(o => o.State = EntityState.Added);
            log.Info("Lette {0} estensioni per IDTenant/Item", result.Count);

            return result;
        }

        /// <summary>
        /// Writes the collected overrides to DEReportDefault, using "select * from DEReportDefault"
        /// as the query for ExecuteUpdate. Each row gets ViewerType CR and Predefined false from
        /// the entity class.
        /// </summary>
        void ApplyDEReportDefaultOverrides(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo,
            bool isAppConfig, List<DEReportDefaultOverride> overrides)
        {
            if (!isAppConfig)
                return;

            log.Section("ApplyDEReportDefaultOverrides");

            // This needs the list that the prepare step built; an empty list logs a message and
            // writes nothing.
            if (overrides.Count == 0)
            {
                log.Info("Nessun override da applicare su DEReportDefault");
                return;
            }

            var db = DataDBFactory.DBCreate(targetDatabaseInfo);
            db.ExecuteUpdate(overrides, "select * from DEReportDefault");
            log.Info("Applicati {0} override per IDTenant/Item", overrides.Count);
        }

        /// <summary>
        /// A line starting with GOTO is not split, because \b needs a non-word character after GO.
        /// Text after GO on the same line, such as the " 5" in "GO 5", stays at the start of the
        /// next piece.
        /// </summary>
        List<string> SplitByGO(string sql)
        {
            // Splits at every line that begins with the word GO, in any case, and drops pieces that are
            // blank after trimming. For example, "A\nGO\nB" gives "A\n" and "\nB".
            return Regex.Split(sql, @"^GO\b", RegexOptions.Multiline | RegexOptions.IgnoreCase).Where(a => !string.IsNullOrEmpty(a.Trim())).ToList();
        }

        /// <summary>
        /// Builds the template by first dropping any database with the same name, then creating it
        /// from the chosen zip in BackupNetworkPath through DatabaseUpdaterFacade. Any exception,
        /// including a missing BackupNetworkPath setting, is logged and returns false.
        /// </summary>
        bool CreateTemplateDatabase(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, string templateDatabaseName)
        {
            log.Section("Creazione del database di template");
            bool status = true;

            string database;
            // Nel caso si stia aggiornando la configurazione il backup potrebbe avere un nome differente
            if (Entity.IsApplicationDatabase)
            {
                database = "AppConfig.zip";
            }
            else
            {
                database = "AppDBNew.zip";
            }

            var dbSourcePath = ConfigurationManager.AppSettings["BackupNetworkPath"];

            try
            {
                // The connection uses master so it can drop and create the template database.
                var db = DataDBFactory.DBCreate(DataDBType.SqlServer, targetDatabaseInfo.Server, "master",
                                                targetDatabaseInfo.User, targetDatabaseInfo.Password, targetDatabaseInfo.CommandTimeOut);

                if (DatabaseHelper.ExistDB(db, templateDatabaseName))
                {
                    db.ExecuteCommand("Drop database [" + templateDatabaseName.Replace("]", "]]") + "]");
                }

                log.Info("Restore database template in {0}", templateDatabaseName);

                var options = new CreateOptions { Log = log, CommandTimeout = targetDatabaseInfo.CommandTimeOut };
                DatabaseUpdaterFacade.Create(targetDatabaseInfo.Server, targetDatabaseInfo.User, targetDatabaseInfo.Password,
                                             templateDatabaseName, Path.Combine(dbSourcePath, database), options);

                log.Info("Creazione del database di template eseguito");
            }
            catch (Exception ex)
            {
                log.Error("Creazione del database di template fallita");
                log.Error("Backup", "DB Template", ex);
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Backs up the target to preUpdateBackupName. It is skipped on Azure SQL or when backups
        /// are disabled, and in that case it still returns true; only an exception returns false.
        /// </summary>
        bool PreUpdateBackup(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, string preUpdateBackupName, bool disableBackupWhenUpdating)
        {
            bool status = true;

            try
            {
                if (DBHelper.IsSqlAzureDB(targetDatabaseInfo.Server) == false && disableBackupWhenUpdating == false)
                {
                    log.Section("PreupdateBackup");
                    log.Info("Backup database {0} su file {1}", targetDatabaseInfo.DatabaseName, preUpdateBackupName);
                    DatabaseHelper.BackupDB(targetDatabaseInfo.DatabaseName, targetDatabaseInfo.Server,
                                            targetDatabaseInfo.User, targetDatabaseInfo.Password, "", preUpdateBackupName, targetDatabaseInfo.CommandTimeOut);
                }
            }
            catch (Exception ex)
            {
                log.Error("Backup", "Backup pre-update", ex);
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Reads the stored release: from the configuration database when the target is that
        /// database, otherwise from the DB source resolved for the current tenant.
        /// </summary>
        string ReadActualVersion()
        {
            string version = null;

            if (Entity.TargetIsConfig)
            {
                version = VersionHelper.ReadAppConfigReleaseDatabase(null);
            }
            else
            {
                DatabaseInfo dbinfo = AppConfig.GetDBSource(Entity.TargetDB, UserContextCore.Current.IdTenant);
                version =
                    VersionHelper.ReadDBReleaseDatabase(DataDBFactory.DBCreate(DataDBType.SqlServer,
                                                                               dbinfo.Server, dbinfo.DatabaseName,
                                                                               dbinfo.User, dbinfo.Password));
            }

            return version;
        }


        #endregion

        /// <summary>
        /// A null entity adds one error and stops, and an empty TargetDB adds another. Each message
        /// carries -1 as its second argument.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            if (Entity == null)
            {
                messageList.Add(new MessageItem("Entità non valida", -1, MessageType.Error));
                return;
            }

            if (string.IsNullOrEmpty(Entity.TargetDB))
            {
                messageList.Add(new MessageItem("DBsource non fornito", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Loads the entity and overrides TargetDB with the DBSource parameter when one is given.
        /// It then fills in the product and database versions, which the update paths log.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            var res = base.Read(param) as UpdateDBStructureEntity;

            if (param != null && param.Parameters.Contains("DBSource"))
            {
                res.TargetDB = (string)param.Parameters["DBSource"].Value;
            }

            var productVersion = VersionHelper.ReadApplicationRelease();
            var dbVersion = ReadActualVersion();
            res.DBVersion = dbVersion;
            res.ProductVersion = productVersion;

            // ExistData is checked first, so the bool cast on GetData runs only when the key
            // exists. InconsistentVersion is set when CheckVersions of the product version against
            // the license version returns VersionEnum.Release.
            if (UserContext.Current.ExistData("UpdateAppConfig") && (bool)UserContext.Current.GetData("UpdateAppConfig"))
            {
                LicenseEntry entry = LicenseReader.GetLicenseEntry();
                if (VersionHelper.CheckVersions(productVersion, entry.Version) == VersionEnum.Release)
                {
                    res.InconsistentVersion = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Applies migrations in list order over one connection, each one split into GO batches. No
        /// transaction is opened here, so the first failure stops the rest and earlier migrations
        /// stay applied. For example, with three migrations where the second fails, the first stays
        /// applied, the third never runs, and the second's ID is logged.
        /// </summary>
        bool ApplyDBMigrationsCore(IDatabaseUpdaterLog log, DatabaseInfo targetDatabaseInfo, List<DBMigrationEntity> dbMigrations)
        {
            bool status = true;
            DBMigrationEntity current = null;

            try
            {
                var db = DataDBFactory.DBCreate(targetDatabaseInfo);

                foreach (var item in dbMigrations)
                {
                    current = item;
                    log.Info($"Applicazione migrazione con ID {item.ID}");
                    foreach (var sql in SplitByGO(item.Sql))
                    {
                        // Trimming removes the line break that SplitByGO leaves at the start of a
                        // piece after a GO line.
                        var trimmedSql = sql.Trim();
                        if (string.IsNullOrWhiteSpace(trimmedSql))
                            continue;

                        db.ExecuteCommand(trimmedSql);
                    }
                }
            }
            catch (Exception ex)
            {
                // current is null only if the failure happened before the first migration started,
                // for example while opening the connection.
                if (current != null)
                    log.Error($"Non è stato possibile applicare la migrazione con ID {current.ID}");
                log.Error("Update", "Applicazione migrazioni", ex);
                status = false;
            }

            return status;
        }

        /// <summary>
        /// Row shape for DEReportDefault. The Column attributes map the properties to columns,
        /// ViewerType and Predefined are fixed values, and State tells ExecuteUpdate how to treat
        /// the row.
        /// </summary>
        private class DEReportDefaultOverride : IUpdatableEntity
        {
            [Column("IDTenant")]
            public int IDTenant { get; set; }

            [Column("Item")]
            public string Item { get; set; }

            [Column("ViewerType")]
            public ReportViewerType ViewerType => ReportViewerType.CR;

            [Column("Predefined")]
            public bool Predefined => false;

            public EntityState State { get; set; }
        }
    }
}
