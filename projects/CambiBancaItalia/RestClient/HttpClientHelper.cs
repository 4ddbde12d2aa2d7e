/*
 * Shared HTTP helpers for the REST clients: they build JSON, string and authorization content for
 * requests and read responses back as text, bytes or typed objects. JSON uses one settings recipe
 * in both directions (ISO dates, local time zone, indented output, plus MinDateTimeConverter), so
 * DateTime.MinValue and JSON null stand for each other. Every read blocks on .Result instead of
 * awaiting, which keeps callers synchronous.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace RestClient
{
    public static class HttpClientHelper
    {
        public static HttpContent CreateJsonContent(object obj)
        {
            // Serialised with the same settings that Get<T> uses, so dates written here read back
            // the same way.
            return new StringContent(JsonConvert.SerializeObject(obj, GetJsonSettings()), Encoding.UTF8, "application/json");
        }

        public static AuthenticationHeaderValue CreateBearerAuthenticationHeaderValue(string tokenValue)
        {
            return new AuthenticationHeaderValue("Bearer", tokenValue);
        }

        public static AuthenticationHeaderValue CreateBasicAuthenticationHeader(string user, string password)
        {
            // The credentials are joined as user:password and Base64-encoded; for user "a" and
            // password "b" the header value is Basic YTpi. ASCII encoding turns any non-ASCII
            // character into a question mark before encoding.
            return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", user, password))));
        }

        public static string GetResponseContent(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        public static T Get<T>(HttpResponseMessage response)
        {
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result, GetJsonSettings());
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
        /// Throws only for 401, 400 and 500, and attaches the request method and URI when they are
        /// known; any other status returns without throwing.
        /// </summary>
        public static void ThrowRestExceptionIfAny(HttpResponseMessage response)
        {
            Exception ex = new Exception(string.Format("REST StatusCode: {0}", response.StatusCode));

            if (response.RequestMessage != null)
            {
                ex.Data.Add("Method", response.RequestMessage.Method);
                if (response.RequestMessage.RequestUri != null)
                    ex.Data.Add("Location", response.RequestMessage.RequestUri.ToString());
            }

            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                throw ex;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                // For 400 the body is stored under the key "response", and for 500 under
                // "DumpError"; the exception message itself holds only the status code.
                string errorContent = response.Content.ReadAsStringAsync().Result;
                ex.Data.Add("response", errorContent);
                throw ex;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.InternalServerError)
            {
                string dumpError = GetResponseContent(response);
                ex.Data.Add("DumpError", dumpError);
                throw ex;
            }
        }

        /// <summary>
        /// A new settings object is built on every call, so no serializer state is shared between
        /// requests.
        /// </summary>
        private static JsonSerializerSettings GetJsonSettings()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Converters = new List<JsonConverter> { new MinDateTimeConverter() };
            settings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            settings.DateTimeZoneHandling = DateTimeZoneHandling.Local;
            settings.Formatting = Formatting.Indented;
            return settings;
        }
    }

    /// <summary>
    /// Maps between DateTime.MinValue and JSON null: reading a null token yields MinValue, and
    /// writing MinValue produces null instead of 0001-01-01.
    /// </summary>
    public class MinDateTimeConverter : DateTimeConverterBase
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
                return DateTime.MinValue;
            else
                return (DateTime)reader.Value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if ((DateTime)value == DateTime.MinValue)
                writer.WriteNull();
            else
                writer.WriteValue(value);
        }
    }
}
