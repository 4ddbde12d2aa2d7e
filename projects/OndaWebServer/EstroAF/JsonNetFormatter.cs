/*
 * A Web API media type formatter that reads request bodies with a Newtonsoft JsonSerializer and
 * writes responses as UTF-8 text from JsonHelper.Serialize. It claims every type in both
 * directions, so once inserted first it handles all JSON traffic.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Pellarex.EstroAF
{
    public class JsonNetFormatter : MediaTypeFormatter
    {
        public JsonNetFormatter()
        {
            SupportedMediaTypes.Add(
                new MediaTypeHeaderValue("application/json"));
        }

        /// <summary>
        /// Returning true for every type means no application/json type is ever left to another
        /// formatter.
        /// </summary>
        public override bool CanWriteType(System.Type type)
        {
            return true;
        }

        public override bool CanReadType(System.Type type)
        {
            return true;
        }

        public override Task<object> ReadFromStreamAsync(
            Type type,
            Stream stream,
            HttpContent content,
            IFormatterLogger formatterContext)
        {
            return Task<object>.Factory.StartNew(() =>
            {
                var jsonReader = new Newtonsoft.Json.JsonTextReader(
                    new StreamReader(stream));

                // Deserializing into object yields Newtonsoft tokens such as JObject, which is why
                // the report controller can test its body for JObject.
                return new Newtonsoft.Json.JsonSerializer()
                    .Deserialize(jsonReader, type);
            });
        }

        public override Task WriteToStreamAsync(
            Type type,
            object value,
            Stream stream,
            HttpContent content,
            TransportContext transportContext)
        {
            return Task.Factory.StartNew(() =>
            {
                string serialized = JsonHelper.Serialize(
                    value,
                    null);

                // The text is written as UTF-8 bytes without a byte order mark, and the stream is
                // flushed before the task completes.
                byte[] dataAsBytes = System.Text.Encoding.UTF8.GetBytes(serialized);
                stream.Write(dataAsBytes, 0, dataAsBytes.Length);
                stream.Flush();
            });
        }
    }
}
