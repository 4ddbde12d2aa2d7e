using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.ComponentModel;

namespace Pellarex.EstroAF.Engines
{
    /// <summary>
    /// Base for engines that build paged temp tables through TempTableEngine under mItemName. Every
    /// create call first hands its options to CustomizeTempTableSql or CustomizeTempTableSp, and
    /// only what those hooks leave in the options reaches the engine.
    /// </summary>
    public abstract class TempTableSupportBase : CommonBusinessBase
    {
        /// <summary>
        /// Default for the overloads without a doNotReadFirstPage argument. It is false from the
        /// constructor, and only code in this assembly can switch it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal bool mDoNotReadFirstPagePolicy;

        protected string TempTablePlaceHolder => TempTableEngine.TablePlaceHolder;

        public TempTableSupportBase(string itemName)
            : base(itemName)
        {
            mDoNotReadFirstPagePolicy = false;
        }

        #region Create Temp Tables

        /// <summary>
        /// Crea una temp table
        /// </summary>
        /// <typeparam name="T">Tipo del PO (ad es: Varie.Causali.ItemList)</typeparam>
        /// <param name="name">Nome della tabella (opzionale, il nome finale include anche il nome dell'engine), verra usato il nome di T</param>
        /// <param name="sql">sql da eseguire</param>
        /// <param name="parameters">parametri per la query</param>
        protected TempTable CreateTempTable<T>(string name, string sql, DataParameters parameters, bool doNotReadFirstPage) where T : class, ITempTableItem, new()
        {
            // A null parameter set becomes an empty one, so hooks and the engine never receive
            // null.
            var options = new CustomSqlOptions()
            {
                Sql = sql,
                Parameters = parameters ?? new DataParameters()
            };

            // Receives the caller's name, not the final table name that also includes the engine
            // name.
            CustomizeTempTableSql(name, options);

            return TempTableEngine.Create<T>(mItemName, options.Sql, name, options.Parameters, doNotReadFirstPage);
        }

        /// <summary>
        /// Crea una temp table
        /// </summary>
        /// <typeparam name="T">Tipo del PO (ad es: Varie.Causali.ItemList)</typeparam>
        /// <param name="name">Nome della tabella (opzionale, il nome finale include anche il nome dell'engine), verra usato il nome di T</param>
        /// <param name="sql">sql da eseguire</param>
        /// <param name="parameters">parametri per la query</param>
        protected TempTable CreateTempTable<T>(string name, string sql, DataParameters parameters) where T : class, ITempTableItem, new()
        {
            // Overloads without doNotReadFirstPage take it from mDoNotReadFirstPagePolicy.
            return CreateTempTable<T>(name, sql, parameters, mDoNotReadFirstPagePolicy);
        }

        protected TempTable CreateTempTable<T>(string name, string sql, DataParameter parameter) where T : class, ITempTableItem, new()
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(parameter);
            return CreateTempTable<T>(name, sql, parameters);
        }

        /// <summary>
        /// Crea una temp table
        /// </summary>
        /// <typeparam name="T">Tipo del PO (ad es: Varie.Causali.ItemList)</typeparam>
        /// <param name="name">Nome della tabella (opzionale, il nome finale include anche il nome dell'engine), verra usato il nome di T</param>
        /// <param name="sql">sql da eseguire</param>
        protected TempTable CreateTempTable<T>(string name, string sql) where T : class, ITempTableItem, new()
        {
            return CreateTempTable<T>(name, sql, new DataParameters());
        }

        protected TempTable CreateTempTableSP<T>(string name, string stored, DataParameters parameters, string orderby = null) where T : class, ITempTableItem, new()
        {
            var options = new CustomSpOptions()
            {
                StoredProcedure = stored,
                OrderBy1 = orderby,
                Parameters = parameters ?? new DataParameters()
            };

            // Here the hook's OrderBy1 is used as is, so setting it to null removes the order by,
            // unlike the multi-table overloads.
            CustomizeTempTableSp(name, options);

            // The first page is always read here: false is passed whatever
            // mDoNotReadFirstPagePolicy holds.
            return TempTableEngine.CreateSP<T>(mItemName, options.StoredProcedure, name, options.Parameters, options.OrderBy1, false);

        }

