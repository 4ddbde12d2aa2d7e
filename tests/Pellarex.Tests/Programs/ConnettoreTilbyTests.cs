/*
 * Runs the ConnettoreTilby program once against a FakeAppServer and checks how it walks the sync
 * rows of its configuration card. Each test builds its own answer function: a token, the card,
 * then RPC answers counted with Interlocked, so the first calls succeed carrying error messages
 * and a later one returns 500. The first test checks that enabled rows are posted in
 * OrdinamentoEsecuzione order and that a disabled row is skipped. Both expect exit code 0 and a
 * single log file in which each row's errors and the failed call's exception text are separated by
 * lines of three dashes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.Programs
{
    public class ConnettoreTilbyTests
    {
        [Fact]
        public void ConnettoreTilby_runs_its_rows_in_order_and_ends_logging_the_rpc_that_fails()
        {
            // Row 20 comes first by OrdinamentoEsecuzione although it is listed second; row 22 is off.
            string config = "{\"IdConfigurazione\":1,\"RigheSincronizzazione\":["
                + "{\"IdRiga\":21,\"TipoSincronizzazione\":2,\"OrdinamentoEsecuzione\":2,\"URI\":\"https://tilby.example/b\",\"Frequency\":30,\"NextExecution\":\"2000-01-01T00:00:00Z\",\"Enabled\":true},"
                + "{\"IdRiga\":20,\"TipoSincronizzazione\":1,\"OrdinamentoEsecuzione\":1,\"URI\":\"https://tilby.example/a\",\"Frequency\":30,\"NextExecution\":\"2000-01-01T00:00:00Z\",\"Enabled\":true},"
                + "{\"IdRiga\":22,\"TipoSincronizzazione\":3,\"OrdinamentoEsecuzione\":0,\"URI\":\"https://tilby.example/c\",\"Frequency\":30,\"NextExecution\":\"2000-01-01T00:00:00Z\",\"Enabled\":false}]}";
            string result = "{\"LastExecution\":\"2024-05-01T10:00:00Z\",\"NextExecution\":\"2099-01-01T00:00:00Z\",\"MessageListOk\":[],\"MessageListErrori\":[\"Articolo 42 non trovato\"],\"MessageListErroriBloccanti\":[]}";
            // Counts RPC calls across the server's threads; Interlocked makes each increment
            // atomic, so exactly one call sees 1.
            int rpcCalls = 0;
            Func<FakeAppServer.Request, Tuple<int, string>> answer = request =>
            {
                if (request.Method == "GET" && request.Path == "/AppServer/api/Token/7/DBT")
                {
                    return Tuple.Create(200, "{\"ExpireDate\":\"2099-01-01T00:00:00Z\",\"Token\":\"tok-t\"}");
                }
                if (request.Method == "GET" && request.Path == "/AppServer/apicard/7/DBT/ConfigurazioneConnettoreTilby/1")
                {
                    return Tuple.Create(200, config);
                }
                if (request.Method == "POST" && request.Path == "/AppServer/apirpc")
                {
                    // The first RPC, for row 20, gets a result with one error; the second, for row
                    // 21, gets a 500 whose body the log shows as the exception text.
                    return Interlocked.Increment(ref rpcCalls) == 1 ? Tuple.Create(200, result) : Tuple.Create(500, "Tilby non raggiungibile");
                }
                return Tuple.Create(404, "");
            };

            using (var server = new FakeAppServer(answer))
            using (var runner = new ProgramRunner())
            {
                string logPath = Path.Combine(runner.WorkDir, "log");
                string password = Convert.ToBase64String(Encoding.UTF8.GetBytes("segreto"));
                // The same seven arguments as the production connector test: tenant 7, server URL,
                // database DBT, user, Base64 password, 5 and the log folder.
                int code = runner.Run("ConnettoreTilby", null, "7", "http://" + server.Address + "/AppServer/", "DBT", "mario", password, "5", logPath);

                Assert.Equal(0, code);
                var requests = server.Requests.ToArray();
                // Exactly two RPCs for the two enabled rows, with the card read once, unlike the
                // looping production connector.
                Assert.Equal(new[] { "GET /AppServer/api/Token/7/DBT", "GET /AppServer/apicard/7/DBT/ConfigurazioneConnettoreTilby/1", "POST /AppServer/apirpc", "POST /AppServer/apirpc" },
                    requests.Select(r => r.Method + " " + r.Path).ToArray());
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("mario:segreto")), requests[0].Authorization);
                Assert.Equal("Bearer tok-t", requests[2].Authorization);
                JObject first = JObject.Parse(requests[2].Body);
                Assert.Equal("ConnettoreTilby", (string)first["ServiceName"]);
                // Row 20 has OrdinamentoEsecuzione 1 and row 21 has 2, so row 20 is posted first
                // although it is listed second; its first five parameters read Name:Value:Type,
                // with the URI typed 1 and the numbers typed 4.
                Assert.Equal(new[] { "IdRiga:20:4", "TipoSincronizzazione:1:4", "URI:https://tilby.example/a:1", "OrdinamentoEsecuzione:1:4", "Frequency:30:4" },
                    first["Parameters"].Take(5).Select(p => (string)p["Name"] + ":" + (string)p["Value"] + ":" + (string)p["Type"]).ToArray());
                // The sixth parameter is LastExecution with type 2; its value is not checked.
                Assert.Equal("LastExecution", (string)first["Parameters"][5]["Name"]);
                Assert.Equal(2, (int)first["Parameters"][5]["Type"]);
                // The second RPC carries row 21, so the disabled row 22 is never sent.
                Assert.Equal(21, (int)JObject.Parse(requests[3].Body)["Parameters"].Single(p => (string)p["Name"] == "IdRiga")["Value"]);

                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(logPath, "ConnettoreTilby"), "LOG_DBT_7_*.txt").Single());
                // Entries are joined with a bare newline and separated by ---; StartsWith leaves
                // room for whatever follows the exception text.
                Assert.StartsWith("Articolo 42 non trovato\n---\nException: Tilby non raggiungibile", log);
            }
        }

        [Fact]
        public void ConnettoreTilby_logs_the_errors_of_every_row_that_returned_them()
        {
            // Doubled braces are literal braces for string.Format, and {0} sets the row id, the
            // order and the URI tail at once, so rows 1, 2 and 3 run in that order.
            string riga = "{{\"IdRiga\":{0},\"TipoSincronizzazione\":1,\"OrdinamentoEsecuzione\":{0},\"URI\":\"https://tilby.example/{0}\",\"Frequency\":30,\"NextExecution\":\"2000-01-01T00:00:00Z\",\"Enabled\":true}}";
            string config = "{\"IdConfigurazione\":1,\"RigheSincronizzazione\":[" + string.Format(riga, 1) + "," + string.Format(riga, 2) + "," + string.Format(riga, 3) + "]}";
            string result = "{{\"LastExecution\":\"2024-05-01T10:00:00Z\",\"NextExecution\":\"2099-01-01T00:00:00Z\",\"MessageListOk\":[],\"MessageListErrori\":[\"{0}\"],\"MessageListErroriBloccanti\":[]}}";
            int rpcCalls = 0;
            Func<FakeAppServer.Request, Tuple<int, string>> answer = request =>
            {
                // Matching on path alone means every other request, whatever its path or method,
                // is counted as an RPC call below.
                if (request.Path == "/AppServer/api/Token/7/DBT")
                {
                    return Tuple.Create(200, "{\"ExpireDate\":\"2099-01-01T00:00:00Z\",\"Token\":\"tok-t\"}");
                }
                if (request.Path == "/AppServer/apicard/7/DBT/ConfigurazioneConnettoreTilby/1")
                {
                    return Tuple.Create(200, config);
                }
                int call = Interlocked.Increment(ref rpcCalls);
                // Calls 1 and 2 return "Errore riga 1" and "Errore riga 2"; call 3 and later get a
                // 500.
                return call < 3 ? Tuple.Create(200, string.Format(result, "Errore riga " + call)) : Tuple.Create(500, "Tilby non raggiungibile");
            };

            using (var server = new FakeAppServer(answer))
            using (var runner = new ProgramRunner())
            {
                string logPath = Path.Combine(runner.WorkDir, "log");
                string password = Convert.ToBase64String(Encoding.UTF8.GetBytes("segreto"));
                Assert.Equal(0, runner.Run("ConnettoreTilby", null, "7", "http://" + server.Address + "/AppServer/", "DBT", "mario", password, "5", logPath));

                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(logPath, "ConnettoreTilby"), "LOG_DBT_7_*.txt").Single());
                // The errors of every row that returned them come before the exception, in row
                // order.
                Assert.StartsWith("Errore riga 1\n---\nErrore riga 2\n---\nException: Tilby non raggiungibile", log);
            }
        }
    }
}
