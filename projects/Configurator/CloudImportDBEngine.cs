/*
 * Imports an application database from an uploaded archive, either creating a new database and
 * registering it as a new DBSource, or replacing the database behind an existing source. The
 * caller first sends the file in parts through SendFile, getting back a temporary directory to
 * resend with each part. StartImport then queues the long work on the thread pool and returns at
 * once with the name of a temporary log table. The background job writes one row there when it
 * ends, and the caller polls CheckStatus, which reads the newest row.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Pellarex.Engines;
using Pellarex;

namespace Configurator
{
    public class CloudImportDBEngine : ActionViewEngineBase
    {
        #region Constructor

        private CloudImportDBEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Properties

        private CloudImportDBEntity Entity
        {
            get { return (CloudImportDBEntity)mEntity; }
        }

        #endregion

        #region Methods

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // Stored in mEntity so the typed Entity property reads the loaded data.
            mEntity = base.Read(param);

            bool cloudPremise = false;
            // A missing or unparseable CloudPremise setting leaves cloudPremise false, which keeps
            // the create-new option disabled.
            if (ConfigurationManager.AppSettings["CloudPremise"] != null)
                bool.TryParse(ConfigurationManager.AppSettings["CloudPremise"], out cloudPremise);

            Entity.EnableCreateNewDatabase = cloudPremise;
            Entity.TableList = GetProductTables(); ;
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            TempTable tempTable;
            var result = new ResultEntity();
            switch (actionName)
            {
                case "SendFile":
                    try
                    {
                        // A directory sent back by the caller is accepted only inside the system
                        // temp path. An empty value marks the first part, and a fresh folder named
                        // by a GUID is created for it.
                        var tmpDir = CheckUploadDirectory(Entity.ServerTMPDirectory);
                        var serverFileName = string.Empty;
                        if (string.IsNullOrEmpty(tmpDir))
                        {
                            tmpDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                            if (!Directory.Exists(tmpDir))
                                Directory.CreateDirectory(tmpDir);
                        }

                        serverFileName = Path.Combine(tmpDir, CheckFileName(Entity.ZippedApplicationDB));

                        // Only part 1 removes a file already at that path; later parts are written
                        // to the same path by SaveToDisk.
                        if (File.Exists(serverFileName) && Entity.FilePart.Part == 1)
                            File.Delete(serverFileName);

                        // Returned so the caller sends the same directory with its next part.
                        result.Data.Add("ServerTMPDirectory", tmpDir);

                        Entity.FilePart.SaveToDisk(serverFileName);
                    }
                    catch (Exception) 
                    {
                        // Clearing it before rethrowing means the entity no longer points at the
                        // directory used for the failed part.
                        Entity.ServerTMPDirectory = string.Empty;
                        throw;
                    }
                    break;
                case "StartImport":
                    // Directory and file name are checked on the request thread, so bad input
                    // fails before any work is queued.
                    var importDirectory = CheckUploadDirectory(Entity.ServerTMPDirectory);
                    var importFileName = CheckFileName(Entity.FileName);
                    // SELECT INTO with WHERE 1=0 copies only the shape, giving an empty table with
                    // a Log and a Success column.
                    var strSelect = string.Format("SELECT CONVERT(varchar(max), '') as Log, convert(bit, 0) as Success INTO {0} WHERE 1=0", TempTableEngine.TablePlaceHolder);
                    tempTable = TempTableEngine.Create<CloudImportDBLogItemEntity>(mItemName, strSelect, "CloudImportLogTable", null, true);
                    // The LOG column is explicitly widened to VARCHAR(MAX) so long import logs
                    // fit.
                    TempDBExt.ExecuteCommandOnTempdb(DataDBFactory.DBCreate(), $"ALTER TABLE {tempTable.TableName} ALTER COLUMN [LOG] VARCHAR(MAX)");
                    // The work runs on the thread pool. Action returns immediately, and the
                    // outcome is known only through the log table.
                    ThreadPoolHelper.QueueUserWorkItem((a) =>
                        {
                            var fileName = Path.Combine(importDirectory, importFileName);
                            // Entity.Timeout is multiplied by 60, so 5 gives 300, and that value
                            // is used as both the command and the connection timeout.
                            var timeout = Entity.Timeout *60;
                            var stringLog = new StringLog(true);
                            string backupDBName = null;
                            bool restoreFromBackup = false;
                            try
                            {
                                if (Entity.CreateNew)
                                {
                                    var createOptions = new CreateOptions()
                                    {
                                        CommandTimeout = timeout,
                                        ConnectionTimeout = timeout,
                                        Log = stringLog,
                                        ConnectionTestRetryNumber = 6,
                                        ConnectionTestRetryDelay = 10,
                                        DatabaseEdition = DatabaseEdition.AzureP1,
                                        ElasticPoolName = GetElasticPoolName(Entity.ServerTo)
                                    };

                                    stringLog.Info("Inizio creazione database applicativo ");
                                    // Here the password goes through Base64Helper.Encrypt, while
                                    // the existing-source branch passes database.Password
                                    // unchanged.
                                    DatabaseUpdaterFacade.Create(Entity.ServerTo, Entity.UserTo, Base64Helper.Encrypt(Entity.PasswordTo), Entity.DatabaseTo, fileName, createOptions);
                                    stringLog.Info("Creazione database applicativo: Terminata ");

                                    MessageList messageList = new MessageList();
                                    // Registering a new source is optional. With an empty
                                    // NewDBSource, messageList stays empty and the flow goes
                                    // straight to the fix step.
                                    if (!string.IsNullOrEmpty(Entity.NewDBSource))
                                    {
                                        var dbSourceDataLayer = CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");
                                        stringLog.Info("Inserimento nuova Azienda nell'anagrafica delle aziende ");
                                        messageList = dbSourceDataLayer.UpdateDBSource(Entity.NewDBSource, Entity.NewDescription, Entity.DatabaseTo, Entity.ServerTo, Entity.UserTo, Entity.PasswordTo);
                                        result.MessageList.AddRange(messageList);
                                        // Every message in result.MessageList, not only errors, is
                                        // written to the log at error level.
                                        foreach (var messageItem in result.MessageList)
                                        {
                                            stringLog.Error(messageItem.Text);
                                        }

                                        stringLog.Info("Inserimento nuova Azienda nell'anagrafica delle aziende: Terminato ");
                                    }

                                    if (messageList.HasErrors)
                                    {
                                        LogTableWrite(tempTable.TableName, stringLog.GetAll(), false);
                                    }
                                    else
                                    {
                                        // On success the row carries an empty log and Success
                                        // true. On failure the full log text is stored with
                                        // Success false.
                                        if (ApplyLastFixIfNeeded(tempTable, stringLog, Entity.NewDBSource))
                                            LogTableWrite(tempTable.TableName, "", true);
                                        else
                                            LogTableWrite(tempTable.TableName, stringLog.GetAll(), false);
                                    }
                                }
                                else
                                {
                                    var database = AppConfig.GetDBSource(Entity.ExistingDBSource, UserContextCore.Current.IdTenant);
                                    DataDBFactory.DBCreate(database);

                                    // Renaming and existence checks run through master on the same
                                    // server, using the source's own credentials.
                                    var dbMaster = DataDBFactory.DBCreate(DataDBType.SqlServer,
                                        database.Server,
                                        "master",
                                        database.User,
                                        database.Password);

                                    // Set before the rename, so any failure from here until
                                    // creation finishes triggers the restore in the catch block.
                                    restoreFromBackup = true;
                                    var checkExistDataTable = new DataTable();
                                    // Marks the source as updating for the whole replacement; the
                                    // finally block clears the flag again.
                                    AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.ExistingDBSource, true, true);
                                    dbMaster.ExecuteRead(checkExistDataTable, "SELECT * FROM sys.sysdatabases where name = @Name",
                                        new DataParameter("@Name", DataType.String, database.DatabaseName));
                                    // The database is renamed aside only when both the
                                    // sysdatabases lookup and DatabaseHelper.ExistDB find it.
                                    if (checkExistDataTable.Rows.Count > 0 && DatabaseHelper.ExistDB(dbMaster, database.DatabaseName))
                                    {
                                        // The backup name is the original name, an underscore, and
                                        // the converted UTC time in the sortable s pattern
                                        // yyyy-MM-ddTHH:mm:ss.
                                        backupDBName = database.DatabaseName + "_" + DateTime.UtcNow.ToIt().ToString("s");
                                        stringLog.Info("Rinomino il database " + database.DatabaseName + " in " + backupDBName);
                                        DatabaseHelper.RenameDatabase(dbMaster, database.DatabaseName, backupDBName);
                                    }

                                    var createOptions = new CreateOptions()
                                    {
                                        CommandTimeout = timeout,
                                        ConnectionTimeout = timeout,
                                        Log = stringLog,
                                        ConnectionTestRetryNumber = 6,
                                        ConnectionTestRetryDelay = 10,
                                        DatabaseEdition = DatabaseEdition.AzureP1,
                                        ElasticPoolName = GetElasticPoolName(database.Server)
                                    };
                                    stringLog.Info("Inizio creazione database applicativo ");
                                    // The new database takes the original name, which the rename
                                    // has just freed.
                                    DatabaseUpdaterFacade.Create(database.Server, database.User, database.Password, database.DatabaseName, fileName, createOptions);
                                    stringLog.Info("Creazione database applicativo: Terminata ");

                                    // Cleared once creation succeeds. From here on, an exception
                                    // from the fix step is logged but the new database is kept.
                                    restoreFromBackup = false;

                                    if (ApplyLastFixIfNeeded(tempTable, stringLog, Entity.ExistingDBSource))
                                        LogTableWrite(tempTable.TableName, "", true);
                                    else
                                        LogTableWrite(tempTable.TableName, stringLog.GetAll(), false);
                                }
                            }
                            catch (Exception ex)
                            {
                                stringLog.Error(ExceptionHelper.ToString(ex));

                                // The restore applies only in existing-source mode and only when
                                // creation did not complete. With no backup name, there was no old
                                // database to bring back.
                                if (!Entity.CreateNew && restoreFromBackup)
                                {
                                    if (!string.IsNullOrEmpty(backupDBName))
                                    {
                                        stringLog.Info("Ripristino del database di origine");
                                        var database = AppConfig.GetDBSource(Entity.ExistingDBSource, UserContextCore.Current.IdTenant);
                                        var masterDB = DataDBFactory.DBCreate(DataDBType.SqlServer,
                                            database.Server,
                                            "master",
                                            database.User,
                                            database.Password);

                                        var checkExistBackupDataTable = new DataTable();
                                        masterDB.ExecuteRead(checkExistBackupDataTable, "SELECT * FROM sys.sysdatabases where name = @Name",
                                            new DataParameter("@Name", DataType.String, backupDBName));

                                        stringLog.Info("Rilevato dabase backup " + backupDBName);

                                        // The rename back runs only if the backup copy is still
                                        // present; ChangeToOriginalName then waits for the
                                        // original name to become free.
                                        if (checkExistBackupDataTable.Rows.Count > 0)
                                        {
                                            ChangeToOriginalName(backupDBName, database.DatabaseName, masterDB, stringLog);
                                        }
                                    }
                                    else
                                    {
                                        stringLog.Info("Nessun database da ripristinare");
                                    }
                                }
                                // Any failure ends with one row holding Success false and the full
                                // log.
                                LogTableWrite(tempTable.TableName, stringLog.GetAll(), false);
                            }
                            finally
                            {
                                // Runs on every outcome, so the updating flag set before the
                                // replacement is cleared here.
                                AppConfig.SetUpdatingFlag(UserContextCore.Current.IdTenant, Entity.ExistingDBSource, false, true);

                                // The uploaded archive and its whole directory are removed whether
                                // or not the import succeeded.
                                if (File.Exists(fileName))
                                    File.Delete(fileName);
                                if (Directory.Exists(importDirectory))
                                    Directory.Delete(importDirectory, true);

                                try
                                {
                                    var ci = DateTime.UtcNow.ToIt();
                                    // A copy of the log is also saved as a text file under
                                    // ServerFilesPath/Log/CloudImportDB/ExistingDBSource, named
                                    // from the converted UTC time.
                                    var path = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], "Log", "CloudImportDB", Entity.ExistingDBSource);
                                    SetupHelper.FolderCreate(path);
                                    File.WriteAllText(Path.Combine(path, DateHelper.ToHMS(ci) + ".txt"), stringLog.GetAll());
                                }
                                catch (Exception ex)
                                {
                                    File.WriteAllText("c:\\_onda\\errore.txt", Pellarex.EstroAF.ExceptionHelper.ToString(ex));
                                }
                            }
                        }, null);
                    // The upload directory is cleared in the response, because the background job
                    // deletes it.
                    result.Data.Add("ServerTMPDirectory", string.Empty);
                    result.Data.Add("CloudImportLogTable", tempTable.TableName);
                    break;
                case "LoadDBSourceInfo":
                    var dbSourceLayer = CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");
                    // Returns the data layer's result as it is, not the local result.
                    return dbSourceLayer.GetDBSourceInformation(Entity.ExistingDBSource);
                case "CheckDBSourceAlreadyExists":
                    if (!string.IsNullOrEmpty(Entity.NewDBSource))
                    {                        
                        var dbSourceDataLayer = CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");
                        if (dbSourceDataLayer.ExistDBSource(Entity.NewDBSource))
                        {
                            // The message is bound to the DBSource field so the caller can show it
                            // beside that input.
                            MessageItem messageItem = new MessageItem("L'Azienda \"{0}\" è già registrata a catalogo! Inserire un'altro nominativo !", -1, "DBSource", MessageType.Error, Entity.NewDBSource);
                            result.MessageList.Add(messageItem);
                        }
                    }
                    break;
                case "CheckStatus":
                    var query = new System.Text.StringBuilder();
                    query.Append("SELECT TOP 1 * ");
                    query.AppendFormat("FROM {0} ", Entity.CloudImportLogTable);
                    query.Append("ORDER BY IdColumn DESC ");
                    // The table name comes from the caller, so it is put into SQL only when it
                    // matches the allowed pattern. Otherwise nothing is read, and the status
                    // reports that the job has not ended.
                    var entity = IsSafeTableName(Entity.CloudImportLogTable)
                        ? DataDBFactory.DBCreate().ExecuteRead<CloudImportDBLogItemEntity>(query.ToString())
                        : null;
                    if (entity != null)
                    {
                        // A success row gives OperationEnded true and ErrorOccurred false. A
                        // failure row gives OperationEnded false and ErrorOccurred true, so the
                        // caller must check both flags to know the job has finished.
                        result.Data.Add("OperationEnded", entity.Success);
                        result.Data.Add("ErrorOccurred", !entity.Success);
                        // Line breaks are replaced with the [@rn] marker before the log is
                        // returned.
                        result.Data.Add("LogContent", entity.Log.Replace(Environment.NewLine, "[@rn]"));
                    }
                    else
                    {
                        // With no row read, both flags are false, which the caller treats as still
                        // running.
                        result.Data.Add("OperationEnded", false);
                        result.Data.Add("ErrorOccurred", false);
                    }
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Empty input passes through so SendFile can create a new folder. Otherwise the path is
        /// resolved and must lie strictly below the temp root, which ends with exactly one
        /// separator. With a temp root of C:\Temp\, C:\Temp\abc passes, C:\Temp itself fails the
        /// length check, and C:\Temp\..\Windows resolves to C:\Windows and fails.
        /// </summary>
        private static string CheckUploadDirectory(string directory)
        {
            if (string.IsNullOrEmpty(directory))
                return directory;

            var root = Path.GetFullPath(Path.GetTempPath()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(directory);
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) || fullPath.Length <= root.Length)
                throw new UnauthorizedAccessException("Cartella temporanea non valida");

            return fullPath;
        }

        /// <summary>
        /// Accepts only a bare file name. For example, a/b.zip fails because Path.GetFileName
        /// returns b.zip, and . or .. are refused outright.
        /// </summary>
        private static string CheckFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || Path.GetFileName(fileName) != fileName || fileName == "." || fileName == "..")
                throw new ArgumentException("Nome file non valido");

            return fileName;
        }

        private static bool IsSafeTableName(string tableName)
        {
            // Allows letters, digits, underscore, #, dot, square brackets and hyphen, which covers
            // names such as #Log or [dbo].[T1].
            return !string.IsNullOrEmpty(tableName) && Regex.IsMatch(tableName, @"^[\w#.\[\]-]+$");
        }

        /// <summary>
        /// Renames actualName back to originalName once no database holds originalName. Each busy
        /// check waits 30 seconds and tries again, up to 11 checks and 300 seconds of waiting,
        /// after which it only logs that the restore was not possible.
        /// </summary>
        private static void ChangeToOriginalName(string actualName, string originalName, DataDB masterDB, IDatabaseUpdaterLog log, int retry = 0)
        {
            var checkBackupDataTable = new DataTable();
            masterDB.ExecuteRead(checkBackupDataTable, "SELECT * FROM sys.sysdatabases where name = @Name",
                new DataParameter("@Name", DataType.String, originalName));
            if (checkBackupDataTable.Rows.Count == 0)       // Nome libero
            {
                log?.Info("Rinomino database " + actualName + " in " + originalName);
                DatabaseHelper.RenameDatabase(masterDB, actualName, originalName);
            }
            else
            {
                log?.Info(string.Format("Tentativo {0}: il database {1} è ancora presente", retry + 1, originalName));
                if (retry < 10)
                {
                    // Attendo 30 secondi se è in deleting il database è cancellato
                    Thread.Sleep(30000);
                    ChangeToOriginalName(actualName, originalName, masterDB, log, ++retry);
                }
                else
                {
                    log?.Info("Non è possibile eseguire il ripristino del database backup");
                }
            }
        }

        /// <summary>
        /// Reads the entry names in AppDBNew.zip under BackupNetworkPath; an entry such as
        /// /Data/Customers.dat becomes customers.
        /// </summary>
        List<string> GetProductTables()
        {
            //Mi interessano i dati delle tabelle, che hanno estensione dat nella cartella /data
            return ZipHelper.List(Path.Combine(ConfigurationManager.AppSettings["BackupNetworkPath"], "AppDBNew.zip")).Where(a => a.StartsWith("/Data/") && a.EndsWith(".dat")).Select(a => a.Replace("/Data/", "").Replace(".dat", "").ToLower()).ToList();
        }

        /// <summary>
        /// Takes the first label of the server host name and appends pool, so myserver.example.net
        /// gives myserverpool.
        /// </summary>
        string GetElasticPoolName(string server)
        {
            return $"{server.Split('.')[0]}pool";
        }

        // Return: TRUE NON SONO STATI RILEVATI ERRORI
        bool ApplyLastFixIfNeeded(TempTable table, StringLog stringLog, string dbSource)
        {
            // Fixes run only when CheckVersions, comparing the application release with the
            // database release, returns Release. Any other outcome returns true without changes.
            var releaseApp = VersionHelper.ReadApplicationRelease();
            var serverConfig = AppConfig.GetDBSource(dbSource, UserContextCore.Current.IdTenant);
            var db = DataDBFactory.DBCreate(DataDBType.SqlServer, serverConfig.Server, serverConfig.DatabaseName, serverConfig.User, serverConfig.Password);
            var releaseDatabase = VersionHelper.ReadDBReleaseDatabase(db);
            var version = VersionHelper.CheckVersions(releaseApp, releaseDatabase, false);

            if (version == VersionEnum.Release)
            {
                var resultFix = CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer").ApplySqlFixAndExtensionsSql(dbSource);
                if (resultFix.HasMessages)
                {
                    foreach (var message in resultFix.MessageList)
                    {
                        // Each fix message is copied to the log at the matching level; anything
                        // other than Error or Warning is logged as Info.
                        switch (message.Type)
                        {
                            case MessageType.Error:
                                stringLog.Error(message.Text);
                                break;
                            case MessageType.Warning:
                                stringLog.Warning(message.Text);
                                break;
                            default:
                                stringLog.Info(message.Text);
                                break;
                        }
                    }

                    // Returns false only when an error message came back; warnings alone still
                    // count as success.
                    return !resultFix.MessageList.HasErrors;
                }
            }
            return true;
        }

        void LogTableWrite(string tableName, string log, bool success)
        {
            // The log text and the flag go in as parameters, while the table name is the one
            // StartImport created and handed to the caller.
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("Log", DataType.String, log));
            parameters.Add(new DataParameter("Success", DataType.Boolean, success));
            DataDBFactory.DBCreate().ExecuteCommand($"INSERT INTO {tableName}(Log, Success) VALUES(@Log, @Success)", parameters);
        }
        #endregion
    }
}
