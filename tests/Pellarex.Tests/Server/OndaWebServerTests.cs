using System;
using System.IO;
using System.Net;
using System.Net.Http;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.Server
{
    public class OndaWebServerTests
    {
        [Fact]
        public void The_server_under_xsp4_answers_the_login_the_authentication_and_syncdata_through_its_routes()
        {
            using (var runner = new ProgramRunner())
            using (var server = new OndaWebServerProcess(Path.Combine(runner.WorkDir, "site")))
            using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(120) })
            {
                string root = "http://" + server.Address;

                // A call without a token: the authentication attribute refuses it and asks for Basic.
                HttpResponseMessage card = http.GetAsync(root + "/appserver/apicard/7/DBX/Articolo/1").Result;
                Assert.Equal(HttpStatusCode.Unauthorized, card.StatusCode);
                Assert.Equal("Basic", Assert.Single(card.Headers.WwwAuthenticate).Scheme);

                // The OData route refuses it too, and with forms authentication off (Web.config) the refusal is
                // not redirected to login.aspx.
                HttpResponseMessage odata = http.GetAsync(root + "/appserver/odata/1/DEMO/Articoli").Result;
                Assert.Equal(root + "/appserver/odata/1/DEMO/Articoli", odata.RequestMessage.RequestUri.ToString());

                // MirrorTableSync's URL: SyncDataController refuses a request without its key.
                HttpResponseMessage sync = http.GetAsync(root + "/AppServer/syncdata/7").Result;
                Assert.Equal(HttpStatusCode.BadRequest, sync.StatusCode);

                // A program's login reaches the token controller, whose login to the AppConfig
                // database fails here (no SQL Server): it answers 500 with the error, the program exits 300.
                int code = runner.Run("DatiAnalisiFinanziaria", null, server.Address, "DBX", "mario", "segreto", "7",
                    "true", "false", "false", "false", "false", "false");
                Assert.Equal(ProgramRunner.ExitCode(300), code);
                string log = runner.ReadFile("ServerFiles", "Log", "DatiAnalisiFinanziaria.txt");
                Assert.Contains("RestTokenController.Get", log);
                Assert.Contains("SqlException", log);
            }
        }
    }
}
