/*
 * Client for document navigation reads through CoreServiceProxy. Both methods send the stored item
 * name and the entity, fold the returned ResultEntity into that entity, then call back, unless the
 * client was disposed or its token cancelled first. ReadAsync loads the navigation content, while
 * ReadDocumentDetailAsync loads the children of a clicked node. Disposal only sets a flag and
 * drops the stored exception handler.
 */
using System;
using System.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Proxy;
using System.Collections.Concurrent;

namespace Pellarex.EstroAF.Core
{
	public class DocumentNavigationServiceClient : IDisposable
	{
		#region Costruttore

		/// <summary>
		/// Costruttore di istanza By Codice Applicazione
		/// </summary>
		internal DocumentNavigationServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler)
		{
			mItemName = itemName;
			mToken = token;
			mExceptionCallback = exceptionHandler;
		}

		#endregion

		#region Public methods

		public void ReadAsync(AbstractDocumentNavigationEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
		{
			// A per-call handler takes precedence; otherwise the one given at construction is
			// used, which is null after Dispose.
			if (exceptionCallback == null)
			{
				exceptionCallback = mExceptionCallback;
			}
			 
            CoreServiceProxy proxy = new CoreServiceProxy(mToken, exceptionCallback);
            Action<ResultEntity> innerCallback = e =>
            {
                if (!disposedValue)
                {
                    if (!mToken.IsCancellationRequested)
					{
						// Propagation runs before the caller's callback so that the callback can
						// read the updated entity.
						entity.PropagateResultEntity(e);
                        callback?.Invoke(e);
                    }
                }
			};
            proxy.ReadDocumentNavigationAsync(mItemName, entity, innerCallback);
		}

		/// <summary>
		/// Legge il contenuto dei figli del nodo cliccato nel DN
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="callback"></param>
		/// <param name="exceptionCallback"></param>
		public void ReadDocumentDetailAsync(AbstractDocumentNavigationEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
		{
			if (exceptionCallback == null)
			{
    			exceptionCallback = mExceptionCallback;
    		}
    
            CoreServiceProxy proxy = new CoreServiceProxy(mToken, exceptionCallback);
            Action<ResultEntity> innerCallback = e =>
            {
                if (!disposedValue)
                {
                    if (!mToken.IsCancellationRequested)
                    {
						entity.PropagateResultEntity(e);
						callback?.Invoke(e);
                    }
               }
			};
            proxy.ReadDocumentDetailAsync(mItemName, entity, innerCallback);

        }

        #endregion
        #region Private

        private Action<Exception> mExceptionCallback;
        private string mItemName;

        #endregion
        #region IDisposable Support

        /// <summary>
        /// Set by Dispose and read by the result callbacks to drop late results.
        /// </summary>
        private bool disposedValue = false;
        /// <summary>
        /// Always replaced by the constructor's token and checked in each result callback.
        /// </summary>
        private System.Threading.CancellationToken mToken = System.Threading.CancellationToken.None;

        /// <summary>
        /// Runs once, because the flag turns repeated calls into no-ops. The handler is cleared
        /// only when called with disposing set to true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    mExceptionCallback = null;
                }

                disposedValue = true;
            }
        }

        // Questo codice viene aggiunto per implementare in modo corretto il criterio Disposable.
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
