/*
 * Wraps calls to the remote ActiveCardService. Each public method builds a JsonVisionRPC request
 * from four parts: the service name, a method string, the item name and the freshly serialized
 * user context, plus parallel Pars/Types arrays. It hands that request to the inherited
 * MakeRPCAsync with a lambda that passes the typed reply to the caller's callback. Results are
 * never returned directly; callers get them only through the callback. GetConfigAsync is the one
 * method with shared state: it checks CacheManager under this proxy type and the item name first,
 * and fills it after a fetch. The token and exception handler are only forwarded to
 * ServiceProxyBase; this class does no error handling of its own.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Threading;

namespace Pellarex.EstroAF.Proxy
{
    public class ActiveCardServiceProxy : ServiceProxyBase
    {
        /// <summary>
        /// Keeps no state of its own; both arguments go straight to the base class constructor.
        /// </summary>
        public ActiveCardServiceProxy(CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler)
        {
        }

        /// <summary>
        /// Cache-first lookup: a hit answers from CacheManager without contacting the server, and a
        /// miss fetches the config and stores it before calling back. The entry is added only when
        /// the reply arrives, so two calls for the same item started before that reply both reach
        /// the server.
        /// </summary>
        public void GetConfigAsync(string itemName, Action<ActiveCardConfig> callback)
        {
            // The cache key pairs GetType() with itemName. A subclass of this proxy, or another
            // proxy type using the same item name, therefore keeps a separate entry.
            if (CacheManager.ContainsKey(GetType(), itemName))
            {
                // The cached value goes through the same callback as a fresh fetch, so callers
                // need not know which path ran.
                SafeInvokeForCachedData(() => callback(CacheManager.Get<ActiveCardConfig>(GetType(), itemName)));
            }
            else
            {
                // Pars and Types are parallel arrays: Types[i] declares the parameter type for
                // Pars[i]. Here there is one string, the item name, which is also sent separately
                // in ItemName.
                JsonVisionRPC rpc = new JsonVisionRPC()
                {
                    Service = "ActiveCardService",
                    Context = UserContextCore.SerializeForJsonVisionRPC(),
                    Method = "GetConfig",
                    ItemName = itemName,
                    Pars = new object[] { itemName },
                    Types = new Type[] { typeof(string) }
                };

                MakeRPCAsync<ActiveCardConfig>(rpc, result =>
                {
                    // Storing before calling back means the entry exists for the next
                    // GetConfigAsync on this item even if the callback throws.
                    CacheManager.Add(GetType(), itemName, result);
                    callback(result);
                });
            }

        }

        /// <summary>
        /// Reads the card's entity using only the item name; the overload below adds a primary key
        /// and a browsing flag.
        /// </summary>
        public void ReadAsync(string itemName, Action<AbstractActiveCardEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ActiveCardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<AbstractActiveCardEntity>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Types declares primaryKey as object, so any key value can be passed; onlyBrowsing
        /// travels as a bool in third position.
        /// </summary>
        public void ReadAsync(string itemName, object primaryKey, bool onlyBrowsing, Action<AbstractActiveCardEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ActiveCardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName, primaryKey, onlyBrowsing },
                Types = new Type[] { typeof(string), typeof(object), typeof(bool) }
            };

            MakeRPCAsync<AbstractActiveCardEntity>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Same shape as the keyed Read, but it calls the server's ReadFromEntity method with two
        /// parameters and no browsing flag.
        /// </summary>
        public void ReadFromEntityAsync(string itemName, object pkValue, Action<AbstractActiveCardEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ActiveCardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFromEntity",
                ItemName = itemName,
                Pars = new object[] { itemName, pkValue },
                Types = new Type[] { typeof(string), typeof(object) }
            };

            MakeRPCAsync<AbstractActiveCardEntity>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Asks the server whether the given CardEntityState action is allowed on the record
        /// identified by pkValue. lockEntity goes as the fourth parameter, and the verdict comes
        /// back as a ResultEntity.
        /// </summary>
        public void CheckAllowActionAsync(string itemName, CardEntityState action, object pkValue, bool lockEntity, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ActiveCardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "CheckAllowAction",
                ItemName = itemName,
                Pars = new object[] { itemName, action, pkValue, lockEntity },
                Types = new Type[] { typeof(string), typeof(CardEntityState), typeof(object), typeof(bool) }
            };

            MakeRPCAsync<ResultEntity>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Sends the item name and key to CancelUpdate; the outcome arrives as a ResultEntity.
        /// </summary>
        public void CancelUpdateAsync(string itemName, object pkValue, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ActiveCardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "CancelUpdate",
                ItemName = itemName,
                Pars = new object[] { itemName, pkValue },
                Types = new Type[] { typeof(string), typeof(object) }
            };

            MakeRPCAsync<ResultEntity>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// The whole entity is sent as the second parameter and is declared as
        /// AbstractActiveCardEntity in Types, whatever concrete subclass is passed.
        /// </summary>
        public void UpdateAsync(string itemName, AbstractActiveCardEntity entity, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ActiveCardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Update",
                ItemName = itemName,
                Pars = new object[] { itemName, entity },
                Types = new Type[] { typeof(string), typeof(AbstractActiveCardEntity) }
            };

            MakeRPCAsync<ResultEntity>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Memo fields are addressed by the integer idMemo alone, with no primary key, and come
        /// back as a plain string.
        /// </summary>
        public void ReadMemoFieldAsync(string itemName, int idMemo, Action<string> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ActiveCardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadMemoField",
                ItemName = itemName,
                Pars = new object[] { itemName, idMemo },
                Types = new Type[] { typeof(string), typeof(int) }
            };

            MakeRPCAsync<string>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Unlike the read, the update also sends pkValue. The order itemName, pkValue, idMemo,
        /// memoValue must match Types position by position, and the server's integer reply is
        /// passed on unchanged.
        /// </summary>
        public void UpdateMemoFieldAsync(string itemName, object pkValue, int idMemo, string memoValue, Action<int> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ActiveCardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateMemoField",
                ItemName = itemName,
                Pars = new object[] { itemName, pkValue, idMemo, memoValue },
                Types = new Type[] { typeof(string), typeof(object), typeof(int), typeof(string) }
            };

            MakeRPCAsync<int>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Returns the recent-items list for the item. Like every method here except
        /// GetConfigAsync, it is not cached, so each call is a new request.
        /// </summary>
        public void ReadRecentItemsAsync(string itemName, Action<System.Collections.Generic.List<RecentItem>> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "ActiveCardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadRecentItems",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<System.Collections.Generic.List<RecentItem>>(rpc, result =>
            {
                callback(result);
            });
        }
    }
}
