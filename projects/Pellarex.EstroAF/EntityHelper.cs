using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Helpers shared by the entities: the data contract namespaces, the text length a property
    /// takes (StringLenAttribute) and the checks on key and e-mail text.
    /// </summary>
    public static class EntityHelper
    {
        /// <summary>
        /// Data contract namespace of the framework and business entities.
        /// </summary>
        public const string NAMESPACE = "http://www.pellarex.it/entity";

        /// <summary>
        /// Data contract namespace of the entities of the Velrovik data model.
        /// </summary>
        public const string MODELLO_DATI_VELROVIK = "http://www.pellarex.it/entity/velrovik";

        /// <summary>
        /// Characters a primary key (and a code separator or prefix) may not contain: they would
        /// break the quoted SQL, LIKE patterns, filters and file names the key ends up in.
        /// </summary>
        private static readonly char[] mInvalidKeyChars = { '\'', '"', '%', '*', '?', '[', ']', '\\', '|', '<', '>', ';', '&' };

        private static readonly Regex mEMailRegex = new Regex(@"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,}$", RegexOptions.Compiled);

        /// <summary>
        /// The Len of the StringLenAttribute on the property of the entity (or of the type, when
        /// entity is a Type); 0 when the property has none, which a TextBox MaxLength reads as no
        /// limit. The property name must exist.
        /// </summary>
        public static int GetStringLenFromAttribute(this object entity, string propertyName)
        {
            Type type = entity as Type ?? entity.GetType();
            PropertyInfo property = FindProperty(type, propertyName);
            if (property == null)
            {
                throw new ArgumentException(string.Format("La proprietà {0} non esiste in {1}", propertyName, type.FullName), "propertyName");
            }

            return GetStringLen(property);
        }

        /// <summary>
        /// As GetStringLenFromAttribute, for the property named fieldName or mapped to the column
        /// fieldName (names compared ignoring case). A property without a length, or no property
        /// at all, sets no limit and gives int.MaxValue.
        /// </summary>
        public static int GetStringLenFromAttributeByFieldName(this object entity, string fieldName)
        {
            Type type = entity as Type ?? entity.GetType();
            PropertyInfo property = FindProperty(type, fieldName);
            int len = property == null ? 0 : GetStringLen(property);
            return len > 0 ? len : int.MaxValue;
        }

        /// <summary>
        /// The maximum length of a grid column: the MaxLength of its FieldColumnInfo when the list
        /// has one above 0, otherwise the StringLenAttribute of the row type's property, otherwise
        /// 0 (no limit).
        /// </summary>
        public static int GetMaxLengthFromFieldColumnInfo(Type rowType, string property, Dictionary<string, FieldColumnInfo> fieldInfoList)
        {
            FieldColumnInfo info;
            if (fieldInfoList != null && property != null && fieldInfoList.TryGetValue(property, out info) && info != null && info.MaxLength > 0)
            {
                return info.MaxLength;
            }

            if (rowType == null || string.IsNullOrEmpty(property))
            {
                return 0;
            }

            PropertyInfo propertyInfo = FindProperty(rowType, property);
            return propertyInfo == null ? 0 : GetStringLen(propertyInfo);
        }

        /// <summary>
        /// True when the key holds none of the characters a key may not contain and no control
        /// character. Null and empty keys are the caller's concern and pass.
        /// </summary>
        public static bool CheckPrimaryKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return true;
            }

            return key.IndexOfAny(mInvalidKeyChars) < 0 && !key.Any(char.IsControl);
        }

        /// <summary>
        /// True when the text is one e-mail address, or several separated by ';', each of the
        /// form name@domain.tld. An empty text is no address and gives false.
        /// </summary>
        public static bool CheckEMail(this string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }

            string[] addresses = email.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            return addresses.Length > 0 && addresses.All(a => mEMailRegex.IsMatch(a.Trim()));
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            return properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? properties.FirstOrDefault(p =>
                {
                    var column = (ColumnAttribute)Attribute.GetCustomAttribute(p, typeof(ColumnAttribute));
                    return column != null && string.Equals(column.Name, name, StringComparison.OrdinalIgnoreCase);
                });
        }

        private static int GetStringLen(PropertyInfo property)
        {
            var attribute = (StringLenAttribute)Attribute.GetCustomAttribute(property, typeof(StringLenAttribute));
            return attribute == null ? 0 : attribute.Len;
        }
    }
}
