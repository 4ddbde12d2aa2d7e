/*
 * Synchronizes mirror tables for one tenant. It reads the tenant's configurations from
 * DBSourceMirrorTables in the configuration database, opens a master and a slave connection for
 * each one, and passes the table list and options to DatabaseUpdaterFacade.SyncData. Before the
 * data is copied, a pre-sync callback either replays onto the slave the row deletions recorded in
 * the master's SysMirrorTablesDeletes table, in batches, or, on a first sync, empties those
 * records. A first sync is refused when any target table in the slave already has rows, and the
 * slave is then blocked for five hours through a dictionary owned by the caller. Every outcome
 * goes through the shared MirrorTableLogEngine, whose buffer is reset with InitLog for each
 * configuration and saved with SafeStoreLogOnDisk.
 */
using Pellarex.Engines;
using Pellarex.EstroAF;
using MirrorTableSync.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MirrorTableSync.Engine
{
    /// <summary>
    /// Classe che si occupa di sincronizzare le mirrotabili nel tenant specificato.
    /// Vedi Documentazione - Progetto - Mirrortable
    /// </summary>
    public class MirrorTableEngine
    {
        /// <summary>
        /// DB su cui sono presenti le infomazioni sulla sincronizzazione
        /// </summary>
        private readonly DataDB mDataDB;

        /// <summary>
        /// Parametri relativi all'istanza
        /// </summary>
        private MirrorTableParameterEntity mParameter;

        /// <summary>
        /// Engine relativo alla gestione del log
        /// </summary>
        private MirrorTableLogEngine mLogEngine;

        /// <summary>
        /// Memoizza se ci sono stati errori per non sincronizzare il db prima di un certo periodo
        /// </summary>
        Dictionary<string, System.DateTime> mDBSourceInErrors;

        /// <summary>
        /// The error dictionary is the caller's own instance, stored by reference, so blocks
        /// recorded here stay in force as long as the caller keeps passing the same dictionary. The
        /// log engine is shared too, and its buffer is reset for each configuration.
        /// </summary>
        public MirrorTableEngine(MirrorTableParameterEntity parameter, MirrorTableLogEngine logEngine, Dictionary<string,System.DateTime> dbSourceInErrors)
        {
            mParameter = parameter;
            // This connection points to the configuration database that holds
            // DBSourceMirrorTables, DBSources, the profile tables and EventsState. It is not the
            // master or the slave.
            mDataDB = DataDBFactory.DBCreate(mParameter.ConnectionString);
            mLogEngine = logEngine;
            mDBSourceInErrors = dbSourceInErrors;
        }

        /// <summary>
        /// Sincronizza le mirrortables
        /// </summary>
        public void Sync()
        {
            // Each configuration returned here already has its ImportTables filled, because
            // GetMirrorTables loads the profile tables before returning.
            List<MirrorTableEntity> list = GetMirrorTables();
            if (!list.Any())
            {
                mLogEngine.SendLog($"Non ci sono configurazioni di sincronizzazione dei database per il tenant: {mParameter.IdTenant}", false);
                return;
            }

            //ciclo di sincronizzazione
            foreach (MirrorTableEntity mirrorTableEntity in list)
            {
                var dbSourceMaster = mirrorTableEntity.DBSourceMaster;
                var dbSourceSlave = mirrorTableEntity.DBSourceSlave;
                var idTenant = mirrorTableEntity.IDTenant;
                try
                {
                    // The buffer and the error flags are reset for each configuration, so
                    // SafeStoreLogOnDisk writes only the messages and errors of this master/slave
                    // pair.
                    mLogEngine.InitLog();
                    mLogEngine.SendLog(@"INIZIO SINCRONIZZAZIONE", false, LogLevel.Warning);
                    mLogEngine.SendLog($"Ora inizio sincronizzazione - SyncStart:{mParameter.SyncStart}", false);
                    mLogEngine.SendLog(@"Recupero infomazione di configurazione delle MirrorTable", false, LogLevel.Warning);
                    mLogEngine.SendLog($"IDTenant:  {idTenant}", false);
                    mLogEngine.SendLog($"DB Master: {dbSourceMaster}", false);
                    mLogEngine.SendLog($"DB Slave:  {dbSourceSlave}", false);
                    mLogEngine.SendLog($"Profilo di sincronizzazione: {mirrorTableEntity.CodSyncProfile}", false);

                    // Connection data for both databases is read from DBSources, keyed by tenant
                    // and source name, through the configuration connection.
                    DataDB dataDBMaster = DataDBFactory.DBCreate(this.GetDBSourceInfo(idTenant, mirrorTableEntity.DBSourceMaster));
                    DataDB dataDBSlave = DataDBFactory.DBCreate((this.GetDBSourceInfo(mirrorTableEntity.IDTenant, dbSourceSlave)));

                    //verifica se il db era in errore nelle precedenti esecuzioni
                    if (mDBSourceInErrors.ContainsKey(dbSourceSlave))
                    {
                        // The stored value is the earliest time a new attempt is allowed. While it
                        // is still in the future the configuration is skipped with continue, so no
                        // end message is logged and nothing is saved to disk for it.
                        if(mDBSourceInErrors[dbSourceSlave] > DateTime.UtcNow.ToIt())
                        {
                            mLogEngine.SendLog($@"La sincronizzazione dell'azienda {dbSourceSlave} non verrà eseguita prima delle {mDBSourceInErrors[dbSourceSlave].ToString("HH:mm:ss")} perchè terminata con errore nelle precedenti esecuzioni", false);
                            continue;
                        }
                        else
                            mDBSourceInErrors.Remove(dbSourceSlave);    //Tenta la sincro
                    }
                    // CanSync returns false only on a first sync when the slave already has rows
                    // in a target table. In that case no data is touched.
                    if (CanSync(mirrorTableEntity, dataDBSlave))
                        SyncCore(mirrorTableEntity, dbSourceSlave, dataDBMaster, dataDBSlave);
                    else if (!mDBSourceInErrors.ContainsKey(dbSourceSlave))
                    {
                        //memoize so doesn't retry the sync in the next loop
                        mDBSourceInErrors.Add(dbSourceSlave, mParameter.SyncStart.AddHours(5));

                        // The DbFullException is never thrown. It is only built so that
                        // SafeAnalizeException records it in EventsState with the DBFullException
                        // type and its truncated text.
                        DbFullException exception = new DbFullException($"Attenzione il database {dbSourceSlave} presenta righe anche se siamo alla prima sincronizzazione - IdTenant:{idTenant}, Master:{dbSourceMaster}");
                        mLogEngine.SafeAnalizeException(exception, mParameter.SyncStart, idTenant, dbSourceMaster, dbSourceSlave, mDataDB);
                        mLogEngine.SendLog(exception.Message, false);
                    }
                    else
                    {
                        // This branch is reached when CanSync returns false and the slave is
                        // already in the error dictionary. The anomaly is recorded as a plain
                        // Exception.
                        string anomalyMessage = "Attenzione anomalia strana per il database " + dbSourceSlave;
                        mLogEngine.SafeAnalizeException(new Exception(anomalyMessage), mParameter.SyncStart, idTenant, dbSourceMaster, dbSourceSlave, mDataDB);
                        mLogEngine.SendLog(anomalyMessage, false);
                    }
                    mLogEngine.SendLog($"Ora fine sincronizzazione - {DateTime.UtcNow.ToIt()}", false);
                    mLogEngine.SendLog(@"FINE SINCRONIZZAZIONE " + Environment.NewLine + Environment.NewLine, false);
                    // The log is written to disk only when some message in this run contained
                    // "ERRORE".
                    mLogEngine.SafeStoreLogOnDisk(dbSourceMaster, dbSourceSlave, idTenant);
                }
                catch (Exception ex)
                {
                    // InitLog clears the buffer here, so the file saved below holds only the error
                    // messages and loses the progress lines logged earlier for this configuration.
                    mLogEngine.InitLog();
                    mLogEngine.SafeAnalizeException(ex, mParameter.SyncStart, idTenant, dbSourceMaster, dbSourceSlave, mDataDB);
                    mLogEngine.SendLog($"Errore nella sincronizzazione del DB Slave " + mirrorTableEntity.DBSourceSlave, false, LogLevel.Warning);
                    // The second argument is true, so the full exception text goes only into the
                    // buffer. The message "Errore nella sincronizzazione..." logged just before
                    // contains "ERRORE", which sets AnyError and makes the next line write the
                    // file.
                    mLogEngine.SendLog(ExceptionHelper.ToString(ex) + Environment.NewLine + Environment.NewLine, true, LogLevel.Error);
                    mLogEngine.SafeStoreLogOnDisk(dbSourceMaster, dbSourceSlave, idTenant);
                }
            }
        }

        /// <summary>
        /// Sincronizza un mirrortable
        /// </summary>
        /// <param name="mirrorTable">Oggetto contenente le informazioni di configurazione delle mirrortable</param>
        private void SyncCore(MirrorTableEntity mirrorTable, string slaveName, DataDB dataDBMaster, DataDB dataDBSlave)
        {
            // A first sync is detected by LastSyncDate still holding DBHelper.NullDateValue. The
            // same flag becomes DirectToTable in the options.
            var isFirstSync = mirrorTable.LastSyncDate == DBHelper.NullDateValue;
            var syncOptions = CreateSyncDataOptions(mirrorTable.ImportTables, mirrorTable.LastSyncDate, mParameter.SyncStart, isFirstSync, dataDBMaster, dataDBSlave, slaveName);
            // LastSyncDate is updated only after SyncData returns. If SyncData throws, the stored
            // date stays the same and the next run covers the same window again.
            DatabaseUpdaterFacade.SyncData(dataDBMaster, dataDBSlave, syncOptions);

            //aggiorna il lastsync
            mirrorTable.LastSyncDate = mParameter.SyncStart;
            // The date is the start of this run, not the end time, and the next run uses it as
            // StartDate.
            this.UpdateLastSyncDate(mirrorTable);
            mLogEngine.SendLog($"Completata la sincronizzazione del database Slave: " + slaveName, false);
        }

        #region methods

        /// <summary>
        /// Ritorna le informazioni relative alle sincronizzazione mirrortable
        /// </summary>
        /// <returns></returns>
        public List<MirrorTableEntity> GetMirrorTables()
        {
            DataParameter tenantParameter = new DataParameter("IDTenant", DataType.Int, (object)this.mParameter.IdTenant);
            // The query filters only by tenant, so one row comes back for each master/slave pair
            // configured for that tenant. Each row then costs one extra query in GetImportTables.
            List<MirrorTableEntity> mirrorTableEntityList = this.mDataDB.ExecuteRead<List<MirrorTableEntity>>("select * from DBSourceMirrorTables where IDTenant = @IDTenant", tenantParameter);
            foreach (MirrorTableEntity mirrorTableEntity in mirrorTableEntityList)
                mirrorTableEntity.ImportTables = this.GetImportTables(mirrorTableEntity.CodSyncProfile);
            return mirrorTableEntityList;
        }

        /// <summary>
        /// Aggiorna la data di ultimo aggiornamento
        /// </summary>
        /// <param name="mirrorTable"></param>
        private void UpdateLastSyncDate(MirrorTableEntity mirrorTable)
        {
            this.mLogEngine.SendLog(@"Aggiorno la data di ultima sincronizzazione", false);
            mirrorTable.LastSyncDate = mParameter.SyncStart;
            mirrorTable.State = EntityState.Modified;
            DataParameters parameters = new DataParameters()
            {
                new DataParameter("@IDTenant", DataType.Int, (object) mirrorTable.IDTenant),
                new DataParameter("@DBSourceMaster", DataType.String, (object) mirrorTable.DBSourceMaster),
                new DataParameter("@DBSourceSlave", DataType.String, (object) mirrorTable.DBSourceSlave),
                new DataParameter("@LastSyncDate", DataType.Date, (object) mirrorTable.LastSyncDate)
            };
            // The row is found by the key made of tenant, master and slave. Only LastSyncDate is
            // changed.
            this.mDataDB.ExecuteCommand("update [DBSourceMirrorTables] set [LastSyncDate] = @LastSyncDate where IDTenant=@IDTenant and DBSourceMaster=@DBSourceMaster and DBSourceSlave=@DBSourceSlave", (DataParameters)parameters);
        }

        /// <summary>
        /// Ritorna la lista delle tabelle associate ad un determinato profilo di sincronizzazione
        /// </summary>
        /// <param name="CodSyncProfile"></param>
        /// <returns></returns>
        private List<MirrorTableProfileEntity> GetImportTables(string CodSyncProfile)
        {
            DataParameters parameters = new DataParameters()
            {
                new DataParameter("@CodSyncProfile", DataType.String, (object) CodSyncProfile)
            };
            // The UNION ALL puts the master table names from MirrorTableProfiles and the slave
            // table names from MirrorTableProfileItems into a single TableName column. Each keeps
            // its own ExcludeFieldList, so duplicate names are not removed.
            string comando = "select CodSyncProfile, MasterTableName as TableName, ExcludeFieldList \r\nfrom [dbo].[MirrorTableProfiles] \r\nwhere CodSyncProfile=@CodSyncProfile\r\nunion all\r\nselect CodSyncProfile, SlaveTableName as TableName, ExcludeFieldList \r\nfrom [dbo].MirrorTableProfileItems\r\nwhere CodSyncProfile=@CodSyncProfile";
            return this.mDataDB.ExecuteRead<List<MirrorTableProfileEntity>>(comando, parameters);
        }

        /// <summary>
        /// Ritorna le infomazioni relative ad uno specifico database source
        /// </summary>
        /// <param name="idTenant"></param>
        /// <param name="dbSource"></param>
        /// <returns></returns>
        public DatabaseInfo GetDBSourceInfo(int idTenant, string dbSource)
        {
            DataParameters parameters = new DataParameters()
            {
                new DataParameter("DBSource", DataType.String, (object) dbSource),
                new DataParameter("IDTenant", DataType.Int, (object) idTenant)
            };
            string comando = "select * from DBSources where DBSource = @DBSource and IDTenant = @IDTenant";
            // ExecuteRead maps the DBSources row into a DatabaseInfo, which DataDBFactory.DBCreate
            // then uses to open the connection.
            return this.mDataDB.ExecuteRead<DatabaseInfo>(comando, parameters);
        }

        /// <summary>
        /// Ritorna la struttura dati da fornire alla sincronizzazione come opzioni
        /// </summary>
        /// <param name="tableList"></param>
        /// <param name="lastSyncDate"></param>
        /// <param name="startSync"></param>
        /// <param name="useDirectToTable"></param>
        /// <param name="dataDBMaster"></param>
        /// <param name="dataDBSlave"></param>
        /// <param name="dbSourceSlave"></param>
        /// <returns></returns>
        private SyncDataOptions CreateSyncDataOptions(List<MirrorTableProfileEntity> tableList, DateTime lastSyncDate, DateTime startSync, 
            bool useDirectToTable, DataDB dataDBMaster, DataDB dataDBSlave, string dbSourceSlave)
        {
            // SyncLog wraps SendLog as a delegate, so messages from the sync library land in the
            // same per-configuration buffer.
            SyncLog syncLog = new SyncLog(this.mLogEngine.SendLog);
            SyncDataOptions syncOptions = null;
            syncOptions = new SyncDataOptions()
            {
                Log = (IDatabaseUpdaterLog)syncLog,
                OverrideTables = tableList.Select<MirrorTableProfileEntity, string>((Func<MirrorTableProfileEntity, string>)(table => table.TableName)).ToList<string>(),
                DirectToTable = useDirectToTable,
                StartDate = lastSyncDate,
                StopDate = useDirectToTable ? DBHelper.NullDateValue : startSync,
                ExcludedFields = this.GetFieldToExclude(tableList),
                PreSyncOperation = (Action<List<string>>) (list =>
                {
                    // The list passed in by the library is used as the table order for the
                    // deletions.
                    this.mLogEngine.SendLog("Operazioni di pre-sync in corso", true);
                    // An incremental sync applies the recorded deletions. A first sync, which
                    // copies whole tables, only clears them.
                    if (!useDirectToTable)
                        this.RemovedDeleteRows(dataDBMaster, dataDBSlave, list, startSync, dbSourceSlave);
                    else
                        this.ClearDeletedRows(dataDBMaster, dbSourceSlave);
                }),
                PostSyncOperation = (Action<List<string>>) (list =>
                {
                    this.mLogEngine.SendLog("Operazioni di post-sync in corso", true);
                    DateTime startDate = syncOptions.StartDate;
                    try
                    {
                    }
                    finally
                    {
                        syncOptions.StartDate = startDate;
                    }
                })
            };
            return syncOptions;
        }

        /// <summary>
        /// Ritorna l'exclude field della sincronizzazione
        /// </summary>
        /// <param name="tableList"></param>
        /// <returns></returns>
        private Dictionary<string, HashSet<string>> GetFieldToExclude(List<MirrorTableProfileEntity> tableList)
        {
            // Builds a map from table name to the fields to exclude. Both the keys and the sets
            // ignore case. For example, ExcludeFieldList "Note, Descr,,X" gives {Note, Descr, X},
            // and a null list gives an empty set. ToDictionary throws ArgumentException if two
            // profile rows share a table name, ignoring case, so one profile cannot list the same
            // table twice.
            Dictionary<string, HashSet<string>> tableFields = tableList.ToDictionary<MirrorTableProfileEntity, string, HashSet<string>>((Func<MirrorTableProfileEntity, string>)(table => table.TableName), (Func<MirrorTableProfileEntity, HashSet<string>>)(table => new HashSet<string>(((IEnumerable<string>)(table.ExcludeFieldList?.Split(new char[1] { ',' }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>())).Select<string, string>((Func<string, string>)(x => x.Trim())), (IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase)), (IEqualityComparer<string>)StringComparer.OrdinalIgnoreCase);
            bool excludeValidation = false;
            foreach (var tableName in tableFields.Keys)
            {
                HashSet<string> excludedFields;
                // The lookup always succeeds because the loop runs over the dictionary's own keys.
                tableFields.TryGetValue(tableName, out excludedFields);
                if (excludedFields.Count > 0)
                {
                    this.mLogEngine.SendLog("I seguenti campi della tabella " + tableName + " sono esclusi dalla sincronizzazione: " + string.Join(", ", (IEnumerable<string>)excludedFields), false);
                    excludeValidation = true;
                }
            }
            // The "all fields synced" message appears only when no table has any excluded field.
            if (!excludeValidation)
                this.mLogEngine.SendLog("Tutti i campi delle tabelle sono stati messi in sincronizzazione senza alcuna eccezione", false);
            return tableFields;
        }

        /// <summary>
        /// Cancella le righe che sono state eliminate sincronizzando per mirrortable.td
        /// è necessario perchè la sincro non fa itnegrità referenziale e nemmeno delete
        /// </summary>
        /// <param name="dbMaster"></param>
        /// <param name="dbSlave"></param>
        /// <param name="orderedTableList"></param>
        /// <param name="startDate"></param>
        /// <param name="dbSourceSlave"></param>
        private void RemovedDeleteRows(DataDB dbMaster, DataDB dbSlave, List<string> orderedTableList, DateTime startDate, string dbSourceSlave)
        {
            this.mLogEngine.SendLog(@"Cancello gli elementi nel database slave: " + dbSourceSlave + " previsti nella tabella SysMirrorTablesDeletes", false);
            // The list is copied before it is reversed, so the caller's list keeps its order.
            // Deletions run from the last table in the list to the first.
            List<string> reversedTables = orderedTableList.ToList<string>();
            reversedTables.Reverse();
            DataParameters parameters = new DataParameters() {
                  new DataParameter("@DBSourceSlave", DataType.String, (object) dbSourceSlave),
                  new DataParameter("startDate", DataType.Date, (object) startDate),
                  new DataParameter("Table", DataType.String, (object) "")
            };
            DataTable dataTable = new DataTable();
            // This first query only finds out which tables have pending deletions. Names are
            // lowercased here, and the loop compares them against lowercased names, so the match
            // ignores case.
            dbMaster.ExecuteRead(dataTable, "SELECT lower([TableName]) as [TableName] FROM [SysMirrorTablesDeletes] WHERE DBSourceSlave=@DBSourceSlave and [execution] <= @startDate", (DataParameters)parameters);
            List<string> tablesWithDeletes = dataTable.Rows.Cast<DataRow>().Select(row => DataTableHelper.GetField<string>(row, "TableName")).ToList();
            foreach (string name in reversedTables)
            {
                if (tablesWithDeletes.Contains(name.ToLower()))
                {
                    this.mLogEngine.SendLog($"Rimozione dati dalla tabella {name}", false);
                    parameters["Table"].Value = (object)name;
                    // This filter uses a strict execution < startDate, while the query above uses
                    // <=. A record whose execution equals startDate can mark its table as having
                    // deletions without being read or deleted here.
                    List<DeletedRow> deletedRowList = dbMaster.ExecuteRead<List<DeletedRow>>("SELECT * FROM [SysMirrorTablesDeletes] where [tableName] = @Table and [execution] < @startDate and DBSourceSlave=@DBSourceSlave", (DataParameters)parameters);
                    int remaining = deletedRowList.Count;
                    int index = 0;
                    while (remaining > 0)
                    {
                        // Keys are sent in batches of 100 rows. For example, 250 recorded
                        // deletions become three DELETE statements covering 100, 100 and 50 rows.
                        List<DeletedRow> batch = deletedRowList.Skip<DeletedRow>(index).Take<DeletedRow>(100).ToList<DeletedRow>();
                        if (batch.Count == 0)
                            break;
                        // The table name is bracket-quoted by QuoteName. The key values travel as
                        // parameters named @pk1_0, @pk2_0 and so on, which GetDeleteParameters and
                        // GetDeleteWhereCondition build with matching indexes.
                        dbSlave.ExecuteCommand($"DELETE FROM {QuoteName(name)} WHERE {this.GetDeleteWhereCondition(batch)}", this.GetDeleteParameters(batch));
                        index += batch.Count;
                        remaining -= batch.Count;
                    }
                    // The master's records for this table are removed only after every batch has
                    // run. If a batch throws, they stay and are replayed on the next run.
                    dbMaster.ExecuteCommand("DELETE FROM [SysMirrorTablesDeletes] WHERE [tableName] = @Table and [execution] < @startDate and DBSourceSlave=@DBSourceSlave", (DataParameters)parameters);
                }
            }
        }

        /// <summary>
        /// Raddoppia gli apici per l'uso di un valore in una stringa SQL
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Returns null for null input. For example, O'Brien becomes O''Brien.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Racchiude un identificatore tra parentesi quadre per l'uso in una stringa SQL
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string QuoteName(string name)
        {
            // A null name becomes []. For example, a]b becomes [a]]b].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Genera i parametri con i valori delle chiavi per la delete
        /// </summary>
        /// <param name="deletedStep"></param>
        /// <returns></returns>
        private DataParameters GetDeleteParameters(List<DeletedRow> deletedStep)
        {
            DataParameters parameters = new DataParameters();
            // The first row alone decides how many key columns every row gets parameters for.
            // Values are always passed as strings.
            DeletedRow first = deletedStep.First();
            for (int i = 0; i < deletedStep.Count; i++)
            {
                DeletedRow row = deletedStep[i];
                parameters.Add(new DataParameter($"@pk1_{i}", DataType.String, (object)row.Pk1Value));
                if (first.Pk2 != null)
                    parameters.Add(new DataParameter($"@pk2_{i}", DataType.String, (object)row.Pk2Value));
                if (first.Pk2 != null && first.Pk3 != null)
                    parameters.Add(new DataParameter($"@pk3_{i}", DataType.String, (object)row.Pk3Value));
            }
            return parameters;
        }

        /// <summary>
        /// Genera la clausula di where per la delete
        /// </summary>
        /// <param name="deletedStep"></param>
        /// <returns></returns>
        private string GetDeleteWhereCondition(List<DeletedRow> deletedStep)
        {
            // Builds one of three shapes, depending on how many key columns the first row has.
            // With one key it gives "[Id] IN (@pk1_0, @pk1_1)". With two or three keys it joins
            // one (... AND ...) group per row with OR.
            string deletedRows = string.Empty;
            DeletedRow first = deletedStep.First();
            if (first.Pk1 != null)
            {
                if (first.Pk2 == null)
                {
                    deletedRows = string.Join(", ", deletedStep.Select<DeletedRow, string>((row, i) => $"@pk1_{i}").ToArray<string>());
                    return QuoteName(first.Pk1) + " IN (" + deletedRows + ")";
                }
                if (first.Pk3 == null)
                {
                    int counter = 1;
                    foreach (DeletedRow current in deletedStep)
                    {
                        int i = counter - 1;
                        // Column names are taken from each row, while the parameter index i counts
                        // from 0, matching the @pk1_i names in GetDeleteParameters.
                        deletedRows += $"({QuoteName(current.Pk1)} = @pk1_{i} ";
                        deletedRows += $"AND {QuoteName(current.Pk2)} = @pk2_{i})";
                        if (counter < deletedStep.Count)
                            deletedRows += " OR ";
                        ++counter;
                    }

                    return deletedRows;
                }
                int rowCounter = 1;
                foreach (DeletedRow current in deletedStep)
                {
                    int i = rowCounter - 1;
                    deletedRows += $"({QuoteName(current.Pk1)} = @pk1_{i}";
                    deletedRows += $" AND {QuoteName(current.Pk2)} = @pk2_{i}";
                    deletedRows += $" AND {QuoteName(current.Pk3)} = @pk3_{i})";
                    if (rowCounter < deletedStep.Count)
                        deletedRows += " OR ";
                    ++rowCounter;
                }

                return deletedRows;
            }
            // The exception is thrown only when the first row has no Pk1, and it ends
            // RemovedDeleteRows for the whole slave.
            throw new Exception("DeletedRow non valido");
        }

        /// <summary>
        /// Pulisce tutta la tabella SysMirrorTablesDelete. E' necessario quando blocchiamo la propagazione dei dati dai master
        /// e quindi non ha senso aggiornare le informazioni di delete perchè tanto non verrebbero consumate
        /// </summary>
        /// <param name="dbMaster"></param>
        /// <param name="dbSourceSlave"></param>
        private void ClearDeletedRows(DataDB dbMaster, string dbSourceSlave)
        {
            this.mLogEngine.SendLog(@"Pulizia totale della tabella SysMirrorTablesDeletes per il database slave: " + dbSourceSlave, false);
            // Removes every deletion record for this slave whatever its execution date, because a
            // first sync copies the tables in full.
            dbMaster.ExecuteCommand("DELETE FROM [SysMirrorTablesDeletes] where DBSourceSlave=@DBSourceSlave", new DataParameter("@DBSourceSlave", DataType.String, (object)dbSourceSlave));
        }

        /// <summary>
        /// Verifica se la mirrortable può omettere la data di ultimo aggiornamento nel join perchè è la prima sincronizzazione
        /// e quindi il db slave è vuoto
        /// </summary>
        /// <param name="mirrorTable"></param>
        /// <param name="dataDBSlave"></param>
        /// <returns></returns>
        private bool CanSync(MirrorTableEntity mirrorTable, DataDB dataDBSlave)
        {
            // Any sync after the first is always allowed. Only a first sync checks whether the
            // slave is empty.
            if (mirrorTable.LastSyncDate != DBHelper.NullDateValue)
                return true;

            // Table names are written into the SQL text as quoted literals, with single quotes
            // doubled by EscapeSql.
            string tableNames = String.Join(", ", mirrorTable.ImportTables.Select(x => "'" + EscapeSql(x.TableName) + "'").ToArray());
            // The row counts come from sys.partitions, so no table is scanned. Any user table in
            // the list with a nonzero row count produces a single row.
            string sql = @"select top 1 1 as Rowcnt    
from sys.partitions a
join sys.tables b on a.object_id=b.object_id
where b.type='u' and a.rows <> 0 and b.name in (" + tableNames + ")";

            int? rowcnt = dataDBSlave.ExecuteScalar<int?>(sql, (DataParameters)null);
            // When no row comes back, ExecuteScalar gives null, meaning the tables are empty, and
            // the sync goes ahead.
            return !rowcnt.HasValue;
        }

        #endregion methods
    }
}
