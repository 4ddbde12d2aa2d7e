/*
 * Wraps Newtonsoft.Json and HttpClient types so REST clients can turn objects into JSON request
 * bodies, build Bearer or Basic authorization headers, and read response bodies back as strings,
 * typed objects, untyped JSON or bytes. Every serialize and deserialize path uses the settings
 * from GetJsonSettings, so dates are written in ISO form as UTC and DateTime.MinValue becomes JSON
 * null in both directions. The read helpers block on .Result until the body has been read.
 * ThrowRestExceptionIfAny raises only for 401, 400 and 500, and returns without effect for every
 * other status.
 */
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http.Headers;

namespace RestClientExecutables
{
    public static class HttpClientHelper
    {
        public static String SerializeDTO(Object DTO)
        {
            return JsonConvert.SerializeObject(DTO, GetJsonSettings());
        }

        public static HttpContent CreateJsonContent(object obj)
        {
            return new StringContent(JsonConvert.SerializeObject(obj, GetJsonSettings()), Encoding.UTF8, "application/json");
        }
        
        public static AuthenticationHeaderValue CreateBearerAuthenticationHeaderValue(string tokenValue)
        {
            return new AuthenticationHeaderValue("Bearer", tokenValue);
        }

        public static AuthenticationHeaderValue CreateBasicAuthenticationHeader(string user, string password)
        {
            // Encodes "user:password" as ASCII and then Base64, so user "a" and password "b" give
            // "YTpi"; ASCII encoding replaces characters outside ASCII with '?'.
            return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(ASCIIEncoding.ASCII.GetBytes(String.Format("{0}:{1}", user, password))));
        }

        public static string GetResponseContent(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        public static T Get<T>(HttpResponseMessage response)
        {
            // Reads the whole body as text and deserializes it with the shared settings, so a JSON
            // null date arrives as DateTime.MinValue.
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result, GetJsonSettings());
        }

        public static object GetAnonymous(HttpResponseMessage response)
        {
            return JsonConvert.DeserializeObject(response.Content.ReadAsStringAsync().Result, GetJsonSettings());
        }

        public static byte[] GetBinaryContent(HttpResponseMessage response)
        {
            return response.Content.ReadAsByteArrayAsync().Result;
        }

        public static HttpContent CreateStringContent(string content)
        {
            // Unlike CreateJsonContent, the string is sent unchanged, so it must already be JSON
            // to match the declared content type.
            return new StringContent(content, Encoding.UTF8, "application/json");
        }

        public static void ThrowRestExceptionIfAny(HttpResponseMessage response)
        {
            // The exception is built before the status check so that the request method and URI
            // can be attached under Data in all three throwing cases; when no case matches, it is
            // simply discarded.
            var restException = new Exception(string.Format("REST StatusCode: {0}", response.StatusCode));
            if (response.RequestMessage != null)
            {
                restException.Data.Add("Method", response.RequestMessage.Method);
                if (response.RequestMessage.RequestUri != null)
                {
                    restException.Data.Add("Location", response.RequestMessage.RequestUri.ToString());
                }
            }
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw restException;
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // For 400 the body goes under the "response" key; for 500 it goes under
                // "DumpError" instead.
                var content = response.Content.ReadAsStringAsync().Result;
                restException.Data.Add("response", content);
                throw restException;
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                var dumpError = GetResponseContent(response);
                restException.Data.Add("DumpError", dumpError);
                throw restException;
            }
        }

        private static JsonSerializerSettings GetJsonSettings()
        {
            // A new settings object is built on each call, so nothing is shared between
            // serializations.
            var jsonSettings = new JsonSerializerSettings();
            jsonSettings.Converters = new[] { new MinDateTimeConverter() };
            jsonSettings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            jsonSettings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            jsonSettings.Formatting = Formatting.Indented;
            return jsonSettings;

        }

    }
}
