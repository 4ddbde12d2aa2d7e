/*
 * Fetches JSON over blocking HTTP GET calls and turns unaccepted status codes into exceptions.
 * Each call builds its own HttpClient with the mTimeout limit in seconds and waits on the
 * response. It checks the response in ThrowRestExceptionIfNeeded and only then passes it to
 * HttpClientHelper.Get<T>. GetJson lets errors reach the caller, while GetJsonAsync routes the
 * result and any error to callbacks.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.ExceptionServices;

namespace Pellarex.EstroAF.Core
{
    public class AutomaticUpdatedRestClient
    {

        int mTimeout = 60;

        public AutomaticUpdatedRestClient()
        {
        }

        HttpClient CreateHttpClient()
        {
            return new HttpClient()
            {
                Timeout = TimeSpan.FromSeconds(mTimeout)
            };
        }

        void ThrowRestExceptionIfNeeded(HttpResponseMessage response)
        {
            // Every branch throws this same status message, with the HTTP method and URL added to
            // Data when the request is known.
            Exception exception = new Exception("REST StatusCode: " + response.StatusCode.ToString());

            if (response.RequestMessage != null)
            {
                exception.Data.Add("Method", response.RequestMessage.Method.Method);
                if (response.RequestMessage.RequestUri != null)
                    exception.Data.Add("Location", response.RequestMessage.RequestUri.ToString());
            }

            // Only 200 and 202 pass; a 201 or 204, for example, falls to the last branch and
            // throws, and a 400 also stores the response body under the Data key "response".
            if (response.StatusCode == HttpStatusCode.Unauthorized)
                throw exception;
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                string responseText = response.Content.ReadAsStringAsync().Result;
                exception.Data.Add("response", responseText);
                throw exception;
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                // For a 500 the response content becomes the message and the status exception
                // becomes the InnerException.
                throw new Exception(HttpClientHelper.GetResponseContent(response), exception);
            }
            else if (!(response.StatusCode == HttpStatusCode.Accepted || response.StatusCode == HttpStatusCode.OK))
                throw exception;
        }

        public T GetJson<T>(string url)
        {
            HttpClient httpClient = CreateHttpClient();
            HttpResponseMessage httpResponse = httpClient.GetAsync(url).Result;
            ThrowRestExceptionIfNeeded(httpResponse);
            return HttpClientHelper.Get<T>(httpResponse);
        }
        
        public void GetJsonAsync<T>(string url, Action<T> callback, Action<Exception> exceptionCallback)
        {
            HttpClient httpClient = CreateHttpClient();
            try
            {
                HttpResponseMessage httpResponse = httpClient.GetAsync(url).Result;
                ThrowRestExceptionIfNeeded(httpResponse);
                T data = HttpClientHelper.Get<T>(httpResponse);
                if (callback != null)
                    callback(data);
            }
            catch (Exception ex)
            {
                // A throwing success callback lands here too; with no error callback the exception
                // is rethrown via ExceptionDispatchInfo, which keeps its original stack trace.
                if (exceptionCallback != null)
                    exceptionCallback(ex);
                else
                    ExceptionDispatchInfo.Capture(ex).Throw();
            }
        }

    }
}
