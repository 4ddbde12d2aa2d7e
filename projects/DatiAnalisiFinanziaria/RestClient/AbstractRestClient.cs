using System;
using System.Net;
using System.IO;
using System.Net.Http;

namespace RestClient
{
    public abstract class AbstractRestClient
    {
        /// <summary>
        /// Null until IsTokenValid loads the file or Authenticate gets a token; InvalidateToken
        /// sets it back to null.
        /// </summary>
        private RestToken mTokenEntity;
        protected string mServer;
        protected string mUser;
        protected string mPassword;
        protected string mDbSource;
        protected int mIDCloud;
        protected int mTimeout;
        /// <summary>
        /// This field has no initializer, so it is false unless a constructor sets it, and both
        /// constructors do.
        /// </summary>
        protected bool mIncludiPowerBI;

        /// <summary>
        /// These initial true values are always overwritten, because both constructors assign every
        /// flag.
        /// </summary>
        protected bool mIncludiDefinitive = true;
        protected bool mIncludiProvvisorie = true;
        protected bool mIncludiDocNonRegistrati = true;
        protected bool mIncludiPrevisionali = true;
        protected bool mIncludiDistinteAnticipi = true;

        protected AbstractRestClient(LoginInfo loginInfo)
        {
            mUser = loginInfo.User;
            mPassword = loginInfo.Password;
            mDbSource = loginInfo.DBSource;
            mIDCloud = loginInfo.IDCloud;
            mServer = loginInfo.Server;
            mTimeout = loginInfo.Timeout;
            mIncludiDefinitive = loginInfo.IncludiDefinitive;
            mIncludiProvvisorie = loginInfo.IncludiProvvisorie;
            mIncludiDocNonRegistrati = loginInfo.IncludiDocNoRegistrati;
            mIncludiPrevisionali = loginInfo.IncludiPrevisionali;
            mIncludiDistinteAnticipi = loginInfo.IncludiDistinteAnticipi;
            mIncludiPowerBI = loginInfo.IncludiPowerBI;
        }

        /// <summary>
        /// Only the first five arguments are required. A call with just those gives cloud 1, every
        /// Includi flag true, and PowerBI false.
        /// </summary>
        protected AbstractRestClient(string server, string user, string password, string dbsource, int timeout, int idCloud = 1,  bool includiDefinitive = true, bool includiProvvisorie = true, bool includiDocNonRegistrati = true, bool includiPrevisionali = true, bool includiDistinteanticipi = true, bool includiPowerBI = false, bool eliminaDati = false)
        {
            mUser = user;
            mPassword = password;
            mDbSource = dbsource;
            mIDCloud = idCloud;
            mServer = server;
            mTimeout = timeout;
            mIncludiDefinitive = includiDefinitive;
            mIncludiProvvisorie = includiProvvisorie;
            mIncludiDocNonRegistrati = includiDocNonRegistrati;
            mIncludiPrevisionali = includiPrevisionali;
            mIncludiDistinteAnticipi = includiDistinteanticipi;
            mIncludiPowerBI = includiPowerBI;
        }

        private void AuthenticateIfNeeded()
        {
            if (!IsTokenValid())
            {
                Authenticate();
            }
        }

        /// <summary>
        /// mTimeout is in seconds, so 60 gives one minute. The bearer header is added only while
        /// the token is unexpired; otherwise the request goes out with no Authorization header.
        /// </summary>
        private HttpClient CreateHttpClient()
        {
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri("http://" + mServer + "/appserver/");
            client.Timeout = TimeSpan.FromSeconds(mTimeout);
            if (IsTokenValid())
            {
                client.DefaultRequestHeaders.Authorization = HttpClientHelper.CreateBearerAuthenticationHeaderValue(mTokenEntity.Token);
            }
            return client;
        }


        /// <summary>
        /// Requests api/Token/{cloud}/{source} with Basic credentials; cloud 1 and source "DB1"
        /// give api/Token/1/DB1. A 200 or 201 body becomes the token and is written to the token
        /// file. Other codes go to ThrowRestExceptionIfNeeded, which lets 202 and 204 pass with the
        /// token unchanged.
        /// </summary>
        protected void Authenticate()
        {
            string athenticationUrl = GetAthenticationUrl();
            HttpClient client = CreateHttpClient();
            // Overrides the bearer header that CreateHttpClient may have set from the old token.
            client.DefaultRequestHeaders.Authorization = HttpClientHelper.CreateBasicAuthenticationHeader(mUser, mPassword);
            HttpResponseMessage response = client.GetAsync(athenticationUrl).Result;
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                mTokenEntity = HttpClientHelper.Get<RestToken>(response);
                File.WriteAllText(GetTokenFile(), Newtonsoft.Json.JsonConvert.SerializeObject(mTokenEntity));
            }
            else
            {
                ThrowRestExceptionIfNeeded(response);
            }
        }

        private string GetAthenticationUrl()
        {
            return string.Format("api/Token/{0}/{1}", mIDCloud, mDbSource);
        }

        /// <summary>
        /// Creates the folder under LocalApplicationData when it is missing, then names the file
        /// after the source and cloud. Source DB1 with cloud 1 gives DB1_1_resttoken.json.
        /// </summary>
        private string GetTokenFile()
        {
            string baseFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pellarex");
            if (!Directory.Exists(baseFolder))
            {
                Directory.CreateDirectory(baseFolder);
            }
            return System.IO.Path.Combine(baseFolder, string.Format("{0}_{1}_resttoken.json", mDbSource, mIDCloud));
        }

