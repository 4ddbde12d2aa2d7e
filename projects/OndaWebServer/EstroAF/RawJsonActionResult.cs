/*
 * Wraps an already serialized JSON string as a 200 response with content type application/json, so
 * the Web API formatters never encode it a second time.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;

namespace Pellarex.EstroAF
{
    public class RawJsonActionResult : IHttpActionResult
    {
        private readonly string _jsonString;

        public RawJsonActionResult(string jsonString)
        {
            _jsonString = jsonString;
        }

        /// <summary>
        /// The string is sent as it is, without parsing. The response task is already complete when
        /// it is returned, because nothing here awaits.
        /// </summary>
        public Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
        {
            var response = new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(_jsonString)
            };

            // Imposta l'intestazione Content-Type come application/json
            response.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");

            return Task.FromResult(response);
        }
    }

}
