using System;
using System.Threading;
using Pellarex.EstroAF.Proxy;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Client for a code window's server calls. Results that arrive after dispose or cancellation
    /// are dropped.
    /// </summary>
    public class CodeWindowServiceClient : AbstractServiceClient
    {
        #region Inizializzazione

        public CodeWindowServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler = null)
            : base(itemName, token, exceptionHandler)
        {
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Esegue l'azione sul server
        /// </summary>
        /// <param name="actionName">Nome dell'azione da eseguire</param>
        /// <param name="entity">Entity sulla quale eseguire l'azione</param>
        /// <param name="callback">Callback chiamata al termine dell'azione</param>
        public void ExecuteActionAsync(string actionName, AbstractCodeWindowEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            // A per-call exception callback takes precedence over the one given to the
            // constructor.
            CodeWindowServiceProxy proxy = new CodeWindowServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            Action<ResultEntity> innerCallback = e =>
            {
                // The entity is updated before the caller's callback, so the callback sees it
                // already changed. A result after dispose or cancellation changes neither.
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    entity.PropagateResultEntity(e);
                    callback?.Invoke(e);
                }
            };
            proxy.ExecuteActionAsync(mItemName, actionName, entity, innerCallback );
        }

        /// <summary>
        /// Legge le informazioni dello legacy template richiesto
        /// </summary>
        /// <param name="callback">Procedura da eseguire al termine della lettura</param>
        public void ReadAsync(GenericParamEntity param, Action<AbstractCodeWindowEntity> callback, Action<Exception> exceptionCallback = null)
        {
            // Errors go to the per-call callback when one is given, otherwise to the constructor's
            // callback.
            CodeWindowServiceProxy proxy = new CodeWindowServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            proxy.ReadAsync(mItemName, param, entity =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(entity);
                }
            });
        }

		/// <summary>
		/// Legge la configurazione del template (TModel)
		/// </summary>
		/// <param name="callback">Procedura da eseguire al termine della lettura</param>
		public void ReadConfigAsync(Action<CodeWindowConfig> callback, Action<Exception> exceptionCallback = null)
        {
            CodeWindowServiceProxy proxy = new CodeWindowServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            Action<CodeWindowConfig> innerCallback = conf =>
            {
                // Only dispose is checked here, so a config result is still delivered after the
                // token is cancelled.
                if (!mIsDisposed)
                {
                    callback?.Invoke(conf);
                }
            };
            proxy.GetConfigAsync(mItemName, innerCallback);
        }



        #endregion
    }
}