        /// <summary>
        /// One stored procedure fills several temp tables, one per type parameter; entries of names
        /// and orderby are positional. names must not be null, and it (and orderby when given)
        /// needs at least as many entries as type parameters, or the indexing below throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected TempTable[] CreateTempTableSP<T1, T2>(string[] names, string stored, DataParameters parameters, string[] orderby)
            where T1 : class, ITempTableItem, new()
            where T2 : class, ITempTableItem, new()
        {
            // Without orderby, an all-null array of names.Length is used, so every table gets a
            // null order unless the hook sets one.
            string[] orderbys = orderby ?? new string[names.Length];

            // The constructor copies orderbys into OrderBy1..OrderBy5 so the hook sees them and
            // can change them.
            var options = new CustomSpOptions(orderbys)
            {
                StoredProcedure = stored,
                Parameters = parameters ?? new DataParameters()
            };

            // The hook gets all names in one comma-joined string, e.g. {"Testata", "Righe"} gives
            // "Testata,Righe".
            CustomizeTempTableSp(String.Join(",", names), options);

            // Same length as orderbys; entries past the type-parameter count stay null.
            string[] localOrderBy = new string[orderbys.Length];
            // An option left null falls back to the caller's value, so a hook cannot clear an
            // order by here. With orderbys[1] = "Data" and OrderBy2 set to null, "Data" is still
            // used.
            localOrderBy[0] = options.OrderBy1 ?? orderbys[0];
            localOrderBy[1] = options.OrderBy2 ?? orderbys[1];

            return TempTableEngine.CreateSP<T1, T2>(mItemName, options.StoredProcedure, names, options.Parameters, localOrderBy, false);
        }

        protected TempTable[] CreateTempTableSP<T1, T2, T3>(string[] names, string stored, DataParameters parameters, string[] orderby = null)
            where T1 : class, ITempTableItem, new()
            where T2 : class, ITempTableItem, new()
            where T3 : class, ITempTableItem, new()
        {
            string[] orderbys = orderby ?? new string[names.Length];

            var options = new CustomSpOptions(orderbys)
            {
                StoredProcedure = stored,
                Parameters = parameters ?? new DataParameters()
            };

            CustomizeTempTableSp(string.Join(",", names), options);

            string[] localOrderBy = new string[orderbys.Length];
            localOrderBy[0] = options.OrderBy1 ?? orderbys[0];
            localOrderBy[1] = options.OrderBy2 ?? orderbys[1];
            localOrderBy[2] = options.OrderBy3 ?? orderbys[2];


            return TempTableEngine.CreateSP<T1, T2, T3>(mItemName, options.StoredProcedure, names, options.Parameters, localOrderBy, false);
        }

        protected TempTable[] CreateTempTableSP<T1, T2, T3, T4>(string[] names, string stored, DataParameters parameters, string[] orderby)
            where T1 : class, ITempTableItem, new()
            where T2 : class, ITempTableItem, new()
            where T3 : class, ITempTableItem, new()
            where T4 : class, ITempTableItem, new()
        {
            string[] orderbys = orderby ?? new string[names.Length];

            var options = new CustomSpOptions(orderbys)
            {
                StoredProcedure = stored,
                Parameters = parameters ?? new DataParameters()
            };

            CustomizeTempTableSp(string.Join(",", names), options);

            string[] localOrderBy = new string[orderbys.Length];
            localOrderBy[0] = options.OrderBy1 ?? orderbys[0];
            localOrderBy[1] = options.OrderBy2 ?? orderbys[1];
            localOrderBy[2] = options.OrderBy3 ?? orderbys[2];
            localOrderBy[3] = options.OrderBy4 ?? orderbys[3];


            return TempTableEngine.CreateSP<T1, T2, T3, T4>(mItemName, options.StoredProcedure, names, options.Parameters, localOrderBy, false);
        }

