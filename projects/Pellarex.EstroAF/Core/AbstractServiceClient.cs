/*
 * Gives one named item a single client that reaches several back-end services and runs wizard
 * actions against it. The base class builds one sub-client per service when it is constructed, and
 * keeps the item name, cancellation token and default exception handler for its own calls. Each
 * async method makes a fresh proxy, sends the request under the item name, and passes the result
 * on only if the client is still undisposed and uncancelled. Otherwise the result is dropped
 * without notice. Dispose marks the client and asks the service to drop the item's temporary
 * tables.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Holds the per-item state that all derived clients share. Subclasses choose the template
    /// proxy by overriding GetTemplateProxy.
    /// </summary>
    public abstract class AbstractServiceClient : IDisposable
    {

        /// <summary>
        /// Starts as CancellationToken.None until the constructor assigns the caller's token. Every
        /// proxy made later receives this token.
        /// </summary>
        private CancellationToken mCancellationToken = CancellationToken.None;
        protected CancellationToken CancellationToken
        {
            get { return mCancellationToken; }
        }

        /// <summary>
        /// Set by Dispose and checked by every result callback, so results that arrive after
        /// disposal are silently discarded.
        /// </summary>
        protected bool mIsDisposed = false;
        /// <summary>
        /// Default error handler for proxies. Methods that take their own exception callback use it
        /// first and fall back to this one.
        /// </summary>
        protected Action<Exception> mExceptionCallback;
        protected string mItemName;
        public AbstractServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionCallback = null)
        {
            mItemName = itemName;
            mExceptionCallback = exceptionCallback;

            // The token and exception callback must be set before the sub-clients are built:
            // GetTemplateProxy is called virtually at the Template line, and the overrides read
            // CancellationToken and mExceptionCallback.
            mCancellationToken = token;

            this.Pager = new PagerServiceClient(token, exceptionCallback);
            this.Grid = new GridServiceClient(itemName, token, exceptionCallback);
            this.EDI = new EDIServiceClient(token, exceptionCallback);
            this.DMS = new DMSServiceClient(token, exceptionCallback);
            this.Mail = new MailServiceClient(mItemName, token, exceptionCallback);
            this.Controls = new ControlsServiceClient(token, exceptionCallback);
            // Calls the virtual GetTemplateProxy while the base constructor is still running, so a
            // derived override runs before its own constructor body. In the base class it returns
            // null.
            this.Template = new TemplateServiceClient(mItemName, GetTemplateProxy());
            this.Image = new ImageServiceClient(token, exceptionCallback);
            this.Script = new ScriptServiceClient(itemName, token, exceptionCallback);
        }
        public GridServiceClient Grid { get; private set; }

        public PagerServiceClient Pager { get; private set; }
        public EDIServiceClient EDI { get; private set; }

        public DMSServiceClient DMS { get; private set; }

        public MailServiceClient Mail { get; private set; }

        public ControlsServiceClient Controls { get; private set; }
        public TemplateServiceClient Template { get; private set; }

        public ImageServiceClient Image { get; private set; }

        public ScriptServiceClient Script { get; private set; }

        /// <summary>
        /// Replaces the Grid sub-client built in the constructor and is reachable only within the
        /// assembly. The old instance is not disposed here.
        /// </summary>
        internal void SetGridServiceClient(GridServiceClient gridServiceClient)
        {
            Grid = gridServiceClient;
        }

        /// <summary>
        /// Hook for the proxy handed to TemplateServiceClient. The base returns null;
        /// WizardServiceClient and ReportServiceClient return their own service proxy.
        /// </summary>
        protected virtual ITemplateProxy GetTemplateProxy()
        {
            return null;
        }

        public void GetWidgetCatalog(Action<List<WidgetConfig>> callback)
        {
            new WidgetServiceProxy(CancellationToken, mExceptionCallback).GetWidgetGalleryAsync(mItemName, (l) =>
            {
                // Drops the catalog if the client was disposed or cancelled while the request was
                // in flight.
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(l);
                }
            });
        }

        public void SaveWidgetSelectionsAsync(List<string> selectedWidgets, Action<bool> callback)
        {
            new WidgetServiceProxy(CancellationToken, mExceptionCallback).SaveWidgetSelectionAsync(mItemName, selectedWidgets, (b) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(b);
                }
            });

        }

        public void GetWidgetConfigAsync(string widgetName, Action<WidgetConfig> callback)
        {
            new WidgetServiceProxy(CancellationToken, mExceptionCallback).GetConfigAsync(widgetName, (wc) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(wc);
                }
            });
        }

        /// <summary>
        /// The caller's exceptionCallback takes priority. If it is null, the client-wide handler
        /// receives upload errors instead.
        /// </summary>
        public void UploadLargeFileAsync(string filePath, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            var proxy = new CoreServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);

            proxy.UploadLargeFileAsync(mItemName, filePath, (r) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(r);
                }
            });
        }

        /// <summary>
        /// Neither waits for the service nor disposes the sub-clients. After the flag is set, every
        /// pending callback of this client is suppressed.
        /// </summary>
        public void Dispose()
        {
            mIsDisposed = true;
            // Uses CancellationToken.None so the cleanup still goes out when the client's own
            // token is already cancelled. The empty lambda discards the outcome.
            new TempTableServiceProxy(CancellationToken.None, mExceptionCallback).DestroyTempTablesAsync(mItemName, (r) => { });
        }

    }

    /// <summary>
    /// Runs a wizard item through its states on the service. Calls that return a ResultEntity first
    /// fold it into the given entity, then notify the caller.
    /// </summary>
    public class WizardServiceClient : AbstractServiceClient
    {
        public WizardServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler = null)
            : base(itemName, token, exceptionHandler)
        {
        }

        /// <summary>
        /// A null exceptionCallback is replaced by the client-wide handler before the proxy is
        /// created.
        /// </summary>
        public void ExecuteActionAsync(string actionName, AbstractWizardEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            if (exceptionCallback == null)
            {
                exceptionCallback = mExceptionCallback;
            }

            var proxy = new WizardServiceProxy(CancellationToken, exceptionCallback);
            proxy.ExecuteActionAsync(
            mItemName, actionName, entity, (e) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    // Updates the entity before the callback runs, so the callback sees the entity
                    // already updated with the result. This happens only when the client is still
                    // live.
                    entity.PropagateResultEntity(e);
                    callback?.Invoke(e);
                }
            });
        }


        public void ReadAsync(Action<AbstractWizardEntity> callback)
        {

            new WizardServiceProxy(CancellationToken, mExceptionCallback).ReadAsync(mItemName, (ent) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(ent);
                }
            });
        }


        public void ReadConfigAsync(Action<WizardConfig> callback)
        {
            new WizardServiceProxy(CancellationToken, mExceptionCallback).GetConfigAsync(mItemName, (conf) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(conf);
                }
            });
        }
        public void SaveStateAsync(WizardState wizardState, AbstractWizardEntity entity, Action<ResultEntity> callback)
        {
            var proxy = new WizardServiceProxy(CancellationToken, mExceptionCallback);
            proxy.SaveStateAsync(mItemName, wizardState, entity, (result) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    entity.PropagateResultEntity(result);
                    callback?.Invoke(result);
                }
            });
        }

        public void OpenStateAsync(WizardState wizardState, Action<AbstractWizardEntity> callback)
        {
            var proxy = new WizardServiceProxy(CancellationToken, mExceptionCallback);
            proxy.OpenStateAsync(mItemName, wizardState, (ent) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(ent);
                }
            });
        }

        public void DeleteStateAsync(WizardState wizardState, Action<ResultEntity> callback)
        {
            // Sets the state to Deleted locally before the request is sent, so the object stays
            // marked Deleted even if the call fails or its result is suppressed.
            wizardState.State = EntityState.Deleted;
            var proxy = new WizardServiceProxy(CancellationToken, mExceptionCallback);
            proxy.DeleteStateAsync(mItemName, wizardState, (r) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(r);
                }
            });
        }

        public void GetSavedStatesAsync(Action<List<WizardState>> callback)
        {
            var proxy = new WizardServiceProxy(CancellationToken, mExceptionCallback);
            proxy.GetSavedStatesAsync(mItemName, (list) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(list);
                }
            });
        }



        /// <summary>
        /// Palauta ensimmäisen tilan näkymä 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="callback"></param>
        public void ToFirstStateAsync(AbstractWizardEntity entity, Action<ResultEntity> callback)
        {
            var proxy = new WizardServiceProxy(CancellationToken, mExceptionCallback);
            proxy.ToFirstStateAsync(mItemName, entity, (result) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    entity.PropagateResultEntity(result);
                    callback?.Invoke(result);
                }
            }
            );
        }

        /// <summary>
        /// Palauta seuraava tilan näkymä 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="callback"></param>
        public void ToNextStateAsync(AbstractWizardEntity entity, Action<string> startPolling, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            // startPolling goes to the proxy as it is. Unlike the result callback, it does not
            // pass through the disposed/cancelled check here.
            var proxy = new WizardServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            proxy.ToNextStateAsync(mItemName, entity, startPolling, (result) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    entity.PropagateResultEntity(result);
                    callback?.Invoke(result);
                }
            }
            );
        }

        /// <summary>
        /// Palauta edellinen tilan näkymä 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="callback"></param>
        public void ToPreviousStateAsync(AbstractWizardEntity entity, Action<ResultEntity> callback)
        {
            var proxy = new WizardServiceProxy(CancellationToken, mExceptionCallback);
            proxy.ToPreviousStateAsync(mItemName, entity, (result) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    entity.PropagateResultEntity(result);
                    callback?.Invoke(result);
                }
            }
            );
        }

        /// <summary>
        /// Palauta viimeisen tilan näkymä 
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="callback"></param>
        public void ToLastStateAsync(AbstractWizardEntity entity, Action<string> startPolling, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            // Same flow as ToNextStateAsync: an optional per-call error handler, an unfiltered
            // startPolling hook, and the entity updated before the callback.
            var proxy = new WizardServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            proxy.ToLastStateAsync(mItemName, entity, startPolling, (result) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    entity.PropagateResultEntity(result);
                    callback?.Invoke(result);
                }
            }
            );
        }

        /// <summary>
        /// The base constructor calls this, so the proxy gets the token and handler the base set
        /// just before.
        /// </summary>
        protected override ITemplateProxy GetTemplateProxy()
        {
            return new WizardServiceProxy(CancellationToken, mExceptionCallback);
        }

        /// <summary>
        /// pollingTable names the table to read feedback from, as the polling path reports it.
        /// Results pass through the usual live-client check.
        /// </summary>
        public void ReadFeedbackAsync(string pollingTable, Action<List<WizardFeedback>> callback, Action<Exception> exceptionCallback)
        {
            var proxy = new WizardServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            proxy.ReadFeedbackAsync(mItemName, pollingTable, (result) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(result);
                }
            });
        }

    }
}
