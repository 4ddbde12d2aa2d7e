/*
 * Client-side proxy for the remote DataQueryService. Each public method packs its arguments into a
 * JsonVisionRPC and hands it to the inherited MakeRPCAsync. The callback given to MakeRPCAsync
 * then passes the typed result, or just completion, to the caller's callback. Every request
 * carries the serialized user context, the method name, the item name, and parallel Pars and Types
 * arrays. GetConfigAsync alone consults CacheManager, keyed by the proxy's runtime type and the
 * item name, so a repeated config request for the same item needs no call.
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
    /// Instances keep no state of their own. Cached configs live in CacheManager under type and
    /// item name, so every instance of this class shares them.
    /// </summary>
    public class DataQueryServiceProxy : ServiceProxyBase, ITemplateProxy
    {
        public DataQueryServiceProxy(CancellationToken token, Action<Exception> exceptionHandler)
            : base(token, exceptionHandler)
        {

        }
        /// <summary>
        /// Cache-first lookup. On a hit the callback runs through SafeInvokeForCachedData and no
        /// request is made. On a miss the service result is cached before the callback, so a second
        /// call with the same itemName is a hit.
        /// </summary>
        public void GetConfigAsync(string itemName, Action<DataQueryConfig> callback)
        {
            // GetType() gives the runtime type, so an instance of a subclass caches under its own
            // key, not under DataQueryServiceProxy's.
            if(CacheManager.ContainsKey(GetType(),itemName))
            {
                SafeInvokeForCachedData(() =>
                {
                    callback(CacheManager.Get<DataQueryConfig>(GetType(), itemName));
                });
                // Without this return, the cached path would also issue the RPC and call the
                // callback a second time.
                return;
            }
            // Pars and Types must match index by index: Types[i] is the declared type of Pars[i].
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetConfig",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };
            MakeRPCAsync<DataQueryConfig>(rpc, (result) =>
            {
                // The result is stored before the callback runs, so a callback that asks for the
                // same config again already finds it cached.
                CacheManager.Add(this.GetType(), itemName, result);
                callback(result);
            });
        }

        /// <summary>
        /// Sends column definitions, filters, description, enum lookups, a row cap and an export
        /// template name in one request. The BinaryResultEntity comes back unchanged, and nothing
        /// is cached.
        /// </summary>
        public void GetExportedFileAsync(String itemName, string columnDefinitions, DataParameters filters, string description, Dictionary<string, List<EnumEntry>> enumDefinitions, int maxRowNumber, string exportTemplateName, Action<BinaryResultEntity> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetExportedFile",
                ItemName = itemName,
                Pars = new object[] { itemName, columnDefinitions, filters, description, enumDefinitions, maxRowNumber, exportTemplateName },
                Types = new Type[] { typeof(string), typeof(string), typeof(DataParameters), typeof(string), typeof(Dictionary<string, List<EnumEntry>>), typeof(int), typeof(string) }
            };
            MakeRPCAsync<BinaryResultEntity>(rpc, (result) =>
            {
                callback(result);
            });

        }

        /// <summary>
        /// pkValue travels as object both in Pars and in Types, so any key type can be passed
        /// through.
        /// </summary>
        public void ReadDetailAsync(String itemName, object pkValue, Action<DataTable> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadDetail",
                ItemName = itemName,
                Pars = new object[] { itemName, pkValue },
                Types = new Type[] { typeof(string), typeof(object) }
            };
            MakeRPCAsync<DataTable>(rpc, (result) =>
            {
                callback(result);
            });

        }
        public void ReadAsync(String itemName, Action<DataQueryEntity> callback)
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };
            MakeRPCAsync<DataQueryEntity>(rpc, (result) =>
            {
                callback(result);
            });

        }

        /// <summary>
        /// The result is requested from MakeRPCAsync as T, so the caller's choice of T decides the
        /// type it is read as.
        /// </summary>
        public void ReadFromTemplateAsync<T>(String itemName, string templateName, Action<T> callback) where T : AbstractBindableEntity
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFromTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };
            MakeRPCAsync<T>(rpc, (result) =>
            {
                callback(result);
            });

        }
        /// <summary>
        /// The reply is read as object and dropped; the argument-less callback only signals
        /// completion.
        /// </summary>
        public void UpdateTemplateAsync<T>(String itemName, string templateName, string category, string user, bool isCompanyTemplate, T entity,Action callback) where T : AbstractBindableEntity
        {

            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName, category,user, isCompanyTemplate, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(DataQueryEntity) }
            };
            MakeRPCAsync<object>(rpc, (result) =>
            {
                callback();
            });

        }

        /// <summary>
        /// Like UpdateTemplateAsync, the reply is ignored and the callback only marks that the call
        /// finished.
        /// </summary>
        public void DeleteTemplateAsync(string itemName, string templateName, Action callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName},
                Types = new Type[] { typeof(string), typeof(string)}
            };
            MakeRPCAsync<object>(rpc, (result) =>
            {
                callback();
            });
        }

        /// <summary>
        /// The reply is typed as string here but, as with the other template writes, it is dropped
        /// before the callback.
        /// </summary>
        public void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "MakeDefaultTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };
            MakeRPCAsync<string>(rpc, (x) =>
            {
                callback();
            });
        }

        /// <summary>
        /// isUserTemplate travels as a bool. The verdict comes back as a ResultEntity for the
        /// caller to inspect.
        /// </summary>
        public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ValidateTemplateName",
                ItemName = itemName,
                Pars = new object[] { itemName, name, isUserTemplate },
                Types = new Type[] { typeof(string), typeof(string), typeof(bool) }
            };
            MakeRPCAsync<ResultEntity>(rpc, (result) =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Sends the whole DataQueryEntity along with the action name; the ResultEntity is
        /// forwarded as received.
        /// </summary>
        public void ExecuteActionAsync(string itemName, string actionName, DataQueryEntity entity, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteAction",
                ItemName = itemName,
                Pars = new object[] { itemName, actionName, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(DataQueryEntity) }
            };
            MakeRPCAsync<ResultEntity>(rpc, (result) =>
            {
                callback(result);
            });
        }
    }
}
