using System;
using Newtonsoft.Json;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Serializzazione JSON con Newtonsoft.Json. Extension values are written as a flat object
    /// (ExtensionsStorageSerializer). Entities, and every type when ForceRestResolver is set, are
    /// written and read through RestPropertyResolver with the options' exclusions.
    /// </summary>
    public static class JsonHelper
    {
        public static string Serialize(object value, JsonHelperOptions options = null)
        {
            var settings = CreateSettings(value == null ? null : value.GetType(), options, false);
            return JsonConvert.SerializeObject(value, settings);
        }

        public static T Deserialize<T>(string json, JsonHelperOptions options = null)
        {
            var settings = CreateSettings(typeof(T), options, true);
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        private static JsonSerializerSettings CreateSettings(Type type, JsonHelperOptions options, bool deserialize)
        {
            options = options ?? new JsonHelperOptions();
            if (options.IgnoreProperties == null)
            {
                options.IgnoreProperties = new System.Collections.Generic.List<JsonHelperPropertyIgnore>();
            }

            var settings = new JsonSerializerSettings();
            settings.Converters.Add(new ExtensionsStorageSerializer());
            if (options.ForceRestResolver || (type != null && typeof(AbstractBindableEntity).IsAssignableFrom(type)))
            {
                settings.ContractResolver = new RestPropertyResolver() { Options = options, deserialize = deserialize };
            }

            return settings;
        }
    }
}
