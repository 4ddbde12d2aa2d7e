/*
 * A property setter is a condition setter that assigns a named property a string value, optionally
 * on a target property or the entire row. Type always reports ConditionSetterType.Property.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class PropertySetter : IConditionSetter
    {
        /// <summary>
        /// Uses no target property and sets EntireRow to false.
        /// </summary>
        public PropertySetter(PropertySetterNames propertyName, string propertyValue)
            : this(propertyName, propertyValue, null, false)
        { 
        }

        public PropertySetter(PropertySetterNames propertyName, string propertyValue,string targetProperty,bool entireRow)
        {
            // An empty or null value is rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(propertyValue))
                throw new ArgumentNullException("color");
            
            PropertyName = propertyName;
            PropertyValue = propertyValue;
            TargetProperty = targetProperty;
            EntireRow = entireRow;
        }

        public ConditionSetterType Type
        {
            get { return ConditionSetterType.Property; }
        }

        public bool EntireRow { get; set; }

        public PropertySetterNames PropertyName { get; private set; }
        public string PropertyValue { get; private set; }

        public string TargetProperty { get;  private set; }
    }
}
