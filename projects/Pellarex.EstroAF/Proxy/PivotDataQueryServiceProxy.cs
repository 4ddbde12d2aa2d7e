/*
 * Wraps the remote "PivotDataQueryService" for reading pivot query configuration and data,
 * managing named templates, running actions and storing pivot layout settings. Every method builds
 * a JsonVisionRPC that carries the item name both in ItemName and among its parameters, along with
 * the serialized user context. It then passes the request to the inherited MakeRPCAsync. Only the
 * configuration lookup uses a cache, keyed by the proxy's runtime type and the item name, so a
 * repeated request for the same item is answered without a remote call. Methods that take a plain
 * Action discard the reply and only signal completion.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;


namespace Pellarex.EstroAF.Proxy
{
	public class PivotDataQueryServiceProxy : ServiceProxyBase, ITemplateProxy
	{
        public PivotDataQueryServiceProxy(System.Threading.CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler) { }

        /// <summary>
        /// On a cache hit the callback gets the stored config through SafeInvokeForCachedData and
        /// no request is built. On a miss the reply is added under the same key before the callback
        /// runs, so later calls for this item hit the cache.
        /// </summary>
        public void GetConfigAsync(string itemName, Action<PivotDataQueryConfig> callback)
        {

            string cacheKey = itemName;
            // this.GetType() is the runtime type, so a subclass of this proxy keeps its own cache
            // entries even for the same item name.
            bool cachedData = CacheManager.ContainsKey(this.GetType(), cacheKey);

            if (cachedData)
            {
                SafeInvokeForCachedData(() => { callback(CacheManager.Get<PivotDataQueryConfig>(this.GetType(), cacheKey)); });
                return;
            }

            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetConfig",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            // Stored under itemName, the same value as cacheKey above, so the lookup and the add
            // use one key.
            MakeRPCAsync<PivotDataQueryConfig>(req, (result) => { CacheManager.Add(this.GetType(), itemName, result); callback(result); });
        }


        /// <summary>
        /// Not cached, unlike GetConfigAsync, so each call goes to the service.
        /// </summary>
        public void ReadAsync(string itemName, Action<PivotDataQueryEntity> callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<PivotDataQueryEntity>(req, (result) => { callback(result); });
        }



        /// <summary>
        /// The reply is deserialized as T, so the caller chooses the concrete entity type it
        /// expects from the named template.
        /// </summary>
        public void ReadFromTemplateAsync<T>(string itemName, string templateName, Action<T> callback) where T: AbstractBindableEntity
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFromTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<T>(req, (result) => { callback(result); });
        }

        /// <summary>
        /// Sends six positional parameters in the order the Types array lists them. The reply is
        /// read as object and dropped, and callback only signals completion.
        /// </summary>
        public void UpdateTemplateAsync<T>(string itemName, string templateName, string category, string user, bool isCompanyTemplate, T entity, Action callback) where T : AbstractBindableEntity
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName, category, user, isCompanyTemplate, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(PivotDataQueryEntity) }
            };

            MakeRPCAsync<object>(req, (result) => { callback(); });
        }


        /// <summary>
        /// The callback takes no argument, so the caller learns only that the call completed, not
        /// what the service replied.
        /// </summary>
        public void DeleteTemplateAsync(string itemName, string templateName, Action callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<object>(req, (result) => { callback(); });
        }

        /// <summary>
        /// The reply is typed as string but is thrown away before callback runs.
        /// </summary>
        public void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "MakeDefaultTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<string>(req, (x) => { callback(); });
        }


        /// <summary>
        /// Passes the proposed name and the isUserTemplate flag to the service and hands its
        /// ResultEntity back unchanged.
        /// </summary>
        public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ValidateTemplateName",
                ItemName = itemName,
                Pars = new object[] { itemName, name, isUserTemplate },
                Types = new Type[] { typeof(string), typeof(string), typeof(bool) }
            };

            MakeRPCAsync<ResultEntity>(req, (result) => { callback(result); });
        }

        /// <summary>
        /// Runs the action named actionName against entity for this item and returns the service's
        /// ResultEntity.
        /// </summary>
        public void ExecuteActionAsync(string itemName, string actionName, PivotDataQueryEntity entity , Action<ResultEntity> callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteAction",
                ItemName = itemName,
                Pars = new object[] { itemName, actionName, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(PivotDataQueryEntity) }
            };
            
            MakeRPCAsync<ResultEntity>(req, (result) => { callback(result); });
        }


        /// <summary>
        /// The XML comes first and itemName second here, unlike the other methods, which lead with
        /// itemName. Keep Pars and Types aligned if this order changes.
        /// </summary>
        public void SavePivotSettingsAsync(string settigsXml, string itemName, string layoutName, bool isDefault, Action callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SavePivotSettings",
                ItemName = itemName,
                Pars = new object[] { settigsXml, itemName, layoutName, isDefault },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(bool) }
            };

            MakeRPCAsync<object>(req, (result) => { callback(); });
        }

        /// <summary>
        /// Fetches the saved pivot settings for the item as a list of PivotDataQuerySetting
        /// objects.
        /// </summary>
        public void GetAllPivotSettingsAsync(string itemName, Action<List<PivotDataQuerySetting>> callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetAllPivotSettings",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<List<PivotDataQuerySetting>>(req, (result) => { callback(result); });
        }

        /// <summary>
        /// Removes the layout named layoutName for the item; the name is the same one given to
        /// SavePivotSettingsAsync.
        /// </summary>
        public void DeletePivotSettingsAsync(string itemName, string layoutName, Action callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeletePivotSettings",
                ItemName = itemName,
                Pars = new object[] { itemName, layoutName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<object>(req, (result) => { callback(); });
        }

        /// <summary>
        /// Sends the item and layout name to "MakeSettingDefault"; the reply is discarded before
        /// callback runs.
        /// </summary>
        public void MakeSettingDefaultAsync(string itemName, string layoutName, Action callback)
        {
            var req = new JsonVisionRPC
            {
                Service = "PivotDataQueryService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "MakeSettingDefault",
                ItemName = itemName,
                Pars = new object[] { itemName, layoutName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            MakeRPCAsync<object>(req, (result) => { callback(); });
        }
	}
}