        protected TempTable[] CreateTempTableSP<T1, T2, T3, T4, T5>(string[] names, string stored, DataParameters parameters, string[] orderby)
            where T1 : class, ITempTableItem, new()
            where T2 : class, ITempTableItem, new()
            where T3 : class, ITempTableItem, new()
            where T4 : class, ITempTableItem, new()
            where T5 : class, ITempTableItem, new()
        {
            string[] orderbys = orderby ?? new string[names.Length];

            var options = new CustomSpOptions(orderbys)
            {
                StoredProcedure = stored,
                Parameters = parameters ?? new DataParameters()
            };

            CustomizeTempTableSp(string.Join(",", names), options);

            string[] localOrderBy = new string[orderbys.Length];
            localOrderBy[0] = options.OrderBy1 ?? orderbys[0];
            localOrderBy[1] = options.OrderBy2 ?? orderbys[1];
            localOrderBy[2] = options.OrderBy3 ?? orderbys[2];
            localOrderBy[3] = options.OrderBy4 ?? orderbys[3];
            localOrderBy[4] = options.OrderBy5 ?? orderbys[4];

            return TempTableEngine.CreateSP<T1, T2, T3, T4, T5>(mItemName, options.StoredProcedure, names, options.Parameters, localOrderBy, false);
        }

        protected TempTable[] CreateTempTableSP<T1, T2, T3, T4, T5, T6>(string[] names, string stored, DataParameters parameters, string[] orderby)
            where T1 : class, ITempTableItem, new()
            where T2 : class, ITempTableItem, new()
            where T3 : class, ITempTableItem, new()
            where T4 : class, ITempTableItem, new()
            where T5 : class, ITempTableItem, new()
            where T6 : class, ITempTableItem, new()
        {
            string[] orderbys = orderby ?? new string[names.Length];

            var options = new CustomSpOptions(orderbys)
            {
                StoredProcedure = stored,
                Parameters = parameters ?? new DataParameters()
            };

            CustomizeTempTableSp(string.Join(",", names), options);

            string[] localOrderBy = new string[orderbys.Length];
            localOrderBy[0] = options.OrderBy1 ?? orderbys[0];
            localOrderBy[1] = options.OrderBy2 ?? orderbys[1];
            localOrderBy[2] = options.OrderBy3 ?? orderbys[2];
            localOrderBy[3] = options.OrderBy4 ?? orderbys[3];
            localOrderBy[4] = options.OrderBy5 ?? orderbys[4];
            // The constructor fills at most OrderBy5, so OrderBy6 is null unless the hook sets it,
            // and the sixth entry then comes from orderbys[5].
            localOrderBy[5] = options.OrderBy6 ?? orderbys[5];

            return TempTableEngine.CreateSP<T1, T2, T3, T4, T5, T6>(mItemName, options.StoredProcedure, names, options.Parameters, localOrderBy, false);
        }
 
        /// <summary>
        /// Crea 2 temptables
        /// </summary>
        /// <typeparam name="TM">Tipo del PO (ad es: Varie.Causali.ItemList)</typeparam>
        /// <typeparam name="TS">Tipo del PO (ad es: Varie.Causali.ItemList)</typeparam>
        /// <param name="name">nome del tempr table, verrà usato come prefisso per master e slave</param>
        /// <param name="sqlMaster">sql Master da eseguire</param>
        /// <param name="parametersMaster">parametri per la query</param>
        /// <param name="sqlSlave">sql Slave da eseguire</param>
        /// <param name="parametersSlave">parametri per la query</param>
        /// <param name="relation">relazione fra le 2 temptables</param>
        protected TempTable1N CreateTempTable1N<TM, TS>(string name, string sqlMaster, DataParameters parametersMaster,
                        string sqlSlave, DataParameters parametersSlave, PropertyRelation relation, bool doNotReadFirstPage)
            where TM : class, ITempTableItem, new()
            where TS : class, ITempTableItem, new()
        {
            // Derived names, e.g. "Ordini" gives "OrdiniMaster" and "OrdiniSlave". Each hook call
            // gets one of them, and the engine also gets the bare prefix.
            string tableNameMaster = name + "Master",
                   tableNameSlave = name + "Slave";

            var master = new CustomSqlOptions()
            {
                Sql = sqlMaster,
                Parameters = parametersMaster ?? new DataParameters()
            };

            // Each hook call sees one table's name and options; the master is customised before
            // the slave.
            CustomizeTempTableSql(tableNameMaster, master);

            var slave = new CustomSqlOptions()
            {
                Sql = sqlSlave,
                Parameters = parametersSlave ?? new DataParameters()
            };

            CustomizeTempTableSql(tableNameSlave, slave);

            return TempTableEngine.CreateTempTable1N<TM, TS>(
                mItemName, name, master.Sql, tableNameMaster, master.Parameters,
                slave.Sql, tableNameSlave, slave.Parameters, relation,
                doNotReadFirstPage);
        }

