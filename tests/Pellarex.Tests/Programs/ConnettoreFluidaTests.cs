/*
 * Runs the ConnettoreFluida program as a child process against a FakeAppServer and checks its exit
 * code, the RPC it posts and the log file it writes. Answer plays the server: it hands out a token
 * on the token GET and returns the given result body on the RPC path, so each test only chooses
 * what the RPC answers. The other two tests give the program an unreachable port or too few
 * arguments and expect ProgramRunner.ExitCode(300).
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.Programs
{
    public class ConnettoreFluidaTests
    {
        /// <summary>
        /// Routes on method and path: the token GET for tenant 5 and database DBF gets a token
        /// body, any request to the RPC path gets result whatever its method, and every other
        /// request a 404 with an empty body.
        /// </summary>
        private static Tuple<int, string> Answer(FakeAppServer.Request request, string result)
        {
            if (request.Method == "GET" && request.Path == "/appserver/api/Token/5/DBF")
            {
                return Tuple.Create(200, "{\"ExpireDate\":\"2099-01-01T00:00:00Z\",\"Token\":\"tok-f\"}");
            }
            return request.Path == "/appserver/apirpc" ? Tuple.Create(200, result) : Tuple.Create(404, "");
        }

        [Fact]
        public void ConnettoreFluida_asks_a_full_sync_and_logs_the_errors_it_gets_back()
        {
            string result = "{\"MessageListErrori\":[\"Reparto 12 non trovato\"],\"MessageListErroriBloccanti\":[]}";
            using (var server = new FakeAppServer(r => Answer(r, result)))
            using (var runner = new ProgramRunner())
            {
                string logPath = Path.Combine(runner.WorkDir, "log");
                // The tenant "5" and database "DBF" passed here must match the token path Answer
                // serves.
                int code = runner.Run("ConnettoreFluida", null, server.Address, "DBF", "u", "p", "5", logPath);

                Assert.Equal(0, code);
                JObject rpc = JObject.Parse(server.Requests.Single(r => r.Path == "/appserver/apirpc").Body);
                Assert.Equal("ConnettoreFluida", (string)rpc["ServiceName"]);
                // The test name calls TipoSincronizzazione 1 a full sync.
                Assert.Equal(1, (int)rpc["Parameters"].Single(p => (string)p["Name"] == "TipoSincronizzazione")["Value"]);
                // The log name carries the database and tenant, LOG_DBF_5_ followed by a variable
                // part, hence the wildcard; Single fails if more than one file matches.
                string log = Directory.GetFiles(Path.Combine(logPath, "ConnettoreFluida"), "LOG_DBF_5_*.txt").Single();
                // Equal compares the whole file, so the log holds the error message and nothing
                // else.
                Assert.Equal("Reparto 12 non trovato", File.ReadAllText(log));
            }
        }

        [Fact]
        public void ConnettoreFluida_exits_300_and_logs_when_the_server_is_missing()
        {
            using (var runner = new ProgramRunner())
            {
                string logPath = Path.Combine(runner.WorkDir, "log");
                // FreePort yields a port with no listener, so every connection to this address is
                // refused.
                int code = runner.Run("ConnettoreFluida", null, "127.0.0.1:" + FakeAppServer.FreePort(), "DBF", "u", "p", "5", logPath);

                Assert.Equal(ProgramRunner.ExitCode(300), code);
                Assert.Single(Directory.GetFiles(Path.Combine(logPath, "ConnettoreFluida")));
            }
        }

        [Fact]
        public void ConnettoreFluida_exits_300_when_it_gets_too_few_arguments()
        {
            using (var runner = new ProgramRunner())
            {
                // Only the address and database follow the empty standard input, fewer than the
                // seven arguments of the first test.
                Assert.Equal(ProgramRunner.ExitCode(300), runner.Run("ConnettoreFluida", null, "127.0.0.1:" + FakeAppServer.FreePort(), "DBF"));
            }
        }
    }
}
