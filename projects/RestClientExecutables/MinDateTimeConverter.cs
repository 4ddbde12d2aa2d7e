/*
 * A Json.NET date converter, used by all HttpClientHelper serialization, that makes
 * DateTime.MinValue and JSON null stand for each other.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RestClientExecutables
{

    public class MinDateTimeConverter : DateTimeConverterBase
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null is read as DateTime.MinValue. Any other token is cast directly to
            // DateTime.
            return reader.Value == null ? DateTime.MinValue : (DateTime)reader.Value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Writing MinValue as null mirrors ReadJson, so MinValue survives a round trip.
            if ((DateTime)value == DateTime.MinValue)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteValue(value);
            }
        }
    }
}
