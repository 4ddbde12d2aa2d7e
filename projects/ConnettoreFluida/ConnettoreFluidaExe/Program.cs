/*
 * Entry point that reads six positional arguments (server, database source, user, password, tenant
 * id, log path) and checks that the tenant id is numeric. It then hands a LoginInfo with a Timeout
 * of 60 to DoLogin.DoCall, together with the raw args, which are reused to locate the log file.
 */
using RestClientExecutables;
using System;
using System.Collections.Generic;

namespace Pellarex.ConnettoreFluidaExe
{
    class Program
    {
        static void Main(string[] args)
        {
            List<string> messageListErrori = new List<string>();
            string Server = string.Empty;
            string DBSource = string.Empty;
            string User = string.Empty;
            string Password = string.Empty;
            string IdTenant = string.Empty;
            string logPath = string.Empty;

            try
            {
                // Any non-empty array is indexed up to position 5, so fewer than six arguments
                // throws IndexOutOfRangeException and lands in the catch below.
                if (args.Length > 0)
                {
                    Server = args[0];
                    DBSource = args[1];
                    User = args[2];
                    Password = args[3];
                    IdTenant = args[4];
                    logPath = args[5];
                }
                else
                {
                    DoLogin.ScriviFileLogFatalError(messageListErrori, args, $" - Errore per mancanza di parametri al programma");
                    Environment.Exit(300);
                }
            }
            catch (Exception)
            {
                // Logging can fail here because it reads the same args positions; that failure is
                // swallowed so the exit code stays 300.
                try
                {
                    DoLogin.ScriviFileLogFatalError(messageListErrori, args, $" - Errore nel passaggio dei parametri al programma");
                }
                catch (Exception)
                {
                }
                Environment.Exit(300);
                throw;
            }

            int tenant;

            // A non-numeric tenant ends the process with exit code 0, unlike the 300 used for
            // argument errors.
            if (!int.TryParse(IdTenant, out tenant))
            {
                DoLogin.ScriviFileLogFatalError(messageListErrori, args, $" - Il valore di idCloud deve essere numerico");
                Environment.Exit(0);
            }

            DoLogin.DoCall(new LoginInfo
            {
                Server = Server,
                DBSource = DBSource,
                User = User,
                Password = Password,
                Timeout = 60,
                IdTenant = tenant
            }, args);
        }
    }
}
