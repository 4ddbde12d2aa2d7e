/*
 * Writes messages for DatabaseUpdaterFacade operations to one file given at construction. Info,
 * Warning, Error and Section append timestamped lines through Write. StartEvent, EndEvent and Sql
 * do nothing, and StartEvent returns null. There is no session, table or locking, so each instance
 * writes only to its own path.
 */
using Pellarex.Engines;
using System;
using System.Data.SqlClient;
using System.IO;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Log temporary engine per le operazioni su database tramite <see cref="Pellarex.Engines.DatabaseUpdaterFacade"/>
    /// </summary>
    public class DatabaseOperationLog : IDatabaseUpdaterLog
    {
        private string mLogFilePath;

        /// <summary>
        /// Istanzia il logger per le operazione su database tramite <see cref="Pellarex.Engines.DatabaseUpdaterFacade"/> impostadolo su un file di log
        /// </summary>
        /// <param name="logFilePath">Percorso di salvataggio del file di log</param>
        public DatabaseOperationLog(string logFilePath)
        {
            // A null or empty path is rejected here, so Write always has a target.
            if (string.IsNullOrEmpty(logFilePath))
                throw new ArgumentNullException("logFilePath");

            mLogFilePath = logFilePath;

            // Creates the whole missing folder tree so that later appends to the file succeed.
            if (!string.IsNullOrEmpty(logFilePath) && !Directory.Exists(Path.GetDirectoryName(logFilePath)))
                SetupHelper.FolderCreate(Path.GetDirectoryName(logFilePath), FolderCreateEnum.CreateTree);
        }

        public void EndEvent(bool successed)
        {
        }

        public void Error(string type, string step, Exception ex)
        {
            string message = string.Format("[{0}/{1}] {2}", type, step, ex.Message);
            Write(message, MessageType.Error);
            string exMessage = ExceptionHelper.ToString(ex);
            Write(exMessage, MessageType.Error);
        }

        public void Error(string message)
        {
            Write(message, MessageType.Error);
        }

        public void Info(string message, params object[] args)
        {
            Info(string.Format(message, args));
        }

        public void Info(string message)
        {
            Write(message, MessageType.Info);
        }

        public void Section(string name)
        {
            if (string.IsNullOrEmpty(name))
                return;

            Write(string.Empty.PadLeft(40, '='), MessageType.Info);

            if (name.Length + 2 > 40)
            {
                Write(name, MessageType.Info);
                return;
            }

            // Same layout as the banner line: a 6-character name gets 16 dashes on each side, for
            // 40 characters in all.
            int spaceSize = (40 - name.Length - 2) / 2;
            Write(string.Empty.PadLeft(spaceSize, '-') + " " + name + " " + string.Empty.PadLeft(spaceSize, '-'), MessageType.Info);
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
            Write(message, MessageType.Warning);
        }

        public void Warning(string message, params object[] args)
        {
            Warning(string.Format(message, args));
        }

        /// <summary>
        /// Writes the same line format as the temporary-table logger; types with no case, such as
        /// EndOperation, print with an empty tag.
        /// </summary>
        private void Write(string message, MessageType logType)
        {
            string tag = null;
            switch (logType)
            {
                case MessageType.Info: tag = "Info".PadRight(8); break;
                case MessageType.Warning: tag = "Warning".PadRight(8); break;
                case MessageType.Error: tag = "Error".PadRight(8); break;
            }
            string logText = string.Format("{0} - {1}: {2}{3}", DateTime.Now.ToString("G"), tag, message, Environment.NewLine);
            File.AppendAllText(mLogFilePath, logText);
        }
    }
}
