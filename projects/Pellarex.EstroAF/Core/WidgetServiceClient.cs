/*
 * Calls the widget service for one item, building a WidgetServiceProxy per call. Results are
 * dropped once the client is disposed or its token is cancelled.
 */
using System;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class WidgetServiceClient : AbstractServiceClient
    {

        public WidgetServiceClient(String itemName, CancellationToken token, Action<Exception> exceptionHandler = null) : base(itemName, token, exceptionHandler) { }

        /// <summary>
        /// Takes no per-call exception handler, so errors always go to the one held by
        /// AbstractServiceClient.
        /// </summary>
        public void ExecuteActionAsync(String actionName, AbstractWidgetEntity entity, Action<ResultEntity> callback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.WidgetServiceProxy(CancellationToken, mExceptionCallback);
            signalR.ExecuteActionAsync(mItemName, actionName, entity, (result) =>
            {
                if  (!mIsDisposed && (!CancellationToken.IsCancellationRequested))
                {
                    // Action results are written into the caller's entity before callback runs;
                    // the entity is left unchanged when the client is disposed or cancelled.
                    entity.PropagateResultEntity(result);
                    callback?.Invoke(result);
                }
            });
        }
        public void ReadConfigAsync(Action<WidgetConfig> callback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.WidgetServiceProxy(CancellationToken, mExceptionCallback);
            signalR.GetConfigAsync(mItemName, (conf) =>
            {
                if (!mIsDisposed && (!CancellationToken.IsCancellationRequested))
                    callback?.Invoke(conf);
            });
        }

    }
}
