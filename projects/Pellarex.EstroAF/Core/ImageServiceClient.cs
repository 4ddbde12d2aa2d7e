/*
 * Forwards image requests, the app server URL lookup and a bearer token request to a
 * RESTServiceProxy created anew for each call. The callbacks and the exception callback given to
 * each method go to the proxy unchanged.
 */
using System;
using System.Threading;
using Pellarex.EstroAF.Proxy;

namespace Pellarex.EstroAF.Core
{
    public class ImageServiceClient : IDisposable
    {
        #region Costruttori

        /// <summary>
        /// Costruttore di istanza
        /// </summary>
        internal ImageServiceClient( CancellationToken token, Action<Exception> exceptionHandler)
        {
            mToken = token;
            mExceptionCallback = exceptionHandler;
        }

        #endregion

        #region Public methods



        /// <summary>
        /// Asks for the image for codArt scaled to height, delivering the bytes to callback and
        /// failures to exceptionCallback.
        /// </summary>
        public void GetScaledImageAsync(string codArt, int height, Action<byte[]> callback, Action<Exception> exceptionCallback)
        {
            var proxy = new RESTServiceProxy();
            proxy.GetScaledImageAsync(codArt, height, callback, exceptionCallback );
        }

        /// <summary>
        /// The only synchronous member, it returns whatever URL the proxy reports.
        /// </summary>
        public string GetHttpAppServerUrl()
        {
            var proxy = new RESTServiceProxy();
            return proxy.GetHttpAppServerUrl();
        }

        /// <summary>
        /// The token string is handed to callback, and this client does no caching.
        /// </summary>
        public void GetBearerToken(Action<string> callback, Action<Exception> exceptionCallback)
        {
            var proxy = new RESTServiceProxy();
            proxy.GetBearerToken(callback, exceptionCallback);
        }

        /// <summary>
        /// Like GetScaledImageAsync, but selects the image by fileName as well as codArt.
        /// </summary>
        public void GetScaledImageByNameAsync(string codArt, string fileName, int height, Action<byte[]> callback, Action<Exception> exceptionCallback)
        {
            var proxy = new RESTServiceProxy();
            proxy.GetScaledImageByNameAsync(codArt, fileName, height, callback, exceptionCallback);
        }
        #endregion
        #region Private

        private Action<Exception> mExceptionCallback;

        #endregion
        #region IDisposable Support

        private bool disposedValue = false;
        private System.Threading.CancellationToken mToken = System.Threading.CancellationToken.None;

        // Questo codice viene aggiunto per implementare in modo corretto il criterio Disposable.
        protected virtual void Dispose(bool disposing)
        {
            // Sets the flag once, since there are no resources to release here.
            if (!disposedValue)
            {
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
