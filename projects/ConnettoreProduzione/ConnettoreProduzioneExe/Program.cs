/*
 * Runs the production connector as a long-lived polling process. Main reads settings from the
 * command line or app settings, kills any other running copy, logs in and fetches configuration 1,
 * then loops forever. Each cycle reloads the configuration at most every five minutes. It then
 * calls the ConnettoreProduzione RPC for each enabled row that is due, copies the returned
 * execution times onto the row and gathers the returned messages. The messages are logged once per
 * cycle before the thread sleeps mSleepTime seconds. All helpers share the static fields, so
 * ReadCommandLineArgs must run before anything that logs or logs in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using Pellarex.EstroAF;
using RestClientExecutables;
using System.Threading;

namespace Pellarex.ConnettoreProduzioneExe
{
    class Program
    {
        #region Variables
        /// <summary>
        /// Pause between cycles in seconds; ReadCommandLineArgs turns 0 into 60.
        /// </summary>
        private static int mSleepTime;
        private static int mIdTenant;
        private static string mUrl;
        private static string mDbSource;
        private static string mUser;
        private static string mPassword;
        private static int mTimeout;
        /// <summary>
        /// When false, ScriviFileLog writes to the console only; fatal errors and killed-process
        /// notes still go to the file.
        /// </summary>
        private static bool mLog;
        private static string mLogPath;
        /// <summary>
        /// Full path of the log file, built on the first GetFile call and reused for the rest of
        /// the process.
        /// </summary>
        private static string mNomeFileLog;
        #endregion

        static void Main(string[] args)
        {

            // Must come first: VerifyExistProccess, GetLoginInfo and every log write read the
            // static fields set here.
            ReadCommandLineArgs(args);

            VerifyExistProccess();


            ConfigurazioneConnettoreProduzioneEntity lConfig;
            RestCardClient lRestCardClient;
            RestRpcClient lRestRpcClient;
            LoginInfo lLoginInfo = null;
            // Starting at DateTime.MinValue makes the first cycle read the configuration again
            // right away.
            DateTime lLoadTime = DateTime.MinValue;


            // A failure to log in, read the configuration or build the RPC client is written to
            // the log file, and Main returns before the loop starts.
            try
            {
                lLoginInfo = GetLoginInfo();
                lRestCardClient = new RestCardClient(lLoginInfo);
                lConfig = lRestCardClient.Read<ConfigurazioneConnettoreProduzioneEntity>("ConfigurazioneConnettoreProduzione", "1");

                ScriviFileLog(new List<string> { DateTime.Now + " Login" }); 

                lRestRpcClient = new RestRpcClient(lLoginInfo);

            }
            catch (Exception ex)
            {
                ScriviFileLogFatalError(new List<string>(), ex);
                return;
            }

            while (true)
            {
                ScriviFileLog(new List<string> { DateTime.Now + " Loop Infinito" });


                List<string> messageListOk = new List<string>();
                List<string> messageListErrori = new List<string>();

                // Reloads at most once every five minutes; the new object replaces lConfig, so
                // execution times written onto the old rows are replaced by the ones read from the
                // server.
                if (lLoadTime.AddMinutes(5) <= DateTime.Now)
                {
                    try
                    {
                        ScriviFileLog(new List<string> { DateTime.Now + " Lettura Configurazione" });

                        lConfig = lRestCardClient.Read<ConfigurazioneConnettoreProduzioneEntity>("ConfigurazioneConnettoreProduzione", "1");
                        lLoadTime = DateTime.Now;
                    }
                    catch (Exception ex)
                    {
                        // A failed reload is logged as fatal and leaves the loop, so Main returns
                        // and the process stops.
                        ScriviFileLogFatalError(messageListErrori, ex);
                        break;
                    }
                    finally
                    {
                        lLoadTime = DateTime.Now;
                    }
                }

                // Only enabled rows are visited, in list order, and each is handled on its own.
                foreach (RigaConfigurazioneConnettoreProduzione cfgLine in lConfig.RigheViste.Where(a => a.Enabled == true))
                {
                    messageListOk = new List<string>(messageListOk);
                    messageListErrori = new List<string>(messageListErrori);

                    ScriviFileLog(new List<string> { DateTime.Now + " Escuzione vista " + cfgLine.NomeVista });

                    try
                    {
                        // A row runs once its NextExecution has passed; a row whose NextExecution
                        // is DateTime.MinValue runs at once.
                        if (cfgLine.NextExecution <= DateTime.Now)
                        {
                            // The server receives the row's id, command type, view name and
                            // frequency as typed parameters.
                            List<WSRestParameter> wsParameters = new List<WSRestParameter>();
                            wsParameters.Add(new WSRestParameter() { Name = "IdRiga", Type = (int)DataType.Int, Value = cfgLine.IdRiga });
                            wsParameters.Add(new WSRestParameter() { Name = "TipoComando", Type = (int)DataType.Int, Value = cfgLine.TipoComando });
                            wsParameters.Add(new WSRestParameter() { Name = "NomeVista", Type = (int)DataType.String, Value = cfgLine.NomeVista });
                            wsParameters.Add(new WSRestParameter() { Name = "Frequency", Type = (int)DataType.Int, Value = cfgLine.Frequency });

                            var lResult = lRestRpcClient.Call<DTOConnettoreProduzioneResult>("ConnettoreProduzione", wsParameters);

                            // A null result leaves the row's times unchanged, so the row is still
                            // due and is called again next cycle.
                            if (lResult != null)
                            {
                                // Storing the returned times holds the row back until the server's
                                // NextExecution, until the next reload replaces them.
                                cfgLine.LastExecution = lResult.LastExecution;
                                cfgLine.NextExecution = lResult.NextExecution;
                                if (lResult.MessageListOk != null && lResult.MessageListOk.Count > 0)
                                {
                                    messageListOk.AddRange(lResult.MessageListOk);
                                }

                                if (lResult.MessageListErrori != null && lResult.MessageListErrori.Count > 0)
                                {
                                    messageListErrori.AddRange(lResult.MessageListErrori);
                                }

                                // Blocking errors are merged into the ordinary error list and
                                // logged the same way; they do not stop the loop.
                                if (lResult.MessageListErroriBloccanti != null && lResult.MessageListErroriBloccanti.Count > 0)
                                {
                                    messageListErrori.AddRange(lResult.MessageListErroriBloccanti);
                                }
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        // Only the message is kept; an exception on one row does not stop the
                        // remaining rows.
                        messageListErrori.AddRange(new List<string> { ex.Message });
                    }

                }


                // All messages of the cycle are written as one timestamped, comma-separated line,
                // successes before errors.
                if (messageListOk != null && messageListOk.Count > 0)
                {
                    ScriviFileLog(new List<string> { DateTime.Now + " " + String.Join(", ", messageListOk) });
                }

                if (messageListErrori != null && messageListErrori.Count > 0)
                {
                    ScriviFileLog(new List<string> { DateTime.Now + " " + String.Join(", ", messageListErrori) });
                }

                ScriviFileLog(new List<string> { DateTime.Now + String.Format(" Escuzione prossimo ciclo tra {0} secondi", mSleepTime) });

                // mSleepTime is in seconds, e.g. 60 gives a 60000 ms pause.
                Thread.Sleep(mSleepTime * 1000);
            }


        }


        /// <summary>
        /// Adds the exception text to the caller's list and writes the list straight to the log
        /// file, ignoring mLog and skipping the console.
        /// </summary>
        private static void ScriviFileLogFatalError(List<string> messageListErrori, Exception ex)
        {
            messageListErrori.Add(ExceptionHelper.ToString(ex));

            if (messageListErrori.Count > 0)
            {
                File.AppendAllLines(GetFile(), messageListErrori);
            }
        }

        /// <summary>
        /// Writes every line to the console and, only when mLog is set, to the log file; the
        /// parameter carries any message, not only errors.
        /// </summary>
        private static void ScriviFileLog(List<string> messageListErrori)
        {
            if (mLog)
            {
                File.AppendAllLines(GetFile(), messageListErrori);
            }

            foreach (var item in messageListErrori)
            {
                Console.WriteLine(item);
            }
        }

        /// <summary>
        /// Builds credentials from the static fields, so it only holds real values after
        /// ReadCommandLineArgs.
        /// </summary>
        private static LoginInfo GetLoginInfo()
        {
            return new LoginInfo()
            {
                IdTenant = mIdTenant,
                Server = mUrl,
                DBSource = mDbSource,
                User = mUser,
                Password = mPassword,
                Timeout = mTimeout
            };
        }

        /// <summary>
        /// Kills every process named ConnettoreProduzione except this one, so the instance just
        /// started is the one that survives, and writes one log line per killed process.
        /// </summary>
        private static void VerifyExistProccess()
        {
            string nomeProgramma = "ConnettoreProduzione";
            int idProcessoCorrente = Process.GetCurrentProcess().Id;
            var lProcessList = Process.GetProcessesByName(nomeProgramma);
            if (lProcessList.Length == 0)
            {
                return;
            }

            List<string> error = new List<string>();
            foreach (var item in lProcessList)
            {
                if (item.Id != idProcessoCorrente)
                {
                    error.Add("Rilevato processo " + nomeProgramma + " in memoria. Il processo verrà terminato");
                    item.Kill();
                }
            }

            if (error.Count > 0)
            {
                File.AppendAllLines(GetFile(), error);
            }

        }

        /// <summary>
        /// With any argument it expects at least seven positional values (tenant, URL, DB source,
        /// user, password, timeout, log folder), and a shorter array throws. With none, every value
        /// comes from app settings and a console warning is printed. SleepTime and logOn come from
        /// app settings in both cases.
        /// </summary>
        private static void ReadCommandLineArgs(string[] args)
        {
            if (args.Length > 0)
            {
                mIdTenant = Convert.ToInt32(args[0]);                                                                        // Tenant id	
                mUrl = args[1];                                                                                              // URL
                // Ensures a trailing slash, e.g. a URL ending in api becomes api/; the
                // app-settings branch does not do this.
                if (!mUrl.EndsWith("/")) { mUrl += "/"; }

                mDbSource = args[2];                                                                                         // DBSource
                mUser = args[3];                                                                                             // User
                mPassword = args[4];                                                                                         // Password
                // Only a command-line password goes through Base64Helper.Decrypt; the app-settings
                // password is used as read.
                if (!String.IsNullOrWhiteSpace(mPassword)) { mPassword = Base64Helper.Decrypt(mPassword); }

                mTimeout = Convert.ToInt32(args[5]);                                                                         // Timeout

                // Command-line mode logs into a ConnettoreProduzione subfolder of the given
                // folder; the app-settings LogPath is used as is.
                mLogPath = System.IO.Path.Combine(args[6].ToString(), "ConnettoreProduzione");                               // LogPath
                mSleepTime = Convert.ToInt32(Pellarex.EstroAF.ConfigurationManager.AppSettings["SleepTime"]);

            }
            else
            {
                mSleepTime = Convert.ToInt32(Pellarex.EstroAF.ConfigurationManager.AppSettings["SleepTime"]);
                mIdTenant = Convert.ToInt32(Pellarex.EstroAF.ConfigurationManager.AppSettings["idTenant"]);
                mUrl = Convert.ToString(Pellarex.EstroAF.ConfigurationManager.AppSettings["url"]);
                mDbSource = Convert.ToString(Pellarex.EstroAF.ConfigurationManager.AppSettings["dbSource"]);
                mUser = Convert.ToString(Pellarex.EstroAF.ConfigurationManager.AppSettings["user"]);
                mPassword = Convert.ToString(Pellarex.EstroAF.ConfigurationManager.AppSettings["password"]);
                mTimeout = Convert.ToInt32(Pellarex.EstroAF.ConfigurationManager.AppSettings["timeout"]);
                mLogPath = Convert.ToString(Pellarex.EstroAF.ConfigurationManager.AppSettings["LogPath"]);
                Console.WriteLine("Il processo è stato lanciato manualmente. La procedura è fortemente sconsigliata. Si consiglia di chiudere l'applicazione e di aspettare che il gestore dei processi di Vision lanci processo");
            }

            mLog = Convert.ToBoolean(Pellarex.EstroAF.ConfigurationManager.AppSettings["logOn"]);

            // Fallbacks for missing settings: an empty log path becomes C:\Temp and a sleep of 0
            // becomes 60 seconds.
            if (String.IsNullOrEmpty(mLogPath))
            {
                mLogPath = "C:\\Temp";
            }

            if (mSleepTime == 0)
            {
                mSleepTime = 60;
            }


        }

        /// <summary>
        /// Creates the log folder if needed and returns the cached file name, building it on the
        /// first call as LOG_dbSource_tenant_stamp.txt.
        /// </summary>
        private static string GetFile()
        {
            if (!Directory.Exists(mLogPath))
            {
                Directory.CreateDirectory(mLogPath);
            }

            if (String.IsNullOrWhiteSpace(mNomeFileLog))
            {
                DateTime lDateTime = DateTime.Now;                                                                                          // Get time
                // The stamp is year and two-digit month, then unpadded day, hour, minute and
                // second, e.g. hour 9, minute 7, second 3 end it with 9.7.3.
                string ora =
                    lDateTime.Year.ToString() +
                    lDateTime.Month.ToString("D2") +
                    lDateTime.Day.ToString() + "_" +
                    lDateTime.Hour.ToString() + "." +
                    lDateTime.Minute.ToString() + "." +
                    lDateTime.Second.ToString();                                                                                            // Create time string

                mNomeFileLog = System.IO.Path.Combine(mLogPath, String.Format("LOG_{0}_{1}_{2}.txt", mDbSource, mIdTenant.ToString(), ora)); // Create file name

                return mNomeFileLog;
            }
            else
            {
                return mNomeFileLog;
            }
        }

    }


}
