using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Descrittore di una proprietà di un'entità letta per reflection. PropertyName is the
    /// property's name, AutoProperty the data field it maps to (the Name of its Column attribute),
    /// or the property name itself when it has no Column attribute. Non-public properties are
    /// read and written as well.
    /// </summary>
    public class FieldPropertyDescriptor : PropertyDescriptor
    {
        private readonly string mPropertyName;

        private readonly string mAutoProperty;

        private readonly PropertyInfo mPropertyInfo;

        public FieldPropertyDescriptor(string name, PropertyInfo propertyInfo)
            : this(name, name, propertyInfo)
        {
        }

        public FieldPropertyDescriptor(string name, string autoProperty, PropertyInfo propertyInfo)
            : base(name, GetAttributes(propertyInfo))
        {
            mPropertyName = name;
            mAutoProperty = autoProperty ?? name;
            mPropertyInfo = propertyInfo;
        }

        /// <summary>
        /// Nome della proprietà.
        /// </summary>
        public string PropertyName
        {
            get { return mPropertyName; }
        }

        /// <summary>
        /// Nome del campo dati (attributo Column) collegato alla proprietà.
        /// </summary>
        public string AutoProperty
        {
            get { return mAutoProperty; }
        }

        /// <summary>
        /// Null for descriptors that are not backed by a CLR property (extensions).
        /// </summary>
        public PropertyInfo PropertyInfo
        {
            get { return mPropertyInfo; }
        }

        public override Type ComponentType
        {
            get { return mPropertyInfo.DeclaringType; }
        }

        public override bool IsReadOnly
        {
            get { return !mPropertyInfo.CanWrite; }
        }

        public override Type PropertyType
        {
            get { return mPropertyInfo.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            return mPropertyInfo.GetValue(component, null);
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            mPropertyInfo.SetValue(component, value, null);
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        private static Attribute[] GetAttributes(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
            {
                return new Attribute[0];
            }

            return propertyInfo.GetCustomAttributes(true).OfType<Attribute>().ToArray();
        }
    }
}
