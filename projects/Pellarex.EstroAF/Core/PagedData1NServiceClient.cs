/*
 * Sends master/slave paged-data requests (master and slave page reads, select-all, refresh, slave
 * update, master and slave record counts) through a TempTableServiceProxy created for each call.
 * Each proxy gets the client's cancellation token and the per-call exception handler where one is
 * given, otherwise the handler from construction. Results are passed on only while the client is
 * not disposed and the token is not cancelled. SelectAllAsync differs from the rest: it finds the
 * paged data on an entity by property path, and it copies the first returned ResultEntity into
 * that entity before calling back.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class PagedData1NServiceClient : IDisposable
    {
        #region Members

        private CancellationToken mToken = CancellationToken.None;

        private Action<Exception> mExceptionCallback;

        /// <summary>
        /// Set by Dispose; every result wrapper checks it before calling back.
        /// </summary>
        private bool mIsDisposed = false;

        #endregion

        #region Constructors

        internal PagedData1NServiceClient(CancellationToken token, Action<Exception> exceptionHandler)
        {
            mToken = token;

            mExceptionCallback = exceptionHandler;
        }

        #endregion

        #region Public members

        /// <summary>
        /// The master read answers with an array of PagerResult, while the slave read below answers
        /// with a single one.
        /// </summary>
        public void MasterReadAsync(IPagedData1N pagedData1N, DataParameters filters, int page, Action<PagerResult[]> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            TempTableServiceProxy service = new TempTableServiceProxy(mToken, exceptionCallback);

            Action<PagerResult[]> doCallbackAction = (item) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.PagedData1NMasterReadAsync(pagedData1N, filters, page, doCallbackAction);
        }

        /// <summary>
        /// Performs a slave search request for a specific master (PagedData1n-PK) of a PagedData1N
        /// </summary>
        public void SlaveReadAsync(IPagedData1N pagedData1N, DataParameters filters, int page, Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            TempTableServiceProxy service = new TempTableServiceProxy(mToken, exceptionCallback);

            Action<PagerResult> doCallbackAction = (item) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.PagedData1NSlaveReadAsync(pagedData1N, filters, page, doCallbackAction);
        }

        /// <summary>
        /// Perform a selection/deselection of all data pages.
        /// </summary>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        /// <param name="applyOnMaster">if set to <c>true</c> [apply on master].</param>
        /// <param name="entity">The entity.</param>
        /// <param name="filters">The filters.</param>
        public void SelectAllAsync(bool isSelected, bool applyOnMaster, string itemName, AbstractBindableEntity entity, string propertyPath, DataParameters filters, Action<PagerResult[]> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            TempTableServiceProxy service = new TempTableServiceProxy(mToken, exceptionCallback);
            // Unlike the other wrappers, this one also drops a null result array instead of
            // passing it on.
            Action<PagerResult[]> doCallbackAction = (p) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested && p != null)
                {
                    // The first entry's ResultEntity, when present, is applied to the entity
                    // before the callback runs, so the callback sees the entity already updated;
                    // an empty array skips this step and still calls back.
                    if (p.Length > 0 && p[0].ResultEntity != null)
                    {
                        entity.PropagateResultEntity(p[0].ResultEntity);
                    }

                    if (callback != null)
                        callback(p);
                }
            };

            // Every occurrence of these fragments is removed, e.g. "Entity.Orders.Master" becomes
            // "Orders.Master" and then "Orders"; a null propertyPath throws NullReferenceException
            // here, before any request is sent.
            string comparablePropertyPath = propertyPath.Replace("Entity.", "").Replace(".Master", "").Replace(".Slave", "");

            // The paged data sent is whatever this lookup returns from the entity, not an object
            // supplied by the caller.
            IPagedData1N iPagedData = ReflectionHelper.EvaluatePropertyPath<IPagedData1N>(entity, comparablePropertyPath);

            service.PagedData1NSelectAllAsync(isSelected, applyOnMaster, itemName, iPagedData, filters, doCallbackAction);
        }

        /// <summary>
        /// Performs a filter request for a master and all its slaves for a specific PagedData1N
        /// </summary>
        public void RefreshAsync(IPagedData1N pagedData1N, Action<ResultEntity> callback)
        {
            // No per-call handler parameter: errors go to the constructor's handler, which is null
            // after Dispose.
            TempTableServiceProxy service = new TempTableServiceProxy(mToken, mExceptionCallback);

            Action<ResultEntity> doCallbackAction = (r) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(r);
                }
            };

            service.PagedData1NRefreshAsync(pagedData1N, doCallbackAction);
        }

        /// <summary>
        /// Calls the server side code to update a particular slave data (detail data)
        /// </summary>
        public void UpdateSlaveDataAsync(IPagedData1N pagedData1N, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            TempTableServiceProxy service = new TempTableServiceProxy(mToken, exceptionCallback);

            // Same result check as the reads; the callback gets the ResultEntity of the slave
            // update.
            Action<ResultEntity> doCallbackAction = (p) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(p);
                }
            };

            service.UpdateSlaveDataAsync(pagedData1N, doCallbackAction);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Does not cancel the token or stop requests in flight; results that arrive afterwards are
        /// dropped.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;
            mExceptionCallback = null;
        }
        /// <summary>
        /// Record counts come back as a PagerResult, with the same handler fallback and result
        /// check as the reads.
        /// </summary>
        public void GetMasterRecordCountAsync(IPagedData1N pagedData1N, DataParameters parameters, Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            TempTableServiceProxy service = new TempTableServiceProxy(mToken, exceptionCallback);

            Action<PagerResult> doCallbackAction = (item) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.GetMasterRecordCountAsync(pagedData1N, parameters, doCallbackAction);
        }

        /// <summary>
        /// materCurrentPosition is forwarded unchanged, together with the paged data and
        /// parameters.
        /// </summary>
        public void GetSlaveRecordCountAsync(IPagedData1N pagedData1N, int materCurrentPosition, DataParameters parameters, Action<PagerResult> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            TempTableServiceProxy service = new TempTableServiceProxy(mToken, exceptionCallback);

            Action<PagerResult> doCallbackAction = (item) =>
            {
                if (!mIsDisposed && !mToken.IsCancellationRequested)
                {
                    if (callback != null)
                        callback(item);
                }
            };

            service.GetSlaveRecordCountAsync(pagedData1N, materCurrentPosition, parameters, doCallbackAction);
        }

        #endregion
    }
}
