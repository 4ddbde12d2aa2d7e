/*
 * Wraps calls to the remote ActionViewService behind callback-style methods. Each public method
 * packs its arguments into a JsonVisionRPC request that names the service, the remote method and
 * the item, and carries a serialized user context plus parallel Pars and Types arrays. The request
 * goes to MakeRPCAsync from ServiceProxyBase together with a delegate that forwards the typed
 * reply to the caller's callback. GetConfigAsync is the one method that checks CacheManager first,
 * and it stores each config it fetches so later requests for the same item name skip the round
 * trip. The cancellation token and exception handler given at construction go to the base class.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Threading;
using System.Windows;

namespace Pellarex.EstroAF.Proxy
{
    /// <summary>
    /// Exposes one asynchronous method per ActionViewService operation; it declares no fields of
    /// its own, so its only shared state is in the base class and the CacheManager entries written
    /// by GetConfigAsync.
    /// </summary>
    public class ActionViewServiceProxy : ServiceProxyBase, ITemplateProxy
    {
        /// <summary>
        /// Passes the token and exception handler straight to ServiceProxyBase; this class adds no
        /// setup of its own.
        /// </summary>
        public ActionViewServiceProxy(System.Threading.CancellationToken token, Action<System.Exception> exceptionHandler)
            : base(token, exceptionHandler)
        {

        }
        /// <summary>
        /// 執行指定 action，donecallback
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="actionName"></param>
        /// <param name="entity"></param>
        /// <param name="callback"></param>
        public void ExecuteActionAsync(string itemName, string actionName, AbstractActionViewEntity entity, Action<ResultEntity> callback)
        {
            // Pars and Types are positional and must stay the same length and order, here three
            // entries each: two strings and the entity. The context is serialized when the request
            // is built, so it reflects the user context at call time.
            var obj = new JsonVisionRPC()
            {
                Service = "ActionViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteAction",
                ItemName = itemName,
                Pars = new object[] { itemName, actionName, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(AbstractActionViewEntity) }
            };

            // The callback must not be null, because invoking a null delegate throws when the
            // reply is delivered.
            this.MakeRPCAsync<ResultEntity>(obj, delegate (ResultEntity result)
            {
                callback.Invoke(result);
            });
        }
        /// <summary>
        /// 指定 ActionView Item Name，取得相關工展所需的 ActionView 相關設定，donecallback
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="callback"></param>
        public void GetConfigAsync(string itemName, Action<ActionViewConfig> callback)
        {

            // Cache entries are keyed by GetType() and the item name, so a subclass of this proxy
            // keeps its entries separate from this class.
            if (CacheManager.ContainsKey(GetType(), itemName))
            {
                // A cache hit still answers through a delegate rather than calling back directly,
                // and the return below stops any RPC from being sent.
                SafeInvokeForCachedData(delegate ()
                {
                    callback.Invoke(CacheManager.Get<ActionViewConfig>(GetType(), itemName));
                });
                return;
            }

            var obj = new JsonVisionRPC()
            {
                Service = "ActionViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetConfig",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            this.MakeRPCAsync<ActionViewConfig>(obj, delegate (ActionViewConfig result)
            {
                // Stores the config before handing it on, so later GetConfigAsync calls for this
                // item take the cached branch.
                CacheManager.Add(GetType(), itemName, result);
                callback.Invoke(result);
            });
        }
        /// <summary>
        /// 讀取一筆的 AAction View 資料，Done Callback
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="param"></param>
        /// <param name="callback"></param>
        public void ReadAsync(string itemName, GenericParamEntity param, Action<AbstractActionViewEntity> callback)
        {
            var obj = new JsonVisionRPC()
            {
                Service = "ActionViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName, param },
                Types = new Type[] { typeof(string), typeof(GenericParamEntity) }
            };

            this.MakeRPCAsync<AbstractActionViewEntity>(obj, delegate (AbstractActionViewEntity result)
            {
                callback.Invoke(result);
            });
        }
        /// <summary>
        /// The caller picks T, the type the reply is read as; the request itself only carries the
        /// item and template names.
        /// </summary>
        public void ReadFromTemplateAsync<T>(string itemName, string templateName, Action<T> callback) where T : AbstractBindableEntity
        {
            var obj = new JsonVisionRPC()
            {
                Service = "ActionViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFromTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string),typeof(string) }
            };

            this.MakeRPCAsync<T>(obj, delegate (T result)
            {
                callback.Invoke(result);
            });
        }
        /// <summary>
        /// 更新ＡＢ表，指定範本名稱＋類別名稱＋是否為公司範本＋ＡＢ表
        /// "default", "CompanyTemplate" , ABView
        /// "default" or "my template name"
        /// "default" or "my category" 當 isCompanyTemplate 是 false 時，此欄無效。可安全的直接傳 default
        /// "user name"
        /// false or true,
        /// Action view entity
        /// => ResultEntity
        /// </summary>
        public void UpdateTemplateAsync<T>(string itemName,string templateName, string category, string user, bool isCompanyTemplate, T entity, Action callback) where T : AbstractBindableEntity
        {
            // Six positional arguments go out: item, template, category, user, the
            // company-template flag and the entity; Pars and Types must line up one to one.
            var obj = new JsonVisionRPC()
            {
                Service = "ActionViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName,category,user,isCompanyTemplate, entity },
                Types = new Type[] { typeof(string),typeof(string), typeof(string), typeof(string),typeof(bool), typeof(AbstractActionViewEntity) }
            };

            // The reply is read as object and discarded, so the caller only learns that the update
            // call completed.
            this.MakeRPCAsync<object>(obj, delegate (object result)
            {
                callback.Invoke();
            });
        }

        public void DeleteTemplateAsync(string itemName, string templateName, Action callback)
        {
            var obj = new JsonVisionRPC()
            {
                Service = "ActionViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName,templateName },
                Types = new Type[] { typeof(string),typeof(string) }
            };

            this.MakeRPCAsync<object>(obj, delegate (object result)
            {
                callback.Invoke();
            });
        }

        public void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback)
        {
            var obj = new JsonVisionRPC()
            {
                Service = "ActionViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "MakeDefaultTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName,templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };

            // The reply is read as a string but ignored, so callers get no confirmation value,
            // only the completion signal.
            this.MakeRPCAsync<string>(obj, delegate (string x)
            {
                callback.Invoke();
            });
        }

        /// <summary>
        /// Asks the service to check a proposed template name; isUserTemplate is sent as given and
        /// the verdict comes back as a ResultEntity.
        /// </summary>
        public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback)
        {
            var obj = new JsonVisionRPC()
            {
                Service = "ActionViewService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ValidateTemplateName",
                ItemName = itemName,
                Pars = new object[] { itemName, name, isUserTemplate },
                Types = new Type[] { typeof(string), typeof(string), typeof(bool) }
            };

            this.MakeRPCAsync<ResultEntity>(obj, delegate (ResultEntity result) 
            {
                callback.Invoke(result);
            });
        }
    }
}
