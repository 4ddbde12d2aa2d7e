/*
 * Collects log output in memory as text. By default only warnings and errors are kept;
 * constructing with logAll set to true also keeps sections, info and SQL lines. Warnings and
 * errors get W: and E: prefixes, which ContainsError later searches for, and GetAll returns all
 * the text gathered so far. StartEvent and EndEvent accept calls but record nothing.
 */
using Pellarex.EstroAF;
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.Engines
{
    public class StringLog : IDatabaseUpdaterLog
    {
        private StringBuilder mSb = new StringBuilder();
        /// <summary>
        /// While true, Info, Section and Sql calls are discarded; only the logAll constructor
        /// clears it.
        /// </summary>
        private bool mOnlyWarningError = true;

        public StringLog(){}
        public StringLog(bool logAll) 
        {
            mOnlyWarningError = !logAll;
        }
        public string GetAll() => mSb.ToString();

        public object StartEvent(object input = null)
        {
            return null;
        }

        public void EndEvent(bool successed)
        {}

        public void Section(string name)
        {
            if (!mOnlyWarningError)
            {
                mSb.AppendLine("------------------------------------------------------------");
                mSb.AppendLine(name);
                mSb.AppendLine("------------------------------------------------------------");
            }
        }
        /// <summary>
        /// message is passed to string.Format, so any literal braces in it must be doubled when
        /// args are given.
        /// </summary>
        public void Info(string message, params object[] args)
        {
            if(!mOnlyWarningError)
                mSb.AppendLine(string.Format(message, args));
        }
        public void Info(string message)
        {
            if (!mOnlyWarningError)
                mSb.AppendLine(message);
        }
        public void Warning(string message)
        {
            mSb.AppendLine("W: " + message);
        }
        public void Warning(string message, params object[] args)
        {
            mSb.AppendLine("W: " + string.Format(message,args));
        }
        public void Sql(string statement)
        {
            if (!mOnlyWarningError)
                mSb.AppendLine(statement);
        }
        public void Sql(string statement, params object[] args)
        {
            if (!mOnlyWarningError)
            {
                mSb.AppendFormat(statement, args);
                mSb.Append(Environment.NewLine);
            }
        }
        /// <summary>
        /// Only the exception text is written, after an "E: " prefix. type and step are
        /// dropped.
        /// </summary>
        public void Error(string type, string step, Exception ex)
        {
            mSb.AppendLine("E: " + ExceptionHelper.ToString(ex));
        }
        public void Error(string message)
        {
            mSb.AppendLine("E: " + message);
        }
        /// <summary>
        /// Returns true when any line of the log begins with E, a colon and whitespace, as every
        /// Error call writes. With logAll on, an Info or Sql line that starts that way also counts.
        /// </summary>
        public bool ContainsError()
        {
            return Regex.IsMatch(mSb.ToString(), "^E\\:\\s", RegexOptions.Multiline);
        }
    }
}
