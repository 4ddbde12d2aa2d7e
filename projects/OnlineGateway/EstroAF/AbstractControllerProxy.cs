/*
 * Gets and caches bearer tokens for the server described by VisionServerParameters, and hands out
 * HttpClient instances that carry them. A token is kept both in a per-instance field and in a
 * dictionary supplied by the caller. Proxies that share that dictionary and the same server,
 * tenant, database source and user therefore reuse one token. AuthenticateIfNeeded asks for a new
 * token with basic credentials when IsTokenValid finds none, and GetHttpClient then attaches it.
 * Error responses become exceptions that carry request details, and a 401 drops the cached token.
 */
using Pellarex.EstroAF.Core;
using OnlineGateway.Entity;
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Pellarex.EstroAF
{
    public abstract class AbstractControllerProxy
    {
        protected string BaseUrl { get; set; }

        private readonly VisionServerParameters mVisionParameters;
        /// <summary>
        /// Shared with the caller; entries are keyed by GetTokenKey, written by Authenticate and
        /// removed by InvalidateToken.
        /// </summary>
        private readonly Dictionary<string, RestToken> mTokenDictionary;

        private RestToken mTokenEntity;
        protected string mUser;
        protected string mPassword;
        protected string mDbSource;
        protected int mIDCloud;

        protected AbstractControllerProxy(VisionServerParameters VisionParameter, Dictionary<string, RestToken> TokenDictionary)
        {
            mVisionParameters = VisionParameter;
            mTokenDictionary = TokenDictionary;
        }

        /// <summary>
        /// Builds a new client on every call. The bearer header is added only when a current token
        /// is held, so AuthenticateIfNeeded must finish first for a request to carry credentials.
        /// </summary>
        public HttpClient GetHttpClient()
        {
            HttpClient ohttpclient = new HttpClient { BaseAddress = new Uri(mVisionParameters.ServerUrl) };

            if (IsTokenValid())
            {
                ohttpclient.DefaultRequestHeaders.Authorization = HttpClientHelper.CreateBearerAuthenticationHeaderValue(mTokenEntity.Token);
            }

            return ohttpclient;
        }

        public async Task AuthenticateIfNeeded()
        {
            if (!IsTokenValid())
            {
                await Authenticate();
            }
        }

        private async Task Authenticate()
        {
            // The client is reused here only for its base address; any bearer header it carries is
            // replaced by the basic header set below.
            HttpClient myHttpClient = GetHttpClient();

            myHttpClient.DefaultRequestHeaders.Authorization = null;

            string url = $"api/Token/{mVisionParameters.IdTenant}/{mVisionParameters.DbSource}";

            myHttpClient.DefaultRequestHeaders.Add("X-VisionSource", "ONLINEGATEWAY");
            if (!string.IsNullOrWhiteSpace(mVisionParameters.CloudUserName))
            {
                myHttpClient.DefaultRequestHeaders.Add("X-CloudUserName", mVisionParameters.CloudUserName);
            }

            myHttpClient.DefaultRequestHeaders.Authorization = HttpClientHelper.CreateBasicAuthenticationHeader(mVisionParameters.UserName, Base64Helper.Decrypt(mVisionParameters.Password));

            HttpResponseMessage oResponseMessage = await myHttpClient.GetAsync(url);

            // On 200 or 201 the token goes into the field and the shared dictionary, so later
            // proxies with the same key skip authentication.
            if (oResponseMessage.StatusCode == HttpStatusCode.OK || oResponseMessage.StatusCode == HttpStatusCode.Created)
            {
                mTokenEntity = HttpClientHelper.Get<RestToken>(oResponseMessage);
                mTokenDictionary[GetTokenKey()] = mTokenEntity;
            }
            else
            {
                ThrowRestExceptionIfNeeded(oResponseMessage);
            }
        }

        private RestToken GetTokenFile()
        {
            string lTokenKey = GetTokenKey();
            if (mTokenDictionary.ContainsKey(lTokenKey))
            {
                return mTokenDictionary[lTokenKey];
            }

            return null;
        }

        private string GetTokenKey()
        {
            // Example: ServerUrl "srv/", IdTenant 5, DbSource "X" and UserName "u" give
            // "srv/5-X-u"; no separator is placed between the URL and the tenant.
            return string.Format("{0}{1}-{2}-{3}", mVisionParameters.ServerUrl, mVisionParameters.IdTenant, mVisionParameters.DbSource, mVisionParameters.UserName);
        }

        private bool IsTokenValid()
        {
            if (null == mTokenEntity)
            {
                mTokenEntity = GetTokenFile();
            }

            // Valid while ExpireDate is not earlier than DateTime.UtcNow.ToIt(). If the dictionary
            // has no entry, the field stays null, and the next call looks the token up again.
            return ((mTokenEntity != null) && (mTokenEntity.ExpireDate >= DateTime.UtcNow.ToIt()));
        }

        private void ThrowRestExceptionIfNeeded(HttpResponseMessage response)
        {
            var exception = new Exception("REST StatusCode: " + response.StatusCode);

            if (response.RequestMessage != null)
            {
                exception.AddInfo("Method", response.RequestMessage.Method);
                if (response.RequestMessage.RequestUri != null)
                {
                    exception.AddInfo("Location", response.RequestMessage.RequestUri.ToString());
                }
            }

            // Clearing the token from the field and the dictionary before throwing makes the next
            // AuthenticateIfNeeded fetch a fresh one.
            if (response.StatusCode == HttpStatusCode.Unauthorized) // Unauthorized
            {
                InvalidateToken();
                throw exception;
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                var responseContent = response.Content.ReadAsStringAsync().Result;
                exception.AddInfo("response", responseContent);
                throw exception;
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError) // InternalServerError
            {
                // For a 500, the response content becomes the message of a new exception, which
                // wraps the one holding the status and request details.
                throw new Exception(HttpClientHelper.GetResponseContent(response), exception);
            }
            else if (response.StatusCode != HttpStatusCode.Accepted && response.StatusCode != HttpStatusCode.OK)
            {
                // Any other status except 200 and 202 throws; 200 and 202 return without an
                // exception.
                throw exception;
            }
        }

        private void RemoveTokenFile()
        {
            mTokenDictionary.Remove(GetTokenKey());
        }

        protected void InvalidateToken()
        {
            mTokenEntity = null;
            RemoveTokenFile();
        }

        protected string GetAbsolutePath(string relativePath)
        {
            var assemblyFolder = AppDomain.CurrentDomain.BaseDirectory;
            // Path.Combine does not resolve the ".." segments, so the result keeps them literally.
            return Path.Combine(assemblyFolder, @"..\..", relativePath);
        }
    }

    public class RestToken
    {
        public DateTime ExpireDate { get; set; }
        public string Token { get; set; }

        public RestToken()
        {

        }
    }
}
