/*
 * Runs the DatiAnalisiFinanziaria and CambiBancaItalia programs through ProgramRunner against a
 * FakeAppServer, then checks their exit codes, the requests they sent and the log files they
 * wrote. Answer plays the app server: it hands out a token and returns a chosen RPC result, so
 * each test sets the program's outcome through that one string. The tests expect a Basic login
 * first, then the RPC call carrying the Bearer token. A bad argument list, a non-numeric number
 * argument or an unreachable server must end in exit code 300.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.Programs
{
    public class RestClientProgramsTests
    {
        /// <summary>
        /// The token reply carries Token "tok-1", which the first test expects back as "Bearer
        /// tok-1". Any request matching neither route gets 404 with an empty body.
        /// </summary>
        private static Tuple<int, string> Answer(FakeAppServer.Request request, string rpcResult)
        {
            if (request.Method == "GET" && request.Path.StartsWith("/appserver/api/Token/"))
            {
                return Tuple.Create(200, "{\"ExpireDate\":\"2099-01-01T00:00:00Z\",\"Token\":\"tok-1\"}");
            }
            if (request.Method == "POST" && request.Path == "/appserver/apirpc")
            {
                // rpcResult is serialized, so the body is a JSON string literal: Errore goes out
                // with its quotes.
                return Tuple.Create(200, Newtonsoft.Json.JsonConvert.SerializeObject(rpcResult));
            }
            return Tuple.Create(404, "");
        }

        [Fact]
        public void DatiAnalisiFinanziaria_logs_in_and_sends_its_flags_to_the_rpc()
        {
            using (var server = new FakeAppServer(r => Answer(r, "Aggiornamento terminato")))
            using (var runner = new ProgramRunner())
            {
                // After the address come the database, the user, the password, the number 7 and
                // six flags. The asserted token path shows the number placed before the database.
                int code = runner.Run("DatiAnalisiFinanziaria", null, server.Address, "DBX", "mario", "segreto", "7",
                    "true", "false", "true", "false", "true", "false");

                Assert.Equal(0, code);
                var requests = server.Requests.ToArray();
                Assert.Equal("/appserver/api/Token/7/DBX", requests[0].Path);
                // The expected header is the ASCII bytes of "mario:segreto" in base64, behind
                // "Basic ".
                Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("mario:segreto")), requests[0].Authorization);
                Assert.Equal("Bearer tok-1", requests[1].Authorization);
                JObject rpc = JObject.Parse(requests[1].Body);
                Assert.Equal("AggiornaDatiAnalisiFinanziaria", (string)rpc["ServiceName"]);
                // Each flag keeps its argument position, so true, false, true... maps onto the six
                // parameter names in this order.
                Assert.Equal(new[] { "IncludiDefinitive:True", "IncludiProvvisorie:False", "IncludiDocNonRegistrati:True",
                    "IncludiPrevisionali:False", "IncludiDistinteAnticipi:True", "IncludiPowerBI:False" },
                    rpc["Parameters"].Select(p => (string)p["Name"] + ":" + (string)p["Value"]).ToArray());
                Assert.Contains("successo", runner.ReadFile("ServerFiles", "Log", "DatiAnalisiFinanziaria.txt"));
            }
        }

        [Fact]
        public void DatiAnalisiFinanziaria_exits_200_when_the_update_does_not_end()
        {
            using (var server = new FakeAppServer(r => Answer(r, "Errore")))
            using (var runner = new ProgramRunner())
            {
                int code = runner.Run("DatiAnalisiFinanziaria", null, server.Address, "DBX", "u", "p", "1",
                    "true", "true", "true", "true", "true", "true");
                // The answer "Errore" in place of "Aggiornamento terminato" must give 200, read
                // through ProgramRunner.ExitCode as the runner reports it.
                Assert.Equal(ProgramRunner.ExitCode(200), code);
            }
        }

        [Fact]
        public void CambiBancaItalia_calls_ScaricaCambi_and_exits_by_its_answer()
        {
            using (var server = new FakeAppServer(r => Answer(r, "Non esistono valute da aggiornare")))
            using (var runner = new ProgramRunner())
            {
                int code = runner.Run("CambiBancaItalia", null, server.Address, "DBY", "u", "p", "3");

                // "Non esistono valute da aggiornare" is expected to yield 100, compared as a
                // plain number.
                Assert.Equal(100, code);
                var rpc = server.Requests.Single(r => r.Path == "/appserver/apirpc");
                Assert.Equal("ScaricaCambi", (string)JObject.Parse(rpc.Body)["ServiceName"]);
                Assert.Contains("Non esistono valute", runner.ReadFile("ServerFiles", "Log", "CambiBancaItalia.txt"));
            }
        }

        [Fact]
        public void Programs_log_and_exit_300_without_a_server_or_without_arguments()
        {
            using (var runner = new ProgramRunner())
            {
                // With only the address and database given, the program logs a parameter error.
                int code = runner.Run("DatiAnalisiFinanziaria", null, "127.0.0.1:1", "DBX");
                Assert.Equal(ProgramRunner.ExitCode(300), code);
                Assert.Contains("Errore nel passaggio dei parametri", runner.ReadFile("ServerFiles", "Log", "DatiAnalisiFinanziaria.txt"));

                // FreePort gives a port with nothing listening, so the login cannot connect. Only
                // a non-empty log is required here.
                code = runner.Run("CambiBancaItalia", null, "127.0.0.1:" + FakeAppServer.FreePort(), "DBY", "u", "p", "3");
                Assert.Equal(ProgramRunner.ExitCode(300), code);
                Assert.NotEmpty(runner.ReadFile("ServerFiles", "Log", "CambiBancaItalia.txt"));

                // "abc" sits where the number goes, and the log must reject it as non-numeric.
                code = runner.Run("DatiAnalisiFinanziaria", null, "127.0.0.1:1", "DBX", "u", "p", "abc", "true", "true", "true", "true", "true", "true");
                Assert.Equal(ProgramRunner.ExitCode(300), code);
                Assert.Contains("deve essere numerico", runner.ReadFile("ServerFiles", "Log", "DatiAnalisiFinanziaria.txt"));

                code = runner.Run("CambiBancaItalia", null, "127.0.0.1:1", "DBY", "u", "p", "abc");
                Assert.Equal(ProgramRunner.ExitCode(300), code);
                Assert.Contains("deve essere numerico", runner.ReadFile("ServerFiles", "Log", "CambiBancaItalia.txt"));
            }
        }
    }
}
