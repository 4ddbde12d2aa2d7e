/*
 * Wraps the data view service for one item. Each method builds a new DataViewServiceProxy from the
 * client's token and exception handler, and passes the client's item name. Replies reach the
 * caller only while the client is neither disposed nor cancelled. Action execution and both lazy
 * loads first copy the service result into the entity given by the caller, then call back. Some
 * methods let an exceptionCallback argument replace the client-wide handler for that one call.
 */
#region Using Directives

using System;
using Pellarex.EstroAF.Proxy;
using System.Threading;

#endregion

namespace Pellarex.EstroAF.Core
{
    public class DataViewServiceClient : AbstractServiceClient
    {
        #region Constructors

        public DataViewServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler = null)
            : base(itemName, token, exceptionHandler)
        {
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// A null exceptionCallback falls back to the client handler. On a reply, the result is
        /// merged into the entity before the callback runs, so the callback already sees the
        /// updated entity.
        /// </summary>
        public void ExecuteActionAsync(string actionName, AbstractDataViewEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
                exceptionCallback = mExceptionCallback;

            var proxy = new DataViewServiceProxy(CancellationToken, exceptionCallback);

            Action<ResultEntity> proxyCallback = delegate (ResultEntity result)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    // Runs inside the guard, so a reply after Dispose or cancellation neither
                    // changes the entity nor reaches the caller.
                    entity.PropagateResultEntity(result);

                    if (callback != null)
                        callback(result);
                }
            };

            proxy.ExecuteActionAsync(mItemName, actionName, entity, proxyCallback);
        }



        /// <summary>
        /// Sends the parameter entity as given and delivers the data view entity through the usual
        /// guard.
        /// </summary>
        public void ReadAsync(GenericParamEntity param, Action<AbstractDataViewEntity> callback)
        {
            DataViewServiceProxy proxy = new DataViewServiceProxy(CancellationToken, mExceptionCallback);
            Action<AbstractDataViewEntity> proxyCallback = delegate (AbstractDataViewEntity ent)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(ent);
            };

            proxy.ReadAsync(mItemName, param, proxyCallback);
        }

        /// <summary>
        /// Delivers the DataViewConfig that the proxy's GetConfigAsync returns.
        /// </summary>
        public void ReadConfigAsync(Action<DataViewConfig> callback)
        {
            DataViewServiceProxy proxy = new DataViewServiceProxy(CancellationToken, mExceptionCallback);
            Action<DataViewConfig> proxyCallback = delegate (DataViewConfig conf)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                if (callback != null)
                    callback(conf);
            };

            proxy.GetConfigAsync(mItemName, proxyCallback);
        }
        /// <summary>
        /// Gives the base class a DataViewServiceProxy built from the same token and handler.
        /// </summary>
        protected override ITemplateProxy GetTemplateProxy()
        {
            return new DataViewServiceProxy(CancellationToken, mExceptionCallback);
        }
        /// <summary>
        /// Same flow as ExecuteActionAsync: the result is merged into the entity, then the callback
        /// runs, both only while the client is live.
        /// </summary>
        public void LoadLazyDataAsync(ILazyData lazyData, AbstractDataViewEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var proxy = new DataViewServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            Action<ResultEntity> proxyCallback = delegate (ResultEntity result)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    entity.PropagateResultEntity(result);

                    if (callback != null)
                        callback(result);
                }
            };

            proxy.LoadLazyDataAsync(mItemName, lazyData, entity, proxyCallback);
        }

        /// <summary>
        /// Same as LoadLazyDataAsync, but uses the one-to-many lazy descriptor and the proxy's
        /// LoadLazyData1NAsync.
        /// </summary>
        public void LoadLazyData1NAsync(ILazyData1N lazyData1N, AbstractDataViewEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var proxy = new DataViewServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            Action<ResultEntity> proxyCallback = delegate (ResultEntity result)
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    entity.PropagateResultEntity(result);

                    if (callback != null)
                        callback(result);
                }
            };

            proxy.LoadLazyData1NAsync(mItemName, lazyData1N, entity, proxyCallback);
        }
        #endregion
    }
}