        protected TempTable1N CreateTempTable1N<TM, TS>(string name, string sqlMaster, DataParameters parametersMaster,
                        string sqlSlave, DataParameters parametersSlave, PropertyRelation relation)
            where TM : class, ITempTableItem, new()
            where TS : class, ITempTableItem, new()
        {
            return CreateTempTable1N<TM, TS>(name, sqlMaster, parametersMaster, sqlSlave, parametersSlave, relation, mDoNotReadFirstPagePolicy);
        }

        /// <summary>
        /// Crea una temp table 1:N
        /// </summary>
        /// <typeparam name="TM">Tipo del PO (ad es: Varie.Causali.ItemList) da collocare in dataSet.Master</typeparam>
        /// <typeparam name="TS">Tipo del PO (ad es: Varie.Causali.ItemList) da collocare in dataSet.Slave</typeparam>
        /// <param name="name">Prefisso da usare per i nomi dei DataSet Master e Slave</param>
        /// <param name="sqlMaster">Sql per il Master</param>
        /// <param name="sqlSlave">Sql per lo Slave</param>
        /// <param name="relation">Relazione fra gli elementi</param>
        protected TempTable1N CreateTempTable1N<TM, TS>(string name, string sqlMaster, string sqlSlave, PropertyRelation relation)
            where TM : class, ITempTableItem, new()
            where TS : class, ITempTableItem, new()
        {
            // The null parameter sets passed here become empty ones in the main overload.
            return CreateTempTable1N<TM, TS>(name, sqlMaster, null, sqlSlave, null, relation, mDoNotReadFirstPagePolicy);
        }

        #endregion Create Temp Tables

        #region Create Temp Tables Stored Procedure

        /// <summary>
        /// Crea una temp TableSP
        /// Dalla place holder :=MASTER[e_temp_table_name]SLAVE; eliminati i :=
        /// </summary>
        /// <typeparam name="TM"></typeparam>
        /// <typeparam name="TS"></typeparam>
        /// <param name="name"></param>
        /// <param name="stored"></param>
        /// <param name="parameters"></param>
        /// <param name="masterOrderBy"></param>
        /// <param name="slaveOrderBy"></param>
        /// <returns></returns>
        protected TempTable1N CreateTempTable1NSP<TM, TS>(string name, string stored, DataParameters parameters,
                                                 PropertyRelation relation,
                                                 string masterOrderBy, string slaveOrderBy, bool doNotReadFirstPage)
                        where TM : class, ITempTableItem, new()
                        where TS : class, ITempTableItem, new()
        {
            string tableNameMaster = name + "Master",
                   tableNameSlave = name + "Slave";

            var master = new CustomSpOptions()
            {
                StoredProcedure = stored,
                Parameters = parameters ?? new DataParameters(),
                OrderBy1 = masterOrderBy
            };

            CustomizeTempTableSp(tableNameMaster, master);

            // When parameters is not null, master and slave share that instance, so changes the
            // master hook makes to it are seen by the slave hook.
            var slave = new CustomSpOptions()
            {
                StoredProcedure = stored,
                Parameters = parameters ?? new DataParameters(),
                OrderBy1 = slaveOrderBy
            };

            CustomizeTempTableSp(tableNameSlave, slave);

            // Only the master's stored procedure and parameters go to the engine; from the slave
            // options only OrderBy1 is used.
            return TempTableEngine.CreateTempTable1NSP<TM, TS>(
                mItemName, name, master.StoredProcedure,
                tableNameMaster, tableNameSlave,
                master.Parameters, relation, master.OrderBy1, slave.OrderBy1, doNotReadFirstPage);
        }

