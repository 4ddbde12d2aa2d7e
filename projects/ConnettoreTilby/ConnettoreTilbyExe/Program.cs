/*
 * Runs as a long-lived console process that reads the connector configuration through a REST card
 * client and then loops without end. Each pass rereads the configuration once five minutes have
 * gone by, then calls the remote "ConnettoreTilby" procedure for each enabled, due row in
 * OrdinamentoEsecuzione order and stores the returned run dates back into that row in memory.
 * Error messages from all calls in a pass are written to a timestamped log file, and then the
 * thread sleeps for SleepTime seconds. A failed configuration read or a failed row call logs the
 * exception and ends the process. Arguments are positional: tenant id, server, DB source, user,
 * password, timeout and log path.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using Pellarex.EstroAF;
using Pellarex.ConnettoreTilbyExe;
using RestClientExecutables;

namespace Pellarex.ConnettoreTilbyExe
{
    class Program
    {
        public const string CONST_IDTENANT = "/IDTENANT=";
        public const string CONST_URL = "/URL=";
        public const string CONST_DBSOURCE = "/DBSOURCE=";
        public const string CONST_USER = "/USER=";
        public const string CONST_PASSWORD = "/PASSWORD=";
        public const string CONST_TIMEOUT = "/TIMEOUT=";
        public const string CONST_LOGPATH = "/LOGPATH=";

        static void Main(string[] args)
        {

            // SleepTime is in seconds; if the key is absent, Convert.ToInt32 of a null string
            // gives 0, so passes run back to back.
            int SleepTime = Convert.ToInt32(Pellarex.EstroAF.ConfigurationManager.AppSettings["SleepTime"]);

            ConfigurazioneConnettoreTilbyEntity configurazione;
            RestClientExecutables.RestCardClient client;
            RestRpcClient clientRPC;

            // Starts the five-minute reread timer now, because the configuration is read just
            // below.
            DateTime lastShedulesRead = DateTime.Now;

            try
            {
                // Devo trasfomare gli args in oggetto
                var loginInfo = GetLoginInfo(args);

                // Va nel try a leggere  la configurazione dal client tramite restcard
                client = new RestClientExecutables.RestCardClient(loginInfo);
                configurazione = client.Read<ConfigurazioneConnettoreTilbyEntity>("ConfigurazioneConnettoreTilby", "1");

                // Client rpc
                clientRPC = new RestRpcClient(loginInfo);
            }
            catch (Exception exception)
            {
                // Se non va bene la prima lettura metto messageListFatalErrori
                ScriviFileLogFatalError(new List<string>(), args, exception);
                // Without a configuration and clients the loop cannot run, so the process ends
                // here.
                return;
            }
            #region SIMULAZIONE IISEXPRESS
            while (true)
            {
                List<string> messageListErrori = new List<string>();
                List<string> messageListErroriBloccanti = new List<string>();

                // Read at 10:00 means passes at 10:03 reuse the cached rows and the first pass at
                // or after 10:05 rereads them. A reread replaces the dates set in memory by
                // earlier calls with the ones the read returns.
                if (lastShedulesRead.AddMinutes(5) <= DateTime.Now)
                {
                    try
                    {
                        configurazione = client.Read<ConfigurazioneConnettoreTilbyEntity>("ConfigurazioneConnettoreTilby", "1");
                        lastShedulesRead = DateTime.Now;
                    }
                    catch (Exception exception)
                    {
                        ScriviFileLogFatalError(messageListErrori, args, exception);
                        // break leaves the while loop, so Main returns and the process stops.
                        break;
                    }
                }

                foreach (RigaConfigurazioneConnettoreTilby riga in configurazione.RigheSincronizzazione.Where(a => a.Enabled).OrderBy(a => a.OrdinamentoEsecuzione))
                {
                    try
                    {
                        // A row whose NextExecution was never set holds DateTime.MinValue and is
                        // therefore always due.
                        if (riga.NextExecution <= DateTime.Now)
                        {
                            List<WSRestParameter> parameterList = new List<WSRestParameter>();
                            parameterList.Add(new WSRestParameter() { Name = "IdRiga", Type = 4, Value = riga.IdRiga });
                            parameterList.Add(new WSRestParameter() { Name = "TipoSincronizzazione", Type = 4, Value = riga.TipoSincronizzazione });
                            parameterList.Add(new WSRestParameter() { Name = "URI", Type = 1, Value = riga.URI });
                            parameterList.Add(new WSRestParameter() { Name = "OrdinamentoEsecuzione", Type = 4, Value = riga.OrdinamentoEsecuzione });
                            parameterList.Add(new WSRestParameter() { Name = "Frequency", Type = 4, Value = riga.Frequency });
                            parameterList.Add(new WSRestParameter() { Name = "LastExecution", Type = 2, Value = riga.LastExecution });


                            DTOConnettoreTilbyResult dtoResult;

                            // One remote call per due row; any exception it throws is caught
                            // below.
                            dtoResult = clientRPC.Call<DTOConnettoreTilbyResult>("ConnettoreTilby", parameterList);

                            // A null result leaves the row's dates unchanged, so the row stays due
                            // and is called again on the next pass.
                            if (dtoResult != null)
                            {
                                riga.LastExecution = dtoResult.LastExecution;
                                riga.NextExecution = dtoResult.NextExecution;
                                // Each result adds to the lists, so after the pass they hold
                                // the messages of every row that returned a result.
                                messageListErrori.AddRange(dtoResult.MessageListErrori);
                                messageListErroriBloccanti.AddRange(dtoResult.MessageListErroriBloccanti);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        ScriviFileLogFatalError(messageListErrori, args, exception);
                        // return ends Main, so the remaining rows of this pass are skipped; the
                        // errors gathered so far are logged together with the exception.
                        return;
                    }
                }

                // The two lists are written by separate calls. Within the same second they reach
                // the same file name, so the second block is appended after a separator.
                if (messageListErrori.Count > 0)
                {
                    ScriviFileLog(messageListErrori, args);
                }

                if (messageListErroriBloccanti.Count > 0)
                {
                    ScriviFileLog(messageListErroriBloccanti, args);
                }

                // Alla fine devo sleepare
                // SleepTime * 1000 perchè sleep lavora in millisecondi
                Thread.Sleep(SleepTime * 1000);
            };
            #endregion
        }

        /// <summary>
        /// Adds the formatted exception to the caller's list, so the list is never empty and the
        /// log always holds both earlier errors and the exception.
        /// </summary>
        private static void ScriviFileLogFatalError(List<string> messageListErrori, string[] args, Exception ex)
        {
            messageListErrori.Add(ExceptionHelper.ToString(ex));
            if (messageListErrori.Count > 0)
            {
                ScriviFileLog(messageListErrori, args);
            }
        }

        private static string GetSQLTaskSelection()
        {
            return @"select EP.DBSource, EP.IdTenant 
                    //from SCHJobs J 
                    //inner join TSKExecutionPlan EP on J.Name = EP.Name                     

                    from TSKExecutionPlan EP
                    inner join DBSourcesFunctionality SF on EP.DBSource = SF.DBSource
                    where isnull(EP.NextExecution, '01-01-1900') <= GETDATE() and EP.Enabled = 1 and SF.CodModule = 'ConnettoreTilby' AND SF.Enabled = 1 
                    group by EP.DBSource, EP.IdTenant 
                    order by EP.DBSource ";

        }

        /// <summary>
        /// Reads arguments 0 to 5 by position. Fewer than six arguments or a non-numeric tenant or
        /// timeout throws, and Main catches that as a startup failure.
        /// </summary>
        private static RestClientExecutables.LoginInfo GetLoginInfo(string[] args)
        {
            int IdTenant = Convert.ToInt32(args[0]);
            string Server = args[1];

            // controllo che finisca con / la mettiamo anche se cè nel bash
            // Da vedere se succedono esecuzioni da Windows
            if (!Server.EndsWith("/"))
            {
                // A server value ending in "api" becomes "api/", and one already ending in "/" is
                // left as is.
                Server = Server + "/";
            }

            string DBSource = args[2];
            string User = args[3];
            string Password = args[4];
            // A blank password is passed on as given; only a non-blank one goes through
            // Base64Helper.Decrypt.
            if (!string.IsNullOrWhiteSpace(Password))
            {
                Password = Base64Helper.Decrypt(Password);
            }
            int timeout = Convert.ToInt32(args[5]);

            return new RestClientExecutables.LoginInfo() { IdTenant = IdTenant, Server = Server, DBSource = DBSource, User = User, Password = Password, Timeout = timeout };
        }
        /// <summary>
        /// Needs arguments 0, 2 and 6; each call writes a file under args[6]\ConnettoreTilby,
        /// appending when a file of the same name already exists.
        /// </summary>
        private static void ScriviFileLog(List<string> messageListErrori, string[] args)
        {
            int idtenant = Convert.ToInt32(args[0]);
            string dbsource = args[2];

            // la directory su cui scrivere il log
            string subPath = "ConnettoreTilby";

            // qua gli cambia quello che passo
            string logPath = Path.Combine(args[6].ToString(), subPath);

            bool isExists = System.IO.Directory.Exists(logPath);

            if (!isExists)
                Directory.CreateDirectory(logPath);


            // Messages are joined with "\n---\n": ["a","b"] gives "a\n---\nb". The check looks at
            // the text built so far, so no separator is added while it is still blank.
            string error = "";

            //salvataggio in file
            foreach (var item in messageListErrori)
            {
                if (!string.IsNullOrWhiteSpace(error))
                {
                    error += "\n---\n";
                }
                error += item;
            }

            string file = GetFile(logPath, dbsource, idtenant);
            // Prefixing the separator keeps an appended block apart from the text already in the
            // file.
            if (File.Exists(file))
            {
                error = "\n---\n" + error;
            }
            File.AppendAllText(file, error);
        }

        private static string GetFile(string logPath, string dbSource, int idTenant)
        {
            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }

            var today = DateTime.Now;
            // Only the month is padded to two digits. Month 3, day 5, 9:07:03 gives the year
            // followed by "035_9.7.3".
            string DateString = today.Year.ToString() + today.Month.ToString("D2") + today.Day.ToString() + "_" + today.Hour.ToString() + "." + today.Minute.ToString() + "." + today.Second.ToString();
            // The name is LOG_<dbSource>_<idTenant>_<DateString>.txt. Writes within the same
            // second share a file, and the caller appends to it.
            return Path.Combine(logPath, string.Format("LOG_{0}_{1}_{2}.txt", dbSource, idTenant.ToString(), DateString));
        }
    }
}
