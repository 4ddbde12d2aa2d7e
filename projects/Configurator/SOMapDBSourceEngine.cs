/*
 * Keeps the links between local company databases (DB sources) and databases on a remote online
 * service, checks local databases for sync compatibility, and installs or removes SQL triggers
 * that record changes and deletions. Read fetches the online parameters and the current mapping
 * rows over HTTP. Action runs a named action on the rows the user edited in Entity, and most
 * actions end by fetching the mapping again. Every HTTP call builds a fresh client through
 * CreateHttpClient, which adds a time-based X-AUTH-SO header. Sync state is written locally to the
 * DBSourcesSyncInfo table and to the EnableOnlineSync parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.License;
using Pellarex.EstroAF.Online;
using Pellarex.EstroAF.Core;
using System.Net.Http.Headers;

namespace Configurator
{
    public class SOMapDBSourceEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Protected, so only this class or a derived class can call it; the item name goes
        /// straight to the base engine.
        /// </summary>
        protected SOMapDBSourceEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Casts the base engine's mEntity, so it throws InvalidCastException if the base holds a
        /// different entity type. Action reads the rows being edited through this property.
        /// </summary>
        private SOMapDBSourceEntity Entity => (SOMapDBSourceEntity)mEntity;

        /// <summary>
        /// Starts from the entity the base builds and then adds online data. GetSOParameters turns
        /// a REST failure into OnlineServiceParameterException, so Read fails when the service
        /// cannot be reached. When no parameters come back, the base values stay and Righe is
        /// empty.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            var entity = (SOMapDBSourceEntity)base.Read(param);

            var soParameter = GetSOParameters();
            if (soParameter != null)
            {
                entity.IsActive = soParameter.IsActive;
                entity.IDOnline = soParameter.IDOnline;
                entity.NumberOfDatabase = soParameter.NumberOfDatabase;
            }

            // The local strong-password check runs on every read, even when its result is replaced
            // just below.
            entity.SuperUserHasStrongPassword = IsSuperUserUsingStrongPassword();
            // For the IDOnline value 25889 the flag is forced to true, whatever the stored
            // password is.
            if (soParameter != null && soParameter.IDOnline == 25889)
            {
                entity.SuperUserHasStrongPassword = true;
            }

            // Mappings are fetched only when there are parameters, which supply the IDOnline for
            // the request. Otherwise an empty list is used, so Righe is never null.
            var mappings = soParameter != null ? GetSORigheDBSourceMappings(soParameter) : new List<SOMapDBSourceRiga>();
            entity.Righe = new ObservableList<SOMapDBSourceRiga>(mappings);
            // LinkSol gets the service URL from the local file, or the built-in default when the
            // file gives none.
            entity.LinkSol = GetOnlineUrl();

            return entity;
        }

        /// <summary>
        /// Dispatches on actionName. The online-parameter check comes before the switch, so when
        /// the service is inactive or returns nothing, even unknown names do not reach base.Action;
        /// the result only carries IsActive=false.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            var result = new ResultEntity();

            var soParameter = GetSOParameters();
            if (soParameter == null || soParameter.IsActive == false)
            {
                result.Data.Add("IsActive", false);
                return result;
            }
            switch (actionName)
            {
                // Checks every name in DBSourceToCheck and returns one DBCheckResult for each. A
                // source counts as incompatible if it has at least one table problem or one script
                // problem. The warning lists those names joined by ", ", for example "A, B".
                case "AnalizeDBSource":
                    {
                        ObservableList<DBCheckResult> results = new ObservableList<DBCheckResult>();

                        foreach (var dbSource in Entity.DBSourceToCheck)
                        {
                            results.Add(CheckDBSource(dbSource));
                        }

                        result.Data.Add("DBCheckResult", results);

                        var dbSourcesNotCompatible = results
                            .Where(a => a.CheckTables.Count > 0 || a.CheckScript.Count > 0)
                            .ToList();
                        if (dbSourcesNotCompatible.Count > 0)
                        {
                            result.MessageList.Add(new MessageItem("Le seguenti ditte non sono compatibili: {0}",
                                -1, MessageType.Warning, new[]
                                {
                                    string.Join(", ", dbSourcesNotCompatible.Select(a => a.DBSource).ToArray())
                                }));
                        }
                        break;
                    }
                // The order matters here. Names are checked online first, and if errors come back
                // the action returns before any trigger, online mapping or local state is touched.
                case "SaveMapping":
                    {
                        var messageList = CheckOnlineDBSource(soParameter, Entity.Righe);
                        if (messageList.HasErrors)
                        {
                            result.MessageList.AddRange(messageList);
                            return result;
                        }

                        // Local triggers are created only when IdTenant is 1, and before the new
                        // mapping is sent online.
                        if (UserContextCore.Current.IdTenant == 1)
                            CheckAndCreateDatabaseTrigger(soParameter, Entity.Righe);
                        // Sends the changed rows that are not marked for removal. The two local
                        // updates after it then record the sync state and the global sync flag
                        // from the same rows.
                        UpdateOnlineDBSources(soParameter, Entity.Righe, Entity.SyncObjectToExcludes);
                        UpdateDBSourceSyncInfo(Entity.Righe); //imposto lo stato di sincronizzazione
                        UpdateEnableOnlineSyncOnParametri(Entity.Righe); //salvo il parametro EnableOnlineSync sulla tabella parametri

                        // Fetches the rows again, so the client sees what the server stored, with
                        // every row reset to Unchanged and PremiseDBSourceOnRead refreshed.
                        result.Data.Add("Righe", new ObservableList<SOMapDBSourceRiga>(GetSORigheDBSourceMappings(soParameter)));


                        if (UserContextCore.Current.IdTenant == 1 || UserContextCore.Current.IsPrivateCloud)
                        {
                            // A row is newly associated when it now has a premise source but had
                            // none when it was read; PremiseDBSourceOnRead holds the value
                            // captured by GetSORigheDBSourceMappings.
                            var missingDefaultPassword = Entity.Righe.Any(a => !string.IsNullOrEmpty(a.PremiseDBSource) && string.IsNullOrEmpty(a.PremiseDBSourceOnRead));
                            if (missingDefaultPassword)
                            {
                                result.MessageList.Add(new MessageItem("Attendere il termine della prima sincronizzazione per accedere alle aziende appena associate", -1, MessageType.Warning));
                            }
                        }
                        break;
                    }
                case "RemoveMapping":
                    {
                        // Allowed only for tenant 1 or a private cloud. RemoveMappingCloud below
                        // takes exactly the opposite case, so for any context only one of the two
                        // actions passes its guard.
                        if (UserContextCore.Current.IdTenant != 1 && UserContextCore.Current.IsPrivateCloud == false)
                        {
                            result.MessageList.Add(new MessageItem("Operazione non consentita per le installazioni Vision in Public Cloud", -1, MessageType.Warning));
                            return result;
                        }

                        // Drops the local triggers for rows marked RemoveMapping and, for tenant
                        // 1, also deletes the online database. Nothing is sent to the so/mapping
                        // endpoint here.
                        CheckAndDestroyLocalDatabaseTrigger(soParameter, Entity.Righe);
                        UpdateDBSourceSyncInfo(Entity.Righe);//imposto lo stato di sincronizzazione sulla tabella DBSourceSyncInfo
                        UpdateEnableOnlineSyncOnParametri(Entity.Righe); //salvo il parametro EnableOnlineSync sulla tabella parametri 

                        result.Data.Add("Righe", new ObservableList<SOMapDBSourceRiga>(GetSORigheDBSourceMappings(soParameter)));
                        break;
                    }
                case "RemoveMappingCloud":
                    {
                        // Runs only for a tenant other than 1 that is not a private cloud. It
                        // unmaps online and does not touch local triggers.
                        if(UserContextCore.Current.IdTenant == 1 || UserContextCore.Current.IsPrivateCloud == true)
                        {
                            result.MessageList.Add(new MessageItem("Operazione non consentita per le installazioni premise e Private Cloud", -1, MessageType.Warning));
                            return result;
                        }
                        UnmapTenantSODatabase(soParameter, Entity.Righe);
                        UpdateDBSourceSyncInfo(Entity.Righe);//imposto lo stato di sincronizzazione sulla tabella DBSourceSyncInfo
                        UpdateEnableOnlineSyncOnParametri(Entity.Righe); //salvo il parametro EnableOnlineSync sulla tabella parametri 

                        result.Data.Add("Righe", new ObservableList<SOMapDBSourceRiga>(GetSORigheDBSourceMappings(soParameter)));
                        break;
                    }
                case "SaveMappingProperty":
                    {
                        // Takes the row whose OnlineDBSource equals
                        // CurrentOnlineDbSourceSeleceted. First throws InvalidOperationException
                        // when no row matches.
                        var rigaToDelete = Entity.Righe.First(x => x.OnlineDBSource == Entity.CurrentOnlineDbSourceSeleceted);
                        // A DataContract serialize and deserialize round trip gives a deep copy,
                        // so removing tables from the copy leaves the row in Entity.Righe as it
                        // was.
                        var rigaToDeleteClone = (SOMapDBSourceRiga)SerializeHelper.DataContractDeserialize( SerializeHelper.DataContractSerialize(rigaToDelete, false));
                        // Locked tables are left out of what is posted online, while the original
                        // row with all its tables is used for the local triggers below.
                        rigaToDeleteClone.SyncImportTable.RemoveAll(x =>  x.Locked);
                        UpdateOnlineDBSourcesProperty(soParameter, new List<SOMapDBSourceRiga>() {rigaToDeleteClone});
                        // Unlike SaveMapping, this has no tenant check. The call still does
                        // nothing unless the row has MustCreateTrigger set.
                        CheckAndCreateDatabaseTrigger(soParameter, new ObservableList<SOMapDBSourceRiga>() { rigaToDelete });
                        
                        break;
                    }
                default:
                    // Names not handled here go to the base engine, but only when online
                    // parameters exist and are active.
                    return base.Action(actionName);
            }

            return result;
        }

        /// <summary>
        /// Brings the DBSourcesSyncInfo rows of the current tenant in line with the edited rows. A
        /// removed row marks its existing entry Deleted, and a modified row with no entry gets a
        /// new Added entry. Entries left Unchanged are dropped before ExecuteUpdate, so only
        /// changes are saved. Example: A is removed and has an entry, B is modified and has none, C
        /// is untouched; the saved list is A Deleted and B Added.
        /// </summary>
        private void UpdateDBSourceSyncInfo(ObservableList<SOMapDBSourceRiga> righe)
        {
            //DataDB local source
            var dbLocal = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

            //read from local source
            var sources = dbLocal.ExecuteRead<List<DBSourceSyncInfoEntity>>(
                "SELECT * FROM [DBSourcesSyncInfo] WHERE [IDTenant] = @IDTenant",
                new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));

            // Rows the user did not touch take no part in either loop.
            var righeToUpdateState = righe.Where(a => a.State != EntityState.Unchanged).ToList();

            //rimuovo dallo stato di sincronizzazione le db source rimosse
            foreach (var dbSource in righeToUpdateState.Where(a => a.RemoveMapping))
            {
                // Entries are matched on the premise DB source name, not on the online name.
                var soMapDBSourceSyncInfoEntity =
                    sources.FirstOrDefault(a => a.DBSource == dbSource.PremiseDBSource);
                if (soMapDBSourceSyncInfoEntity != null)
                    soMapDBSourceSyncInfoEntity.State = EntityState.Deleted;
            }

            //aggiungo alla sincronizzazione le nuove db source associate
            foreach (var dbSource in righeToUpdateState.Where(a => a.State == EntityState.Modified))
            {
                // A modified row that already has an entry leaves it Unchanged, so it is discarded
                // below and not rewritten.
                var dbSourceSyncInfoEntity = sources.FirstOrDefault(a => a.DBSource == dbSource.PremiseDBSource);
                if (dbSourceSyncInfoEntity == null)
                {
                    dbSourceSyncInfoEntity = new DBSourceSyncInfoEntity
                    {
                        IDTenant = UserContextCore.Current.IdTenant,
                        DBSource = dbSource.PremiseDBSource,
                        State = EntityState.Added
                    };
                    sources.Add(dbSourceSyncInfoEntity);
                }
            }

            // Pruning here keeps ExecuteUpdate from processing entries that have no change.
            sources.RemoveAll(a => a.State == EntityState.Unchanged);

            //salvo su db source in locale lo stato di sincronizzazione
            dbLocal.ExecuteUpdate(sources, "SELECT * FROM [DBSourcesSyncInfo]");
        }

        /// <summary>
        /// Opens the named source for the current tenant and gathers three kinds of problems:
        /// columns with unsupported data types, identity columns whose names start with NCP, and
        /// script errors from the updater. Table problems are flagged IsProductTable when the table
        /// is in the product archive list.
        /// </summary>
        private DBCheckResult CheckDBSource(string dbSource)
        {
            var dbLocal = DataDBFactory.DBCreate(AppConfig.GetDBSource(dbSource, UserContextCore.Current.IdTenant));

            // Reads the zip archive once per checked source. The names come back lower-case, which
            // is why the comparisons below lower the table name.
            var productTables = GetProductTables();

            //Wrong Type = data type not in the supported list
            var typeNotValidList = dbLocal.ExecuteRead<List<DBCheckTableResult>>(@"
                SELECT c.[table_name] as TableName, c.[column_name] as ColumnName, c.[data_type] as DataType 
                FROM [INFORMATION_SCHEMA].[TABLES] t 
                    INNER JOIN [INFORMATION_SCHEMA].[COLUMNS] c ON t.[TABLE_SCHEMA] = c.[TABLE_SCHEMA] AND t.[TABLE_NAME] = c.[TABLE_NAME]
                WHERE 
                    t.[TABLE_TYPE] = 'BASE TABLE' AND
                    c.[DATA_TYPE] NOT IN (
                    'varchar', 
                    'nvarchar', 
                    'char',
                    'nchar',
                    'text',
                    'ntext',
                    'image',
                    'uniqueidentifier',
                    'int',
                    'smallint',
                    'bigint',
                    'bit',
                    'int identity',
                    'smallint identity',
                    'bigint identity',
                    'decimal',
                    'money',
                    'numeric',
                    'float',
                    'real',
                    'tinyint',
                    'datetime',
                    'date',
                    'binary',
                    'varbinary',
                    'sql_variant',      
                    'xml',
                    'sysname',
                    'smalldatetime',
                    
                    'datetimeoffset'
                    )
                ORDER BY c.[table_name], c.[column_name]");
            typeNotValidList.ForEach(a => a.IsProductTable = productTables.Contains(a.TableName.ToLower()));

            //Generic Identity
            var genericIdentityList = dbLocal.ExecuteRead<List<DBCheckTableResult>>(@"
                SELECT [COLUMN_NAME] as ColumnName, [TABLE_NAME] as TableName, [DATA_TYPE] as DataType
                FROM [INFORMATION_SCHEMA].[COLUMNS]
                WHERE [COLUMN_NAME] LIKE 'NCP%' AND COLUMNPROPERTY(object_id([TABLE_SCHEMA] +'.' + [TABLE_NAME]), [COLUMN_NAME], 'IsIdentity') = 1 
            ");
            genericIdentityList.ForEach(a => a.IsProductTable = productTables.Contains(a.TableName.ToLower()));
            // Drops identity columns the type check already reported, so each table and column
            // pair appears at most once in CheckTables.
            genericIdentityList.RemoveAll(a => typeNotValidList.FirstOrDefault(b => a.TableName == b.TableName && a.ColumnName == b.ColumnName) != null);
            if (genericIdentityList.Count > 0)
            {
                typeNotValidList.AddRange(genericIdentityList);
            }

            var checkScriptLog = new CheckScriptLog();
            var checkScript = new List<DBCheckScript>();

            try
            {
                // The type is resolved late by assembly-qualified name. If it cannot be loaded,
                // Type.GetType returns null, the following call throws NullReferenceException, and
                // the general catch leaves checkScript empty.
                var type = Type.GetType("Pellarex.Engines.DataDBExt, DatabaseUpdaterFacade");
                // Asks the updater for its private cache key for GetAllScripts on this database
                // and removes that entry, so the scripts are checked against the current state and
                // not a cached run.
                var cacheKey = (string)type.GetMethod("GetCacheKey", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, new object[] { dbLocal, "GetAllScripts", null });
                if (!string.IsNullOrEmpty(cacheKey)) CacheManager.Remove(type, cacheKey);
                // GetAllScripts writes its problems into checkScriptLog. Because it is called
                // through reflection, anything it throws comes back wrapped in
                // TargetInvocationException.
                type.GetMethod("GetAllScripts", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Invoke(null, new object[] { dbLocal, checkScriptLog });
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Only InvalidObjectInsideDatabaseException produces script results. Any other
                // inner exception is swallowed and the source shows no script problems.
                if (ex.InnerException is InvalidObjectInsideDatabaseException)
                {
                    // Log lines without a colon are ignored. For the others, the text before the
                    // first colon is the script name and the text up to the second colon is the
                    // description: "S1:bad:x" gives S1 and "bad", and the trailing part is lost.
                    var errors = checkScriptLog.GetErrors().Where(a => a.Contains(":")).ToList();
                    foreach (var error in errors)
                    {
                        string[] errorMessage = error.Split(':');
                        checkScript.Add(new DBCheckScript { ScriptName = errorMessage[0], ErrorDescription = errorMessage[1] });
                    }

                }
            }
            catch (Exception)
            {
                //non c'è la tabella version oppure non ci sono transizioni
            }

            return new DBCheckResult
            {
                DBSource = dbSource,
                CheckTables = new ObservableList<DBCheckTableResult>(typeNotValidList),
                CheckScript = new ObservableList<DBCheckScript>(checkScript)
            };
        }

        /// <summary>
        /// Lists the entries of AppDBNew.zip under the BackupNetworkPath setting and keeps those
        /// under /Data/ that end in .dat. "/Data/Clienti.dat" becomes "clienti". Replace removes
        /// every occurrence of both strings, not only the prefix and suffix.
        /// </summary>
        private List<string> GetProductTables()
        {
            var zipPath = Path.Combine(ConfigurationManager.AppSettings["BackupNetworkPath"], "AppDBNew.zip");
            return ZipHelper.List(zipPath)
                .Where(a => a.StartsWith("/Data/") && a.EndsWith(".dat"))
                .Select(a => a.Replace("/Data/", "")
                    .Replace(".dat", "")
                    .ToLower())
                .ToList();
        }

        /// <summary>
        /// Handles only rows flagged MustCreateTrigger. When a row carries its own table list, each
        /// entry is stamped with the row's friendly name and IDOnline and set Selected, so every
        /// table in that list gets a trigger. Otherwise the list comes from the service through
        /// GetImportTables.
        /// </summary>
        private void CheckAndCreateDatabaseTrigger(SOParameterEntity paramEntity, ObservableList<SOMapDBSourceRiga> mappings)
        {
            var dbSources = mappings
                .Where(a => a.MustCreateTrigger)
                .ToList();
            foreach (var dbSource in dbSources)
            {
                if (dbSource.SyncImportTable != null && dbSource.SyncImportTable.Any())
                {
                    dbSource.SyncImportTable.ForEach( a =>
                    {
                        a.DBSource = dbSource.OnlineDBSourceFriendlyName;
                        a.IDOnline = dbSource.IDOnline;
                        a.Selected = true;
                    });
                }

                // Only Selected tables are passed on. Local-only tables that GetImportTables adds
                // are never Selected, so they get no trigger.
                var importTables = GetImportTables(paramEntity.IDOnline, dbSource.OnlineDBSource, dbSource.PremiseDBSource, dbSource.SyncImportTable)
                    .Where(a => a.Selected)
                    .Select(a => a.Tablename)
                    .ToList();

                CheckAndCreateDatabaseTrigger(dbSource.PremiseDBSource, importTables);
            }
        }

        /// <summary>
        /// Merges the given list, or the service's list when the given one is null or empty, with
        /// the user tables of the local database. A local table whose name matches a listed table,
        /// ignoring case, is dropped so the listed entry wins. The rest are added with Selected and
        /// Locked false. When the caller passes a non-empty list, that same list object is extended
        /// in place.
        /// </summary>
        protected List<ImportTableEntity> GetImportTables(int idOnline, string dbSource, string premiseDBSource, List<ImportTableEntity> importTableEntities)
        {
            var soTableList = new List<ImportTableEntity>();
            var allServerDbTables = new List<ImportTableEntity>();

            if (importTableEntities != null && importTableEntities.Any())
            {
                soTableList = importTableEntities;
            }
            else
            {
                soTableList = GetSOImportTables(idOnline, dbSource);
            }

            var dbLocal = DataDBFactory.DBCreate(AppConfig.GetDBSource(premiseDBSource, UserContextCore.Current.IdTenant));
            var dtLocaltables = new DataTable();
            // Type 'U' in sysobjects selects user tables. Selected and Locked come back as bit
            // constants 0, so every local entry starts unselected and unlocked.
            dbLocal.ExecuteRead(dtLocaltables, "SELECT Convert(bit, 0) as Selected, Convert(bit, 0) as Locked, name FROM sysobjects WHERE type = N'U' ");
            allServerDbTables = dtLocaltables.Rows.Cast<DataRow>().Select(a => new ImportTableEntity
                                                                          {
                                                                              IDOnline = idOnline,
                                                                              DBSource = dbSource,
                                                                              Locked = a.GetField<bool>("Locked"),
                                                                              Selected = a.GetField<bool>("Selected"),
                                                                              Tablename = a.GetField<string>("name")
                                                                          }).ToList();

            // ToList takes a snapshot first, so removing items from allServerDbTables during
            // ForEach does not change the sequence being iterated.
            allServerDbTables.Where( a => soTableList.Any(b => b.Tablename.ToLower() == a.Tablename.ToLower())).ToList().ForEach(a => allServerDbTables.Remove(a));
            soTableList.AddRange(allServerDbTables);


            // Sorts by name and then drops every table whose name starts with an underscore, from
            // both sources.
            return soTableList.OrderBy(a => a.Tablename).ToList()
                                                        .Where(a => !a.Tablename.StartsWith("_")).ToList();
        }
        
        /// <summary>
        /// Creates a SOL_TRIG_&lt;table&gt; trigger on each requested table that exists locally and
        /// does not have one yet. Requested names are upper-cased and de-duplicated, then joined
        /// with the local tables, which also carry upper-case names. A requested name with no
        /// matching local table is skipped without any message.
        /// </summary>
        protected virtual void CheckAndCreateDatabaseTrigger(string premiseDBSource, List<string> importTables)
        {
            var dbLocal = DataDBFactory.DBCreate(AppConfig.GetDBSource(premiseDBSource, UserContextCore.Current.IdTenant));

            GetLocalTablesAndTriggers(dbLocal, out var allTables, out var allTriggers);

            var tablesToSet = importTables.Select(b => b.ToUpper())
                                          .Distinct()
                                          .ToList()
                                          .Join(allTables, a => a, b => b.Name, (a, b) => new { Table = a, b.Id })
                                          .ToList();

            foreach (var tableToSet in tablesToSet)
            {
                var tableInfo = tableToSet;
                try
                {
                    // The trigger must have the expected name, ignoring case, and belong to this
                    // table's object id. A trigger with that name on a different table does not
                    // count.
                    if (allTriggers.Where(a => a.Name.ToLower() == $"SOL_TRIG_{tableInfo.Table}".ToLower() && a.ParentId == tableInfo.Id).FirstOrDefault() != null) continue;

                    var primaryKeysDataTable = new DataTable();
                    // sp_primary_keys_rowset returns the key columns of the table with their
                    // ordinals, which set the order of the key slots below.
                    dbLocal.ExecuteStoredProc(primaryKeysDataTable, "sp_primary_keys_rowset", new DataParameter("table_name", DataType.String, tableInfo.Table));

                    var tablePk = primaryKeysDataTable.Rows.Cast<DataRow>().Select(a => new
                    {
                        ColumnName = a.GetField<string>("Column_Name").ToUpper(),
                        Position = a.GetField<int>("Ordinal")
                    }).OrderBy(b => b.Position).ToList();

                    // A table without a primary key gets no trigger, because deleted rows could
                    // not be identified.
                    if (tablePk.Count == 0) continue;

                    // The DataTable variable is reused to hold the metadata of every column in the
                    // table, not only the key columns; the type lookup and the UltimaModifica
                    // check read from it.
                    primaryKeysDataTable = new DataTable();
                    //Return rows if found
                    dbLocal.ExecuteRead(primaryKeysDataTable, "SELECT [COLUMN_NAME], [ORDINAL_POSITION], [DATA_TYPE] FROM [INFORMATION_SCHEMA].[COLUMNS] WHERE TABLE_NAME = @TableName",
                                            new DataParameter("TableName", DataType.String, tableInfo.Table));

                    // True when any column is named UltimaModifica, ignoring case. FirstOrDefault
                    // gives false when there is none.
                    var hasUltimaModifica = primaryKeysDataTable.Rows
                        .Cast<DataRow>()
                        .Where(dr => ((string)dr["COLUMN_NAME"]).ToLower() == "ultimamodifica")
                        .Select(dr => !string.IsNullOrEmpty((string)dr["COLUMN_NAME"]))
                        .FirstOrDefault();

                    string triggerScript;
                    // Column list template for the SOLDeletedRows insert. It has three slots of
                    // name, value and type for up to three key columns, and #id becomes the row id
                    // expression.
                    string triggerCommand = "#col1, #pk1, #type1, #col2, #pk2, #type2, #col3, #pk3, #type3, #id";

                    var wherePrimaryKey = string.Empty;
                    foreach (var pkColumn in tablePk)
                    {
                        // Looks up the SQL type of the key column. First throws if the column is
                        // missing from INFORMATION_SCHEMA, and the catch below then reports the
                        // table.
                        var pkType = primaryKeysDataTable.Rows.Cast<DataRow>().Where(np => np.GetField<string>("COLUMN_NAME").ToUpper() == pkColumn.ColumnName)
                                                                              .Select(b => b.GetField<string>("DATA_TYPE"))
                                                                              .First();
                        // Maps SQL types to .NET type names stored with the deleted row: int
                        // becomes System.Int32 and nvarchar becomes System.String. Types not
                        // listed, such as uniqueidentifier, keep their SQL name.
                        if (pkType == "int") { pkType = typeof(int).FullName; }
                        if (pkType == "smallint") { pkType = typeof(short).FullName; }
                        if (pkType == "bigint") { pkType = typeof(long).FullName; }
                        if (pkType == "varchar" || pkType == "char" || pkType == "nvarchar" || pkType == "nchar" || pkType == "text" || pkType == "ntext") { pkType = typeof(string).FullName; }
                        if (pkType == "date" || pkType == "datetime") { pkType = typeof(DateTime).FullName; }
                        if (pkType == "decimal" || pkType == "numeric" || pkType == "money") { pkType = typeof(decimal).FullName; }

                        // The key ordinal chooses the slot. For a key ID of type int with ordinal
                        // 1, #col1 becomes 'ID', #pk1 becomes Deleted.ID and #type1 becomes
                        // 'System.Int32'. A key column with an ordinal above 3 has no slot and is
                        // not written.
                        triggerCommand = triggerCommand.Replace($"#col{pkColumn.Position}", $"'{pkColumn.ColumnName}'");
                        triggerCommand = triggerCommand.Replace($"#pk{pkColumn.Position}", $"Deleted.{pkColumn.ColumnName}");
                        triggerCommand = triggerCommand.Replace($"#type{pkColumn.Position}", $"'{pkType}'");

                        // Builds the join that finds the changed rows in the table, for example
                        // "T.ID = Inserted.ID AND T.X = Inserted.X ".
                        if (string.IsNullOrEmpty(wherePrimaryKey))
                            wherePrimaryKey = $"{tableInfo.Table}.{pkColumn.ColumnName} = Inserted.{pkColumn.ColumnName} ";
                        else
                            wherePrimaryKey += $"AND {tableInfo.Table}.{pkColumn.ColumnName} = Inserted.{pkColumn.ColumnName} ";
                    }
                    // Each deleted row gets @max plus its row number ordered by the key columns.
                    // With @max 10 and three deleted rows the ids are 11, 12 and 13, so a batch
                    // gets consecutive ids above the current maximum.
                    triggerCommand = triggerCommand.Replace("#id", "@max + ROW_NUMBER() OVER(ORDER BY " + string.Join(", ", tablePk.Select(a => $"Deleted.{a.ColumnName}").ToArray()) + ")");

                    //Clean Pk list
                    for (int i = 2; i <= 3; i++)
                    {
                        // Fills the slots a one- or two-column key did not use with null, so the
                        // insert always supplies all ten columns.
                        triggerCommand = triggerCommand.Replace($"#col{i}", $"null");
                        triggerCommand = triggerCommand.Replace($"#pk{i}", $"null");
                        triggerCommand = triggerCommand.Replace($"#type{i}", $"null");
                    }

                    if (hasUltimaModifica)
                    {
                        // Existing rows whose UltimaModifica is NULL get the current date before
                        // the trigger is created. The trigger then stamps UltimaModifica on every
                        // insert or update and writes plain deletes to SOLDeletedRows.
                        dbLocal.ExecuteCommand("UPDATE [" + tableInfo.Table + "] SET [UltimaModifica] = GetDate() WHERE [UltimaModifica] IS NULL");
                        triggerScript = "CREATE TRIGGER [SOL_TRIG_" + tableInfo.Table + "] ON " + tableInfo.Table + " AFTER INSERT, UPDATE, DELETE AS " +
                                        "BEGIN " +
                                        " declare @max int " + Environment.NewLine +
                                        " " + Environment.NewLine +
                                        " SET NOCOUNT ON; " + Environment.NewLine +
                                        " select @max = isnull(max(id), 0) from SOLDeletedRows" + Environment.NewLine +
                                        " " + Environment.NewLine +
                                        " IF EXISTS(SELECT * FROM Deleted) " +
                                        "    BEGIN " +
                                        "    IF EXISTS(SELECT * FROM Inserted) " +
                                        "        BEGIN " +
                                        "            UPDATE " + tableInfo.Table + " SET UltimaModifica = GetDate() FROM " + tableInfo.Table + " INNER JOIN Inserted ON " + wherePrimaryKey + " " +
                                        "        END " +
                                        "    ELSE " +
                                        "        BEGIN " +
                                        "            INSERT INTO SOLDeletedRows(tablename, pk1, pk1value, pk1type, pk2, pk2value, pk2type, pk3, pk3value, pk3type, id, execution) " +
                                        "            SELECT '" + tableInfo.Table + "', " + triggerCommand + ", GetDate() " +
                                        "            FROM Deleted    " +
                                        "        END     " +
                                        "    END " +
                                        " ELSE " +
                                        "    BEGIN " +
                                        "        IF EXISTS (SELECT * FROM Inserted)                         " +
                                        "            UPDATE " + tableInfo.Table + " SET UltimaModifica = GetDate() FROM " + tableInfo.Table + " INNER JOIN Inserted ON " + wherePrimaryKey + " " +
                                        "        END " +
                                        "    END";
                    }
                    else
                    {
                        // Without UltimaModifica there is nothing to stamp on insert or update, so
                        // the trigger fires only on delete and records the key values of each
                        // deleted row.
                        triggerScript = "CREATE TRIGGER [SOL_TRIG_" + tableInfo.Table + "] ON " + tableInfo.Table + " AFTER DELETE AS " +
                                        "BEGIN " +
                                        "    declare @max int " +
                                        Environment.NewLine +
                                        "    " +
                                        Environment.NewLine +
                                        "    SET NOCOUNT ON; " +
                                        Environment.NewLine +
                                        "    " +
                                        Environment.NewLine +
                                        "    select @max = isnull(max(id), 0) from SOLDeletedRows" +
                                        Environment.NewLine +
                                        "    IF EXISTS(SELECT * FROM Deleted) AND NOT EXISTS(SELECT * FROM Inserted) " +
                                        "    BEGIN " +
                                        "        INSERT INTO SOLDeletedRows(tablename, pk1, pk1value, pk1type, pk2, pk2value, pk2type, pk3, pk3value, pk3type, id, execution) " +
                                        "        SELECT '" + tableInfo.Table + "', " + triggerCommand + ", GetDate() FROM Deleted " +
                                        "    END " +
                                        "END";
                    }
                    // A failure on one table is wrapped with the table's name and rethrown. This
                    // stops the loop, and triggers already created for earlier tables stay in
                    // place.
                    dbLocal.ExecuteCommand(triggerScript);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Errore nella definizione dei trigger per la tabella \"{0}\" \r\n\r\n {1}", tableInfo.Table, ex.Message), ex);
                }
            }
        }

        /// <summary>
        /// Reads tables and triggers from sysobjects in one query. Names are lowered in SQL and
        /// then upper-cased here, so every later comparison works on one case. Tables keep their
        /// object id, and triggers keep parent_obj, the id of the table they belong to. Trim is
        /// needed because the type value can carry trailing spaces.
        /// </summary>
        protected void GetLocalTablesAndTriggers(DataDB dbLocal, out List<LocalTableDescription> allTables, out List<LocalTriggerDescription> allTriggers)
        {
            var localTablesAndTriggers = new DataTable();
            dbLocal.ExecuteRead(localTablesAndTriggers, "SELECT lower(name) name, id, parent_obj, type FROM sysobjects WHERE type IN (N'U', N'TR')");
            allTables = localTablesAndTriggers.Rows.Cast<DataRow>()
                                                   .Where(x => x.GetField<string>("type").Trim().ToUpper() == "U")
                                                   .Select(a => new LocalTableDescription(a.GetField<string>("name").ToUpper(), a.GetField<int>("id"))).ToList();
            allTriggers = localTablesAndTriggers.Rows.Cast<DataRow>()
                                                     .Where(x => x.GetField<string>("type").Trim().ToUpper() == "TR")
                                                     .Select(a => new LocalTriggerDescription(a.GetField<string>("name").ToUpper(), a.GetField<int>("parent_obj"))).ToList();
        }
        
        /// <summary>
        /// Acts only on rows flagged RemoveMapping; the other rows keep their triggers.
        /// </summary>
        private void CheckAndDestroyLocalDatabaseTrigger(SOParameterEntity paramEntity, ObservableList<SOMapDBSourceRiga> onlineDBSources)
        {
            var dbSources = onlineDBSources.Where(a => a.RemoveMapping).ToList();
            foreach (var dbSource in dbSources)
            {
                CheckAndDestroyLocalDatabaseTrigger(paramEntity, dbSource);
            }
        }

        /// <summary>
        /// Local triggers are dropped only when a connection is configured for the premise source
        /// and IDOnline is not 25889. For tenant 1 the online database is deleted as well, after
        /// the local step, even when the local step was skipped.
        /// </summary>
        protected void CheckAndDestroyLocalDatabaseTrigger(SOParameterEntity paramEntity, SOMapDBSourceRiga dbSource)
        {
            if (AppConfig.GetDBSource(dbSource.PremiseDBSource, UserContextCore.Current.IdTenant) != null
                && paramEntity.IDOnline != 25889)
            {
                CheckAndDestroyLocalDatabaseTriggerCore(dbSource);
            }
            if (UserContextCore.Current.IdTenant == 1)
            {
                DropSODatabase(paramEntity, dbSource);
            }
        }

        /// <summary>
        /// Drops the SOL_TRIG_ trigger from every user table in the database that has one, not only
        /// from the tables listed in the mapping.
        /// </summary>
        protected void CheckAndDestroyLocalDatabaseTriggerCore(SOMapDBSourceRiga dbSource)
        {
            var dbLocal = DataDBFactory.DBCreate(AppConfig.GetDBSource(dbSource.PremiseDBSource, UserContextCore.Current.IdTenant));

            GetLocalTablesAndTriggers(dbLocal, out var allTables, out var allTriggers);

            foreach (var tableInfo in allTables)
            {
                try
                {
                    var triggerToDestroy = allTriggers.Where(a => a.Name.ToLower() == $"SOL_TRIG_{tableInfo.Name}".ToLower() && a.ParentId == tableInfo.Id).FirstOrDefault();
                    if (triggerToDestroy != null)
                    {
                        // The name comes from sysobjects in upper case. A failed drop is rethrown
                        // with the table name and stops the remaining tables.
                        dbLocal.ExecuteCommand($"DROP TRIGGER {triggerToDestroy.Name}");
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Errore nella definizione dei trigger per la tabella \"{0}\" \r\n\r\n {1}", tableInfo.Name, ex.Message), ex);
                }
            }
        }

        private void UpdateOnlineDBSources(SOParameterEntity paramEntity, ObservableList<SOMapDBSourceRiga> righe, List<SyncObjectToExclude> syncObjectToExcludes)
        {
            // Only rows that are kept and were edited are sent, so rows marked for removal do not
            // reach the so/mapping endpoint.
            UpdateSORigheDBSourceMapping(paramEntity, righe.Where(a => a.RemoveMapping == false && a.State != EntityState.Unchanged).ToList(), syncObjectToExcludes);
        }

        /// <summary>
        /// Turns EnableOnlineSync on when at least one row, edited or not, has a premise source and
        /// is not being removed. Example: of three rows, one is removed and one has no premise
        /// source; the count is 1, so the flag is true.
        /// </summary>
        private void UpdateEnableOnlineSyncOnParametri(ObservableList<SOMapDBSourceRiga> mappings)
        {
            //gestione EnableOnlineSync
            var mappedDbSorce = mappings.Count(a => string.IsNullOrEmpty(a.PremiseDBSource) == false &&
                                                    a.RemoveMapping == false);
            var param = AppConfig.GetParameter(UserContextCore.Current.IdTenant);
            param.EnableOnlineSync = mappedDbSorce > 0;
            param.State = EntityState.Modified;
            AppConfig.SetParameter(param);
        }

        private MessageList CheckOnlineDBSource(SOParameterEntity paramEntity, ObservableList<SOMapDBSourceRiga> righe)
        {
            var messageList = new MessageList();

            // Only Modified rows are checked. The service returns the names it will not accept,
            // and each becomes a warning that quotes the name.
            var premisedbSources = CheckSODBSources(paramEntity, righe.Where( a => a.State == EntityState.Modified).ToList());
            foreach (var dbsource in premisedbSources)
            {
                messageList.Add(new MessageItem("Il nome dell'azienda online '{0}' non è disponibile, sceglierne un altro", -1, MessageType.Warning, new[] { dbsource}));
            }

            return messageList;
        }

        /// <summary>
        /// Posts the kept, changed rows to so/mappingproperty/{IDOnline}, wrapped in an object with
        /// a righeToUpdateState property. On any failure it adds IDOnline and each row's premise
        /// and online names, numbered from 1, to the exception, and throw; rethrows it with its
        /// stack trace intact.
        /// </summary>
        private void UpdateOnlineDBSourcesProperty(SOParameterEntity paramEntity, List<SOMapDBSourceRiga> righe)
        {
            var righeToUpdateState = righe.Where(a => a.RemoveMapping == false && a.State != EntityState.Unchanged).ToList();

            try
            {
                HttpClient client = CreateHttpClient();
                var requestPath = $"{GetOnlineUrl()}so/mappingproperty/{paramEntity.IDOnline}";
                var reqContent = HttpClientHelper.CreateJsonContent(new { righeToUpdateState });

                var response = client.PostAsync(requestPath, reqContent).Result;
                HttpClientHelper.ThrowRestExceptionIfAny(response);
            }
            catch (Exception exception)
            {
                exception.AddInfo("paramEntity.IDOnline", paramEntity?.IDOnline);
                if (righeToUpdateState != null && righeToUpdateState.Count > 0)
                {
                    int i = 1;
                    foreach (var dbSource in righeToUpdateState)
                    {
                        exception.AddInfo($"premiseDbSource({i})", dbSource.PremiseDBSource);
                        exception.AddInfo($"OnlineDbSource({i})", dbSource.OnlineDBSource);
                        i++;
                    }
                }
                throw;
            }
        }


        /// <summary>
        /// Posts the friendly online names and returns the list the service sends back, which
        /// CheckOnlineDBSource reports as unavailable names. Failures get idOnline added and are
        /// rethrown.
        /// </summary>
        private List<string> CheckSODBSources(SOParameterEntity paramEntity, List<SOMapDBSourceRiga> mapping)
        {
            try
            {
                HttpClient client = CreateHttpClient();
                var requestPath = $"{GetOnlineUrl()}so/check/{paramEntity.IDOnline}";
                var reqContent = HttpClientHelper.CreateJsonContent(mapping.Select(a => a.OnlineDBSourceFriendlyName).ToList());

                var response = client.PostAsync(requestPath, reqContent).Result;
                HttpClientHelper.ThrowRestExceptionIfAny(response);
                return HttpClientHelper.Get<List<string>>(response);
            }
            catch (Exception exception)
            {
                exception.AddInfo("idOnline", paramEntity.IDOnline);
                throw;
            }
        }

        /// <summary>
        /// Posts the mapping rows together with the objects to exclude from sync to
        /// so/mapping/{IDOnline}. On failure each row's names are added to the exception, numbered
        /// from 1.
        /// </summary>
        private void UpdateSORigheDBSourceMapping(SOParameterEntity paramEntity, List<SOMapDBSourceRiga> mapping, List<SyncObjectToExclude> syncObjectToExcludes)
        {
            try
            {
                HttpClient client = CreateHttpClient();
                var requestPath = $"{GetOnlineUrl()}so/mapping/{paramEntity.IDOnline}";
                var reqContent = HttpClientHelper.CreateJsonContent(new { mapping, syncObjectToExcludes });

                var response = client.PostAsync(requestPath, reqContent).Result;
                HttpClientHelper.ThrowRestExceptionIfAny(response);
            }
            catch (Exception exception)
            {
                exception.AddInfo("paramEntity.IDOnline", paramEntity?.IDOnline);
                if (mapping != null && mapping.Count > 0)
                {
                    int i = 1;
                    foreach (var dbSource in mapping)
                    {
                        exception.AddInfo($"premiseDbSource({i})", dbSource.PremiseDBSource);
                        exception.AddInfo($"OnlineDbSource({i})", dbSource.OnlineDBSource);
                        i++;
                    }
                }
                throw;
            }
        }
        
        /// <summary>
        /// Sends a DELETE for the online database named by OnlineDBSource. The diagnostics added on
        /// failure record the premise name, not the online one.
        /// </summary>
        private void DropSODatabase(SOParameterEntity paramEntity, SOMapDBSourceRiga dbSource)
        {
            try
            {
                HttpClient client = CreateHttpClient();
                var requestPath = $"{GetOnlineUrl()}so/database/{paramEntity.IDOnline}/{dbSource.OnlineDBSource}";
                var response = client.DeleteAsync(requestPath).Result;
                HttpClientHelper.ThrowRestExceptionIfAny(response);
            }
            catch (Exception exception)
            {
                exception.AddInfo("paramEntity.IDOnline", paramEntity?.IDOnline);
                exception.AddInfo("dbSource.PremiseDBSource", dbSource?.PremiseDBSource);
                throw;
            }
        }

        /// <summary>
        /// Unmaps online every row flagged RemoveMapping, one request each. The first failure stops
        /// the remaining rows.
        /// </summary>
        private void UnmapTenantSODatabase(SOParameterEntity paramEntity, ObservableList<SOMapDBSourceRiga> onlineDBSources)
        {
            var dbSources = onlineDBSources.Where(a => a.RemoveMapping).ToList();
            foreach (var dbSource in dbSources)
            {
                UnmapTenantSODatabase(paramEntity, dbSource);
            }
        }

        /// <summary>
        /// Sends a DELETE to so/unmap/{IDOnline}/{OnlineDBSource}; nothing local is changed.
        /// </summary>
        private void UnmapTenantSODatabase(SOParameterEntity paramEntity, SOMapDBSourceRiga dbSource)
        {
            try
            {
                HttpClient client = CreateHttpClient();
                var requestPath = $"{GetOnlineUrl()}so/unmap/{paramEntity.IDOnline}/{dbSource.OnlineDBSource}";
                var response = client.DeleteAsync(requestPath).Result;
                HttpClientHelper.ThrowRestExceptionIfAny(response);
            }
            catch (Exception exception)
            {
                exception.AddInfo("paramEntity.IDOnline", paramEntity?.IDOnline);
                exception.AddInfo("dbSource.PremiseDBSource", dbSource?.PremiseDBSource);
                throw;
            }
        }

        /// <summary>
        /// Fetches the mapping rows and prepares them for editing. The friendly name is empty when
        /// the online source equals the online database name. PremiseDBSourceOnRead keeps the value
        /// as read, for SaveMapping's later comparison. Every row is reset to Unchanged.
        /// </summary>
        private List<SOMapDBSourceRiga> GetSORigheDBSourceMappings(SOParameterEntity paramEntity)
        {
            try
            {
                HttpClient client = CreateHttpClient();
                var requestPath = $"{GetOnlineUrl()}so/mapping/{paramEntity.IDOnline}";
                var response = client.GetAsync(requestPath).Result;
                HttpClientHelper.ThrowRestExceptionIfAny(response);

                var mapping = HttpClientHelper.Get<List<SOMapDBSourceRiga>>(response);
                mapping.ForEach(a =>
                {
                    a.OnlineDBSourceFriendlyName = a.OnlineDBSource == a.OnlineDbName ? string.Empty : a.OnlineDBSource;
                    a.PremiseDBSourceOnRead = a.PremiseDBSource;
                    a.State = EntityState.Unchanged;
                });

                // Rows without a friendly name sort on the key "ZZZ", which puts them after most
                // names. The others sort on their premise source, or on their online source when
                // they have no premise source.
                return mapping.OrderBy(a => string.IsNullOrEmpty(a.OnlineDBSourceFriendlyName) ? "ZZZ" : (string.IsNullOrEmpty(a.PremiseDBSource)? a.OnlineDBSource : a.PremiseDBSource)).ToList();
            }
            catch (Exception exception)
            {
                exception.AddInfo("idOnline", paramEntity.IDOnline);
                throw;
            }
        }

        /// <summary>
        /// Reads the SuperUser password of the current tenant from the AppConfig database. A
        /// missing or empty value gives false; otherwise the value is decrypted through
        /// Base64Helper and checked with the strong-password rules.
        /// </summary>
        private bool IsSuperUserUsingStrongPassword()
        {

            var pars = new DataParameters();
            pars.Add(new DataParameter("IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            pars.Add(new DataParameter("UserName", DataType.String, "SuperUser"));

            var dbLocal = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

            var storedPassword = dbLocal.ExecuteScalar<string>("SELECT [Password] FROM [Users] WHERE [IDTenant] = @IDTenant AND [UserName] = @UserName", pars);
            if (string.IsNullOrEmpty(storedPassword)) return false;

            var password = Base64Helper.Decrypt(storedPassword);
            return StrongPasswordHelper.Validate("SuperUser", password) == PasswordStatus.Valid;
        }

        /// <summary>
        /// Has no catch of its own, so failures reach the caller without the IDOnline details the
        /// other calls add.
        /// </summary>
        private List<ImportTableEntity> GetSOImportTables(int idOnline, string dbSource)
        {
            HttpClient client = CreateHttpClient();
            var requestPath = $"{GetOnlineUrl()}so/tables/{idOnline}/{dbSource}";
            var response = client.GetAsync(requestPath).Result;
            HttpClientHelper.ThrowRestExceptionIfAny(response);
            return HttpClientHelper.Get<List<ImportTableEntity>>(response);
        }

        /// <summary>
        /// The request path combines the activation id from the local license with the current
        /// tenant id. A RestException is saved as a server error and rethrown as
        /// OnlineServiceParameterException; other exceptions pass through unchanged.
        /// </summary>
        private SOParameterEntity GetSOParameters()
        {
            var localTecnical = LicenseReader.GetLicenseEntry();
            var idAttivazione = localTecnical.IdAttivazione;

            try
            {
                var client = CreateHttpClient();
                var requestPath = $"{GetOnlineUrl()}so/params/{idAttivazione}/{UserContextCore.Current.IdTenant}";
                
                var response = client.GetAsync(requestPath).Result;
                HttpClientHelper.ThrowRestExceptionIfAny(response);
                return HttpClientHelper.Get<SOParameterEntity>(response);
            }
            catch (RestException ex)
            {
                AppConfig.SaveServerError("OnlineEngineBase", "GetOnlineParameters", ex);
                throw new OnlineServiceParameterException(string.Format("Recupero parametri"), ex);
            }
        }

        /// <summary>
        /// Builds a new client for every call, with a 900-second (15-minute) timeout. A trailing
        /// slash is added to the base address when it is missing.
        /// </summary>
        private HttpClient CreateHttpClient()
        {
                string serviceUrl = GetOnlineUrl();

                if (!serviceUrl.EndsWith("/")) serviceUrl += "/";

                HttpClient client = new HttpClient();
                client.BaseAddress = new Uri(serviceUrl);
                client.Timeout = TimeSpan.FromSeconds(900);

                // The header value is the current UTC time in round-trip "O" format, AES-encrypted
                // with a fixed key, and the encrypted text is then Base64-encoded from its UTF-8
                // bytes.
                var authData = DateTime.UtcNow.ToString("O");
                authData = CryptHelper.EncryptStringAES(authData, "YOUR_SO_AUTH_KEY");
                authData = Convert.ToBase64String(Encoding.UTF8.GetBytes(authData));                

                client.DefaultRequestHeaders.Add("X-AUTH-SO", authData);

                return client;
        }

        /// <summary>
        /// A null or empty URL from the file falls back to the built-in default. The request paths
        /// above append segments directly, so they depend on this value ending in a slash.
        /// </summary>
        private string GetOnlineUrl()
        {
            var url = ServiziOnlineHelper.GetOnlineUrlFromFile();
            if (string.IsNullOrEmpty(url))
                url = "https://onlineservices.example/";

            return url;
        }
        
        /// <summary>
        /// Row of the DBSourcesSyncInfo table, mapped through the Column attributes. The State it
        /// inherits tells ExecuteUpdate whether to insert, delete or skip the row. SyncId is never
        /// set in this class.
        /// </summary>
        public class DBSourceSyncInfoEntity : AbstractUpdatableEntity
        {
            [Column("IDTenant")]
            public int IDTenant { get; set; }

            [Column("DBSource")]
            public string DBSource { get; set; }

            [Column("SyncId")]
            public string SyncId { get; set; }
        }
    }
}
