/*
 * Manages company database entries in the current tenant's catalog and runs maintenance against
 * the SQL Server databases they point to. GetDBSourceInformation turns one catalog entry into a
 * DBSourceInfoResult that holds a decoded password plus the server version and the database's
 * compatibility level. The update and release methods start from that result. Each of them encodes
 * the password again with Base64Helper.Encrypt before connecting. ReadDatabaseCompatibility works
 * from the stored DatabaseInfo and passes its password unchanged. ApplySqlFixAndExtensionsSql
 * first runs the version-driven update (a structure update, a zipped fix package, or nothing),
 * then the customisation scripts under ExtensionPath, and ApplyfixEngineUpdateLog records the fix
 * package's last statement for error text.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.License;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Pellarex.Engines;

namespace Configurator
{
    /// <summary>
    /// Reads and writes catalog entries and applies update and custom SQL scripts to a company
    /// database.
    /// </summary>
    public class DBSourceDataLayer : DataLayerBase
    {
        #region Contructor
        // called via reflection!
        protected DBSourceDataLayer(string itemName) : base(itemName)
        { }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Inserts the entry, or updates it if it already exists. A failed lookup counts as not
        /// existing. Validation messages are returned without saving, and an empty list means
        /// success.
        /// </summary>
        internal MessageList UpdateDBSource(string dbSource, string dbSourceDescription, string database, string server, string user, string password)
        {
            var result = new MessageList();

            // ExecuteCheckEntity and ExecuteUpdate take no entity argument and act on the entity
            // this engine last read, so every field must be assigned before either is called.
            DBSourcesEngine engine = this.CreateEngine<DBSourcesEngine>("DBSources");
            DBSourcesEntity entity;
            bool exist = false;
            try
            {
                // Existence is checked against the current tenant's catalog only.
                exist = AppConfig.GetDBSource(dbSource, UserContextCore.Current.IdTenant) != null;
            }
            catch (Exception)
            {
                exist = false;
            }
            if (exist)
            {
                // Loads the stored entry by name, while the parameterless read below gives a new
                // blank entity to insert.
                entity = engine.ExecuteRead<DBSourcesEntity>(dbSource);
            }
            else
            {
                entity = engine.ExecuteRead<DBSourcesEntity>();
            }
            entity.DBSource = dbSource;
            entity.Description = dbSourceDescription;
            entity.Database = database;
            entity.Server = server;
            entity.User = user;
            entity.Password = password;
            MessageList messageList = new MessageList();
            // Validation fills messageList and sets IsValidated on the entity. Its messages are
            // copied to result only when validation fails, so messages from a passing check are
            // not returned.
            engine.ExecuteCheckEntity(messageList);
            if (entity.IsValidated == false)
            {
                result.AddRange(messageList);
                return result;
            }
            // Exceptions from the save are not caught here and reach the caller, while messages it
            // reports are returned.
            var updateResult =  engine.ExecuteUpdate();
            if (updateResult.HasMessages)
            {
                result.AddRange(updateResult.MessageList);
            }
            
            return result;
        }

        /// <summary>
        /// Returns true only when the tenant catalog lookup yields an entry.
        /// </summary>
        internal bool ExistDBSource(string dbSource)
        {
            var db = DataDBFactory.DBCreate();
            try
            {
                var temp = AppConfig.GetDBSource(dbSource, UserContextCore.Current.IdTenant);
                if (temp != null)
                {
                    return true;
                }
            }
            catch 
            {
                // Any lookup failure is reported as "not in the catalog".
                return false;
            }
            return false;
        }

        public DBSourceInfoResult GetDBSourceInformation(string dbSource)
        {
            DBSourceInfoResult info = new DBSourceInfoResult();
            // An empty or unknown name returns a blank result without connecting.
            if (string.IsNullOrEmpty(dbSource))
            {
                return info;
            }
            // Unlike ExistDBSource, a failing catalog lookup is not caught here and reaches the
            // caller.
            DatabaseInfo db = AppConfig.GetDBSource(dbSource, UserContextCore.Current.IdTenant);
            if (db != null)
            {
                info.Database = db.DatabaseName;
                info.Server = db.Server;
                info.User = db.User;
                // Returned decoded; callers must encode it again before connecting.
                info.Password = Base64Helper.Decrypt(db.Password);
                info.Description = db.Description;
                info.CommandTimeOut = db.CommandTimeOut;
                // This opens a connection to the target server, so an unreachable server makes the
                // whole call throw even though the catalog fields are already filled.
                ReadDatabaseCompatibility(info, db);
            }
            return info;
        }

        private void ReadDatabaseCompatibility(DBSourceInfoResult result, DatabaseInfo dbInfo)
        {
            string commandText = "SELECT SERVERPROPERTY('ProductVersion')";
            // Connects with the stored password exactly as read, still encoded, which is the form
            // the connection factory takes throughout this class.
            DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, dbInfo.Server, dbInfo.DatabaseName, dbInfo.User, dbInfo.Password);
            // ProductVersion "15.0.2000.5" gives "15" + "0" = 150, which matches
            // compatibility_level numbering: "11.0" gives 110.
            string[] versione = db.ExecuteScalar<string>(commandText).Split('.');
            // A version reply without any dot leaves a single part, and reading the second part
            // then throws.
            string productVersion = versione[0] + versione[1];
            result.ServerProductVersion = Convert.ToInt32(productVersion);
            // "10.50.x" would give 1050, but that server uses level 100.
            if (result.ServerProductVersion == 1050)
            {
                result.ServerProductVersion = 100;
            }
            commandText = "SELECT name, CONVERT(int, compatibility_level) as CompatibilityLevel FROM sys.databases where name = @Name";
            DataTable dt = new DataTable();
            // The database name is passed as a parameter, so names containing quotes need no
            // escaping.
            db.ExecuteRead(dt, commandText, new DataParameter("@Name", DataType.String, result.Database));
            // If the database is missing from sys.databases, DatabaseCompatibilityLevel is left
            // unset.
            if (dt.Rows.Count > 0)
            {
                // Only the first row is read; database names are unique on one SQL Server
                // instance, so at most one row matches.
                result.DatabaseCompatibilityLevel = DataTableHelper.GetField<int>(dt.Rows[0], "CompatibilityLevel");
            }
        }

        /// <summary>
        /// The password is expected already encoded, the form the connection helpers take, so
        /// callers encode the form's plain password before calling.
        /// </summary>
        public SQLServerPathsResult GetSQLServerPaths(string server, string user, string password)
        {
            SQLServerPathsResult result = new SQLServerPathsResult();
            try
            {
                DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, server, "master", user, password);
                // The paths are read through the master database, which every SQL Server instance
                // has, so no company database needs to exist yet.
                SQLServerPaths paths = DatabaseHelper.GetSQLServerPaths("master", server, user, password);
                result.BackupPath = paths.Backup;
                result.DataPath = paths.Data;
            }
            catch (Exception)
            {
                // On any failure both paths hold the failure text instead of throwing, so the form
                // shows it in place of a path.
                result.BackupPath = new TextItem("Connessione fallita !", -1).Text;
                result.DataPath = new TextItem("Connessione fallita !", -1).Text;
            }
            return result;
        }

        public ResultEntity ApplySqlFixAndExtensionsSql(string dbSourceName)
        {
            // Fix scripts run before customisation files; if the fix throws, the customisations do
            // not run.
            DBSourceInfoResult dbInfo = GetDBSourceInformation(dbSourceName);
            //applico pacchetto
            var result = ApplySqlFix(dbInfo);
            //applico estensione sql
            var extResult = ApplyExtensionSql(dbInfo);
            // The fix result is the one returned, and the customisation messages are merged into
            // it.
            result.MessageList.AddRange(extResult.MessageList);
            return result;
        }

        /// <summary>
        /// result carries the decoded password that GetDBSourceInformation returns, so it is
        /// encoded again for each connection below.
        /// </summary>
        public ResultEntity ApplySqlFix(DBSourceInfoResult result)
        {
            ResultEntity resultEntity = new ResultEntity();
            // appVersion is the running application's release, the value the database release is
            // compared with and moved to.
            string appVersion = Pellarex.EstroAF.Core.VersionHelper.ReadApplicationRelease();
            Pellarex.EstroAF.Core.VersionHelper.ReadAppConfigReleaseDatabase(null);
            string remoteDBVersion = VersionHelper.ReadDBReleaseDatabase(DataDBFactory.DBCreate(DataDBType.SqlServer, result.Server, result.Database, result.User, Base64Helper.Encrypt(result.Password), result.CommandTimeOut));
            // The VersionEnum returned chooses the branch below, and any value other than Release
            // or Fix ends with the up-to-date message.
            VersionEnum versionResult = Pellarex.EstroAF.Core.VersionHelper.CheckVersions(appVersion, remoteDBVersion, false);
            // Equal versions on a non-release database build are still treated as a fix package,
            // so the scripts are applied again.
            if (versionResult == VersionEnum.Nothing)
            {
                if (Pellarex.EstroAF.Core.VersionHelper.IsRelease(remoteDBVersion) == false)
                {
                    versionResult = VersionEnum.Fix;
                }
            }
            switch (versionResult)
            {
                case VersionEnum.Release:
                    {
                        // A Release difference runs the structure update action through its own
                        // engine, with the entity flagged as the application database.
                        var engine = (UpdateDBStructureEngine)Pellarex.EstroAF.Engines.Factory.EngineFactory.CreateActionView("UpdateDBStructure", null);
                        var entity = engine.ExecuteRead<UpdateDBStructureEntity>(null);
                        entity.IsApplicationDatabase = true;
                        var updateResult = engine.ExecuteAction("UpdateDBStructure");
                        // The engine's messages are kept, and the started notice is added only
                        // when none of them is an error.
                        if (updateResult.MessageList.Count > 0)
                        {
                            resultEntity.MessageList.Add(updateResult.MessageList);
                        }
                        if (resultEntity.MessageList.HasErrors == false)
                        {
                            resultEntity.MessageList.Add(new MessageItem("Aggiornamento base di dati avviata", -1));
                        }
                        break;
                    }
                case VersionEnum.Fix:
                    {
                        // The log keeps the last statement the fix package sends, which is used
                        // only if applying the package throws.
                        var updateLog = new ApplyfixEngineUpdateLog(resultEntity);
                        // Null when the package file is absent, which the whitespace check below
                        // treats as no package.
                        string updateDBZippedScriptFullPath = GetUpdateDBZippedScript();

                        // A missing fix package produces a warning only, not an error.
                        if (string.IsNullOrWhiteSpace(updateDBZippedScriptFullPath))
                        {
                            result.MessageList.Add(new MessageItem("Nessun file di aggiornamento presente", -1, MessageType.Warning));
                        }
                        else
                        {
                            try
                            {                                
                                // The catalog command timeout and appVersion, as the release to
                                // update to, are handed to the updater along with the encoded
                                // password.
                                DatabaseUpdaterFacade.ApplyZippedScript(result.Server, result.User, Base64Helper.Encrypt(result.Password), result.Database, updateDBZippedScriptFullPath, new ApplyZippedScriptOptions { Log = updateLog, UpdateRelease = true, UpdateToRelease = appVersion, CommandTimeout=result.CommandTimeOut});
                            }
                            catch (Exception ex)
                            {
                                // With no SQL statement logged, the original exception is rethrown
                                // unchanged. Otherwise it is wrapped with the last statement sent.
                                if (string.IsNullOrWhiteSpace(updateLog.LastSqlMessage))
                                {
                                    throw;
                                }

                                throw new Exception(string.Format("Lo script {0} ha generato l'errore {1}", updateLog.LastSqlMessage, ex.Message), ex);
                            }
                            // Reached only when the package was applied without throwing.
                            resultEntity.MessageList.Add(new MessageItem("Sono stati applicati gli script di aggiornamento alla versione {0}", -1, MessageType.Info, appVersion));
                        }                      

                        // Returns at once, and the return after the switch would give the same
                        // object.
                        return resultEntity;
                    }
                case VersionEnum.Nothing:
                default:
                    // Covers equal versions on a release database as well as any other VersionEnum
                    // value.
                    resultEntity.MessageList.Add(new MessageItem("Il database {0} è già aggiornato alla version {1}", -1, MessageType.Info, result.Database, appVersion));
                    break;
            }
            return resultEntity;
        }

        public ResultEntity ApplyExtensionSql(DBSourceInfoResult dbInfo)
        {
            ResultEntity resultEntity = new ResultEntity();
            // A missing ExtensionPath setting makes Path.Combine throw, since it rejects a null
            // part.
            string extensionSqlPath = System.IO.Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "Sql");
            // Without an Sql folder under ExtensionPath, nothing runs and the result is empty.
            if (System.IO.Directory.Exists(extensionSqlPath))
            {
                List<string> excludedList = new List<string>();
                //exclude.txt contiene l'elenco dei nomi dei file da escludere
                string excludeFile = System.IO.Path.Combine(extensionSqlPath, "exclude.txt");
                if (System.IO.File.Exists(excludeFile))
                {
                    // The whole file is read at once and split into lines, and a blank line adds
                    // an empty name that matches no file.
                    string contents = System.IO.File.ReadAllText(excludeFile);
                    string line = null;
                    using (System.IO.StringReader reader = new System.IO.StringReader(contents))
                    {
                        while ((line = reader.ReadLine()) != null)
                        {
                            // exclude.txt lists one file name per line. Both sides are trimmed and
                            // lowercased, so the match ignores case.
                            excludedList.Add(line.Trim().ToLower());
                        }
                    }
                }
                string sqlFileName = null;

                // A single connection is built once and reused for every file and every batch.
                DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, dbInfo.Server, dbInfo.Database, dbInfo.User, Base64Helper.Encrypt(dbInfo.Password), dbInfo.CommandTimeOut);
                // The first failing file stops the rest, and files already run stay applied.
                foreach (var sqlFilePath in System.IO.Directory.GetFiles(extensionSqlPath, "*.sql"))
                {
                    // Only the bare file name, lowercased, is compared with the exclusion list.
                    // Files run in the order Directory.GetFiles returns them, which the API does
                    // not promise to be alphabetical.
                    sqlFileName = new System.IO.FileInfo(sqlFilePath).Name.ToLower();
                    if (!excludedList.Contains(sqlFileName))
                    {
                        try
                        {
                            // Splits batches on lines that begin with GO, case-insensitive, and
                            // skips empty batches.
                            foreach (var singleCommandStatement in Regex.Split(System.IO.File.ReadAllText(sqlFilePath), "^GO", RegexOptions.IgnoreCase | RegexOptions.Multiline))
                            {
                                var commandStatement = singleCommandStatement.Trim();
                                if (!string.IsNullOrEmpty(commandStatement))
                                {
                                    // Each batch is sent as a separate command, because GO is a
                                    // client-side separator that SQL Server itself does not
                                    // accept.
                                    db.ExecuteCommand(commandStatement);
                                }
                            }
                        }
                        catch (System.Data.SqlClient.SqlException sqlEx)
                        {
                            // Adds the file name to the SQL error so the failing customisation can
                            // be found.
                            sqlEx.AddInfo("file di personalizzazione", sqlFileName);
                            throw sqlEx;
                        }
                        catch (Exception ex)
                        {
                            // Any other error, such as a file that cannot be read, is wrapped with
                            // the file name, and the original is kept as the inner exception.
                            throw new Exception(new TextItem("L'esecuzione del file {0} presente nelle personalizzazioni ha generato errore.", -1, sqlFileName).Text, ex);
                        }
                    }
                }
            }
            return resultEntity;
        }

        /// <summary>
        /// Looks the entry up in the catalog first, then reads the release using the catalog's
        /// command timeout.
        /// </summary>
        public string GetDBRelease(string dbSourceName)
        {
            DBSourceInfoResult dbInfo = GetDBSourceInformation(dbSourceName);
            return Pellarex.EstroAF.Core.VersionHelper.ReadDBReleaseDatabase(DataDBFactory.DBCreate(DataDBType.SqlServer, dbInfo.Server, dbInfo.Database, dbInfo.User, Base64Helper.Encrypt(dbInfo.Password),dbInfo.CommandTimeOut));            
        }

        /// <summary>
        /// Works from information already loaded and connects without passing a command timeout.
        /// </summary>
        public string GetDBRelease(DBSourceInfoResult dbSourceInfo)
        {
            return Pellarex.EstroAF.Core.VersionHelper.ReadDBReleaseDatabase(DataDBFactory.DBCreate(DataDBType.SqlServer, dbSourceInfo.Server, dbSourceInfo.Database, dbSourceInfo.User, Base64Helper.Encrypt(dbSourceInfo.Password)));
        }

        #endregion

        /// <summary>
        /// Esegue il SQL per allineare la compatibilità del database on quella del SQL Server.
        /// </summary>
        public void SetCompatibilityLevel(DataDB db, string databaseName, int serverProductVersion)
        {
            // Closing brackets are doubled so the name stays inside the bracketed identifier, and
            // a null name becomes empty.
            string sql = string.Format("ALTER DATABASE [{0}] SET COMPATIBILITY_LEVEL = {1}", (databaseName ?? string.Empty).Replace("]", "]]"), serverProductVersion);
            // The level is written as a plain integer, so a server version of 150 produces
            // COMPATIBILITY_LEVEL = 150.
            db.ExecuteCommand(sql);
        }

        #region Private methods
        /// <summary>
        /// Parses major.minor.build: "10.2.345" gives 10, 2, 345 and true, and "10.2" gives false
        /// with all three left at int.MinValue. RemoveEmptyEntries makes "10..2.345" parse like
        /// "10.2.345". When one part fails, TryParse has set that output to 0 while later ones stay
        /// int.MinValue, and a null text throws.
        /// </summary>
        private bool ExtractVersionFromText(string versionText, out int majorNumber, out int minorNumber, out int buildNumber)
        {
            majorNumber = int.MinValue;
            minorNumber = int.MinValue;
            buildNumber = int.MinValue;

            string[] versionPieces = versionText.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (versionPieces.Length != 3)
            {
                return false;
            }

            if (!int.TryParse(versionPieces[0], out majorNumber))
            {
                return false;
            }

            if (!int.TryParse(versionPieces[1], out minorNumber))
            {
                return false;
            }

            return int.TryParse(versionPieces[2], out buildNumber);
        }

        private string GetUpdateDBZippedScript()
        {
            // Fixed location under ServerFilesPath; returns null when the package is absent.
            string fixZipPackageFullPath = System.IO.Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], @"Fix\Sql\FixDb.zip");
            if (System.IO.File.Exists(fixZipPackageFullPath))
            {
                return fixZipPackageFullPath;
            }

            return null;
        }

        #endregion
    }

    /// <summary>
    /// Keeps only the last SQL statement sent, for error messages; every other callback is ignored.
    /// </summary>
    internal class ApplyfixEngineUpdateLog : IDatabaseUpdaterLog
    {
        /// <summary>
        /// Null until the updater reports its first statement.
        /// </summary>
        internal string LastSqlMessage { get { return mLastSqlMessage; } }
        #region Private Members
        private ResultEntity mResultEntity;
        private string mLastSqlMessage;
        #endregion

        #region Constructor
        internal ApplyfixEngineUpdateLog(ResultEntity resultEntity)
        {            
            mResultEntity = resultEntity;
        }
        #endregion

        public object StartEvent(object input = null)
        {
            return null;
        }

        public void EndEvent(bool successed)
        {
        }

        public void Section(string name)
        {
        }

        public void Info(string message, params object[] args)
        {
        }

        public void Info(string message)
        {
        }

        public void Warning(string message)
        {
        }

        public void Warning(string message, params object[] args)
        {
        }

        public void Sql(string statement)
        {
            // Each call overwrites the previous statement, so after a failure it holds the last
            // one sent.
            mLastSqlMessage = statement;
        }

        public void Sql(string statement, params object[] args)
        {
            // The statement is formatted with its arguments before being stored, and a placeholder
            // beyond the supplied args makes string.Format throw a FormatException during the
            // updater's call.
            mLastSqlMessage = string.Format(statement, args);
        }

        public void Error(string type, string step, Exception ex)
        {
        }

        public void Error(string message)
        {
        }
    }
}
