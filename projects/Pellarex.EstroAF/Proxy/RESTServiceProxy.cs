/*
 * Authenticated HTTP access to the application server for scaled images. One HttpClient per
 * instance, based at the configured ServerAddress, serves all calls. The image methods call
 * GetBearerToken first because it puts the Bearer header on that client before their requests go
 * out. Tokens come from GetTokenAsync, which signs its request with Basic credentials from the
 * REST settings. They are cached in CacheManager per tenant, database source and user until their
 * ExpireDate passes.
 */
using Pellarex.EstroAF.Agents;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;

namespace Pellarex.EstroAF.Proxy
{
    public class RESTServiceProxy
    {
        /// <summary>
        /// Used by every request of this instance. Its DefaultRequestHeaders hold whichever
        /// Authorization header was set last: Basic during a token request, Bearer after a token is
        /// obtained.
        /// </summary>
        private HttpClient mClient;

        public RESTServiceProxy()
        {
            // The cast needs SessionServiceAgent.Current to implement IRestSettingProvider;
            // otherwise the constructor throws InvalidCastException.
            var settings=((IRestSettingProvider)SessionServiceAgent.Current).Settings;

            // Relative paths such as api/Token/... and Handler/... resolve against this base
            // address. A request still running after one minute is ended.
            mClient = new HttpClient()
            {
                BaseAddress = new Uri(settings.ServerAddress),
                Timeout = TimeSpan.FromMinutes(1)
            };
        }

        /// <summary>
        /// Provides a Bearer token and, on the way, sets it as this client's Authorization header
        /// before calling back.
        /// </summary>
        public void GetBearerToken(Action<string> callback, Action<Exception> exceptionCallback)
        {
            // The key is the hash text of tenant, DB source and user joined, so the cache holds
            // one token per combination. The token request itself uses IdTenant and DBSource from
            // the REST settings.
            string key = string.Format("RESTServiceBearerAuth|{0}|{1}|{2}", UserContextCore.Current.IdTenant,UserContext.Current.DatabaseInfo.DBSource,UserContext.Current.User).GetHashCode().ToString();

            if (CacheManager.ContainsKey(GetType(),key))
            {
                var cachedToken = CacheManager.Get<GetTokenResponse>(GetType(), key);
                // Example: an ExpireDate one minute ago is earlier than DateTime.Now, so the entry
                // is removed. The recursive call then finds no entry and takes the fetch branch.
                if (cachedToken.ExpireDate<DateTime.Now)
                {
                    // Clears the header first so the client no longer carries the expired token.
                    mClient.DefaultRequestHeaders.Authorization = null;
                    CacheManager.Remove(GetType(), key);
                    GetBearerToken(callback, exceptionCallback);
                    return;
                }
                mClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", cachedToken.Token);
                // On this cached path the callback runs synchronously on the caller's thread; on
                // the fetch path it runs from a task continuation.
                callback(cachedToken.Token);
            }
            else
            {

                RestSetting settings = ((IRestSettingProvider)SessionServiceAgent.Current).Settings;
                GetTokenAsync(settings, (token) =>
                {

                    mClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token.Token);
                    // Only a successful fetch is cached; a failure leaves no entry, so the next
                    // call asks again.
                    CacheManager.Add(GetType(), key, token);
                    callback(token.Token);

                }, exceptionCallback);

            }
        }
      
