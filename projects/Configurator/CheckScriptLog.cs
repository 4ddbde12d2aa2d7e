/*
 * Collects the text passed to Error(string) into a list that GetErrors returns, and ignores every
 * other logging call, including the Error overload that takes an exception. StartEvent always
 * returns null, so no event ticket is ever produced. One instance gathers messages across all
 * calls, and nothing clears the list.
 */
using Pellarex.Engines;
using System;
using System.Collections.Generic;

namespace Configurator
{
    public class CheckScriptLog : IDatabaseUpdaterLog
    {
        /// <summary>
        /// Only Error(string) adds to this list. It keeps duplicates and keeps the order in which
        /// the calls were made.
        /// </summary>
        private List<string> mErrors = new List<string>();

        #region IDatabaseUpdaterLog Membri di

        public void EndEvent(bool successed)
        {
        }

        public void Error(string type, string step, Exception ex)
        {
        }

        public void Error(string message)
        {
            mErrors.Add(message);
        }

        public void Info(string message, params object[] args)
        {
        }

        public void Info(string message)
        {
        }

        public void Section(string name)
        {
        }

        public void Sql(string statement)
        {
        }

        public void Sql(string statement, params object[] args)
        {
        }

        public object StartEvent(object input = null)
        {
            return null;
        }

        public void Warning(string message)
        {
        }

        public void Warning(string message, params object[] args)
        {
        }

        #endregion

        public List<string> GetErrors()
        {
            // Returns the same list instance the log keeps writing to, so errors logged after this
            // call also show up in the list the caller already holds.
            return mErrors;
        }
    }
}
