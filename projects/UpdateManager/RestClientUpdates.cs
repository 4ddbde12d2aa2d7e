using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UpdateManager
{
    /// <summary>
    /// REST client of the updates server. Results and errors come back through the callbacks, on
    /// a thread-pool continuation, not on the caller's thread.
    /// </summary>
    public class RestClientUpdates
    {
        private readonly HttpClient mClient = new HttpClient();

        /// <summary>
        /// GET of url; the JSON body is read as T. A failed request, an error status (401, 400,
        /// 500) or an exception from callback goes to exceptionCallback.
        /// </summary>
        public void GetAsync<T>(string url, Action<T> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                mClient.GetAsync(url).ContinueWith((resp) =>
                {
                    try
                    {
                        HttpClientHelper.ThrowRestExceptionIfAny(resp.Result);
                        callback(HttpClientHelper.Get<T>(resp.Result));
                    }
                    catch (Exception ex)
                    {
                        exceptionCallback(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                exceptionCallback(ex);
            }
        }

        /// <summary>
        /// Fixes available on the server for the major.minor version given.
        /// </summary>
        public void RefreshFixes(string version, Action<List<FixInfoEntity>> callback, Action<Exception> exceptionCallback)
        {
            GetAsync(ServerURL.GetFixesURL(version), callback, exceptionCallback);
        }
    }
}
