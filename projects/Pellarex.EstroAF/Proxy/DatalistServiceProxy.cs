/*
 * Client-side proxy for the DatalistService, plus two CoreService methods. Each method builds a
 * JsonVisionRPC with the serialized user context, the method name and parallel Pars/Types arrays,
 * then hands it to the inherited MakeRPCAsync. Except in GetConfigAsync, the caller's callback is
 * passed straight to MakeRPCAsync, so it gets the typed result unchanged. GetConfigAsync caches
 * configs in CacheManager under runtime type and item name, and ResetConfigCache removes such an
 * entry so the next request goes back to the service. Paging, filtering, export and list-structure
 * editing all use the same request shape.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;
using System.Data;
using System.Threading;
using System.Xml.Serialization;
namespace Pellarex.EstroAF.Proxy
{
    /// <summary>
    /// Holds no state of its own; the cancellation token and exception callback go to the
    /// ServiceProxyBase constructor.
    /// </summary>
    public class DatalistServiceProxy : ServiceProxyBase
    {
        public DatalistServiceProxy(CancellationToken token, Action<Exception> exceptionCallback)
            : base(token, exceptionCallback)
        {
        }
        /// <summary>
        /// Cache-first lookup. A hit answers through SafeInvokeForCachedData and returns without an
        /// RPC. A miss asks the service and stores the result before calling back.
        /// </summary>
        public void GetConfigAsync(string itemName, Action<DataListConfig> callback)
        {
            if (CacheManager.ContainsKey(GetType(), itemName))
            {
                SafeInvokeForCachedData(() =>
                {
                    callback(CacheManager.Get<DataListConfig>(GetType(), itemName));
                });
                // Returning here stops the RPC below from also running and calling the callback
                // twice.
                return;
            }

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetConfig",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };
            MakeRPCAsync<DataListConfig>(rpc, (result) =>
            {
                // Stored under GetType() and itemName. It stays until ResetConfigCache removes it.
                CacheManager.Add(this.GetType(), itemName, result);
                callback(result);
            });

        }
        /// <summary>
        /// The page number goes to the service as an int after the filters. The resulting
        /// PagerResult is given to the callback as is.
        /// </summary>
        public void ReadAsync(String itemName, string listName, DataParameters filters, int page, Action<PagerResult> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName, listName, filters, page },
                Types = new Type[] { typeof(string), typeof(string), typeof(DataParameters), typeof(int) }
            };
            // The caller's callback is handed over directly, so it is the continuation
            // MakeRPCAsync invokes.
            MakeRPCAsync<PagerResult>(rpc, callback);

        }
        /// <summary>
        /// Like ReadAsync, but sends a primaryKey, typed as object, in place of a page number.
        /// </summary>
        public void FindAndReadAsync(String itemName, string listName, DataParameters filters, object primaryKey, Action<PagerResult> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "FindAndRead",
                ItemName = itemName,
                Pars = new object[] { itemName, listName, filters, primaryKey },
                Types = new Type[] { typeof(string), typeof(string), typeof(DataParameters), typeof(object) }
            };
            MakeRPCAsync<PagerResult>(rpc, callback);

        }
        /// <summary>
        /// listName sits between itemName and pkValue, so this sends three arguments where
        /// DataQueryServiceProxy's ReadDetail sends two.
        /// </summary>
        public void ReadDetailAsync(String itemName, string listName, object pkValue, Action<DataTable> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadDetail",
                ItemName = itemName,
                Pars = new object[] { itemName, listName, pkValue },
                Types = new Type[] { typeof(string), typeof(string), typeof(object) }
            };
            MakeRPCAsync<DataTable>(rpc, callback);

        }
        /// <summary>
        /// Sends the same item, list and filters as ReadAsync but no page.
        /// </summary>
        public void GetRecordCountAsync(String itemName, string listName, DataParameters filters, Action<PagerResult> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetRecordCount",
                ItemName = itemName,
                Pars = new object[] { itemName, listName, filters },
                Types = new Type[] { typeof(string), typeof(string), typeof(DataParameters) }
            };
            MakeRPCAsync<PagerResult>(rpc, callback);

        }
        /// <summary>
        /// Eight values go in Pars and eight matching types in Types, in the same order.
        /// </summary>
        public void ExcelExportAsync(String itemName, string listName, string columnDefinitions, DataParameters filters, string description, Dictionary<string, List<EnumEntry>> enumDefinitions, int maxRowNumber, string exportTemplateName, Action<BinaryResultEntity> callback)
        {

            // This request and every later one in this class leave ItemName unset; the item name
            // reaches the service only as Pars[0].
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExcelExport",
                Pars = new object[] { itemName, listName, columnDefinitions, filters, description, enumDefinitions, maxRowNumber, exportTemplateName },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(DataParameters), typeof(string), typeof(Dictionary<string, List<EnumEntry>>), typeof(int), typeof(string) }
            };
            MakeRPCAsync<BinaryResultEntity>(rpc, callback);
        }

        /// <summary>
        /// Comes back as a List&lt;DataListViewColumnEditorEntity&gt;, the same element type
        /// ApproveListNameStructureAsync sends.
        /// </summary>
        public void ReadListNameStructureAsync(String itemName, string listName, Action<List<DataListViewColumnEditorEntity>> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadListNameStructure",
                Pars = new object[] { itemName,listName },
                Types = new Type[] { typeof(string), typeof(string) }
            };
            MakeRPCAsync<List<DataListViewColumnEditorEntity>>(rpc, callback);

        }
        /// <summary>
        /// Both lists are sent whole after itemName and listName, in the order given in Types.
        /// </summary>
        public void ApproveListNameStructureAsync(String itemName, string listName, List<DataListViewColumnEditorEntity> selected, List<string> actualColumns, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ApproveListNameStructure",
                Pars = new object[] { itemName, listName, selected, actualColumns },
                Types = new Type[] { typeof(string), typeof(string), typeof(List<DataListViewColumnEditorEntity>), typeof(List<string>) }
            };
            MakeRPCAsync<ResultEntity>(rpc, callback);

        }
        /// <summary>
        /// columnName is a single name, sent together with the actualColumns list.
        /// </summary>
        public void RemoveColumnFromListNameStructureAsync(String itemName, string listName, string columnName, List<string> actualColumns, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "RemoveColumnFromListNameStructure",
                Pars = new object[] { itemName, listName, columnName, actualColumns },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(List<string>) }
            };
            MakeRPCAsync<ResultEntity>(rpc, callback);

        }
        /// <summary>
        /// Removes the entry stored under typeof(DatalistServiceProxy) and itemName; entries for
        /// other items stay. This runs synchronously and sends no request.
        /// </summary>
        public void ResetConfigCache(string itemName)
        {
            CacheManager.Remove(typeof(DatalistServiceProxy), itemName);
        }
        public void ReadDataListViewInfoAsync(string itemName, string listName, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadDataListViewInfo",
                Pars = new object[] { itemName, listName },
                Types = new Type[] { typeof(string), typeof(string) }
            };
            MakeRPCAsync<ResultEntity>(rpc, callback);

        }
        /// <summary>
        /// The advanced SQL definition travels as one DataListViewAdvancedSqlDefinition object,
        /// third in Pars.
        /// </summary>
        public void ApproveListNameAdvancedSqlAsync(string itemName, string listName, DataListViewAdvancedSqlDefinition entity, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DatalistService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ApproveListNameAdvancedSql",
                Pars = new object[] { itemName, listName, entity },
                Types = new Type[] { typeof(string), typeof(string),typeof(DataListViewAdvancedSqlDefinition) }
            };
            MakeRPCAsync<ResultEntity>(rpc, callback);

        }
        public void ReadDataListDefinitionAsync(string itemName, Action<ResultEntity> callback)
        {

            // This method and SaveDataListDefinitionAsync address CoreService rather than
            // DatalistService.
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadDataListDefinition",
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };
            MakeRPCAsync<ResultEntity>(rpc, callback);

        }
        /// <summary>
        /// The entity is sent whole and the ResultEntity goes straight to the callback. Any cached
        /// GetConfigAsync entry for itemName is left in place.
        /// </summary>
        public void SaveDataListDefinitionAsync(string itemName, DataListConfigurationEntity entity, Action<ResultEntity> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "CoreService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SaveDataListDefinition",
                Pars = new object[] { itemName, entity },
                Types = new Type[] { typeof(string), typeof(DataListConfigurationEntity) }
            };
            MakeRPCAsync<ResultEntity>(rpc, callback);

        }

    }
}
