/*
 * Base for engines that load paged data from named SQL configurations, for either a single list or
 * a master/detail (1N) pair. Each call reads the EngineSqlConfig through AppConfigEngine, copies
 * its SQL and parameters into CustomSqlOptions, and lets subclasses rewrite them through the
 * CustomizePagedDataSql hook. PagerEngine then reads page 1, and the result is wrapped in
 * PagedData. For 1N, every master row on the first page gets its own slave page filtered by the
 * relation's master value. It is collected into an array whose first entry describes the master.
 * When the hook changed the SQL, the new text is stored on the PagedData with SetCustomSource.
 */
namespace Pellarex.EstroAF.Engines
{
    using System.Linq;
    using Pellarex.EstroAF.Core;

    /// <summary>
    /// Classe di base per la gestione dei dati suddivisi in pagine.
    /// Fornisce il metodo protetti per la creazione delle pagine dei dati
    /// </summary>
    public abstract class PagedDataSupportBase : TempTableSupportBase
    {
        /// <summary>
        /// The item name is handed unchanged to TempTableSupportBase.
        /// </summary>
        public PagedDataSupportBase(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Legge il paging
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlName">nome dell'engine sql che carica la tabella</param>
        /// <param name="filter">filtro da passare per il caricamento dati</param>
        /// <returns></returns>
        protected PagedData CreatePagedData<T>(string sqlName, DataParameter filter) where T : class
        {
            // A single filter is wrapped into a one-element DataParameters collection.
            return CreatePagedData<T>(sqlName, new DataParameters(filter));
        }

        /// <summary>
        /// Legge il paging
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlName">nome dell'engine sql che carica la tabella</param>
        /// <param name="filters">filtro da passare per il caricamento dati</param>
        /// <returns></returns>
        protected PagedData CreatePagedData<T>(string sqlName, DataParameters filters) where T : class
        {
            // The EngineSqlConfig supplies the SQL text, the table, the primary key and the
            // optional ordering.
            EngineSqlConfig config = AppConfigEngine.GetEngineSqlConfig(sqlName);
            string orderBy = config.OrderBy;
            // Without a configured ordering, rows are ordered by the qualified key; for TableName
            // Orders and PrimaryKeyName Id this gives Orders.Id.
            if (string.IsNullOrEmpty(orderBy))
            {
                orderBy = $"{config.TableName}.{config.PrimaryKeyName}";
            }
            // Null filters become an empty collection, so the hook and the pager always receive a
            // non-null parameter set.
            var customSqlOptions = new CustomSqlOptions
            {
                Sql = config.Sql,
                Parameters = filters ?? new DataParameters()
            };

            // Runs before any query, so both the SQL and the parameters it sets are used for page
            // 1 and are stored on the PagedData.
            CustomizePagedDataSql(sqlName, customSqlOptions);

            // Unlike the 1N path, the pager gets the unqualified key and no explicit page size,
            // and only page 1 is read.
            PagerResult pagerResult = new PagerEngine(customSqlOptions.Sql, config.PrimaryKeyName, orderBy).GetPageCore<T>(1, customSqlOptions.Parameters, true);
            PagedData pd = new PagedData(sqlName, config.TableName, customSqlOptions.Parameters);
            (pd as IPagedData).SetPagerResult(pagerResult);
            // String inequality compares text, so the custom source is recorded only when the hook
            // actually changed the SQL.
            if (config.Sql != customSqlOptions.Sql)
            {
                pd.SetCustomSource(customSqlOptions.Sql);
            }
            return pd;
        }

        /// <summary>
        /// Each single filter is wrapped in its own collection before delegating.
        /// </summary>
        protected PagedData1N CreatePagedData1N<TM, TS>(string name, string masterSqlName, DataParameter masterFilter, string slaveSqlName, DataParameter slaveFilter, PropertyRelation relation) where TM : class where TS : class
        {
            return CreatePagedData1N<TM, TS>(name, masterSqlName, new DataParameters(masterFilter), slaveSqlName, new DataParameters(slaveFilter), relation);
        }

        /// <summary>
        /// Delegates with doNotReadFirstPage set to false, so slave pages are read for every master
        /// row.
        /// </summary>
        protected PagedData1N CreatePagedData1N<TM, TS>(string name, string masterSqlName, DataParameters masterFilters, string slaveSqlName, DataParameters slaveFilters, PropertyRelation relation) where TM : class where TS : class
        {
            return CreatePagedData1N<TM, TS>(name, masterSqlName, masterFilters, slaveSqlName, slaveFilters, relation, false);
        }

        protected PagedData1N CreatePagedData1N<TM, TS>(string name, string masterSqlName, DataParameters masterFilters, string slaveSqlName, DataParameters slaveFilters, PropertyRelation relation, bool doNotReadFirstPage) where TM : class where TS : class
        {
            // Both configurations are read before any query runs, so an unknown name fails before
            // the database is touched.
            var configMaster = AppConfigEngine.GetEngineSqlConfig(masterSqlName);
            var configSlave = AppConfigEngine.GetEngineSqlConfig(slaveSqlName);

            var masterCustomSqlOptions = new CustomSqlOptions
            {
                Sql = configMaster.Sql,
                Parameters = masterFilters ?? new DataParameters()
            };

            var slaveCustomSqlOptions = new CustomSqlOptions
            {
                Sql = configSlave.Sql,
                Parameters = slaveFilters ?? new DataParameters()
            };

            // The hook is called once per side with that side's own SQL name, so a subclass can
            // tell master from slave.
            CustomizePagedDataSql(masterSqlName, masterCustomSqlOptions);
            CustomizePagedDataSql(slaveSqlName, slaveCustomSqlOptions);

            // The master's first page must be loaded before the slave pages, because the slave
            // filters are built from the master rows.
            var pagerResult = GetFirstPageData<TM>(configMaster, masterCustomSqlOptions.Sql, masterCustomSqlOptions.Parameters);
            PagedData pdMaster = new PagedData(masterSqlName, configMaster.TableName, masterCustomSqlOptions.Parameters);
            (pdMaster as IPagedData).SetPagerResult(pagerResult);

            // The Slave PagedData is created without data; its content comes only from the array
            // built next.
            IPagedData1N masterSlave = new PagedData1N(name)
            {
                Master = pdMaster,
                Relation = relation,
                Slave = new PagedData(slaveSqlName, configSlave.TableName, slaveCustomSqlOptions.Parameters)
            };

            // The array returned holds the master description at index 0 and then one slave page
            // per master row, in row order.
            var slavePagerResults = GetMasterSlavePagedData<TS>(masterSlave as PagedData1N, configSlave, slaveCustomSqlOptions.Sql, slaveCustomSqlOptions.Parameters, doNotReadFirstPage);

            masterSlave.SetMasterPagerResult(slavePagerResults);

            if (configMaster.Sql != masterCustomSqlOptions.Sql)
            {
                pdMaster.SetCustomSource(masterCustomSqlOptions.Sql);
            }

            if (configSlave.Sql != slaveCustomSqlOptions.Sql)
            {
                (masterSlave.Slave as PagedData).SetCustomSource(slaveCustomSqlOptions.Sql);
            }

            // Positions the master on its first row, whose slave page is entry 1 of the array.
            masterSlave.MasterCurrentPosition = 0;

            return masterSlave as PagedData1N;
        }

        /// <summary>
        /// Builds a pager with the master/slave page size and qualifies the key with the table name
        /// when one is configured, then reads page 1 as untyped data.
        /// </summary>
        private PagerResult GetFirstPageData(EngineSqlConfig config, DataParameters filters)
        {
            PagerEngine pagerEngine = null;
            if (string.IsNullOrEmpty(config.TableName))
            {
                pagerEngine = new PagerEngine(config.Sql, config.PrimaryKeyName, config.OrderBy, TempTableEngine.TempMasterSlaveRecordPerPage);
            }
            else
            {
                pagerEngine = new PagerEngine(config.Sql, $"{config.TableName}.{config.PrimaryKeyName}", config.OrderBy, TempTableEngine.TempMasterSlaveRecordPerPage);
            }
            return pagerEngine.GetPageCore(1, filters, true);
        }

        /// <summary>
        /// The DataTable-based counterpart of the typed version below, with the same array layout.
        /// </summary>
        private PagerResult[] GetMasterSlavePagedData(IPagedData1N masterSlave, EngineSqlConfig configSlave, DataParameters filtersSlave, bool doNotReadFirstPage)
        {
            PagerResult[] results = null;
            // Controlla se non ci sono righe nel master
            if (masterSlave.Master.Data.Count == 0)
            {
                // With an empty master, the array has just two entries: the master and an empty
                // slave table.
                results = new PagerResult[2];
                results[0] = new PagerResult()
                {
                    DataTable = masterSlave.Master.DataTable,
                    Page = 1,
                    Pages = masterSlave.Master.Pages,
                    Records = masterSlave.Master.Records,
                    LowerBound = masterSlave.Master.LowerBound,
                    UpperBound = masterSlave.Master.UpperBound
                };
                results[1] = new PagerResult()
                {
                    DataTable = new System.Data.DataTable("table0"),
                    Page = 1,
                    Pages = masterSlave.Slave.Pages,
                    Records = masterSlave.Slave.Records
                };
            }
            else
            {
                // The array holds one entry per master row on the current page plus one for the
                // master.
                results = new PagerResult[masterSlave.Master.Data.Count + 1];
                int j = 0;
                results[j++] = new PagerResult()
                {
                    DataTable = masterSlave.Master.DataTable,
                    Page = 1,
                    Pages = masterSlave.Master.Pages,
                    Records = masterSlave.Master.Records,
                    LowerBound = masterSlave.Master.LowerBound,
                    UpperBound = masterSlave.Master.UpperBound
                };
                foreach (var elem in masterSlave.Master.Data.Cast<IFieldAccessor>())
                {
                    var slaveFilters = new DataParameters();
                    // The base filters are copied again for each row, so one row's relation filter
                    // is never carried into the next row's query.
                    foreach (DataParameter slaveFilter in filtersSlave)
                    {
                        slaveFilters.Add(slaveFilter);
                    }
                    // The added filter requires the slave property to equal this master row's
                    // value for the related master property.
                    slaveFilters.Add(new DataParameter(masterSlave.Relation.PropertySlave, masterSlave.Relation.PropertySlave, "", masterSlave.Relation.DataType, Operator.Equal, elem.Fields[masterSlave.Relation.PropertyMaster]));
                    if (doNotReadFirstPage)
                    {
                        results[j++] = new PagerResult()
                        {
                            DataTable = new System.Data.DataTable("table0"),
                            Page = 1,
                            Pages = 0,
                            Records = 0
                        };
                    }
                    else
                    {
                        results[j++] = GetFirstPageData(configSlave, slaveFilters);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// A null customSql falls back to the configured SQL; otherwise key qualification and page
        /// size follow the untyped version.
        /// </summary>
        private PagerResult GetFirstPageData<T>(EngineSqlConfig config, string customSql, DataParameters filters) where T : class
        {
            PagerEngine pagerEngine = null;
            if (string.IsNullOrEmpty(config.TableName))
            {
                pagerEngine = new PagerEngine(customSql ?? config.Sql, config.PrimaryKeyName, config.OrderBy, TempTableEngine.TempMasterSlaveRecordPerPage);
            }
            else
            {
                pagerEngine = new PagerEngine(customSql ?? config.Sql, $"{config.TableName}.{config.PrimaryKeyName}", config.OrderBy, TempTableEngine.TempMasterSlaveRecordPerPage);
            }
            return pagerEngine.GetPageCore<T>(1, filters, true);
        }

        /// <summary>
        /// Builds the typed master/slave page array used by CreatePagedData1N.
        /// </summary>
        private PagerResult[] GetMasterSlavePagedData<T>(IPagedData1N masterSlave, EngineSqlConfig configSlave, string customSql, DataParameters filtersSlave, bool doNotReadFirstPage) where T : class
        {
            PagerResult[] results = null;
            // Controlla se non ci sono righe nel master
            if (masterSlave.Master.Data.Count == 0)
            {
                // For an empty master, the slave entry reports the paging counts of the Slave
                // PagedData, which has not been loaded yet.
                results = new PagerResult[2];
                results[0] = new PagerResult()
                {
                    Data = masterSlave.Master.Data,
                    Page = 1,
                    Pages = masterSlave.Master.Pages,
                    Records = masterSlave.Master.Records,
                    LowerBound = masterSlave.Master.LowerBound,
                    UpperBound = masterSlave.Master.UpperBound
                };
                results[1] = new PagerResult()
                {
                    Data = new EstroAF.ObservableList<T>(),
                    Page = 1,
                    Pages = masterSlave.Slave.Pages,
                    Records = masterSlave.Slave.Records
                };
            }
            else
            {
                // For 3 master rows the array has 4 entries: results[0] for the master and
                // results[1] to results[3] for each row's slave page.
                results = new PagerResult[masterSlave.Master.Data.Count + 1];
                int j = 0;
                results[j++] = new PagerResult()
                {
                    Data = masterSlave.Master.Data,
                    Page = 1,
                    Pages = masterSlave.Master.Pages,
                    Records = masterSlave.Master.Records,
                    LowerBound = masterSlave.Master.LowerBound,
                    UpperBound = masterSlave.Master.UpperBound
                };
                foreach (var elem in masterSlave.Master.Data.Cast<IFieldAccessor>())
                {
                    /// per estrarre la tabella slave non gli passo il filtro  direttamente
                    /// ma riestraggo i parametri ed aggiungo il filtro! [@@32]
                    var slaveFilters = new DataParameters();
                    // Copying into a new collection leaves filtersSlave itself without per-row
                    // filters, so it can be reused for every row.
                    foreach (DataParameter slaveFilter in filtersSlave)
                    {
                        slaveFilters.Add(slaveFilter);
                    }
                    slaveFilters.Add(new DataParameter(masterSlave.Relation.PropertySlave, masterSlave.Relation.PropertySlave, "", masterSlave.Relation.DataType, Operator.Equal, elem.Fields[masterSlave.Relation.PropertyMaster]));
                    // With doNotReadFirstPage, each row gets an empty page with zero pages and
                    // records, and no slave query runs.
                    if (doNotReadFirstPage)
                    {
                        results[j++] = new PagerResult()
                        {
                            Data = new EstroAF.ObservableList<T>(),
                            Page = 1,
                            Pages = 0,
                            Records = 0
                        };
                    }
                    else
                    {
                        // Otherwise one query runs per master row, so N rows on the master page
                        // mean N slave queries.
                        results[j++] = GetFirstPageData<T>(configSlave, customSql, slaveFilters);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Imposta la query sql e i parametri di una chiamata a CreatePagedData, 
        /// CreatePagedList1N, CreatePagedDataList
        /// </summary>
        /// <param name="name">iten name da passare ad AppConfigEngine</param>
        /// <param name="option">query sql e parametri imposti di default, modificabili</param>
        protected virtual void CustomizePagedDataSql(string name, CustomSqlOptions option)
        {
        }
    }
}
