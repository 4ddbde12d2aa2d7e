/*
 * Builds HTTP request bodies and Authorization headers, reads response bodies as text, bytes or
 * JSON-deserialized objects, and turns selected error statuses into RestException. Each reader
 * blocks on the asynchronous content task through Result, so the call waits until the whole body
 * is buffered. JSON goes through JsonHelper, using the caller's options when writing and null
 * options when reading.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Pellarex.EstroAF.Core
{
	public static class HttpClientHelper
	{
		public static HttpContent CreateJsonContent(object obj, JsonHelperOptions options = null)
		{
			return new StringContent(JsonHelper.Serialize(obj, options), Encoding.UTF8, "application/json");
		}

		public static AuthenticationHeaderValue CreateBearerAuthenticationHeaderValue(string tokenValue)
		{
			return new AuthenticationHeaderValue("Bearer", tokenValue);
		}

		public static AuthenticationHeaderValue CreateBasicAuthenticationHeader(string user, string password)
		{
			// Credentials are joined as user:password, encoded as ASCII and then Base64; for user
			// a and password b the value is YTpi. Characters outside ASCII become question marks
			// before encoding.
			return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", user, password))));
		}

		public static string GetResponseContent(HttpResponseMessage response)
		{
			return response.Content.ReadAsStringAsync().Result;
		}

		public static T Get<T>(HttpResponseMessage response)
		{
			return JsonHelper.Deserialize<T>(response.Content.ReadAsStringAsync().Result, null);
		}

		public static byte[] GetBinaryContent(HttpResponseMessage response)
		{
			return response.Content.ReadAsByteArrayAsync().Result;
		}

		public static HttpContent CreateStringContent(string content)
		{
			return new StringContent(content, Encoding.UTF8, "application/json");
		}

        /// <summary>
        /// Only 401, 400 and 500 throw. Every other status returns normally, including other
        /// failures such as 404. The exception carries the request method and URI when the response
        /// still references its request, and for 400 and 500 it also carries the response body.
        /// </summary>
        public static void ThrowRestExceptionIfAny(HttpResponseMessage response)
        {
            // The exception is built before the status checks so that the request details are
            // attached whichever branch throws.
            var exception = new RestException(response.StatusCode);
            if(response.RequestMessage != null)
            {
                exception.AddInfo("Method", response.RequestMessage.Method.Method);
                if(response.RequestMessage.RequestUri != null)
                {
                    exception.AddInfo("Location", response.RequestMessage.RequestUri.ToString());
                }
            }
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw exception;
            }
            if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                var content = response.Content.ReadAsStringAsync().Result;
                exception.AddInfo("response", content);
                throw exception;
            }
            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                var content = GetResponseContent(response);
                exception.AddInfo("DumpError", content);
                throw exception;
            }
            return;
        }
    }
}
