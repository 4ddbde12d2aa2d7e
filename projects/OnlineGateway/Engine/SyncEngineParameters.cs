/*
 * Bundles the premise and cloud engines, their sync records and a logging callback into one object
 * handed to sync engines such as SyncPowerBIEngine. SyncLog adapts that same callback to the
 * IDatabaseUpdaterLog interface: errors and warnings pass false as the second argument, info and
 * section titles pass true, and the SQL and event hooks do nothing.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Engines;

namespace OnlineGateway.Engine
{
    public class SyncEngineParameters
    {
        public PremiseConfigSyncEngine PremiseConfigSyncEngine { get; set; }
        public PremiseDBSyncEngine PremiseSyncEngine { get; set; }
        public PremiseDBSourceSyncInfoEntity PremiseSyncInfo { get; set; }
        public CloudConfigDBSyncEngine CloudConfigDBSyncEngine { get; set; }
        public CloudDBSyncEngine CloudSyncEngine { get; set; }
        public OnlineGateway.Entity.SyncDataDBSource CloudSyncInfo { get; set; }
        /// <summary>
        /// Receives message, a flag and a level; SyncPowerBIEngine passes its verbose flag as the
        /// second argument.
        /// </summary>
        public Action<string, bool, LogLevel> Log { get; set; }
    }

    public class SyncLog : IDatabaseUpdaterLog
    {
        /// <summary>
        /// May be null; every forwarding method checks it, so a SyncLog built without a delegate
        /// drops all output.
        /// </summary>
        Action<string, bool, LogLevel> mLog;

        public SyncLog(Action<string, bool, LogLevel> logDelegate)
        {
            mLog = logDelegate;
        }
        public void EndEvent(bool successed)
        {
            
        }

        /// <summary>
        /// Only the exception is logged, turned into text by ExceptionHelper; type and step are not
        /// used.
        /// </summary>
        public void Error(string type, string step, Exception ex)
        {
            if (mLog != null)
            {
                mLog(ExceptionHelper.ToString(ex), false, LogLevel.Error);
            }
            
        }

        public void Error(string message)
        {

            if (mLog != null)
            {
                mLog(message, false, LogLevel.Error);
            }
        }

        /// <summary>
        /// Formats with string.Format before forwarding, so placeholders in message must match args
        /// or Format throws FormatException.
        /// </summary>
        public void Info(string message, params object[] args)
        {
            Info(string.Format(message, args));
        }

        public void Info(string message)
        {
            if (mLog != null)
            {
                mLog(message, true, LogLevel.Info);
            }
        }

        public void Section(string name)
        {
            if (mLog != null)
            {
                mLog(name, true, LogLevel.SectionTitle);
            }
        }

        public void Sql(string statement)
        {
        }

        public void Sql(string statement, params object[] args)
        {
        }

        /// <summary>
        /// Returns null while EndEvent ignores its flag, so event tracking has no effect.
        /// </summary>
        public object StartEvent(object input = null)
        {
            return null;
        }

        public void Warning(string message)
        {
            if (mLog != null)
            {
                mLog(message, false, LogLevel.Warning);
            }
        }

        public void Warning(string message, params object[] args)
        {
            Warning(string.Format(message, args));
        }
        
    }
}
