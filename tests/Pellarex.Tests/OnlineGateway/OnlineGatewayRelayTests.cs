/*
 * End-to-end tests of the OnlineGateway program, run under Mono on its own Xvfb display. The first
 * test starts the ServiziOnline program built under stubs and a FakeAppServer, then posts an RPC
 * message to the hub. It checks that the gateway logs in with Basic credentials, forwards the JSON
 * to apirpc with the Bearer token, and posts the answer to og-end. With the application server
 * gone, the answer carries the exception text instead. The second test lets the gateway sync
 * against an xsp4 site and reads the log it writes. The third checks that /Q alone keeps the
 * process alive. Each test kills its children in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.OnlineGatewayRelay
{
    public class OnlineGatewayRelayTests
    {
        /// <summary>
        /// The gateway executable and the stubs output are both located relative to this folder.
        /// </summary>
        private static readonly string TestDir = Path.GetDirectoryName(typeof(OnlineGatewayRelayTests).Assembly.Location);

        [Fact]
        public void A_message_of_the_hub_reaches_the_application_server_and_its_answer_goes_back_to_og_end()
        {
            // Plays the application server ("URL Gestionale"): the login token, then the RPC route.
            var appServer = new FakeAppServer(r => r.Path.EndsWith("/api/Token/42/DEMO")
                ? Tuple.Create(200, "{\"Token\":\"tok-1\",\"ExpireDate\":\"2099-01-01T00:00:00\"}")
                : Tuple.Create(200, "{\"Result\":\"rpc-ok\"}"));
            var processes = new System.Collections.Generic.List<Process>();
            var http = new HttpClient();
            // A fresh folder that serves as working folder and HOME for every child process.
            string workDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pellarex-og-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                // The online services: the ServiziOnline stand-in, built beside the tests by build.sh.
                int port = FakeAppServer.FreePort();
                string serviziOnline = "http://127.0.0.1:" + port;
                // Four levels up from the test folder, then into the stubs build of ServiziOnline.
                string standIn = Path.GetFullPath(Path.Combine(TestDir, "../../../../stubs/ServiziOnline/bin/Debug/net10.0/ServiziOnline.dll"));
                // IDCloud 42 matches the token route the fake answers: /api/Token/42/DEMO, where
                // DEMO is the message's DBSource.
                processes.Add(Start("dotnet", "\"" + standIn + "\" --urls " + serviziOnline + " --IDCloud 42", workDir, null));

                // The gateway, as a program, under its own Xvfb: in quiet mode its form starts the relay at once.
                Process xvfb = Start("Xvfb", "-displayfd 1 -nolisten tcp -screen 0 1024x768x24", workDir, null, readOutput: false);
                processes.Add(xvfb);
                string display = ":" + xvfb.StandardOutput.ReadLine().Trim();
                string gateway = Path.Combine(TestDir, "OnlineGateway.exe");
                processes.Add(Start("mono", "\"" + gateway + "\" /Q 25889 " + serviziOnline + " http://" + appServer.Address + "/AppServer/", workDir, display));

                // Hands the hub an RPC message once the gateway is connected.
                string message = "{\"IDMessage\":\"rpc-1\",\"IDLog\":7,\"DBSource\":\"DEMO\",\"ItemName\":\"\",\"Action\":\"RPCEXECUTE\",\"Json\":\"{\\\"RpcName\\\":\\\"Prova\\\"}\","
                    + "\"UserName\":\"admin\",\"Password\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes("secret")) + "\",\"CloudUserName\":\"\"}";
                // Retries until a gateway is connected to the hub.
                Send(http, serviziOnline, message);
                // Only an answer for rpc-1 with an empty Exception ends the wait.
                JObject answer = WaitAnswer(http, serviziOnline, "rpc-1", a => string.IsNullOrEmpty((string)a["Exception"]));

                FakeAppServer.Request login = appServer.Requests.First(r => r.Path == "/AppServer/api/Token/42/DEMO");
                // The Basic header is the base64 of user name, colon and password, as HTTP Basic
                // authentication requires.
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:secret")), login.Authorization);
                FakeAppServer.Request rpc = appServer.Requests.First(r => r.Path == "/AppServer/apirpc");
                Assert.Equal("POST", rpc.Method);
                Assert.Equal("Bearer tok-1", rpc.Authorization);
                // The inner Json of the message reaches apirpc unchanged as the request body.
                Assert.Equal("{\"RpcName\":\"Prova\"}", rpc.Body);
                Assert.Equal("{\"Result\":\"rpc-ok\"}", (string)answer["Json"]);
                Assert.Equal(7, (int)answer["IDLog"]);
                Assert.True(string.IsNullOrEmpty((string)answer["Exception"]));

                // With the application server down the message comes back with the exception's text.
                appServer.Dispose();
                Send(http, serviziOnline, message.Replace("rpc-1", "rpc-2"));
                // Any answer for rpc-2 is accepted, because this one is expected to fail.
                JObject failed = WaitAnswer(http, serviziOnline, "rpc-2", a => true);
                Assert.Equal("", (string)failed["Json"]);
                Assert.Contains("IDMessage: rpc-2", (string)failed["Exception"]);
                Assert.Contains("Action: RPCEXECUTE", (string)failed["Exception"]);
                // One gateway, one hub connection: rpc-1 was answered once.
                JArray answers = JArray.Parse(http.GetStringAsync(serviziOnline + "/onlinegateway/og-end").Result);
                Assert.Single(answers.OfType<JObject>(), a => (string)a["IDMessage"] == "rpc-1");
            }
            finally
            {
                appServer.Dispose();
                // Reverse order stops the gateway before its display and the hub it talks to.
                // Exceptions are swallowed so that one failure does not stop the rest of the
                // cleanup.
                foreach (Process process in Enumerable.Reverse(processes))
                {
                    try { if (!process.HasExited) { process.Kill(); process.WaitForExit(10000); } } catch (Exception) { }
                }
                try { Directory.Delete(workDir, true); } catch (Exception) { }
            }
        }

        [Fact]
        public void The_gateways_sync_reads_its_connection_data_from_the_application_servers_syncdata()
        {
            var processes = new System.Collections.Generic.List<Process>();
            string workDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pellarex-og-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                // The site folder lies under workDir. The using block stops xsp4 before finally
                // kills the other processes.
                using (var server = new OndaWebServerProcess(Path.Combine(workDir, "site")))
                {
                    Process xvfb = Start("Xvfb", "-displayfd 1 -nolisten tcp -screen 0 1024x768x24", workDir, null, readOutput: false);
                    processes.Add(xvfb);
                    string display = ":" + xvfb.StandardOutput.ReadLine().Trim();
                    // Without the hub (seventh argument false) the sync starts at once. It reads /syncdata, then the
                    // online services, where nobody listens: that pass's log goes to the ServerFilesPath of the answer.
                    string serviziOnline = "http://127.0.0.1:" + FakeAppServer.FreePort();
                    // Arguments as given: /Q 1, a services URL where nothing listens, the xsp4
                    // application server, two empty strings and false.
                    processes.Add(Start("mono", "\"" + Path.Combine(TestDir, "OnlineGateway.exe") + "\" /Q 1 " + serviziOnline + " http://" + server.Address + "/AppServer/ \"\" \"\" false", workDir, display));

                    // The test expects the log under workDir/ServerFiles and waits up to 90
                    // seconds for any .txt file there. If none appears, the read below throws and
                    // fails the test.
                    string logs = Path.Combine(workDir, "ServerFiles", "Log", "OnlineGateway");
                    DateTime end = DateTime.UtcNow.AddSeconds(90);
                    while (!(Directory.Exists(logs) && Directory.EnumerateFiles(logs, "*.txt", SearchOption.AllDirectories).Any()) && DateTime.UtcNow < end)
                    {
                        Thread.Sleep(500);
                    }
                    string log = File.ReadAllText(Directory.EnumerateFiles(logs, "*.txt", SearchOption.AllDirectories).First());
                    // The log must contain both the 200 answer of the syncdata call and the
                    // online-services parameter message.
                    Assert.Contains("Response status code: (200) 'OK'", log);
                    Assert.Contains("Lettura parametri Servizi Online", log);
                }
            }
            finally
            {
                foreach (Process process in Enumerable.Reverse(processes))
                {
                    try { if (!process.HasExited) { process.Kill(); process.WaitForExit(10000); } } catch (Exception) { }
                }
                try { Directory.Delete(workDir, true); } catch (Exception) { }
            }
        }

        [Fact]
        public void Started_with_the_quiet_switch_alone_the_gateway_keeps_running()
        {
            var processes = new System.Collections.Generic.List<Process>();
            string workDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pellarex-og-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                Process xvfb = Start("Xvfb", "-displayfd 1 -nolisten tcp -screen 0 1024x768x24", workDir, null, readOutput: false);
                processes.Add(xvfb);
                string display = ":" + xvfb.StandardOutput.ReadLine().Trim();
                // The gateway used to read the missing second to fourth arguments and end at once.
                Process gateway = Start("mono", "\"" + Path.Combine(TestDir, "OnlineGateway.exe") + "\" /Q", workDir, display);
                processes.Add(gateway);

                Assert.False(gateway.WaitForExit(15000));
            }
            finally
            {
                foreach (Process process in Enumerable.Reverse(processes))
                {
                    try { if (!process.HasExited) { process.Kill(); process.WaitForExit(10000); } } catch (Exception) { }
                }
                try { Directory.Delete(workDir, true); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Starts a child process with HOME set to the work folder, MONO_IOMAP=all, and DISPLAY
        /// when one is given. Standard error is always drained. Standard output is drained only
        /// when readOutput is true, so a caller such as the Xvfb start can read it line by line.
        /// </summary>
        private static Process Start(string program, string arguments, string workDir, string display, bool readOutput = true)
        {
            var info = new ProcessStartInfo(program, arguments)
            {
                WorkingDirectory = workDir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["HOME"] = workDir;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (display != null)
            {
                info.EnvironmentVariables["DISPLAY"] = display;
            }
            Process process = Process.Start(info);
            if (readOutput)
            {
                // The returned task is discarded; reading only keeps the pipe from filling.
                process.StandardOutput.ReadToEndAsync();
            }
            process.StandardError.ReadToEndAsync();
            return process;
        }

        /// <summary>The stand-in answers 503 while no gateway is connected to its hub.</summary>
        private static void Send(HttpClient http, string serviziOnline, string message)
        {
            // Retries every half second for up to 90 seconds, on a non-OK status and on a
            // connection failure, which .Result raises as AggregateException.
            DateTime end = DateTime.UtcNow.AddSeconds(90);
            while (true)
            {
                try
                {
                    HttpResponseMessage response = http.PostAsync(serviziOnline + "/servizionline/send", new StringContent(message, Encoding.UTF8, "application/json")).Result;
                    if (response.StatusCode == HttpStatusCode.OK) return;
                }
                catch (AggregateException) { }
                if (DateTime.UtcNow > end) throw new TimeoutException("No gateway connected to the hub");
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Polls og-end every 300 ms for up to 60 seconds. It returns the first answer with that
        /// IDMessage that also passes the wanted filter, and throws TimeoutException if none
        /// appears.
        /// </summary>
        private static JObject WaitAnswer(HttpClient http, string serviziOnline, string idMessage, Func<JObject, bool> wanted)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(60);
            while (DateTime.UtcNow < end)
            {
                JArray answers = JArray.Parse(http.GetStringAsync(serviziOnline + "/onlinegateway/og-end").Result);
                JObject answer = answers.OfType<JObject>().FirstOrDefault(a => (string)a["IDMessage"] == idMessage && wanted(a));
                if (answer != null) return answer;
                Thread.Sleep(300);
            }
            throw new TimeoutException("No answer for " + idMessage + " at og-end");
        }
    }
}
