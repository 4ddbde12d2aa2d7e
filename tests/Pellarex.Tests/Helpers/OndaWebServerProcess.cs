/*
 * Runs serve.sh under bash, with a free port as its argument and the site folder in the SITE
 * variable. It then polls the port every half second until it accepts a TCP connection, the
 * process exits, or 120 seconds pass. If nothing is listening by then, the process is killed and
 * TimeoutException thrown, so Address is set only when a server is up.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Pellarex.Tests.Helpers
{
    /// <summary>The application server as projects/OndaWebServer/serve.sh starts it (xsp4 on a free port of 127.0.0.1), its site in the given folder; Dispose kills it.</summary>
    public sealed class OndaWebServerProcess : IDisposable
    {
        private readonly Process mServer;

        public string Address { get; }

        public OndaWebServerProcess(string site)
        {
            int port = FakeAppServer.FreePort();
            var info = new ProcessStartInfo("bash", "\"" + ServeScript() + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["SITE"] = site;
            mServer = Process.Start(info);
            // Both streams are redirected and drained with empty handlers, so the server never
            // blocks on a full pipe.
            mServer.OutputDataReceived += (s, e) => { };
            mServer.ErrorDataReceived += (s, e) => { };
            mServer.BeginOutputReadLine();
            mServer.BeginErrorReadLine();
            var deadline = DateTime.UtcNow.AddSeconds(120);
            while (!Listening(port) && !mServer.HasExited && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(500);
            }
            // Checked again because the loop also ends when the process exits or the deadline
            // passes.
            if (!Listening(port))
            {
                // Killed here because a constructor that throws gives the caller no object to
                // dispose.
                Dispose();
                throw new TimeoutException("xsp4 did not start");
            }
            Address = "127.0.0.1:" + port;
        }

        /// <summary>projects/OndaWebServer/serve.sh, found from the test assembly's folder upwards.</summary>
        internal static string ServeScript()
        {
            // Walks up from the test assembly's folder until one contains
            // projects/OndaWebServer/serve.sh. Passing the root leaves dir null, and the Assert
            // then fails.
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(OndaWebServerProcess).Assembly.Location));
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "projects", "OndaWebServer", "serve.sh")))
            {
                dir = dir.Parent;
            }
            Assert.NotNull(dir);
            return Path.Combine(dir.FullName, "projects", "OndaWebServer", "serve.sh");
        }

        /// <summary>
        /// A connect that succeeds means something listens on the port; a refused one raises
        /// SocketException.
        /// </summary>
        private static bool Listening(int port)
        {
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            // The check avoids calling Kill on a process that has already exited.
            if (!mServer.HasExited)
            {
                mServer.Kill();
            }
        }
    }
}
