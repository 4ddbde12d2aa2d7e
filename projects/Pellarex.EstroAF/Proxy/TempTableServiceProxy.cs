/*
 * Forwards TempTableService calls to the server for paged grids, covering both single lists
 * (IPagedData) and master/detail pairs (IPagedData1N). Every call builds a JsonVisionRPC with the
 * current user context and parallel Pars/Types arrays, then sends it through the inherited
 * MakeRPCAsync. The read methods also write back into the paged object they were given: they
 * record the filters used and push the PagerResult into it before the caller's callback runs.
 * Slave reads depend on the master's current position. They send the slave through the same
 * PagedDataRead server method a plain grid uses, narrowed by a filter on the selected master row's
 * key.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Windows;

namespace Pellarex.EstroAF.Proxy
{
    //
    // Implementazioni dei metodi di proxy verso il server relative a TempTableService
    //
    public class TempTableServiceProxy : ServiceProxyBase
    {
        /// <summary>
        /// Ctor della classe child
        /// </summary>
        public TempTableServiceProxy(System.Threading.CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler)
        {
        }

        /// <summary>
        /// Reads one page of a single grid. The page number is sent as given, and the returned
        /// PagerResult is handed to the grid's SetPagerResult.
        /// </summary>
        public void PagedDataReadAsync(IPagedData pagedData, DataParameters filters, int page, Action<PagerResult> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "PagedDataRead",
                ItemName = null,
                Pars = new object[] { pagedData, filters, page },
                Types = new Type[] { typeof(IPagedData), typeof(DataParameters), typeof(int) }
            };

            MakeRPCAsync<PagerResult>(rpcData,
                (result) =>
                {
                    // Restituisco risultato
                    pagedData.LastUsedFilters = filters;// Lo salvo in locale per usi futuri
                    // Filters are stored on the grid and the result is applied to it before the
                    // callback runs, so code in the callback already sees the grid holding this
                    // page and these filters.
                    pagedData.SetPagerResult(result);
                    callback(result);
                });
        }

        /// <summary>
        /// Sets or clears the selection of all rows on the server for the given filters. Unlike
        /// PagedDataReadAsync, this method does not apply the returned PagerResult to pagedData, so
        /// that is left to the callback.
        /// </summary>
        public void SelectAllAsync(bool isSelected, string itemName, IPagedData pagedData, DataParameters filters, Action<PagerResult> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SelectAll",
                ItemName = itemName,
                Pars = new object[] { isSelected, itemName, pagedData, filters },
                Types = new Type[] { typeof(bool), typeof(string), typeof(IPagedData), typeof(DataParameters) }
            };

            MakeRPCAsync<PagerResult>(rpcData,
                (result) =>
                {
                    // Restituisco risultato
                    callback(result);
                });
        }

        /// <summary>
        /// Refreshes the grid on the server; although the parameter is named tempTable, it is
        /// declared and sent as an IPagedData.
        /// </summary>
        public void RefreshAsync(IPagedData tempTable, Action<ResultEntity> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Refresh",
                ItemName = null,
                Pars = new object[] { tempTable },
                Types = new Type[] { typeof(IPagedData) }
            };

            MakeRPCAsync<ResultEntity>(rpcData,
                (result) =>
                {
                    // Restituisco risultato
                    callback(result);
                });
        }

        /// <summary>
        /// Asks for the record count matching the filters without applying anything to pagedData;
        /// the reply is a PagerResult passed straight through.
        /// </summary>
        public void GetRecordCountAsync(IPagedData pagedData, DataParameters filters, Action<PagerResult> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetRecordCount",
                ItemName = null,
                Pars = new object[] { pagedData, filters },
                Types = new Type[] { typeof(IPagedData), typeof(DataParameters) }
            };

            MakeRPCAsync<PagerResult>(rpcData,
                (result) =>
                {
                    // Restituisco risultato
                    callback(result);
                });
        }

        /// <summary>
        /// Asks for the master-side record count of a master/detail pair with the given parameters;
        /// nothing is applied locally.
        /// </summary>
        public void GetMasterRecordCountAsync(IPagedData1N pagedData1N, DataParameters parameters, Action<PagerResult> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetMasterRecordCount",
                ItemName = null,
                Pars = new object[] { pagedData1N, parameters },
                Types = new Type[] { typeof(IPagedData1N), typeof(DataParameters) }
            };

            MakeRPCAsync<PagerResult>(rpcData,
                (result) =>
                {
                    // Restituisco risultato
                    callback(result);
                });
        }

        /// <summary>
        /// Asks for the slave record count for a given master row. The caller supplies
        /// masterCurrentPosition explicitly; the pair's own MasterCurrentPosition is not read here.
        /// </summary>
        public void GetSlaveRecordCountAsync(IPagedData1N pagedData1N, int masterCurrentPosition, DataParameters parameters, Action<PagerResult> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetSlaveRecordCount",
                ItemName = null,
                Pars = new object[] { pagedData1N, masterCurrentPosition, parameters },
                Types = new Type[] { typeof(IPagedData1N), typeof(int), typeof(DataParameters) }
            };

            MakeRPCAsync<PagerResult>(rpcData,
                (result) =>
                {
                    // Restituisco risultato
                    callback(result);
                });
        }

        /// <summary>
        /// Reads a page of the master grid. The reply is an array of PagerResult, which is passed
        /// whole to SetMasterPagerResult, while the filters are recorded only on the Master side.
        /// </summary>
        public void PagedData1NMasterReadAsync(IPagedData1N pagedData1N, DataParameters filters, int page, Action<PagerResult[]> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "PagedData1NMasterRead",
                ItemName = null,
                Pars = new object[] { pagedData1N, filters, page },
                Types = new Type[] { typeof(IPagedData1N), typeof(DataParameters), typeof(int) }
            };

            MakeRPCAsync<PagerResult[]>(rpcData,
                (result) =>
                {
                    // Restituisco risultato
                    pagedData1N.Master.LastUsedFilters = filters;// Lo salvo in locale per usi futuri
                    pagedData1N.SetMasterPagerResult(result);
                    callback(result);
                });
        }

        /// <summary>
        /// Reads a slave page limited to the selected master row; a MasterCurrentPosition of -1
        /// means no master row is selected.
        /// </summary>
        public void PagedData1NSlaveReadAsync(IPagedData1N pagedData1N, DataParameters filters, int page, Action<PagerResult> callback)
        {
            // Se è stato rimosso il filtro master ritornarno nulla
            if (pagedData1N.MasterCurrentPosition == -1)
            {
                // With no master row selected, the server is not called. The callback runs
                // synchronously with an empty page 1 of 1 and zero records, whose Data is a new
                // List of the slave's ListItemType; for example, a ListItemType of Customer gives
                // an empty List<Customer>. Nothing is stored on the slave in this case.
                callback(new PagerResult()
                {
                    Page = 1,
                    Pages = 1,
                    Data = (System.Collections.IList)TypeHelper.Create(typeof(System.Collections.Generic.List<>).MakeGenericType(pagedData1N.Slave.ListItemType)),
                    Records = 0
                });
                return;
            }

            // Altrimenti aggiungo il filtro sui dati master ed eseguo la query con il filtro
            // Individuo la property corretta del master da utilizzare
            var masterPropertyValue = (pagedData1N.Master.Data[pagedData1N.MasterCurrentPosition] as IFieldAccessor).Fields[pagedData1N.Relation.PropertyMaster];

            // Aggiungo il filtro finale e viaa
            filters.Add(new DataParameter("MasterKeyValue", pagedData1N.Relation.PropertySlave, pagedData1N.Slave.TableName, pagedData1N.Relation.DataType, Operator.Equal, masterPropertyValue));

            // The equality filter added above goes into the caller's own filters object, which
            // therefore also holds the MasterKeyValue entry after the call. For example, if the
            // master row at position 2 has 42 in its PropertyMaster field, the filter becomes
            // PropertySlave = 42 on the slave table. The slave itself is then sent as an
            // IPagedData to the plain PagedDataRead method.
            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "PagedDataRead",
                ItemName = null,
                Pars = new object[] { pagedData1N.Slave, filters, page },
                Types = new Type[] { typeof(IPagedData), typeof(DataParameters), typeof(int) }
            };

            MakeRPCAsync<PagerResult>(rpcData,
                (result) =>
                {
                    // Restituisco risultato
                    pagedData1N.Slave.LastUsedFilters = filters;// Lo salvo in locale per usi futuri
                    // The filters, including the added master-key entry, are recorded on the Slave
                    // before the result is applied and the caller is notified.
                    pagedData1N.SetSlavePagerResult(result);
                    callback(result);
                });
        }

        /// <summary>
        /// Sets or clears the selection of all rows on the master side or the slave side, as chosen
        /// by applyOnMaster, using the pair's current master position.
        /// </summary>
        public void PagedData1NSelectAllAsync(bool isSelected, bool applyOnMaster, string itemName, IPagedData1N pagedData1N, DataParameters filters, Action<PagerResult[]> callback)
        {
            PagedData1NSelectAllAsyncCore(isSelected, pagedData1N.MasterCurrentPosition, applyOnMaster, itemName, pagedData1N, filters, (result) =>
            {
                // This check runs after the server replies: if the pair has no slave or no slave
                // cache, nothing is applied and the callback receives null instead of the server's
                // array.
                if (pagedData1N.Slave == null || pagedData1N.SlaveCache == null)
                {
                    callback(null);
                    return;
                }
                // For the slave, only the first PagerResult of the array is applied. For the
                // master, the whole array goes to SetMasterPagerResult, the same way
                // PagedData1NMasterReadAsync applies master reads.
                if (applyOnMaster == false)
                {
                    pagedData1N.SetSlavePagerResult(result[0]);
                }
                else
                {
                    pagedData1N.SetMasterPagerResult(result);
                }
                callback(result);
            });
        }

        /// <summary>
        /// Builds and sends the select-all request, passing the reply array untouched to the
        /// callback so that PagedData1NSelectAllAsync decides where it is applied.
        /// </summary>
        private void PagedData1NSelectAllAsyncCore(bool isSelected, int masterCurrentPosition, bool applyOnMaster, string itemName, IPagedData1N pagedData1N, DataParameters filters, Action<PagerResult[]> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "PagedData1NSelectAll",
                ItemName = itemName,
                Pars = new object[] { isSelected, masterCurrentPosition, applyOnMaster, itemName, pagedData1N, filters },
                Types = new Type[] { typeof(bool), typeof(int), typeof(bool), typeof(string), typeof(IPagedData1N), typeof(DataParameters) }
            };

            MakeRPCAsync<PagerResult[]>(rpcData, callback);
        }

        /// <summary>
        /// Refreshes the pair on the server, always requesting both sides through
        /// RefreshOptions.MasterAndSlave; the reply is not applied locally.
        /// </summary>
        public void PagedData1NRefreshAsync(IPagedData1N pagedData1N, Action<ResultEntity> callback)
        {
            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "PagedData1NRefresh",
                ItemName = null,
                Pars = new object[] { pagedData1N, RefreshOptions.MasterAndSlave },
                Types = new Type[] { typeof(IPagedData1N), typeof(RefreshOptions) }
            };

            MakeRPCAsync<ResultEntity>(rpcData,
                (result) =>
                {
                    // Restituisco risultato
                    callback(result);
                });
        }


        /// <summary>
        /// Sends the pair to the server and then updates the slave cache. The master entity is read
        /// from the master's list before the request goes out, so the cache update is tied to the
        /// row that was selected when the call began.
        /// </summary>
        public void UpdateSlaveDataAsync(IPagedData1N pagedData1N, Action<ResultEntity> callback)
        {
            // Aggiorno slave e aggiorno la cache
            var masterEntity = (pagedData1N.Master as System.ComponentModel.IListSource).GetList()[pagedData1N.MasterCurrentPosition];
            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateSlaveData",
                ItemName = null,
                Pars = new object[] { pagedData1N },
                Types = new Type[] { typeof(IPagedData1N) }
            };

            MakeRPCAsync<ResultEntity>(rpcData,
                (result) =>
                {
                    // UpdateSlaveCache receives the master row captured before the request, not
                    // the row selected when the reply arrives.
                    pagedData1N.UpdateSlaveCache(masterEntity, result);
                    callback(result);
                });
        }

        /// <summary>
        /// Asks the server to drop the temporary tables for itemName; the item name is sent both as
        /// ItemName and as the single parameter.
        /// </summary>
        public void DestroyTempTablesAsync(string itemName, Action<ResultEntity> callback)
        {
            var rpcData = new JsonVisionRPC()
            {
                Service = "TempTableService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DestroyTempTables",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<ResultEntity>(rpcData,
                (result) =>
                {
                    callback(result);
                });
        }



    }
}
