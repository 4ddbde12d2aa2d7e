/*
 * Turns eleven positional command-line values into a LoginInfo and passes it, with a log file
 * path, to DoLogin.DoCall. The log folder is created before any argument is read, so every error
 * path can write to it. Checks run in order: a missing argument, a non-numeric tenant id or a flag
 * that is not boolean writes one message and ends the process with exit code 300, so no later
 * check runs.
 */
using System;
using System.IO;
using RestClient;

namespace DatiAnalisiFinanziaria
{
    class Program
    {
        static void Main(string[] args)
        {
            // Environment.CurrentDirectory is the folder the process was started from, which need
            // not be the executable's folder.
            string basePath = Path.Combine(Environment.CurrentDirectory, "ServerFiles", "Log");
            string pathLogTXT = Path.Combine(basePath, "DatiAnalisiFinanziaria.txt");
            Directory.CreateDirectory(basePath);

            string server;
            string database;
            string user;
            string password;
            string idCloud;
            string incDef;
            string incProv;
            string incDocNR;
            string incPrev;
            string incDistAnt;
            string incPwrBI;

            // Fewer than eleven arguments throws IndexOutOfRangeException here; any extra
            // arguments are ignored.
            try
            {
                server = args[0];
                database = args[1];
                user = args[2];
                password = args[3];
                idCloud = args[4];
                incDef = args[5];
                incProv = args[6];
                incDocNR = args[7];
                incPrev = args[8];
                incDistAnt = args[9];
                incPwrBI = args[10];
            }
            catch (Exception)
            {
                // WriteAllText replaces the file, so it holds only the latest message, not a
                // history.
                File.WriteAllText(pathLogTXT, DateTime.Now + " - Errore nel passaggio dei parametri al programma");
                Environment.Exit(300);
                // Environment.Exit never returns, but the language does not know that; the throw
                // lets the strings count as definitely assigned below.
                throw;
            }

            int idCloudInt = 0;
            if (!int.TryParse(idCloud, out idCloudInt))
            {
                File.WriteAllText(pathLogTXT, DateTime.Now + " - Il valore di idCloud deve essere numerico");
                Environment.Exit(300);
            }

            // bool.TryParse accepts "true" or "false" in any letter case, with surrounding
            // whitespace; "1" or "yes" fails and exits with 300.
            bool incDefB;
            if (!bool.TryParse(incDef, out incDefB))
            {
                File.WriteAllText(pathLogTXT, DateTime.Now + " - Il valore di IncludiDefinitive deve essere booleano");
                Environment.Exit(300);
            }

            bool incProvB;
            if (!bool.TryParse(incProv, out incProvB))
            {
                File.WriteAllText(pathLogTXT, DateTime.Now + " - Il valore di IncludiProvvisorie deve essere booleano");
                Environment.Exit(300);
            }

            bool incDocNRB;
            if (!bool.TryParse(incDocNR, out incDocNRB))
            {
                File.WriteAllText(pathLogTXT, DateTime.Now + " - Il valore di includiDocNonRegistrati deve essere booleano");
                Environment.Exit(300);
            }

            bool incPrevB;
            if (!bool.TryParse(incPrev, out incPrevB))
            {
                File.WriteAllText(pathLogTXT, DateTime.Now + " - Il valore di includiPrevisionali deve essere booleano");
                Environment.Exit(300);
            }

            bool incDistAntB;
            if (!bool.TryParse(incDistAnt, out incDistAntB))
            {
                File.WriteAllText(pathLogTXT, DateTime.Now + " - Il valore di includiDistinteAnticipi deve essere booleano");
                Environment.Exit(300);
            }

            bool incPwrBIB;
            if (!bool.TryParse(incPwrBI, out incPwrBIB))
            {
                File.WriteAllText(pathLogTXT, DateTime.Now + " - Il valore di includiPowerBI deve essere booleano");
                Environment.Exit(300);
            }

            LoginInfo loginInfo = new LoginInfo();
            loginInfo.Server = server;
            loginInfo.DBSource = database;
            loginInfo.User = user;
            loginInfo.Password = password;
            // The timeout is fixed at 60, and the password is passed on exactly as given.
            loginInfo.Timeout = 60;
            loginInfo.IDCloud = idCloudInt;
            loginInfo.IncludiDefinitive = incDefB;
            loginInfo.IncludiProvvisorie = incProvB;
            loginInfo.IncludiDocNoRegistrati = incDocNRB;
            loginInfo.IncludiPrevisionali = incPrevB;
            loginInfo.IncludiDistinteAnticipi = incDistAntB;
            loginInfo.IncludiPowerBI = incPwrBIB;

            DoLogin.DoCall(loginInfo, pathLogTXT);
        }
    }
}
