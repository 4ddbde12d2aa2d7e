/*
 * Forwards dashboard operations to the remote DashboardService. Each method packs its arguments
 * into a JsonVisionRPC request with the current serialized user context and parallel Pars/Types
 * arrays. It sends the request through the inherited MakeRPCAsync and relays the typed reply to
 * the caller's callback unchanged. None of these requests name an item, so ItemName is null in
 * every one. Nothing is cached, so every call reaches the server. The methods are independent of
 * each other; any order, such as reading configs before saving them, is left to callers.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace Pellarex.EstroAF.Proxy
{
    public class DashboardServiceProxy : ServiceProxyBase
    {
        /// <summary>
        /// Holds no fields; the token and exception handler are only passed to ServiceProxyBase.
        /// </summary>
        public DashboardServiceProxy(CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler)
        {
        }

        /// <summary>
        /// Parameterless calls send empty Pars and Types arrays rather than null, keeping both
        /// arrays the same length, zero here.
        /// </summary>
        public void GetAreaAsync(Action<List<AreaInfo>> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DashboardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetArea",
                ItemName = null,
                Pars = new object[0],
                Types = new Type[0]
            };

            MakeRPCAsync<List<AreaInfo>>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Fetches the dashboard configurations for one area, with codArea as the only parameter;
        /// GetUserDashboardConfigAsync, by contrast, takes none.
        /// </summary>
        public void GetDashboardConfigAsync(string codArea, Action<List<DashboardConfig>> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DashboardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetDashboardConfig",
                ItemName = null,
                Pars = new object[] { codArea },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<List<DashboardConfig>>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// No area or user argument is sent; any user information travels only in the serialized
        /// Context built for this request.
        /// </summary>
        public void GetUserDashboardConfigAsync(Action<List<DashboardConfig>> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DashboardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetUserDashboardConfig",
                ItemName = null,
                Pars = new object[0],
                Types = new Type[0]
            };

            MakeRPCAsync<List<DashboardConfig>>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Requests the data behind one dashboard part. The reply pairs a DataTable with a second
        /// value typed only as object, and the callback receives both as a Tuple.
        /// </summary>
        public void GetDashboardDataAsync(string partName, DataParameters parameters, Action<Tuple<DataTable, object>> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DashboardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetDashboardData",
                ItemName = null,
                Pars = new object[] { partName, parameters },
                Types = new Type[] { typeof(string), typeof(DataParameters) }
            };

            MakeRPCAsync<Tuple<DataTable, object>>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Sends a DataTable alongside the part name and calls the server method
        /// GetDashboardDetail; the result comes back as a TempTable.
        /// </summary>
        public void GetDashboardDetailsync(string partName, DataTable item, Action<TempTable> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DashboardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetDashboardDetail",
                ItemName = null,
                Pars = new object[] { partName, item },
                Types = new Type[] { typeof(string), typeof(DataTable) }
            };

            MakeRPCAsync<TempTable>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Saves the whole DashboardConfig object; the server's outcome is reported as a
        /// ResultEntity.
        /// </summary>
        public void SaveUserDashboardConfigAsync(DashboardConfig config, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DashboardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SaveUserDashboardConfig",
                ItemName = null,
                Pars = new object[] { config },
                Types = new Type[] { typeof(DashboardConfig) }
            };

            MakeRPCAsync<ResultEntity>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Lists every dashboard part configuration; like GetAreaAsync, it sends no parameters.
        /// </summary>
        public void GetAllDashboardPartsAsync(Action<List<DashboardPartConfig>> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DashboardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetAllDashboardParts",
                ItemName = null,
                Pars = new object[0],
                Types = new Type[0]
            };

            MakeRPCAsync<List<DashboardPartConfig>>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// The dashboard is identified only by its integer id, and the callback gets the server's
        /// bool reply as is.
        /// </summary>
        public void DeleteUserDashboardAsync(int idDashboard, Action<bool> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DashboardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteUserDashboard",
                ItemName = null,
                Pars = new object[] { idDashboard },
                Types = new Type[] { typeof(int) }
            };

            MakeRPCAsync<bool>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// The callback receives a Tuple pairing a TempTable with a string, both produced by the
        /// server's SelectPartFilter.
        /// </summary>
        public void SelectPartFilterAsync(string partName, Action<Tuple<TempTable, string>> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DashboardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SelectPartFilter",
                ItemName = null,
                Pars = new object[] { partName },
                Types = new Type[] { typeof(string) }
            };

            MakeRPCAsync<Tuple<TempTable, string>>(rpc, result =>
            {
                callback(result);
            });
        }

        /// <summary>
        /// Sends the same DashboardConfig type as SaveUserDashboardConfigAsync but to
        /// RenameDashboard. Since the config is the only parameter, any new name must travel inside
        /// it.
        /// </summary>
        public void RenameDashboardAsync(DashboardConfig config, Action<ResultEntity> callback)
        {
            JsonVisionRPC rpc = new JsonVisionRPC()
            {
                Service = "DashboardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "RenameDashboard",
                ItemName = null,
                Pars = new object[] { config },
                Types = new Type[] { typeof(DashboardConfig) }
            };

            MakeRPCAsync<ResultEntity>(rpc, result =>
            {
                callback(result);
            });
        }
    }
}
