/*
 * Implements the updater log interface with every member doing nothing, so code that needs a log
 * can run without recording anything.
 */
using System;
using Pellarex.Engines.DatabaseUpdater.Facade;

namespace Pellarex.Engines.DatabaseUpdater.Facade
{
    internal class EmptyLog : IDatabaseUpdaterLog
    {
		/// <summary>
		/// This method has no default for input, so the null default applies only when it is called
		/// through IDatabaseUpdaterLog.
		/// </summary>
		public object StartEvent(object input)
		{
			// Returns null instead of an event object, so callers get nothing bound to the event.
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
        }

        public void Sql(string statement, params object[] args)
        {
        }

        public void Error(string type, string step, Exception ex)
        {
        }

        public void Error(string message)
        {
        }
    }
}
