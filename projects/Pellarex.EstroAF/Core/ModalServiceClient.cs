/*
 * Calls the modal service for one item. The item name, cancellation token, exception callback and
 * disposal flag come from AbstractServiceClient. Each call builds its own ModalServiceProxy and
 * drops results once the client is disposed or cancelled. GetTemplateProxy sends the base class's
 * template work through the modal proxy as well.
 */
using System;
using Pellarex.EstroAF.Proxy;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class ModalServiceClient : AbstractServiceClient
    {
        public ModalServiceClient(String itemName, CancellationToken token, Action<Exception> exceptionHandler = null) : base(itemName, token, exceptionHandler)
        {
        }

        /// <summary>
        /// A non-null exceptionCallback overrides the stored handler for this call only.
        /// </summary>
        public void ExecuteActionAsync(String actionName, AbstractModalEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ModalServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            signalR.ExecuteActionAsync(mItemName, actionName, entity, (result) =>
            {
                if (!mIsDisposed && (!CancellationToken.IsCancellationRequested))
                {
                    // Copies the server result into the caller's entity before the callback runs,
                    // so the callback sees the updated entity. When disposed or cancelled, the
                    // entity is left untouched.
                    entity.PropagateResultEntity(result);

                    callback?.Invoke(result);
                }
            });
        }

        /// <summary>
        /// Typed lambda parameter: the proxy hands back an AbstractModalEntity built from param.
        /// </summary>
        public void ReadAsync(GenericParamEntity param, Action<AbstractModalEntity> callback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ModalServiceProxy(CancellationToken, mExceptionCallback);
            signalR.ReadAsync(mItemName, param, (AbstractModalEntity ent) =>
            {
                if (!mIsDisposed && (!CancellationToken.IsCancellationRequested))
                {
                    callback?.Invoke(ent);
                }
            });
        }

        public void ReadConfigAsync(Action<ModalConfig> callback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ModalServiceProxy(CancellationToken, mExceptionCallback);
            signalR.GetConfigAsync(mItemName, (conf) =>
            {
                if (!mIsDisposed && (!CancellationToken.IsCancellationRequested))
                    callback?.Invoke(conf);
            });
        }

        /// <summary>
        /// Override used by AbstractServiceClient, so its template calls go through a
        /// ModalServiceProxy with the current token and handler.
        /// </summary>
        protected override ITemplateProxy GetTemplateProxy()
        {
            return new ModalServiceProxy(CancellationToken, mExceptionCallback);
        }



        /// <summary>
        /// Same shape as ReadConfigAsync, but it calls the proxy's RefreshConfigAsync instead of
        /// GetConfigAsync.
        /// </summary>
        public void RefreshConfigAsync(Action<ModalConfig> callback)
        {
            var signalR = new Pellarex.EstroAF.Proxy.ModalServiceProxy(CancellationToken, mExceptionCallback);
            signalR.RefreshConfigAsync(mItemName, (conf) =>
            {
                if (!mIsDisposed && (!CancellationToken.IsCancellationRequested))
                    callback?.Invoke(conf);
            });
        }
    }
}
