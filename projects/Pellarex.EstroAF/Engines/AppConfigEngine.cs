/*
 * Provides static access to named application configurations, export schemas, report schedules and
 * dynamic grid definitions, mostly by forwarding each call unchanged to AppConfig. The one long
 * flow is InitializeTenant. It checks the license against the requested tenant id and creates the
 * tenant configuration. Unless the private-cloud setting is on, it also restores a demo database
 * and applies zipped fix scripts. It then registers the tenant with a node service over HTTP and
 * returns an encrypted setup password. Progress goes to a per-run text file through the nested
 * InitializeTenantLog, which is also handed to the database updater. Any failure after the license
 * check triggers a rollback instead of an exception.
 */
namespace Pellarex.EstroAF.Engines
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Engines.Core;

    /// <summary>
    /// Engine che effettua le operazioni di lettura e scrittura delle configurazioni sui db (CodeConfig)
    /// </summary>
    public class AppConfigEngine
    {
        #region GetConfig

        /// <summary>
        /// The Get members in this region hand the name straight to the matching AppConfig method,
        /// so whatever AppConfig returns or throws for an unknown name reaches the caller
        /// unchanged.
        /// </summary>
        public static DataViewConfig GetDataViewConfig(string itemName) => AppConfig.GetDataViewConfig(itemName);

        public static DataListConfig GetDataListConfig(string itemName) => AppConfig.GetDataListConfig(itemName);

        public static DataQueryConfig GetDataQueryConfig(string itemName) => AppConfig.GetDataQueryConfig(itemName);

        public static PivotDataQueryConfig GetPivotDataQueryConfig(string itemName) => AppConfig.GetPivotDataQueryConfig(itemName);

        public static ExcelDataQueryConfig GetExcelDataQueryConfig(string itemName) => AppConfig.GetExcelDataQueryConfig(itemName);

        public static WizardConfig GetWizardConfig(string itemName) => AppConfig.GetWizardConfig(itemName);

        public static WidgetConfig GetWidgetConfig(string widgetName) => AppConfig.GetWidgetConfig(widgetName);

        public static ReportConfig GetReportConfig(string itemName) => AppConfig.GetReportConfig(itemName);

        public static ModalConfig GetModalConfig(string itemName) => AppConfig.GetModalConfig(itemName);

        public static EngineSqlConfig GetEngineSqlConfig(string queryName) => AppConfig.GetEngineSqlConfig(queryName);

        public static CardConfig GetCardConfig(string itemName) => AppConfig.GetCardConfig(itemName);

        public static CodeWindowConfig GetCodeWindowConfig(string itemName) => AppConfig.GetCodeWindowConfig(itemName);

        public static ActiveCardConfig GetActiveCardConfig(string itemName) => AppConfig.GetActiveCardConfig(itemName);

        public static ActionViewConfig GetActionViewConfig(string itemName) => AppConfig.GetActionViewConfig(itemName);

        /// <summary>
        /// Unlike the other getters, the menu item lookup also passes the user to AppConfig.
        /// </summary>
        public static MenuItemConfig GetMenuItem(string itemName, string user) => AppConfig.GetMenuItem(itemName, user);

        public static List<CodeConfig> GetAllCodeConfig() => AppConfig.GetAllCodeConfig();

        #endregion GetConfig

        #region GetConfigForDynamicGrid

        public static List<UserGridDefinitions> GetAllCodeUserGridDefinitions() => AppConfig.GetAllCodeUserGridDefinitions();

        public static UserGridDefinitions GetCodeUserGridDefinitions(string viewName) => AppConfig.GetCodeUserGridDefinitions(viewName);

        #endregion GetConfigForDynamicGrid

        #region Code -> ReportSchedule

        /// <summary>
        /// Forwards to AppConfig.GetReportScheduleEntities even though the method name talks about
        /// schedules for a report.
        /// </summary>
        public static List<ReportScheduleEntity> GetSchedulesForReport(string reportItemName) => AppConfig.GetReportScheduleEntities(reportItemName);

        #endregion Code -> ReportSchedule

        #region export schema

        /// <summary>
        /// Despite its name, this reads no XML here and only returns
        /// AppConfig.GetExportSchemaDefaultInfos for the item.
        /// </summary>
        public static SchemaDefaultInfos ReadXMLProperties(string itemName) => AppConfig.GetExportSchemaDefaultInfos(itemName);

        /// <summary>
        /// checkSchemaName is passed through untouched; its effect is decided inside
        /// AppConfig.SaveExportSchema.
        /// </summary>
        public static ResultEntity SaveExportSchema(string itemName, string schemaName, List<Pellarex.EstroAF.Core.ExportProperty> schema, bool checkSchemaName) => AppConfig.SaveExportSchema(itemName, schemaName, schema, checkSchemaName);

        public static List<Pellarex.EstroAF.Core.ExportProperty> ReadExportSchema(string itemNane, string schemaName) => AppConfig.ReadExportSchema(itemNane, schemaName);

        /// <summary>
        /// Elimina lo schema indicato e restituisce lo schema di default aggiornato
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="schemaName"></param>
        /// <returns></returns>
        public static ResultEntity DeleteExportSchema(string itemName, string schemaName)
        {
            // On success the result carries the refreshed default schema info under the key
            // UpdatedSchemaInfo; no messages are added.
            ResultEntity result = new ResultEntity();
            try
            {
                // A null or empty schemaName skips the delete but still reloads the default info,
                // so the call can also be used just to refresh it.
                if (!string.IsNullOrEmpty(schemaName))
                {
                    Pellarex.EstroAF.AppConfig.DeleteExportSchema(itemName, schemaName);
                }
                SchemaDefaultInfos schemaDefaultInfosUpdated = Pellarex.EstroAF.AppConfig.GetExportSchemaDefaultInfos(itemName);
                // The info is stored as a serialized string rather than as the object, so callers
                // must deserialize it with the same contract.
                result.Data.Add("UpdatedSchemaInfo", SerializeHelper.DataContractSerialize(schemaDefaultInfosUpdated, false));
            }
            catch (Exception ex)
            {
                // Both arguments are attached to the exception for diagnosis, and the bare throw
                // rethrows it with its original stack trace.
                ex.AddInfo("itemName", itemName);
                ex.AddInfo("schemaName", schemaName);
                throw;
            }
            return result;
        }

        #endregion export schema

        /// <summary>
        /// Clears the configuration cache kept by AppConfig, so later Get calls reload their data.
        /// </summary>
        public static void ClearCache() => AppConfig.ClearConfigCache();

        #region Tenant

        public static void UpdateTenant(byte[] licenseData, int idTenant) => AppConfig.UpdateTenant(licenseData, idTenant);

        /// <summary>
        /// Esegue l'inizializzione del db per il nuovo tenant
        /// </summary>
        /// <returns></returns>
        public static ResultEntity InitializeTenant(byte[] licenseData, int idTenant)
        {
            // The outer handler covers failures outside the rollback block, such as log setup,
            // license parsing or reading the connection string; these are recorded and rethrown.
            try
            {
                #region Log

                // start is taken once and used both in the log file name and for the elapsed time
                // logged at the end.
                DateTime start = DateTime.UtcNow.ToIt();
                // The log file lives under ServerFilesPath/Log/Tenant and is named after the
                // tenant plus a 14-digit timestamp, so tenant 42 gets a file starting with 42_ and
                // every run writes a separate file.
                string logPath = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], "Log", "Tenant", $"{idTenant}_{start.ToString("yyyyMMddHHmmss")}.txt");
                // The constructor creates the missing folder tree and throws if the path is empty.
                var log = new InitializeTenantLog(logPath);

                log.Section("Inizializzazione tenant");
                log.Info($"IdTenant = {idTenant}");

                #endregion Log

                // Legge le info in licenza
                LicenseEntry licenseEntry = null;
                // The license bytes are parsed from an in-memory stream, which is released as soon
                // as the entry has been read.
                using (MemoryStream ms = new MemoryStream(licenseData))
                {
                    licenseEntry = Pellarex.EstroAF.License.LicenseReader.GetLicenseEntry(ms);
                }

                // Controlla che IDCloud e id tenant coincidano
                ResultEntity result = new ResultEntity();
                // This check runs before anything is created, so a mismatch returns an error
                // message and leaves nothing to roll back.
                if (idTenant != licenseEntry.IDCloud)
                {
                    log.Error("il Tenant in licenza non corrisponde al tenant fornito");
                    result.MessageList.Add(new MessageItem("IDCloud indicato in login ({0}) e il valore indicato in licenza non corrispondono",
                                                           LowMessages.GenericMessage,
                                                           MessageType.Error, licenseEntry.IDCloud.ToString()));
                    return result;
                }

                // Records whether the tenant database was actually created, so the rollback drops
                // it only in that case.
                bool isTenantDatabaseInitialized = false;

                // Nome database da utilizzare
                string dbName = $"{idTenant}_Zalnolio";

                #region Legge info del database tenant

                // The tenant database reuses the server and credentials of the AppConfig
                // connection string.
                var dbInfo = ConnectionStringHelper.GetDatabaseInfo(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
                string dbServer = dbInfo.Server;
                string dbUser = dbInfo.User;
                string dbPassword = dbInfo.Password;
                // The timeout is never below 900: a configured 30 becomes 900, while 1200 stays
                // 1200.
                int dbCommandTimeout = Math.Max(dbInfo.CommandTimeOut, 900);

                #endregion Legge info del database tenant

                // Any exception from here on is logged, turned into an error message and followed
                // by a rollback, and the method still returns normally.
                try
                {
                    // This folder must contain AppDBDemo.zip, the backup the demo database is
                    // created from.
                    string networkBackupPath = ConfigurationManager.AppSettings["BackupNetworkPath"];

                    // Configurazione tabelle
                    log.Section("Tabelle Tenant");
                    // Tenant tables are configured first; if this throws, the flag is still false,
                    // so the rollback only deletes the tenant.
                    Pellarex.EstroAF.AppConfig.CreateNewTenant(licenseData, idTenant);
                    log.Info("Configurazione tabelle terminata");

                    // The demo database and its fixes are skipped only when UtfPrivateCloud is
                    // "true" in any letter case; a missing setting compares unequal, so the demo
                    // database is created.
                    if (!string.Equals(ConfigurationManager.AppSettings["UtfPrivateCloud"], "true", StringComparison.OrdinalIgnoreCase))
                    {
                        log.Section("Generazione Azienda Demo");
                        // The same raised timeout is used for commands and connections, and the
                        // connection test gets six retries with a delay value of 10.
                        var options = new Pellarex.Engines.CreateOptions
                        {
                            CommandTimeout = dbCommandTimeout,
                            ConnectionTimeout = dbCommandTimeout,
                            DatabaseEdition = Pellarex.Engines.DatabaseEdition.AzureBasic,
                            Log = log,
                            ConnectionTestRetryNumber = 6,
                            ConnectionTestRetryDelay = 10
                        };

                        // Creates the database named after the tenant id from the demo backup zip.
                        Pellarex.Engines.DatabaseUpdaterFacade.Create(dbServer, dbUser, dbPassword, dbName,
                                                                         Path.Combine(networkBackupPath, "AppDBDemo.zip"),
                                                                         options);
                        // Set only after Create returns, which is the point from which a rollback
                        // drops the database.
                        isTenantDatabaseInitialized = true;

                        log.Section("Applicazione fix su Azienda Demo");

                        // Fix scripts are looked up under ServerFilesPath/Fix/Sql.
                        var fixDbZip = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], "Fix", "Sql", "FixDb.zip");

                        // A missing fix archive is not an error; it is only noted in the log.
                        if (File.Exists(fixDbZip))
                        {
                            // The scripts run with a fixed 900 timeout, and the database release
                            // is moved to the running application's release.
                            var fixOptions = new Pellarex.Engines.ApplyZippedScriptOptions
                            {
                                CommandTimeout = 900,
                                ConnectionTimeout = 900,
                                Log = log,
                                UpdateRelease = true,
                                UpdateToRelease = VersionHelper.ReadApplicationRelease()
                            };

                            Pellarex.Engines.DatabaseUpdaterFacade.ApplyZippedScript(dbServer, dbUser, dbPassword, dbName,
                                                                                        fixDbZip,
                                                                                        fixOptions);
                        }
                        else
                        {
                            log.Info("Fix db non presente");
                        }
                    }
                    // Elapsed time is the difference between two ToIt timestamps, so both ends use
                    // the same conversion.
                    log.Info($"Operazione terminata in {DateTime.UtcNow.ToIt() - start}");

                    // The plain password never leaves this method; only its encrypted form is sent
                    // to the node service and returned in result Data under CryptedSetupPassword.
                    string cryptedSetupPassword = Base64Helper.Encrypt(GenerateRandomSetupPassword());
                    // The mapping runs in both modes, and a failure here also triggers the full
                    // rollback, including the drop of a freshly created database.
                    AddMappingInPrivateCloudDB(licenseEntry, cryptedSetupPassword, log);
                    result.Data["CryptedSetupPassword"] = cryptedSetupPassword;

                    result.MessageList.Add(new MessageItem("La licenza è stata aggiornata e la ditta Demo installata.\nEseguire il login come SuperUser.",
                                                           LowMessages.GenericMessage,
                                                           MessageType.Info));
                }
                catch (Exception ex)
                {
                    log.Error(ExceptionHelper.ToString(ex));

                    // The error message gives the tenant id and the log file path, so the user can
                    // find the details written above.
                    result.MessageList.Add(new MessageItem("Inizializzazione IDCloud {0} fallita.\nControllare il file log {1} per risolvere il problema",
                                                           LowMessages.GenericMessage,
                                                           MessageType.Error,
                                                           idTenant.ToString(),
                                                           logPath));

                    // Rollback delle operazioni
                    log.Section("Rollback operazioni");
                    // The rollback drops the database first and then deletes the tenant; both
                    // steps log and swallow their own errors, so one failing does not stop the
                    // other.
                    if (isTenantDatabaseInitialized)
                    {
                        DropDB(dbServer, dbUser, dbPassword, dbName, log);
                    }

                    DeleteTenant(idTenant, log);

                    // The error is recorded, but nothing is rethrown, so callers see the failure
                    // only through the Error message in MessageList.
                    AppConfig.SaveServerError("AppConfig", "InitializeTenant", ex);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Reached only for failures outside the inner block, which are recorded and then
                // propagated to the caller.
                AppConfig.SaveServerError("AppConfig", "InitializeTenant", ex);
                throw;
            }
        }

        #region Utility functions

        /// <summary>
        /// Builds the setup password from 16 bytes of a cryptographic random generator; Base64
        /// turns 16 bytes into a 24-character string ending in two padding characters.
        /// </summary>
        private static string GenerateRandomSetupPassword()
        {
            byte[] bytes = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Posts the tenant-to-node record to the node service; any exception it throws ends in
        /// InitializeTenant's rollback.
        /// </summary>
        private static void AddMappingInPrivateCloudDB(LicenseEntry licenseEntry, string cryptedSetupPassword, Pellarex.Engines.IDatabaseUpdaterLog log)
        {
            log?.Section("DB PrivateCloud");
            // Legge il nome dell'xml
            /// il nome del nodo è indicato in configurator.config
            var doc = XDocument.Load(Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "Configurator.exe.config"));
            // The node name is the value of the Server key in the appSettings of
            // Configurator.exe.config, which is read from the SearchEstroDllPath folder.
            string nodeName = XDocumentHelper.GetAttributeValue<string>(doc.XPathSelectElement("//appSettings/add[@key='Server']"), "value");
            string usage = licenseEntry.Usage;

            // In a unit-test context the node name and usage are replaced with fixed values, so
            // the configured server is not registered.
            if (UserContext.Current.ExistData("IsUnitTest"))
            {
                nodeName = "127.0.0.1";
                usage = "Unit Test";
            }

            log.Info("Nome nodo: " + nodeName);

            // Attivo is the inverse of the license's IsBlocked flag.
            var req = new PrivateCloudNodeEntity
            {
                IDCloud = licenseEntry.IDCloud,
                IDAttivazione = licenseEntry.IdAttivazione,
                LicenzaUso = usage,
                NodeName = nodeName,
                Attivo = !licenseEntry.IsBlocked,
                CryptedSetupPassword = cryptedSetupPassword
            };

            string address = "https://privatecloudnode.example/api/Nodes";
            // The client waits up to three minutes; the header value is the current UTC timestamp
            // encrypted with Base64Helper.Encrypt, so it differs on each call.
            var restClient = new System.Net.Http.HttpClient
            {
                Timeout = TimeSpan.FromMinutes(3),
                DefaultRequestHeaders =
                {
                    { "X-VISION-KEY", Base64Helper.Encrypt(DateTime.UtcNow.ToString("yyyyMMddHHmmss"), "<VISION_KEY_SECRET>")}
                }
            };
            // The call blocks until the POST completes; a transport failure or timeout surfaces as
            // an AggregateException.
            var resp = restClient.PostAsync(address, HttpClientHelper.CreateJsonContent(req)).Result;
            // A failed response is turned into an exception here rather than being ignored.
            HttpClientHelper.ThrowRestExceptionIfAny(resp);

            log.Info($"Collegamento tenant {licenseEntry.IDCloud} con nodo {nodeName} completato");
        }

        /// <summary>
        /// Runs as a best-effort rollback step: errors are logged and swallowed so the caller can
        /// finish its cleanup.
        /// </summary>
        private static void DeleteTenant(int idTenant, Pellarex.Engines.IDatabaseUpdaterLog log)
        {
            // Delete tenant
            try
            {
                log?.Info("Rimozione Tenant " + idTenant.ToString());
                Pellarex.EstroAF.AppConfig.DeleteTenant(idTenant);
            }
            catch (Exception ex)
            {
                log?.Error("Rimozione tenant falliata " + ExceptionHelper.ToString(ex));
            }
        }

        private static void DropDB(string dbServer, string dbUser, string dbPassword, string dbName, Pellarex.Engines.IDatabaseUpdaterLog log)
        {
            try
            {
                // Connects to the master database so the tenant database can be dropped without
                // being the current connection's database.
                var db = DataDBFactory.DBCreate(DataDBType.SqlServer, dbServer, "master", dbUser, dbPassword);
                log.Info("Rimozione ditta");
                // If the database does not exist, nothing is done, so it is harmless to call this
                // after a partial restore.
                if (DatabaseHelper.ExistDB(db, dbName))
                {
                    log.Info("Impostazione database in SingleUser");
                    // The database is switched to single user before the drop.
                    DatabaseHelper.SetSingleUser(db, dbName);
                    log.Info("Rimozione database " + dbName);
                    DatabaseHelper.DropAzureDatabase(db, dbName);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only and not rethrown, so the rollback goes on to delete the
                // tenant.
                log.Error(ExceptionHelper.ToString(ex));
            }
        }

        #endregion Utility functions

        #endregion Tenant

        #region Log Class

        /// <summary>
        /// Adapts the updater log interface to a plain text file: info, warning, error and section
        /// calls append lines, while SQL statements and start and end events are ignored.
        /// </summary>
        private class InitializeTenantLog : Pellarex.Engines.IDatabaseUpdaterLog
        {
            private string mLogFilePath;

            public InitializeTenantLog(string logFilePath)
            {
                // Because an empty path throws here, the IsNullOrEmpty test on the next condition
                // is always satisfied.
                if (string.IsNullOrEmpty(logFilePath)) { throw new ArgumentNullException(nameof(logFilePath)); }
                mLogFilePath = logFilePath;
                if (!string.IsNullOrEmpty(logFilePath) && !Directory.Exists(Path.GetDirectoryName(logFilePath)))
                {
                    SetupHelper.FolderCreate(Path.GetDirectoryName(logFilePath), FolderCreateEnum.CreateTree);
                }
            }

            public void EndEvent(bool successed)
            {
            }

            /// <summary>
            /// Writes two error entries: a short one tagged with type and step, then the full
            /// exception text.
            /// </summary>
            public void Error(string type, string step, Exception ex)
            {
                Write($"[{type}/{step}] {ex.Message}", MessageType.Error);
                string exceptionText = ExceptionHelper.ToString(ex);
                Write(exceptionText, MessageType.Error);
            }

            public void Error(string message)
            {
                Write(message, MessageType.Error);
            }

            /// <summary>
            /// The arguments are applied with string.Format, so a message with braces that do not
            /// match the arguments throws FormatException.
            /// </summary>
            public void Info(string message, params object[] args)
            {
                Info(string.Format(message, args));
            }

            public void Info(string message)
            {
                Write(message, MessageType.Info);
            }

            /// <summary>
            /// Writes a 40-character line of '=' and then the name centred between dashes; for
            /// example, "Tabelle Tenant" (14 characters) gets (40-14-2)/2 = 12 dashes on each side,
            /// giving 40 characters in all.
            /// </summary>
            public void Section(string name)
            {
                if (string.IsNullOrEmpty(name)) { return; }
                Write(string.Empty.PadLeft(40, '='), MessageType.Info);
                // Names longer than 38 characters leave no room for dashes and are written as they
                // are; an odd leftover loses one character to integer division, so the line comes
                // out at 39 characters.
                if ((name.Length + 2) > 40)
                {
                    Write(name, MessageType.Info);
                }
                else
                {
                    int tb = (40 - name.Length - 2) / 2;
                    Write(string.Empty.PadLeft(tb, '-') + " " + name + " " + string.Empty.PadLeft(tb, '-'), MessageType.Info);
                }
            }

            public void Sql(string statement)
            {
            }

            public void Sql(string statement, params object[] args)
            {
            }

            /// <summary>
            /// Returns null because no event tracking is kept; EndEvent ignores its argument as
            /// well.
            /// </summary>
            public object StartEvent(object input = null)
            {
                return null;
            }

            public void Warning(string message)
            {
                Write(message, MessageType.Warning);
            }

            public void Warning(string message, params object[] args)
            {
                Warning(string.Format(message, args));
            }

            /// <summary>
            /// Each call opens, appends and closes the file, so every entry is on disk even if
            /// initialization later fails.
            /// </summary>
            private void Write(string message, MessageType logType)
            {
                string txt = null;
                switch (logType)
                {
                    case MessageType.Info:
                        // Labels are padded to 8 characters so messages line up; a MessageType
                        // other than the three handled leaves the label empty.
                        txt = "Info".PadRight(8);
                        break;

                    case MessageType.Warning:
                        txt = "Warning".PadRight(8);
                        break;

                    case MessageType.Error:
                        txt = "Error".PadRight(8);
                        break;
                }
                // Uses local time in the general "G" format, unlike the UTC-based times used in
                // InitializeTenant.
                string log = $"{DateTime.Now.ToString("G")} - {txt}: {message}{Environment.NewLine}";
                File.AppendAllText(mLogFilePath, log);
            }
        }

        #endregion Log Class
    }
}
