/*
 * Wraps authenticated REST calls to the vision server. Every verb method follows the same
 * sequence. First it authenticates if the base class says it is needed. Then it sends the request
 * through the base class's HttpClient and passes the response to
 * HttpClientHelper.ThrowRestExceptionIfAny. Finally it returns the response to the caller without
 * disposing it.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using OnlineGateway.Entity;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace OnlineGateway
{
    public class OnlineGatewayControllerProxy : AbstractControllerProxy
    {
        public OnlineGatewayControllerProxy(VisionServerParameters visionParameters, Dictionary<string, RestToken> tokenDictionary) : base(visionParameters, tokenDictionary)
        {
            // BaseUrl is taken from the ServerUrl of the same parameters that the base constructor
            // receives.
            this.BaseUrl = visionParameters.ServerUrl;
        }

        public async Task<HttpResponseMessage> Get(string url)
        {
            await AuthenticateIfNeeded();

            HttpResponseMessage httpResponseMessage = await base.GetHttpClient().GetAsync(url);

            // The response goes through the helper before it is returned, so callers only get
            // responses the helper lets through.
            HttpClientHelper.ThrowRestExceptionIfAny(httpResponseMessage);

            return httpResponseMessage;
        }

        public async Task<HttpResponseMessage> Post(string url, string json)
        {
            await AuthenticateIfNeeded();

            HttpResponseMessage httpResponseMessage = await base.GetHttpClient().PostAsync(url, HttpClientHelper.CreateStringContent(json));

            HttpClientHelper.ThrowRestExceptionIfAny(httpResponseMessage);

            return httpResponseMessage;
        }



        /// <summary>
        /// Uploads one file as multipart/form-data in a single part named "file", with the entity's
        /// Name as the file name and its Contents as the body.
        /// </summary>
        public async Task<HttpResponseMessage> Post(string url, FileEntity file)
        {
            await AuthenticateIfNeeded();

            HttpClient httpClient = GetHttpClient();

            var content = new MultipartFormDataContent();
  
            var fileContent = new ByteArrayContent(file.Contents);
            // MediaTypeHeaderValue.Parse throws FormatException when ContentType is not a valid
            // media type, and this happens before any request is sent.
            fileContent.Headers.ContentType = MediaTypeHeaderValue.Parse(file.ContentType);

            content.Add(fileContent, "file", file.Name);

            HttpResponseMessage httpResponseMessage = await httpClient
                .PostAsync(url, content);

            HttpClientHelper.ThrowRestExceptionIfAny(httpResponseMessage);

            return httpResponseMessage;
        }

        public async Task<HttpResponseMessage> Put(string url, string json)
        {
            await AuthenticateIfNeeded();

            var httpResponseMessage = await base.GetHttpClient().PutAsync(url, HttpClientHelper.CreateStringContent(json));

            HttpClientHelper.ThrowRestExceptionIfAny(httpResponseMessage);

            return httpResponseMessage;
        }

        public async Task<HttpResponseMessage> Delete(string url)
        {
            await AuthenticateIfNeeded();

            var httpResponseMessage = await base.GetHttpClient().DeleteAsync(url);

            HttpClientHelper.ThrowRestExceptionIfAny(httpResponseMessage);

            return httpResponseMessage;
        }

    }
}
