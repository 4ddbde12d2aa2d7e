/*
 * Forwards DataViewService calls to the server as JsonVisionRPC requests and hands each typed
 * reply to the caller's callback. Every public method builds the same request: the service name, a
 * fresh serialization of the current user context, the server method name, the item name, and
 * parallel Pars and Types arrays. It then passes that request to the inherited MakeRPCAsync.
 * GetConfigAsync is the only method that keeps state: it stores configurations in CacheManager
 * under this proxy's runtime type and the item name, so later requests for that item skip the
 * server. The template methods belong to the ITemplateProxy contract, and the lazy-data methods
 * send a loader descriptor together with the entity it belongs to.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Windows;

namespace Pellarex.EstroAF.Proxy
{
    //
    // Implementazioni dei metodi di proxy verso il server relative a DataViewService
    //
    public class DataViewServiceProxy : ServiceProxyBase, ITemplateProxy
    {

        /// <summary>
        /// Ctor della classe child
        /// </summary>
        public DataViewServiceProxy(System.Threading.CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler)
        {
        }

        /// <summary>
        /// Sends the named action together with the entity it acts on, and passes the server's
        /// ResultEntity to the callback unchanged.
        /// </summary>
        public void ExecuteActionAsync(string itemName, string actionName, AbstractDataViewEntity entity, Action<ResultEntity> callback)
        {

            // Pars and Types are matched position by position, so the three types here line up
            // with itemName, actionName and entity in that order; adding or reordering a parameter
            // means changing both arrays together.
            var rpcData = new JsonVisionRPC()
            {
                Service = "DataViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteAction",
                ItemName = itemName,
                Pars = new object[] { itemName, actionName, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(AbstractDataViewEntity) }
            };

            MakeRPCAsync<ResultEntity>(rpcData,
                (result) =>
                {
                    callback(result);
                });
        }

        public void GetConfigAsync(string itemName, Action<DataViewConfig> callback)
        {
            // Check in cache first
            if (CacheManager.ContainsKey(this.GetType(), itemName))
            {
                // On a cache hit the callback runs through SafeInvokeForCachedData instead of
                // being called directly, and the return below means no request is built or sent.
                SafeInvokeForCachedData(() =>
                {
                    callback(CacheManager.Get<DataViewConfig>(this.GetType(), itemName));
                });
                return;
            }

            var rpcData = new JsonVisionRPC()
            {
                Service = "DataViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetConfig",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<DataViewConfig>(rpcData,
                (result) =>
                {
                    // The key includes this.GetType(), so a widget config cached by
                    // WidgetServiceProxy under the same item name sits under a different key. The
                    // entry is stored before the callback runs, so a request made from inside the
                    // callback already finds it in the cache.
                    CacheManager.Add(this.GetType(), itemName, result);
                    callback(result);
                });
        }

        /// <summary>
        /// Reads a data view entity for the item using the generic parameters; the callback
        /// receives it typed as the abstract base class.
        /// </summary>
        public void ReadAsync(string itemName, GenericParamEntity param, Action<AbstractDataViewEntity> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "DataViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName, param },
                Types = new Type[] { typeof(string), typeof(GenericParamEntity) }
            };

            MakeRPCAsync<AbstractDataViewEntity>(rpcData,
                (result) =>
                {
                    callback(result);
                });
        }

        /// <summary>
        /// Loads a saved template and types the reply as T; the server receives only the item and
        /// template names, so T affects only how the reply is typed on this side.
        /// </summary>
        public void ReadFromTemplateAsync<T>(string itemName, string templateName, Action<T> callback) where T : AbstractBindableEntity
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "DataViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFromTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<T>(rpcData,
                (result) =>
                {
                    callback(result);
                });
        }

        /// <summary>
        /// Saves entity as a template with its category, user and company flag. The reply is
        /// discarded and the callback takes no arguments, so the caller learns only that the call
        /// completed.
        /// </summary>
        public void UpdateTemplateAsync<T>(string itemName, string templateName, string category, string user, bool isCompanyTemplate, T entity, Action callback) where T : AbstractBindableEntity
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "DataViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName, category, user, isCompanyTemplate, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(AbstractDataViewEntity) }
            };

            MakeRPCAsync<object>(rpcData,
                (result) =>
                {
                    callback();
                });
        }

        /// <summary>
        /// Deletes the named template; as with UpdateTemplateAsync, the reply is ignored and only
        /// completion is signalled.
        /// </summary>
        public void DeleteTemplateAsync(string itemName, string templateName, Action callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "DataViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<object>(rpcData,
                (result) =>
                {
                    callback();
                });
        }

        public void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "DataViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "MakeDefaultTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            // The reply is read as a string but dropped, and the callback only marks completion.
            MakeRPCAsync<string>(rpcData,
                (x) =>
                {
                    callback();
                });
        }

        /// <summary>
        /// Sends a proposed template name along with the isUserTemplate flag; the server's verdict
        /// comes back as a ResultEntity and is passed through unchanged.
        /// </summary>
        public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "DataViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ValidateTemplateName",
                ItemName = itemName,
                Pars = new object[] { itemName, name, isUserTemplate },
                Types = new Type[] { typeof(string), typeof(string), typeof(bool) }
            };

            MakeRPCAsync<ResultEntity>(rpcData,
                (result) =>
                {
                    callback(result);
                });
        }

        /// <summary>
        /// Sends a lazy-data descriptor together with the entity it belongs to. Types lists
        /// ILazyData, the interface, rather than the runtime class of lazyData.
        /// </summary>
        public void LoadLazyDataAsync(string itemName, ILazyData lazyData, AbstractDataViewEntity entity, Action<ResultEntity> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "DataViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "LoadLazyData",
                ItemName = itemName,
                Pars = new object[] { itemName, lazyData, entity },
                Types = new Type[] { typeof(string), typeof(ILazyData), typeof(AbstractDataViewEntity) }
            };

            MakeRPCAsync<ResultEntity>(rpcData,
            (result) =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Follows the same flow as LoadLazyDataAsync, but the descriptor is declared as
        /// ILazyData1N.
        /// </summary>
        public void LoadLazyData1NAsync(string itemName, ILazyData1N lazyData1N, AbstractDataViewEntity entity, Action<ResultEntity> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "DataViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "LoadLazyData1N",
                ItemName = itemName,
                Pars = new object[] { itemName, lazyData1N, entity },
                Types = new Type[] { typeof(string), typeof(ILazyData1N), typeof(AbstractDataViewEntity) }
            };

            MakeRPCAsync<ResultEntity>(rpcData,
            (result) =>
            {
                callback(result);
            });
        }

    }
}
