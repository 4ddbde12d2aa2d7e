/*
 * Downloads an uploaded attachment by tenant, database source and file id, and returns its file
 * name, media type and bytes as a FileEntity. Each attempt uses a fresh client with a 240-second
 * timeout. Exceptions lead to a wait and a retry, while completed responses go to
 * HttpClientHelper.ThrowRestExceptionIfAny.
 */
using Pellarex.EstroAF.Core;
using OnlineGateway.Entity;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;

namespace OnlineGateway
{
    class ServiziOnlineApiClient
    {
        private string mBaseUrl;

        public ServiziOnlineApiClient(string baseUrl)
        {
            mBaseUrl = baseUrl;
        }

        public FileEntity DownloadFile(int idTenant, string dbSource, string uploadedFileId)
        {
            var url = $"UploadFile/read-attachment/{idTenant}/{dbSource}/{uploadedFileId}";

            HttpResponseMessage response = DownloadFileWithRetry(url, 0);
            HttpClientHelper.ThrowRestExceptionIfAny(response);

            string fileName = response.Content.Headers.ContentDisposition.FileName;
            string contentType = response.Content.Headers.ContentType.MediaType;
            byte[] contents = response.Content.ReadAsByteArrayAsync().Result;

            return new FileEntity
            {
                Name = fileName,
                ContentType = contentType,
                Contents = contents
            };
        }

        private HttpResponseMessage DownloadFileWithRetry(string url, int count = 0)
        {
            try
            {
                using (HttpClient httpClient = CreateHttpClient())
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, url);

                    // SendAsync buffers the body by default, so the response stays readable after
                    // the client is disposed.
                    return httpClient.SendAsync(request).Result;
                }
            }
            catch
            {
                // Starting at count 0, a retry happens while count is below 120. That allows at
                // most 121 attempts with 120 one-minute pauses, two hours of waiting, before the
                // last exception is rethrown.
                if (count < 120)
                {
                    Thread.Sleep(60000);
                    return DownloadFileWithRetry(url, count = count + 1);
                }
                else
                {
                    throw;
                }
            }
        }

        private HttpClient CreateHttpClient()
        {
            var httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(mBaseUrl, UriKind.Absolute);
            httpClient.Timeout = TimeSpan.FromSeconds(240);
            return httpClient;
        }
    }
}
