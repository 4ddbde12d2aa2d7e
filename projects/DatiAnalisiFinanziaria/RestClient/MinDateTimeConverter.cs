/*
 * Json.NET date converter that reads a JSON null as DateTime.MinValue and writes DateTime.MinValue
 * as null. This lets a non-nullable DateTime carry "no date".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace RestClient
{
    public class MinDateTimeConverter : DateTimeConverterBase
    {

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.Value == null)
            {
                return DateTime.MinValue;
            }
            // Any non-null token must already be a DateTime, because the cast fails for other
            // types.
            return (DateTime)reader.Value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Only the exact MinValue is written as null.
            if ((DateTime)value == DateTime.MinValue)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteValue(value);
        }



    }



}
