/*
 * Wraps the remote ExcelDataQueryService and implements ITemplateProxy. Besides fetching
 * configuration, reading entities and running actions, it reads, saves, deletes, marks as default
 * and validates named templates. Each method builds a JsonVisionRPC request with the serialized
 * user context, the item name and parallel Pars/Types arrays. It sends that through the inherited
 * MakeRPCAsync, whose reply drives the caller's callback. GetConfigAsync alone keeps shared state:
 * it checks CacheManager under this proxy type and item name, and stores fetched configs there.
 * Template calls that change data pass no value back and signal completion only by invoking a
 * parameterless callback.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Threading;

namespace Pellarex.EstroAF.Proxy
{
    public class ExcelDataQueryServiceProxy : ServiceProxyBase, ITemplateProxy
    {
        /// <summary>
        /// Adds no state; both arguments go straight to ServiceProxyBase.
        /// </summary>
        public ExcelDataQueryServiceProxy(CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler)
        {
        }

        /// <summary>
        /// Same cache-first flow as the active card config: a hit calls back from CacheManager, and
        /// a miss fetches, stores, then calls back. Storing waits for the reply, so concurrent
        /// first requests each reach the server.
        /// </summary>
        public void GetConfigAsync(string itemName, Action<ExcelDataQueryConfig> callback)
        {
            if (CacheManager.ContainsKey(GetType(), itemName))
            {
                SafeInvokeForCachedData(() => callback(CacheManager.Get<ExcelDataQueryConfig>(GetType(), itemName)));
            }
            else
            {
                JsonVisionRPC rpc = new JsonVisionRPC()
                {
                    Service = "ExcelDataQueryService",
                    Context = UserContextCore.SerializeForJsonVisionRPC(),
                    Method = "GetConfig",
                    ItemName = itemName,
                    Pars = new object[] { itemName },
                    Types = new Type[] { typeof(string) }
                };

                MakeRPCAsync<ExcelDataQueryConfig>(rpc, result =>
                {
                    // Added before invoking the callback, so the entry exists even if the callback
                    // throws.
                    CacheManager.Add(GetType(), itemName, result);
                    callback(result);
                });
            }

        }

        public void ReadAsync(string itemName, Action<ExcelDataQueryEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ExcelDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<ExcelDataQueryEntity>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Generic so callers choose the concrete AbstractBindableEntity subclass they expect. T is
        /// only the type requested from MakeRPCAsync and is not sent to the server, whose Types
        /// list holds two strings.
        /// </summary>
        public void ReadFromTemplateAsync<T>(string itemName, string templateName, Action<T> callback) where T : AbstractBindableEntity
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ExcelDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFromTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<T>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Six parameters are sent in this order: item, template name, category, user, the
        /// company-template flag and the entity. Pars and Types must stay aligned index by index.
        /// </summary>
        public void UpdateTemplateAsync<T>(string itemName, string templateName, string category, string user, bool isCompanyTemplate, T entity, Action callback)
            where T : AbstractBindableEntity
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ExcelDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName, category, user, isCompanyTemplate, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(ExcelDataQueryEntity) }
            };

            // The reply is requested as object and ignored; only the callback firing tells the
            // caller the update finished.
            MakeRPCAsync<object>(rpc, result =>
            {
                callback();
            });
        }


        /// <summary>
        /// Removes the named template for this item; the callback takes no arguments.
        /// </summary>
        public void DeleteTemplateAsync(string itemName, string templateName, Action callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ExcelDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<object>(rpc, result =>
            {
                callback();
            });
        }

        public void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ExcelDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "MakeDefaultTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            // Unlike the other template writes, the reply is typed as string, yet it is still
            // discarded before the parameterless callback runs.
            MakeRPCAsync<string>(rpc, x =>
            {
                callback();
            });
        }

        /// <summary>
        /// isUserTemplate is sent as the third parameter, and the ResultEntity reply carries the
        /// server's verdict on the proposed name.
        /// </summary>
        public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ExcelDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ValidateTemplateName",
                ItemName = itemName,
                Pars = new object[] { itemName, name, isUserTemplate },
                Types = new Type[] { typeof(string), typeof(string), typeof(bool) }
            };

            MakeRPCAsync<ResultEntity>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Runs the named action against the given entity, which is sent in full; the server's
        /// outcome arrives as a ResultEntity.
        /// </summary>
        public void ExecuteActionAsync(string itemName, string actionName, ExcelDataQueryEntity entity, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ExcelDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteAction",
                ItemName = itemName,
                Pars = new object[] { itemName, actionName, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(ExcelDataQueryEntity) }
            };

            MakeRPCAsync<ResultEntity>(rpc, result =>
            {
                callback(result);
            });
        }
    }
}
