/*
 * Runs mirror-table synchronization in a loop: each pass of StartSync re-reads the on-premise
 * parameters over HTTP, copies the connection string and server file path into the shared
 * parameter entity and runs a new MirrorTableEngine. Between passes it waits up to ten minutes on
 * a manual-reset event, which ForcedSync can set from another thread to start the next pass early.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using MirrorTableSync.Engine;
using MirrorTableSync.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace MirrorTableSync
{
    public class SyncThreadEngine
    {
        #region Membri di classe

        Thread mWorkingThread;
        bool mStop;
        MirrorTableParameterEntity mParameter;
        EventWaitHandle mSyncEwh;
        AsyncOperation mAsyncOperation;
        MirrorTableLogEngine mLogEngine;

        #endregion

        /// <summary>
        /// The same dictionary is handed to every MirrorTableEngine the loop creates, so entries
        /// added during one pass are still present in later passes.
        /// </summary>
        private Dictionary<string, DateTime> mDBSourceInErrors = new Dictionary<string, DateTime>();

        #region Costruttore

        public SyncThreadEngine(MirrorTableParameterEntity parameter)
        {
            mParameter = parameter;
            mSyncEwh = new EventWaitHandle(false, EventResetMode.ManualReset);
            mAsyncOperation = AsyncOperationManager.CreateOperation(null);
            mLogEngine = new MirrorTableLogEngine(mParameter);
        }

        #endregion

        #region Funzioni

        public async Task StartSync()
        {
            while (!mStop)
            {
                try
                {
                    mLogEngine.InitLog();

                    mParameter.SyncStart = DateTime.UtcNow.ToIt();

                    //Legge i params in remoto
                    var paramFromPremise = await GetParamFromPremise();
                    mParameter.ConnectionString = paramFromPremise.AppConfigCnn;
                    mParameter.ServerFilePath = paramFromPremise.ServerFilesPath;

                    //Engine di sincronizzazione
                    var engine = new MirrorTableEngine(mParameter, mLogEngine, mDBSourceInErrors);
                    engine.Sync();
                }
                catch (Exception ex)
                {
                    // Any failure in a pass is logged and swallowed, so the loop goes on to wait
                    // and retry.
                    mLogEngine.SendLog(ex.ToString(), true, LogLevel.Error);
                }
                finally
                {
                    //Aspetta finchè non scade il timeout
                    if (!mStop)
                    {
                        // A manual-reset event stays signaled after Set, so it is cleared before
                        // waiting; a ForcedSync made during the pass is cleared as well.
                        mSyncEwh.Reset();
                        mSyncEwh.WaitOne(TimeSpan.FromMinutes(10));
                    }
                }
            }
        }


        public void ForcedSync()
        {
            // Wakes the pending WaitOne in StartSync, starting the next pass without waiting out
            // the ten minutes.
            mSyncEwh.Set();
        }

        public async Task<OnPremiseParametersEntity> GetParamFromPremise()
        {
            mLogEngine.SendLog($"Lettura parametri onpremise", true, LogLevel.Info);
            var msStart = DateTime.Now;

            var httpClient = new HttpClient()
            {
                Timeout = TimeSpan.FromSeconds(60)
            };
            // The header token is the MAC address of the fastest network adapter, AES-encrypted.
            var hashkeyToken = CryptHelper.EncryptStringAES(NetworkHelper.GetMacAddressOfFastestNetworkAdapter(), "<SYNC_DATA_AES_KEY>");

            httpClient.DefaultRequestHeaders.Add("X-ONLINE-VERKEY", hashkeyToken);

            var response = await httpClient.GetAsync($"{mParameter.UrlVision}/syncdata/{mParameter.IdTenant}");

            mLogEngine.SendLog($"Response status code: ({(int)response.StatusCode}) '{response.StatusCode}' tempo esecuzione: {(DateTime.Now - msStart).TotalMilliseconds}ms", true, LogLevel.Info);

            // check that there is not a rest error
            HttpClientHelper.ThrowRestExceptionIfAny(response);

            var jsonEnc = HttpClientHelper.Get<string>(response);
            // The body is read as a string, decoded by Base64Helper.Decrypt and only then
            // deserialized.
            var json = Base64Helper.Decrypt(jsonEnc);

            return JsonHelper.Deserialize<OnPremiseParametersEntity>(json);
        }

        #endregion
        
    }

}