        protected TempTable1N CreateTempTable1NSP<TM, TS>(string name, string stored, DataParameters parameters,
                                                          PropertyRelation relation,
                                                          string masterOrderBy, string slaveOrderBy)
                        where TM : class, ITempTableItem, new()
                        where TS : class, ITempTableItem, new()
        {
            return CreateTempTable1NSP<TM, TS>(name, stored, parameters, relation, masterOrderBy, slaveOrderBy,
                mDoNotReadFirstPagePolicy);
        }
        #endregion Create Temp Tables Stored Procedure

        #region Select e unSelect

        /// <summary>
        /// Seleziona tutti i records in tempTable secondo il filtro impostato, vedi anche pagerResult.Filters
        /// Se il filtro è null, seleziona tutti i records della tempTable
        /// </summary>
        /// <param name="tempTable"></param>
        public void SelectAll(TempTable tempTable)
        {
            SelectAll(tempTable, null);
        }

        /// <summary>
        /// Seleziona tutti i records in tempTable con il filtro indicato (sovrascrive l'eventuale filtro presente del pager)
        /// </summary>
        /// <param name="tempTable"></param>
        /// <param name="filters"></param>
        public void SelectAll(TempTable tempTable, DataParameters filters)
        {
            TempTableEngine.SelectAll(tempTable, filters);
        }

        /// <summary>
        /// Deseleziona tutti i records in tempTable secondo il filtro impostato, vedi anche pagerResult.Filters.
        /// Se il filtro è null, deseleziona tutti i records della tempTable
        /// </summary>
        /// <param name="tempTable"></param>
        public void UnselectAll(TempTable tempTable)
        {
            UnselectAll(tempTable, null);
        }

        /// <summary>
        /// Deseleziona tutti i records della tempTable, sovrascrive l'eventuale filtro presente del pager
        /// </summary>
        /// <param name="tempTable"></param>
        public void UnselectAll(TempTable tempTable, DataParameters filters)
        {
            TempTableEngine.UnselectAll(tempTable, filters);
        }

        #endregion Select e unSelect

        #region Refresh Temp Tables

        // Refresh dei dati in TempTable in pratica rilegge la pagina corrente
        /// <summary>
        /// Rilegge la pagina corrente di una temp table
        /// </summary>
        public void Refresh(TempTable tempTable, bool keepControlState = false)
        {
            TempTableEngine.Refresh(tempTable, keepControlState);
        }

        /// <summary>
        /// Reset dello stato del controllo
        /// </summary>
        /// <param name="tableList"></param>
        protected void ResetColumnState(List<TempTable> tableList)
        {
            TempTableEngine.ResetColumnState(tableList);
        }

        protected void ResetColumnState(TempTable table)
        {
            TempTableEngine.ResetColumnState(table);
        }

        protected void DropTempTable(List<TempTable> tableList)
        {
            TempTableEngine.Drop(tableList);
        }

        protected void DropTempTable(TempTable table)
        {
            TempTableEngine.Drop(table);
        }

        protected void DropTempTable(TempTable1N table1N)
        {
            // Drops both tables of the pair, master first.
            DropTempTable(table1N.Master);
            DropTempTable(table1N.Slave);
        }

        /// <summary>
        /// Rilegge la pagina corrente di una temp table 1 : N
        /// </summary>
        public void Refresh(TempTable1N tempTable1N)
        {
            Refresh(tempTable1N, RefreshOptions.MasterAndSlave);
        }

        // Refresh dei dati in TempTable in pratica rilegge la pagina corrente
        /// <summary>
        /// Rilegge la pagina corrente di una temp table 1 : N
        /// </summary>
        public void Refresh(TempTable1N tempTable1N, RefreshOptions option)
        {
            TempTableEngine.Refresh(tempTable1N, option, false);
        }

        /// <summary>
        /// Rilegge la pagina corrente di una temp table 1 : N
        /// </summary>
        public void Refresh(TempTable1N tempTable1N, RefreshOptions option, bool keepControlState = false)
        {
            TempTableEngine.Refresh(tempTable1N, option, keepControlState);
        }

