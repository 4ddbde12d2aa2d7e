/*
 * Starts the Windows Forms application. It installs a certificate validation callback, reads
 * positional command-line arguments into OnlineGatewayState.Current, then runs vellelixMain.
 * Parsing happens before Application.Run, so the state is already filled when the form is
 * constructed.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Windows.Forms;

namespace OnlineGateway
{
    static class Program
    {
        /// <summary>
        /// Application
        /// </summary>
        [STAThread]
        static void Main()
        {
            // A server certificate is accepted only when SslPolicyErrors is None, so a name
            // mismatch or chain error rejects the connection.
            ServicePointManager.ServerCertificateValidationCallback += (a, b, c, d) => d == SslPolicyErrors.None;
            MainCore();
        }


        static void MainCore()
        {
            // Skip(1) drops the executable path that GetCommandLineArgs puts first.
            string[] args = Environment.GetCommandLineArgs().Skip(1).ToArray();


            ParseExternalArgs(args);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new vellelixMain());
        }

        static void ParseExternalArgs(string[] startParams)
        {
            int paramCount = startParams.Count();

            if (paramCount == 0)
            {
                OnlineGatewayState.Current.QuietMode = false;
                return;
            }

            // Quiet mode is on when any argument, at any position, equals "/Q" in any letter case.
            // Positional values are read from index 1 on.
            OnlineGatewayState.Current.QuietMode = !string.IsNullOrWhiteSpace(startParams.FirstOrDefault(a=>a.ToLower() == Const.APP_QUIETMODE.ToLower()));



            // For example, args "/Q 12 X Y" give QuietMode true, IdAttivazione 12,
            // UrlServiziOnline "X" and UrlVision "Y". A blank or missing position keeps the
            // current value. A non-numeric id throws here, outside the catch below.
            if (paramCount > 1 && !string.IsNullOrWhiteSpace(startParams[1]))
                OnlineGatewayState.Current.IdAttivazione = Convert.ToInt32(startParams[1]);

            if (paramCount > 2 && !string.IsNullOrWhiteSpace(startParams[2]))
                OnlineGatewayState.Current.UrlServiziOnline = startParams[2];

            if (paramCount > 3 && !string.IsNullOrWhiteSpace(startParams[3]))
                OnlineGatewayState.Current.UrlVision = startParams[3];


            SafeParseDebugArgs(startParams, paramCount);
        }

        static void SafeParseDebugArgs(string[] startParams, int count)
        {
            // A parse failure at index 4, 5 or 6 is swallowed and leaves the later positions
            // unset. For example, a non-boolean at index 6 keeps UseSignalR true.
            try
            {
                if (count > 4 && !string.IsNullOrWhiteSpace(startParams[4]))
                    OnlineGatewayState.Current.AppConfigOverride = startParams[4];


                if (count > 5 && !string.IsNullOrWhiteSpace(startParams[5]))
                    OnlineGatewayState.Current.ServerPathOverride = startParams[5];


                if (count > 6 && !string.IsNullOrWhiteSpace(startParams[6]))
                    OnlineGatewayState.Current.UseSignalR = Convert.ToBoolean(startParams[6]);
            }
            catch
            {
                // ignora
            }
        }
    }
}
