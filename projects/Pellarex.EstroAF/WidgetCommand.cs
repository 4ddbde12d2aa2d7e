using System;
using System.Timers;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
	/// <summary>
	/// Sends requests to the server through the invoker, debouncing ExecuteAction so that only the
	/// last of a quick series is sent.
	/// </summary>
	public class WidgetCommand : ServerCommandBase
	{
		private Timer mTimer;
		private Object[] mExecuteActionParams;
		private Boolean mIsDisposed;

		internal WidgetCommand(UICommandInvoker invoker)
			: base(invoker)
		{ 
			// Fires 200 ms after the latest ExecuteAction call. Only that call's parameters reach
			// the server.
			mTimer = new Timer(200);
			mTimer.Elapsed += WidgetTimer_Elapsed;
		}

		/// <summary>
		/// Ottiene una pagina di dati
		/// </summary>
		/// <param name="item"></param>
		/// <param name="queryName"></param>
		/// <param name="endActionCallback"></param>
		public void GetPagedData(String item, String queryName, Action<PagedData> endActionCallback)
		{
			GetPagedData(item, queryName, new DataParameters(), endActionCallback);
		}

		/// <summary>
		/// Ottiene una pagina di dati
		/// </summary>
		/// <param name="item"></param>
		/// <param name="queryName"></param>
		/// <param name="parameter"></param>
		/// <param name="endActionCallback"></param>
		public void GetPagedData(String item, String queryName, DataParameter parameter, Action<PagedData> endActionCallback)
		{
			GetPagedData(item, queryName, new DataParameters(parameter), endActionCallback);
		}

		/// <summary>
		/// Ottiene una pagina di dati
		/// </summary>
		/// <param name="item"></param>
		/// <param name="queryName"></param>
		/// <param name="parameters"></param>
		/// <param name="endActionCallback"></param>
		public void GetPagedData(String item, String queryName, DataParameters parameters, Action<PagedData> endActionCallback)
		{
			mCommandInvoker.Execute(new UICommand { Key = "GetPagedData", Params = new Object[] { item, queryName, parameters, endActionCallback } });
		}
	
		
		/// <summary>
		/// Chiamata al server per eseguire una specifica azione
		/// </summary>
		/// <param name="actionName"></param>
		/// <param name="entity"></param>
		/// <param name="endActionCallback"></param>
		public void ExecuteAction(String actionName, AbstractWidgetEntity entity, Action<ResultEntity> endActionCallback)
		{
			// Stopping and restarting resets the 200 ms delay, so a new call replaces any pending
			// request and its parameters.
			mTimer.Stop();

			// The caller's callback is wrapped so that a result arriving after Dispose never
			// reaches it.
			Action<ResultEntity> callback = result => { 
				if (!mIsDisposed)
					endActionCallback.Invoke(result);
			};
			
			mExecuteActionParams = new Object[] { actionName, entity, callback };
			mTimer.Start();
		}

		void WidgetTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (mIsDisposed)
				return;

			// The timer auto-resets by default, so stopping here sends each request only once.
			mTimer.Stop();
			mCommandInvoker.Execute(new UICommand { Key = "ExecuteActionAsync", Params = mExecuteActionParams });
			mExecuteActionParams = null;
		}

		protected override void Dispose()
		{
			// This is set first so that an Elapsed already queued on a pool thread returns without
			// executing.
			mIsDisposed = true;

			if (mTimer != null)
			{
				mTimer.Stop();
				mTimer.Elapsed -= WidgetTimer_Elapsed;
				mTimer.Dispose();
			}

			mTimer = null;

			base.Dispose();
		}
	}
}
