/*
 * Customizes Newtonsoft.Json for entity types. RestPropertyResolver chooses which public
 * properties take part and attaches converters. ObservableList2Serializer rebuilds delete-tracking
 * lists, and ExtensionsStorageSerializer maps an extensions storage to and from a flat JSON
 * object. Options must be set on the resolver before it is used, because GetSerializableMembers
 * reads it without a null check. When deserialize is true, bindable entities also expose a private
 * storage field under the name Extensions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Pellarex.EstroAF.Core
{
    public class RestPropertyResolver : DefaultContractResolver
    {
        /// <summary>
        /// These names are always left out, except State, which is kept when
        /// Options.IncludeEntityState is set.
        /// </summary>
        private List<string> mIgnoreProperties = new List<string>(new string[] { "IsValidated", "DisableStateChange", "FromTemplate", "Fields", "State" });
        public bool deserialize { get; set; }
        public JsonHelperOptions Options { get; set; }
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            // Copying the defaults into a new list keeps the per-call removals and additions from
            // changing the shared list.
            List<string> ignoreList = new List<string>();
            ignoreList.AddRange(mIgnoreProperties);
            if (Options.IncludeEntityState)
            {
                ignoreList.Remove("State");
            }
            // For bindable entities being read, the public Extensions property is dropped so that
            // the private field added below can take that name.
            if (deserialize && typeof(AbstractBindableEntity).IsAssignableFrom(objectType))
            {
                ignoreList.Add("Extensions");
            }
            // Exclusions from the options match the short type name, so types with the same name
            // in different namespaces share the same rules.
            IEnumerable<string> customExclude = Options.IgnoreProperties.Where(a => a.TypeName == objectType.Name).Select(a => a.PropertyName);
            // Indexers, listed names, members marked EstroJsonIgnoreAttribute and exclusions from
            // the options are dropped; the remaining public properties are kept.
            var res = objectType.GetProperties().Where(p => p.GetIndexParameters().Length == 0 && !ignoreList.Contains(p.Name) && p.GetCustomAttribute<EstroJsonIgnoreAttribute>() == null && !customExclude.Contains(p.Name)).Cast<MemberInfo>().ToList();
            if (deserialize && typeof(AbstractBindableEntity).IsAssignableFrom(objectType))
            {
                // The FieldInfo object itself is renamed by writing its private m_name through
                // reflection, so CreateProperty, which uses member.Name, emits the field as
                // Extensions.
                FieldInfo field = objectType.GetField("mExtStorage", BindingFlags.NonPublic | BindingFlags.Instance);
                var t = field.GetType().GetField("m_name", BindingFlags.NonPublic | BindingFlags.Instance);
                t.SetValue(field, "Extensions");
                res.Add(field);
            }
            return res;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // The member name is used verbatim, which overrides any naming strategy or
            // attribute-given name. Ignored is reset because filtering already happened in
            // GetSerializableMembers.
            property.PropertyName = member.Name;
            property.Ignored = false;
            // Delete-tracking lists go through ObservableList2Serializer instead of default
            // collection handling.
            if (typeof(IListTrackingDelete).IsAssignableFrom(property.PropertyType))
            {
                property.Converter = new ObservableList2Serializer();
            }
            // Properties of type IEntityDataInfo, or sequences of it, are ignored again, and this
            // overrides the reset above.
            if (typeof(IEntityDataInfo).IsAssignableFrom(property.PropertyType))
            {
                property.Ignored = true;
            }
            if (typeof(IEnumerable<IEntityDataInfo>).IsAssignableFrom(property.PropertyType))
            {
                property.Ignored = true;
            }
            return property;
        }
    }

    public class ObservableList2Serializer : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(IListTrackingDelete).IsAssignableFrom(objectType);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // existingValue is not used; a fresh list of the declared type is created, and the row
            // type comes from that list.
            System.Collections.IList list = TypeHelper.Create(objectType.AssemblyQualifiedName) as System.Collections.IList;
            Type rowType = TypeHelper.GetRowType(list);
            System.Collections.IList deleted = TypeHelper.Create(typeof(List<>).MakeGenericType(rowType)) as System.Collections.IList;
            // Anything except the start of an array, including a null token, ends at the exception
            // below, as does an array that runs out without an end.
            if (reader.TokenType == JsonToken.StartArray)
            {
                object element = null;
                while (reader.Read())
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.StartObject:
                            // Each object is deserialized as a whole row, which leaves the reader
                            // on that row's closing token.
                            element = serializer.Deserialize(reader, rowType);
                            {
                                // Only IUpdatableEntity rows whose State is Deleted go to the side
                                // list; every other row is appended in order.
                                if (element is IUpdatableEntity ent && ent.State == EntityState.Deleted)
                                {
                                    deleted.Add(element);
                                }
                                else
                                {
                                    list.Add(element);
                                }
                                break;
                            }
                        case JsonToken.EndArray:
                            // SetDeleted is called only when at least one row was deleted, and
                            // Enabled is set only after all rows have been added.
                            if (deleted != null && deleted.Count > 0)
                            {
                                (list as IListTrackingDelete).SetDeleted(deleted);
                            }
                            (list as IListTrackingDelete).Enabled = true;
                            return list;
                    }
                }
            }
            throw new Exception("Not expected " + reader.TokenType);
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // What gets written is whatever GetAll returns, serialized as a plain list.
            System.Collections.IList list = (value as IListTrackingDelete).GetAll();
            serializer.Serialize(writer, list);
        }
    }

    public class ExtensionsStorageSerializer : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(ExtensionsStorage).IsAssignableFrom(objectType);
        }
        /// <summary>
        /// Each JSON property becomes a field definition, typed by the runtime type of its value or
        /// by object when the value is null, together with a stored value.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            ExtensionsStorage res = null;
            List<FieldColumnInfo> fields = new List<FieldColumnInfo>();
            Dictionary<string, object> vals = new Dictionary<string, object>();
            if (reader.TokenType == JsonToken.StartObject)
            {
                while (reader.Read())
                {
                    if (reader.TokenType == JsonToken.PropertyName)
                    {
                        string fieldName = (reader.Value).ToString();
                        // Only the single token after the name is read and its Value taken, so
                        // values are expected to be primitives.
                        reader.Read();
                        object fieldValue = reader.Value;
                        // A repeated property name makes Dictionary.Add throw.
                        vals.Add(fieldName, fieldValue);
                        // For {"Qty": 5}, Json.NET reports the integer as Int64, so the field is
                        // typed long.
                        fields.Add(new FieldColumnInfo(fieldName, fieldValue?.GetType() ?? typeof(object), 0));
                    }
                    if (reader.TokenType == JsonToken.EndObject)
                    {
                        // The storage is built through its first non-public instance constructor
                        // using the collected definitions, and each value is then assigned by
                        // name.
                        res = typeof(ExtensionsStorage).GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)[0].Invoke(new object[] { fields }) as ExtensionsStorage;
                        foreach (var pair in vals)
                        {
                            res[pair.Key] = pair.Value;
                        }
                        break;
                    }
                }
            }
            // When the token is not an object start, for example JSON null, the result is null.
            return res;
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var res = value as ExtensionsStorage;

            if (res is object)
            {
                writer.WriteStartObject();
                // One property is written per definition, in definition order, with its value read
                // through the indexer.
                foreach (var el in res.Definitions)
                {
                    writer.WritePropertyName(el.Name);
                    writer.WriteValue(res[el.Name]);
                }
                writer.WriteEndObject();
            }
        }
    }

}
