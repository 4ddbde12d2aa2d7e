/*
 * Sends a call to a named web service through the RPC pipeline inherited from ServiceProxyBase and
 * hands the outcome to the caller as a WSResult. Before building the request, it stores the
 * timeout in the current user context under a key derived from the service name.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Threading;

namespace Pellarex.EstroAF.Proxy
{
    public class WSServiceProxy : ServiceProxyBase
    {
        public WSServiceProxy(CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler)
        {
        }

        public void CallServiceAsync(string serviceName, DataParameters parameters, int timeOut, Action<WSResult> callback)
        {
            // The key is a prefix plus the service name, so "Orders" gives "WS_Orders". Each
            // service name therefore keeps its own timeout entry, and a later call to the same
            // service overwrites it.
            string key = string.Format("WS_{0}", serviceName);
            UserContextCore.Current.SetData(key, timeOut);

            // Pars and Types correspond by position: the string service name, the parameters and
            // the int timeout. ItemName is left null for this call.
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WSService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "CallService",
                ItemName = null,
                Pars = new object[] { serviceName, parameters, timeOut },
                Types = new Type[] { typeof(string), typeof(DataParameters), typeof(int) }
            };
            MakeRPCAsync(rpc, callback);
        }
    }
}
