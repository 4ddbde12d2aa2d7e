/*
 * Adapts the database updater's logging interface onto an ILogHelper. Errors, info, warnings and
 * section titles are written through the wrapped helper at the matching LogLevel. SQL statements
 * and the start and end event hooks are accepted and dropped. The formatted overloads build the
 * text with String.Format and then pass it to the plain overloads.
 */
using Pellarex.Engines;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF
{
    public class ExportDBLog : IDatabaseUpdaterLog
    {
        private ILogHelper mLog;

        public ExportDBLog(ILogHelper log)
        {
            this.mLog = log;
        }

        public void EndEvent(bool successed)
        {
        }

        /// <summary>
        /// Only the exception text reaches the log; type and step are not written.
        /// </summary>
        public void Error(string type, string step, Exception ex)
        {
            this.Error(ExceptionHelper.ToString(ex));
        }

        public void Error(string message)
        {
            this.mLog.Write(message, LogLevel.Error);
        }

        public void Info(string message, params object[] args)
        {
            this.Info(String.Format(message, args));
        }

        public void Info(string message)
        {
            this.mLog.Write(message, LogLevel.Info);
        }

        public void Section(string name)
        {
            this.mLog.Write(name, LogLevel.SectionTitle);
        }

        public void Sql(string statement)
        {
        }

        public void Sql(string statement, params object[] args)
        {
        }

        /// <summary>
        /// No event token is produced, so callers always get null back.
        /// </summary>
        public object StartEvent(object input = null)
        {
            return null;
        }

        public void Warning(string message)
        {
            this.mLog.Write(message, LogLevel.Warning);
        }

        public void Warning(string message, params object[] args)
        {
            this.Warning(String.Format(message, args));
        }
    }
}
