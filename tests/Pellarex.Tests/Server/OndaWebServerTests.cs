using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Services;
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

        [Fact]
        public void The_server_lists_the_client_of_its_SetupClient_as_the_client_build_folder_holds_it()
        {
            using (var runner = new ProgramRunner())
            {
                string site = Path.Combine(runner.WorkDir, "site");
                new OndaWebServerProcess(site).Dispose();
                Assert.Equal("4.1.000", File.ReadAllText(Path.Combine(site, "Estro", "versione.txt")));

                // The site's settings, as the server reads them; the login's comparison (UILoginManager.CheckUpdatesAsync).
                var settings = System.Xml.Linq.XDocument.Load(Path.Combine(site, "Web.config")).Descendants("add").Where(a => a.Attribute("key") != null);
                foreach (string key in new[] { "SetupClient", "ExtensionPath" })
                {
                    ConfigurationManager.AppSettings.SetOverride(key, settings.Single(a => (string)a.Attribute("key") == key).Attribute("value").Value);
                }
                try
                {
                    var service = new SupportService();
                    string client = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(OndaWebServerProcess.ServeScript()), "..", "Onda", "bin", "Debug")) + Path.DirectorySeparatorChar;
                    var local = SetupHelper.GetFileEntries(client);
                    var served = service.DataContractDeserialize<List<FileEntry>>(service.GetSetupFileEntries4(ClientTypeEnum.Bit64));
                    Assert.Contains(served, a => a.Name == "eLauncher.exe");
                    Assert.Empty(SetupHelper.CompareFiles(served, local).Where(a => a.State != FileEntryState.Unchanged));

                    // A client file changed on the server: the login sends the client to eLauncher.
                    File.SetLastWriteTimeUtc(Path.Combine(site, "SetupClient", "Onda.exe.config"), DateTime.UtcNow);
                    served = service.DataContractDeserialize<List<FileEntry>>(service.GetSetupFileEntries4(ClientTypeEnum.Bit64));
                    FileEntry changed = Assert.Single(SetupHelper.CompareFiles(served, SetupHelper.GetFileEntries(client)));
                    Assert.Equal(FileEntryState.Modified, changed.State);
                    Assert.Equal("Onda.exe.config", changed.Name);
                }
                finally
                {
                    ConfigurationManager.AppSettings.SetOverride("SetupClient", null);
                    ConfigurationManager.AppSettings.SetOverride("ExtensionPath", null);
                }
            }
        }
    }
}
