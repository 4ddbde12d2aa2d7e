/*
 * Starts the ConnettoreProduzione program, which loops until stopped, against a FakeAppServer and
 * checks what it does in its first cycle. Answer serves a token, the connector's configuration
 * card and the RPC result. Start launches the process without waiting and gathers standard output
 * and error into one StringBuilder, which Text reads under the same lock. The test polls that text
 * until the program announces its wait before the next cycle, kills the process, and then checks
 * the exact request sequence, the authorization headers and the parameters posted for the one
 * enabled view.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.Programs
{
    public class ConnettoreProduzioneTests
    {
        /// <summary>
        /// The RPC path is matched only on POST here, and every path starts with /AppServer/ in
        /// this casing; anything else gets a 404.
        /// </summary>
        private static Tuple<int, string> Answer(FakeAppServer.Request request, string config, string result)
        {
            if (request.Method == "GET" && request.Path == "/AppServer/api/Token/7/DBP")
            {
                return Tuple.Create(200, "{\"ExpireDate\":\"2099-01-01T00:00:00Z\",\"Token\":\"tok-p\"}");
            }
            if (request.Method == "GET" && request.Path == "/AppServer/apicard/7/DBP/ConfigurazioneConnettoreProduzione/1")
            {
                return Tuple.Create(200, config);
            }
            return request.Method == "POST" && request.Path == "/AppServer/apirpc" ? Tuple.Create(200, result) : Tuple.Create(404, "");
        }

        /// <summary>
        /// Starts the program as ProgramRunner does but without waiting: the connector loops until it
        /// is stopped, so the test ends it itself.
        /// </summary>
        private static Process Start(ProgramRunner runner, StringBuilder output, params string[] args)
        {
            // The executable is taken from the folder ProgramRunner's assembly was loaded from.
            string exe = Path.Combine(Path.GetDirectoryName(typeof(ProgramRunner).Assembly.Location), "ConnettoreProduzione.exe");
            // Each argument is wrapped in double quotes so a value with spaces stays one argument;
            // quotes inside a value are not escaped.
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
            // HOME and TMPDIR point into the work folder, so files the program writes there land
            // inside it.
            info.EnvironmentVariables["HOME"] = runner.WorkDir;
            info.EnvironmentVariables["TMPDIR"] = Directory.CreateDirectory(Path.Combine(runner.WorkDir, "tmp")).FullName;
            Process process = Process.Start(info);
            // Closing standard input at once means a program that reads it gets end of input
            // instead of blocking.
            process.StandardInput.Close();
            // The handlers run on other threads, so every append and every read of output locks
            // the builder itself; at end of stream e.Data is null and only a line break is added.
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        private static string Text(StringBuilder output)
        {
            lock (output) return output.ToString();
        }

        [Fact]
        public void ConnettoreProduzione_reads_its_views_and_runs_the_due_one_through_the_rpc()
        {
            // Row 3 is enabled and its NextExecution has long passed, so it is due; row 4 is
            // disabled and must not be sent.
            string config = "{\"IdConfigurazione\":1,\"RigheViste\":["
                + "{\"IdRiga\":3,\"TipoComando\":2,\"NomeVista\":\"VistaOrdini\",\"Frequency\":15,\"NextExecution\":\"2000-01-01T00:00:00Z\",\"Enabled\":true},"
                + "{\"IdRiga\":4,\"TipoComando\":1,\"NomeVista\":\"VistaSpenta\",\"Frequency\":15,\"NextExecution\":\"2000-01-01T00:00:00Z\",\"Enabled\":false}]}";
            string result = "{\"LastExecution\":\"2024-05-01T10:00:00Z\",\"NextExecution\":\"2099-01-01T00:00:00Z\",\"MessageListOk\":[\"Vista VistaOrdini eseguita\"],\"MessageListErrori\":[],\"MessageListErroriBloccanti\":[]}";
            using (var server = new FakeAppServer(r => Answer(r, config, result)))
            using (var runner = new ProgramRunner())
            {
                var output = new StringBuilder();
                // The program takes the password Base64-encoded; the Basic header checked below
                // must carry it decoded.
                string password = Convert.ToBase64String(Encoding.UTF8.GetBytes("segreto"));
                using (Process process = Start(runner, output, "7", "http://" + server.Address + "/AppServer/", "DBP", "mario", password, "5", Path.Combine(runner.WorkDir, "log")))
                {
                    try
                    {
                        // After the cycle it waits SleepTime seconds (60 by default) before the next one.
                        var deadline = DateTime.UtcNow.AddSeconds(60);
                        // Polling stops on whichever comes first: the wait message, the end of the
                        // process, or the 60-second deadline; the asserts that follow tell which
                        // one it was.
                        while (!Text(output).Contains("Escuzione prossimo ciclo tra 60 secondi") && !process.HasExited && DateTime.UtcNow < deadline)
                        {
                            Thread.Sleep(200);
                        }
                        // The gathered output is the failure message, so a crash shows what the
                        // program printed.
                        Assert.False(process.HasExited, Text(output));
                        Assert.Contains("Escuzione prossimo ciclo tra 60 secondi", Text(output));
                    }
                    finally
                    {
                        // Kill only a live process; WaitForExit then makes sure it has ended
                        // before the server and the runner are disposed.
                        if (!process.HasExited)
                        {
                            process.Kill();
                        }
                        process.WaitForExit();
                    }
                }

                // Login, the first configuration read, the reread at the start of the first cycle, the call.
                var requests = server.Requests.ToArray();
                string card = "GET /AppServer/apicard/7/DBP/ConfigurazioneConnettoreProduzione/1";
                // The card is read twice before the single RPC, and the disabled view adds no
                // call.
                Assert.Equal(new[] { "GET /AppServer/api/Token/7/DBP", card, card, "POST /AppServer/apirpc" }, requests.Select(r => r.Method + " " + r.Path).ToArray());
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("mario:segreto")), requests[0].Authorization);
                Assert.Equal("Bearer tok-p", requests[3].Authorization);
                JObject rpc = JObject.Parse(requests[3].Body);
                Assert.Equal("ConnettoreProduzione", (string)rpc["ServiceName"]);
                // Timeout is the sixth argument, 5.
                Assert.Equal(5, (int)rpc["Timeout"]);
                // Each parameter reads Name:Value:Type; the numbers carry type 4 and the view name
                // type 1, and exactly these four are sent, in this order.
                Assert.Equal(new[] { "IdRiga:3:4", "TipoComando:2:4", "NomeVista:VistaOrdini:1", "Frequency:15:4" },
                    rpc["Parameters"].Select(p => (string)p["Name"] + ":" + (string)p["Value"] + ":" + (string)p["Type"]).ToArray());
                Assert.Contains("Vista VistaOrdini eseguita", Text(output));
            }
        }
    }
}
