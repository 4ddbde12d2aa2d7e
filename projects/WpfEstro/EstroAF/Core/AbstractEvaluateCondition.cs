using System;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Base of the format conditions read from the FormatConditions XML. Each attribute of the
    /// condition element sets the public property of the same name; each child element (a property
    /// element such as "EvaluateCondition.Actions") goes to ParseClassChild.
    /// </summary>
    public abstract class AbstractEvaluateCondition
    {
        /// <summary>
        /// Name of the row property whose value is evaluated.
        /// </summary>
        public string Property { get; set; }

        /// <summary>
        /// True when value, of the given data type, satisfies the condition.
        /// </summary>
        public abstract bool Evaluate(object value, DataType dataType);

        internal void Parse(XElement xElem)
        {
            foreach (XAttribute attr in xElem.Attributes())
            {
                PropertyInfo prop = this.GetType().GetProperty(attr.Name.LocalName, BindingFlags.Public | BindingFlags.Instance);
                // Attributes with no matching writable property (namespace declarations included)
                // are ignored.
                if (prop == null || !prop.CanWrite)
                    continue;

                object value;
                if (prop.PropertyType.IsEnum)
                    value = Enum.Parse(prop.PropertyType, attr.Value);
                else if (prop.PropertyType == typeof(string))
                    value = attr.Value;
                else
                    value = Convert.ChangeType(attr.Value, prop.PropertyType, CultureInfo.InvariantCulture);
                prop.SetValue(this, value);
            }

            foreach (XElement child in xElem.Elements())
            {
                ParseClassChild(child);
            }
        }

        protected abstract void ParseClassChild(XElement childProperty);

        /// <summary>
        /// The condition value text converted to the data type, after resolving user variables
        /// when asked; an empty text gives the data type's default.
        /// </summary>
        protected object GetValueByDataType(DataType dataType, string value, bool resolveUserVariable)
        {
            return Builder.FormatConditionBuilder.GetValueByDataType(dataType, value, resolveUserVariable);
        }
    }
}
