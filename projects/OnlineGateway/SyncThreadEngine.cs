/*
 * Runs a background loop that reads on-premise parameters from the application URL and the
 * activation's configuration from the online service, then sends users and each mapped company
 * database from on-premise to its cloud database, waiting up to ten minutes between rounds. A
 * second thread drains JSON record files from a per-user application-data folder, posting each one
 * to the online service and deleting it once sent. State strings (STOPPED, STARTING, WORKING,
 * WAITING), log lines and exceptions are posted back to the creating context through an
 * AsyncOperation. The flags mWorking and mStop, the forced selection mForcedDbInfo and two wait
 * handles coordinate the threads, Stop and the manual single-company run started by
 * ForceExecution. Failures are sorted into retried or fatal, counted per cloud source, and
 * recorded both as local log files and as queued completion records.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using OnlineGateway.Engine;
using OnlineGateway.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace OnlineGateway
{
    /// <summary>
    /// Owns the sync thread and the record-sending thread; every public entry point only changes
    /// shared flags, starts threads or signals wait handles, and the threads do the actual work.
    /// </summary>
    public class SyncThreadEngine
    {
        #region Fields
        /// <summary>
        /// Set true inside DoSyncCore and set back to false by EndSyncCore or by StartSync's catch;
        /// Start and ForcedStart return early while it is true, and ForceExecution checks it before
        /// forcing a run.
        /// </summary>
        bool mWorking = false;
        /// <summary>
        /// Read by both thread loops at the top of each pass; once true, the sync loop ends after
        /// its current round and the record loop ends after its next wake-up.
        /// </summary>
        bool mStop = false;

        /// <summary>
        /// Counts transient failures per cloud source name, with "#ALL#" used for failures of a
        /// whole round; entries are removed only when a count passes five in SafeAnalizeException.
        /// </summary>
        public Dictionary<string, TransientError> mTransientErrors = new Dictionary<string, TransientError>();
        /// <summary>
        /// Maps a local DB source name to the time, in the ToIt clock, before which SyncDatabase
        /// will not retry it; entries are written as that company's syncStart plus six hours.
        /// </summary>
        Dictionary<string, DateTime> mDBSourceInErrors = new Dictionary<string, DateTime>();

        /// <summary>
        /// Created in the constructor, so every Post runs its callback on the synchronization
        /// context that was current when the engine was built, for example a form's UI thread.
        /// </summary>
        AsyncOperation mAsyncOperation;
        /// <summary>
        /// The two URLs inside are trimmed of a trailing slash by the constructor, because every
        /// request appends a path that starts with "/".
        /// </summary>
        SyncThreadEngineStartParameters mParams;
        Thread mWorkingThread;
        Thread mErrorFileThread;
        Pellarex.Engines.StringLog mLog;
        /// <summary>
        /// Manual-reset handle that the sync loop waits on between rounds; Stop, ForceExecution and
        /// ForcedSync set it to end the ten-minute wait early.
        /// </summary>
        EventWaitHandle mSyncEwh;
        /// <summary>
        /// Manual-reset handle that is set each time a record file is written; the record thread
        /// waits on it with no timeout.
        /// </summary>
        EventWaitHandle mErrorFileEwh;

        /// <summary>
        /// When not null, the next SyncDatabase run handles only this local/cloud company pair and
        /// then sets mStop, so the loop ends after that round.
        /// </summary>
        MappedDatabaseInfo mForcedDbInfo = null;
        #endregion

        #region Properties
        /// <summary>
        /// Holds one of the state strings; Stop and ForceExecution branch on it, and each change is
        /// announced through StateChanged.
        /// </summary>
        public string State { get; private set; }
        #endregion

        #region Constructor
        public SyncThreadEngine(SyncThreadEngineStartParameters syncParams)
        {
            // CreateOperation(null) captures the current SynchronizationContext; the worker
            // threads then use Post to run StateChanged, the log delegate and the exception
            // delegate on it.
            mAsyncOperation = AsyncOperationManager.CreateOperation(null);

            mParams = syncParams;
            mSyncEwh = new EventWaitHandle(false, EventResetMode.ManualReset);
            mErrorFileEwh = new EventWaitHandle(false, EventResetMode.ManualReset);

            if (mParams.UrlApplication.EndsWith("/"))
            {
                mParams.UrlApplication = mParams.UrlApplication.Substring(0, mParams.UrlApplication.Length - 1);
            }

            if (mParams.UrlOnlineService.EndsWith("/"))
            {
                mParams.UrlOnlineService = mParams.UrlOnlineService.Substring(0, mParams.UrlOnlineService.Length - 1);
            }

            // Raises StateChanged once during construction; in quiet mode Start then switches the
            // state straight to STARTING.
            SetState("STOPPED");

            //chiamo in automatico la start se sto in quiet mode
            if (mParams.IsQuietMode)
                Start();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Starts both the sync thread and the record-sending thread, after clearing mStop so that
        /// a stopped engine can run again.
        /// </summary>
        public void Start()
        {
            // Returns only while a round is actually running; mWorking is false during the WAITING
            // pause.
            if (mWorking)
                return;

            SetState("STARTING");
            mStop = false;
            mWorkingThread = new Thread(StartSync);
            mWorkingThread.Start();

            // The record thread runs StartSyncDataCompleteRecords, which sends any files left over
            // from earlier runs before it waits.
            mErrorFileThread = new Thread(StartSyncDataCompleteRecords);
            mErrorFileThread.Start();
        }

        /// <summary>
        /// Same as Start but without the record-sending thread; ForceExecution uses it to run one
        /// forced round from the STOPPED state.
        /// </summary>
        public void ForcedStart()
        {
            if (mWorking)
                return;

            SetState("STARTING");
            mStop = false;
            mWorkingThread = new Thread(StartSync);
            mWorkingThread.Start();
        }

        /// <summary>
        /// Cooperative stop: sets mStop and, only when the loop is in its ten-minute wait, sets
        /// mSyncEwh so the loop wakes, sees the flag and exits without starting another round.
        /// </summary>
        public void Stop()
        {
            //segno il thread come fermato per l'uscita al giro prossimo
            mStop = true;

            //svegliamo il thread dall'attesa
            if (State == "WAITING")
                mSyncEwh.Set();
        }

        //killo i thread pericolosamente
        public void Kill()
        {
            // mStop is set before the aborts, so any loop that is still running afterwards exits
            // at its next check.
            mStop = true;
            mWorkingThread?.Abort();
            mErrorFileThread?.Abort();
        }

        /// <summary>
        /// Shows the company-selection dialog and, if a company is chosen, stores it in
        /// mForcedDbInfo and starts or wakes the loop depending on the state captured at entry;
        /// when nothing is started, the previous state is restored.
        /// </summary>
        public async Task ForceExecution()
        {
            // Clears any earlier selection, so a cancelled dialog or a refused request leaves no
            // forced company behind.
            mForcedDbInfo = null;
            var currentState = State;

            try
            {
                // STARTING is shown while the two HTTP reads and the dialog in
                // SelectPremiseDBSourceToSync are running.
                SetState("STARTING");

                var selectedDbInfo = await SelectPremiseDBSourceToSync();
                if (selectedDbInfo != null)
                {
                    // In quiet mode this test is always false, so a forced company is stored even
                    // while a round is running and is picked up by the next SyncDatabase call.
                    if (mWorking && !mParams.IsQuietMode)
                    {
                        MessageBox.Show("La sincronizzazione è già in esecuzione, al suo termine verrà forzata un nuova esecuzione.",
                            "Sincronizzazione database", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        mForcedDbInfo = selectedDbInfo;
                        // Uses the state from before this call, because State itself now reads
                        // STARTING.
                        switch (currentState)
                        {
                            case "STOPPED":
                                ForcedStart();
                                // Returns without restoring the state, so the STARTING set by
                                // ForcedStart stays in place.
                                return;
                            case "WAITING":
                                // In quiet mode the handle is not set, so the forced company waits
                                // until the current ten-minute pause ends.
                                if (!mParams.IsQuietMode)
                                {
                                    mSyncEwh.Set();
                                }
                                break;
                            default:
                                // A null or empty state is treated like STOPPED and starts a
                                // forced round.
                                if (string.IsNullOrEmpty(currentState))
                                {
                                    ForcedStart();
                                    return;
                                }
                                break;
                        }
                    }
                }

                // Reached when no company was selected, when the run was refused, or in the
                // WAITING and other-state cases; it shows the state from before the call again.
                SetState(currentState);
            }
            catch (Exception ex)
            {
                // On failure, the forced selection is dropped and mStop is set, so a running loop
                // exits after its current round; the extra info travels with the exception to the
                // delegate.
                mForcedDbInfo = null;
                mStop = true;
                ex.AddInfo("ForceExecution", "true");
                ex.AddInfo("State", State ?? string.Empty);
                ex.AddInfo("mWorking", mWorking);

                NotifyException(ex);
                SetState(currentState);
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Body of the sync thread: each pass makes a new round log, reads on-premise parameters,
        /// installs them as configuration overrides, reads the online configuration, runs
        /// DoSyncCore, and then waits. Because the method is async void, the thread itself returns
        /// at the first await that does not complete at once, and later steps continue on whichever
        /// thread completes the awaited task.
        /// </summary>
        private async void StartSync()
        {
            while (!mStop)
            {
                // A fresh log per round means EndSyncCore's ContainsError check only sees errors
                // from this round.
                mLog = new Pellarex.Engines.StringLog(true);
                OnlineGateway.Entity.SyncThreadOnlineConfig onlineParams = null;
                // The round start time comes from ToIt on the UTC clock; the same clock is used
                // for the six-hour block and for the record file names.
                var syncStart = DateTime.UtcNow.ToIt();

                try
                {
                    var premisePars = await GetParamFromPremise();

                    // The overrides make later ConfigurationManager reads, such as
                    // GetLogFileLocation, use the values returned for this activation.
                    ConfigurationManager.ConnectionStrings.SetOverride("AppConfig", premisePars.AppConfigCnn);
                    ConfigurationManager.AppSettings.SetOverride("ServerFilesPath", premisePars.ServerFilesPath);

                    onlineParams = await GetParamFromServiziOnline();
                    // The continue still runs the finally block, so an inactive activation is
                    // checked again only after the ten-minute wait.
                    if (!onlineParams.IsActive) //se IdAttivazione non è attivo in servizi online vado in attesa
                    {
                        Log($"IDAttivazione {mParams.IdAttivazione} non è attivo in Servizi Online", false, LogLevel.Error);
                        continue;
                    }

                    // Exceptions that escape DoSyncCore skip EndSyncCore, which is why the catch
                    // below clears mWorking itself.
                    await DoSyncCore(premisePars.AppConfigCnn, onlineParams, syncStart);
                }
                catch (Exception ex)
                {
                    // EndSyncCore is not reached on this path, so the flag is cleared here to let
                    // Start and ForceExecution see that no round is running.
                    mWorking = false;
                    NotifyException(ex);
                    // Recorded under "#ALL#" with the round log; onlineParams is still null if the
                    // failure happened before the online configuration was read.
                    await SafeAnalizeException(ex, syncStart, onlineParams);
                }
                finally
                {
                    // Skips the wait once a stop is requested, so the while test ends the loop at
                    // once.
                    if (!mStop)
                    {
                        SetState("WAITING");
                        // Reset clears a signal left from an earlier Set, so the following wait
                        // lasts the full period unless the handle is set again.
                        mSyncEwh.Reset();
                        // Returns when mSyncEwh is set or after 600000 ms, that is ten minutes,
                        // whichever comes first.
                        mSyncEwh.WaitOne(600000); //10 minuti
                    }
                }
            }
            // Reached only after mStop becomes true, from Stop, Kill, a failed ForceExecution or
            // the end of a forced round.
            SetState("STOPPED");
            mWorking = false;
        }

        /// <summary>
        /// Runs one round in a fixed order: mark WORKING, resolve the on-premise tenant, list the
        /// companies set up for sync, send users, and then either align cloud BI scripts and set
        /// LastSync, or synchronize data. Every normal exit goes through EndSyncCore; exceptions go
        /// up to StartSync.
        /// </summary>
        private async Task DoSyncCore(string appCnn, SyncThreadOnlineConfig onlineParams, DateTime syncStart)
        {
            Log("Inizio sincronizzazione UTENTI", false, LogLevel.SectionTitle);
            Log("SyncStart: " + syncStart.ToString("dd/MM/yyyy HH:mm:ss"), false);
            //segno chiunque stia consultando SyncEngine che sono in lavorazione, evito di salvare log perchè ci occupa tempo prezioso
            //che rallenta la sincronizzazione, il log verrà comunque salvato a fine sincronizzazione.
            mWorking = true;
            SetState("WORKING");

            Log($"Configurazione Online: IdTenant: {onlineParams.IDTenant}, IdCloud: {onlineParams.IDCloud}", false);

            var premiseConfigSyncEngine = new PremiseConfigSyncEngine(appCnn);

            // An online IDCloud of 1 gets a built-in tenant without any lookup; other values are
            // looked up as the active tenant for this activation.
            var premiseTenant = GetPremiseTenantDeployment(onlineParams.IDCloud, premiseConfigSyncEngine);
            if (premiseTenant == null)
            {
                Log($"Configurazione OnPremise: Nessun Tenant attivo per idAttivazione {mParams.IdAttivazione}", false, LogLevel.Error);
                EndSyncCore(syncStart, onlineParams);
                return;
            }

            Log($"Configurazione OnPremise: Tenant {premiseTenant.IDTenant}", false);

            //vengo sincronizzato solo se nella tabella DBSources.SetupVersion != NULL
            var premiseDbSourceSyncInfoList = premiseConfigSyncEngine.GetDBSourceSyncInfo(premiseTenant.IDTenant);
            // The list comes from GetDBSourceSyncInfo for the resolved tenant; the comment above
            // states which rows it returns.
            Log($"{premiseDbSourceSyncInfoList.Count} Aziende onpremise configurate per la sincronizzare", true);

            // With no companies to sync, even the user sync is skipped and the round ends here.
            if (premiseDbSourceSyncInfoList.Count == 0)
            {
                Log($"Configurazione onpremise: Nessuna Azienda da sincronizzare per idAttivazione {mParams.IdAttivazione}", false);
                EndSyncCore(syncStart, onlineParams);
                return;
            }

            // Users are always sent before any company data or BI step for the round.
            await SyncUsers(premiseTenant.IDTenant, syncStart, premiseConfigSyncEngine, premiseDbSourceSyncInfoList, onlineParams);

            // When the online side reports that no data sync is needed, only the BI scripts are
            // aligned and LastSync is set for the whole tenant in one call.
            if (!onlineParams.NeedsDatabaseSync)
            {
                Log($"IDAttivazione {mParams.IdAttivazione} è associato ad un installazione Vision Cloud pertanto non richiede sincronizzazione dati", false);
                await SyncCloudBI(premiseConfigSyncEngine, premiseDbSourceSyncInfoList, onlineParams);
                
                Log("Imposto la data di LastSync sulle ditte in cloud", false);
                // Stamps the round's syncStart, not the time this call finishes.
                SetLastSyncDate(onlineParams, syncStart);
                EndSyncCore(syncStart, onlineParams);
                return;
            }

            await SyncDatabase(syncStart, onlineParams, premiseDbSourceSyncInfoList, premiseConfigSyncEngine);
            EndSyncCore(syncStart, onlineParams);
        }

        /// <summary>
        /// Sends one PUT with the tenant and the round start time and blocks on .Result with a
        /// 60-second timeout; the response goes through ThrowRestExceptionIfAny, and any exception
        /// reaches DoSyncCore's caller.
        /// </summary>
        private void SetLastSyncDate(SyncThreadOnlineConfig onlineParams, DateTime syncStart)
        {
            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(60);
            var content = HttpClientHelper.CreateJsonContent(new SaveSyncDateRecord()
            {
                SecureId = "SECURE-ID-SET-LASTSYNC",
                IDTenant = onlineParams.IDTenant,
                LastSyncDate = syncStart,
            });

            string saveSyncRecordUrl = mParams.UrlOnlineService + "/onlinegateway/set-lastsync";
            var syncRecordResponseMsg = httpClient.PutAsync(saveSyncRecordUrl, content).Result;
            HttpClientHelper.ThrowRestExceptionIfAny(syncRecordResponseMsg);
        }

        /// <summary>
        /// A company is due when it has a local mapping and either a force flag is set or its
        /// frequency has passed: LastSync 10:00 with UpdateFrequency 60 is excluded at 10:59 and
        /// included at 11:00.
        /// </summary>
        private List<SyncDataDBSource> GetDBSourcesToSync(List<SyncDataDBSource> dbSources, DateTime syncStart) 
            => dbSources.Where(a => !string.IsNullOrEmpty(a.LocalDBSource) && (a.ForceSync || a.ForceUpdateStructure || a.LastSync.AddMinutes(a.UpdateFrequency) <= syncStart)).ToList();

        /// <summary>
        /// For each online company with a local mapping, finds its on-premise entry, builds the
        /// premise and cloud database engines and runs SyncPowerBIEngine.SyncCloudOnly. A failure
        /// in one company is analyzed and the loop moves on; only a failure outside the per-company
        /// block is logged and rethrown.
        /// </summary>
        private async Task SyncCloudBI(PremiseConfigSyncEngine premiseConfigSyncEngine, List<PremiseDBSourceSyncInfoEntity> premiseDbSourceSyncInfoList, SyncThreadOnlineConfig onlineParams)
        {
            try
            {
                var dbSourceToUpdates = onlineParams.DBSources.Where(a => !string.IsNullOrEmpty(a.LocalDBSource)).ToList();
                foreach (var onlineDBSource in dbSourceToUpdates)
                {
                    // Each company has its own stopwatch and log, so the recorded elapsed time and
                    // log text cover that company only.
                    var stopwatch = Stopwatch.StartNew();
                    var log = new Pellarex.Engines.StringLog(true);
                    // The exception is kept and analyzed after the try block, so the analysis runs
                    // outside the catch.
                    var typedException = (Exception)null;
                    try
                    {
                        Log(log, "Sincronizzazione Script BI", false, LogLevel.SectionTitle);
                        
                        Log(log, $"SyncBI Azienda ServiziOnline idtenant: {onlineDBSource.IDTenant}, dbsource: {onlineDBSource.DBSource}", false);

                        // Matches on tenant equal to IDCloud and a case-insensitive DB source
                        // name; for example "Acme" and "ACME" match.
                        var premiseDbSource = premiseDbSourceSyncInfoList.FirstOrDefault(a => a.IDTenant == onlineParams.IDCloud && a.DBSource.ToLower() == onlineDBSource.LocalDBSource.ToLower());
                        if (premiseDbSource == null)
                        {
                            Log(log, $"SyncBI Azienda Cloud {onlineDBSource.LocalDBSource} non definita nell'elenco Aziende, verificare la configurazione!!!", false, LogLevel.Warning);
                            // The continue happens inside the try, so a missing mapping is only
                            // logged as a warning and no error record is made.
                            continue;
                        }

                        Log(log, $"Azienda Cloud idcloud:{onlineParams.IDCloud}, dbsource:{onlineDBSource.LocalDBSource}", false);

                        var premiseDbSourceInfo = premiseConfigSyncEngine.GetDBSourceInfo(premiseDbSource.IDTenant, premiseDbSource.DBSource);
                        // The command timeout from the online configuration replaces the one read
                        // from the premise configuration.
                        premiseDbSourceInfo.CommandTimeOut = onlineDBSource.CommandTimeout;
                        var premiseDb = DataDBFactory.DBCreate(premiseDbSourceInfo);
                        var cloudDb = DataDBFactory.DBCreate(DataDBType.SqlServer, onlineDBSource.Server, onlineDBSource.Db, onlineDBSource.UserID, onlineDBSource.CryptedPwd, onlineDBSource.CommandTimeout);

                        // The engines are built with the round log mLog, while the Log delegate
                        // writes to this company's own log.
                        var syncEngineParams = new SyncEngineParameters
                        {
                            PremiseConfigSyncEngine = premiseConfigSyncEngine,
                            PremiseSyncEngine = new PremiseDBSyncEngine(premiseDb, mLog),
                            PremiseSyncInfo = premiseDbSource,
                            CloudConfigDBSyncEngine = new CloudConfigDBSyncEngine(mParams.UrlOnlineService, onlineDBSource.CommandTimeout, mLog),
                            CloudSyncEngine = new CloudDBSyncEngine(cloudDb, mLog),
                            CloudSyncInfo = onlineDBSource,
                            Log = (msg, verbose, level) => { Log(log, msg, verbose, level); } //Log deve sempre essere l'ultima chiamata dopo che sono stati definiti tutti i parametri necessari.
                        };

                        var syncBIEngine = new SyncPowerBIEngine(syncEngineParams);
                        await syncBIEngine.SyncCloudOnly();
                    }
                    catch (Exception ex)
                    {
                        typedException = ex;
                    }

                    if (typedException != null)
                    {
                        // The record uses the current time as its start time instead of the round
                        // start; the returned retry flag is not used here.
                        await SafeAnalizeException(typedException, DateTime.UtcNow.ToIt(), onlineDBSource.DBSource, onlineDBSource.LocalDBSource, onlineParams, log, GetElapsedSeconds(stopwatch));
                    }
                }
            }
            catch (Exception)
            {
                // Written to the round log before rethrowing, so EndSyncCore is skipped and
                // StartSync records the failure under "#ALL#".
                Log("Non è stato possibile allineare gli script per BI delle Aziende Cloud e ServiziOnline", false, LogLevel.Error);

                throw;
            }
        }

        /// <summary>
        /// Chooses the companies to sync (the forced one, or the ones due by time), skips companies
        /// under a six-hour error block, and runs SyncDatabaseCore for each, recording the result.
        /// Each company gets its own stopwatch and start time.
        /// </summary>
        private async Task SyncDatabase(DateTime syncStart, SyncThreadOnlineConfig onlineParams, List<PremiseDBSourceSyncInfoEntity> premiseDbSourceSyncInfoList, PremiseConfigSyncEngine premiseConfigSyncEngine)
        {
            Log("Inizio sincronizzazione DATI", false, LogLevel.SectionTitle);
            Log("SyncStart: " + syncStart.ToString("dd/MM/yyyy HH:mm:ss"), false);
            Log($"Configurazione Online: IdTenant: {onlineParams.IDTenant}, IdCloud: {onlineParams.IDCloud}", false);

            Log("Sincronizzazione Aziende", false);

            //vengo sincronizzato solo se LocalDBSource != NULL ed è passato il tempo di UpdateFrequency min dall'ultimo LastSync
            var dbSourcesToUpdate = new List<SyncDataDBSource>();
            // In forced mode both names must match, case-insensitively, and the time rule is
            // ignored; if nothing matches, the list is empty and the while loop below does not
            // run.
            if (mForcedDbInfo != null) //la sincronizzazione è stata forzata manualmente per una singola azienda
            {
                Log("Esecuzione forzata per dbsouce locale " + mForcedDbInfo.DatabaseInfo.DBSource, false);
                dbSourcesToUpdate = onlineParams.DBSources.Where(a => !string.IsNullOrEmpty(a.LocalDBSource) && a.LocalDBSource.ToLower() == mForcedDbInfo.DatabaseInfo.DBSource.ToLower() && a.DBSource.ToLower() == mForcedDbInfo.CloudDBSource.ToLower()).ToList();
            }
            else
            {
                // In normal mode an empty list ends the method here, after logging the count 0.
                dbSourcesToUpdate = GetDBSourcesToSync(onlineParams.DBSources, syncStart);
                if (dbSourcesToUpdate.Count == 0)
                {
                    Log($"{dbSourcesToUpdate.Count} Aziende ServiziOnline in attesa di sincronizzazione", false);
                    return;
                }
            }

            // Every path through the foreach body removes its entry, through the Remove at 403 or
            // in the finally block, so the outer loop ends after one pass.
            while (dbSourcesToUpdate.Count > 0)
            {
                Log($"{dbSourcesToUpdate.Count} Aziende ServiziOnline in attesa di sincronizzazione", false);

                // The foreach works on a copy because entries are removed from dbSourcesToUpdate
                // inside the loop.
                var syncTargets = dbSourcesToUpdate.ToList();
                foreach (var onlineDBsource in syncTargets)
                {
                    var stopwatch = Stopwatch.StartNew();

                    //se lo stesso database in configurazione era già stato trovato con errori non viene sincronizzato
                    //se nel frattempo è stata forzata la risincronizzazione viene risincronizzato
                    //oppure se vengono aggiornati Servizi online
                    if (mDBSourceInErrors.ContainsKey(onlineDBsource.LocalDBSource))
                    {
                        // A block is lifted at once if the company is forced, needs a structure
                        // update, has never synced (LastSync equal to NullDateValue) or is flagged
                        // Regenerate.
                        if (onlineDBsource.ForceSync ||
                            onlineDBsource.ForceUpdateStructure ||
                            //se è la prima sincronizzazione parto subito
                            onlineDBsource.LastSync == DBHelper.NullDateValue ||
                            //se è stato dato il comando di rigenerazione (da CayonConsole)
                            onlineDBsource.Regenerate)
                        {
                            mDBSourceInErrors.Remove(onlineDBsource.LocalDBSource);
                        }
                        else
                        {
                            // Blocked companies leave the pending list. Example: an error in a
                            // round that started at 08:00 blocks the company until 14:00; a round
                            // at 12:00 skips it with this message, and a round at 14:10 removes
                            // the block and syncs it.
                            dbSourcesToUpdate.Remove(onlineDBsource);
                            //l'errore su questa azienda scade alle successive 6 ore
                            //In questo modo si possono eseguire i job di sincronizzazione prima del termine di riprova
                            if (mDBSourceInErrors[onlineDBsource.LocalDBSource] > DateTime.UtcNow.ToIt())
                            {
                                Log("La sincronizzazione dell'azienda " + onlineDBsource.LocalDBSource + " non verrà eseguita prima delle " + mDBSourceInErrors[onlineDBsource.LocalDBSource].ToString("HH:mm:ss") + " perchè terminata con errore nelle precedenti esecuzioni", false);
                                continue;
                            }
                            mDBSourceInErrors.Remove(onlineDBsource.LocalDBSource);
                        }
                    }

                    //Aggiorno il database e la struttura
                    var currentDbSourceLog = mForcedDbInfo == null ? mLog : new Pellarex.Engines.StringLog(true);

                    // In normal mode the shared round log is used, so the saved text includes
                    // everything logged earlier in the round; a forced run gets a fresh log per
                    // company.
                    try
                    {
                        await SyncDatabaseCore(syncStart, onlineDBsource, onlineParams, premiseDbSourceSyncInfoList, premiseConfigSyncEngine, currentDbSourceLog);

                        //salvo le info di sync solo nel caso non siamo in sincronizzazione forzata
                        if (mForcedDbInfo == null)
                        {
                            // Saved as Ok with this company's elapsed seconds; SafeSaveLog drops
                            // the log text unless the company has SaveLogWithNoError set.
                            SafeSaveLog(syncStart, currentDbSourceLog.GetAll(), onlineDBsource.DBSource, onlineDBsource.LocalDBSource, onlineParams, SyncResult.Ok, GetElapsedSeconds(stopwatch));
                        }
                    }
                    catch (Exception ex)
                    {
                        //salvo le info di sync solo nel caso non siamo in sincronizzazione forzata
                        if (mForcedDbInfo == null)
                        {
                            // A true result means the error counts as transient and is retried
                            // next round without a block; a false result blocks the company for
                            // six hours from its start time.
                            var analizeResult = await SafeAnalizeException(ex, syncStart, onlineDBsource.DBSource, onlineDBsource.LocalDBSource, onlineParams, currentDbSourceLog, GetElapsedSeconds(stopwatch));

                            //salvo il sid sul dizionario delle aziende in errore
                            //passate 6h da quando la sincronizzazione è andata in errore la provo a rifare
                            if (!analizeResult && !mDBSourceInErrors.ContainsKey(onlineDBsource.LocalDBSource))
                                mDBSourceInErrors.Add(onlineDBsource.LocalDBSource, syncStart.AddHours(6));

                        }
                        else //se siamo in sincronizzazione manuale visualizzo errore su log
                        {
                            // A forced run makes no record and no block; the error only goes to
                            // the round log and the log delegate.
                            Log("!!! ERRORE !!!!", false, LogLevel.Error);
                            Log(ExceptionHelper.ToString(ex), false, LogLevel.Error);
                        }
                    }
                    finally
                    {
                        // After each company, syncStart is moved forward to the current time, so
                        // the next company's records and any six-hour block use its own start.
                        dbSourcesToUpdate.Remove(onlineDBsource);
                    }

                    //aggiorno la data di sincronizzazione
                    syncStart = DateTime.UtcNow.ToIt();
                }

                //rimuovo il forced
                if (mForcedDbInfo != null)
                {
                    // Ends a forced run: the loop stops after this round and the selection is
                    // cleared; EndSyncCore repeats the same two steps.
                    mStop = true;
                    mForcedDbInfo = null;
                }
            }

            Log("Fine aggiornamento database", false);
        }

        /// <summary>
        /// Logs the run environment, finds the matching on-premise entry, builds both database
        /// engines and the online config engine using the given log, and runs
        /// SyncEngine.Synchronize with syncStart, logging the time it took.
        /// </summary>
        private async Task SyncDatabaseCore(DateTime syncStart, SyncDataDBSource onlineDBsource, SyncThreadOnlineConfig onlineParams, List<PremiseDBSourceSyncInfoEntity> premiseDbSourceSyncInfoList, PremiseConfigSyncEngine premiseConfigSyncEngine, Pellarex.Engines.StringLog log)
        {
            Log(log, "Sync DBSource Online " + onlineDBsource.DBSource, false, LogLevel.SectionTitle);

            Log(log, $"- LastSync: {onlineDBsource.LastSync.ToString("dd/MM/yyyy HH:mm:ss:ffff")}, Frequency: {onlineDBsource.UpdateFrequency}min, ForceSync: {onlineDBsource.ForceSync}", true);
            Log(log, "Macchina su cui gira l'onlineGateway " + Dns.GetHostName(), false);

            Log(log, $"Numero anni in sincronizzazione {onlineDBsource.SyncYears}", false);
            Log(log, $"CommandTimeout {onlineDBsource.CommandTimeout}", false);

            // Logs the last write time of the gateway executable and the updater library listed in
            // GetOnlineGatewayFiles.
            foreach (var fileEntry in GetOnlineGatewayFiles())
            {
                Log(log, $"{fileEntry.Name}: LastWriteTimeUtc {fileEntry.LastWriteTimeUtc}", false);
            }

            // Same match rule as in SyncCloudBI: tenant equal to IDCloud and a case-insensitive
            // name.
            var premiseDbSource = premiseDbSourceSyncInfoList.FirstOrDefault(a => a.IDTenant == onlineParams.IDCloud && a.DBSource.ToLower() == onlineDBsource.LocalDBSource.ToLower());
            if (premiseDbSource == null)
            {
                Log(log, "Sync DBSource OnPremise " + onlineDBsource.LocalDBSource + " non definita nell'elenco Aziende OnPremise, verificare la configurazione!!!", false, LogLevel.Warning);
                // Returns without throwing, so SyncDatabase records this company as Ok even though
                // nothing was synced.
                return;
            }

            var premiseDbSourceInfo = premiseConfigSyncEngine.GetDBSourceInfo(premiseDbSource.IDTenant, premiseDbSource.DBSource);
            premiseDbSourceInfo.CommandTimeOut = onlineDBsource.CommandTimeout;
            var premiseDb = DataDBFactory.DBCreate(premiseDbSourceInfo);
            var cloudDb = DataDBFactory.DBCreate(DataDBType.SqlServer, onlineDBsource.Server, onlineDBsource.Db, onlineDBsource.UserID, onlineDBsource.CryptedPwd, onlineDBsource.CommandTimeout);

            var syncEngineParams = new SyncEngineParameters();
            syncEngineParams.PremiseConfigSyncEngine = premiseConfigSyncEngine;
            syncEngineParams.PremiseSyncEngine = new PremiseDBSyncEngine(premiseDb, log);
            syncEngineParams.PremiseSyncInfo = premiseDbSource;
            syncEngineParams.CloudConfigDBSyncEngine = new CloudConfigDBSyncEngine(mParams.UrlOnlineService, onlineDBsource.CommandTimeout, log);

            syncEngineParams.CloudSyncEngine = new CloudDBSyncEngine(cloudDb, log);
            syncEngineParams.CloudSyncInfo = onlineDBsource;
            syncEngineParams.Log = (msg, verbose, level) => { Log(log, msg, verbose, level); }; //Log deve sempre essere l'ultima chiamata dopo che sono stati definiti tutti i parametri necessari.

            // Local clock, used only for the elapsed time shown in the log.
            var start = DateTime.Now;

            Log(log, "Inizio sincronizzazione da " + premiseDbSource.DBSource + " a " + onlineDBsource.DBSource, true);
            var syncEngine = new SyncEngine(syncEngineParams);
            await syncEngine.Synchronize(syncStart);

            var elapsed = DateTime.Now - start;
            // Shows the parts of the TimeSpan: 3725.5 seconds prints as "1h 2m 5s 500ms".
            Log(log, $"Fine sincronizzazione ({elapsed.Hours}h {elapsed.Minutes}m {elapsed.Seconds}s {elapsed.Milliseconds}ms)", true);
        }

        /// <summary>
        /// Returns a built-in tenant with IDTenant 1 when the online IDCloud is 1; otherwise
        /// returns what GetActiveTenant gives, which DoSyncCore treats as "no tenant" when it is
        /// null.
        /// </summary>
        private PremiseTenantDeploymentEntity GetPremiseTenantDeployment(int soIdCloud, PremiseConfigSyncEngine premiseConfigSyncEngine)
        {
            var premiseTenant = (PremiseTenantDeploymentEntity)null;
            if (soIdCloud == 1)
            {
                premiseTenant = new PremiseTenantDeploymentEntity()
                {
                    IdAttivazione = mParams.IdAttivazione,
                    IDTenant = 1
                };
            }
            else
            {
                premiseTenant = premiseConfigSyncEngine.GetActiveTenant(mParams.IdAttivazione);
            }
            return premiseTenant;
        }

        /// <summary>
        /// Reads the users changed since the oldest LastSync among mapped companies and sends them
        /// to the online service, then logs the messages from the result.
        /// </summary>
        private async Task SyncUsers(int onpremiseIdTenant, DateTime start, PremiseConfigSyncEngine premiseConfigSyncEngine, List<PremiseDBSourceSyncInfoEntity> premiseDbSourceSyncInfo, SyncThreadOnlineConfig onlineParams)
        {
            Log("Sincronizzazione utenti", false, LogLevel.SectionTitle);

            var dbSources = onlineParams.DBSources.Where(a => !string.IsNullOrEmpty(a.LocalDBSource)).ToList();
            // Taking the minimum lets the oldest company catch up: LastSync values 09:00 and 07:30
            // give 07:30; with no mapped company, NullDateValue is used.
            var lastSync = dbSources.Count > 0 ? dbSources.Min(a => a.LastSync) : DBHelper.NullDateValue; //In caso in cui venga esclusa dal JOB una azienda che deve essere ricaricata

            var userData = premiseConfigSyncEngine.GetUsers(onpremiseIdTenant, premiseDbSourceSyncInfo, lastSync, start);
            // A null result means there is nothing to send, and no request is made.
            if (userData == null)
            {
                Log("Nessun utente da sincronizzare", true);
            }
            else
            {
                Log($"Nr.Utenti totale: {userData.Users.Count}", true);

                var syncCloudUsersResult = await SynchronizeUserData(userData);

                // On error, only messages of Type 1 are logged, as errors; otherwise every message
                // is logged as verbose.
                if (syncCloudUsersResult.HasError)
                    syncCloudUsersResult.MessageList.Where(a => a.Type == 1).ToList().ForEach(x => Log(x.Text, false, LogLevel.Error));
                else
                    syncCloudUsersResult.MessageList.ForEach(a => Log(a.Text, true));
            }
        }

        //Viene eseguito per ogni azienda sincronizzata
        //Prende i dati di configurazione e funzionalità attivate
        private void EndSyncCore(DateTime syncStart, SyncThreadOnlineConfig onlineParams)
        {
            // Closes a round: the round log is saved as an "#ALL#" record only if it holds an
            // error, the working flag is cleared, and a forced run is ended.
            Log("Fine sincronizzazione", false);

            //salvo il log delle sincronizzazione degli utenti solo nel caso sia andata in errore
            if (mLog.ContainsError())
            {
                // Elapsed seconds are recorded as 0 for the round-level record.
                SaveLog(syncStart, "#ALL#", "", onlineParams, mLog, SyncResult.Error, 0);
            }

            // Cleared before the forced cleanup, so Start and ForceExecution see the round as
            // finished.
            mWorking = false;

            //rimuovo il forced
            if (mForcedDbInfo != null)
            {
                // Setting mStop here makes StartSync leave its loop after this round instead of
                // waiting ten minutes.
                mStop = true;
                mForcedDbInfo = null;
            }
        }

        /// <summary>
        /// Reads both parameter sets, keeps the on-premise companies of tenant IDCloud that have an
        /// online mapping, pairs each with its cloud names and lets the user pick one in a dialog;
        /// returns null whenever there is nothing to pick.
        /// </summary>
        private async Task<MappedDatabaseInfo> SelectPremiseDBSourceToSync()
        {
            //connessione all'appconfig locale
            var premiseParams = await GetParamFromPremise();

            var onlineParams = await GetParamFromServiziOnline();

            // This check comes before the active check and only writes to the log, with no dialog.
            if (!onlineParams.NeedsDatabaseSync)
            {
                Log($"IDAttivazione {mParams.IdAttivazione} è associato ad un installazione Vision Cloud pertanto non richiede sincronizzazione dati", false);
                return null;
            }

            if (!onlineParams.IsActive)
            {
                MessageBox.Show($"IDAttivazione {mParams.IdAttivazione} non è attivo in Servizi Online", "Sincronizzazione", MessageBoxButtons.OK);
                return null;
            }

            //vengo sincronizzato solo se nella tabella DBSources.SetupVersion != NULL
            var mappedDbSources = DataDBFactory.DBCreate(premiseParams.AppConfigCnn).ExecuteRead<List<DatabaseInfo>>("select * from DBSources where IDTenant = @IDTenant", new DataParameter("@IDTenant", DataType.Int, onlineParams.IDCloud));

            // Keeps a local row only if some online company maps to it, comparing names
            // case-insensitively.
            mappedDbSources.RemoveAll(x => !onlineParams.DBSources.Any(y => !string.IsNullOrEmpty(y.LocalDBSource) && y.LocalDBSource.ToLower() == x.DBSource.ToLower()));

            if (mappedDbSources.Count == 0)
            {
                MessageBox.Show("Nessuna ditta locale è configurata per la sincronizzazione dati", "Sincronizzazione", MessageBoxButtons.OK);
                return null;
            }

            // Each online mapping produces one MappedDatabaseInfo, so a local company mapped by
            // two online companies appears twice in the dialog.
            var selectedMappedDbSources = mappedDbSources.Join(
                onlineParams.DBSources.Where(a => !string.IsNullOrEmpty(a.LocalDBSource)),
                a => a.DBSource,
                b => b.LocalDBSource,
                (a, b) => new MappedDatabaseInfo(a)
                {
                    CloudDBSource = b.DBSource,
                    CloudDB = b.Db
                }).ToList();

            var selectDialog = new SelectDBSourceForm();
            // Whatever the dialog returns becomes the forced selection in ForceExecution, so a
            // null return means no forced run.
            return selectDialog.SelectDBSource(selectedMappedDbSources);
        }

        /// <summary>
        /// Round-level form: records under "#ALL#" with no premise name, the round log and 0
        /// seconds, and ignores whether the error will be retried.
        /// </summary>
        private async Task SafeAnalizeException(Exception ex, DateTime syncStart, SyncThreadOnlineConfig onlineParams) 
            => await SafeAnalizeException(ex, syncStart, "#ALL#", null, onlineParams, mLog, 0);

        //ritorna true se verrà rilanciata la sincronizzazione
        private async Task<bool> SafeAnalizeException(Exception ex, DateTime syncStart, string cloudSource, string premiseDBSource, SyncThreadOnlineConfig onlineParams, Pellarex.Engines.StringLog log, int elapsedSeconds)
        {
            // Logs the exception, decides whether it is transient, updates the per-source retry
            // count and saves a record; returns true only while the error is still being retried.
            var isTransientError = false;

            try
            {
                //Log dell'errore
                var exceptionText = ExceptionHelper.ToString(ex);
                Log(log, exceptionText, false, LogLevel.Error);

                // Covers an HttpClient timeout seen through .Result, as in SetLastSyncDate, where
                // the task is cancelled and wrapped in an AggregateException.
                if (ex is AggregateException typedAggregateEx && typedAggregateEx.InnerException is TaskCanceledException)//Timeout http 
                {
                    isTransientError = true;
                }

                //HttpRequestException
                if (ex is HttpRequestException)
                {
                    // An HttpRequestException counts as transient only when its inner WebException
                    // has one of the listed statuses; any other inner exception leaves the earlier
                    // result unchanged.
                    var innerException = ex.InnerException as WebException;
                    if (innerException != null)
                    {
                        switch (innerException.Status)
                        {
                            case WebExceptionStatus.NameResolutionFailure:
                            case WebExceptionStatus.ConnectFailure:
                            case WebExceptionStatus.ConnectionClosed:
                            case WebExceptionStatus.Timeout:
                            case WebExceptionStatus.ProxyNameResolutionFailure:
                            case WebExceptionStatus.UnknownError:
                                isTransientError = true;
                                break;
                            default:
                                isTransientError = false;
                                break;
                        }
                    }
                }

                // SqlException numbers in the list below are treated as transient; every other
                // number is fatal.
                var dbException = ex as SqlException;
                if (dbException != null)
                {
                    if (dbException.Number == 40197 ||
                        dbException.Number == 10054 ||
                        dbException.Number == 9001 ||
                        dbException.Number == -2)
                    {
                        isTransientError = true;
                    }
                }

                if (isTransientError)
                {
                    // The first transient error for a source starts its count at 1. Tracing it:
                    // failures one to six are saved as ErrorWithRetry (the count goes from 1 up to
                    // 6), and the seventh, with the count at 6, is saved as Error and removes the
                    // entry.
                    if (!mTransientErrors.ContainsKey(cloudSource))
                    {
                        mTransientErrors.Add(cloudSource, new TransientError
                        {
                            Count = 1,
                            Exception = exceptionText
                        });
                        SaveLog(syncStart, cloudSource, premiseDBSource, onlineParams, log, SyncResult.ErrorWithRetry, elapsedSeconds);
                    }
                    //se ripete lo stesso errore oltre i retry smetto di ripartire
                    else if (mTransientErrors[cloudSource].Count > 5) //in mTransientErrors troviamo sia la deployment chiave, sia le aziende coinvolte
                    {
                        isTransientError = false;
                        mTransientErrors.Remove(cloudSource);
                        SaveLog(syncStart, cloudSource, premiseDBSource, onlineParams, log, SyncResult.Error, elapsedSeconds);
                    }
                    else
                    {
                        mTransientErrors[cloudSource].Count++;
                        SaveLog(syncStart, cloudSource, premiseDBSource, onlineParams, log, SyncResult.ErrorWithRetry, elapsedSeconds);
                    }
                    // Returns false after the count is exceeded, which lets SyncDatabase block the
                    // company for six hours.
                    return isTransientError;
                }

                //altrimenti salvo log di errore come fatale
                SaveLog(syncStart, cloudSource, premiseDBSource, onlineParams, log, SyncResult.Error, elapsedSeconds);
            }
            catch (Exception)
            {
                //nel caso ci siano problemi di rete inattesi non mando in crash la sincronizzazione e proseguo al giro successivo.
            }

            // If saving or logging throws, the classification reached so far is returned and the
            // exception is not passed on.
            return isTransientError;
        }

        /// <summary>
        /// Takes the full text of the given log and passes it to SafeSaveLog.
        /// </summary>
        private void SaveLog(DateTime syncStart, string cloudDBsource, string premiseDBSource, SyncThreadOnlineConfig onlineParams, Pellarex.Engines.StringLog log, SyncResult syncResult, int elapsedSeconds) =>
            SafeSaveLog(syncStart, log.GetAll(), cloudDBsource, premiseDBSource, onlineParams, syncResult, elapsedSeconds);

        /// <summary>
        /// Builds a completion record and queues it as a JSON file for the record thread; on
        /// failure, or when the company has SaveLogWithNoError set, also writes a local log file
        /// and, unless that flag is set, inserts a notification.
        /// </summary>
        private void SafeSaveLog(DateTime syncStart, string logText, string cloudDBSource, string premiseDBSource, SyncThreadOnlineConfig onlineParams, SyncResult syncResult, int elapsedSeconds)
        {
            var onlineDBSource = (SyncDataDBSource)null;
            if (onlineParams != null)
            {
                // Case-insensitive match on the cloud name; "#ALL#" finds no company unless one
                // has that name, and with null onlineParams the record gets -1 for tenant and
                // cloud ids.
                onlineDBSource = onlineParams.DBSources.FirstOrDefault(a => a.DBSource.ToLower() == cloudDBSource.ToLower());
            }

            var completeRecord = new SyncDataCompletedRecord()
            {
                SecureId = "SECURE-ID-SYNC-LOG",
                IDTenant = onlineParams?.IDTenant ?? -1,
                IDAttivazione = mParams.IdAttivazione,
                IDCloud = onlineParams?.IDCloud ?? -1,
                DBSource = cloudDBSource,

                SyncStart = syncStart,
                SyncResult = (int)syncResult,
                ElapsedSeconds = elapsedSeconds,
                LogText = syncResult == SyncResult.Ok ? null : logText
            };

            // SaveLogWithNoError keeps the log text even for an Ok result.
            if (onlineDBSource != null && onlineDBSource.SaveLogWithNoError)
            {
                completeRecord.LogText = logText;
            }

            try
            {
                // Only the file write happens here; the record thread sends it later, so a failed
                // send leaves the file to be retried.
                StoreSyncDataCompletedRecord(cloudDBSource, JsonHelper.Serialize(completeRecord));
            }
            catch (Exception)
            {
                //L'errore viene già visualizzato sul LOG (l'invio di questo record viene riprovato in automatico.)
            }

            // Ok results make no local file unless the company has SaveLogWithNoError set.
            if (syncResult != SyncResult.Ok || (onlineDBSource != null && onlineDBSource.SaveLogWithNoError))
            {
                // The log folder is named after the premise company, or after the cloud name when
                // there is no premise name.
                var gatewayLogPath = SafeSaveOnlineGatewayLogFile(logText, premiseDBSource ?? cloudDBSource);

                // Notifications need a matched online company without SaveLogWithNoError, so
                // records that match no company do not get one.
                if (onlineDBSource != null && !onlineDBSource.SaveLogWithNoError)
                {
                    try
                    {
                        //Registro una notifica su DesktopManager (Notification)
                        if (cloudDBSource == "#ALL#")
                        {
                            if (onlineParams == null)
                            {
                                AppConfig.InsertNotification(1, Pellarex.EstroAF.Core.NotificationCategory.OnlineServices, new TextItem("La sincronizzazione dei ServiziOnline è andata in errore"), $"Consultare sul Server Onda Vision il log al path: {gatewayLogPath ?? "n.a."}");
                            }
                            else
                            {
                                AppConfig.InsertNotification(onlineParams.IDCloud, Pellarex.EstroAF.Core.NotificationCategory.OnlineServices, new TextItem("La sincronizzazione dei ServiziOnline è andata in errore"), $"Consultare sul Server Onda Vision il log al path: {gatewayLogPath ?? "n.a."}");
                            }
                        }
                        else
                        {
                            AppConfig.InsertNotification(onlineParams.IDCloud, Pellarex.EstroAF.Core.NotificationCategory.OnlineServices, new TextItem($"La sincronizzazione del database {premiseDBSource} in cloud è andata in errore"), $"Consultare sul Server Onda Vision il log al path: {gatewayLogPath ?? "n.a."}");
                        }
                    }
                    catch (Exception) //se il DB remoto non funziona (o se abbandono la connessione)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Writes the log text to
        /// ServerFilesPath/Log/OnlineGateway/&lt;source&gt;/yyyyMMddHHmmss.txt and keeps only the
        /// five newest files in that folder. Returns the path once it has been built, even if a
        /// later step fails, and null only when building the path fails.
        /// </summary>
        private string SafeSaveOnlineGatewayLogFile(string logText, string premiseDBSource)
        {
            string result = null;
            try
            {
                var logLocation = Path.Combine(GetLogFileLocation(), FileHelper.RemoveForbiddenCharacters(premiseDBSource));

                // se la cartella non esiste la creo
                SetupHelper.FolderCreate(logLocation);

                // The second-resolution name sorts in time order as text; two saves in the same
                // second write to the same file.
                var logFileName = FileHelper.RemoveForbiddenCharacters(DateTime.UtcNow.ToIt().ToString("yyyyMMddHHmmss") + ".txt");

                result = Path.Combine(logLocation, logFileName);
                File.WriteAllText(result, logText);

                //Deve rimanere solo uno storico degli ultimi 5 log per database sorgente locale
                var logFiles = Directory.EnumerateFiles(logLocation, "*.txt").ToList();
                // Example: with seven files, the names are sorted newest first, the first five are
                // skipped and the two oldest are deleted.
                if (logFiles.Count > 5)
                {
                    //stesso formato => il più recente viene prima
                    foreach (var excessiveLogFile in logFiles.OrderByDescending(a => a).Skip(5))
                    {
                        try
                        {
                            File.Delete(excessiveLogFile);
                        }
                        catch (Exception)
                        {
                            // A file that cannot be deleted is left in place and the cleanup goes
                            // on with the next one.
                            continue;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Reads ServerFilesPath from the override set in StartSync and creates that base folder;
        /// the returned subfolder path is created by the caller.
        /// </summary>
        private string GetLogFileLocation()
        {
            var serverFilesPath = ConfigurationManager.AppSettings["ServerFilesPath"];
            SetupHelper.FolderCreate(serverFilesPath);

            return Path.Combine(serverFilesPath, "Log", "OnlineGateway");
        }

        /// <summary>
        /// A per-user folder under LocalApplicationData that holds the queued record files until
        /// they are sent.
        /// </summary>
        private string GetSyncDataCompleteRecordLocation()
        {
            var folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pellarex", "OnlineGateway", "Json");
            SetupHelper.FolderCreate(folderPath);

            return folderPath;
        }

        /// <summary>
        /// Sends every queued .json file: names starting with "T_" go to the transient-log
        /// endpoint, and all others go to the completion endpoint. A sent file is deleted, or
        /// renamed to .old if deletion fails, so it no longer matches *.json. A failed send exits
        /// the whole method and leaves the remaining files for the next wake-up.
        /// </summary>
        private async void SendSyncDataCompleteRecords()
        {
            try
            {
                var errorFileLocation = GetSyncDataCompleteRecordLocation();
                var errorFiles = Directory.EnumerateFiles(errorFileLocation, "*.json").ToList();

                foreach (var errorFile in errorFiles)
                {
                    var httpClient = new HttpClient();
                    httpClient.Timeout = TimeSpan.FromSeconds(60);

                    var json = File.ReadAllText(errorFile);
                    // The "T_" prefix is set by StoreTransientLogRecord; files from
                    // StoreSyncDataCompletedRecord start with a timestamp instead.
                    if (Path.GetFileName(errorFile).StartsWith("T_"))
                    {
                        var content = HttpClientHelper.CreateJsonContent(JsonHelper.Deserialize<SyncTransientErrorLogRecord>(json));
                        var response = await httpClient.PostAsync(mParams.UrlOnlineService + "/onlinegateway/sync-og-log", content);
                        HttpClientHelper.ThrowRestExceptionIfAny(response);
                    }
                    else
                    {
                        var content = HttpClientHelper.CreateJsonContent(JsonHelper.Deserialize<SyncDataCompletedRecord>(json));
                        var response = await httpClient.PostAsync(mParams.UrlOnlineService + "/onlinegateway/sync-log", content);
                        HttpClientHelper.ThrowRestExceptionIfAny(response);
                    }

                    //cancello il file se sono riuscito ad inviare i dati
                    try
                    {
                        // Reached only after ThrowRestExceptionIfAny has passed the response, so
                        // only files that were sent are removed.
                        File.Delete(errorFile);
                    }
                    catch (Exception)
                    {
                        //nel caso di errore rinomino il file
                        try
                        {
                            // Changing the extension keeps the file out of later *.json scans, so
                            // a record that was sent is not posted again.
                            File.Move(errorFile, Path.ChangeExtension(errorFile, ".old"));
                        }
                        catch(Exception)
                        {
                            continue;
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stores a record as yyyyMMddHHmmss_&lt;dbSource&gt;.json after removing forbidden
        /// characters, then wakes the record thread; two records for the same source in the same
        /// second overwrite each other.
        /// </summary>
        private void StoreSyncDataCompletedRecord(string dbSource, string jsonData)
        {
            var location = GetSyncDataCompleteRecordLocation();
            var fileNameToStore = DateTime.UtcNow.ToIt().ToString("yyyyMMddHHmmss") + "_" + dbSource + ".json";
            fileNameToStore = FileHelper.RemoveForbiddenCharacters(fileNameToStore);

            File.WriteAllText(Path.Combine(location, fileNameToStore), jsonData);
            mErrorFileEwh.Set();
        }

        /// <summary>
        /// Same as StoreSyncDataCompletedRecord but with the "T_" prefix and no source name, which
        /// sends the file to the transient-log endpoint.
        /// </summary>
        private void StoreTransientLogRecord(string jsonData)
        {
            var location = GetSyncDataCompleteRecordLocation();
            var fileNameToStore = "T_"+DateTime.UtcNow.ToIt().ToString("yyyyMMddHHmmss") + ".json";
            fileNameToStore = FileHelper.RemoveForbiddenCharacters(fileNameToStore);

            File.WriteAllText(Path.Combine(location, fileNameToStore), jsonData);
            mErrorFileEwh.Set();
        }

        /// <summary>
        /// Body of the record thread: sends all pending files, then waits with no timeout until a
        /// new file is stored. SendSyncDataCompleteRecords is async void and is not awaited, so the
        /// wait can begin while sends are still running.
        /// </summary>
        public void StartSyncDataCompleteRecords()
        {
            while (!mStop)
            {
                SendSyncDataCompleteRecords();

                // After mStop is set, this loop ends only when the handle is set again and the
                // while condition is checked.
                mErrorFileEwh.Reset();
                mErrorFileEwh.WaitOne();
            }
        }

        /// <summary>
        /// Uses the AppConfig and ServerFilesPath overrides held in OnlineGatewayState when they
        /// are set; otherwise makes a GET for this activation, sending a header made with
        /// CryptHelper.EncryptStringAES from the fastest adapter's MAC address. The string in the
        /// response is passed to Base64Helper.Decrypt and the result is read as
        /// OnPremiseParameters.
        /// </summary>
        private async Task<OnPremiseParameters> GetParamFromPremise()
        {
            if (!string.IsNullOrEmpty(OnlineGatewayState.Current.AppConfigOverride))
            {
                return new OnPremiseParameters
                {
                    AppConfigCnn = OnlineGatewayState.Current.AppConfigOverride,
                    ServerFilesPath = OnlineGatewayState.Current.ServerPathOverride
                };
            }

            Log("Lettura parametri onpremise", true);
            var start = DateTime.Now;
            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(60);
            var verKey = CryptHelper.EncryptStringAES(NetworkHelper.GetMacAddressOfFastestNetworkAdapter(), "<SYNC_DATA_AES_KEY>");

            httpClient.DefaultRequestHeaders.Add("X-ONLINE-VERKEY", verKey);
            var response = await httpClient.GetAsync($"{mParams.UrlApplication}/syncdata/{mParams.IdAttivazione}");

            Log($"Response status code: ({(int)response.StatusCode}) '{response.StatusCode}' tempo esecuzione: {(DateTime.Now - start).TotalMilliseconds}ms", true);
            HttpClientHelper.ThrowRestExceptionIfAny(response);

            return JsonHelper.Deserialize<OnPremiseParameters>(Base64Helper.Decrypt(HttpClientHelper.Get<string>(response)));
        }

        /// <summary>
        /// Posts the activation id with its SecureId to the configuration endpoint, with a
        /// 60-second timeout, and returns the online configuration; a failed response is raised
        /// through ThrowRestExceptionIfAny.
        /// </summary>
        private async Task<SyncThreadOnlineConfig> GetParamFromServiziOnline()
        {
            Log("Lettura parametri Servizi Online", true);
            var start = DateTime.Now;

            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(60);
            var content = HttpClientHelper.CreateJsonContent(new
            {
                SecureId = "SECURE-ID-CONFIG-SYNCDATAINFO",
                IDAttivazione = mParams.IdAttivazione
            });

            string configSyncDataInfoUrl = mParams.UrlOnlineService + "/onlinegateway/config-syncdatainfo";
            var httpResponse = await httpClient.PostAsync(configSyncDataInfoUrl, content);

            Log($"Response status code: ({(int)httpResponse.StatusCode}) '{httpResponse.StatusCode}' tempo esecuzione: {(DateTime.Now - start).TotalMilliseconds}ms", true);
            HttpClientHelper.ThrowRestExceptionIfAny(httpResponse);

            return HttpClientHelper.Get<SyncThreadOnlineConfig>(httpResponse);
        }

        /// <summary>
        /// Stamps the SecureId onto the caller's userData object and posts it to the activation's
        /// user endpoint with a 300-second timeout, longer than the 60 seconds used by the other
        /// requests.
        /// </summary>
        private async Task<DtoResultEntity> SynchronizeUserData(PremiseSyncUserData userData)
        {
            Log("Invio Dati utente a Servizi Online", true);
            var start = DateTime.Now;
            var httpClient = new HttpClient();
            httpClient.Timeout = TimeSpan.FromSeconds(300);

            userData.SecureId = "SECURE-ID-CONFIG-SYNCUSERS";

            var content = HttpClientHelper.CreateJsonContent(userData);

            var response = await httpClient.PostAsync($"{mParams.UrlOnlineService}/onlinegateway/config-syncusers/{mParams.IdAttivazione}", content);

            Log($"Response status code: {response.StatusCode} tempo esecuzione: {(DateTime.Now - start).TotalMilliseconds}ms", true);

            HttpClientHelper.ThrowRestExceptionIfAny(response);

            return HttpClientHelper.Get<DtoResultEntity>(response);
        }

        /// <summary>
        /// State changes at once on the calling thread, but StateChanged runs later on the captured
        /// context, so a handler reads State at that later time and may see a newer value.
        /// </summary>
        private void SetState(string state)
        {
            State = state;

            mAsyncOperation.Post((x) =>
            {
                //attivo l'evento di cambio stato
                mParams?.StateChanged?.Invoke();
            }, null);
        }

        /// <summary>
        /// Writes to the round log mLog.
        /// </summary>
        private void Log(string message, bool verbose, LogLevel logLevel = LogLevel.Transient) => Log(mLog, message, verbose, logLevel);

        /// <summary>
        /// Transient and Info both go to Info; a null log is skipped, but the message is still
        /// posted to the delegate with the verbose flag, which the delegate can use to filter
        /// lines.
        /// </summary>
        private void Log(Pellarex.Engines.StringLog log, string message, bool verbose, LogLevel logLevel = LogLevel.Transient)
        {
            switch (logLevel)
            {
                case LogLevel.Transient:
                case LogLevel.Info:
                    log?.Info(message);
                    break;
                case LogLevel.Warning:
                    log?.Warning(message);
                    break;
                case LogLevel.Error:
                    log?.Error(message);
                    break;
                case LogLevel.SectionTitle:
                    log?.Section(message);
                    break;
            }

            //invio un messaggio di log alla funzione delegata
            if (mParams.SyncLogDelegate != null)
            {
                mAsyncOperation.Post((x) =>
                {
                    mParams.SyncLogDelegate((string)x, verbose);
                }, message);
            }
        }

        /// <summary>
        /// The exception is passed as the Post state and handed to the delegate on the captured
        /// context; with no delegate it is dropped.
        /// </summary>
        private void NotifyException(Exception ex)
        {
            if (mParams.SyncExceptionDelegate != null)
            {
                mAsyncOperation.Post((x) =>
                {
                    mParams.SyncExceptionDelegate((Exception)x);
                }, ex);
            }
        }

        /// <summary>
        /// Ends the current wait without a forced selection, so the next round is a normal full
        /// round that starts at once.
        /// </summary>
        public void ForcedSync()
        {
            //segnalo all'ewh di proseguire con la sincronizzazione
            mSyncEwh.Set();
        }

        /// <summary>
        /// Lists the gateway executable and the updater library next to the running assembly, each
        /// with the parent of that folder as the second FileEntry argument; returns null when the
        /// assembly location has no directory.
        /// </summary>
        private List<FileEntry> GetOnlineGatewayFiles()
        {
            try
            {
                var assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (!string.IsNullOrEmpty(assemblyPath))
                {
                    return new List<FileEntry>
                    {
                        new FileEntry(Path.Combine(assemblyPath, "OnlineGateway.exe"), Path.GetDirectoryName(assemblyPath)),
                        new FileEntry(Path.Combine(assemblyPath, "DatabaseUpdaterFacade.dll"), Path.GetDirectoryName(assemblyPath))
                    };
                }

                return null;
            }
            catch (RestException ex)
            {
                // Only RestException is saved with AppConfig.SaveServerError before being
                // rethrown; other exceptions pass through unchanged.
                AppConfig.SaveServerError("OnlineGatewayJob", "GetSOParameters", ex);
                throw;
            }
        }

        /// <summary>
        /// Truncates toward zero: 59.9 elapsed seconds are recorded as 59.
        /// </summary>
        private static int GetElapsedSeconds(Stopwatch stopwatch) => (int)stopwatch.Elapsed.TotalSeconds;

        #endregion
    }
}
