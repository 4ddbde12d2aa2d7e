using System;
using System.Threading;
using Pellarex.EstroAF.Proxy;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// Client for an action view's server calls. Results that arrive after dispose or cancellation
	/// are dropped.
	/// </summary>
	public class ActionViewServiceClient : AbstractServiceClient
	{
		#region Inizializzazione

		public ActionViewServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler = null)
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
		public void ExecuteActionAsync(string actionName, AbstractActionViewEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
		{
			// A per-call handler takes precedence over the constructor's handler.
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}
			ActionViewServiceProxy proxy = new ActionViewServiceProxy(CancellationToken, exceptionCallback);
			Action<ResultEntity> innerCallback = e =>
			{
				if (!mIsDisposed)
				{
					if (!CancellationToken.IsCancellationRequested)
					{
						// The entity is updated first, so the callback sees the result already
						// applied.
						entity.PropagateResultEntity(e);
						callback?.Invoke(e);
					}
				}
			};
			proxy.ExecuteActionAsync(mItemName, actionName, entity, innerCallback );
		}

		/// <summary>
		/// Legge le informazioni dello legacy template richiesto
		/// </summary>
		/// <param name="callback">Procedura da eseguire al termine della lettura</param>
		public void ReadAsync(GenericParamEntity param, Action<AbstractActionViewEntity> callback)
		{
			// Read and config calls take no per-call handler; errors always go to the
			// constructor's handler.
			ActionViewServiceProxy proxy = new ActionViewServiceProxy(CancellationToken, mExceptionCallback);
			proxy.ReadAsync(mItemName, param, entity =>
			{
				if (!mIsDisposed)
				{
					if (!CancellationToken.IsCancellationRequested)
					{
						callback?.Invoke(entity);
					}
				}
			});
		}

		/// <summary>
		/// Legge la configurazione dell'actionview (TModel)
		/// </summary>
		/// <param name="callback">Procedura da eseguire al termine della lettura</param>
		public void ReadConfigAsync(Action<ActionViewConfig> callback)
		{
			ActionViewServiceProxy proxy = new ActionViewServiceProxy(CancellationToken, mExceptionCallback);
			Action<ActionViewConfig> innerCallback = conf =>
			{
				if (!mIsDisposed)
				{
					// Config results are dropped on cancellation as well as on dispose.
					if (!CancellationToken.IsCancellationRequested)
					{
						callback?.Invoke(conf);
					}
				}
			};
			proxy.GetConfigAsync(mItemName, innerCallback);
		}

		#endregion

		/// <summary>
		/// Template proxy for this action view, built on the client's token and exception handler.
		/// </summary>
		protected override ITemplateProxy GetTemplateProxy()
		{
			return new ActionViewServiceProxy(CancellationToken, mExceptionCallback);
		}
	}
}
