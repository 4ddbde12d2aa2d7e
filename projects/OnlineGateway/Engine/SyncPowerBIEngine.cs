/*
 * Applies the cloud-configured BI scripts of one tenant data source to its databases, then records
 * the applied version in the cloud configuration. Sync runs the scripts on the premise database
 * first and the cloud database second; SyncCloudOnly runs them on the cloud database alone. Both
 * fetch the script set through CloudConfigDBSyncEngine, and a failing batch rethrows, so the
 * version is written only after every run succeeded.
 */
using Pellarex.EstroAF;
using OnlineGateway.Entity;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace OnlineGateway.Engine
{
    public class SyncPowerBIEngine
    {
        /// <summary>
        /// Supplies the engines, the cloud sync record that gives tenant and data source, and the
        /// log callback.
        /// </summary>
        SyncEngineParameters mParams;

        public SyncPowerBIEngine(SyncEngineParameters syncParameters)
        {
            mParams = syncParameters;
        }

        public async Task Sync()
        {
            var biScript = await mParams.CloudConfigDBSyncEngine.GetBIScript(mParams.CloudSyncInfo.IDTenant, mParams.CloudSyncInfo.DBSource);

            // A null result makes the comparison false, so a missing script set and an empty one
            // both take the else branch.
            if (biScript?.Scripts.Count > 0)
            {
                Log("Aggiornamento BI sul database premise", false);
                var premiseDb = mParams.PremiseSyncEngine.GetDataDB();
                // Runs before the cloud pass; an exception here leaves both the cloud database and
                // the stored version untouched.
                RunBiScript(biScript, premiseDb);

                Log("Aggiornamento BI sul database cloud", false);
                var cloudDb = mParams.CloudSyncEngine.GetDataDB();
                RunBiScript(biScript, cloudDb);

                await mParams.CloudConfigDBSyncEngine.SetBIScriptVersion(mParams.CloudSyncInfo.IDTenant, mParams.CloudSyncInfo.DBSource, biScript.Version);
            }
            else
            {
                Log("BI non riechiede aggiornamenti", true);
            }
        }

        public async Task SyncCloudOnly()
        {
            var biScript = await mParams.CloudConfigDBSyncEngine.GetBIScript(mParams.CloudSyncInfo.IDTenant, mParams.CloudSyncInfo.DBSource);

            if (biScript?.Scripts.Count > 0)
            {
                Log("Aggiornamento BI sul database cloud", false);
                var cloudDb = mParams.CloudSyncEngine.GetDataDB();
                RunBiScript(biScript, cloudDb);

                await mParams.CloudConfigDBSyncEngine.SetBIScriptVersion(mParams.CloudSyncInfo.IDTenant, mParams.CloudSyncInfo.DBSource, biScript.Version);
            }
            else
            {
                Log("BI non riechiede aggiornamenti", true);
            }
        }

        void Log(string message, bool verbose, LogLevel logLevel = LogLevel.Info)
        {
            mParams?.Log(message, verbose, logLevel);
        }
        /// <summary>
        /// Executes each definition in IdRiga order, batch by batch, on the given DataDB.
        /// </summary>
        void RunBiScript(PowerBIScript biScript, DataDB db)
        {
            foreach (var script in biScript.Scripts.OrderBy(a => a.IdRiga))
            {
                // Splits at GO found at the start of any line, in any case; the word boundary
                // keeps a line starting with GOTO whole, and the GO text itself is dropped.
                var queries = Regex.Split(script.ScriptDefinition, @"^GO\b", RegexOptions.IgnoreCase | RegexOptions.Multiline);

                try
                {
                    foreach (var query in queries)
                    {
                        // Blank or whitespace-only pieces, such as the text after a trailing GO,
                        // are skipped.
                        if (query != null && !string.IsNullOrEmpty(query.Trim()))
                            db.ExecuteCommand(query);
                    }
                    Log($"Script {script.Name} applicato", true);
                }
                catch (Exception exc)
                {
                    // Script id and name are attached to the exception before it is logged and
                    // rethrown with its original stack.
                    exc.AddInfo("IDScript", biScript.IDScript);
                    exc.AddInfo("Name", script.Name);

                    Log($"Esecuzione locale script id={biScript.IDScript}, name={script.Name} fallita", true, LogLevel.Error);
                    throw;
                }

            }
        }
    }
}
