/*
 * Makes the connector's one remote call and records its outcome as text log files. DoCall sends a
 * complete-synchronization request through RestRpcClient, then logs the returned error lists, a
 * success note or a formatted exception. It exits with code 0 on success or a null result and 300
 * on an exception. Every write goes through ScriviFileLog, which takes the database source, tenant
 * and log root from fixed positions of the command-line array, so callers must pass the args
 * layout Program received.
 */
using Pellarex.Enum;
using RestClientExecutables;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Pellarex.ConnettoreFluidaExe
{
    public static class DoLogin
    {
        public static void DoCall(LoginInfo loginInfo, string[] args)
        {
            List<string> messageListErrori = new List<string>();
            RestRpcClient restRpcClient = new RestRpcClient(loginInfo);

            try
            {
                // Both parameters ask the server for a complete synchronization; the numeric Type
                // values are passed on unchanged.
                List<WSRestParameter> parameters = new List<WSRestParameter>
                {
                    new WSRestParameter{ Name = "Action", Type = 1, Value = "Completa" },
                    new WSRestParameter{ Name = "TipoSincronizzazione", Type = 4, Value = (int)TipoSincronizzazioneConnettoreFluida.Completa},
                };

                ConnettoreFluidaResult result = restRpcClient.Call<ConnettoreFluidaResult>("ConnettoreFluida", parameters);

                // A null result is handled like an error-free one: a success line is logged and
                // the process exits with 0.
                if (result != null)
                {
                    // When either error list has entries, they are logged and the method returns
                    // normally instead of calling Environment.Exit.
                    if (result.MessageListErrori.Count > 0 || result.MessageListErroriBloccanti.Count > 0)
                    {
                        if (result.MessageListErrori.Count > 0)
                        {
                            DoLogin.ScriviFileLog(result.MessageListErrori, args);
                        }
                        if (result.MessageListErroriBloccanti.Count > 0)
                        {
                            // GetFile is evaluated again for this call, so blocking errors go to
                            // the same file only if both writes fall in the same second, appended
                            // with no separator between the two batches.
                            DoLogin.ScriviFileLog(result.MessageListErroriBloccanti, args);
                        }
                    }
                    else
                    {
                        DoLogin.ScriviFileLogFatalError(messageListErrori, args, $" - Operazione eseguita con successo");
                        Environment.Exit(0);
                    }
                }
                else
                {
                    DoLogin.ScriviFileLogFatalError(messageListErrori, args, $" - Operazione eseguita con successo");
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the call or from logging its results is formatted and logged,
                // then the process exits with code 300.
                DoLogin.ScriviFileLogFatalError(messageListErrori, args, ex);
                Environment.Exit(300);
                throw;
            }
        }

        public static void ScriviFileLogFatalError(List<string> messageListErrori, string[] args, Exception ex)
        {
            // After this Add the list is never empty, so ScriviFileLog always runs.
            messageListErrori.Add(ExceptionHelperToStringCore(ex));

            if (messageListErrori.Count > 0)
            {
                DoLogin.ScriviFileLog(messageListErrori, args);
            }
        }

        public static void ScriviFileLogFatalError(List<string> messageListErrori, string[] args, string msg)
        {
            messageListErrori.Add(msg);

            if (messageListErrori.Count > 0)
            {
                DoLogin.ScriviFileLog(messageListErrori, args);
            }
        }

        public static void ScriviFileLog(List<string> messageListErrori, string[] args)
        {
            // Positions 1, 4 and 5 of args are database source, tenant and log root; a non-numeric
            // tenant makes Convert.ToInt32 throw, and a shorter array throws
            // IndexOutOfRangeException.
            int tenant = Convert.ToInt32(args[4]);
            string dbsource = args[1];

            string fileName = "ConnettoreFluida";

            string logPath = System.IO.Path.Combine(args[5].ToString(), fileName);

            if (!System.IO.Directory.Exists(logPath))
            {
                System.IO.Directory.CreateDirectory(logPath);
            }

            // Messages are joined with a "---" line; a blank or whitespace-only first message
            // leaves fullMessage blank, so no separator precedes the next one.
            string fullMessage = "";
            foreach (var item in messageListErrori)
            {
                if (string.IsNullOrWhiteSpace(fullMessage) == false)
                {
                    fullMessage += "\n---\n";
                }

                fullMessage += item;
            }

            string output = fullMessage;
            // AppendAllText creates the file if it is missing and otherwise appends, so writes
            // within the same second share one file.
            System.IO.File.AppendAllText(DoLogin.GetFile(logPath, dbsource, tenant), output);
        }

        public static string GetFile(string logPath, string dbSource, int idTenant)
        {
            if (!System.IO.Directory.Exists(logPath))
            {
                System.IO.Directory.CreateDirectory(logPath);
            }

            DateTime now = DateTime.Now;

            // Month is padded to two digits; day, hour, minute and second are not, giving names
            // with one-second resolution.
            string nowString = now.Year.ToString() + now.Month.ToString("D2") + now.Day.ToString() + "_" + now.Hour.ToString() + "." + now.Minute.ToString() + "." + now.Second.ToString(); 
            return System.IO.Path.Combine(logPath, string.Format("LOG_{0}_{1}_{2}.txt", dbSource, idTenant.ToString(), nowString));
        }
        /// <summary>
        /// Recursive: isInner marks a nested call, which adds an end marker after its own trace;
        /// each nested result is placed right after a "--- Inner Exception ---" header on the same
        /// line, so only its first line carries the three-space indent.
        /// </summary>
        public static string ExceptionHelperToStringCore(Exception ex, bool isInner = false)
        {
            var sb = new StringBuilder();

            // Write a quick header to distinguish multiple exceptions nicely
            sb.AppendFormat("{0}: {1}", ex.GetType().Name, ex.Message);
            sb.AppendLine();

            // Append the entire stack trace
            sb.Append(ex.StackTrace);

            // Stick data.Keys on if needed
            if (ex.Data != null && ex.Data.Count > 0)
            {
                sb.AppendLine();
                sb.Append("Extra info:");

                foreach (System.Collections.DictionaryEntry entry in ex.Data)
                {
                    sb.AppendLine();
                    // Convert.ToString returns an empty string for a null value, so such entries
                    // still print their key.
                    sb.AppendFormat("{0}: {1}", entry.Key, Convert.ToString(entry.Value));
                }

                sb.AppendLine();
            }

            if (isInner == true)
            {
                sb.AppendLine();
                sb.AppendFormat("   {0}", "--- End of inner Exception stack trace ---");
            }

            // If there is an InnerException data, print it as well
            if (ex.InnerException != null)
            {
                sb.AppendLine();
                sb.AppendLine();
                sb.AppendFormat("   --- Inner Exception ---{0}   {1}", ExceptionHelperToStringCore(ex.InnerException, true), Environment.NewLine);
            }

            // Check to see if this is an aggregate exception and print all of the InnerExceptions on there
            AggregateException ae = ex as AggregateException;
            if (ae != null && ae.InnerExceptions != null)
            {
                foreach (Exception innerEx in ae.InnerExceptions)
                {
                    sb.AppendLine();
                    sb.AppendLine();
                    sb.AppendFormat("   --- Inner Exception ---{0}   {1}", ExceptionHelperToStringCore(innerEx, true), Environment.NewLine);
                }
            }

            return sb.ToString();
        }
    }
}
