using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Builder
{
    /// <summary>
    /// Crea le EnumCollection usate da combo, accordion e contenitori dinamici, da liste già pronte
    /// o dai nodi XML Items/Item delle definizioni della UI. Ogni attributo di un Item valorizza la
    /// proprietà omonima dell'elemento; gli Item non abilitati dalla licenza (LicenseGroup) sono
    /// saltati.
    /// </summary>
    public static class EnumCollectionBuilder
    {
        private const string ATTR_LICENSE_GROUP = "LicenseGroup";

        /// <summary>
        /// Una nuova EnumCollection con gli elementi della lista, nello stesso ordine.
        /// </summary>
        public static EnumCollection<T> ConvertList<T>(List<T> list) where T : class, IEnumItem, INotifyPropertyChanged
        {
            EnumCollection<T> collection = new EnumCollection<T>();
            collection.Add((IEnumerable<T>)list);
            return collection;
        }

        /// <summary>
        /// Converte i figli Item del nodo Items in una EnumCollection di T. Un nodo null dà una
        /// collezione vuota.
        /// </summary>
        public static EnumCollection<T> ConvertTo<T>(XmlNode itemsNode, bool resolveUserVariable) where T : class, IEnumItem, INotifyPropertyChanged, new()
        {
            EnumCollection<T> collection = new EnumCollection<T>();
            if (itemsNode != null)
            {
                Add<T>(collection, itemsNode.SelectNodes("Item"), resolveUserVariable);
            }
            return collection;
        }

        /// <summary>
        /// Aggiunge alla collezione un elemento per ogni nodo Item della lista.
        /// </summary>
        public static void Add<T>(EnumCollection<T> collection, XmlNodeList items, bool resolveUserVariable) where T : class, IEnumItem, INotifyPropertyChanged, new()
        {
            if (items == null)
                return;
            foreach (XmlNode node in items)
            {
                if (node.NodeType != XmlNodeType.Element || !BuilderUtil.CanUseAccordingLicense(node, resolveUserVariable))
                    continue;
                T item = new T();
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name == ATTR_LICENSE_GROUP)
                        continue;
                    string value = attribute.Value;
                    if (resolveUserVariable)
                        value = GetUserContextData(value);
                    SetItemValue(item, attribute.Name, value);
                }
                collection.Add(item);
            }
        }

        /// <summary>
        /// Un elemento con identificativo, valore e testo dati; il valore è convertito in intero.
        /// </summary>
        public static T CreateEnumItem<T>(string id, object value, string text) where T : class, IEnumItem, INotifyPropertyChanged, new()
        {
            T item = new T();
            SetItemValue(item, "Id", id);
            item.Set("Value", Convert.ToInt32(value, CultureInfo.InvariantCulture));
            item.Set("Text", text);
            return item;
        }

        /// <summary>
        /// Valorizza la proprietà pubblica scrivibile col nome dato, convertendo il testo nel suo
        /// tipo; i nomi senza proprietà scrivibile ("Id", "Value" dei contenitori) passano per
        /// IEnumItem.Set col testo convertito in intero o booleano quando lo è.
        /// </summary>
        private static void SetItemValue<T>(T item, string name, string value) where T : class, IEnumItem
        {
            PropertyInfo property = item.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                property.SetValue(item, ConvertValue(value, property.PropertyType), null);
                return;
            }
            int intValue;
            bool boolValue;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
                item.Set(name, intValue);
            else if (bool.TryParse(value, out boolValue))
                item.Set(name, boolValue);
            else
                item.Set(name, value);
        }

        private static object ConvertValue(string value, Type type)
        {
            Type targetType = Nullable.GetUnderlyingType(type) ?? type;
            if (targetType == typeof(string))
                return value;
            if (string.IsNullOrEmpty(value))
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (targetType.IsEnum)
                return Enum.Parse(targetType, value, true);
            if (targetType == typeof(Uri))
                return BuilderUtil.GetUri(value);
            return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Un valore che inizia con "$" (e non è solo "$") è letto dal contesto utente con la chiave
        /// senza i "$"; ogni altro valore resta com'è.
        /// </summary>
        private static string GetUserContextData(string variable)
        {
            if (!string.IsNullOrEmpty(variable) && variable.StartsWith("$") && variable.Length > 1)
            {
                variable = (string)UserContext.Current.GetData(variable.Replace("$", ""));
            }
            return variable;
        }
    }
}
