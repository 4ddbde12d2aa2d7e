/*
 * Base class for clients of a REST application server. Every protected helper makes sure a bearer
 * token is at hand, builds a fresh HttpClient that carries it, sends the request synchronously,
 * and turns unwanted status codes into exceptions before reading the body. The token is kept in
 * mTokenEntity and, between runs, in a JSON file for each database source and cloud id.
 * IsTokenValid reloads that file while the field is empty, and a 401 reply deletes both copies so
 * that the next call authenticates again with Basic credentials.
 */
using System;
using System.IO;
using System.Net.Http;

namespace RestClient
{
    public abstract class AbstractRestClient
    {
        /// <summary>
        /// Stays null until it is loaded from the token file or fetched by Authenticate, and
        /// InvalidateToken resets it to null. An expired token stays here until Authenticate
        /// replaces it.
        /// </summary>
        private RestToken mTokenEntity;
        protected string mServer;
        protected string mUser;
        protected string mPassword;
        protected string mDbSource;
        protected int mIDCloud;
        /// <summary>
        /// Request timeout in seconds, applied to every client built here. For example, 30 gives
        /// TimeSpan.FromSeconds(30), while zero or a negative value is rejected by the
        /// HttpClient.Timeout setter.
        /// </summary>
        protected int mTimeout;

        protected AbstractRestClient(LoginInfo loginInfo)
        {
            mUser = loginInfo.User;
            mPassword = loginInfo.Password;
            mDbSource = loginInfo.DBSource;
            mIDCloud = loginInfo.IDCloud;
            mServer = loginInfo.Server;
            mTimeout = loginInfo.Timeout;
        }

        /// <summary>
        /// idCloud defaults to 1 and is part of both the token URL and the token file name.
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

        private void AuthenticateIfNeeded()
        {
            if (!IsTokenValid())
            {
                Authenticate();
            }
        }

        private HttpClient CreateHttpClient()
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri("http://" + mServer + "/appserver/");
            client.Timeout = TimeSpan.FromSeconds(mTimeout);

            // Calling IsTokenValid may load the token from disk as a side effect. A missing or
            // expired token leaves the request without an Authorization header.
            if (IsTokenValid())
                client.DefaultRequestHeaders.Authorization = HttpClientHelper.CreateBearerAuthenticationHeaderValue(mTokenEntity.Token);

            return client;
        }