        public void GetScaledImageAsync(string codArt, int height, Action<byte[]> callback, Action<Exception> exceptionHandler) 
        {
            GetBearerToken((token) =>
            {

                // This try only catches exceptions thrown while starting the request; failures of
                // the request itself arrive in the continuation.
                try
                {

                    // Example: codArt "A B" and height 200 give
                    // Handler/ScaleImageHandler.ashx?codart=A+B&size=200.
                    mClient.GetByteArrayAsync("Handler/ScaleImageHandler.ashx?codart=" + HttpUtility.UrlEncode(codArt) + "&size=" + height).ContinueWith((t) =>
                    {
                        if (!t.IsFaulted && !t.IsCanceled)
                        {
                            callback(t.Result);
                        }
                        else
                        {
                            // Wraps the first inner exception of the faulted task, or a new
                            // OperationCanceledException when the task was cancelled.
                            var ex = new Exception("Recupero immagine fallito", t.IsFaulted ? t.Exception.InnerException : new OperationCanceledException());
                            // t.Status is the task status (Faulted or Canceled here), not an HTTP status code.
                            ex.AddInfo("StatusCode", t.Status);
                            exceptionHandler(ex);
                        }

                    });
                }
                catch (Exception e)
                {
                    exceptionHandler(e);
                }

            }, exceptionHandler);

        }
        public void GetScaledImageByNameAsync(string codArt, string fileName, int height, Action<byte[]> callback, Action<Exception> exceptionHandler) 
        {
            GetBearerToken((token) =>
            {
                string url= "Handler/ScaleImageHandler.ashx?codart=" + HttpUtility.UrlEncode(codArt) + "&size=" + height;
                // fileName is added only when it is neither null nor empty.
                if (!string.IsNullOrEmpty(fileName))
                {
                    url += "&fileName=" + HttpUtility.UrlEncode(fileName);
                }
                try
                {

                    mClient.GetByteArrayAsync(url).ContinueWith((t) =>
                    {
                        if (t.IsFaulted || t.IsCanceled)
                        {
                            // Unlike GetScaledImageAsync, the failure is passed on unwrapped and
                            // without extra info.
                            exceptionHandler(t.IsFaulted ? t.Exception.InnerException : new OperationCanceledException());
                            return;
                        }
                        callback(t.Result);
                    });
                }
                catch (Exception e)
                {
                    exceptionHandler(e);
                }

            }, exceptionHandler);

        }

       
        /// <summary>
        /// Reads the address from the current settings on each call, not from mClient.
        /// </summary>
        public string GetHttpAppServerUrl()
        {
            return ((IRestSettingProvider)SessionServiceAgent.Current).Settings.ServerAddress;
        }
        /// <summary>
        /// Fetches a token from api/Token/{IdTenant}/{DBSource} and reports the deserialized
        /// response or an error through the callbacks.
        /// </summary>
        private void GetTokenAsync(RestSetting settings, Action<GetTokenResponse> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                mClient.DefaultRequestHeaders.Authorization = null;

                // Basic credentials as usual: the UTF-8 bytes of user:password, Base64-encoded.
                mClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(settings.User + ":" + settings.Password)));

                // Removing before adding keeps a single X-VisionSource value on the client however
                // often a token is requested.
                mClient.DefaultRequestHeaders.Remove("X-VisionSource");
                mClient.DefaultRequestHeaders.Add("X-VisionSource", "VISION_IMG_PROXY");

                mClient.GetAsync("api/Token/" + settings.IdTenant + "/" + settings.DBSource).ContinueWith(t =>
                {
                    // Only status 200 counts as success; any other status, other 2xx codes
                    // included, goes to the error branch.
                    if (!t.IsFaulted && !t.IsCanceled && t.Result.StatusCode == HttpStatusCode.OK)
                    {
                        t.Result.Content.ReadAsStringAsync().ContinueWith(x =>
                        {
                            // Catches a failed content read (x.Result throws then), a
                            // deserialization failure, and anything the callback throws.
                            try
                            {
                                var response = JsonHelper.Deserialize<GetTokenResponse>(x.Result, null);
                                callback(response);

                            }
                            catch (Exception e)
                            {
                                exceptionCallback(e);
                            }
                        });
                    }
                    else
                    {
                        // t.Exception is null unless the task faulted. For a non-OK response the
                        // wrapper has no inner exception, so the status code is attached instead.
                        var ex = new Exception("Richiesta token fallita", t.Exception);
                        if (!t.IsFaulted && !t.IsCanceled)
                        {
                            ex.AddInfo("StatusCode", t.Result.StatusCode);
                        }
                        exceptionCallback(ex);
                    }

                });

            }
            catch (Exception e)
            {
                // Catches exceptions thrown synchronously while setting headers or starting
                // GetAsync.
                exceptionCallback(e);
            }

        }

    }

}
