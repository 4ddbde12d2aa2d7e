/*
 * Static helpers that build request bodies and authentication headers and read response bodies for
 * HttpClient. Serializing and deserializing share one Json.NET settings object, so dates
 * round-trip in the same format both ways. Every read blocks on .Result instead of awaiting.
 * ThrowRestExceptionIfAny turns only 401, 400 and 500 into exceptions; any other status returns
 * without throwing.
 */
using Newtonsoft.Json;
using System.Text;
using System.Net.Http;
using System;
using System.Net.Http.Headers;

namespace RestClient
{
    public static class HttpClientHelper
    {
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
            // Joins user and password with a colon, encodes the result as ASCII and then Base64.
            // For example, user "a" and password "b" give "a:b", which becomes "YTpi". Characters
            // outside ASCII are replaced by '?' before encoding.
            return new AuthenticationHeaderValue("Basic", 
                System.Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes(string.Format("{0}:{1}", user, password))));
        }

        public static string GetResponseContent(HttpResponseMessage response)
        {
            // Blocks the calling thread until the whole body has been read as text.
            return response.Content.ReadAsStringAsync().Result;
        }

        public static T Get<T>(HttpResponseMessage response)
        {
            // Uses the same settings as CreateJsonContent, so a JSON null date is read back as
            // DateTime.MinValue.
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

        public static void ThrowRestExceptionIfAny(HttpResponseMessage response)
        {
            // The exception is built for every response, but it is thrown only in the three
            // branches below. Request method and URI are added to Data when they are present.
            Exception ex = new Exception(string.Format("REST StatusCode: {0}", response.StatusCode));
            if (response.RequestMessage != null)
            {
                ex.Data.Add("Method", response.RequestMessage.Method);
                if (response.RequestMessage.RequestUri != null)
                {
                    ex.Data.Add("Location", response.RequestMessage.RequestUri.ToString());
                }
            }

            // A 401 is thrown without reading the body.
            if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                throw ex;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                // For a 400 the raw body goes into Data under "response". A 500 below stores its
                // body the same way, under "DumpError".
                string responseAsString = response.Content.ReadAsStringAsync().Result;
                ex.Data.Add("response", responseAsString);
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
        /// A new settings object is built on each call. The date converter maps null to and from
        /// MinValue, dates are written in ISO form and normalized to UTC, and the output is
        /// indented.
        /// </summary>
        private static JsonSerializerSettings GetJsonSettings()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Converters = new JsonConverter[] { new MinDateTimeConverter() };
            settings.DateFormatHandling = DateFormatHandling.IsoDateFormat;
            settings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            settings.Formatting = Formatting.Indented;
            return settings;
        }


    }
}