        /// <summary>
        /// The file is loaded only when nothing is in memory. ExpireDate is compared with UtcNow,
        /// and a token counts as valid up to and including that instant.
        /// </summary>
        private bool IsTokenValid()
        {
            if (mTokenEntity == null)
            {
                string file = GetTokenFile();
                if (System.IO.File.Exists(file))
                {
                    mTokenEntity = Newtonsoft.Json.JsonConvert.DeserializeObject<RestToken>(System.IO.File.ReadAllText(file));
                }
            }
            return mTokenEntity != null && mTokenEntity.ExpireDate >= DateTime.UtcNow;
        }



        /// <summary>
        /// Adds the request method and URI to ex.Data when they are present, then throws for every
        /// status outside 200, 201, 202 and 204.
        /// </summary>
        private void ThrowRestExceptionIfNeeded(HttpResponseMessage response)
        {
            Exception ex = new Exception("REST StatusCode: " + response.StatusCode.ToString());
            if (response.RequestMessage != null)
            {
                ex.Data.Add("Method", response.RequestMessage.Method.Method);
                if (response.RequestMessage.RequestUri != null)
                {
                    ex.Data.Add("Location", response.RequestMessage.RequestUri.ToString());
                }
            }

            // Removing the token before throwing makes the next request start with a fresh
            // Authenticate.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                InvalidateToken();
                throw ex;
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // A bad request keeps the body under the "response" key of ex.Data, because the
                // message carries only the status.
                string responseAsString = response.Content.ReadAsStringAsync().Result;
                ex.Data.Add("response", responseAsString);
                throw ex;
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                // Throws a new exception whose message is the response body, wrapping the status
                // exception.
                throw new Exception(HttpClientHelper.GetResponseContent(response), ex);
            }
            else if (response.StatusCode != HttpStatusCode.Accepted && response.StatusCode != HttpStatusCode.OK
                && response.StatusCode != HttpStatusCode.Created && response.StatusCode != HttpStatusCode.NoContent)
            {
                throw ex;
            }
        }

        private void RemoveTokenFile()
        {
            string tokenFilePath = GetTokenFile();
            if (System.IO.File.Exists(tokenFilePath))
            {
                System.IO.File.Delete(tokenFilePath);
            }
        }

        protected void InvalidateToken()
        {
            mTokenEntity = null;
            RemoveTokenFile();
        }

        /// <summary>
        /// AuthenticateIfNeeded runs before CreateHttpClient so that the client is built with the
        /// new token. A byte[] TResult is read as raw bytes; every other type goes through
        /// HttpClientHelper.Get.
        /// </summary>
        protected TResult PostJson<TResult>(string json, string url)
        {
            AuthenticateIfNeeded();
            HttpResponseMessage response = CreateHttpClient().PostAsync(url, HttpClientHelper.CreateStringContent(json)).Result;
            ThrowRestExceptionIfNeeded(response);
            if (typeof(TResult) != typeof(byte[]))
            {
                return HttpClientHelper.Get<TResult>(response);
            }
            return (TResult)(object)HttpClientHelper.GetBinaryContent(response);
        }

        /// <summary>
        /// This overload returns the body text instead of a typed result.
        /// </summary>
        protected string PostJson(string json, string url)
        {
            AuthenticateIfNeeded();
            HttpResponseMessage response = CreateHttpClient().PostAsync(url, HttpClientHelper.CreateStringContent(json)).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.GetResponseContent(response);
        }

        /// <summary>
        /// Posts content built by the caller without changing it.
        /// </summary>
        protected TResult PostContent<TResult>(HttpContent content, string url)
        {
            AuthenticateIfNeeded();
            HttpResponseMessage response = CreateHttpClient().PostAsync(url, content).Result;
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
            HttpResponseMessage response = CreateHttpClient().PostAsync(url, HttpClientHelper.CreateJsonContent(entity)).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.Get<TResult>(response);
        }

        protected TResult PutJson<TResult>(string json, string url)
        {
            AuthenticateIfNeeded();
            HttpResponseMessage response = CreateHttpClient().PutAsync(url, HttpClientHelper.CreateStringContent(json)).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.Get<TResult>(response);
        }

        protected TResult PutEntity<TResult>(object entity, string url)
        {
            AuthenticateIfNeeded();
            HttpResponseMessage response = CreateHttpClient().PutAsync(url, HttpClientHelper.CreateJsonContent(entity)).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.Get<TResult>(response);
        }

        /// <summary>
        /// Every helper follows the same order: authenticate, build the client, send, check the
        /// status, then read the body.
        /// </summary>
        protected T GetEntity<T>(string url)
        {
            AuthenticateIfNeeded();
            HttpResponseMessage response = CreateHttpClient().GetAsync(url).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.Get<T>(response);
        }
            
        protected string GetJson(string url)
        {
            AuthenticateIfNeeded();
            HttpResponseMessage response = CreateHttpClient().GetAsync(url).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.GetResponseContent(response);
        }

        protected byte[] GetBytes(string url)
        {
            AuthenticateIfNeeded();
            HttpResponseMessage response = CreateHttpClient().GetAsync(url).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.GetBinaryContent(response);
        }

        protected TResult DeleteCore<TResult>(string url)
        {
            AuthenticateIfNeeded();
            HttpResponseMessage response = CreateHttpClient().DeleteAsync(url).Result;
            ThrowRestExceptionIfNeeded(response);
            return HttpClientHelper.Get<TResult>(response);
        }

    }
}
