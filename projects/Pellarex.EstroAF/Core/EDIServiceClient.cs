/*
 * Gives callers asynchronous reads of entity data info by a name, returning either one item or an
 * array, with the query described by either a DataParameters set or a GenericParamEntity. Each
 * call builds a new CoreServiceProxy with the client's cancellation token and an exception
 * handler, then gives the proxy a wrapper callback instead of the caller's. The wrapper drops the
 * result if the client has been disposed or the token is cancelled, so callers get no results
 * after either. The token and the fallback handler are fixed by the internal constructor.
 */
using System;
using Pellarex.EstroAF.Proxy;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class EDIServiceClient : IDisposable
    {
        #region Members

        private CancellationToken mToken = CancellationToken.None;

        private Action<Exception> mExceptionCallback;

        /// <summary>
        /// Set only by Dispose and checked by every result wrapper, so results that arrive later
        /// are dropped instead of delivered.
        /// </summary>
        private bool mIsDisposed = false;

        #endregion

        #region Constructors

        internal EDIServiceClient(CancellationToken token, Action<Exception> exceptionHandler)
        {
            mToken = token;
            mExceptionCallback = exceptionHandler;
        }

        #endregion

        #region Public

        public void ReadAsync(string name, DataParameters parameters, Action<EntityDataInfoBase> callback, Action<Exception> exceptionCallback = null)
        {
            // A per-call handler wins; otherwise the handler given at construction is used, which
            // is null once Dispose has run.
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            CoreServiceProxy service = new CoreServiceProxy(mToken, exceptionCallback);

            Action<EntityDataInfoBase> doCallbackAction = (item) =>
            {
                // Only results pass through this check; errors go straight to the handler given to
                // the proxy, so Dispose and cancellation do not silence them.
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.EDIReadAsync(name, parameters, doCallbackAction);
        }

        /// <summary>
        /// Same flow as the DataParameters overload; only the argument type passed to the proxy
        /// differs.
        /// </summary>
        public void ReadAsync(string name, GenericParamEntity parameter, Action<EntityDataInfoBase> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            CoreServiceProxy service = new CoreServiceProxy(mToken, exceptionCallback);

            Action<EntityDataInfoBase> doCallbackAction = (item) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.EDIReadAsync(name, parameter, doCallbackAction);
        }

        /// <summary>
        /// List variant: the wrapper forwards the whole array, including null, to the caller's
        /// callback.
        /// </summary>
        public void ReadListAsync(string name, DataParameters parameters, Action<EntityDataInfoBase[]> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            CoreServiceProxy service = new CoreServiceProxy(mToken, exceptionCallback);

            Action<EntityDataInfoBase[]> doCallbackAction = (array) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(array);
                }
            };

            service.EDIReadListAsync(name, parameters, doCallbackAction);
        }

        public void ReadListAsync(string name, GenericParamEntity parameter, Action<EntityDataInfoBase[]> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            CoreServiceProxy service = new CoreServiceProxy(mToken, exceptionCallback);

            Action<EntityDataInfoBase[]> doCallbackAction = (array) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(array);
                }
            };

            service.EDIReadListAsync(name, parameter, doCallbackAction);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Does not cancel the token or stop requests already sent; it only stops later results
        /// from reaching callers and clears the fallback handler for later calls.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;
            mExceptionCallback = null;
        }

        #endregion
    }
}
