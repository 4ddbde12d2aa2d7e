/*
 * Supplies the shared machinery for service proxies. MakeRPCAsync captures the caller's
 * synchronization context and then works on a pool thread: it serializes class-typed parameters,
 * zips the request JSON, POSTs it, and unzips and decodes the reply. The result, or any failure,
 * is then posted back to the captured context. Failures pass through HttpClientNotifyException,
 * which tries a one-shot ignore callback first, turns timeouts into TimeoutException, then uses
 * the proxy's handler, and otherwise falls back to the session default callback. Cached-data paths
 * report through NotifyException instead. The client-cache helpers share one CacheManager entry.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Pellarex.EstroAF.Agents;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ServiceContracts;
using System.Net;
using System.ComponentModel;
using System.ServiceModel;
using System.Linq;

namespace Pellarex.EstroAF.Proxy
{
    /// <summary>
    /// In HttpClientNotifyException, a set ExceptionCallback takes the next reported exception in
    /// place of the normal handlers, and then the whole object is dropped.
    /// </summary>
    public class IgnoreExceptionInfo
    {
        public Action<Exception> ExceptionCallback { get; set; }
        public Delegate UserCallback { get; set; }
        public object[] UserCallbackArgs { get; set; }
    }

    public class ServiceProxyBase
    {
        protected IgnoreExceptionInfo mIgnoreExceptionInfo;
        CancellationToken mToken = CancellationToken.None;
        protected Action<Exception> mExceptionHandler = null;

        protected CancellationToken CancellationToken
        {
            get { return mToken; }
        }

        protected ServiceProxyBase(CancellationToken token, Action<Exception> exceptionHandler = null)
        {
            mToken = token;
            this.mExceptionHandler = exceptionHandler;
        }

        ~ServiceProxyBase()
        {
            mIgnoreExceptionInfo = null;
            this.mExceptionHandler = null;
        }

        AsyncOperation mUIAsyncOperation
        {
            get
            {
                return SessionServiceAgent.Current.UIAsyncOperation;
            }
        }

        /// <summary>
        /// The fault detail's ToString() fills the stack-trace argument of the ServerException.
        /// </summary>
        ServerException BuildServerException(FaultException<ServerFaultDetails> serverFault)
        {
            return new ServerException(serverFault.Detail.Message, serverFault.Detail.ToString(), serverFault.Detail.Type, serverFault.Detail.Data);
        }

        /// <summary>
        /// The exception is logged, then given to the proxy handler or, when there is none, to the
        /// session default callback. If the handler throws, the original is wrapped with the
        /// handler's message and stack trace in Data and sent to the default callback. If the
        /// default callback itself throws, that exception is rethrown.
        /// </summary>
        void NotifyException(Exception ex)
        {
            var rethrowException = false;

            try
            {
                Log.TraceWCF(ex);

                if (mExceptionHandler != null)
                {
                    mExceptionHandler(ex);
                }
                else
                {
                    // This is set before the call so that a throw from the default callback is
                    // rethrown rather than sent to that same callback again.
                    rethrowException = true;
                    SessionServiceAgent.Current.DefaultExceptionCallback(ex);
                }
            }
            catch (Exception exx)
            {
                Exception Ex = new Exception("Errore in notifica exception del servizio", ex);
                Ex.Data.Add("Errore notifica", exx.Message);
                Ex.Data.Add("Stacktrace notifica", exx.StackTrace);

                if (rethrowException)
                {
                    throw;
                }

                SessionServiceAgent.Current.DefaultExceptionCallback(Ex);
            }
        }

        /// <summary>
        /// This is used for cache hits, where the callback runs synchronously on the caller's
        /// thread and its exceptions still need the proxy's handler.
        /// </summary>
        protected void SafeInvokeForCachedData(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                NotifyException(ex);
            }
        }

        /// <summary>
        /// The supplied end method finishes the operation and returns data-contract text. A payload
        /// that is not a ResultEntity fails the cast.
        /// </summary>
        protected ResultEntity GetResultEntity(Func<IAsyncResult, string> endMethod, IAsyncResult result)
        {
            return (ResultEntity)SerializeHelper.DataContractDeserialize(endMethod(result));
        }

        /// <summary>
        /// Exceptions thrown while setting up the call are reported on the caller's thread.
        /// Everything after queueing is reported through the captured context.
        /// </summary>
        protected void MakeRPCAsync<TResult>(JsonVisionRPC jsonVisionRPC, Action<TResult> callback)
        {
            try
            {
                MakeRPCAsyncCore(jsonVisionRPC, callback);
            }
            catch (Exception ex)
            {
                HttpClientNotifyException(ex);
            }
        }

        void MakeRPCAsyncCore<TResult>(JsonVisionRPC jsonVisionRPC, Action<TResult> callback)
        {
            // The operation is created on the calling thread so it captures that thread's
            // SynchronizationContext; every SafePost below marshals back to it.
            var asyncOperation = AsyncOperationManager.CreateOperation(null);

            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    var httpClient = new HttpClient();
                    httpClient.Timeout = SessionServiceAgent.Current.GetTimeOut(jsonVisionRPC.ItemName);

                    // Pars is overwritten in place. For example, Types {string, string, bool}
                    // turns both strings into serialized text and leaves the bool as is. Sending
                    // the same JsonVisionRPC twice would therefore serialize those entries again.
                    for (var index = 0; index < jsonVisionRPC.Types.Count(); index++)
                    {
                        if (jsonVisionRPC.Types[index].IsClass || jsonVisionRPC.Types[index].IsInterface)
                        {
                            jsonVisionRPC.Pars[index] = SerializeHelper.DataContractSerialize(jsonVisionRPC.Pars[index]);
                        }
                    }

                    var parsContent = StringHelper.Zip(JsonHelper.Serialize(jsonVisionRPC));
                    var httpContent = HttpClientHelper.CreateJsonContent(parsContent);

                    var trace = RPCLog.TraceStart(jsonVisionRPC.Method, jsonVisionRPC.Service, RPCLog.GetKB(parsContent));
                    // .Result blocks this pool thread, and failures arrive wrapped in
                    // AggregateException. A timeout appears as an inner TaskCanceledException,
                    // which HttpClientNotifyException turns into a TimeoutException.
                    var response = httpClient.PostAsync(SessionServiceAgent.Current.GetRPCServer() + "/AppServer/Api/RPCService", httpContent).Result;

                    // The body is read before the status check so a 500 body can be decoded. An
                    // unreadable body yields an empty string.
                    var responseContent = SafeGetResponseContent(response);

                    if (!response.IsSuccessStatusCode)
                    {
                        RPCLog.TraceException(trace);

                        // Only a 500 with a non-empty body is treated as a server exception
                        // payload. Any other failure status, or a 500 with an empty or unreadable
                        // body, becomes a RestException carrying the status code.
                        if (response.StatusCode == HttpStatusCode.InternalServerError && !string.IsNullOrEmpty(responseContent))
                        {
                            var jsonRPCException = JsonHelper.Deserialize<JsonVisionRPCException>(responseContent);
                            asyncOperation.SafePost(() => HttpClientNotifyException(jsonRPCException), CancellationToken);
                        }
                        else
                        {
                            asyncOperation.SafePost(() => HttpClientNotifyException(new RestException(response.StatusCode)), CancellationToken);
                        }
                    }
                    else
                    {
                        // Unzipping, decoding and the cast all happen on the pool thread. A wrong
                        // payload type is caught below and reported, so it never reaches the
                        // callback.
                        var tresult = (TResult)SerializeHelper.DataContractDeserialize(StringHelper.Unzip(responseContent));
                        RPCLog.TraceEnd(trace, RPCLog.GetKB(responseContent));

                        asyncOperation.SafePost(() =>
                        {
                            try
                            {
                                callback(tresult);
                            }
                            catch (Exception ex)
                            {
                                // A throwing callback is reported through a fresh post instead of
                                // being rethrown into the synchronization context.
                                asyncOperation.SafePost(() => HttpClientNotifyException(ex), CancellationToken);
                            }
                        }, CancellationToken);
                    }
                }
                catch (Exception ex)
                {
                    asyncOperation.SafePost(() => HttpClientNotifyException(ex), CancellationToken);
                }
            }, CancellationToken);
        }

        string SafeGetResponseContent(HttpResponseMessage response)
        {
            try
            {
                return HttpClientHelper.GetResponseContent(response);
            }
            catch
            {
                return "";
            }
        }

        void HttpClientNotifyException(JsonVisionRPCException jsonRPCException)
        {
            HttpClientNotifyException(new ServerException(jsonRPCException.Message, jsonRPCException.StackTrace, jsonRPCException.OriginalType, jsonRPCException.Data));
        }

        void HttpClientNotifyException(Exception ex)
        {
            if (mIgnoreExceptionInfo?.ExceptionCallback != null)
            {
                mIgnoreExceptionInfo?.ExceptionCallback?.Invoke(ex);
                // Clearing the ignore info makes it one-shot, so only the first exception after it
                // is set goes to the ignore callback.
                mIgnoreExceptionInfo = null;
            }
            else if (ex is AggregateException aggrEx && aggrEx.InnerException is TaskCanceledException)
            {
                // The original is wrapped with an empty message and the method is re-entered, so
                // the timeout goes through the same handler chain as any other error.
                var timeoutException = new TimeoutException("", ex);
                HttpClientNotifyException(timeoutException);
            }
            else if (mExceptionHandler != null)
            {
                mExceptionHandler(ex);
            }
            else
            {
                SessionServiceAgent.Current.DefaultExceptionCallback(ex);
            }
        }

        /// <summary>
        /// Returns null when nothing has been stored under the shared key, for example after
        /// ClearClientCache.
        /// </summary>
        protected ClientCacheResult GetClientCache()
        {
            if (CacheManager.ContainsKey(typeof(ClientCacheResult), "ClientCache"))
            {
                return CacheManager.Get<ClientCacheResult>(typeof(ClientCacheResult), "ClientCache");
            }

            return null;
        }

        protected void SetClientCache(ClientCacheResult clientCache)
        {
            CacheManager.Add(typeof(ClientCacheResult), "ClientCache", clientCache);
        }

        protected void ClearClientCache()
        {
            CacheManager.Remove(typeof(ClientCacheResult), "ClientCache");
        }
    }

    public static class AsyncOperationExt
    {
        /// <summary>
        /// Adapts a parameterless action to the state-taking delegate that
        /// ThreadPoolHelper.SafePost expects, passing no state and honouring the token.
        /// </summary>
        public static void SafePost(this AsyncOperation operation, Action action, CancellationToken token)
        {
            ThreadPoolHelper.SafePost(operation, (object x) => action(), token, null);
        }
    }
}
