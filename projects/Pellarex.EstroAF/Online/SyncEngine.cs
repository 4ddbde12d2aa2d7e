/*
 * Copies each licensed company database between the local SQL Server and its cloud counterpart,
 * running a chain of asynchronous online-service calls one step at a time by blocking on wait
 * handles. SyncDb checks multitenant mode, the license and the sync switch, then reads the
 * activation's online parameters and database list. For each database it refreshes the settings,
 * compares releases, may rebuild the cloud copy and update its structure, syncs data with pre- and
 * post-sync hooks, applies PowerBI scripts on both sides and uploads a zipped log. Two ManualReset
 * handles order the work: ewh releases the caller once, while ewhSyncData is Set by each callback
 * and Reset after each WaitOne so the next step can reuse it. If the service cannot be reached, a
 * fallback record is written at most once per two-hour window.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.License;
using Pellarex.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Online
{
    /// <summary>
    /// Classe di gestione della sincronizzazione
    /// </summary>
    public static class SyncEngine
    {
        /// <summary>
        /// Name of the table that is copied from the cloud back to local before a cloud rebuild and
        /// emptied after the DMS sync; some queries in DropRiCreateAzureDatabase and
        /// CleanTableSaveForLater spell 'AzrSavedForLater' literally, so a rename must change those
        /// strings as well.
        /// </summary>
        private const string tableNameAzureSaveForLater = "AzrSavedForLater";

        #region private methods
        /// <summary>
        /// Caricamento struttura database SqlServer
        /// </summary>
        /// <param name="onlineDbSource"> Database azureSQL</param>
        /// <param name="localDatabaseInfo"> Database locale</param>
        /// <param name="syncLog">log</param>
        private static void SyncStruct(OnlineDBSourceEntity onlineDbSource, DatabaseInfo localDatabaseInfo, SyncLog syncLog)
        {
            // The catch rethrows with the original stack, so a structure-update failure reaches
            // the per-database catch in SyncDb and the remaining steps for that database are
            // skipped.
            try
            {
                // The source's CommandTimeout is used for both timeouts, and the per-database
                // SyncLog is passed so that structure messages go into the same log file as the
                // data sync.
                UpdateOptions options = new UpdateOptions
                {
                    CommandTimeout = onlineDbSource.CommandTimeout,
                    ConnectionTimeout = onlineDbSource.CommandTimeout,
                    DoNotCopyPredefinedData = true,
                    IsSqlAzure = true,
                    Log = syncLog,
                    ExtractScriptFromSource = true
                };


                // The online credentials come first and the local ones second; the online password
                // is the CryptedPassword field, while the local one is the plain Password from the
                // local definition.
                DatabaseUpdaterFacade.Update(onlineDbSource.Server, onlineDbSource.User, onlineDbSource.CryptedPassword, onlineDbSource.DatabaseName,
                    localDatabaseInfo.Server, localDatabaseInfo.User, localDatabaseInfo.Password, localDatabaseInfo.DatabaseName, null, options);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Sincronizzazione database locale con database web
        /// </summary>
        /// <param name="incrementalSync"> Parametro non utilizzato</param>
        /// <param name="messages"> Eventuali messaggi di errore </param>
        public static void SyncDb(bool incrementalSync, MessageList messages)
        {
            //Verifica se è attiva la modalità multitenant per la sincronizzazione online
            var isMultiTenant = false;
            // A missing or unparsable setting leaves isMultiTenant false, so sync runs by default.
            if (ConfigurationManager.AppSettings["IsMultiTenant"] != null)
            {
                Boolean.TryParse(ConfigurationManager.AppSettings["IsMultiTenant"], out isMultiTenant);
            }

            // In multitenant mode the method returns before creating log folders or reading the
            // license.
            if (isMultiTenant)
                return;

            // Logs are written under ServerFilesPath\Log\OnlineService\SyncJob, with one subfolder
            // per local database created later in the loop.
            var LogRootFolder = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], "Log", "OnlineService");
            SetupHelper.FolderCreate(LogRootFolder);
            string syncJobLogFolder = Path.Combine(LogRootFolder, "SyncJob");
            SetupHelper.FolderCreate(syncJobLogFolder);

            // Declared outside the loops so the lambdas can capture it; it is replaced by a new
            // SyncLog for each database that has a local mapping.
            SyncLog dbSourceSyncLog = null;

            // Unsignaled ManualReset handle: the outer WaitOne blocks until one of the terminal
            // callbacks calls Set, and it has no timeout, so every new path through the callbacks
            // must end in ewh.Set().
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
            // Shared by all inner steps. Each async call is followed by WaitOne and then Reset,
            // because a ManualReset handle stays signaled and would otherwise let the next WaitOne
            // pass at once.
            EventWaitHandle ewhSyncData = new EventWaitHandle(false, EventResetMode.ManualReset);
            // Written inside the echo callback and read later for the sync log and the fallback
            // record; it stays 0 when the service cannot be reached.
            int idOnline = 0;
            // With no license the method returns without any online call and without waiting.
            if (!LicenseReader.ExistLicense())
                return;

            OnlineSyncLogEntity logEntity = null;

            // When no license entry is returned, nothing is done and the method returns without
            // blocking.
            var entry = LicenseReader.GetLicenseEntry();
            if (entry != null)
            {
                // Old log files are pruned at the start of every licensed run, before any database
                // is processed.
                CleanLogFile(syncJobLogFolder);
                int idAttivazioneLocale = entry.IdAttivazione;

                // When the parameters for this cloud id disable online sync, the method returns
                // before contacting the service.
                if (!AppConfig.GetParameter(entry.IDCloud).EnableOnlineSync)
                {
                    ewh.Set();
                    return;
                }

                // The success callback receives the online parameters, which may be null, and the
                // failure callback receives the exception; the rest of the run is nested inside
                // these callbacks while the calling thread waits on ewh at the end.
                OnlineConfig.EchoAsync(idAttivazioneLocale, entry.IDCloud, (onlineParameters) =>
                {
                    // leggo la configurazione di sincronizzazione
                    if (onlineParameters == null)
                    {
                        // A null configuration is reported with the local activation id, and the
                        // run ends.
                        messages.Add(new MessageItem("Configurazione errata per il IdAttivazione: {0}", -1, MessageType.Error, idAttivazioneLocale.ToString()));
                        ewh.Set();
                        return;
                    }

                    // Stored in the captured local so the log entity and the fallback branch can
                    // use it.
                    idOnline = onlineParameters.IDOnline;

                    // Returns every database source of this online id; the per-database overload
                    // below is then used to refresh each one.
                    OnlineConfig.GetDBSourceAsync(idOnline, (onlineDbSources) =>
                    {
                        // non c'è il database locale - la sincronizzazione con azure può funzionare solo affiancato ad un database locale
                        if (entry.LicenseType != "LAS")
                        {
                            #region esecuzione sincronizzazione
                            // analizzo tutti i database dell'utente
                            foreach (var onlineDbSource in onlineDbSources)
                            {
                                // A per-database try, so one failing database adds a message and
                                // the loop moves on to the next.
                                try
                                {
                                    // Set only by the error callback below and checked after the
                                    // wait, because the callback cannot continue the loop itself.
                                    var dbSourceConfigReadFailed = false;
                                    // leggo la configurazione del database
                                    OnlineConfig.GetDBSourceAsync(onlineParameters.IDOnline, onlineDbSource.DBSource, (updatedDbSource) =>
                                    {
                                        // Only these three fields are taken from the refreshed
                                        // definition; connection fields, SyncYears and
                                        // SyncObjectToExclude keep the values from the list read
                                        // earlier.
                                        onlineDbSource.LocalDBSource = updatedDbSource.LocalDBSource;
                                        onlineDbSource.LastSyncUtcDate = updatedDbSource.LastSyncUtcDate;
                                        onlineDbSource.ForceUpdateStructure = updatedDbSource.ForceUpdateStructure;
                                        ewhSyncData.Set();
                                    }, (ex) =>
                                    {
                                        dbSourceConfigReadFailed = true;
                                        messages.Add(new MessageItem("Lettura configurazione Azienda Online ({0}, {1}) fallita:\n{2}", -1, MessageType.Error, onlineDbSource.IDOnline.ToString(), onlineDbSource.DBSource, ExceptionHelper.ToString(ex)));
                                        ewhSyncData.Set();
                                    });
                                    // Blocks until one of the two callbacks runs, then Reset
                                    // re-arms the handle for the next call.
                                    ewhSyncData.WaitOne();
                                    ewhSyncData.Reset();

                                    // A database whose settings could not be read is skipped
                                    // without creating a log.
                                    if (dbSourceConfigReadFailed) continue;

                                    // Sources not mapped to a local database are skipped.
                                    if (string.IsNullOrEmpty(onlineDbSource.LocalDBSource))
                                        continue;

                                    // The log path is SyncJob\<LocalDBSource>\<new guid>.txt, so
                                    // each run writes a new file, and CleanLogFile removes files
                                    // older than three days.
                                    var fullPath = Path.Combine(syncJobLogFolder, onlineDbSource.LocalDBSource);
                                    SetupHelper.FolderCreate(fullPath, FolderCreateEnum.SkipIfExists);
                                    // Replaces the captured log, so error callbacks running after
                                    // this point write to this database's file.
                                    dbSourceSyncLog = new SyncLog(Path.Combine(fullPath, string.Format("{0}.txt", Guid.NewGuid().ToString())));

                                    //Reperisco le definizioni dei database datasource
                                    var localDatabaseInfo = AppConfig.GetDBSource(onlineDbSource.LocalDBSource, entry.IDCloud);
                                    // When no local definition exists for the mapped name, nothing
                                    // further is done for this source and no log is uploaded or
                                    // deleted.
                                    if (localDatabaseInfo != null)
                                    {
                                        // Both connections use the online source's command
                                        // timeout.
                                        var dbLocal = DataDBFactory.DBCreate(DataDBType.SqlServer, localDatabaseInfo.Server, localDatabaseInfo.DatabaseName, localDatabaseInfo.User, localDatabaseInfo.Password, onlineDbSource.CommandTimeout);
                                        // The cloud connection uses the online source's encrypted
                                        // password field.
                                        var dbOnline = DataDBFactory.DBCreate(DataDBType.SqlServer, onlineDbSource.Server, onlineDbSource.DatabaseName, onlineDbSource.User, onlineDbSource.CryptedPassword, onlineDbSource.CommandTimeout);

                                        // Captured once: it is the upper bound for this run, the
                                        // cutoff for replaying recorded deletions, and the value
                                        // saved as the new last-sync date.
                                        var startSync = DateTime.Now;
                                        // The stored UTC date is converted to local time so that
                                        // it can be compared with startSync, which is local.
                                        var lastSyncDate = onlineDbSource.LastSyncUtcDate.ToLocalTime();

                                        // True means the cloud copy is handled as new: data is
                                        // written directly to tables, the command timeout is
                                        // multiplied by 20, and AZRDeletedRows is truncated
                                        // instead of its deletions being replayed.
                                        var emptyOnlineSysRelease = false;
                                        VersionEnum result = VersionEnum.Nothing;

                                        // The release can only be compared when the cloud database
                                        // already has a sysrelease table.
                                        if (dbOnline.ExecuteScalar<bool>("if exists(select 1 from sys.tables where name = 'sysrelease') select cast(1 as bit) else select cast(0 as bit)"))
                                        {
                                            // Only VersionEnum.Release triggers a rebuild; any
                                            // other value except Nothing still forces the
                                            // structure update below.
                                            result = CheckChangeRelease(dbOnline, dbLocal);
                                            if (VersionEnum.Release == result)
                                            {
                                                dbSourceSyncLog.StartEvent();
                                                dbSourceSyncLog.Info("Rilevato cambio di release");
                                                // Saves AzrSavedForLater from the cloud, then
                                                // deletes and re-posts the source definition,
                                                // reusing ewhSyncData.
                                                DropRiCreateAzureDatabase(dbLocal, dbOnline, dbSourceSyncLog, startSync, onlineDbSource, ewhSyncData);
                                                // From here on, this run follows the fresh-cloud
                                                // path for the data sync and the deletion handling.
                                                emptyOnlineSysRelease = true;
                                                // The data sync StartDate becomes
                                                // DBHelper.NullDateValue instead of the previous
                                                // sync date.
                                                lastSyncDate = DBHelper.NullDateValue;
                                            }
                                        }
                                        else
                                        {
                                            // With no sysrelease table in the cloud, this is
                                            // treated as a release change without calling the
                                            // rebuild, since there is no saved table to keep.
                                            result = VersionEnum.Release;
                                            emptyOnlineSysRelease = true;
                                        }


                                        //Se attivo il flag di forzaggio delle strutture / creazione tabelle di cloud lo faccio.
                                        if (onlineDbSource.ForceUpdateStructure || result != VersionEnum.Nothing)
                                        {
                                            // Runs when the flag is set or when the release check
                                            // found any difference; when the result is Nothing and
                                            // the flag is unset the structure is left as is.
                                            SyncStruct(onlineDbSource, localDatabaseInfo, dbSourceSyncLog);
                                            if (onlineDbSource.ForceUpdateStructure)
                                            {
                                                // The flag is cleared locally and posted back as
                                                // Modified, so the next run does not force the
                                                // structure again.
                                                onlineDbSource.ForceUpdateStructure = false;
                                                // Marks the entity so the post writes it as an
                                                // update.
                                                onlineDbSource.State = EntityState.Modified;
                                                OnlineConfig.PostDBSourceAsync(onlineDbSource, () =>
                                                {
                                                    ewhSyncData.Set();
                                                }, ex =>
                                                {
                                                    // in questo caso non importa se fallisce perché posso aggiornare il flag anche successivamente
                                                    ewhSyncData.Set();
                                                });
                                                // Both callbacks Set, so a failed post does not
                                                // block; the flag stays set in the service and the
                                                // update simply repeats next time.
                                                ewhSyncData.WaitOne();
                                                ewhSyncData.Reset();
                                            }
                                        }

                                        // trovo le tabelle da sincronizzare
                                        OnlineConfig.GetSyncTablesAsync(onlineParameters.IDOnline, onlineDbSource.DBSource, (tableList) =>
                                        {
                                            // Any exception in the callback is caught below,
                                            // logged and followed by Set, so the wait after
                                            // GetSyncTablesAsync is always released.
                                            try
                                            {
                                                // Starts a log section naming the local database and
                                                // the number of years kept in sync.
                                                dbSourceSyncLog.Section(string.Format("Local DBSource {0}, anni in sync {1}", onlineDbSource.LocalDBSource, onlineDbSource.SyncYears));
                                                // Logs the date range used for this run:
                                                // lastSyncDate to startSync.
                                                dbSourceSyncLog.Info(" StartDate {0} - StopDate {1} ", lastSyncDate, startSync);

                                                // Records both command timeouts so slow runs can be
                                                // traced from the log.
                                                dbSourceSyncLog.Info(" Command timeout: locale {0} - cloud {1} ", dbLocal.CommandTimeout, dbOnline.CommandTimeout);


                                                // sincronizzo
                                                SyncDataOptions options = null;
                                                // Builds the data-sync options. The table list comes
                                                // from the service; with a command timeout of 60,
                                                // for example, the fresh-cloud path uses 1200.
                                                options = new SyncDataOptions
                                                {
                                                    Log = dbSourceSyncLog,
                                                    OverrideTables = tableList.Select(a => a.Name).ToList(),
                                                    FilterDataCallback = (table) =>
                                                    {
                                                        // Table names are compared after lowercasing both
                                                        // sides, so the service's name case does not matter.
                                                        SyncTableEntity tableConfig = tableList.FirstOrDefault(a => a.Name.ToLower() == table.ToLower());
                                                        // Returns the date-range filter for this table,
                                                        // built from its FilterColumn and the source's
                                                        // SyncYears.
                                                        return FilterDataCallback(tableConfig, onlineDbSource);
                                                    },
                                                    CommandTimeout = emptyOnlineSysRelease ? dbOnline.CommandTimeout * 20 : dbOnline.CommandTimeout,
                                                    ConnectionTimeout = dbOnline.CommandTimeout,
                                                    StartDate = lastSyncDate,
                                                    StopDate = startSync.AddYears(1),//Aggiunto 1 anno per aver remoto già preparato (se cambio anno mentre sincronizza). I dati verranno poi filtrati in base al parametro SyncYears
                                                    DirectToTable = emptyOnlineSysRelease,
                                                    PreSyncOperation = (list) =>
                                                    {
                                                        // gestisco le cancellazioni di dati
                                                        if (!emptyOnlineSysRelease)
                                                            RemovedDeleteRows(dbLocal, dbOnline, list, startSync, dbSourceSyncLog);
                                                        else
                                                            ClearDeletedRows(dbLocal.ConnectionString, dbSourceSyncLog);


                                                        //Rimozione tabelle di lavoro temporaneo
                                                        var tempTableList = dbLocal.ExecuteRead<List<SysTempTableItem>>("SELECT lower([TableName]) as [TableName] FROM [SysTempTables]");
                                                        // Drops every table listed in SysTempTables,
                                                        // comparing lowercase names.
                                                        list.RemoveAll(a => tempTableList.FirstOrDefault(b => b.TableName == a.ToLower()) != null);
                                                        // SysTempTables itself is also never synced.
                                                        list.RemoveAll(a => a.ToLower() == "systemptables");

                                                        //Rimozione dms non azienda
                                                        var dmsTables = list.Where(a => a.ToLower().StartsWith("dms"));
                                                        // Of the tables starting with "dms", those starting
                                                        // with "dmsfree" are kept and the rest are removed;
                                                        // for example DmsDocs is dropped and DmsFreeDocs
                                                        // stays.
                                                        if (dmsTables.Count() > 0)
                                                        {
                                                            // Narrows the set to the dms tables that will be
                                                            // removed.
                                                            dmsTables = dmsTables.Where(a => !a.ToLower().StartsWith("dmsfree"));//dms non azienda comincia con la stringa dmsfree
                                                            // Removes the selected dms tables, whose names are
                                                            // compared exactly as written in the list.
                                                            list.RemoveAll(a => dmsTables.Contains(a));//rimozione tabelle dms azienda
                                                        }

                                                        //Questo codice serve per escludere le tabelle definite in SyncObjectToExclude
                                                        if (!string.IsNullOrEmpty(onlineDbSource.SyncObjectToExclude))
                                                        {
                                                            // The exclusion setting is a comma-separated list
                                                            // compared in lowercase; entries are not trimmed, so
                                                            // in "a, b" the second entry is " b" and does not
                                                            // match table "b".
                                                            var listOfTablesToExclude = (onlineDbSource.SyncObjectToExclude.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)).Select(a => a.ToLower()).ToList();
                                                            list.RemoveAll(a => listOfTablesToExclude.Contains(a.ToLower()));
                                                        }
                                                    },
                                                    PostSyncOperation = (list) =>
                                                    {
                                                        //Sincronizzazione dei dati DMS
                                                        try
                                                        {
                                                            // The DMS sync receives this connection for both its
                                                            // local arguments.
                                                            var dbDmsLocal = dbLocal;
                                                            // When DMS content is marked as external, a
                                                            // <DatabaseName>_DMS database must exist on the
                                                            // local server (checked through master); otherwise
                                                            // the thrown exception is caught below.
                                                            if (localDatabaseInfo.DMSType == DMSType.ExternalDB && !DatabaseHelper.ExistDB(DataDBFactory.DBCreate(DataDBType.SqlServer, localDatabaseInfo.Server, "master", localDatabaseInfo.User, localDatabaseInfo.Password), localDatabaseInfo.DatabaseName + "_DMS"))
                                                                throw new Exception(string.Format("Errore di configurazione DMS: il database dei contenuti è marcato come esterno ma il database {0}_DMS non è presente", localDatabaseInfo.DatabaseName));

                                                            // Runs after the main data sync, limited by
                                                            // SyncYears, with the same options and log.
                                                            DatabaseUpdaterFacade.SyncDMSData(dbLocal, dbDmsLocal, dbOnline, options, onlineDbSource.SyncYears);
                                                            // Clears AzrSavedForLater and its counter once the
                                                            // DMS sync has succeeded.
                                                            CleanTableSaveForLater(dbLocal);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // A DMS failure is logged and reported but stays
                                                            // inside the post-sync hook, so the rest of this
                                                            // database's steps continue.
                                                            options.Log.Error(string.Format("Sincronizzazione dati DMS per l'azienda {0} fallita:\n{1}", onlineDbSource.LocalDBSource, ExceptionHelper.ToString(ex)));
                                                            // Also added to the shared message list so the
                                                            // caller sees it.
                                                            messages.Add(new MessageItem("Sincronizzazione dati DMS per l'azienda {0} fallita:\n{1}", -1, MessageType.Error, onlineDbSource.LocalDBSource, ExceptionHelper.ToString(ex)));
                                                        }
                                                    }
                                                };

                                                // Runs before SyncData; if it throws, the catch
                                                // below reports the failure and the data sync and
                                                // last-sync update are skipped for this database.
                                                CalculateAndUpdateTimeOffset(dbLocal, dbOnline, dbSourceSyncLog);

                                                //Sincronizzazione effettiva dei dati
                                                DatabaseUpdaterFacade.SyncData(dbLocal, dbOnline, options);

                                                //aggiorno la data dell'ultima sincronizzazione effettuata
                                                OnlineConfig.SetLastSyncDate(onlineDbSource, startSync, () => { dbSourceSyncLog.Section(string.Format("Sincronizzazione dati azienda locale {0} terminata", onlineDbSource.LocalDBSource)); ewhSyncData.Set(); },
                                                    (ex) =>
                                                    {
                                                        // in questo caso non importa se fallisce perché posso aggiornare la data dell'ultima sincronizzazione anche successivamente
                                                        SaveLogFileNameInErrorMessage(messages, dbSourceSyncLog);
                                                        // A failed last-sync update is reported; the next
                                                        // run then starts from the older date.
                                                        messages.Add(new MessageItem("Non è stato possibile salvare il file di log online:\n{0}", -1, MessageType.Error, ExceptionHelper.ToString(ex)));
                                                        // Also recorded in this database's log, which makes
                                                        // HasError true and keeps the local log file.
                                                        dbSourceSyncLog.Error(ExceptionHelper.ToString(ex));

                                                        // Set on failure as well, so the wait below is
                                                        // released.
                                                        ewhSyncData.Set();
                                                    });
                                            }
                                            catch (Exception ex)
                                            {
                                                // Adds the log file reference before the error
                                                // itself, so the caller can find the detailed file.
                                                SaveLogFileNameInErrorMessage(messages, dbSourceSyncLog);
                                                // Writes the full exception to the per-database log.
                                                dbSourceSyncLog.Error(String.Format("La Sincronizzazione dati della azienda {0} è fallita, errore: \n{1}", onlineDbSource.LocalDBSource, ExceptionHelper.ToString(ex)));
                                                // Reports the failing local database and the
                                                // exception to the caller.
                                                messages.Add(new MessageItem("La Sincronizzazione dati della azienda {0} è fallita, errore: \n{1}", -1, MessageType.Error, onlineDbSource.LocalDBSource, ExceptionHelper.ToString(ex)));
                                                // Separator line that marks the end of the failed
                                                // attempt in the log.
                                                dbSourceSyncLog.Info("--------------------------------------------------------------------------------");
                                                // Releases the wait after GetSyncTablesAsync when
                                                // the data sync throws.
                                                ewhSyncData.Set();
                                            }
                                        }, (webEx) =>
                                        {
                                            // Failure to read the table list skips the data sync
                                            // for this database only.
                                            SaveLogFileNameInErrorMessage(messages, dbSourceSyncLog);
                                            // Logged in the per-database file as well as reported
                                            // below.
                                            dbSourceSyncLog.Error(String.Format("Lettura elenco tabelle da sincronizzare fallita:\n{0}", ExceptionHelper.ToString(webEx)));
                                            // Added to the shared messages returned to the caller.
                                            messages.Add(new MessageItem("Servizi Online: Lettura elenco tabelle da sincronizzare fallita:\n{0}", -1, MessageType.Error, ExceptionHelper.ToString(webEx)));
                                            // Releases the wait below.
                                            ewhSyncData.Set();
                                        });
                                        // Waits for whichever table-list path finished, then
                                        // re-arms the handle.
                                        ewhSyncData.WaitOne();
                                        // Reset keeps the PowerBI step's WaitOne blocking until
                                        // its own callback runs.
                                        ewhSyncData.Reset();

                                        // The PowerBI step runs even when the data sync failed;
                                        // its errors are only logged and do not stop the log
                                        // upload.
                                        try
                                        {
                                            dbSourceSyncLog.Section("Allineamento script PowerBI");
                                            // Reads the local database release so the service can
                                            // return the matching script set.
                                            var releaseDataBase = dbLocal.ExecuteScalar<string>("SELECT TOP 1 ReleaseDataBase FROM SysRelease");
                                            // Only major and minor are passed to the service.
                                            releaseDataBase = Pellarex.EstroAF.Core.VersionHelper.GetMajorAndMinor(releaseDataBase);

                                            // Logs the release value sent to the service.
                                            dbSourceSyncLog.Info("DB Locale in versione " + releaseDataBase);

                                            // The success callback receives the script set for
                                            // this source and release, and the failure callback
                                            // the exception.
                                            OnlineConfig.GetPowerBIScripts(onlineParameters.IDOnline, onlineDbSource.DBSource, releaseDataBase, 
                                                (PowerBIScript pbiScripts) =>
                                                {
                                                    // A null result or an empty script list leaves both
                                                    // databases as they are.
                                                    if (pbiScripts != null && pbiScripts.Scripts.Count > 0)
                                                    {
                                                        // Logs the script version before the local pass.
                                                        dbSourceSyncLog.Info("Applico la versione " + pbiScripts.Version + " in locale");

                                                        string[] listScr;
                                                        foreach (var script in pbiScripts.Scripts)
                                                        {
                                                            // Splits on a GO that starts a line, ignoring case;
                                                            // the \b keeps names such as GOTO or GOAL whole, so
                                                            // "CREATE VIEW v AS ...\nGO\nGRANT ..." becomes two
                                                            // batches.
                                                            listScr = Regex.Split(script.ScriptDefinition, @"^GO\b", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                                                            try
                                                            {
                                                                foreach (var scr in listScr)
                                                                {
                                                                    // Blank pieces, such as text after a final GO, are
                                                                    // not sent.
                                                                    if(scr != null && !string.IsNullOrEmpty(scr.Trim()))
                                                                        dbLocal.ExecuteCommand(scr);
                                                                }
                                                                // Logged after every batch of this script has run.
                                                                dbSourceSyncLog.Info("Script " + script.Name + " applicato in locale");
                                                            }
                                                            catch(Exception ex)
                                                            {
                                                                // The script id and name are added to the exception
                                                                // and it is rethrown, so later scripts, the cloud
                                                                // pass and PutPowerBIScripts are all skipped.
                                                                ex.AddInfo("IDScript", pbiScripts.IDScript);
                                                                ex.AddInfo("Name", script.Name);
                                                                // Logs which script failed before rethrowing.
                                                                dbSourceSyncLog.Error("Esecuzione locale script id=" + pbiScripts.IDScript.ToString() + ", name = " + script.Name + " fallita");
                                                                throw;
                                                            }
                                                            
                                                        }

                                                        // The cloud pass starts only after every script has
                                                        // run locally.
                                                        dbSourceSyncLog.Info("Applico la versione " + pbiScripts.Version + " in cloud");
                                                        foreach (var script in pbiScripts.Scripts)
                                                        {
                                                            // Same GO splitting as the local pass.
                                                            listScr = Regex.Split(script.ScriptDefinition, @"^GO\b", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                                                            try
                                                            {
                                                                foreach (var scr in listScr)
                                                                {
                                                                    // Skips empty batches on the cloud side too.
                                                                    if (scr != null && !string.IsNullOrEmpty(scr.Trim()))
                                                                        dbOnline.ExecuteCommand(scr);
                                                                }
                                                                // Logged after every batch of this script has run in
                                                                // the cloud.
                                                                dbSourceSyncLog.Info("Script " + script.Name + " applicato in cloud");
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // Adds the same script details as the local pass
                                                                // before rethrowing.
                                                                ex.AddInfo("IDScript", pbiScripts.IDScript);
                                                                ex.AddInfo("Name", script.Name);
                                                                // Logs which cloud script failed before rethrowing.
                                                                dbSourceSyncLog.Error("Esecuzione cloud script id=" + pbiScripts.IDScript.ToString() + ", name = " + script.Name + " fallita");
                                                                throw;
                                                            }
                                                        }

                                                        // Reached only when both passes ran every script.
                                                        dbSourceSyncLog.Info("Finalizzo aggiornamento script PowerBI");
                                                        // Tells the service which version is now applied;
                                                        // both outcomes Set the handle, and a failure is
                                                        // only logged.
                                                        OnlineConfig.PutPowerBIScripts(onlineParameters.IDOnline, onlineDbSource.DBSource, pbiScripts.Version,
                                                            () =>
                                                            {
                                                                ewhSyncData.Set();
                                                            }, 
                                                            (ex) =>
                                                            {
                                                                // The failure only goes to the log, so the scripts
                                                                // stay applied but the version is not recorded.
                                                                dbSourceSyncLog.Error(ExceptionHelper.ToString(ex));
                                                                ewhSyncData.Set();
                                                            });
                                                    }
                                                    else
                                                    {
                                                        // With nothing to apply the handle is Set at once.
                                                        dbSourceSyncLog.Info("Nessuno script PowerBI da eseguire");
                                                        ewhSyncData.Set();
                                                    }

                                                },
                                                (ex) =>
                                                {
                                                    // A failure to read the scripts is logged and the
                                                    // step ends.
                                                    dbSourceSyncLog.Error(ExceptionHelper.ToString(ex));
                                                    ewhSyncData.Set();
                                                });
                                            // Waits for the PowerBI callbacks, then re-arms the
                                            // handle for the log upload.
                                            ewhSyncData.WaitOne();
                                            ewhSyncData.Reset();

                                        }
                                        catch (Exception ex)
                                        {
                                            // Reached when an exception escapes the PowerBI call
                                            // chain; no scripts are recorded as updated.
                                            dbSourceSyncLog.Error("Fallito recupero degli script di PowerBI, nessuno script aggiornato: " + ExceptionHelper.ToString(ex));
                                        }

                                        #region log di sincronizzazione

                                        //invio del log della sincronizzazione al web service
                                        try
                                        {
                                            // The whole log text is written to a new temp file and
                                            // zipped in the same directory.
                                            var file = Path.GetTempFileName();
                                            // The zip is expected in the temp file's directory.
                                            var directory = Path.GetDirectoryName(file);
                                            File.WriteAllText(file, dbSourceSyncLog.GetAll());
                                            // The zip is written to the temp directory under the
                                            // temp file's base name.
                                            ZipHelper.ZipFile(directory, file, true);

                                            // For a temp file tmp1A2B.tmp the expected archive is
                                            // tmp1A2B.zip in the same folder.
                                            file = Path.Combine(directory, Path.GetFileNameWithoutExtension(file) + ".zip");

                                            // If no archive appears, the handle is Set and the
                                            // upload is skipped.
                                            if (File.Exists(file))
                                            {
                                                // The log entity carries the zipped bytes, the
                                                // activation and online ids, the local database name
                                                // and whether anything was logged as an error.
                                                logEntity = new OnlineSyncLogEntity()
                                                {
                                                    LogBytes = File.ReadAllBytes(file),
                                                    IDAttivazione = entry.IdAttivazione,
                                                    IDOnline = idOnline,
                                                    LocalDBSource = onlineDbSource.LocalDBSource,
                                                    HasError = dbSourceSyncLog.HasError,
                                                    State = EntityState.Added
                                                };
                                                // The archive is deleted right after its bytes are
                                                // read, before the upload.
                                                File.Delete(file);

                                                // Both callbacks Set, so a failed upload is only
                                                // reported.
                                                OnlineConfig.SaveLog(logEntity, () =>
                                                {
                                                    ewhSyncData.Set();
                                                }, (ex) =>
                                                {
                                                    // Reports the local log file when the upload fails.
                                                    SaveLogFileNameInErrorMessage(messages, dbSourceSyncLog);
                                                    // Adds the upload error to the caller's messages.
                                                    messages.Add(new MessageItem("Servizi Online: non è stato possibile salvare il log della sincronizzazione: {0}", -1, MessageType.Error, ExceptionHelper.ToString(ex)));
                                                    ewhSyncData.Set();
                                                });
                                            }
                                            else
                                            {
                                                // Releases the wait when there is nothing to upload.
                                                ewhSyncData.Set();
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            // Non ho intenzione di sollevare eccezioni per il fallimento del salvataggio su archivio locale azure del log della sincronizzazione e disabilitare il salvataggio online.
                                            // La disabilitazione potrebbe determinare una mancanza di informazioni in caso di sincronizzazioni future, è preferibile riprovare tra x minuti e annotarsi eventuali problemi a leggere o scrivere nella cartella locale degli archivi documentali
                                            ewhSyncData.Set();
                                        }

                                        // Every branch above Sets the handle once, so this wait
                                        // cannot block after an exception.
                                        ewhSyncData.WaitOne();
                                        // Leaves the handle unsignaled for the next database in
                                        // the loop.
                                        ewhSyncData.Reset();
                                        #endregion

                                        //Cancellazione file di log locale di sincronizzazione
                                        // se non ci sono stati errori cancellare il file di log locale
                                        if (!dbSourceSyncLog.HasError)
                                            dbSourceSyncLog.Delete();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Catches failures outside the callbacks, such as the
                                    // structure update or the rebuild, and moves on to the next
                                    // database.
                                    messages.Add(new MessageItem("Servizi Online: sincronizzazione fallita, consultare il log della sincronizzazione: \n{0}", -1, MessageType.Error, ExceptionHelper.ToString(ex)));
                                }
                            }
                        #endregion

                            //processo di sincronizzazione concluso - wait release
                            ewh.Set();
                            // Ends the run after all databases; when the license type is "LAS" the
                            // loop is skipped and only the Set below runs.
                            return;
                        }
                        

                        //processo di sincronizzazione concluso - wait release
                        ewh.Set();

                    }, (ex) =>
                    {
                        // Failure to read the database list ends the run.
                        messages.Add(new MessageItem("Lettura aziende da sincronizzare fallita:\n{0}", -1, MessageType.Error, ExceptionHelper.ToString(ex)));
                        // Releases the outer wait, as on every other terminal path.
                        ewh.Set();
                    });
                }, (serviceEx) =>
                {
                    // Reached when the echo call fails.
                    messages.Add(new MessageItem("ATTENZIONE: IL SERVIZIO Onda iQ Vision Online Service NON E' RAGGIUNGIBILE:\n{0}", -1, MessageType.Error, ExceptionHelper.ToString(serviceEx)));

                    // A fallback record is stored in the AppConfig database, keyed by the
                    // activation id.
                    var connString = ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString;
                    var dbCfg = DataDBFactory.DBCreate(connString);
                    var par1 = new DataParameter("IDAttivazione", DataType.Int, entry.IdAttivazione);
                    // Takes the most recent failure record for the activation; a null FailureDate
                    // sorts as 1900, so dated rows come first.
                    var fallbackEntity = dbCfg.ExecuteRead<OnlineServiceFallbackEntity>(@"SELECT Top 1 * 
                                FROM [OnlineServiceFallback] 
                                WHERE [IDAttivazione] = @IDAttivazione ORDER BY isnull([FailureDate], convert(datetime, '1900.01.01', 102)) DESC ", par1);

                    // A new record is written only when none exists or the last failure is over
                    // two hours old; with a failure at 10:00, a check at 11:30 writes nothing and
                    // one at 12:30 writes a record.
                    if (fallbackEntity == null || fallbackEntity.FailureDate.AddHours(2).ToUniversalTime() < DateTime.UtcNow)
                    {
                        // This message is added only when a new fallback record is about to be
                        // written.
                        messages.Add(new MessageItem("Il servizio Onda iQ Vision Online Service non è raggiungibile", -1, MessageType.Error));

                        // Collects the message text to store with the record.
                        StringBuilder errorMessageBuilder = new StringBuilder();

                        // The delete, the id read and the insert run in one transaction; any
                        // failure rolls back and is swallowed.
                        try
                        {
                            // All message texts are joined without a separator.
                            foreach (var message in messages)
                                errorMessageBuilder.Append(message.Text);

                            // The connection is opened explicitly so the three statements share
                            // one transaction.
                            dbCfg.Open();
                            // The transaction covers the delete and the insert below.
                            dbCfg.BeginTransaction();

                            // svuoto lo storico dei fallimenti del servizio cos
                            dbCfg.ExecuteCommand("DELETE FROM [OnlineServiceFallback] WHERE [IDAttivazione] = @IDAttivazione", par1);

                            // inserisco un nuovo record
                            fallbackEntity = new OnlineServiceFallbackEntity()
                            {
                                ID = dbCfg.ExecuteScalar<int>("SELECT ISNULL(MAX(ID), 0) + 1 FROM [OnlineServiceFallback]"),
                                IDAttivazione = entry.IdAttivazione,
                                IDOnline = idOnline,
                                FailureDate = DateTime.Now,
                                LogContent = errorMessageBuilder.ToString(),
                                State = EntityState.Added
                            };

                            // Inserts the new record; its ID is MAX(ID)+1 over the whole table,
                            // read inside the same transaction, or 1 when the table is empty.
                            dbCfg.ExecuteUpdate(fallbackEntity, "SELECT * FROM [OnlineServiceFallback]");
                            // Commits the replacement of the activation's fallback record.
                            dbCfg.CommitTransaction();
                        }
                        catch (Exception)
                        {
                            // Rolls back only when a transaction is still open.
                            if (dbCfg.IsTranctionActive)
                                dbCfg.RollbackTransaction();
                        }
                        finally
                        {
                            // The connection is closed whether the write succeeded or not.
                            if (dbCfg.IsConnectionOpened)
                                dbCfg.Close();
                        }
                    }

                    // Releases the outer wait whether or not a record was written.
                    ewh.Set();
                });

                // aspetto che il processo di sincronizzazione sia concluso
                ewh.WaitOne();


            }
        }

        /// <summary>
        /// Record all error related to the Log File in order to identify globally the error sync but for lelated to different databases
        /// </summary>
        /// <param name="messages"></param>
        /// <param name="dbSourceSyncLog"></param>
        private static void SaveLogFileNameInErrorMessage(MessageList messages, SyncLog dbSourceSyncLog)
        {
            // Adds the log file reference as a separate error message, so one failure can appear
            // as two entries in the list.
            messages.Add(new MessageItem("Log file: {0}", -1, MessageType.Error, dbSourceSyncLog.GetLogFileInfo()));
        }

        /// <summary>
        /// Elimina i file più vecchi di 3 scartando i più recenti di 3 giorni dalla data corrente o dalla data fornita 
        /// </summary>
        /// <param name="rootFolder"> Percorso dei file</param>
        /// <param name="startDate">Data di partenza</param>
        private static void CleanLogFile(string rootFolder, DateTime? startDate = null)
        {
            // The same reference date is passed down the recursion, so every folder uses one
            // cutoff.
            var analyseDate = startDate.HasValue ? startDate.GetValueOrDefault() : DateTime.Now;
            // Both lists are read before recursing, so files are judged by their state at entry.
            var files = Directory.GetFiles(rootFolder);
            var subFolders = Directory.GetDirectories(rootFolder);

            // Subfolders are cleaned first, then deleted if they have no files left;
            // Directory.Delete without recursion fails on a folder that still holds subfolders,
            // and that error is ignored.
            foreach (var subFolder in subFolders)
            {
                CleanLogFile(subFolder, analyseDate);
                try
                {
                    // Only direct files are counted here.
                    if (Directory.GetFiles(subFolder).Length == 0)
                        Directory.Delete(subFolder);
                }
                catch (Exception)
                {
                }
            }

            // Old files in this folder are deleted after the subfolders have been handled.
            foreach (var file in files)
            {
                // rimuovo tutti i log precedenti i 3 giorni
                var lastWriteTime = File.GetLastWriteTime(file);
                // Files more than three days older than the reference are deleted: at 12:00 a file
                // written four days earlier at 11:00 is 4.04 days old and goes, while one from
                // 2.96 days earlier stays.
                if ((analyseDate - lastWriteTime).TotalDays > 3)
                {
                    // A file that cannot be deleted, for example one still open, is left for the
                    // next run.
                    try
                    {
                        // Each file is deleted on its own, so one failure does not stop the rest.
                        File.Delete(file);
                    }
                    catch (Exception)
                    {
                    }
                }
            }


        }
        /// <summary>
        /// Replays deletions recorded in the local AZRDeletedRows onto the cloud database, table by
        /// table, for rows recorded before startDate, then removes those records locally.
        /// </summary>
        private static void RemovedDeleteRows(DataDB dbLocal, DataDB dbOnline, List<string> orderedTableList, DateTime startDate, IDatabaseUpdaterLog log)
        {
            // A copy, so reversing it does not change the list SyncData passed to the pre-sync
            // hook.
            List<string> orderedTableListCopy = orderedTableList.ToList();
            // Tables are processed in the reverse of the order SyncData supplies.
            orderedTableListCopy.Reverse();

            // One parameter is reused for the stored procedure, the table query and the per-table
            // statements.
            DataParameter par = new DataParameter("startDate", DataType.Date, startDate);
            // Runs the local cleanup procedure with the same startDate before the records are
            // read.
            dbLocal.ExecuteStoredProc("CleanAzrDeletedRows", par);
            DataTable dtTablesWithdelete = new DataTable();
            // Finds which tables have deletion records up to startDate.
            dbLocal.ExecuteRead(dtTablesWithdelete, "SELECT lower([TableName]) as [TableName] FROM [AZRDeletedRows] WHERE [execution] <= @startDate", par);
            // Names are lowercased in SQL so the Contains check below does not depend on case.
            var tablesWithdelete = dtTablesWithdelete.Rows.Cast<DataRow>().Select(a => a.GetField<string>("TableName")).ToList();
            // A single collection whose Table value is overwritten for each table.
            DataParameters parameters = new DataParameters();
            parameters.Add(par);
            // Starts empty and receives each table name in the loop.
            parameters.Add(new DataParameter("Table", DataType.String, ""));

            foreach (var table in orderedTableListCopy)
            {

                // Tables with no recorded deletions are skipped without a query.
                if (tablesWithdelete.Contains(table.ToLower()))
                {
                    // Logs each table whose recorded deletions are replayed.
                    log.Info("Rimozione dati dalla tabella {0}", table);

                    // leggo le righe da cancellare
                    parameters["Table"].Value = table;
                    // Reads the full records, key names, types and values, for this table.
                    var deletedRows = dbLocal.ExecuteRead<List<DeletedRow>>("SELECT * FROM [AZRDeletedRows] where [tableName] = @Table and [execution] < @startDate", parameters);

                    // le divido a gruppi di massimo 100
                    int remainingRows = deletedRows.Count;
                    // Offset of the next batch within deletedRows.
                    var loop = 0;
                    // Deletes in batches of at most 100: 250 records give three DELETE statements
                    // of 100, 100 and 50 rows.
                    while (remainingRows > 0)
                    {
                        // Takes the next batch starting at the current offset.
                        var rows = deletedRows.Skip(loop).Take(100).ToList();
                        // Guards against an empty batch so the loop cannot spin.
                        if (rows.Count == 0)
                            break;

                        // The table name is bracketed, and the WHERE clause comes from the batch's
                        // key values.
                        dbOnline.ExecuteCommand(string.Format("DELETE FROM [{0}] WHERE {1}", table, GetDeleteWhereCondition(rows)));
                        // Moves the offset past the rows just deleted.
                        loop += rows.Count;
                        // The loop ends when every read record has been sent.
                        remainingRows -= rows.Count;
                    }

                    // elimino le righe da locale
                    dbLocal.ExecuteCommand($"DELETE FROM [AZRDeletedRows] WHERE [tableName] = @Table and [execution] < @startDate", parameters);
                }
            }

        }

        /// <summary>
        /// Used on the fresh-cloud path: every recorded deletion is dropped because the cloud copy
        /// is being filled from scratch.
        /// </summary>
        private static void ClearDeletedRows(string dbConnectionString, IDatabaseUpdaterLog log)
        {
            log.Info("Pulizia tabella AZRDeletedRows");
            // Opens a separate connection with a one-hour command timeout, so the truncate is not
            // bound by the sync timeout.
            DataDB dbLocal = DataDBFactory.DBCreate(dbConnectionString + ";commandtimeout=3600");
            // Empties the table in one statement.
            dbLocal.ExecuteCommand("TRUNCATE TABLE [AZRDeletedRows]");
        }

        /// <summary>
        /// Looks up the non-public GetDbParameter method on the runtime type of db and calls it
        /// once per parameter; if no such method exists, GetMethod returns null and the Invoke call
        /// throws.
        /// </summary>
        private static void AddDataParameters(DataDB db, DbCommand sqlCommnd, DataParameters parameters)
        {
            // Searches instance methods that are not public.
            var addParameterMethodInfo = db.GetType().GetMethod("GetDbParameter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            foreach (DataParameter item in parameters)
            {
                // Each DataParameter becomes a provider parameter created by db and is added to
                // the command.
                sqlCommnd.Parameters.Add(addParameterMethodInfo.Invoke(db, new object[] { sqlCommnd, item }));
            }
        }

        /// <summary>
        /// Builds the WHERE clause for one batch from the key layout of its first row: one key
        /// gives "[Id] IN (1, 2)", two or three give "([A] = 'x' AND [B] = 2) OR (...)". An empty
        /// batch makes First() throw.
        /// </summary>
        private static string GetDeleteWhereCondition(List<DeletedRow> deletedStep)
        {
            // The text grows as each row adds its conditions.
            string where = String.Empty;
            // The first row decides how many key columns are used, and its key types decide
            // quoting for every row.
            var deletedRow1 = deletedStep.First();
            // A batch whose first row has no Pk1 falls through to the exception at the end.
            if (deletedRow1.Pk1 != null)
            {
                // With no second key, the single-column IN form is used.
                if (deletedRow1.Pk2 == null)
                {
                    // Type names are resolved with Type.GetType. Only values whose type resolves
                    // to a numeric type are written as their text. Any other value is quoted, with
                    // single quotes doubled, so O'Neil becomes 'O''Neil'.
                    if (!IsNumericType(deletedRow1.Pk1Type))
                        where = string.Join(", ", deletedStep.Select(a => string.Format("'{0}'", a.Pk1Value.Replace("'", "''"))).ToArray());
                    else
                        where = string.Join(", ", deletedStep.Select(a => string.Format("{0}", a.Pk1Value)).ToArray());

                    // WHERE caso pk:id IN('JZJ18254', 'JZJ18255')
                    return $"[{deletedRow1.Pk1}]" + " IN (" + where + ")";
                }
                else if (deletedRow1.Pk3 == null)
                {
                    // Counter used to put OR between conditions but not after the last one.
                    int i = 1;
                    // Each row adds one parenthesized condition group.
                    foreach (var deletedRow in deletedStep)
                    {
                        // The type of Pk1 in the first row decides quoting for every row.
                        if (!IsNumericType(deletedRow1.Pk1Type))
                            where += string.Format("([{0}] = '{1}' ", deletedRow.Pk1, deletedRow.Pk1Value?.Replace("'", "''"));
                        else
                            where += string.Format("([{0}] = {1} ", deletedRow.Pk1, deletedRow.Pk1Value);

                        // The type of Pk2 in the first row decides quoting for every row.
                        if (!IsNumericType(deletedRow1.Pk2Type))
                            where += string.Format("AND [{0}] = '{1}')", deletedRow.Pk2, deletedRow.Pk2Value?.Replace("'", "''"));
                        else
                            where += string.Format("AND [{0}] = {1})", deletedRow.Pk2, deletedRow.Pk2Value);

                        // For two rows this gives "(...) OR (...)".
                        if (i < deletedStep.Count)
                            where += " OR ";
                        // Counts rows so the OR is not added after the last one.
                        i++;
                    }
                    // The conditions are returned without a leading WHERE, which the caller adds.
                    return where;
                }
                else
                {
                    // Same layout as the two-key case, with a third equality in each group.
                    int i = 1;
                    // Each row adds one three-key group.
                    foreach (var deletedRow in deletedStep)
                    {
                        // Quoted unless the first row's Pk1 type is numeric.
                        if (!IsNumericType(deletedRow1.Pk1Type))
                            where += string.Format("([{0}] = '{1}'", deletedRow.Pk1, deletedRow.Pk1Value?.Replace("'", "''"));
                        else
                            where += string.Format("([{0}] = {1}", deletedRow.Pk1, deletedRow.Pk1Value);

                        // Quoted unless the first row's Pk2 type is numeric.
                        if (!IsNumericType(deletedRow1.Pk2Type))
                            where += string.Format(" AND [{0}] = '{1}'", deletedRow.Pk2, deletedRow.Pk2Value?.Replace("'", "''"));
                        else
                            where += string.Format(" AND [{0}] = {1}", deletedRow.Pk2, deletedRow.Pk2Value);

                        // Quoted unless the first row's Pk3 type is numeric.
                        if (!IsNumericType(deletedRow1.Pk3Type))
                            where += string.Format(" AND [{0}] = '{1}')", deletedRow.Pk3, deletedRow.Pk3Value?.Replace("'", "''"));
                        else
                            where += string.Format(" AND [{0}] = {1})", deletedRow.Pk3, deletedRow.Pk3Value);

                        // Separates groups with OR.
                        if (i < deletedStep.Count)
                            where += " OR ";
                        // Counts rows so the OR is not added after the last one.
                        i++;
                    }
                    // A row with three or more filled keys uses only Pk1 to Pk3.
                    return where;
                }
            }

            // Reached only when the first row has no Pk1.
            throw new Exception("DeletedRow non valido");
        }

        /// <summary>
        /// True when the type name resolves to a numeric type, whose values go into SQL unquoted.
        /// </summary>
        private static bool IsNumericType(string typeName)
        {
            // The type name goes through DBHelper.GetDbColumnType; only Int, Double and Decimal
            // count as numeric, so dates and every other type are quoted.
            DataType dataType = DBHelper.GetDbColumnType(typeName);
            return dataType == DataType.Int || dataType == DataType.Double || dataType == DataType.Decimal;
        }

        /// <summary>
        /// Filtro i dati in base alle condizioni fornite pèer l'analisi locale
        /// </summary>
        /// <param name="syncTable">FilterColumn indica la colonna su cui filtrare i dati, SyncYears indichi di quanti anni indietro devono essere analizzati i dati</param>
        /// <param name="dbsource">Connessione ad azure</param>
        /// <returns> I dati da elaborare</returns>
        private static DataParameters FilterDataCallback(SyncTableEntity syncTable, OnlineDBSourceEntity dbsource)
        {
            // With no FilterColumn the empty collection is returned and the table is not filtered
            // by date.
            DataParameters par = new DataParameters();
            if (!string.IsNullOrEmpty(syncTable.FilterColumn))
            {
                // One "now" is used for both bounds so they are consistent.
                DateTime now = DateTime.Now;
                // With SyncYears = 2 the window covers the last two years up to now; with 0 both
                // bounds equal now.
                DateTime retrocessDate = now.AddYears(-1 * dbsource.SyncYears);
                // f2 keeps rows whose filter column is on or before now.
                par.Add(new DataParameter("f2", syncTable.FilterColumn, syncTable.Name, DataType.Date, Operator.LessEqual, now));
                // f1 keeps rows on or after the start of the window.
                par.Add(new DataParameter("f1", syncTable.FilterColumn, syncTable.Name, DataType.Date, Operator.GreatEqual, retrocessDate));
            }

            return par;
        }

        /// <summary>
        /// Verifica che le versioni delle release siano identiche
        /// </summary>
        /// <param name="dbOnline">Connessione ad azure</param>
        /// <param name="dbLocal">Connessione locale</param>
        /// <param name="emptyOnlineSysRelease">Parametro di uscita sysRelease vuoto</param>
        /// <returns>Ritorna true se uguali</returns>
        private static bool CheckSysRelease(DataDB dbOnline, DataDB dbLocal, out bool emptyOnlineSysRelease)
        {
            // Set to false first because it is an out parameter.
            emptyOnlineSysRelease = false;
            // Sentinel used when the cloud database has no sysrelease table.
            var onlineReleaseDataBase = "0.0.000";
            // Reads the local release string.
            var localReleaseDataBase = dbLocal.ExecuteScalar<string>("SELECT TOP 1 ReleaseDataBase FROM SysRelease");
            // The cloud release is read only when the table exists.
            if (dbOnline.ExecuteScalar<bool>("if exists(select 1 from sys.tables where name = 'sysrelease') select cast(1 as bit) else select cast(0 as bit)"))
            {
                // The value read replaces the sentinel.
                onlineReleaseDataBase = dbOnline.ExecuteScalar<string>("SELECT TOP 1 ReleaseDataBase FROM SysRelease");
            }

            // True when the table is missing or holds the sentinel itself; a null release read
            // from the cloud does not count as empty.
            emptyOnlineSysRelease = (onlineReleaseDataBase == "0.0.000");

            // Plain string equality, so "1.2.3" and "1.2.003" are different releases.
            return (localReleaseDataBase == onlineReleaseDataBase);
        }

        /// <summary>
        /// Calcola l'offset tra online e locale e lo salva nei parametri locali
        /// <param name="dbLocal">Connessione locale</param>
        /// <param name="dbOnline">Connessione azure</param>
        /// <param name="log">Log di sincronizzazione</param>   
        /// </summary>
        private static void CalculateAndUpdateTimeOffset(DataDB dbLocal, DataDB dbOnline, IDatabaseUpdaterLog log)
        {
            // The transaction and the connections are managed here, and the finally block closes
            // both connections on every path.
            try
            {
                // The local connection is opened and a transaction started before the cloud query.
                dbLocal.Open();
                dbLocal.BeginTransaction();
                // Opened explicitly and closed in the finally block below.
                dbOnline.Open();
                // Both clocks are read with getdate(), one right after the other.
                var localTime = dbLocal.ExecuteScalar<DateTime>("select getdate()");
                var onlineTime = dbOnline.ExecuteScalar<DateTime>("select getdate()");
                // Positive when the local server's clock is ahead.
                var timeOffset = localTime - onlineTime;

                // Writes the offset in whole hours to every row of AzrParametri; Convert.ToInt32
                // rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
                dbLocal.ExecuteCommand("UPDATE AzrParametri SET UtcOffset = @UtcOffset", new DataParameter("UtcOffset", DataType.Int, Convert.ToInt32(timeOffset.TotalHours)));
                // Logs the unrounded offset.
                log.Info("UtcOffset aggiornato a " + timeOffset.TotalHours);
                // Commits the local update.
                dbLocal.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rolls back only when the local transaction is still open.
                if (dbLocal.IsTranctionActive)
                    dbLocal.RollbackTransaction();
                // Logged before rethrowing.
                log.Error("Aggiornamento UtcOffset fallito " + ExceptionHelper.ToString(ex));
                // Rethrown so the caller skips the data sync for this database.
                throw;
            }
            finally
            {
                // Closes each connection only if it was opened.
                if (dbLocal.IsConnectionOpened)
                    dbLocal.Close();
                // The cloud connection is closed as well.
                if (dbOnline.IsConnectionOpened)
                    dbOnline.Close();
            }
        }

        /// <summary>
        /// Controllo del log
        /// </summary>
        /// <param name="dbOnline">Connessione azure</param>
        /// <param name="dbLocal">Connessione locale</param>
        /// <returns>Esito del confronto tra la versione locale e la versione web</returns>
        private static VersionEnum CheckChangeRelease(DataDB dbOnline, DataDB dbLocal)
        {
            // Sentinel used when the cloud release is missing or empty.
            var cloudReleaseDataBase = "0.0.000";
            // Reads the local release string.
            var localReleaseDataBase = dbLocal.ExecuteScalar<string>("SELECT TOP 1 ReleaseDataBase FROM SysRelease");
            // The cloud value is read only when its sysrelease table exists.
            if (dbOnline.ExecuteScalar<bool>("if exists(select 1 from sys.tables where name = 'sysrelease') select cast(1 as bit) else select cast(0 as bit)"))
            {
                // Reads the cloud release string.
                var tmpSysRelease = dbOnline.ExecuteScalar<string>("SELECT TOP 1 ReleaseDataBase FROM SysRelease");
                // A null or empty cloud release is treated like the sentinel.
                cloudReleaseDataBase = string.IsNullOrEmpty(tmpSysRelease) ? "0.0.000" : tmpSysRelease;
            }

            // The comparison and the VersionEnum result come from VersionHelper.CheckVersions.
            return VersionHelper.CheckVersions(localReleaseDataBase, cloudReleaseDataBase, false);

        }

        /// <summary>
        /// Ricreazione del database azure
        /// </summary>
        /// <param name="dbLocal">Database locale</param>
        /// <param name="dbOnline">Database azure</param>
        /// <param name="dbSourceSyncLog">Log database</param>
        /// <param name="startSync">data di sincronizzazione</param>
        /// <param name="onlineDbSource">database web</param>
        /// <param name="ewhSyncData">flag di sincronizzazione della base dati</param>
        private static void DropRiCreateAzureDatabase(DataDB dbLocal, DataDB dbOnline, SyncLog dbSourceSyncLog, DateTime startSync, OnlineDBSourceEntity onlineDbSource, EventWaitHandle ewhSyncData)
        {
            // Only AzrSavedForLater is copied.
            List<string> orderedTableList = new List<string>();
            // The single-table list limits the copy below.
            orderedTableList.Add(tableNameAzureSaveForLater);//tabella di parametrizzazione per forzare il merge all'ultimo

            //Salva la tabella AzrSavedForLater prima di ricreare il database Azure (il salvataggio è fatto a sola copia dei dati poi ricreo
            if (dbOnline.ExecuteScalar<bool>("if exists(select 1 from sys.tables where name = 'AzrSavedForLater') select cast(1 as bit) else select cast(0 as bit)"))
            {
                // Declared before it is assigned.
                SyncDataOptions options = null;
                // Copies from the cloud to local (the reverse of the main sync direction), writes
                // directly to tables, uses no filter or pre-sync hook, and covers everything from
                // 1900 up to startSync.
                options = new SyncDataOptions
                {
                    Log = dbSourceSyncLog,
                    OverrideTables = orderedTableList,
                    FilterDataCallback = null,
                    CommandTimeout = dbOnline.CommandTimeout,
                    ConnectionTimeout = dbOnline.CommandTimeout,
                    StartDate = new DateTime(1900, 1, 1),
                    StopDate = startSync,
                    DirectToTable = true,
                    PreSyncOperation = null,
                    PostSyncOperation = (list) =>
                    {
                        //Aggiorna i contatori SySCounters per la tabella AzrSavedForLater
                        if (dbOnline.ExecuteScalar<bool>("if exists(select 1 from sys.tables where name = 'sysrelease') select cast(1 as bit) else select cast(0 as bit)"))
                        {
                            // Reads the cloud counter for AzrSavedForLater; LIKE with no wildcards
                            // matches the exact name.
                            var azrSavedForLaterMaxCounter = dbOnline.ExecuteScalar<int?>($"SELECT TOP 1 IDCounter FROM SysCounters WHERE TableName LIKE '{tableNameAzureSaveForLater}'");
                            // When the cloud has no counter, the local counter is left as it is.
                            if (azrSavedForLaterMaxCounter != null)
                            {
                                // Replaces the local counter row with the cloud value, so the
                                // local counter matches the copied rows.
                                dbLocal.ExecuteCommand("DELETE FROM SysCounters WHERE TableName LIKE 'AzrSavedForLater'");
                                // The counter value is written into the SQL as text.
                                dbLocal.ExecuteCommand($"INSERT INTO SysCounters (TableName,IDCounter) VALUES ('{tableNameAzureSaveForLater}', {azrSavedForLaterMaxCounter})");
                            }
                        }
                    }
                };
                //Sincronizzazione effettiva dei dati
                DatabaseUpdaterFacade.SyncData(dbOnline, dbLocal, options);
            }

            // Re-arms the handle before the first async call of the rebuild.
            ewhSyncData.Reset();

            //elimino la configurazione del database web
            OnlineConfig.DeleteDBSourceAsync(onlineDbSource, () =>
            {
                // Set when the delete succeeds.
                ewhSyncData.Set();
            }, (ex) =>
            {
                // Set when the delete fails as well.
                ewhSyncData.Set();
            });
            // Waits for the delete callback.
            ewhSyncData.WaitOne();

            // Re-armed before the post.
            ewhSyncData.Reset();

            // Posts the source definition again after the delete, and waits for either outcome.
            OnlineConfig.PostDBSourceAsync(onlineDbSource, () =>
            {
                // Set when the post succeeds.
                ewhSyncData.Set();
            }, (ex) =>
            {
                // Set when the post fails as well.
                ewhSyncData.Set();
            });
            // Waits for the post callback.
            ewhSyncData.WaitOne();

            // Leaves the handle unsignaled for the caller's next step.
            ewhSyncData.Reset();
        }

        /// <summary>
        /// Empties the local AzrSavedForLater table and its counter row; called after the DMS sync
        /// succeeds.
        /// </summary>
        private static void CleanTableSaveForLater(DataDB dbLocal)
        {
            // The table-existence query returns null when the table does not exist, so nothing is
            // deleted.
            if (dbLocal.ExecuteScalar<int?>("SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'AzrSavedForLater'") != null)
            {
                // The counter row goes first, then the table's data.
                dbLocal.ExecuteCommand("DELETE FROM SysCounters WHERE TableName LIKE 'AzrSavedForLater'");
                // Removes every row of the table.
                dbLocal.ExecuteCommand("DELETE FROM AzrSavedForLater");
            }
        }

        #endregion

    }
}
