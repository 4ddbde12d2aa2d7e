/*
 * Runs paged-data operations through a TempTableServiceProxy and hands results back by callback.
 * Each call builds a new proxy with the client's cancellation token and an exception handler,
 * using the per-call handler when one is given and the client's handler otherwise. Most result
 * callbacks are wrapped so that they do nothing once the client is disposed or the token is
 * cancelled. PagerServiceClient builds three clients with the same token and handler and disposes
 * all of them together.
 */
using System;
using System.Threading;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Proxy;

namespace Pellarex.EstroAF.Core
{
    public class PagedDataServiceClient : IDisposable
    {
        private Action<Exception> mExceptionCallback;
        /// <summary>
        /// Set by Dispose and checked inside the wrapped result callbacks, so results that arrive
        /// afterwards are dropped.
        /// </summary>
        private bool mIsDisposed = false;
        private CancellationToken mToken = CancellationToken.None;

        internal PagedDataServiceClient(CancellationToken token, Action<Exception> exceptionHandler)
        {
            mToken = token;
            mExceptionCallback = exceptionHandler;
        }

        public void ReadAsync(IPagedData pagedData, DataParameters filters, int page, Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            // The client's handler that this falls back to is null after Dispose.
            if (exceptionCallback.IsNull())
                exceptionCallback = mExceptionCallback;
            TempTableServiceProxy service = new TempTableServiceProxy(mToken, exceptionCallback);
            // The caller's callback runs only if the client is not disposed, the token is not
            // cancelled and a callback was supplied.
            Action<PagerResult> serviceCallback = new Action<PagerResult>(result =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested && callback.IsNotNull())
                    callback(result);
            });
            service.PagedDataReadAsync(pagedData, filters, page, serviceCallback);
        }

        public void SelectAllAsync(bool isSelected, string itemName, AbstractBindableEntity entity, string propertyPath, DataParameters filters, Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback.IsNull())
                exceptionCallback = mExceptionCallback;
            // Replace removes every "Entity." in the path, not only a leading one, so
            // "Entity.Orders" is evaluated as "Orders" on the entity itself.
            IPagedData pagedData = ReflectionHelper.EvaluatePropertyPath<IPagedData>(entity, propertyPath.Replace("Entity.", ""));
            TempTableServiceProxy service = new TempTableServiceProxy(mToken, exceptionCallback);
            service.SelectAllAsync(isSelected, itemName, pagedData, filters, result =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    // Inside the guard, the result is stored on the paged data first and any
                    // result entity is passed to the owning entity, even when no callback was
                    // given. Only then does the caller's callback run.
                    pagedData.SetPagerResult(result);
                    if (result.ResultEntity.IsNotNull())
                        entity.PropagateResultEntity(result.ResultEntity);
                    if (callback.IsNotNull())
                        callback(result);
                }
            });
        }

        public void RefreshAsync(IPagedData tempTable, Action<ResultEntity> callback)
        {
            // No per-call exception handler is accepted here, so the client's handler is always
            // used.
            TempTableServiceProxy service = new TempTableServiceProxy(mToken, mExceptionCallback);
            Action<ResultEntity> serviceCallback = new Action<ResultEntity>(resultEntity =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested && callback.IsNotNull())
                    callback(resultEntity);
            });
            service.RefreshAsync(tempTable, serviceCallback);
        }

        public void GetRecordCountAsync(IPagedData pagedData, DataParameters filters, Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback.IsNull())
                exceptionCallback = mExceptionCallback;
            TempTableServiceProxy service = new TempTableServiceProxy(mToken, exceptionCallback);
            // The callback is handed to the proxy unwrapped, so it does not get the disposed or
            // cancelled check used by the other calls.
            service.GetRecordCountAsync(pagedData, filters, callback);
        }

        /// <summary>
        /// Calls that are already in flight are not cancelled, and only the wrapped callbacks start
        /// skipping their work.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;
            mExceptionCallback = null;
        }
    }
    
    public class PagerServiceClient : IDisposable
    {
        private Action<Exception> mExceptionCallback;

        internal PagerServiceClient(CancellationToken token, Action<Exception> exceptionHandler)
        {
            mExceptionCallback = exceptionHandler;
            // All three clients share this token and exception handler.
            this.PagedData = new PagedDataServiceClient(token, mExceptionCallback);
            this.PagedData1N = new PagedData1NServiceClient(token, mExceptionCallback);
            this.ESCode = new ControlsServiceClient(token, mExceptionCallback);
        }

        public PagedDataServiceClient PagedData { get; private set; }
        public PagedData1NServiceClient PagedData1N { get; private set; }
        public ControlsServiceClient ESCode { get; private set; }

        public void Dispose()
        {
            // Each child is disposed only if it is still set and is then cleared, so a second
            // Dispose finds them null and skips them.
            if (this.PagedData.IsNotNull())
                this.PagedData.Dispose();
            this.PagedData = null;
            if (this.PagedData1N.IsNotNull())
                this.PagedData1N.Dispose();
            this.PagedData1N = null;
            if (this.ESCode.IsNotNull())
                this.ESCode.Dispose();
            this.ESCode = null;
            mExceptionCallback = null;
        }
    }
}
