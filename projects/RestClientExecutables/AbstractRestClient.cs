/*
 * Base class for REST clients. It gets a bearer token with a basic-auth GET, keeps it in memory
 * and in a JSON file under the temp directory, and sends GET, POST, PUT and DELETE requests on a
 * new HttpClient for each call. Every request helper first calls AuthenticateIfNeeded, which may
 * load the token file or authenticate again. CreateHttpClient then sets the base address, timeout
 * and bearer header, and ThrowRestExceptionIfNeeded turns failing statuses into exceptions before
 * HttpClientHelper reads the body. All calls block on Result.
 */
using System;
using System.Net.Http;
using System.Net;
using System.Net.Http.Headers;
using System.IO;
using Newtonsoft.Json;

namespace RestClientExecutables
{
    public abstract class AbstractRestClient
    {
        /// <summary>
        /// Cached token. It is null until it is read from the token file or returned by
        /// Authenticate, and InvalidateToken sets it back to null.
        /// </summary>
        private RestToken mTokenEntity;
        protected string mServer;
        protected string mUser;
        protected string mPassword;
        protected string mDbSource;
        /// <summary>
        /// Tenant id, used both in the token URL and in the token file name.
        /// </summary>
        protected int mIDCloud;
        /// <summary>
        /// Timeout in seconds, applied through TimeSpan.FromSeconds on each new client.
        /// </summary>
        protected int mTimeout;

        protected AbstractRestClient(LoginInfo loginInfo)
        {
            mUser = loginInfo.User;
            mPassword = loginInfo.Password;
            mDbSource = loginInfo.DBSource;
            mIDCloud = loginInfo.IdTenant;
            mServer = loginInfo.Server;
            mTimeout = loginInfo.Timeout;
        }

        /// <summary>
        /// idCloud defaults to 1 when the caller leaves it out.
        /// </summary>
        protected AbstractRestClient(string server, string user, string password, string dbsource, int timeout, int idCloud = 1)
        {
            mUser = user;
            mPassword = password;
            mDbSource = dbsource;
            mIDCloud = idCloud;
            mServer = server;
            mTimeout = timeout;
        }

        /// <summary>
        /// IsTokenValid may read the cached token from disk as a side effect, so a token saved by
        /// an earlier instance avoids a new authentication.
        /// </summary>
        private void AuthenticateIfNeeded()
        {
            if (!IsTokenValid())
            {
                Authenticate();
            }
        }

        private HttpClient CreateHttpClient()
        {
            var client = new HttpClient();
            if (mServer.Contains("AppServer") && mServer.EndsWith("AppServer") && !mServer.EndsWith("/"))
            {
                mServer += "/";
            }
            Uri url;
            if (Uri.TryCreate(mServer, UriKind.Absolute, out url))
            {
                client.BaseAddress = url;
            }
            else
            {
                client.BaseAddress = new Uri("http://" + mServer + "/appserver/");
            }
            client.Timeout = TimeSpan.FromSeconds(mTimeout);
            // The bearer header is added only while a token is valid; Authenticate replaces it
            // with basic credentials on its own client.
            if (IsTokenValid())
            {
                client.DefaultRequestHeaders.Authorization = HttpClientHelper.CreateBearerAuthenticationHeaderValue(mTokenEntity.Token);
            }
            return client;
        }

        /// <summary>
        /// A 200 or 201 reply stores the token and writes it to the token file. A 202 or 204 reply
        /// passes ThrowRestExceptionIfNeeded without throwing, so the method returns and the token
        /// is left as it was.
        /// </summary>
        protected void Authenticate()
        {
            var url = GetAthenticationUrl();
            var client = CreateHttpClient();
            client.DefaultRequestHeaders.Authorization = HttpClientHelper.CreateBasicAuthenticationHeader(mUser, mPassword);
            var response = client.GetAsync(url).Result;
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                mTokenEntity = HttpClientHelper.Get<RestToken>(response);
                // Writing the token to disk lets later instances with the same DbSource and tenant
                // reuse it until it expires.
                File.WriteAllText(GetTokenFile(), Newtonsoft.Json.JsonConvert.SerializeObject(mTokenEntity));
            }
            else
            {
                ThrowRestExceptionIfNeeded(response);
            }
        }

        private string GetAthenticationUrl()
        {
            // With tenant 1 and DbSource "Main" this gives "api/Token/1/Main", resolved against
            // the client base address.
            return string.Format("api/Token/{0}/{1}",mIDCloud, mDbSource);
        }

        private string GetTokenFile()
        {
            // The folder is created on demand, so the file path is always valid for reading,
            // writing or deleting.
            var tempDir = Path.Combine(Path.GetTempPath(), "Pellarex");
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }

