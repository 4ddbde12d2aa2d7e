/*
 * Runs one remote update of the financial-analysis data through the RPC client and sends six
 * boolean inclusion flags taken from the LoginInfo. It then writes a single timestamped line to
 * the log file and ends the process with an exit code: 0 on success, 200 when the server answers
 * without the completion text, 300 when any exception is raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RestClient;

namespace DatiAnalisiFinanziaria
{
    public static class DoLogin
    {
        public static void DoCall(LoginInfo loginInfo, string pathLogText)
        {
            RestRpcClient rpcClient = new RestRpcClient(loginInfo);
            try
            {
                List<WSRestParameter> parameterList = new List<WSRestParameter>
                {
                  new WSRestParameter() { Name = "IncludiDefinitive", Type = (int)TypeCode.Boolean, Value = loginInfo.IncludiDefinitive },
                  new WSRestParameter() { Name = "IncludiProvvisorie", Type = (int)TypeCode.Boolean, Value = loginInfo.IncludiProvvisorie },
                  new WSRestParameter() { Name = "IncludiDocNonRegistrati", Type = (int)TypeCode.Boolean, Value = loginInfo.IncludiDocNoRegistrati },
                  new WSRestParameter() { Name = "IncludiPrevisionali", Type = (int)TypeCode.Boolean, Value = loginInfo.IncludiPrevisionali },
                  new WSRestParameter() { Name = "IncludiDistinteAnticipi", Type = (int)TypeCode.Boolean, Value = loginInfo.IncludiDistinteAnticipi },
                  new WSRestParameter() { Name = "IncludiPowerBI", Type = (int)TypeCode.Boolean, Value = loginInfo.IncludiPowerBI }
                };
                // A null reply counts as success, and so does a reply that contains "Aggiornamento
                // terminato". Any other text is treated as a failure.
                string rpcReturn = rpcClient.Call<string>("AggiornaDatiAnalisiFinanziaria", parameterList);
                if (rpcReturn == null || rpcReturn.Contains("Aggiornamento terminato"))
                {
                    // File.WriteAllText replaces the log's contents, so after each run the file
                    // holds only that run's outcome.
                    File.WriteAllText(pathLogText, DateTime.Now + " - Operazione eseguita con successo");
                    Environment.Exit(0);
                }
                else
                {
                    File.WriteAllText(pathLogText, DateTime.Now + " - Si è verificato un errore");
                    Environment.Exit(200);
                }
            }
            catch (Exception ex)
            {
                // The exception message becomes the log line, which lets the caller read the cause
                // after exit code 300.
                File.WriteAllText(pathLogText, DateTime.Now + " - " + ex.Message.ToString());
                Environment.Exit(300);
                throw;
            }
        }
    }
}