        /// <summary>
        /// Only a 200 or 201 stores the token, both in memory and in the token file. Any other
        /// status goes to ThrowRestExceptionIfNeeded, so a 202 or 204 returns with no new token and
        /// every other code throws.
        /// </summary>
        protected void Authenticate()
        {
            string url = GetAthenticationUrl();
            HttpClient client = CreateHttpClient();

            // Replaces any bearer header that CreateHttpClient set, so the token request always
            // carries the user and password.
            client.DefaultRequestHeaders.Authorization = HttpClientHelper.CreateBasicAuthenticationHeader(mUser, mPassword);

            HttpResponseMessage response = client.GetAsync(url).Result;
            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Created)
            {
                mTokenEntity = HttpClientHelper.Get<RestToken>(response);
                File.WriteAllText(GetTokenFile(), Newtonsoft.Json.JsonConvert.SerializeObject(mTokenEntity));
            }
            else
                ThrowRestExceptionIfNeeded(response);

        }

        private string GetAthenticationUrl()
        {
            return string.Format("api/Token/{0}/{1}", this.mIDCloud, this.mDbSource);
        }

        /// <summary>
        /// The folder under LocalApplicationData is created on first use. The file name joins the
        /// source and the cloud id: source "DB1" with cloud 1 gives DB1_1_resttoken.json, so each
        /// pair keeps its own token.
        /// </summary>
        private string GetTokenFile()
        {
            string tokenDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pellarex");
            if (!Directory.Exists(tokenDirectory))
            {
                Directory.CreateDirectory(tokenDirectory);
            }

            return Path.Combine(tokenDirectory, string.Format("{0}_{1}_resttoken.json", this.mDbSource, this.mIDCloud));
        }

        /// <summary>
        /// The file is read only while the field is null, so an expired token already in memory is
        /// not reloaded from disk. A token whose ExpireDate equals UtcNow still counts as valid.
        /// </summary>
        private bool IsTokenValid()
        {
            if (mTokenEntity == null)
            {
                string tokenFile = GetTokenFile();
                if (File.Exists(tokenFile))
                    mTokenEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<RestToken>(File.ReadAllText(tokenFile));
            }

            return mTokenEntity != null && mTokenEntity.ExpireDate >= DateTime.UtcNow;
        }

        /// <summary>
        /// The exception carries the HTTP method and the request URI in Data when the response has
        /// them. Only Accepted, OK, Created and NoContent pass; a 404 throws the plain status
        /// exception, and so does a 206.
        /// </summary>
        private void ThrowRestExceptionIfNeeded(HttpResponseMessage response)
        {
            Exception ex = new Exception("REST StatusCode: " + response.StatusCode.ToString());

            if (response.RequestMessage != null)
            {
                ex.Data.Add("Method", response.RequestMessage.Method.Method);
                if (response.RequestMessage.RequestUri != null)
                    ex.Data.Add("Location", response.RequestMessage.RequestUri.ToString());
            }

            // The cached token and its file are dropped before throwing, so the next helper call
            // authenticates anew.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                InvalidateToken();
                throw ex;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                string errorContent = response.Content.ReadAsStringAsync().Result;
                ex.Data.Add("response", errorContent);
                throw ex;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                // A server error throws with the response body as the message and the status
                // exception as the inner exception.
                throw new Exception(HttpClientHelper.GetResponseContent(response), ex);
            }
            else if (response.StatusCode != System.Net.HttpStatusCode.Accepted && response.StatusCode != System.Net.HttpStatusCode.OK
                && response.StatusCode != System.Net.HttpStatusCode.Created && response.StatusCode != System.Net.HttpStatusCode.NoContent)
            {
                throw ex;
            }
        }

        private void RemoveTokenFile()
        {
            string tokenFile = GetTokenFile();
            if (File.Exists(tokenFile))
                File.Delete(tokenFile);
        }

        protected void InvalidateToken()
        {
            mTokenEntity = null;
            RemoveTokenFile();
        }

        /// <summary>
        /// Authentication must run before CreateHttpClient, or the new client would lack the bearer
        /// header. When TResult is byte[], the body is returned raw; the cast goes through object
        /// because byte[] cannot be converted directly to an open TResult.
        /// </summary>
        protected TResult PostJson<TResult>(string json, string url)
        {
            AuthenticateIfNeeded();
            var response = CreateHttpClient().PostAsync(url, HttpClientHelper.CreateStringContent(json)).Result;
            ThrowRestExceptionIfNeeded(response);

            if (typeof(TResult) != typeof(byte[]))
            {
                return HttpClientHelper.Get<TResult>(response);
            }

            return (TResult)(object)HttpClientHelper.GetBinaryContent(response);
        }

        protected string PostJson(string json, string url)
        {
            AuthenticateIfNeeded();
            var response = CreateHttpClient().PostAsync(url, HttpClientHelper.CreateStringContent(json)).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.GetResponseContent(response);
        }

        protected TResult PostContent<TResult>(HttpContent content, string url)
        {
            AuthenticateIfNeeded();
            var response = CreateHttpClient().PostAsync(url, content).Result;
            ThrowRestExceptionIfNeeded(response);

            if (typeof(TResult) != typeof(byte[]))
            {
                return HttpClientHelper.Get<TResult>(response);
            }

            return (TResult)(object)HttpClientHelper.GetBinaryContent(response);
        }

        protected TResult PostEntity<TResult>(object entity, string url)
        {
            AuthenticateIfNeeded();
            var response = CreateHttpClient().PostAsync(url, HttpClientHelper.CreateJsonContent(entity)).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.Get<TResult>(response);
        }

        protected TResult PutJson<TResult>(string json, string url)
        {
            AuthenticateIfNeeded();
            var response = CreateHttpClient().PutAsync(url, HttpClientHelper.CreateStringContent(json)).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.Get<TResult>(response);
        }

        protected TResult PutEntity<TResult>(object entity, string url)
        {
            AuthenticateIfNeeded();
            var response = CreateHttpClient().PutAsync(url, HttpClientHelper.CreateJsonContent(entity)).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.Get<TResult>(response);
        }

        protected T GetEntity<T>(string url)
        {
            AuthenticateIfNeeded();
            var response = CreateHttpClient().GetAsync(url).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.Get<T>(response);
        }

        protected string GetJson(string url)
        {
            AuthenticateIfNeeded();
            var response = CreateHttpClient().GetAsync(url).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.GetResponseContent(response);
        }

        protected byte[] GetBytes(string url)
        {
            AuthenticateIfNeeded();
            var response = CreateHttpClient().GetAsync(url).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.GetBinaryContent(response);
        }

        protected TResult DeleteCore<TResult>(string url)
        {
            AuthenticateIfNeeded();
            var response = CreateHttpClient().DeleteAsync(url).Result;
            ThrowRestExceptionIfNeeded(response);

            return HttpClientHelper.Get<TResult>(response);
        }
    }
}
