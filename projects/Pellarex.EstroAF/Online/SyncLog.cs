/*
 * Appends log text, formatted by level, to a single file named at construction, and remembers
 * whether any error was logged. Each write opens the file in append mode, then flushes and closes
 * it, so no handle stays open between calls. The Sql overloads and EndEvent write nothing, while
 * StartEvent writes a section header. GetLogFileInfo and Delete swallow exceptions, but GetAll
 * does not.
 */
using System;
using System.IO;
using Pellarex.Engines;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Online {

    public class SyncLog : IDatabaseUpdaterLog {
        private string mFileName;
        
        /// <summary>
        /// Returns the bare file name plus its last write time in short date and time form. It
        /// gives an empty string when no name was set or when any exception is raised.
        /// </summary>
        public string GetLogFileInfo() {
            try {
                if (String.IsNullOrEmpty(mFileName))
                    return String.Empty;
                string fileName = Path.GetFileName(mFileName);
                DateTime lastWrite = File.GetLastWriteTime(mFileName);
                return fileName + " ultima modifica " + lastWrite.ToShortDateString() + " " + lastWrite.ToShortTimeString();
            }
            catch (Exception) {
                return String.Empty;
            }
        }
        
        public SyncLog(string logFileName) {
            mFileName = logFileName;
            // HasError starts false and only the Error overloads set it to true. Nothing in this
            // class resets it.
            this.HasError = false;
        }

        public string GetAll() {
            return System.IO.File.ReadAllText(mFileName);
        }

        public void EndEvent(bool successed)
        {
        }

        public void Error(string message)
        {
            this.HasError = true;
            this.Write(message, LogLevel.Error);
        }

        /// <summary>
        /// Only the exception text from ExceptionHelper is written. The type and step arguments are
        /// not logged.
        /// </summary>
        public void Error(string type, string step, Exception ex) {
            this.HasError = true;
            this.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
        }
        
        public bool HasError {get; private set;}

        public void Info(string message)
        {
            this.Write(message, LogLevel.Info);
        }

        /// <summary>
        /// String.Format throws a FormatException if the message refers to more arguments than are
        /// passed.
        /// </summary>
        public void Info(string message, params object[] args) {
            this.Write(String.Format(message, args), LogLevel.Info);
        }

        public void Section(string name) {
            this.Write(name, LogLevel.SectionTitle);
        }

        public void Sql(string statement)
        {
        }

        public void Sql(string statement, params object[] args)
        {
        }

        /// <summary>
        /// The input is ignored, and null is always returned as the event token.
        /// </summary>
        public object StartEvent(object input = null)
        {
            this.Write("Inizio", LogLevel.SectionTitle);
            return null;
        }

       

        public void Warning(string message)
        {
            this.Write(message, LogLevel.Warning);
        }

        public void Warning(string message, params object[] args) {
            this.Write(String.Format(message, args), LogLevel.Warning);
        }

        /// <summary>
        /// Trailing CR and LF characters are trimmed, then the message is split on both and empty
        /// pieces are skipped. For example, "a\r\nb\r\n" yields only "a" and "b", and each piece is
        /// written according to the level. Error lines carry no timestamp of their own, only the
        /// one in the framed header.
        /// </summary>
        private void Write(string message, LogLevel level) {
            StreamWriter writer = new StreamWriter(mFileName, true);
            // The flag is local, so the Warning banner or framed Error header appears once per
            // call, not once per file.
            bool firstError = true;
            message = message.TrimEnd(new char[] { '\r', '\n' });
            foreach (string s in message.Split(new char[] { '\r', '\n' }))
                if (!String.IsNullOrEmpty(s))
                    switch (level) {
                        case LogLevel.Info:
                            writer.WriteLine(String.Format(@"{0} : {1}", DateTime.Now.ToString(), s));
                            break;
                        case LogLevel.Warning:
                            if (firstError) {
                                writer.WriteLine("======================================> WARNING");
                                firstError = false;
                            }
                            writer.WriteLine(String.Format(@"{0} : {1}", DateTime.Now.ToString(), s));
                            break;
                        case LogLevel.Error:
                            if (firstError) {
                                writer.WriteLine("");
                                writer.WriteLine("======================================================================");
                                writer.WriteLine(String.Format(@"{0} : {1}", DateTime.Now.ToString(), "Error"));
                                writer.WriteLine("======================================================================");
                                firstError = false;
                            }
                            writer.WriteLine(s);
                            break;
                        // Every non-empty line of a section title gets its own blank line and
                        // framed, timestamped header.
                        case LogLevel.SectionTitle:
                            writer.WriteLine("");
                            writer.WriteLine("======================================================================");
                            writer.WriteLine(String.Format(@"{0} : {1}", DateTime.Now.ToString(), s));
                            writer.WriteLine("======================================================================");
                            break;
                        case LogLevel.Detail:
                            writer.WriteLine("\t" + s);
                            break;
                    }
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Any failure, such as the file being in use, is ignored.
        /// </summary>
        public void Delete() {
            try {
                System.IO.File.Delete(mFileName);
            }
            catch(Exception) {}
        }
    }
}
