/*
 * Routes paging, record-count, refresh, select-all and teardown requests for paged data sources to
 * one of two back ends: TempTableEngine when the source is a temp-table kind, or a PagerEngine
 * built from the SQL configuration found under the source's Name. Every temp-table path calls
 * TempTableEngine.Update first; if anything throws, it calls RollbackAddNew on the same object and
 * rethrows the original exception. Master/slave (1N) reads return an array holding the master page
 * first and then the slave pages. The only instance state is the records-per-page value read in
 * the constructor and passed to each TempTableEngine read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// One instance carries one records-per-page setting, and any method can be called on its own
    /// after construction.
    /// </summary>
    public class TempTableService
    {
        /// <summary>
        /// Stays 0 when the app setting is missing or is not an integer, and is passed to
        /// TempTableEngine as it is.
        /// </summary>
        int mRecordPerPage;

        public TempTableService()
        {
            var recordPerPage = System.Configuration.ConfigurationManager.AppSettings["MasterSlaveRecordPerPage"];
            int perPage;

            // TryParse keeps a non-numeric setting from throwing here, so only a parsable value
            // replaces the default.
            if (recordPerPage != null && int.TryParse(recordPerPage, out perPage))
            {
                this.mRecordPerPage = perPage;
            }
        }

        #region Read

        /// <summary>
        /// TempTable and LazyTempTable both take the temp-table path as a single, non master-slave
        /// read. Any other IPagedData is queried through the SQL configuration.
        /// </summary>
        public Core.PagerResult PagedDataRead(IPagedData pagedData, DataParameters filters, int page)
        {
            var tmpTable = pagedData as TempTable;
            var lazyTmpTable = pagedData as LazyTempTable;

            if (tmpTable != null || lazyTmpTable != null)
            {
                return GetTempTableData(pagedData, filters, page);
            }

            return PagedDataReadCore(pagedData, filters, page);
        }

        Core.PagerResult PagedDataReadCore(IPagedData pagedData, DataParameters filters, int page)
        {
            // A typed Data collection without a DataTable makes the query return rows of the
            // collection's row type. In every other case the rows come back untyped, as DataRow.
            if (pagedData.Data != null && pagedData.DataTable == null)
            {
                var type = TypeHelper.GetRowType(pagedData.Data);

                return this.GetData(type.AssemblyQualifiedName, pagedData, filters, page);
            }

            return this.GetData(pagedData, filters, page);
        }

        /// <summary>
        /// Returns null when typeName does not resolve to a type. A resolved type must implement
        /// IFieldAccessor, or the call throws before any configuration is read.
        /// </summary>
        Core.PagerResult GetData(string typeName, IPagedData pagedData, DataParameters filters, int page)
        {
            var queryName = pagedData.Name;

            //Gestione totali

            List<PagedDataTotal> totals = null;
            // Totals are only taken from sources that implement IPagedDataTotal; for any other
            // source, totals stays null and none are computed.
            var totalPagedData = pagedData as IPagedDataTotal;
            if (totalPagedData != null)
            {
                totals = totalPagedData.Totals;
            }

            var type = System.Type.GetType(typeName);

            if (type != null)
            {
                var fieldAccessorType = typeof(IFieldAccessor);
                if (!fieldAccessorType.IsAssignableFrom(type))
                {
                    throw new Exception($"{type} deve implementare IFieldAccessor");
                }

                // The query configuration is looked up by the source's Name, and a missing entry
                // throws instead of falling back.
                var config = AppConfigEngine.GetEngineSqlConfig(queryName);

                if (config == null)
                    throw new Exception("QueryName non esistente");

                PagerEngine pagerEngine = null;

                var sql = config.Sql;
                var customDataSource = pagedData as PagedData;

                if (customDataSource != null)
                {
                    // A non-null custom source from a PagedData replaces the configured SQL, while
                    // the key and ordering still come from the configuration.
                    sql = customDataSource.GetCustomSource() ?? sql;
                }

                // With a TableName, the key column is qualified. For example, TableName "Orders"
                // and PrimaryKeyName "Id" give the key "Orders.Id", which keeps the key
                // unambiguous when the SQL joins tables.
                if (String.IsNullOrEmpty(config.TableName))
                {
                    pagerEngine = new PagerEngine(sql, config.PrimaryKeyName, config.OrderBy);
                }
                else
                {
                    pagerEngine = new PagerEngine(sql, $"{config.TableName}.{config.PrimaryKeyName}", config.OrderBy);
                }

                var res = pagerEngine.GetPageCore(type, page, filters);

                // Totals are read only for page 1, so later pages keep whatever Totals GetPageCore
                // set.
                if (page == 1)
                {
                    if (totals != null && totals.Count > 0)
                    {
                        res.Totals = pagerEngine.ReadTotal(filters, totals.Select(a => a.Property).ToList(), type);
                    }
                }

                return res;
            }

            return null;
        }

        /// <summary>
        /// Untyped counterpart of the method above: there is no type check, and totals are read
        /// with DataRow as the row type.
        /// </summary>
        Core.PagerResult GetData(IPagedData pagedData, DataParameters filters, int page)
        {
            var queryName = pagedData.Name;

            //Gestione totali
            List<PagedDataTotal> totals = null;
            var totalPagedData = pagedData as IPagedDataTotal;
            if (totalPagedData != null)
            {
                totals = totalPagedData.Totals;
            }

            var config = AppConfigEngine.GetEngineSqlConfig(queryName);

            if (config == null)
                throw new Exception("QueryName non esistente");

            PagerEngine pagerEngine = null;
            Core.PagerResult res = null;

            var sql = config.Sql;
            var customSource = pagedData as PagedData;

            if (customSource != null)
            {
                sql = customSource.GetCustomSource() ?? sql;
            }

            if (String.IsNullOrEmpty(config.TableName))
            {
                pagerEngine = new PagerEngine(sql, config.PrimaryKeyName, config.OrderBy);
            }
            else
            {
                pagerEngine = new PagerEngine(sql, $"{config.TableName}.{config.PrimaryKeyName}", config.OrderBy);
            }

            res = pagerEngine.GetPageCore(page, filters);

            if (page == 1)
            {
                if (totals != null && totals.Count > 0)
                {
                    res.Totals = pagerEngine.ReadTotal(filters, totals.Select(a => a.Property).ToList(), typeof(DataRow));
                }
            }

            return res;
        }

        /// <summary>
        /// Always reads as a non master-slave table.
        /// </summary>
        Core.PagerResult GetTempTableData(IPagedData tmpTable, DataParameters filters, int page)
        {
            return GetTempTableData(tmpTable, filters, page, false);
        }

        Core.PagerResult GetTempTableData(IPagedData tmpTable, DataParameters filters, int page, bool isMasterSlave)
        {
            try
            {
                // Update must run before the read so that the engine reads the temp table in its
                // current client state.
                TempTableEngine.Update(tmpTable);

                return TempTableEngine.GetTempTableData(tmpTable, filters, page, isMasterSlave, mRecordPerPage);
            }
            catch (Exception)
            {
                // Undoes rows added by the preceding Update, so a failed read leaves no
                // half-applied additions behind.
                TempTableEngine.RollbackAddNew(tmpTable);

                throw;
            }
        }

        /// <summary>
        /// The arrays are positional: the filters and page at each index belong to the table at the
        /// same index. All tables are updated together and then read in one engine call.
        /// </summary>
        public Core.PagerResult[] GetTempTableDataArray(IPagedData[] tmpTable, DataParameters[] filters, int[] page)
        {
            try
            {
                TempTableEngine.Update(tmpTable);

                return TempTableEngine.GetTempTableDataArray(tmpTable, filters, page, mRecordPerPage);
            }
            catch (Exception)
            {
                // On failure, each table is rolled back one at a time, and the original exception
                // is then rethrown.
                foreach (TempTable table in tmpTable)
                {
                    TempTableEngine.RollbackAddNew(table);
                }

                throw;
            }
        }

        /// <summary>
        /// TempTable1N and LazyTempTable1N are read by TempTableEngine. Other 1N sources are read
        /// as a master query followed by one slave query per master row.
        /// </summary>
        public Core.PagerResult[] PagedData1NMasterRead(IPagedData1N pagedData1N, DataParameters filters, int page)
        {
            var tmpTable1N = pagedData1N as TempTable1N;
            var lazyTmpTable1N = pagedData1N as LazyTempTable1N;

            if (tmpTable1N != null || lazyTmpTable1N != null)
            {
                return TempTable1NReadCore(pagedData1N, filters, page);
            }

            return PagedData1NReadCore(pagedData1N, filters, page);
        }

        Core.PagerResult[] TempTable1NReadCore(IPagedData1N pagedData1N, DataParameters filters, int page)
        {
            try
            {
                TempTableEngine.Update(pagedData1N);

                return TempTableEngine.TempTable1NRead(pagedData1N, filters, page, mRecordPerPage);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(pagedData1N);

                throw;
            }
        }

        /// <summary>
        /// Only TempTable takes the temp path here, so a LazyTempTable is treated like every other
        /// source. Anything not on the temp path must be a PagedData, because the direct cast
        /// throws otherwise.
        /// </summary>
        public Core.PagerResult GetRecordCount(IPagedData pagedData, DataParameters parameters)
        {
            var tmpTable = pagedData as TempTable;

            if (tmpTable != null)
            {
                return GetRecordCountCore(tmpTable, parameters);
            }

            return GetRecordCountCore((PagedData)pagedData, parameters);
        }

        Core.PagerResult GetRecordCountCore(TempTable tmpTable, DataParameters parameters)
        {
            try
            {
                TempTableEngine.Update(tmpTable);

                return TempTableEngine.GetRecordCount(tmpTable, parameters);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(tmpTable);

                throw;
            }
        }

        /// <summary>
        /// Counting needs no ordering, so the PagerEngine is built without OrderBy.
        /// </summary>
        public Core.PagerResult GetRecordCountCore(PagedData pagedData, DataParameters filters)
        {
            var queryName = pagedData.Name;

            var config = AppConfigEngine.GetEngineSqlConfig(queryName);

            if (config == null)
            {
                throw new Exception(new TextItem("QueryName '{0}' non definito", -1, new[] { queryName }).Text);
            }

            // The key is qualified with TableName in the same way as in GetData.
            PagerEngine pagerEngine = null;

            if (String.IsNullOrEmpty(config.TableName))
            {
                pagerEngine = new PagerEngine(config.Sql, config.PrimaryKeyName);
            }
            else
            {
                pagerEngine = new PagerEngine(config.Sql, $"{config.TableName}.{config.PrimaryKeyName}");
            }

            return pagerEngine.GetRecordCount(filters);
        }

        public Core.PagerResult GetMasterRecordCount(IPagedData1N pagedData1N, DataParameters parameters)
        {
            var tmpTable1N = pagedData1N as TempTable1N;

            if (tmpTable1N != null)
            {
                return GetMasterRecordCountCore(tmpTable1N, parameters);
            }

            // Any 1N source that is not a TempTable1N must be a PagedData1N for this cast to
            // succeed.
            return GetMasterRecordCountCore((PagedData1N)pagedData1N, parameters);
        }

        Core.PagerResult GetMasterRecordCountCore(TempTable1N pagedData1N, DataParameters parameters)
        {
            try
            {
                TempTableEngine.Update(pagedData1N);

                return TempTableEngine.GetMasterRecordCount(pagedData1N, parameters);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(pagedData1N);

                throw;
            }
        }

        /// <summary>
        /// Counts rows of the master query only, with the configured key left unqualified.
        /// </summary>
        Core.PagerResult GetMasterRecordCountCore(PagedData1N pagedData1N, DataParameters filters)
        {
            var queryName = pagedData1N.Master.Name;

            var config = AppConfigEngine.GetEngineSqlConfig(queryName);

            if (config == null)
            {
                throw new Exception(new TextItem("QueryName '0' non definito", -1, new[] { queryName }).Text);
            }

            var pagerEngine = new PagerEngine(config.Sql, config.PrimaryKeyName, config.OrderBy);

            return pagerEngine.GetRecordCount(filters);
        }

        public Core.PagerResult GetSlaveRecordCount(IPagedData1N pagedData1N, int masterCurrentPosition, DataParameters parameters)
        {
            var tmpTable1N = pagedData1N as TempTable1N;

            if (tmpTable1N != null)
            {
                return GetSlaveRecordCountCore(tmpTable1N, masterCurrentPosition, parameters);
            }

            return GetSlaveRecordCountCore(pagedData1N, masterCurrentPosition, parameters);
        }

        Core.PagerResult GetSlaveRecordCountCore(TempTable1N pagedData1N, int masterCurrentPosition, DataParameters parameters)
        {
            try
            {
                TempTableEngine.Update(pagedData1N);

                return TempTableEngine.GetSlaveRecordCount(pagedData1N, masterCurrentPosition, parameters);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(pagedData1N);

                throw;
            }
        }

        /// <summary>
        /// Counts the slave rows that belong to one master row. For example, if the master row at
        /// masterCurrentPosition has 15 in PropertyMaster, the count uses PropertySlave = 15
        /// together with the caller's filters.
        /// </summary>
        Core.PagerResult GetSlaveRecordCountCore(IPagedData1N pagedData1N, int masterCurrentPosition, DataParameters filters)
        {
            var queryName = pagedData1N.Slave.Name;

            var config = AppConfigEngine.GetEngineSqlConfig(queryName);

            if (config == null)
            {
                throw new Exception(new TextItem("QueryName '0' non definito", -1, new[] { queryName }).Text);
            }

            // The typed Data collection is preferred, and the DataTable's default view is used
            // only when Data is null.
            var dataSource = pagedData1N.Master.Data;

            if (dataSource == null && pagedData1N.Master.DataTable != null)
                dataSource = pagedData1N.Master.DataTable.DefaultView;

            var masterEntity = dataSource[masterCurrentPosition];

            var masterSlaveParameters = new DataParameters();

            // The relation filter is added first and the caller's filters after it, in their
            // original order.
            masterSlaveParameters.Add(new DataParameter(parameterName: pagedData1N.Relation.PropertySlave, fieldName: pagedData1N.Relation.PropertySlave, tableName: pagedData1N.Slave.TableName, fieldType: pagedData1N.Relation.DataType, opType: Operator.Equal, value: TypeHelper.GetValue<object>(masterEntity, pagedData1N.Relation.PropertyMaster)));

            foreach (DataParameter item in filters)
            {
                masterSlaveParameters.Add(item);
            }

            var pagerEngine = new PagerEngine(config.Sql, config.PrimaryKeyName, config.OrderBy);

            return pagerEngine.GetRecordCount(masterSlaveParameters);
        }
        #endregion Read

        #region Destroy

        /// <summary>
        /// Drops the temp tables registered under itemName and returns an empty ResultEntity.
        /// </summary>
        public ResultEntity DestroyTempTables(string itemName)
        {
            TempTableEngine.Drop(itemName);

            return new ResultEntity();
        }

        #endregion Destroy

        #region SelectAll

        /// <summary>
        /// The engine is chosen by itemName, and the whole select-all logic lives in that engine.
        /// </summary>
        public Core.PagerResult SelectAll(bool isSelected, string itemName, IPagedData pagedData, DataParameters filters)
        {
            var engine = EngineFactory.CreateEngine<TempTableSupportBase>(itemName);

            return engine.SelectAll(isSelected, itemName, pagedData, filters);
        }

        /// <summary>
        /// masterPosition and applyOnMaster are passed through unchanged to the engine.
        /// </summary>
        public Core.PagerResult[] PagedData1NSelectAll(bool isSelected, int masterPosition, bool applyOnMaster, string itemName, IPagedData1N pagedData1N, DataParameters filters)
        {
            var engine = EngineFactory.CreateEngine<TempTableSupportBase>(itemName);

            return engine.SelectAll(isSelected, masterPosition, applyOnMaster, itemName, pagedData1N, filters);
        }

        #endregion SelectAll

        #region Refresh

        /// <summary>
        /// Wraps the refreshed object in a ResultEntity so that the same instance is sent back to
        /// the client; the object must derive from AbstractPagedData.
        /// </summary>
        ResultEntity CreateClientResult(IPagedData tempTable)
        {
            var resultEntity = new ResultEntity();

            resultEntity.Data.Add((AbstractPagedData)tempTable);

            return resultEntity;
        }

        /// <summary>
        ///  Effettua il Refresh di una tabella temporanea
        /// </summary>
        /// <param name="tempTable">oggetto contenente la tabella temporanea da ripulire </param>
        public ResultEntity Refresh(IPagedData tempTable)
        {
            try
            {
                TempTableEngine.Update(tempTable);

                // KeepControlState from the object itself decides whether the client control state
                // survives the refresh.
                TempTableEngine.Refresh(tempTable, tempTable.KeepControlState);

                return CreateClientResult(tempTable);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(tempTable);

                throw;
            }
        }

        ///<summary>
        /// Effettua il Refresh di una tabella temporanea
        /// </summary>
        /// <param name="tempTable1N">oggetto contenente la tabella temporanea da ripulire</param>
        /// <param name="refreshOption">aggiorna Master e/o Slave</param>
        public ResultEntity PagedData1NRefresh(IPagedData1N tempTable1N, RefreshOptions refreshOption = RefreshOptions.OnlySlave)
        {
            try
            {
                // As in the single-table refresh, the pending changes are applied before the
                // refresh.
                TempTableEngine.Update(tempTable1N);

                TempTableEngine.Refresh(tempTable1N, refreshOption, tempTable1N.KeepControlState);

                return CreateClientResult(tempTable1N);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(tempTable1N);

                throw;
            }
        }

        /// <summary>
        /// The same wrapping for 1N sources, which must derive from AbstractPagedData1N.
        /// </summary>
        ResultEntity CreateClientResult(IPagedData1N masterSlave)
        {
            var resultEntity = new ResultEntity();

            resultEntity.Data.Add((AbstractPagedData1N)masterSlave);

            return resultEntity;
        }

        public ResultEntity UpdateSlaveData(IPagedData1N tempTable1N)
        {
            try
            {
                TempTableEngine.Update(tempTable1N);

                // Only the slave is refreshed, and control state is always discarded, whatever
                // KeepControlState says.
                TempTableEngine.Refresh(tempTable1N, RefreshOptions.OnlySlave, false);

                ResultEntity result = new ResultEntity();
                result.Data.Add(((AbstractPagedData1N)tempTable1N));

                return result;
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(tempTable1N);
                throw;
            }
        }

        #endregion Refresh

        #region MasterSlaveRead

        /// <summary>
        /// Returns the master page at index 0 and then one slave page per master row, in master row
        /// order. For example, three master rows give an array of length 4.
        /// </summary>
        Core.PagerResult[] PagedData1NReadCore(IPagedData1N masterSlave, DataParameters filters, int page)
        {
            if (masterSlave.Master.Data != null && masterSlave.Master.DataTable == null)
            {
                var type = TypeHelper.GetRowType(masterSlave.Master.Data);

                var masterFilters = new DataParameters();

                // When the flag exists and is false, the user ordering is moved out of the shared
                // filters: the master query runs without it, and the slave queries receive it.
                // This removes the entries from the caller's filters collection.
                if (filters.Contains("#USER_ORDERBY_MASTER#") && !Convert.ToBoolean(filters["#USER_ORDERBY_MASTER#"].Value))
                {
                    masterFilters.Add(filters["#USER_ORDERBY#"]);
                    masterFilters.Add(filters["#USER_ORDERBY_CRITERIA#"]);

                    filters.Remove(filters["#USER_ORDERBY#"]);
                    filters.Remove(filters["#USER_ORDERBY_CRITERIA#"]);
                    filters.Remove(filters["#USER_ORDERBY_MASTER#"]);
                }

                var pagerResult = GetData(type.AssemblyQualifiedName, masterSlave.Master, filters, page);

                // An empty master page would give a length of 1, so length 2 is used instead to
                // leave room for the one placeholder slave result added below.
                var pagerResults = new Core.PagerResult[pagerResult.Data.Count + 1];

                if (pagerResult.Data.Count == 0)
                {
                    pagerResults = new Core.PagerResult[pagerResult.Data.Count + 2];
                }

                var pagerResultsIndex = 0;
                pagerResults[pagerResultsIndex++] = pagerResult;

                type = TypeHelper.GetRowType(masterSlave.Slave.Data);

                foreach (IFieldAccessor ent in pagerResult.Data.Cast<IFieldAccessor>())
                {
                    var masterFiltersCopy = new DataParameters(masterFilters.OfType<DataParameter>().ToArray());

                    // FB-prefixed and #USER_ORDER parameters are left out of the slave query. Any
                    // user ordering for the slaves comes only from masterFilters.
                    foreach (var item in filters.OfType<DataParameter>().Where(a => !a.Name.StartsWith("FB") && !a.Name.StartsWith("#USER_ORDER")))
                    {
                        masterFiltersCopy.Add(item);
                    }

                    // Links the slave to the current master row: PropertySlave must equal that
                    // row's PropertyMaster field. The table name is empty, so the field is not
                    // qualified.
                    masterFiltersCopy.Add(new DataParameter(parameterName: masterSlave.Relation.PropertySlave, fieldName: masterSlave.Relation.PropertySlave, tableName: "", fieldType: masterSlave.Relation.DataType, opType: Operator.Equal, value: ent.Fields[masterSlave.Relation.PropertyMaster]));

                    // Each slave query always reads its first page.
                    pagerResults[pagerResultsIndex] = this.GetData(type.AssemblyQualifiedName, masterSlave.Slave, masterFiltersCopy, 1);
                    pagerResultsIndex += 1;
                }

                // With no master rows, a single slave query still runs with the relation value
                // "-1". This query drops only FB-prefixed filters, so #USER_ORDER parameters still
                // in filters are kept. The result is [master, slave].
                if (pagerResult.Data.Count == 0)
                {
                    var masterFiltersCopy = new DataParameters();

                    foreach (var item in filters.OfType<DataParameter>().Where(a => !a.Name.StartsWith("FB")))
                    {
                        masterFiltersCopy.Add(item);
                    }

                    masterFiltersCopy.Add(new DataParameter(parameterName: masterSlave.Relation.PropertySlave, fieldName: masterSlave.Relation.PropertySlave, tableName: "", fieldType: masterSlave.Relation.DataType, opType: Operator.Equal, value: "-1"));

                    pagerResults[pagerResultsIndex] = this.GetData(type.AssemblyQualifiedName, masterSlave.Slave, masterFiltersCopy, 1);
                }

                return pagerResults;
            }

            // Untyped branch: the master runs with the filters as given, and each slave query gets
            // every filter plus the relation filter. There is no extra slot when the master is
            // empty, so that result has length 1.
            var res = GetData(masterSlave.Master, filters, page);

            var pagerResults1 = new Core.PagerResult[res.Data.Count + 1];
            var pagerResultsIndex1 = 0;
            pagerResults1[pagerResultsIndex1++] = res;

            foreach (IFieldAccessor ent in res.Data.Cast<IFieldAccessor>())
            {
                var filtersCopy = new DataParameters();

                foreach (DataParameter item in filters)
                {
                    filtersCopy.Add(item);
                }

                filtersCopy.Add(new DataParameter(parameterName: masterSlave.Relation.PropertySlave, fieldName: masterSlave.Relation.PropertySlave, tableName: "", fieldType: masterSlave.Relation.DataType, opType: Operator.Equal, value: ent.Fields[masterSlave.Relation.PropertyMaster]));

                pagerResults1[pagerResultsIndex1] = GetData(masterSlave.Slave, filtersCopy, 1);
                pagerResultsIndex1++;
            }

            return pagerResults1;
        }

        #endregion MasterSlaveRead
    }
}