            // The name depends only on DbSource and tenant, for example "Main_1_resttoken.json",
            // so clients for different servers or users with the same pair share one file.
            return Path.Combine(tempDir, string.Format("{0}_{1}_resttoken.json", mDbSource, mIDCloud));
        }

        private bool IsTokenValid()
        {
            if (mTokenEntity == null)
            {
                var tokenFilePath = GetTokenFile();
                if (File.Exists(tokenFilePath))
                {
                    mTokenEntity = JsonConvert.DeserializeObject<RestToken>(File.ReadAllText(tokenFilePath));
                }
            }
            // ExpireDate is compared directly with UtcNow; DateTime comparison ignores Kind, so a
            // stored local time is treated as if it were UTC.
            return mTokenEntity != null && mTokenEntity.ExpireDate >= DateTime.UtcNow;
        }

        private void ThrowRestExceptionIfNeeded(HttpResponseMessage response)
        {
            // The exception is built first so it can carry the HTTP method and URI in Data, but it
            // is thrown only for failing statuses.
            var restException = new Exception("REST StatusCode: " + response.StatusCode.ToString());
            if (response.RequestMessage != null)
            {
                restException.Data.Add("Method", response.RequestMessage.Method.Method);
                if (response.RequestMessage.RequestUri != null)
                {
                    restException.Data.Add("Location",response.RequestMessage.RequestUri.ToString());
                }
            }
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // Clearing the token in memory and on disk makes the next call authenticate again
                // instead of reusing a rejected token.
                InvalidateToken();
                throw restException;
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // For a 400 reply, the response body is attached under the "response" key.
                var content = response.Content.ReadAsStringAsync().Result;
                restException.Data.Add("response", content);
                throw restException;
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                // For a 500 reply, the response body becomes the message and the status exception
                // becomes the inner exception.
                throw new Exception(HttpClientHelper.GetResponseContent(response), restException);
            }
            else if (response.StatusCode != HttpStatusCode.Accepted && response.StatusCode != HttpStatusCode.OK
                && response.StatusCode != HttpStatusCode.Created && response.StatusCode != HttpStatusCode.NoContent)
            {
                // Any status other than 200, 201, 202 or 204 throws here; those four return
                // normally.
                throw restException;
            }
        }

        private void RemoveTokenFile()
        {
            var tokenFilePath = GetTokenFile();
            if (File.Exists(tokenFilePath))
            {
                File.Delete(tokenFilePath);
            }
        }

        protected void InvalidateToken()
        {
            mTokenEntity = null;
            RemoveTokenFile();
        }

        /// <summary>
        /// When TResult is byte[], the raw body is returned; any other type is deserialized by
        /// HttpClientHelper.Get.
        /// </summary>
        protected TResult PostJson<TResult>(string json, string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.PostAsync(url, HttpClientHelper.CreateStringContent(json)).Result;
            ThrowRestExceptionIfNeeded(response);
            if (typeof (TResult) != typeof (byte[]))
            {
                return HttpClientHelper.Get<TResult>(response);
            }
            else
            {
               // The cast goes through object because C# cannot convert byte[] straight to an
               // unconstrained generic TResult.
               return (TResult) (object) HttpClientHelper.GetBinaryContent(response);
            }
        }

        /// <summary>
        /// Non-generic overload that returns the response body as an unparsed string.
        /// </summary>
        protected string PostJson(string json, string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.PostAsync(url, HttpClientHelper.CreateStringContent(json)).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.GetResponseContent(response);
        }

        /// <summary>
        /// Posts caller-built content as given; the result is handled the same way as in PostJson,
        /// with byte[] returned raw.
        /// </summary>
        protected TResult PostContent<TResult>(HttpContent content, string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.PostAsync(url, content).Result;
            ThrowRestExceptionIfNeeded(response);
            if (typeof(TResult) != typeof(byte[]))
            {
                return HttpClientHelper.Get<TResult>(response);
            }
            else
            {
                return (TResult)(object)HttpClientHelper.GetBinaryContent(response);
            }
        }

        /// <summary>
        /// The entity is serialized to JSON by CreateJsonContent, and the reply is deserialized to
        /// TResult.
        /// </summary>
        protected TResult PostEntity<TResult>(object entity, string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.PostAsync(url, HttpClientHelper.CreateJsonContent(entity)).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.Get<TResult>(response);
        }

        /// <summary>
        /// Blocks on Result like the other helpers and behaves the same as PostEntity.
        /// </summary>
        protected TResult PostEntityAsync<TResult>(object entity, string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.PostAsync(url, HttpClientHelper.CreateJsonContent(entity)).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.Get<TResult>(response);
        }

        protected TResult PutJson<TResult>(string json, string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.PutAsync(url, HttpClientHelper.CreateStringContent(json)).Result;
            client.CancelPendingRequests();
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.Get<TResult>(response);
        }

        protected TResult PutEntity<TResult>(object entity, string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.PutAsync(url, HttpClientHelper.CreateJsonContent(entity)).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.Get<TResult>(response);
        }

        protected T GetEntity<T>(string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.GetAsync(url).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.Get<T>(response);
        }

        /// <summary>
        /// Returns the body through GetAnonymous as an untyped object, with no target type.
        /// </summary>
        protected object GetEntityAnonymous(string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.GetAsync(url).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.GetAnonymous(response);
        }

        protected string GetJson(string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.GetAsync(url).Result;

            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.GetResponseContent(response);
        }

        /// <summary>
        /// Returns the raw body bytes with no deserialization.
        /// </summary>
        protected byte[] GetBytes(string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.GetAsync(url).Result;

            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.GetBinaryContent(response);
        }

        /// <summary>
        /// The DELETE reply body is deserialized to TResult, so a 204 reply passes the status check
        /// and is still handed to Get.
        /// </summary>
        protected TResult DeleteCore<TResult>(string url)
        {
            AuthenticateIfNeeded();
            var client = CreateHttpClient();
            var response = client.DeleteAsync(url).Result;

            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.Get<TResult>(response);
        }
    }
}
