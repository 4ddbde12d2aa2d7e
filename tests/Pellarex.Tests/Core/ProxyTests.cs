/*
 * Drives CoreServiceProxy.ExecuteCommandAsync against a FakeAppServer and checks both directions
 * of the RPC. The request body is a JSON string holding a zipped JSON envelope: service, method,
 * item name, parameters each data-contract serialised, and the serialised user context. The answer
 * is a zipped, data-contract serialised ResultEntity. UseServer runs before the proxy call so the
 * session agent it sets up points at the fake. Failures reach the handler given to the proxy. The
 * second test queues them and tells a ServerException from a RestException by the status the fake
 * returns.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Proxy;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.Core
{
    /// <summary>A service proxy's call to the application server's RPC endpoint, played by a FakeAppServer on 127.0.0.1.</summary>
    public class ProxyTests
    {
        /// <summary>
        /// The only route the first test's fake answers with a result; any other method or path
        /// gets 404.
        /// </summary>
        private const string RpcPath = "/AppServer/Api/RPCService";

        /// <summary>
        /// Points the client's session agent at the server the way a client start does (mode, server address, no DNS
        /// resolution). The client posts its answers through AsyncOperations of the calling thread's context, which
        /// here would be xunit's (it waits for every operation to complete): the calls run with no context, as on a
        /// worker thread.
        /// </summary>
        private static void UseServer(FakeAppServer server, Action<Exception> errors)
        {
            SynchronizationContext.SetSynchronizationContext(null);
            // The same handler receives every error the session agent reports. The last argument,
            // false, turns off DNS resolution.
            new SupportServiceProxy(CancellationToken.None, errors).InitSessionAgent("WGZipHttp", server.Address, 60, null, errors, null, errors, false);
        }

        [Fact]
        public void A_proxy_posts_the_zipped_call_with_its_context_and_reads_the_zipped_answer()
        {
            // Built as the server builds its answer: a ResultEntity with one message,
            // data-contract serialised and then zipped.
            var answer = new ResultEntity(new MessageList { new MessageItem("Aggiornati 3 articoli") });
            string zippedAnswer = StringHelper.Zip(SerializeHelper.DataContractSerialize(answer));
            using (var server = new FakeAppServer(r => r.Method == "POST" && r.Path == RpcPath ? Tuple.Create(200, zippedAnswer) : Tuple.Create(404, "")))
            using (new ServerUserContext("mario"))
            {
                Exception error = null;
                UseServer(server, e => error = e);
                // Bridges the answer callback to a wait with a 30-second limit. A timeout message
                // includes whatever error the handler caught.
                var received = new TaskCompletionSource<ResultEntity>();
                var parameters = new DataParameters { new DataParameter("Codice", DataType.String, "VITE-M6") };

                new CoreServiceProxy(CancellationToken.None, e => error = e).ExecuteCommandAsync("Articoli", "UPDATE MAGArticoli SET Prezzo = 0 WHERE Codice = @Codice", parameters, r => received.SetResult(r));

                Assert.True(received.Task.Wait(30000), "no answer: " + error);
                Assert.Equal("Aggiornati 3 articoli", received.Task.Result.MessageList.Single().Text);
                // The body is a JSON string literal. Deserialising it gives the zipped text, which
                // unzips to the envelope.
                JObject rpc = JObject.Parse(StringHelper.Unzip(JsonConvert.DeserializeObject<string>(server.Requests.Single().Body)));
                Assert.Equal("CoreService", (string)rpc["Service"]);
                Assert.Equal("ExecuteCommand", (string)rpc["Method"]);
                Assert.Equal("Articoli", (string)rpc["ItemName"]);
                // Pars[0] is the command text and Pars[1] the parameter collection, each
                // data-contract serialised. Pars[2] is a plain number.
                Assert.Equal("UPDATE MAGArticoli SET Prezzo = 0 WHERE Codice = @Codice", SerializeHelper.DataContractDeserialize((string)rpc["Pars"][0]));
                Assert.Equal("VITE-M6", ((DataParameters)SerializeHelper.DataContractDeserialize((string)rpc["Pars"][1]))["Codice"].Value);
                Assert.Equal(60, (int)rpc["Pars"][2]);
                // The context travels serialised inside the envelope. Its database source must
                // come back as the one the test's user context carries.
                Assert.Equal("DBX", UserContextCore.DeserializeForJsonVisionRPC((string)rpc["Context"]).DatabaseInfo.DBSource);
                Assert.Null(error);
            }
        }

        [Fact]
        public void A_server_fault_reaches_the_proxys_handler_as_the_servers_exception_and_any_other_failure_as_a_rest_error()
        {
            // The fault body: message, stack trace and original type name, serialised as JSON.
            string fault = JsonConvert.SerializeObject(new JsonVisionRPCException { Message = "Record impegnato dall'operatore anna", StackTrace = "at CoreService.ExecuteCommand", OriginalType = "System.Exception" });
            // The handler closure reads status on every request, so changing it later changes the
            // next answer without a new server.
            int status = 500;
            using (var server = new FakeAppServer(r => Tuple.Create(status, status == 500 ? fault : "")))
            {
                var failures = new BlockingCollection<Exception>();
                // Takes one failure, waiting up to 30 seconds, and fails the test if nothing
                // arrives.
                Func<Exception> next = () => { Exception e; Assert.True(failures.TryTake(out e, 30000), "nothing reached the handler"); return e; };
                UseServer(server, failures.Add);
                var proxy = new CoreServiceProxy(CancellationToken.None, failures.Add);

                // The success callback also enqueues an exception, so an unexpected answer fails
                // the type check instead of leaving the test waiting.
                proxy.ExecuteCommandAsync("Articoli", "DELETE FROM MAGArticoli", new DataParameters(), r => failures.Add(new Exception("answered")));
                // A 500 answer with a fault body arrives as ServerException, carrying the server's
                // message and original type name.
                var serverException = Assert.IsType<ServerException>(next());
                Assert.Equal("Record impegnato dall'operatore anna", serverException.Message);
                Assert.Equal("System.Exception", serverException.OriginalTypeName);

                // A 404 answer with an empty body arrives as RestException instead.
                status = 404;
                proxy.ExecuteCommandAsync("Articoli", "DELETE FROM MAGArticoli", new DataParameters(), r => failures.Add(new Exception("answered")));
                Assert.IsType<RestException>(next());
            }
        }
    }
}
