/*
 * Forwards WidgetService calls to the server: fetching a widget's configuration, running a widget
 * action, listing the widgets available for an item and saving which ones are selected. Each call
 * builds a JsonVisionRPC with the current user context and parallel Pars/Types arrays, then passes
 * the reply from the inherited MakeRPCAsync to the callback. Configurations are cached in
 * CacheManager under this proxy's type and the item name, so an item found in the cache is served
 * from there instead of the server.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Pellarex.EstroAF.Proxy
{
    //
    // Implementazioni dei metodi di proxy verso il server relative a WidgetService
    //
    public class WidgetServiceProxy : ServiceProxyBase
    {

        /// <summary>
        /// Ctor della classe child
        /// </summary>
        public WidgetServiceProxy(System.Threading.CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler)
        {
        }

        public void GetConfigAsync(string itemName, Action<WidgetConfig> callback)
        {
            // Check in cache first
            if (CacheManager.ContainsKey(this.GetType(), itemName))
            {
                // On a cache hit the callback runs through SafeInvokeForCachedData, and the method
                // returns before any request is built.
                SafeInvokeForCachedData(() =>
                {
                    callback(CacheManager.Get<WidgetConfig>(this.GetType(), itemName));
                });
                return;
            }

            var rpcData = new JsonVisionRPC()
            {
                Service = "WidgetService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetConfig",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<WidgetConfig>(rpcData,
                (result) =>
                {
                    // The result is stored before the callback runs. Because the key includes
                    // this.GetType(), it cannot collide with a DataViewServiceProxy entry that has
                    // the same item name.
                    CacheManager.Add(this.GetType(), itemName, result);
                    callback(result);
                });
        }

        /// <summary>
        /// ItemName is left null here, so the widget is identified only by widgetName inside Pars.
        /// </summary>
        public void ExecuteActionAsync(string widgetName, string actionName, AbstractWidgetEntity entity, Action<ResultEntity> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "WidgetService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteAction",
                ItemName = null,
                Pars = new object[] { widgetName, actionName, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(AbstractWidgetEntity) }
            };

            MakeRPCAsync<ResultEntity>(rpcData,
                (result) =>
                {
                    callback(result);
                });
        }

        /// <summary>
        /// Fetches the list of widget configurations available for the item; the list is not
        /// cached, unlike single configurations in GetConfigAsync.
        /// </summary>
        public void GetWidgetGalleryAsync(string itemName, Action<List<WidgetConfig>> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "WidgetService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetWidgetGallery",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<List<WidgetConfig>>(rpcData,
                (result) =>
                {
                    callback(result);
                });
        }

        /// <summary>
        /// Sends the item together with the names of its selected widgets, and passes the server's
        /// bool reply through unchanged.
        /// </summary>
        public void SaveWidgetSelectionAsync(string itemName, List<string> selectedWidgets, Action<bool> callback)
        {

            var rpcData = new JsonVisionRPC()
            {
                Service = "WidgetService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SaveWidgetSelection",
                ItemName = itemName,
                Pars = new object[] { itemName, selectedWidgets },
                Types = new Type[] { typeof(string), typeof(List<string>) }
            };

            MakeRPCAsync<bool>(rpcData,
                (result) =>
                {
                    callback(result);
                });
        }
    }
}
