/*
 * Data contract whose only serialized member is a string holding the values of the properties
 * returned by ReflectionHelper. Before serialization, each such property is serialized on its own
 * into a name-to-text dictionary, and that dictionary is then serialized into the string. After
 * deserialization the dictionary is rebuilt and each entry is written back into the property of
 * the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class PersistentObject
    {
        [DataMember]
        private string mDictionaryContent;

        [OnSerializing]
        public void OnSerializing(StreamingContext context)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            foreach (PropertyInfo pi in ReflectionHelper.GetProperties(this.GetType()))
            {
                if (pi.GetCustomAttribute<DataMemberAttribute>() == null)
                {
                    dict[pi.Name] = SerializeHelper.DataContractSerialize(pi.GetValue(this), false);
                }
                else
                {
                    // A DataMember property would be serialized by the contract as well as into
                    // the dictionary, so it is rejected with an exception.
                    throw new Exception("Le proprietà di un PersistentObject o classi derivate non devono essere etichettate con l'attributo DataMember");
                }
            }

            mDictionaryContent = SerializeHelper.DataContractSerialize(dict, false);
        }

        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            Dictionary<string, string> dict = (Dictionary<string, string>)SerializeHelper.DataContractDeserialize(mDictionaryContent);
            List<PropertyInfo> piList = ReflectionHelper.GetProperties(this.GetType());
            PropertyInfo pi = null;

            foreach (KeyValuePair<string, string> pair in dict)
            {
                pi = (from a in piList where a.Name == pair.Key select a).FirstOrDefault();
                // Entries with no matching property, or only a read-only one, are skipped
                // silently.
                if (pi != null && pi.CanWrite)
                {
                    object value = SerializeHelper.DataContractDeserialize(pair.Value);
                    pi.SetValue(this, value);
                }
            }
            // The dictionary and its stored string are released once every property has been
            // restored.
            dict.Clear();
            mDictionaryContent = null;
        }
    }
}
