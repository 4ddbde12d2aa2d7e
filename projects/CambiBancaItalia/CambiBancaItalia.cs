/*
 * Command-line entry point that reads five positional arguments (server, database source, user,
 * password, numeric cloud id), builds a LoginInfo with timeout 60 and asks the remote RPC service
 * ScaricaCambi to run once. Each outcome is reported in two ways: as one timestamped line that
 * overwrites CambiBancaItalia.txt under ServerFiles/Log, and as the process exit code (0, 100, 200
 * or 300), which a scheduler can read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CambiBancaItalia
{
    class Program
    {
        static void Main(string[] args)
        {
            //percorso di appoggio
            string pathLog = System.IO.Path.Combine(Environment.CurrentDirectory, "ServerFiles", "Log");
            string pathLogText = System.IO.Path.Combine(pathLog, "CambiBancaItalia.txt");
            // The log folder is created before the arguments are parsed, so even the earliest
            // failure can write its message; CreateDirectory does nothing if the folder already
            // exists.
            Directory.CreateDirectory(pathLog);

            string server, dbsource, user, password, idCloudText;
            //parametri esterni
            try
            {
               // With fewer than five arguments, args[n] throws IndexOutOfRangeException, which is
               // caught below and turned into exit code 300.
               server = args[0];
               dbsource = args[1];
               user = args[2];
               password = args[3];
               idCloudText = args[4];
            }
            catch (Exception)
            {

                System.IO.File.WriteAllText(pathLogText, DateTime.Now + " - Errore nel passaggio dei parametri al programma");
                Environment.Exit(300);
                throw;
            }

            int idCloud = 0;
            // A non-numeric id such as "abc" ends the process with 300 before any network call;
            // the id is not range-checked, so "0" or "-1" pass.
            if (!int.TryParse(idCloudText, out idCloud))
            {
                System.IO.File.WriteAllText(pathLogText, DateTime.Now + " - Il valore di idCloud deve essere numerico");
                Environment.Exit(300);
            }

            RestClient.LoginInfo loginInfo = new RestClient.LoginInfo();
            loginInfo.Server = server;
            loginInfo.DBSource = dbsource;
            loginInfo.User = user;
            loginInfo.Password = password;
            loginInfo.Timeout = 60;
            loginInfo.IDCloud = idCloud;

            //creo la directory di lavoro
            Directory.CreateDirectory(pathLog);
            DoLogin.DoCall(loginInfo, pathLogText);
        }
    }

    public static class DoLogin
        {

        /// <summary>
        /// Maps the service reply to exit codes: a null string means success (0), a reply
        /// containing "Non esistono valute" gives 100, any other text gives 200, and any exception
        /// gives 300 with its message logged. Environment.Exit ends the process in every branch, so
        /// the method never returns normally.
        /// </summary>
        public static void DoCall(RestClient.LoginInfo loginInfo, string pathLogText)
        {
            RestClient.RestRpcClient restClient = new RestClient.RestRpcClient(loginInfo);
            try
            {
                string ret = restClient.Call<string>("ScaricaCambi", new List<RestClient.WSRestParameter>());

                if (ret == null)
                {
                    System.IO.File.WriteAllText(pathLogText, DateTime.Now + " - " + "Operazione eseguita con successo");
                    Environment.Exit(0);
                }
                else if (ret.Contains("Non esistono valute"))
                {
                    System.IO.File.WriteAllText(pathLogText, DateTime.Now + " - " + "Non esistono valute da aggiornare per la data indicata");
                    Environment.Exit(100);
                }
                else
                {
                    System.IO.File.WriteAllText(pathLogText, DateTime.Now + " - " + "Non ci sono cambi per la data indicata");
                    Environment.Exit(200);
                }
            }
            catch (Exception ex)
            {
                System.IO.File.WriteAllText(pathLogText, DateTime.Now + " - " + ex.Message.ToString());
                Environment.Exit(300);
                throw;
            }
        }

        } 



    
}
