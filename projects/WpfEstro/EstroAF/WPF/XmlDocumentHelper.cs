using System;
using System.Xml;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Reads attributes of System.Xml nodes with the same rules XDocumentHelper uses for XElement.
    /// </summary>
    public static class XmlDocumentHelper
    {
        /// <summary>
        /// The attribute converted to T, or defaultValue when the node has no such attribute or T is
        /// not a supported type. A value that is present but does not parse throws the parser's
        /// exception.
        /// </summary>
        public static T GetOptionalAttributeValue<T>(XmlNode node, string attributeName, T defaultValue = default)
        {
            var attribute = node?.Attributes?[attributeName];
            if (attribute != null)
            {
                if (typeof(T) == typeof(string))
                    return (T)(object)attribute.Value;
                if (typeof(T) == typeof(bool))
                    return (T)(object)Boolean.Parse(attribute.Value);
                if (typeof(T) == typeof(int))
                    return (T)(object)Int32.Parse(attribute.Value);
                if (typeof(T) == typeof(short))
                    return (T)(object)Int16.Parse(attribute.Value);
                if (typeof(T) == typeof(long))
                    return (T)(object)Int64.Parse(attribute.Value);
                if (typeof(T) == typeof(double))
                    return (T)(object)Double.Parse(attribute.Value);
                if (typeof(T) == typeof(Decimal))
                    return (T)(object)Decimal.Parse(attribute.Value);
                if (typeof(T).IsEnum)
                    return (T)Enum.Parse(typeof(T), attribute.Value);
            }
            return defaultValue;
        }
    }
}
