/*
 * Keeps a running text log of a mirror-table sync, forwards each message to an optional callback,
 * and decides whether a failure should be treated as transient. A failure first goes through the
 * public SafeAnalizeException (directly or via the exception overload of SendLog), which stores
 * the tenant, master, slave and log database in fields. It then classifies the error, counts
 * repeats per master/slave pair and writes a database log row plus a notification.
 * SafeStoreLogOnDisk separately dumps the accumulated text to a per-pair folder. Every persistence
 * step swallows its own exceptions, so logging failures never reach the sync code.
 */
using Pellarex.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

using MirrorTableSync.Entity;

using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MirrorTableSync.Engine
{
	public class MirrorTableLogEngine
	{
		/// <summary>
		/// Receives error-level copies of messages; its accumulated text becomes the ErrorMessage
		/// of each stored log row.
		/// </summary>
		private StringLog mLog;
		private MirrorTableParameterEntity mParameter;
		/// <summary>
		/// Captured in the constructor, so callback posts run on the synchronization context of the
		/// thread that created the engine.
		/// </summary>
		private AsyncOperation mAsyncOperation;

		private DataDB mDataDbLog;
		/// <summary>
		/// Context for SaveLog; holds -1 and empty names until the public SafeAnalizeException sets
		/// them.
		/// </summary>
		private int mIDTenant = -1;
		private string mMasterName = string.Empty;
		private string mSlaveName = string.Empty;

		/// <summary>
		/// Keyed by "master#slave", so repeated transient failures are counted per pair rather than
		/// per exception type.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, TransientError> mTransientErrors = new System.Collections.Generic.Dictionary<string, TransientError>();


        /// <summary>
        /// Collects every message sent through SendLog; SafeStoreLogOnDisk writes it out and
        /// InitLog empties it.
        /// </summary>
        private StringBuilder mLogBuilder = new StringBuilder();

        public MirrorTableLogEngine(MirrorTableParameterEntity parameter)
        {
            mParameter = parameter;
            mLog = new StringLog(true);
            mAsyncOperation = AsyncOperationManager.CreateOperation(null);
            InitLog();
        }

        public void InitLog()
        {
            mLogBuilder.Clear();
        }

        /// <summary>
        /// Routes by level: Info and Custom share one call, and any other level skips the StringLog
        /// but is still forwarded by SendLog.
        /// </summary>
        private void Log(StringLog log, string message, bool verbose, LogLevel logLevel = LogLevel.Info)
        {
            switch (logLevel)
            {
                case LogLevel.Info:
                case LogLevel.Custom:
                    log?.Info(message);
                    break;

                case LogLevel.Warning:
                    log?.Warning(message);
                    break;

                case LogLevel.Error:
                    log?.Error(message);
                    break;

                case LogLevel.SectionTitle:
                    log?.Section(message);
                    break;
            }

            SendLog(message, verbose, logLevel);
        }

        public void SendLog(string message, bool verbose, LogLevel logLevel = LogLevel.Info)
        {
            mLogBuilder.AppendLine(message);

            if (mParameter?.SyncLogDelegate != null)
            {
                // Post marshals the callback through the captured operation; the message travels
                // as the state object and is cast back.
                mAsyncOperation.Post(x =>
                {
                    mParameter.SyncLogDelegate((string)x, verbose);
                }, message);

            }
        }

        public void SendLog(bool verbose, Exception ex, DateTime syncStart, int idTenant, string masterName, string slaveName, DataDB dataDBAppConfig, LogLevel logLevel = LogLevel.Info)
        {
            mLogBuilder.AppendLine(ex.Message);

            if (mParameter.SyncLogDelegate != null)
            {
                mAsyncOperation.Post(x =>
                {
                    mParameter.SyncLogDelegate((string)x, verbose);
                }, ex.Message);
            }

            SafeAnalizeException(ex, syncStart, idTenant, masterName, slaveName, dataDBAppConfig);
        }

        /// <summary>
        /// The context fields must be assigned before the private overload runs, because SaveLog
        /// and DeleteOldLog read them. The transient result is not returned here.
        /// </summary>
        public void SafeAnalizeException(Exception ex, DateTime syncStart, int idTenant, string masterName, string slaveName, DataDB dataDBAppConfig)
        {
            mIDTenant = idTenant;
            mMasterName = masterName;
            mSlaveName = slaveName;
            mDataDbLog = dataDBAppConfig;
            SafeAnalizeException(ex, syncStart, mLog);
        }

        private bool SafeAnalizeException(Exception ex, DateTime syncStart, StringLog log)
        {
            bool isTransient = false;

            try
            {
                var text = ExceptionHelper.ToString(ex);
                Log(log, text, false, LogLevel.Error);

                var aggrEx = ex as AggregateException;
                // A cancelled task wrapped in an AggregateException counts as transient.
                if (aggrEx != null && aggrEx.InnerException is TaskCanceledException)
                {
                    isTransient = true;
                }

                if (ex is HttpRequestException)
                {
                    var x = ex.InnerException as WebException;
                    if (x != null)
                    {
                        if (x.Status == WebExceptionStatus.NameResolutionFailure || x.Status == WebExceptionStatus.ConnectFailure || x.Status == WebExceptionStatus.ConnectionClosed || x.Status == WebExceptionStatus.Timeout || x.Status == WebExceptionStatus.ProxyNameResolutionFailure || x.Status == WebExceptionStatus.UnknownError)
                        {
                            isTransient = true;
                        }
                        else
                        {
                            isTransient = false;
                        }
                    }
                }

                var sqlEx = ex as SqlException;
                if (sqlEx != null)
                {
                    // Any other SQL error number leaves the earlier result unchanged.
                    if (sqlEx.Number == 40197 || sqlEx.Number == 10054 /* TCP provider*/ || sqlEx.Number == 9001 /* log full */ || sqlEx.Number == -2 /* timeout */ )
                    {
                        isTransient = true;
                    }
                }

                // Runs last, so it overrides any earlier transient classification.
                if (ex is DbFullException)
                {
                    isTransient = false;
                }

                if (isTransient)
                {
                    var key = mMasterName + "#" + mSlaveName;
                    if (!mTransientErrors.ContainsKey(key))
                    {
                        mTransientErrors.Add(key, new TransientError
                        {
                            Count = 1,
                            Exception = text
                        });
                        SaveLog(syncStart, log);
                    }
                    else
                    {
                        // Trace: the first failure stores Count 1 and later ones raise it to 6.
                        // The seventh consecutive transient failure for the pair finds Count 6, is
                        // reported as non-transient and removes the entry, so counting starts
                        // over.
                        if (mTransientErrors[key].Count > 5)
                        {
                            isTransient = false;
                            mTransientErrors.Remove(key);
                            SaveLog(syncStart, log);
                        }
                        else
                        {
                            mTransientErrors[key].Count++;
                            SaveLog(syncStart, log);
                        }
                    }
                }
                else
                {
                    SaveLog(syncStart, log);
                }
            }
            catch (Exception)
            {
            }

            return isTransient;
        }

        private void SaveLog(DateTime syncStart, StringLog log)
        {
            SafeSaveLog(syncStart, log.GetAll());
        }

        private void SafeSaveLog(DateTime syncStart, string logText)
        {
            try
            {
                DeleteOldLog();
                StoreSyncDataCompletedRecord(logText);

                // Inserted after the database row on every stored failure, including transient
                // ones.
                AppConfig.InsertNotification(mIDTenant, NotificationCategory.System, new TextItem($"La sincronizzazione del db slave {mSlaveName} con il db master {mMasterName} è andata in errore"), "");
            }
            catch (Exception)
            {
            }
        }

        private void DeleteOldLog()
        {
            // Filters only by date, so rows older than 14 days are removed for all tenants and
            // pairs, not just the current one.
            mDataDbLog.ExecuteCommand("DELETE FROM [LogMirrorTables] WHERE [ErrorDate] <= @Date", new DataParameter("Date", DataType.Date, DateTime.UtcNow.ToIt().AddDays(-14)));
        }

        private void StoreSyncDataCompletedRecord(string logText)
        {
            var record = new LogMirrorTablesEntity
            {
                ID = GetNextCounter("LogMirrorTables"),
                IDTenant = mIDTenant,
                DBSourceMaster = mMasterName,
                DBSourceSlave = mSlaveName,
                ErrorDate = DateTime.Now.ToIt(),
                ErrorMessage = logText,
                SysRelease = "",
                State = EntityState.Added
            };
            mDataDbLog.ExecuteUpdate(record, "select * from LogMirrorTables");
        }

        protected int GetNextCounter(string tableName)
        {
            var result = 0;
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@TableName", DataType.String, tableName));
            // Index 1 is read below, so this output parameter must stay the second one added.
            parameters.Add(new DataParameter("@RetValue", DataType.Int, result, StoredProcedureDirection.Output));
            mDataDbLog.ExecuteStoredProc($"SYSGetNextCounter", parameters);

            result = (int)parameters[1].Value;
            return result;
        }

        public void SafeStoreLogOnDisk(string masterName, string slaveName, int idTenant)
        {
            try
            {
                var locationPath = GetSyncDataCompleteRecordLocation(masterName, slaveName, idTenant.ToString());

                // delete old log files
                string[] files = System.IO.Directory.GetFiles(locationPath);

                foreach (string file in files)
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(file);
                    // Uses file creation time: anything created more than two days ago in this
                    // pair's folder is deleted before the new file is written.
                    if (fi.CreationTime < DateTime.Now.AddDays(-2))
                        fi.Delete();
                }
                // The name follows the pattern yyyyMMddHHmmss_master_slave.txt; for master "A" and
                // slave "B" it is the timestamp followed by "_A_B.txt". The whole name is then
                // cleaned of forbidden characters.
                var filename = DateTime.UtcNow.ToIt().ToString("yyyyMMddHHmmss") + "_" + masterName + "_" + slaveName + ".txt";
                filename = FileHelper.RemoveForbiddenCharacters(filename);
                // The builder is not cleared here, so a later call writes the same text again
                // unless InitLog runs first.
                System.IO.File.WriteAllText(System.IO.Path.Combine(locationPath, filename), mLogBuilder.ToString());
            }
            catch (Exception)
            {
            }
        }

        private string GetSyncDataCompleteRecordLocation(string masterName, string slaveName, string idTenant)
        {
            // Resolves to ServerFilePath\Log\MirrorTable\{tenant}_{master}_{slave}, and the folder
            // is created if it is missing.
            var locationPath = System.IO.Path.Combine(mParameter.ServerFilePath, "Log", "MirrorTable", idTenant + "_" + masterName + "_" + slaveName);
            SetupHelper.FolderCreate(locationPath, FolderCreateEnum.SkipIfExists);

            return locationPath;
        }
    }
}
