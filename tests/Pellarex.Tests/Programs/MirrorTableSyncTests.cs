using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using MirrorTableSync;
using MirrorTableSync.Entity;
using Newtonsoft.Json;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.Programs
{
    public class MirrorTableSyncTests
    {
        /// <summary>
        /// Starts the program as ProgramRunner does but without waiting: the sync loop never ends by
        /// itself, so the test stops it.
        /// </summary>
        private static Process Start(ProgramRunner runner, params string[] args)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ProgramRunner).Assembly.Location), "MirrorTableSync.exe");
            string quoted = string.Join(" ", args.Select(a => "\"" + a + "\""));
            var info = new ProcessStartInfo
            {
                FileName = ProgramRunner.OnMono ? "mono" : exe,
                Arguments = ProgramRunner.OnMono ? "\"" + exe + "\" " + quoted : quoted,
                WorkingDirectory = runner.WorkDir,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["HOME"] = runner.WorkDir;
            info.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(runner.WorkDir, "tmp")).FullName;
            Process process = Process.Start(info);
            process.StandardInput.Close();
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        private static bool WaitFor(Func<bool> condition, Action step = null)
        {
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                {
                    return false;
                }
                step?.Invoke();
                Thread.Sleep(500);
            }
            return true;
        }

        [Fact]
        public void MirrorTableSync_asks_its_connection_data_retries_after_a_failure_and_syncs_when_its_file_changes()
        {
            using (var runner = new ProgramRunner())
            {
                // The server answers with the connection data as a Base64 text in a JSON string; there is
                // no SQL Server behind the connection string, so each pass ends in an error and waits.
                string serverFiles = Path.Combine(runner.WorkDir, "ServerFiles");
                string data = JsonConvert.SerializeObject(new
                {
                    AppConfigCnn = "Data Source=127.0.0.1," + FakeAppServer.FreePort() + ";Initial Catalog=AppConfig;User ID=sa;Password=x;Connect Timeout=1",
                    ServerFilesPath = serverFiles
                });
                string answer = JsonConvert.SerializeObject(Convert.ToBase64String(Encoding.UTF8.GetBytes(data)));
                int calls = 0;
                Func<FakeAppServer.Request, Tuple<int, string>> handler = request =>
                {
                    if (request.Path != "/AppServer/syncdata/7")
                    {
                        return Tuple.Create(404, "");
                    }
                    // The second request (the first pass of the loop) finds the server failing.
                    return Interlocked.Increment(ref calls) == 2 ? Tuple.Create(500, "") : Tuple.Create(200, answer);
                };

                using (var server = new FakeAppServer(handler))
                using (Process process = Start(runner, "/IDTenant", "7", "http://" + server.Address + "/AppServer"))
                {
                    string trigger = Path.Combine(serverFiles, "MirrorTableSync", "MirrorTableFileWatcher.txt");
                    try
                    {
                        // Start-up read, then the failed pass: the program stays up and waits.
                        Assert.True(WaitFor(() => server.Requests.Count >= 2 && File.Exists(trigger)), "requests: " + server.Requests.Count);
                        Thread.Sleep(1000);
                        Assert.False(process.HasExited);
                        Assert.Equal(2, server.Requests.Count);

                        // A write in the watched folder starts the next pass at once instead of in ten minutes.
                        Assert.True(WaitFor(() => server.Requests.Count >= 3, () => File.AppendAllText(trigger, "x")));
                        Assert.False(process.HasExited);
                    }
                    finally
                    {
                        if (!process.HasExited)
                        {
                            process.Kill();
                        }
                        process.WaitForExit();
                    }

                    Assert.All(server.Requests, r => Assert.Equal("GET /AppServer/syncdata/7", r.Method + " " + r.Path));
                }
            }
        }

        [Fact]
        public void MirrorTableSync_gets_its_connection_data_from_the_application_servers_syncdata_and_goes_on_to_its_passes()
        {
            using (var runner = new ProgramRunner())
            using (var server = new OndaWebServerProcess(Path.Combine(runner.WorkDir, "site")))
            using (Process process = Start(runner, "/IDTenant", "1", "http://" + server.Address + "/AppServer"))
            {
                // The server takes the key of the X-ONLINE-VERKEY header and answers with its AppConfig connection
                // string and ServerFilesPath ("ServerFiles/", here the program's folder): the program's own client
                // reads the site's connection string from it (AppConfigCnn), the program sets its watcher there and
                // stays in its loop, whose passes fail on the AppConfig database (no SQL Server).
                // Without the answer it would end at once.
                try
                {
                    var site = new XmlDocument();
                    site.Load(Path.Combine(runner.WorkDir, "site", "Web.config"));
                    // Made off xunit's synchronization context: the client's AsyncOperations, never completed, would keep the test from ending.
                    OnPremiseParametersEntity premise = Task.Run(() => new SyncThreadEngine(new MirrorTableParameterEntity { UrlVision = "http://" + server.Address + "/AppServer", IdTenant = 1 }).GetParamFromPremise()).Result;
                    Assert.Equal(site.SelectSingleNode("/configuration/connectionStrings/add[@name='AppConfig']/@connectionString").Value, premise.AppConfigCnn);
                    Assert.True(WaitFor(() => File.Exists(Path.Combine(runner.WorkDir, "ServerFiles", "MirrorTableSync", "MirrorTableFileWatcher.txt")) || process.HasExited));
                    Thread.Sleep(2000);
                    Assert.False(process.HasExited);
                }
                finally
                {
                    if (!process.HasExited)
                    {
                        process.Kill();
                    }
                    process.WaitForExit();
                }
            }
        }
    }
}