        // Refresh dei dati in TempTable in pratica rilegge la pagina corrente
        /// <summary>
        /// Rilegge la pagina corrente di una temp table
        /// </summary>
        public void Refresh(TempTable tempTable)
        {
            Refresh(tempTable, false);
        }

        /// <summary>
        /// Rilegge la pagina corrente di una temp table 1 : N
        /// </summary>
        public void Refresh(TempTable1N tempTable1N, bool keepControlState = false)
        {
            Refresh(tempTable1N, RefreshOptions.MasterAndSlave, keepControlState);
        }
        #endregion Refresh Temp Tables

        #region Select All passa dal punto unico (nel default BusinessComponent)

        /// <summary>
        /// Single entry point for select/unselect all. The table is updated first, then rows
        /// matching filters are marked or unmarked, and OnSelectAll's result is attached. Any
        /// failure runs RollbackAddNew and rethrows.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public PagerResult SelectAll(bool isSelected, string itemName, IPagedData tempTable, DataParameters filters)
        {
            try
            {
                // Update runs inside the try, so a failure in it also triggers RollbackAddNew.
                TempTableEngine.Update(tempTable);

                PagerResult pagerResult = null;

                if (isSelected)
                {
                    pagerResult = TempTableEngine.SelectAll(tempTable, filters);
                }
                else
                {
                    pagerResult = TempTableEngine.UnselectAll(tempTable, filters);
                }

                // The hook runs only after the (un)select succeeded; an exception it throws also
                // triggers the rollback.
                pagerResult.ResultEntity = OnSelectAll(isSelected, tempTable);
                return pagerResult;
            }
            catch (Exception)
            {
                // A null table skips the rollback, and throw; rethrows the original exception with
                // its stack trace.
                if (tempTable != null)
                {
                    TempTableEngine.RollbackAddNew(tempTable);
                }

                throw;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public PagerResult[] SelectAll(bool isSelected, int masterPosition, bool applyOnMaster, string itemName, IPagedData1N pagedData1N, DataParameters filters)
        {
            try
            {
                // Same order as the single-table variant: update, then (un)select using
                // masterPosition and applyOnMaster.
                TempTableEngine.Update(pagedData1N);

                PagerResult[] result = null;

                if (isSelected)
                {
                    result = TempTableEngine.SelectAll(pagedData1N, masterPosition, applyOnMaster, filters);
                }
                else
                {
                    result = TempTableEngine.UnselectAll(pagedData1N, masterPosition, applyOnMaster, filters);
                }

                // For 1:N data the hook result goes only on the first pager result of the returned
                // array.
                result[0].ResultEntity = OnSelectAll(isSelected, pagedData1N);
                return result;
            }
            catch (Exception)
            {
                if (pagedData1N != null)
                {
                    TempTableEngine.RollbackAddNew(pagedData1N);
                }
                throw;
            }
        }

        /// <summary>
        /// The defaults return an empty result, never null, so the assignments above always get an
        /// entity.
        /// </summary>
        protected virtual ResultEntity OnSelectAll(bool selected, IPagedData1N pagedData1N)
        {
            return new ResultEntity();
        }

        protected virtual ResultEntity OnSelectAll(bool selected, IPagedData pagedData1N)
        {
            return new ResultEntity();
        }

        #endregion Select All passa dal punto unico (nel default BusinessComponent)

        #region CustomizeTempTable

        /// <summary>
        /// No-op hooks. Overrides change options in place, and the create methods read the options
        /// back after the call.
        /// </summary>
        protected virtual void CustomizeTempTableSql(string name, CustomSqlOptions options)
        {

        }

        protected virtual void CustomizeTempTableSp(string name, CustomSpOptions options)
        {

        }

        #endregion

        #region Update

        protected void Update(TempTable tempTable)
        {
            TempTableEngine.Update(tempTable);
        }

        protected void Update(TempTable1N tempTable1N)
        {
            TempTableEngine.Update(tempTable1N);
        }
        #endregion
    }
}
