/*
 * Runs EstroAFWP as a child process with the settings it takes on standard input as JSON and a job
 * type given as two arguments, and checks that MirrorTableJob is loaded and reaches the AppConfig
 * database. That database is a local listener that accepts and at once closes each connection, so
 * the job fails. The test expects ProgramRunner.ExitCode(-1), an error output that names the job
 * without a TypeLoadException, and at least one counted connection.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Pellarex.Tests.Helpers;
using Xunit;

namespace Pellarex.Tests.Programs
{
    public class EstroAFWPTests
    {
        [Fact]
        public void EstroAFWP_runs_a_core_job_to_the_AppConfig_database_of_its_settings_and_exits_minus_1_with_the_error()
        {
            // Plays the SQL Server of the AppConfig connection string: it counts the connections and closes them at once.
            var database = new TcpListener(IPAddress.Loopback, 0);
            database.Start();
            int connections = 0;
            new Thread(() =>
            {
                // Stopping the listener in finally makes AcceptTcpClient throw, which ends this
                // thread.
                try { while (true) { TcpClient client = database.AcceptTcpClient(); Interlocked.Increment(ref connections); client.Close(); } }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            try
            {
                // All path settings below point at the runner's work folder.
                using (var runner = new ProgramRunner())
                {
                    // The same keys WPLauncher sends on standard input.
                    var settings = new Dictionary<string, string>
                    {
                        { "ContextProviderAssembly", "Pellarex.EstroAF.ContextProviderServer, Pellarex.EstroAF" },
                        { "SearchEstroDllPath", runner.WorkDir },
                        { "SearchAppDllPath", runner.WorkDir },
                        { "ServerFilesPath", runner.WorkDir },
                        { "ExtensionPath", runner.WorkDir },
                        { "IsMultiTenant", "false" },
                        { "JobXmlCommand", null },
                        { "AppConfig", "Server=127.0.0.1," + ((IPEndPoint)database.LocalEndpoint).Port + ";Integrated Security=False;Database=AppConfig;User ID=pellarex;Password=pellarex;Connect Timeout=5" }
                    };

                    // The job type as the scheduler passes it: its original "Type, Assembly" name, split at the space.
                    int code = runner.Run("EstroAFWP", JsonConvert.SerializeObject(settings), "Pellarex.EstroAF.Engines.Jobs.MirrorTableJob,", "CoreEngines");

                    // Error.Result blocks until the text of standard error is available.
                    string error = runner.Error.Result;
                    Assert.Equal(ProgramRunner.ExitCode(-1), code);
                    // A TypeLoadException would mean the job type named by the two arguments was
                    // not found.
                    Assert.DoesNotContain("TypeLoadException", error);
                    Assert.Contains("MirrorTableJob", error);
                    // The error text is part of the message, so a failure shows how far the job
                    // got.
                    Assert.True(connections > 0, "the job did not reach the AppConfig database: " + error);
                }
            }
            finally
            {
                database.Stop();
            }
        }
    }
}
