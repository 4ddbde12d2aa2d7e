/*
 * Json.NET converters for three types. Booleans are written as 1 or 0 and read back from either 1
 * or true. DateTime values are mapped to and from DBHelper.NullDateValue instead of JSON null. A
 * DataTable is written as an array of row objects. Each CanConvert matches only its exact type, so
 * a nullable bool or nullable DateTime does not match.
 */
using System;
using System.Data;
using Newtonsoft.Json;

namespace Pellarex.EstroAF
{
    public sealed class BoolSerializer : JsonConverter
    {
        /// <summary>
        /// Converte un valore bool in 1 o 0
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="value"></param>
        /// <param name="serializer"></param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Unboxes value directly, so value must be a boxed bool.
            writer.WriteValue((bool)value == true ? 1 : 0);
        }

        /// <summary>
        /// Converte un valore da 1 o 0 a true o false
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectType"></param>
        /// <param name="existingValue"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType, 
                                            object existingValue, JsonSerializer serializer)
        {
            // Compares the token's text, so the number 1, the string "1" and true in any letter
            // case give true; anything else, such as 0, false or "yes", gives false.
            return reader.Value.ToString() == "1" || reader.Value.ToString().ToLower() == "true";
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(bool);
        }
    }
    public sealed class DateTimeSerializer : Newtonsoft.Json.JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DateTime);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Only a Date token gives a real date. Any other token, including JSON null, becomes
            // DBHelper.NullDateValue, which is how a null written by WriteJson comes back as the
            // same value.
            if (reader.TokenType == JsonToken.Date)
            {
                if (reader.Value == null || Convert.ToString(reader.Value) == string.Empty)
                    return DBHelper.NullDateValue;
                return (DateTime)reader.Value;
            }
            else
                return DBHelper.NullDateValue;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
                value = DBHelper.NullDateValue;

            // The null-date value, or a null reference, is written as JSON null; any other
            // DateTime is written as a date.
            if (value is DateTime && (DateTime)value == DBHelper.NullDateValue)
                writer.WriteValue((DateTime?)null);
            else
                writer.WriteValue((DateTime)value);
        }
    }

    public sealed class DataTableSerializer : Newtonsoft.Json.JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            DataTable table = (DataTable)value;

            writer.WriteStartArray();
            foreach (DataRow row in table.Rows)
            {
                writer.WriteStartObject();
                foreach (DataColumn column in row.Table.Columns)
                {
                    writer.WritePropertyName(column.ColumnName);
                    // caso dei app com vecchi che non mi prevedevavno il tipo DateTime
                    // mi assicuro che eventuali null values siano impostati sul null datatime value
                    object v = row[column];
                    if (column.DataType.ToString() == "System.DateTime" && v == DBNull.Value)
                        v = DBHelper.GetDefaultValue(column.DataType);
                    // Each cell goes back through the serializer, so any converter registered for
                    // the cell's type, such as a bool or DateTime converter, applies to it.
                    serializer.Serialize(writer, v);
                }
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Reading is passed to Json.NET's stock DataTableConverter; only writing uses the
            // custom row-object layout.
            return new Newtonsoft.Json.Converters.DataTableConverter().ReadJson(reader, objectType, existingValue, serializer);
        }

        public override bool CanConvert(Type valueType)
        {
            return valueType == typeof(DataTable);
        }
    }
}
