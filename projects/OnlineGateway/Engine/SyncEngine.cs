/*
 * Copies an on-premises database into a cloud copy. Synchronize first tests both connections. It
 * then uses SyncIds, the age of the last sync, a version comparison and flags to decide whether
 * the cloud structure needs an update or the whole cloud database must be regenerated. Next it
 * passes the import table list to DatabaseUpdaterFacade.SyncData, with callbacks built in
 * CreateSyncDataOptions. These callbacks replay deletions logged in SOLDeletedRows, prune the
 * table list, filter rows by fiscal-year date ranges and sync DMS content. The shared mParams
 * holds the sync records of both sides, which Synchronize changes and saves once the data has been
 * copied.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace OnlineGateway.Engine
{
    /// <summary>
    /// Classe che implementa le regole di sincronizzazione dei database
    /// </summary>
    public class SyncEngine
    {
        /// <summary>
        /// Classe di appoggio per tabella temporanea getRowsToRemove
        /// </summary>
        public class TmpDelRows
        {
            /// <summary>
            /// Row of the cascade foreign-key query in CleanSOLDeleteRows: the child table, its
            /// foreign-key constraint, the parent table and the parent key constraint it points to.
            /// </summary>
            [Column("table_name")]
            public string TableName { get; set; }
            [Column("table_constraint")]
            public string TableConstraint { get; set; }
            [Column("referenced_table")]
            public string ReferencedTable { get; set; }
            [Column("referenced_constraint")]
            public string ReferencedConstraint { get; set; }
            /// <summary>
            /// Has no Column attribute, so the query never fills it; CleanSOLDeleteRows copies it
            /// from TmpPkCount and leaves it at 0 when no count matches.
            /// </summary>
            public int ColNumber { get; set; }
        }

        /// <summary>
        /// Classe appoggio per tabella temporanea getRowsToRemove
        /// </summary>
        public class TmpPkCount
        {
            [Column("table_constraint")]
            public string TableConstraint { get; set; }
            /// <summary>
            /// Number of columns in the constraint, taken from COUNT(*) over
            /// INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE.
            /// </summary>
            [Column("colnumber")]
            public int ColNumber { get; set; }
        }

        /// <summary>
        /// Informazioni di cancellazione prelevati da [SOLDeletedRows]
        /// </summary>
        public class SOLDeleteRows
        {
            /// <summary>
            /// One logged deletion holds up to three key columns, each with its name, value as text
            /// and type name. The Pk2 and Pk3 fields are compared as part of the join keys in
            /// CleanSOLDeleteRows.
            /// </summary>
            [Column("id")]
            public long Id { get; set; }
            [Column("tablename")]
            public string TableName { get; set; }
            [Column("pk1")]
            public string Pk1 { get; set; }
            [Column("pk1value")]
            public string Pk1Value { get; set; }
            [Column("pk1type")]
            public string Pk1Type { get; set; }
            [Column("pk2")]
            public string Pk2 { get; set; }
            [Column("pk2value")]
            public string Pk2Value { get; set; }
            [Column("pk2type")]
            public string Pk2Type { get; set; }
            [Column("pk3")]
            public string Pk3 { get; set; }
            [Column("pk3value")]
            public string Pk3Value { get; set; }
            [Column("pk3type")]
            public string Pk3Type { get; set; }
            /// <summary>
            /// Time the deletion was logged. It is compared with the sync start and, between parent
            /// and child entries, with a two-second tolerance.
            /// </summary>
            [Column("execution")]
            public DateTime execution { get; set; }
        }

        /// <summary>
        /// Shared by every method here. Synchronize and RegenerateCloudDB change fields of
        /// CloudSyncInfo and PremiseSyncInfo in place, and those changed values are what get
        /// persisted.
        /// </summary>
        private SyncEngineParameters mParams;

        /// <summary>
        /// Stores the parameters only; nothing is read or checked until Synchronize runs.
        /// </summary>
        public SyncEngine(SyncEngineParameters syncEngineParametes)
        {
            mParams = syncEngineParametes;
        }

        /// <summary>
        /// Steps run in a fixed order: connection checks, deciding and applying any structure
        /// change, data sync, persisting both sync records, then the BI update. Regeneration must
        /// come before CreateSyncDataOptions, because it resets CloudSyncInfo.LastSync, which
        /// becomes the sync StartDate.
        /// </summary>
        public async Task Synchronize(DateTime syncStart)
        {
            //Verifica del database on-premise
            if (!mParams.PremiseSyncEngine.TestConnection())
                throw new System.Net.Http.HttpRequestException($"Il DBSource onpremise {mParams.PremiseSyncInfo.DBSource} è associato ad un database non raggiungibile", new System.Net.WebException("", System.Net.WebExceptionStatus.ConnectFailure));
            //Verifica del database cloud
            if (!mParams.CloudSyncEngine.TestConnection())
                throw new System.Net.Http.HttpRequestException($"Il DBSource cloud {mParams.CloudSyncInfo.DBSource} è associato ad un database non raggiungibile", new System.Net.WebException("", System.Net.WebExceptionStatus.ConnectFailure));

            //Flag booleano che indica se il cloud database deve essere ricreato
            bool cloudDbIsEmpty = false;

            // A missing or mismatched SyncId means the two databases were not paired by a previous
            // run, so the structure is updated.
            bool doSync = HasDifferentSyncId();

            // When the SyncIds match, the structure is still updated if the recorded cloud
            // LastSync is more than two days old.
            if (!doSync)
                //In caso di sincronizzazione di tipo update verifica che non siano trascorsi troppi giorni dalla precedente chiamata
                doSync = IsLastSyncTooOld(2, mParams.CloudSyncInfo.LastSync);

            // This value is written to both sides at the end, so the next run's HasDifferentSyncId
            // sees them as paired.
            string syncId = mParams.PremiseSyncInfo.SyncId;

            // An empty on-premises SyncId is replaced by a fresh GUID here. HasDifferentSyncId has
            // already returned true for this case.
            if (string.IsNullOrEmpty(syncId))
            {
                Log("Il database onpremise è privo di SyncId", true);
                syncId = Guid.NewGuid().ToString();
                Log("Nuovo SyncId " + syncId, true);
            }

            //Verifica la versione dei database on-premise e cloud
            VersionEnum compareResult = this.CompareVersion();

            //Si determina se il cloud database debba essere ricreato dall'inizio
            if (compareResult == Pellarex.EstroAF.VersionEnum.Release || mParams.CloudSyncInfo.Regenerate)
            {
                // Reached when the on-premises and cloud releases differ or Regenerate is
                // set. The cloud database is rebuilt and loaded as empty, directly into its
                // tables.
                Log("I database sono in release differenti! Si esegue un aggiornamento di struttura", false);
                // Sets CloudSyncInfo.LastSync to DBHelper.NullDateValue. CreateSyncDataOptions
                // later reads that value as StartDate, so the whole dataset is copied.
                this.RegenerateCloudDB();
                // Becomes DirectToTable in the sync options. It also swaps deletion replay for
                // truncating SOLDeletedRows, and multiplies the command timeout by 60.
                cloudDbIsEmpty = true;
                doSync = true;
            }
            else
            {
                //Si verifica se il processo di sincronizzazione corrente contenga la sincronizzazione di struttura
                //In caso affermativo questa informazione la si eredita localmente
                if (compareResult != VersionEnum.Nothing)
                    doSync = true;
            }

            //Forza l'aggiornamento di struttura
            if (!doSync && mParams.CloudSyncInfo.ForceUpdateStructure)
                doSync = true;

            // A regenerated database still goes through this structure update, because doSync is
            // forced to true in that branch.
            if (doSync)
            {
                Log("E' necessario aggiornare la struttura del database in cloud", false);
                // Runs before the table list is read, so the cloud tables exist when SyncData
                // copies into them.
                this.DoUpdateStructure();
                Log("Aggiornamento di struttura terminato", true);
            }

            Log("Estrazione elenco tabelle da sincronizzare", false);
            // The tables to import come from the cloud configuration for this tenant and DBSource,
            // not from the on-premises database.
            List<ImportTable> tableList = await mParams.CloudConfigDBSyncEngine.GetImportTable(mParams.CloudSyncInfo.IDTenant, mParams.CloudSyncInfo.DBSource);
            // A null or empty list skips the data copy, but the sync records below are still
            // stamped with syncStart.
            if (tableList != null && tableList.Count > 0)
            {
                Log($"{tableList.Count} Tabelle da sincronizzare", true);
                Log("Lettura parametri di collegamento database onpremise", true);
                // These connection details are used later by the DMS callback to locate the
                // external _DMS database.
                var premiseDbInfo = mParams.PremiseConfigSyncEngine.GetDBSourceInfo(mParams.PremiseSyncInfo.IDTenant, mParams.PremiseSyncInfo.DBSource);

                //Ripristiniamo il timeout a default
                premiseDbInfo.CommandTimeOut = mParams.CloudSyncInfo.CommandTimeout;

                Log("Lettura parametri di collegamento database in cloud", true);
                var cloudDbInfo = await mParams.CloudConfigDBSyncEngine.GetDBSourceInfo(mParams.CloudSyncInfo.IDTenant, mParams.CloudSyncInfo.DBSource);

                //Ripristiniamo il timeout a default
                cloudDbInfo.CommandTimeOut = mParams.CloudSyncInfo.CommandTimeout;

                Log("Esecuzione sincronizzazione dati onpremise -> cloud", false);
                // The DataDB objects passed in are captured by the callbacks in the options and
                // used when SyncData invokes them.
                SyncDataOptions options = CreateSyncDataOptions(
                    tableList,
                    premiseDbInfo,
                    mParams.PremiseSyncEngine.GetDataDB(),
                    cloudDbInfo,
                    mParams.CloudSyncEngine.GetDataDB(),
                    mParams.CloudSyncInfo.LastSync,
                    syncStart,
                    mParams.CloudSyncInfo.SyncObjectToExclude,
                    cloudDbIsEmpty);

                // Reports the timeout actually used, which is 60 times larger when the cloud
                // database was just regenerated.
                Log($"Timeout utilizzato in sincronizzazione {options.CommandTimeout}s", true);

                //Esecuzione del syncData

                DatabaseUpdaterFacade.SyncData(mParams.PremiseSyncEngine.GetDataDB(), mParams.CloudSyncEngine.GetDataDB(), options);
                // SyncData has returned by this point, so any pre- and post-sync callbacks it runs
                // have run or thrown.
                Log("Sincronizzazione dati terminata", true);
            }
            else
                Log("Nessuna Tabella da sincronizzare", false, LogLevel.Error);

            Log("Persistenza informazioni di sincronizzazione in cloud", true);
            // Clears the one-shot ForceSync and ForceUpdateStructure flags and sets LastSync to
            // syncStart, so the next run's StartDate begins where this run's StopDate ended.
            mParams.CloudSyncInfo.ForceSync = false;
            mParams.CloudSyncInfo.LastSync = syncStart;
            mParams.CloudSyncInfo.SyncId = syncId;
            mParams.CloudSyncInfo.ForceUpdateStructure = false;
            await mParams.CloudConfigDBSyncEngine.UpdateSyncData(mParams.CloudSyncInfo);

            Log("Persistenza informazioni di sincronizzazione onpremise", true);
            // The same syncId goes on-premises. Both sides now match until one of them is
            // regenerated or cleared.
            mParams.PremiseSyncInfo.SyncId = syncId;
            mParams.PremiseConfigSyncEngine.UpdateSyncInfo(mParams.PremiseSyncInfo);

            Log("Aggiornamento versione script per BI", true);
            // Runs last, after both sync records are saved, so a failure here does not undo them.
            await this.UpdateBIScript();
        }

        /// <summary>
        /// Aggiorna i dati per Power BI
        /// </summary>
        /// <returns></returns>
        private async Task UpdateBIScript()
        {
            // The Power BI engine gets the same parameters, including the sync records just
            // updated.
            SyncPowerBIEngine powerBIengine = new SyncPowerBIEngine(mParams);
            await powerBIengine.Sync();
        }

        /// <summary>
        /// Crea il dizionario di opzioni di sincronizzazione
        /// </summary>
        /// <param name="tableList"></param>
        /// <param name="premiseDbInfo"></param>
        /// <param name="premiseDB"></param>
        /// <param name="cloudDbInfo"></param>
        /// <param name="cloudDB"></param>
        /// <param name="lastSyncDate"></param>
        /// <param name="startSync"></param>
        /// <param name="syncObjectToExclude"></param>
        /// <param name="useDirectToTable"></param>
        /// <returns></returns>
        private SyncDataOptions CreateSyncDataOptions(
            List<ImportTable> tableList,
            DatabaseInfo premiseDbInfo,
            DataDB premiseDB,
            DatabaseInfo cloudDbInfo,
            DataDB cloudDB,
            DateTime lastSyncDate,
            DateTime startSync,
            string syncObjectToExclude,
            bool useDirectToTable)
        {
            // Wraps this class's Log, so the facade and the callbacks write to the same log as
            // Synchronize.
            SyncLog syncLog = new SyncLog(this.Log);
            // Declared before it is assigned so that the callbacks in the initializer can capture
            // the variable; they read the finished object when SyncData invokes them.
            SyncDataOptions options = null;
            options = new SyncDataOptions()
            {
                Log = syncLog,
                OverrideTables = tableList.Select(a => a.TableName).ToList(),
                FilterDataCallback = (string table) => { return FilterDataCallback(tableList.FirstOrDefault(a => a.TableName.ToLower() == table.ToLower()), mParams.CloudSyncInfo.SyncYears, premiseDB); },
                CommandTimeout = useDirectToTable ? cloudDB.CommandTimeout * 60 : cloudDB.CommandTimeout,
                ConnectionTimeout = cloudDB.CommandTimeout,
                StartDate = lastSyncDate,
                StopDate = startSync,
                DirectToTable = useDirectToTable,
                PreSyncOperation = (List<string> list) =>
                {
                    // The list passed in is the facade's own table list, and the RemoveAll calls
                    // below shrink that list in place before data is copied.
                    this.Log("Operazioni di pre-sync in corso", true);

                    // Deletions must be applied to the cloud before rows are copied, so rows
                    // deleted on-premises do not linger there.
                    this.Log("Righe cancellate...", true);
                    // A freshly regenerated cloud database holds nothing to delete, so the
                    // on-premises deletion log is emptied instead of being replayed.
                    if (!useDirectToTable)
                        RemovedDeleteRows(premiseDB, cloudDB, list, startSync, syncLog);
                    else
                        ClearDeletedRows(premiseDB.ConnectionString, syncLog);

                    // Names from SysTempTables are lowered in SQL and each list entry is lowered
                    // before comparing, so the match ignores case.
                    this.Log("Esclusione tabelle temporanee e SysTempTables...", true);
                    // Reads from the on-premises database, so what counts as temporary is decided
                    // by the source.
                    List<SysTempTableItem> tempTableList = premiseDB.ExecuteRead<List<SysTempTableItem>>("SELECT lower([TableName]) as [TableName] FROM [SysTempTables]");

                    //Si cancellano dalla lista di tabelle da sincronizzare quelle factory/temporanee
                    list.RemoveAll(a => tempTableList.FirstOrDefault(b => (b.TableName == a.ToLower())) != null);

                    //Esclusione della tabella di sistema SysTempTables
                    list.RemoveAll(a => (a.ToLower() == "systemptables"));

                    // Tables starting with "dms" (any case) are dropped, except those starting
                    // with "dmsfree". For example, "DMSDocs" is removed and "DMSFreeNotes" is
                    // kept. DMS content is handled separately in PostSyncOperation.
                    IEnumerable<string> dmsTables = list.Where(a => a.ToLower().StartsWith("dms"));
                    // The filtered sequence is evaluated only inside RemoveAll, after the dmsfree
                    // tables have been taken out of it.
                    if(dmsTables.Count() > 0)
                    {
                        //Escludiamo particolari tabelle DMS dall'elenco delle tabelle da escludere
                        dmsTables = dmsTables.Where(a => !a.ToLower().StartsWith("dmsfree"));
                        // Contains compares exact strings, and the entries come from the same
                        // list, so the casing always matches.
                        list.RemoveAll(a => (dmsTables.Contains(a)));
                    }

                    // SyncObjectToExclude is a comma-separated list of table names, matched
                    // without regard to case.
                    if (!string.IsNullOrEmpty(syncObjectToExclude))
                    {
                        //Eliminazione tabelle attraverso indicazione di SyncObjectToExlude
                        List<string> listOfTablesToExclude = syncObjectToExclude.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.ToLower()).ToList();

                        // Entries are not trimmed, so a name only matches when it is written
                        // without spaces around the commas.
                        list.RemoveAll(a => listOfTablesToExclude.Contains(a.ToLower()));
                    }
                },
                PostSyncOperation = (List<string> list) =>
                {
                    //Sincronizzazione DMS
                    DateTime startDate = options.StartDate;
                    // StartDate is saved before the try and restored in finally, so the temporary
                    // fiscal-year date below never leaks out of this callback.
                    try
                    {
                        // By default the DMS content is read from the same on-premises database as
                        // the data.
                        this.Log("Impostazione contenuti DMS", true);
                        //Ritorna il database corrente (contiene ana_documenti_facesimile)
                        DataDB dmsDB = premiseDB;
                        //Impostiamo il database dei dati locali
                        if (premiseDbInfo.DMSType == DMSType.ExternalDB)
                        {
                            // With an external DMS, the database named after the on-premises
                            // database plus "_DMS" must exist on the same server, checked through
                            // master. Otherwise configuration is wrong and the sync stops.
                            if (!DatabaseHelper.ExistDB(DataDBFactory.DBCreate(DataDBType.SqlServer, premiseDbInfo.Server, "master", premiseDbInfo.User, premiseDbInfo.Password), premiseDbInfo.DatabaseName + "_DMS"))
                                throw new Exception($"Errore di configurazione DMS: il database dei contenuti è marcato come esterno ma il database {premiseDbInfo.DatabaseName}_DMS non è presente");

                            // Connects with the same server and credentials as the main
                            // on-premises database.
                            this.Log("Contenuti DMS sono prelevati dal database " + premiseDbInfo.DatabaseName + "_DMS", true);
                            // Replaces the default, so SyncDMSData reads content from the external
                            // database but still reads data from premiseDB.
                            dmsDB = DataDBFactory.DBCreate(DataDBType.SqlServer, premiseDbInfo.Server, premiseDbInfo.DatabaseName + "_DMS", premiseDbInfo.User, premiseDbInfo.Password);
                        }

                        // A null StartDate means a full load. DMS sync then starts at the first
                        // day of the fiscal year reached by going SyncYears back, instead of
                        // taking all history.
                        if (options.StartDate == DBHelper.NullDateValue)
                            options.StartDate = GetDataInizioEsercizio(mParams.CloudSyncInfo.SyncYears, premiseDB, DateTime.Now);

                        // Uses the possibly adjusted options together with SyncYears from the
                        // cloud record.
                        this.Log("Sincronizzazione contenuti DMS", true);
                        // Takes both the main and the DMS database, because the content may live
                        // apart from the data.
                        DatabaseUpdaterFacade.SyncDMSData(premiseDB, dmsDB, cloudDB, options, mParams.CloudSyncInfo.SyncYears);
                    }
                    catch (Exception error)
                    {
                        // Logs which company failed before rethrowing, so the error reaches
                        // SyncData's caller with context.
                        options.Log.Error(string.Format("Sincronizzazione dati DMS per l'azienda {0} fallita:\n{1}", mParams.CloudSyncInfo.LocalDBSource, ExceptionHelper.ToString(error)));
                        // The rethrow keeps the original stack, and finally still restores
                        // StartDate.
                        throw;
                    }
                    finally
                    {
                        // Restores the value saved above, whether the DMS sync succeeded, failed
                        // or was not adjusted.
                        options.StartDate = startDate;
                    }
                }
            };
            // The options are only read when SyncData runs; the callbacks capture the arguments
            // passed here.
            return options;
        }

        /// <summary>
        /// Verifica se il delta tra il tempo corrente e il tempo dell'ultima sincronizzazione 
        /// abbia superato un certo numero di giorni
        /// </summary>
        /// <param name="days"></param>
        /// <param name="startSync"></param>
        /// <returns></returns>
        private bool IsLastSyncTooOld(int days, DateTime startSync)
        {
            // True when more than two days separate the current UTC time, passed through ToIt,
            // from the given date. Three days after the last sync, for example, gives true.
            return (DateTime.UtcNow.ToIt() - startSync).TotalDays > 2;
        }

        /// <summary>
        /// Callback invocata dal sincronizzatore di database per filtrare i dati delle tabelle che supportino questa funzione
        /// </summary>
        /// <param name="syncTable"></param>
        /// <param name="syncYears"></param>
        /// <param name="dbPremise"></param>
        /// <returns></returns>
        private static DataParameters FilterDataCallback(ImportTable syncTable, int syncYears, DataDB dbPremise)
        {
            // An empty parameter set means no filter. This is returned for tables missing from the
            // import list (null lookup) and for tables without FilterColumn.
            DataParameters pars = new DataParameters();
            if (syncTable != null && !string.IsNullOrEmpty(syncTable.FilterColumn))
            {
                // The upper bound is one year ahead, so rows dated in the near future are still
                // copied.
                DateTime stopDate = DateTime.Now.AddYears(1);
                // The lower bound is the start of the fiscal year containing the date SyncYears
                // before now. With SyncYears 2, for example, the window opens at the start of the
                // fiscal year that held the day two years ago.
                DateTime startDate = GetDataInizioEsercizio(syncYears, dbPremise, stopDate);

                //Filtraggio per intervallo di date
                pars.Add(new DataParameter("f2", syncTable.FilterColumn, syncTable.TableName, DataType.Date, Operator.LessEqual, stopDate));
                // Together with f2 this limits FilterColumn to a closed range: startDate <= value
                // <= stopDate.
                pars.Add(new DataParameter("f1", syncTable.FilterColumn, syncTable.TableName, DataType.Date, Operator.GreatEqual, startDate));
            }

            //Restituisce il filtraggio
            return pars;
        }

        /// <summary>
        /// Calcola la data minima di inizio filtro
        /// </summary>
        /// <param name="syncYears"></param>
        /// <param name="dbPremise"></param>
        /// <param name="toDate"></param>
        private static DateTime GetDataInizioEsercizio(int syncYears, DataDB dbPremise, DateTime toDate)
        {
            // The cut-off is counted back from now in whole years. With SyncYears 0 it is the
            // current moment.
            DateTime startDate = DateTime.Now.AddYears(-1 * syncYears);
            // Two functions of the on-premises database map the date to its fiscal-year code, then
            // to that year's first day.
            DateTime firstDateOfExercise = dbPremise.ExecuteScalar<DateTime>("select [dbo].[FUNPrimoGiornoEsercizio]([dbo].[FUNCodiceEsercizio](@Date))", new DataParameter("Date", DataType.Date, startDate));

            // A date with Year 1 is treated as "no fiscal year found", and the plain cut-off date
            // is used instead.
            return firstDateOfExercise.Year == 1 ? startDate : firstDateOfExercise;
        }

        /// <summary>
        /// Verifica se il database sia raggiungibile
        /// </summary>
        /// <returns></returns>
        private bool VerifyDBExistance()
        {
            // Tests only the on-premises side, with the same check Synchronize uses.
            return this.mParams.PremiseSyncEngine.TestConnection() ? true : false;
        }

        /// <summary>
        /// Routine di cancellazione righe
        /// </summary>
        /// <param name="dbLocal"></param>
        /// <param name="dbOnline"></param>
        /// <param name="orderedTableList"></param>
        /// <param name="startDate"></param>
        /// <param name="log"></param>
        private static void RemovedDeleteRows(DataDB dbLocal, DataDB dbOnline, List<string> orderedTableList, DateTime startDate, IDatabaseUpdaterLog log)
        {
            // Works on a reversed copy, so the caller's list keeps its order and tables are
            // processed last to first.
            var orderedList = orderedTableList.ToList();
            orderedList.Reverse();
            // One parameter, holding the sync start, bounds both the log reads and the log
            // cleanup.
            DataParameter startDateParameter = new DataParameter("startDate", DataType.Date, startDate);

            // Runs first to drop log entries that a cascading parent deletion already covers, so
            // fewer DELETE statements reach the cloud.
            CleanSOLDeleteRows(dbLocal, startDate);

            DataTable tmpTableName = new DataTable();
            // Only the names of tables with logged deletions are read here, lowered so that
            // membership is checked without regard to case.
            dbLocal.ExecuteRead(tmpTableName, "SELECT lower([TableName]) as [TableName] FROM [SOLDeletedRows] WHERE [execution] <= @startDate", startDateParameter);
            // Tables with no logged deletions are skipped entirely in the loop below.
            var changedTableNames = tmpTableName.Rows.Cast<DataRow>().Select(a => a.GetField<string>("TableName")).ToList();

            DataParameters pars = new DataParameters();
            pars.Add(startDateParameter);
            // Placeholder value; it is replaced with each table name before the parameters are
            // used.
            pars.Add(new DataParameter("Table", DataType.String, ""));
            foreach (var table in orderedList)
            {
                // The name is lowered before lookup because the names read from the log were
                // lowered in SQL.
                if (changedTableNames.Contains(table.ToLower()))
                {
                    log.Info("Rimozione dati dalla tabella {0}", table);
                    // The same parameter set is reused for each table, so only the table name
                    // changes between queries.
                    pars["Table"].Value = table;

                    // Reads the full key data of this table's logged deletions from before the
                    // sync start.
                    var changedRows = dbLocal.ExecuteRead<List<DeletedRow>>("SELECT * FROM [SOLDeletedRows] where [tableName] = @Table and [execution] < @startDate", pars);
                    int tot = changedRows.Count;
                    int current = 0;
                    // Deletes in batches of up to 100 rows per statement. For example, 250 entries
                    // give three DELETEs of 100, 100 and 50.
                    while (tot > 0)
                    {
                        // Cannot be empty while tot is positive; the check stops the loop in case
                        // it is.
                        var deletedStep = changedRows.Skip(current).Take(100).ToList();
                        if (deletedStep.Count == 0)
                            break;

                        //Esecuzione della cancellazione delle righe
                        dbOnline.ExecuteCommand(string.Format("DELETE FROM [{0}] WHERE {1}", table, GetDeleteWhereCondition(deletedStep)));

                        // Both counters move by the real batch size, so the last partial batch
                        // ends the loop.
                        current += deletedStep.Count;
                        tot -= deletedStep.Count;
                    }

                    //Rimuoviamo dal database in locale le tuple di righe cancellate già sincronizzate
                    dbLocal.ExecuteCommand(string.Format("DELETE FROM [SOLDeletedRows] WHERE [tableName] = @Table and [execution] < @startDate"), pars);
                }
            }
        }

        /// <summary>
        /// Ottimizza le righe cancellate per diminuire il numero di query in delete
        /// </summary>
        /// <param name="dbLocal"></param>
        /// <param name="startDate"></param>
        private static void CleanSOLDeleteRows(DataDB dbLocal, DateTime startDate)
        {
            // Lists every foreign key with DELETE_RULE CASCADE in the on-premises schema, with its
            // child table, parent table and the parent key it references.
            List<TmpDelRows> sql = dbLocal.ExecuteRead<List<TmpDelRows>>(@"
                        select c.table_name, r.CONSTRAINT_NAME as table_constraint, cpk.table_name as referenced_table, cpk.CONSTRAINT_NAME as referenced_constraint
                        from INFORMATION_SCHEMA.CONSTRAINT_TABLE_USAGE c
	                        inner join INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS r on c.CONSTRAINT_NAME = r.CONSTRAINT_NAME
	                        inner join INFORMATION_SCHEMA.TABLE_CONSTRAINTS cpk on r.UNIQUE_CONSTRAINT_NAME = cpk.CONSTRAINT_NAME
                        WHERE r.DELETE_RULE = 'CASCADE' ");

            // Column count for every constraint, used to learn how many key columns the referenced
            // parent key has.
            List<TmpPkCount> pks = dbLocal.ExecuteRead<List<TmpPkCount>>(@"
                        select CONSTRAINT_NAME as table_constraint, COUNT(*) as colnumber
                        from 
	                        INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE 
                        group by CONSTRAINT_NAME");

            // Assigns ColNumber from the parent key's column count. Foreign keys whose parent key
            // has no count keep 0, and the switch below skips them.
            sql.ForEach(a =>
            {
                TmpPkCount p = pks.FirstOrDefault(b => b.TableConstraint == a.ReferencedConstraint);
                if (p != null)
                    a.ColNumber = p.ColNumber;
            });
            // All log entries are loaded once, and each foreign key is matched against this
            // in-memory list.
            var solDeletedRows = dbLocal.ExecuteRead<List<SOLDeleteRows>>("SELECT * FROM [SOLDeletedRows]");

            List<long> selDeletedRowsToRemove = new List<long>();

            sql.ForEach(a =>
            {
                IEnumerable<SOLDeleteRows> deletedRowsA = null, deletedRowsB = null;
                // A holds the child table's logged deletions and B the parent table's, both from
                // before the sync start; table names are compared without regard to case.
                deletedRowsA = solDeletedRows.Where(b => (b.TableName.ToUpper() == a.TableName.ToUpper()) && b.execution < startDate);
                deletedRowsB = solDeletedRows.Where(b => (b.TableName.ToUpper() == a.ReferencedTable.ToUpper()) && b.execution < startDate);

                // Only parent keys of 1 to 3 columns are handled, because a log entry holds at
                // most three key columns.
                switch (a.ColNumber)
                {
                    // A child entry pairs with a parent entry when key name, value and type hash
                    // the same and they were logged less than 2 seconds apart. For example, parent
                    // key Id 7 at t and child key Id 7 at t+1s pair; the same at t+3s do not. The
                    // Ids of child-table entries with those values are then collected.
                    case 1:
                        selDeletedRowsToRemove.AddRange(deletedRowsA.Join(
                            deletedRowsB,
                            b => (b.Pk1 + "|" + b.Pk1Value + "|" + b.Pk1Type).GetHashCode(),
                            c => (c.Pk1 + "|" + c.Pk1Value + "|" + c.Pk1Type).GetHashCode(),
                            (d, e) => new { HashCode = (d.TableName + "|" + d.Pk1Value).GetHashCode(), Diff = Math.Abs((d.execution - e.execution).TotalSeconds) })
                            .Where(b => b.Diff < 2)
                            .Join(solDeletedRows,
                                b => b.HashCode,
                                c => (c.TableName + "|" + c.Pk1Value).GetHashCode(),
                                (d, e) => e.Id).Distinct());
                        // The second join matches the child table's entries by table name and key
                        // values only, whatever their execution time.
                        break;
                    // Same rule as the one-column case, with the first two key columns.
                    case 2:
                        selDeletedRowsToRemove.AddRange(deletedRowsA.Join(
                            deletedRowsB,
                            b => (b.Pk1 + "|" + b.Pk1Value + "|" + b.Pk1Type + "|" + b.Pk2 + "|" + b.Pk2Value + "|" + b.Pk2Type).GetHashCode(),
                            c => (c.Pk1 + "|" + c.Pk1Value + "|" + c.Pk1Type + "|" + c.Pk2 + "|" + c.Pk2Value + "|" + c.Pk2Type).GetHashCode(),
                            (d, e) => new { HashCode = (d.TableName + "|" + d.Pk1Value + "|" + d.Pk2Value).GetHashCode(), Diff = Math.Abs((d.execution - e.execution).TotalSeconds) })
                            .Where(b => b.Diff < 2)
                            .Join(solDeletedRows,
                                b => b.HashCode,
                                c => (c.TableName + "|" + c.Pk1Value + "|" + c.Pk2Value).GetHashCode(),
                                (d, e) => e.Id).Distinct());
                        break;
                    // Same rule with all three key columns.
                    case 3:
                        selDeletedRowsToRemove.AddRange(deletedRowsA.Join(
                            deletedRowsB,
                            b => (b.Pk1 + "|" + b.Pk1Value + "|" + b.Pk1Type + "|" + b.Pk2 + "|" + b.Pk2Value + "|" + b.Pk2Type + "|" + b.Pk3 + "|" + b.Pk3Value + "|" + b.Pk3Type).GetHashCode(),
                            c => (c.Pk1 + "|" + c.Pk1Value + "|" + c.Pk1Type + "|" + c.Pk2 + "|" + c.Pk2Value + "|" + c.Pk2Type + "|" + c.Pk3 + "|" + c.Pk3Value + "|" + c.Pk3Type).GetHashCode(),
                            (d, e) => new { HashCode = (d.TableName + "|" + d.Pk1Value + "|" + d.Pk2Value + "|" + d.Pk3Value).GetHashCode(), Diff = Math.Abs((d.execution - e.execution).TotalSeconds) })
                            .Where(b => b.Diff < 2)
                            .Join(solDeletedRows,
                                b => b.HashCode,
                                c => (c.TableName + "|" + c.Pk1Value + "|" + c.Pk2Value + "|" + c.Pk3Value).GetHashCode(),
                                (d, e) => e.Id).Distinct());
                        break;
                }

                // Collected Ids are deleted from the local log in groups of 10. For example, 23
                // Ids give batches of 10, 10 and 3. The list is empty again before the next
                // foreign key.
                if (selDeletedRowsToRemove.Count > 0)
                {
                    while (selDeletedRowsToRemove.Count > 0)
                    {
                        // Cannot be empty while Count is positive; the check stops the loop in
                        // case it is.
                        List<long> items = selDeletedRowsToRemove.Take(10).ToList();
                        if (items.Count() <= 0)
                            break;
                        // The Ids are longs from the log itself, joined as plain numbers into the
                        // IN list.
                        dbLocal.ExecuteCommand("DELETE FROM [SOLDeletedRows] WHERE [Id] IN (" + string.Join(", ", items) + ")");
                        // Removing the sent Ids shrinks the list, and that is what ends the while
                        // loop.
                        items.ForEach(x => selDeletedRowsToRemove.Remove(x));
                    }
                }
            });
        }

        /// <summary>
        /// Pulizia tabella
        /// </summary>
        /// <param name="dbConnectionString"></param>
        /// <param name="log"></param>
        private static void ClearDeletedRows(string dbConnectionString, IDatabaseUpdaterLog log)
        {
            // Used when the cloud database was regenerated: every logged deletion is discarded,
            // because the cloud receives a full copy.
            log.Info("Pulizia tabella SOLDeletedRows");
            // Opens a new connection from the on-premises connection string with a one-hour
            // command timeout added, for a large truncate.
            var dbLocal = DataDBFactory.DBCreate(dbConnectionString + ";commandtimeout=3600");
            // Clears the whole table, including entries logged after the sync start.
            dbLocal.ExecuteCommand("TRUNCATE TABLE [SOLDeletedRows]");
        }

        /// <summary>
        /// The key layout and types come from the first row and are applied to the whole batch, so
        /// every row in deletedStep must share the first row's key columns and types.
        /// </summary>
        private static string GetDeleteWhereCondition(List<DeletedRow> deletedStep)
        {
            string where = string.Empty;
            string values = string.Empty;

            // The caller never passes an empty batch; First would throw on one.
            var currentRow = deletedStep.First();
            // A null Pk1 means the entry names no key, and the method ends in the exception below.
            if (currentRow.Pk1 != null)
            {
                // A single key column gives an IN list. For example, numeric key Id with values 5
                // and 7 gives "[Id] IN (5, 7)".
                if (currentRow.Pk2 == null)
                {
                    // Only a type name that Type.GetType resolves to a numeric type puts the value
                    // in unquoted. Any other name, including one it cannot resolve, is quoted, with
                    // apostrophes doubled.
                    if (!IsNumericType(currentRow.Pk1Type))
                        values = string.Join(", ", deletedStep.Select(a => string.Format("'{0}'", a.Pk1Value.Replace("'", "''"))).ToArray());
                    else
                        values = string.Join(", ", deletedStep.Select(a => string.Format("{0}", a.Pk1Value)).ToArray());
                    // Column names go in brackets as stored; only the values are quoted.
                    return "[" + currentRow.Pk1 + "]" + " IN (" + values + ")";
                }
                // Two key columns give one parenthesised pair per row joined by OR, for example
                // "([A] = 'x' AND [B] = 3) OR ([A] = 'y' AND [B] = 4)".
                if (currentRow.Pk3 == null)
                {
                    int current = 1;
                    foreach (var deleted in deletedStep)
                    {
                        if (!IsNumericType(currentRow.Pk1Type))
                            where += string.Format("([{0}] = '{1}' ", deleted.Pk1, deleted.Pk1Value?.Replace("'", "''"));
                        else
                            where += string.Format("([{0}] = {1} ", deleted.Pk1, deleted.Pk1Value);

                        if (!IsNumericType(currentRow.Pk2Type))
                            where += string.Format("AND [{0}] = '{1}')", deleted.Pk2, deleted.Pk2Value?.Replace("'", "''"));
                        else
                            where += string.Format("AND [{0}] = {1})", deleted.Pk2, deleted.Pk2Value);

                        if (current < deletedStep.Count)
                            where += " OR ";
                        ++current;
                    }
                    // Text values have apostrophes doubled, and a null value is written as an
                    // empty quoted string or as nothing.
                    return where;
                }
                else
                {
                    // Three key columns follow the same pattern, with a third AND term in each
                    // group.
                    int current = 1;
                    foreach (var deleted in deletedStep)
                    {
                        if (!IsNumericType(currentRow.Pk1Type))
                            where += string.Format("([{0}] = '{1}'", deleted.Pk1, deleted.Pk1Value?.Replace("'", "''"));
                        else
                            where += string.Format("([{0}] = {1}", deleted.Pk1, deleted.Pk1Value);

                        if (!IsNumericType(currentRow.Pk2Type))
                            where += string.Format(" AND [{0}] = '{1}'", deleted.Pk2, deleted.Pk2Value?.Replace("'", "''"));
                        else
                            where += string.Format(" AND [{0}] = {1}", deleted.Pk2, deleted.Pk2Value);

                        if (!IsNumericType(currentRow.Pk3Type))
                            where += string.Format(" AND [{0}] = '{1}')", deleted.Pk3, deleted.Pk3Value?.Replace("'", "''"));
                        else
                            where += string.Format(" AND [{0}] = {1})", deleted.Pk3, deleted.Pk3Value);

                        if (current < deletedStep.Count)
                            where += " OR ";
                        ++current;
                    }
                    return where;
                }
            }
            // Reached only when Pk1 is null.
            throw new Exception("DeletedRow non valido");
        }

        /// <summary>
        /// True when the type name resolves to a numeric type, whose values go into SQL unquoted.
        /// </summary>
        private static bool IsNumericType(string typeName)
        {
            DataType dataType = DBHelper.GetDbColumnType(typeName);
            // Only Int, Double and Decimal count as numeric; every other data type is written
            // quoted.
            return dataType == DataType.Int || dataType == DataType.Double || dataType == DataType.Decimal;
        }

        /// <summary>
        /// Svuota e regenera il database in cloud
        /// </summary>
        private void RegenerateCloudDB()
        {
            //Preserva l'eventuale draft
            PreserveDraftIfAny();
            //Cancella l'eventuale database in cloud e rigenera il nuovo
            mParams.CloudSyncEngine.DropOldAndCreateNewDB(mParams.CloudSyncInfo);

            //Ferma la sincronizzazione di dati
            mParams.CloudSyncInfo.LastSync = DBHelper.NullDateValue;
            //Forza la sincronizzazione dati
            mParams.CloudSyncInfo.ForceSync = true;
            //Rigenera SyncId
            mParams.CloudSyncInfo.SyncId = null;
        }

        /// <summary>
        /// Preserva il draft se presente nel database corrente.
        /// </summary>
        private void PreserveDraftIfAny()
        {
        }

        /// <summary>
        /// Aggiornamento di struttura del cloud database
        /// </summary>
        private void DoUpdateStructure()
        {
            // Both timeouts come from CloudSyncInfo.CommandTimeout. The flags mark the target as
            // SQL Azure, skip predefined data and extract the script from the source.
            UpdateOptions options = new UpdateOptions()
            {
                CommandTimeout = mParams.CloudSyncInfo.CommandTimeout,
                ConnectionTimeout = mParams.CloudSyncInfo.CommandTimeout,
                DoNotCopyPredefinedData = true,
                IsSqlAzure = true,
                Log = new SyncLog(Log),
                ExtractScriptFromSource = true,
                CustomizeStepCallback = CustomizeStructureStep,
            };

            //Eseguiamo l'aggiornamento di struttura
            DatabaseUpdaterFacade.Update(
                mParams.CloudSyncInfo.Server,
                mParams.CloudSyncInfo.UserID,
                mParams.CloudSyncInfo.CryptedPwd,
                mParams.CloudSyncInfo.Db,
                mParams.PremiseSyncInfo.Server,
                mParams.PremiseSyncInfo.UserID,
                mParams.PremiseSyncInfo.CryptedPassword,
                mParams.PremiseSyncInfo.Db,
                null,
                options);
        }

        /// <summary>
        /// Personalizza la struttura prima di applicarla
        /// </summary>
        /// <param name="step"></param>
        /// <param name="db"></param>
        /// <param name="log"></param>
        private void CustomizeStructureStep(UpdateSteps step, DataDB db, IDatabaseUpdaterLog log)
        {
        }

        /// <summary>
        /// True when either SyncId is null or empty, or when they differ. Only two equal, non-empty
        /// ids make it false.
        /// </summary>
        private bool HasDifferentSyncId()
        {
            // A null id is logged as the text "null", so a missing value is visible in the log.
            Log(string.Format("SyncId onpremise: {0}", mParams.PremiseSyncInfo.SyncId ?? "null"), true);
            Log(string.Format("SyncId cloud: {0}", mParams.CloudSyncInfo.SyncId ?? "null"), true);

            if (string.IsNullOrEmpty(mParams.PremiseSyncInfo.SyncId) || string.IsNullOrEmpty(mParams.CloudSyncInfo.SyncId))
                return true;

            return mParams.PremiseSyncInfo.SyncId != mParams.CloudSyncInfo.SyncId;
        }

        /// <summary>
        /// Verifica compatibilità database
        /// </summary>
        private VersionEnum CompareVersion()
        {
            // Both versions are logged before comparing, so the log shows why a regeneration or
            // structure update happened.
            string premiseVersion = this.mParams.PremiseSyncEngine.GetVersion();
            Log("Version db onpremise " + premiseVersion, true);
            string cloudVersion = this.mParams.CloudSyncEngine.GetVersion();
            Log("Version db cloud " + cloudVersion, true);

            // The on-premises version comes first; a different release triggers regeneration in
            // Synchronize.
            return VersionHelper.CheckVersions(premiseVersion, cloudVersion, false);
        }

        /// <summary>
        /// Messages are dropped when no parameters were supplied; otherwise the text, verbose flag
        /// and level go to the log callback in mParams.
        /// </summary>
        private void Log(string message, bool verbose, LogLevel logLevel = LogLevel.Info)
        {
            if (this.mParams != null)
                this.mParams.Log(message, verbose, logLevel);
        }
    }
}
