/*
 * Collects the log of one master/slave sync in a buffer and echoes each message either to the
 * console or to a file logger, depending on configuration. Messages containing "ERRORE" or
 * "MESSAGGIO" set flags that last until the next InitLog, and SafeStoreLogOnDisk writes the buffer
 * as an .html file only when the first flag is set. SafeAnalizeException records an exception in
 * the EventsState table unless a matching row already exists for the same run and database. Its
 * own failures, like those of the disk write, only go into the buffer.
 */
using Pellarex.EstroAF;
using MirrorTableSync.Entity;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace MirrorTableSync.Engine
{
    /// <summary>
    /// Classe che si occupa della gestione dei log
    /// </summary>
    public class MirrorTableLogEngine
    {
        /// <summary>
        ///     Configurazione della sincronizzazione
        /// </summary>
        private MirrorTableParameterEntity mParameter;

        /// <summary>
        ///     Buffer per la memorizzazione dei messaggi di log
        /// </summary>
        private StringBuilder mLogBuffer;

        /// <summary>
        ///     Sono presenti errori
        /// </summary>
        public bool AnyError { get; set; }

        /// <summary>
        ///     Messaggio di errore nella sincronizzazione delle tabelle gestiti tramite codice .NET
        /// </summary>
        public bool MessageError { get; set; }

        /// <summary>
        /// The buffer is created only by InitLog, so InitLog must run before the first SendLog.
        /// </summary>
        public MirrorTableLogEngine(MirrorTableParameterEntity parameter) => this.mParameter = parameter;

        /// <summary>
        ///     Inizializza il log
        /// </summary>
        public void InitLog()
        {
            this.mLogBuffer = new StringBuilder();
            this.AnyError = false;
            this.MessageError = false;
        }

        /// <summary>
        ///     Invia un messaggio in log
        /// </summary>
        /// <param name="message">Messaggio</param>
        /// <param name="onlyOnFile">True = Scrive solo nel file di log</param>
        /// <param name="Level"></param>
        public void SendLog(string message, bool onlyOnFile, LogLevel Level = LogLevel.Info)
        {
            // A null message still adds an empty line, then returns before the flag checks and the
            // output.
            this.mLogBuffer.AppendLine(message);
            if (message == null)
                return;
            string upperMessage = message.Trim().ToUpper();
            // The flags only ever become true between calls to InitLog, and the comparison ignores
            // case. For example, "Errore nel salvataggio" sets AnyError.
            this.AnyError = AnyError || upperMessage.Contains("ERRORE");
            this.MessageError = MessageError || message.Trim().ToUpper().Contains("MESSAGGIO");
            if (onlyOnFile)
                return;

            string levelText = string.Empty;
            // Warning has no case, so warning messages on the console start with an empty level,
            // as ": message".
            switch (Level)
            {
                case LogLevel.Debug:
                    levelText += "DEBUG";
                    break;
                case LogLevel.Error:
                    levelText += "ERROR";
                    break;
                case LogLevel.Fatal:
                    levelText += "FATAL";
                    break;
                case LogLevel.Info:
                    levelText += "INFO";
                    break;
            }

            // The MirrorTable.WriteLogFile setting defaults to false, which sends messages to the
            // console. When it is true, a named file logger is registered once, on first use, in
            // MirrorTable.LogDir or the temp directory, with files capped at 5242880 bytes (5 MB).
            if (EnvironmentHelper.AppSettings("MirrorTable.WriteLogFile", false))
            {
                string text = "MirrorTableSync.LogEngine";
                if (LogManager.Logger(text) == null)
                    LogManager.RegisterLog(text, LogLevel.Info, new RenderString("{message}"), new FileLogTarget(Path.Combine(EnvironmentHelper.AppSettings("MirrorTable.LogDir", EnvironmentHelper.GetTempDirectory()), "MirrorTableSync_.txt")), new FileStructure
                    {
                        HasNewLine = true,
                        MaxSize = 5242880,
                        FileNameMask = "MirrorTableSync_yyyy-MM-dd.HH-mm-ss",
                        FilesMask = "MirrorTableSync*.txt",
                        RemoveStandard = true
                    });
                LogManager.Logger(text).Write(message, typeof(MirrorTableLogEngine), 7);
            }
            else
                Console.WriteLine(levelText + ": " + message);
        }


        /// <summary>
        /// In caso di errore salva il log su disco
        /// </summary>
        public void SafeStoreLogOnDisk(string dbMasterName, string dbSlaveName, int idTenant)
        {
            try
            {
                // Nothing is written unless a message containing "ERRORE" was logged since the
                // last InitLog.
                if (!this.AnyError)
                    return;

                EventEntity eventEntity = new EventEntity()
                {
                    IDEvent = new Guid?(Guid.NewGuid()),
                    EventSubType = "ERROR",
                    EventSource = nameof(MirrorTableSync),
                    EventText = this.mLogBuffer.ToString(),
                    EventContext = string.Format("Cylabex MirrorTableSync - DB:[TENANT: {0}, M: {1}, S: {2}]", (object)idTenant, (object)dbMasterName, (object)dbSlaveName)
                };
                string logPath = FolderHelper.ToUNCPath(this.mParameter.LogPath);
                if (!Directory.Exists(logPath))
                    Directory.CreateDirectory(logPath);
                // The name combines the local date, the source, the context and a new Guid, so
                // files from one day never overwrite each other. Characters not allowed in file
                // names are replaced with '_', for example ':' on Windows.
                string fileName = string.Format("{0}.{1}_{2}_{3}.html", (object)DateTime.Now.ToString("yyyy-MM-dd"), (object)eventEntity.EventSource, (object)eventEntity.EventContext, (object)eventEntity.IDEvent);
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                    fileName = fileName.Replace(invalidChar, '_');
                File.WriteAllText(Path.Combine(logPath, fileName), eventEntity.EventText);
            }
            catch (Exception ex)
            {
                // A failure is only added to the buffer. That message contains "Errore", so
                // AnyError is set, but the file for this run is not retried.
                this.SendLog("Errore nel salvataggio log su disco: an:" + ex.Message, true);
            }
        }

        /// <summary>
        /// Gestisce le eccezioni e scrive nell'EventsState se non è già stato fatto
        /// </summary>
        public void SafeAnalizeException(Exception ex, DateTime start, int idTenant, string dbSourceMaster, string dbSourceSlave, DataDB mDataDB)
        {
            try
            {
                var exceptionType = $"{ex.GetType()}";
                // This tenant/master/slave key is used both to look up duplicates and to fill the
                // Databasename column.
                var databaseName = $"MirrorTable_{idTenant}_{dbSourceMaster}_{dbSourceSlave}";
                var exceptionMessage = ex.Message;
                // By default the detail is the first 500 characters of the message. For example, a
                // 1200-character message keeps characters 0 to 499.
                var exceptionDetail = ex.Message.Substring(0, Math.Min(500, ex.Message.Length));
                var runProgramName = "MirrorTableSync.exe";
                var runEnd = DateTime.Now;
                var hostname = Environment.MachineName;
                SendLog("Exception type " + ex.GetType(), false, LogLevel.Error);
                if (ex is SqlException sqlEx)
                {
                    exceptionMessage = sqlEx.Message;
                    exceptionDetail = sqlEx.Message;
                    exceptionType = "SQLException";
                    // An SQL error counts as already recorded when a row since this run's start,
                    // for the same database, has the same detail or a message containing it. The
                    // LIKE match is used because the detail here is the full message.
                    var logForEventState = mDataDB.ExecuteScalar<int?>("select top 1 1 from EventsState where (ExceptionDetail = @exceptionDetail or ExceptionMessage like '%' + @exceptionMessage +'%') and DataRunStart > @start and Databasename = @dbname",
                        new DataParameters(new DataParameter("@exceptionDetail", DataType.String, exceptionDetail),
                            new DataParameter("@start", DataType.DateTime, start),
                            new DataParameter("@dbname", DataType.String, databaseName),
                            new DataParameter("@exceptionMessage", DataType.String, exceptionMessage)

                        ));
                    if (logForEventState != null)
                    {
                        SendLog("Già gestito in EventsState", false, LogLevel.Debug);
                        return;
                    }
                }
                else
                    if (ex is DbFullException DBFullex)
                {
                    // The message and detail are cut to 4000 characters by TextErrorEventSource,
                    // and the duplicate check uses the same LIKE match as the SQL case.
                    exceptionMessage = DBFullex.TextErrorEventSource();
                    exceptionDetail = DBFullex.TextErrorEventSource();
                    exceptionType = "DBFullException";
                    var logForEventState = mDataDB.ExecuteScalar<int?>("select top 1 1 from EventsState where (ExceptionDetail = @exceptionDetail or ExceptionMessage like '%' + @exceptionMessage +'%') and DataRunStart > @start and Databasename = @dbname",
                        new DataParameters(new DataParameter("@exceptionDetail", DataType.String, exceptionDetail),
                            new DataParameter("@start", DataType.DateTime, start),
                            new DataParameter("@dbname", DataType.String, databaseName),
                            new DataParameter("@exceptionMessage", DataType.String, exceptionMessage)
                        ));

                    if (logForEventState != null)
                    {
                        SendLog("Già gestito in EventsState", false, LogLevel.Debug);
                        return;
                    }
                }
                else
                {
                    // Other exceptions count as duplicates only on exact equality of the detail or
                    // of the message.
                    var logForEventState = mDataDB.ExecuteScalar<int?>("select top 1 1 from EventsState where (ExceptionDetail = @exceptionDetail or ExceptionMessage = @exceptionMessage) and DataRunStart > @start and Databasename = @dbname",
                        new DataParameters(new DataParameter("@exceptionDetail", DataType.String, exceptionDetail),
                            new DataParameter("@start", DataType.DateTime, start),
                            new DataParameter("@dbname", DataType.String, databaseName),
                            new DataParameter("@exceptionMessage", DataType.String, exceptionMessage)

                        ));

                    if (logForEventState != null)
                    {
                        SendLog("Già gestito in EventsState", false, LogLevel.Debug);
                        return;
                    }
                }

                // A row is inserted only when no duplicate was found. The run start and the
                // current local time fill DataRunStart and DataLog.
                mDataDB.ExecuteCommand(@"insert into EventsState(
ExceptionType, 
Databasename, 
ExceptionMessage, 
ExceptionDetail, 
DataRunStart, 
DataLog, 
RunProgramName,
hostname) VALUES (
@ExceptionType, 
@Databasename, 
@ExceptionMessage, 
@ExceptionDetail, 
@startdate,
@enddate,
@programname,
@hostname)",
new DataParameter("@ExceptionType", DataType.String, exceptionType),
new DataParameter("@Databasename", DataType.String, databaseName),
new DataParameter("@ExceptionMessage", DataType.String, exceptionMessage),
new DataParameter("@ExceptionDetail", DataType.String, exceptionDetail),
new DataParameter("@startdate", DataType.DateTime, start),
new DataParameter("@enddate", DataType.DateTime, runEnd),
new DataParameter("@programname", DataType.String, runProgramName),
new DataParameter("@hostname", DataType.String, hostname));
            }
            catch (Exception innerEx)
            {
                // Both messages go only to the buffer and contain "Errore", so AnyError is set and
                // a later SafeStoreLogOnDisk writes the file.
                SendLog("Errore nella sincronizzazione:" + ex.Message, true);
                SendLog("Errore nel salvataggio da EventStore:" + innerEx.Message, true);
                return;

            }
        }
    }
}
