/*
 * Handles logging for a database structure update, keyed by a lower-cased source name. StartEvent
 * opens or joins a shared session, which holds a temporary table, a log file and a count of open
 * callers. Messages go to the log file, and Info, Warning and Error rows also go to the table.
 * ReadFeedback polls the table and deletes the rows it returns, while ReadLogFile returns the
 * whole file. EndEvent lowers the count, prunes old log files after a successful run, and removes
 * the session when no callers remain. The methods that write need a session started by StartEvent
 * for the same source.
 */
using Configurator;
using Pellarex.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pellarex.Configurator.Log
{
    public class UpdateStructureLog : IDatabaseUpdaterLog
    {
        /// <summary>
        /// Static and shared by every instance, keyed by the lower-cased source, so instances built
        /// with "DB1" and "db1" use one session, one table and one file.
        /// </summary>
        private static readonly Dictionary<string, UpdateStructureData> mUpdLogData = new Dictionary<string, UpdateStructureData>();
        private readonly string mDbSource;
        /// <summary>
        /// Guards both the dictionary and file appends; Monitor locks are reentrant, so Write can
        /// lock again from inside EndEvent's lock without deadlocking.
        /// </summary>
        private static readonly object mLock = new object();

        /// <summary>
        /// A value type: reading it from the dictionary gives a copy, so every change must be
        /// stored back under the key, as StartEvent and EndEvent do.
        /// </summary>
        private struct UpdateStructureData
        {
            public string LogFileName;
            public string TempTableName;
            public DataDB DbInstance;
            /// <summary>
            /// Number of StartEvent calls not yet matched by EndEvent; the session entry is removed
            /// when it drops to 0.
            /// </summary>
            public int WorkingInstance;
            /// <summary>
            /// Combined with each EndEvent result by AND, so a single failed caller marks the whole
            /// session as failed.
            /// </summary>
            public bool Successed;
        };

        public UpdateStructureLog(string dbSource)
        {
            // Lower-casing makes the dictionary key case-insensitive; a null source throws
            // NullReferenceException here.
            this.mDbSource = dbSource.ToLower();
        }

        /// <summary>
        /// This and the next two properties return null when no session exists for the source, so
        /// writing before StartEvent fails.
        /// </summary>
        private string LogFileName
        {
            get { lock (mLock) return mUpdLogData.ContainsKey(mDbSource) ? mUpdLogData[mDbSource].LogFileName : null; }
        }

        private string TableName
        {
            get { lock (mLock) return mUpdLogData.ContainsKey(mDbSource) ? mUpdLogData[mDbSource].TempTableName : null; }
        }

        private DataDB Db
        {
            get { lock (mLock) return mUpdLogData.ContainsKey(mDbSource) ? mUpdLogData[mDbSource].DbInstance : null; }
        }

        /// <summary>
        /// Interroga il database di LOG per leggersi dalla tabella temporanea tutti i messaggi scritti in tempo reale
        /// </summary>
        public List<UpdateStructureLogItemEntity> ReadFeedback(string ticket)
        {
            DataDB db = null;

            try
            {
                var rows = new List<UpdateStructureLogItemEntity>();

                // Uses its own connection from the AppConfig string, so polling does not share the
                // session's DataDB instance.
                db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
                db.Open();

                string tableName = ticket;

                // The ticket is concatenated into the SQL text, so it must pass the character
                // check before any query runs.
                if (!IsSafeTableName(tableName))
                    throw new ArgumentException("Nome tabella non valido", "ticket");

                rows = db.ExecuteRead<List<UpdateStructureLogItemEntity>>("SELECT * FROM " + tableName);

                // Read rows are deleted by IdColumn so that the next poll returns only newer
                // messages; when nothing was read, no DELETE is sent.
                if (rows.Count > 0)
                {
                    db.ExecuteCommand("DELETE FROM " + tableName + " WHERE IdColumn in (" + string.Join(",", rows.Select(a => a.IdColumn.ToString()).ToArray()) + ")");
                }

                return rows;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on success and on error, closing the connection only if it opened.
                if (db != null && db.IsConnectionOpened)
                    db.Close();
            }
        }

        private static bool IsSafeTableName(string name)
        {
            // Rejects empty names and any name containing "--", and allows only word characters,
            // #, @, dot, square brackets and hyphen; for example "#Log_1" passes, while a name
            // with a space or a semicolon fails.
            return !string.IsNullOrEmpty(name) && !name.Contains("--") && Regex.IsMatch(name, @"^[\w#@\.\[\]\-]+$");
        }

        /// <summary>
        /// Inizializza il log su tabella temporanea per Aggiornamento struttura database
        /// </summary>
        public object StartEvent(object input = null)
        {
            // A session cannot be keyed without a source.
            if (string.IsNullOrEmpty(mDbSource))
            {
                throw new Exception("Definire dbsource");
            }

            string tableName = null;

            UpdateStructureData data;
            lock (mLock)
            {
            // The first caller for this source creates the table and the session; later callers
            // join it.
            if (!mUpdLogData.ContainsKey(mDbSource))
            {
                // SELECT INTO with WHERE 1=0 creates an empty table with the result's shape: a
                // Message column as wide as the 1024-space literal and an integer MessageType
                // column.
                string createSql = $"SELECT '{string.Empty.PadLeft(1024, ' ')}' Message, 0 MessageType INTO {TempTableEngine.TablePlaceHolder} WHERE 1=0";

                var table = TempTableEngine.Create<UpdateStructureLogItemEntity>("UpdateDBStructure", createSql, "LogTable", null, true);

                tableName = table.TableName;

                ReadConnectionInfo(out string serverName, out string user, out string password);

                // DbInstance is read only for its connection string, which TableWrite uses to open
                // a fresh DataDB for each insert.
                data = new UpdateStructureData
                {
                    DbInstance = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString)
                };
                // The log file is named after the table, so the one ticket that StartEvent returns
                // works for both ReadFeedback and ReadLogFile.
                data.LogFileName = GetLogFileName(tableName);
                data.TempTableName = table.TableName;
                data.WorkingInstance = 1;
                data.Successed = true;
                mUpdLogData[mDbSource] = data;
            }
            else
            {
                // A repeated start reuses the table and raises the caller count, for example from
                // 1 to 2, then writes the copy back.
                data = mUpdLogData[mDbSource];
                data.WorkingInstance = data.WorkingInstance + 1;
                tableName = data.TempTableName;
                mUpdLogData[mDbSource] = data;
            }
            }

            // Called after the lock is released, and Write takes the lock again for the append;
            // the start marker goes to the file only.
            Write(string.Format("Inizio sessione {0}", data.WorkingInstance), MessageType.Info, true);

            // The returned table name is the ticket clients pass to ReadFeedback and ReadLogFile.
            return tableName;
        }

        private string GetLogFileName(string ticket)
        {
            // Falls back to the application base directory only when the setting is absent; an
            // empty value is still used as the base path.
            string logPath = ConfigurationManager.AppSettings["ServerFilesPath"];
            if (logPath == null)
            {
                logPath = AppDomain.CurrentDomain.BaseDirectory;
            }

            // Each level is created if missing, so calling this has the side effect of building
            // the Log/UpdateStructure/<source> folder tree.
            logPath = Path.Combine(logPath, "Log");

            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }

            logPath = Path.Combine(logPath, "UpdateStructure");
            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }

            logPath = Path.Combine(logPath, mDbSource);
            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }

            // For example, source "erp" and ticket "T1" give
            // <base>/Log/UpdateStructure/erp/T1.txt.
            return Path.Combine(logPath, ticket + ".txt");
        }

        /// <summary>
        /// Termina la sessione di log
        /// </summary>
        public void EndEvent(bool successed)
        {
            UpdateStructureData data;
            lock (mLock)
            {

            if (mUpdLogData.ContainsKey(mDbSource))
                data = mUpdLogData[mDbSource];
            else
                return;

            try
            {
                // The count falls first, so the end message shows how many callers are still open:
                // with two callers, the first EndEvent reports 1.
                data.WorkingInstance = data.WorkingInstance - 1;
                data.Successed &= successed;
                mUpdLogData[mDbSource] = data;

                // Success goes by the combined flag, not just this call's argument.
                if (data.Successed)
                {
                    Write(string.Format("Session {0} terminata", data.WorkingInstance), MessageType.Info, true);

                    // The entry was stored back above, so LogFileName still resolves inside this
                    // lock.
                    FileInfo fileInfo = new FileInfo(LogFileName);

                    var files = fileInfo.Directory.GetFiles("*.txt");
                    // Deletes .txt files in this source's folder last written more than three
                    // months ago; the current file was just appended to, so it survives.
                    DateTime maxDate = DateTime.Now.AddMonths(-3);

                    foreach (var file in files.Where(a => a.LastWriteTime < maxDate))
                    {
                        file.Delete();
                    }

                    // The folder is removed only if it holds no files at all, and any failure to
                    // delete it is ignored.
                    if (Directory.GetFiles(fileInfo.Directory.FullName).Length == 0)
                    {
                        try
                        {
                            fileInfo.Directory.Delete();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    string message = string.Format("Session {0} terminata con errori", data.WorkingInstance);
                    Write(message, MessageType.EndOperation, true);
                    // The failure row is written to the temporary table so that clients reading
                    // ReadFeedback see it.
                    TableWrite(message, MessageType.Error);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                //Se non ci sono più chiamanti, rimuovo i dati della sessione
                if (mUpdLogData.ContainsKey(mDbSource) && data.WorkingInstance == 0)
                    mUpdLogData.Remove(mDbSource);
            }
            }
        }
        /// <summary>
        /// Scrive sulla tabella temporanea il messaggio di fine operazione
        /// </summary>
        public void OperationCompleted(bool successed)
        {
            UpdateStructureData data;

            lock (mLock)
            {
            if (mUpdLogData.ContainsKey(mDbSource))
                data = mUpdLogData[mDbSource];
            else
                return;
            }

            // Only a successful result writes the end row; a false result writes nothing.
            if (successed)
            {
                //Scrivo sulla tabella temporanea che il programma si è concluso
                TableWrite(string.Format("Operazione terminata", data.WorkingInstance), MessageType.EndOperation);
            }
        }
        /// <summary>
        /// Logga del testo INFORMATIVO
        /// </summary>
        public void Info(string message, params object[] args)
        {
            Info(string.Format(message, args));
        }
        public void Info(string message)
        {
            Write(message, MessageType.Info, false);
        }
        /// <summary>
        /// Logga del testo di WARNING
        /// </summary>
        public void Warning(string message)
        {
            Write(message, MessageType.Warning, false);
        }
        public void Warning(string message, params object[] args)
        {
            Warning(string.Format(message, args));
        }
        /// <summary>
        /// Logga un'istruzione sql sul solo file
        /// </summary>
        public void Sql(string statement)
        {
            // SQL statements go to the file only and never reach the temporary table.
            Write("SQL: " + statement, MessageType.Info, true);
        }
        public void Sql(string statement, params object[] args)
        {
            Sql(string.Format(statement, args));
        }
        /// <summary>
        /// Logga un'istruzione di ERRORE
        /// </summary>
        public void Error(string message, params object[] args)
        {
            Error(string.Format(message, args));
        }
        public void Error(string message)
        {
            Write(message, MessageType.Error, false);
        }
        /// <summary>
        /// The short form goes to both file and table; the full exception text from ExceptionHelper
        /// goes to the file only.
        /// </summary>
        public void Error(string type, string step, Exception ex)
        {
            string message = string.Format("[{0}/{1}] {2}", type, step, ex.Message);

            Write(message, MessageType.Error, false);
            string exMessage = ExceptionHelper.ToString(ex);
            Write(exMessage, MessageType.Error, true);
        }

        /// <summary>
        /// Inserisce un'analisi sulla tabella temporanea
        /// </summary>
        private void TableWrite(string message, MessageType type)
        {
            DataParameters ps = new DataParameters();
            ps.Add(new DataParameter("Message", DataType.String, message));
            ps.Add(new DataParameter("MessageType", DataType.Int, type));

            // Opens a new DataDB on each call from the session's connection string; with no
            // session, Db is null and this throws before the try.
            var newDb = DataDBFactory.DBCreate(Db.ConnectionString);
            try
            {
                newDb.ExecuteCommand(string.Format(@"INSERT INTO {0}(Message, MessageType) VALUES(@Message, @MessageType)", TableName), ps);
            }
            catch (Exception ex)
            {
                //non devo bloccare il processo per l'impossibilità di aggiungere un messaggio sulla tabella temporanea
                Write(@"Errore nella scrittura del log sulla tabella temporanea: " + ex.Message, MessageType.Error, true);
            }
        }

        /// <summary>
        /// Scrive un messaggio sulla TABELLA TEMPORANEA ed sul file
        /// </summary>
        private void Write(string message, MessageType logType, bool onlyFile = false)
        {
            string tag = null;
            // EndOperation and any other value have no case, so their tag stays null and prints as
            // empty text.
            switch (logType)
            {
                case MessageType.Info:
                    tag = "Info".PadRight(8);
                    break;
                case MessageType.Warning:
                    tag = "Warning".PadRight(8);
                    break;
                case MessageType.Error:
                    tag = "Error".PadRight(8);
                    break;
            }

            // Produces lines such as "<date in G format> - Info    : text", with every tag padded
            // to eight characters.
            string logText = string.Format("{0} - {1}: {2}{3}", DateTime.Now.ToString("G"), tag, message, Environment.NewLine);
            lock (mLock)
            {
                // File appends are serialized across all instances through the shared lock.
                File.AppendAllText(LogFileName, logText);
            }

            // The table insert happens after the file append; file-only calls skip it.
            if (!onlyFile)
                TableWrite(message, logType);
        }
        /// <summary>
        /// Scrive SOLO sul file di log e centrato
        /// </summary>
        public void Section(string name)
        {
            if (string.IsNullOrEmpty(name))
                return;

            Write(string.Empty.PadLeft(40, '='), MessageType.Info, true);

            // A name longer than 38 characters cannot fit inside the 40-character banner with its
            // spaces, so it is written as it is.
            if (name.Length + 2 > 40)
            {
                Write(name, MessageType.Info, true);
                return;
            }

            // For a 6-character name, (40-6-2)/2 = 16, giving 16 dashes, " name ", then 16 dashes,
            // for 40 characters; an odd length loses one character, so 7 gives 39.
            int spaceSize = (40 - name.Length - 2) / 2;

            Write(string.Empty.PadLeft(spaceSize, '-') + " " + name + " " + string.Empty.PadLeft(spaceSize, '-'), MessageType.Info, true);
        }

        /// <summary>
        /// Legge il file di log
        /// </summary>
        public string ReadLogFile(string ticket)
        {
            // A ticket with any directory part differs from its file name and is rejected, so the
            // file read always comes from this source's folder.
            if (Path.GetFileName(ticket) != ticket)
                throw new ArgumentException("Ticket non valido", "ticket");

            // The folder tree is created if missing; a ticket with no file throws
            // FileNotFoundException from the read below.
            string logFile = GetLogFileName(ticket);

            lock (mLock)
            {
                return File.ReadAllText(logFile);
            }
        }

        private void ReadConnectionInfo(out string serverName, out string user, out string password)
        {
            serverName = null;
            user = null;
            password = null;

            // Splits the AppConfig connection string on ';' and takes each value after the first
            // '='; a token without '=' gives IndexOf -1 and Substring throws.
            string[] tokens = ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in tokens)
            {
                int pos = item.IndexOf("=");

                // Keys are compared trimmed and lower-cased; unknown keys are ignored, and a later
                // matching key overwrites an earlier one.
                switch (item.Substring(0, pos).ToLower().Trim())
                {
                    case "server":
                        {
                            serverName = item.Substring(pos + 1);
                            break;
                        }
                    case "user id":
                        {
                            user = item.Substring(pos + 1);
                            break;
                        }
                    case "password":
                        {
                            // A plain password is passed through Base64Helper.Encrypt, while
                            // crypt_password is kept as given.
                            password = Base64Helper.Encrypt(item.Substring(pos + 1));
                            break;
                        }
                    case "crypt_password":
                        {
                            password = item.Substring(pos + 1);
                            break;
                        }
                }
            }
        }
    }
}
