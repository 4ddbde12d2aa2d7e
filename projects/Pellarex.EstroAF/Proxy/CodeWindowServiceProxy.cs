/*
 * Client wrappers for the code window service that run actions, read entities and load per-item
 * configuration through the base class's MakeRPCAsync. Every request also sets ItemName alongside
 * the parameters. Configuration is cached per proxy type and item name, so only the first
 * GetConfigAsync for an item goes to the server.
 */
using System;
using System.Threading;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Proxy
{
    public class CodeWindowServiceProxy : ServiceProxyBase
    {
        public CodeWindowServiceProxy(CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler)
        {
        }

        public void ExecuteActionAsync(String itemName, String actionName, AbstractCodeWindowEntity entity, Action<ResultEntity> callback)
        {
            // Pars and Types are parallel: item name, action name and the entity, each with its
            // declared type.
            var rpc = new Core.JsonVisionRPC
            {
                Service = "CodeWindowService",
                Context = Core.UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteAction",
                ItemName = itemName,
                Pars = new object[] { itemName, actionName, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(AbstractCodeWindowEntity) }
            };

            MakeRPCAsync<ResultEntity>(rpc, delegate (ResultEntity result)
            {
                callback(result);
            });
        }

        public void GetConfigAsync(String itemName, Action<Core.CodeWindowConfig> callback)
        {
            // A cached config is delivered through SafeInvokeForCachedData and the method returns
            // without any remote call.
            if (Core.CacheManager.ContainsKey(this.GetType(), itemName))
            {
               SafeInvokeForCachedData( new Action(() =>
                {
                    callback(Core.CacheManager.Get<Core.CodeWindowConfig>(this.GetType(), itemName));
                }));

                return;
            }

            var rpc = new Core.JsonVisionRPC
            {
                Service = "CodeWindowService",
                Context = Core.UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetConfig",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<Core.CodeWindowConfig>(rpc, delegate (Core.CodeWindowConfig result)
            {
                // The result is cached before the callback runs, so later calls for this item are
                // served from the cache.
                Core.CacheManager.Add(this.GetType(), itemName, result);
                callback(result);
            });
        }

        public void ReadAsync(String itemName, GenericParamEntity param, Action<AbstractCodeWindowEntity> callback)
        {
            var rpc = new Core.JsonVisionRPC
            {
                Service = "CodeWindowService",
                Context = Core.UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName, param },
                Types = new Type[] { typeof(string), typeof(GenericParamEntity) }
            };

            // The caller's callback is passed straight through, while the other methods wrap it.
            MakeRPCAsync<AbstractCodeWindowEntity>(rpc, callback);
        }
    }
}
