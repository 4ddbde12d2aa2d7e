using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.Server
{
    public class OndaWebServerTests
    {
        /// <summary>projects/OndaWebServer/serve.sh, found from the test assembly's folder upwards.</summary>
        private static string ServeScript()
        {
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(OndaWebServerTests).Assembly.Location));
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "projects", "OndaWebServer", "serve.sh")))
            {
                dir = dir.Parent;
            }
            Assert.NotNull(dir);
            return Path.Combine(dir.FullName, "projects", "OndaWebServer", "serve.sh");
        }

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

        [Fact]
        public void The_server_under_xsp4_answers_the_login_the_authentication_and_syncdata_through_its_routes()
        {
            int port = FakeAppServer.FreePort();
            using (var runner = new ProgramRunner())
            {
                var info = new ProcessStartInfo("bash", "\"" + ServeScript() + "\" " + port)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                info.EnvironmentVariables["SITE"] = Path.Combine(runner.WorkDir, "site");
                using (Process server = Process.Start(info))
                using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(120) })
                {
                    server.OutputDataReceived += (s, e) => { };
                    server.ErrorDataReceived += (s, e) => { };
                    server.BeginOutputReadLine();
                    server.BeginErrorReadLine();
                    try
                    {
                        var deadline = DateTime.UtcNow.AddSeconds(120);
                        while (!Listening(port) && !server.HasExited && DateTime.UtcNow < deadline)
                        {
                            Thread.Sleep(500);
                        }
                        Assert.True(Listening(port), "xsp4 did not start");
                        string root = "http://127.0.0.1:" + port;

                        // A call without a token: the authentication attribute refuses it and asks for Basic.
                        HttpResponseMessage card = http.GetAsync(root + "/appserver/apicard/7/DBX/Articolo/1").Result;
                        Assert.Equal(HttpStatusCode.Unauthorized, card.StatusCode);
                        Assert.Equal("Basic", Assert.Single(card.Headers.WwwAuthenticate).Scheme);

                        // MirrorTableSync's URL: SyncDataController refuses a request without its key.
                        HttpResponseMessage sync = http.GetAsync(root + "/AppServer/syncdata/7").Result;
                        Assert.Equal(HttpStatusCode.BadRequest, sync.StatusCode);

                        // A program's login reaches the token controller, whose login to the AppConfig
                        // database fails here (no SQL Server): it answers 500 with the error, the program exits 300.
                        int code = runner.Run("DatiAnalisiFinanziaria", null, "127.0.0.1:" + port, "DBX", "mario", "segreto", "7",
                            "true", "false", "false", "false", "false", "false");
                        Assert.Equal(ProgramRunner.ExitCode(300), code);
                        string log = runner.ReadFile("ServerFiles", "Log", "DatiAnalisiFinanziaria.txt");
                        Assert.Contains("RestTokenController.Get", log);
                        Assert.Contains("SqlException", log);
                    }
                    finally
                    {
                        if (!server.HasExited)
                        {
                            server.Kill();
                        }
                    }
                }
            }
        }
    }
}
