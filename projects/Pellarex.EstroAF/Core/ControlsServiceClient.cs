using Pellarex.EstroAF.Proxy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Client for the code browser, auto-complete and label decoding calls of ControlsServiceProxy.
    /// Results are passed on only while the client is undisposed and its token is not cancelled.
    /// </summary>
    public class ControlsServiceClient : IDisposable
    {
        #region Member

        private CancellationToken mToken = CancellationToken.None;

        private Action<Exception> mExceptionCallback;

        private bool mIsDisposed = false;

        #endregion

        #region Constructors

        internal ControlsServiceClient(CancellationToken token, Action<Exception> exceptionHandler)
        {
            mToken = token;

            mExceptionCallback = exceptionHandler;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Returns a paged result based in the criterias
        /// </summary>
        /// <param name="viewName">Flag which identifies the structure of the view/tables in the database</param>
        /// <param name="key">Identifier of the code browser</param>
        /// <param name="filters">Additional filters to be applied in the query</param>
        /// <param name="page">Number of page to be returned</param>
        public void ESCodeReadAsync(string viewName, short key, DataParameters filters, int page, Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            // Falls back to the client's handler, which is null after Dispose.
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            ControlsServiceProxy service = new ControlsServiceProxy(mToken, exceptionCallback);

            // A new proxy and wrapper are built per request, so concurrent page requests do not
            // share state here.
            Action<PagerResult> doCallbackAction = (item) =>
            {
                // This is evaluated on arrival. A page requested before Dispose or cancellation is
                // discarded without notice.
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.ESCodeReadAsync(viewName, key, filters, page, doCallbackAction);
        }

        /// <summary>
        /// Returns a record which matches with the input value in the auto complete configuration
        /// </summary>
        /// <param name="viewName">Flag which identifies the structure of the view/tables in the database</param>
        /// <param name="key">Identifier of the code browser</param>
        /// <param name="filters">Additional filters to be applied in the query</param>
        public void ESCodeAutoCompleteAsync(string viewName, short key, DataParameters filters, Action<DataTable> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            ControlsServiceProxy service = new ControlsServiceProxy(mToken, exceptionCallback);

            Action<DataTable> doCallbackAction = (item) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.ESCodeAutoCompleteAsync(viewName, key, filters, doCallbackAction);
        }

        /// <summary>
        /// Decodes labels asynchronous.
        /// </summary>
        /// <param name="tickets">The tickets.</param>
        /// <param name="viewNames">The names of the views.</param>
        /// <param name="filters">The filters.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="exceptionCallback">The exception callback.</param>
        public void ESCodeDecodeLabelsAsync(string[] tickets, string[] viewNames, DataParameters[] filters, Action<IDictionary<string, DataTable>> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            ControlsServiceProxy service = new ControlsServiceProxy(mToken, exceptionCallback);

            Action<IDictionary<string, DataTable>> doCallbackAction = (item) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.ESCodeDecodeLabelsAsync(tickets, viewNames, filters, doCallbackAction);
        }

        /// <summary>
        /// Unlike the other members, this is synchronous. The value is returned directly with no
        /// disposed or cancellation check. Only the client's handler is passed, and it is null
        /// after Dispose.
        /// </summary>
        public CodeConfig ESCodeGetConfig(string viewName)
        {
            ControlsServiceProxy service = new ControlsServiceProxy(mToken, mExceptionCallback);

            return service.ESCodeGetConfig(viewName);
        }

        public void ESCodeFindAndReadAsync(string viewName, short key, object value, DataParameters filters, Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            ControlsServiceProxy service = new ControlsServiceProxy(mToken, exceptionCallback);

            Action<PagerResult> doCallbackAction = (item) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.ESCodeFindAndReadAsync(viewName, key, value, filters, doCallbackAction);
        }

        public void ESCodeGetRecordCountAsync(string viewName, DataParameters filters, Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            ControlsServiceProxy service = new ControlsServiceProxy(mToken, exceptionCallback);

            Action<PagerResult> doCallbackAction = (item) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.ESCodeGetRecordCountAsync(viewName, filters, doCallbackAction);
        }

        /// <summary>
        /// Call the service ESAutoCompleteReadAsync
        /// </summary>
        public void ESAutoCompleteReadAsync(string queryName, string actualText, DataParameters parameters, Action<List<AutoCompleteItem>> callback, Action<Exception> exceptionCallback)
        {
            // exceptionCallback has no default here, yet a null argument still falls back to the
            // client's handler.
            ControlsServiceProxy service = new ControlsServiceProxy(mToken, exceptionCallback ?? mExceptionCallback);

            Action<List<AutoCompleteItem>> doCallbackAction = (item) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.ESAutoCompleteReadAsync(queryName, actualText, parameters, doCallbackAction);
        }

        /// <summary>
        /// Synchronous: waits for the server's answer. The call is made from a pool thread, so the
        /// answer is not posted back to a caller's UI thread that is waiting here. A server error is
        /// thrown to the caller.
        /// </summary>
        public object ESQuickInsertValue(string dataItemName, List<DataParameter> parameters, out ESResult result)
        {
            ESResult answer = null;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                System.Threading.Tasks.Task.Run(() => new ControlsServiceProxy(mToken, ex => { error = ex; done.Set(); })
                    .ESQuickInsertValueAsync(dataItemName, parameters, item => { answer = item; done.Set(); }));
                done.Wait(mToken);
            }
            if (error != null)
                throw error;

            result = answer;
            return answer?.Result;
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// Marks the client disposed and drops its handler. The token is not cancelled, and proxies
        /// already created keep the handler they received.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;
            mExceptionCallback = null;
        }

        #endregion
    }
}
