/*
 * Customizes Json.NET serialization by choosing which members of each type are written and then
 * adjusting each resulting property. GetSerializableMembers alone decides what is included.
 * CreateProperty therefore clears every Ignored flag and keeps the member's own name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Permette la gestione di un Json Custom.
    /// </summary>
    public class EdiPropertyResolver : DefaultContractResolver
    {

        /// <summary>
        /// These property names are skipped for every type except ExtensionsStorage types, which
        /// keep the default member selection.
        /// </summary>
        List<string> mIgnoreProperties = new List<string>(new string[] { "Fields", "Extensions" });

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            if (typeof(ExtensionsStorage).IsAssignableFrom(objectType))
                return base.GetSerializableMembers(objectType);

            // Takes public properties with no index parameters, so indexers are dropped along with
            // the ignored names.
            var result = objectType.GetProperties().Where(p => p.GetIndexParameters().Length == 0 && !this.mIgnoreProperties.Contains(p.Name)).Cast<MemberInfo>().ToList();
            // Bindable entities also serialize their private mExtStorage field.
            if (typeof(AbstractBindableEntity).IsAssignableFrom(objectType))
                result.Add(objectType.GetField("mExtStorage", BindingFlags.NonPublic | BindingFlags.Instance));
            return result;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            // Properties whose type implements IListTrackingDelete get ObservableList2Serializer
            // as their converter.
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            // DefaultContractResolver has already handled conversion of member name and CustomPropertyName has already been applied
            property.PropertyName = member.Name;

            // Don't ignore anything - handled in GetSerializableMembers
            property.Ignored = false;

            // Special cases
            if (typeof(IListTrackingDelete).IsAssignableFrom(property.PropertyType))
                property.Converter = new ObservableList2Serializer();

            return property;
        }
    }
}
