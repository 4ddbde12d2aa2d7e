using System;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Descrittore di un campo di estensione: the value lives in the entity's ExtensionsStorage
    /// under the field name, which is both PropertyName and AutoProperty. It has no PropertyInfo.
    /// </summary>
    public class ExtensionPropertyDescriptor : FieldPropertyDescriptor
    {
        private readonly Type mPropertyType;

        public ExtensionPropertyDescriptor(string name, Type propertyType)
            : base(name, name, null)
        {
            mPropertyType = propertyType;
        }

        public override Type ComponentType
        {
            get { return typeof(IEntityExtensions); }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type PropertyType
        {
            get { return mPropertyType; }
        }

        public override object GetValue(object component)
        {
            return ((IEntityExtensions)component).Extensions[Name];
        }

        public override void SetValue(object component, object value)
        {
            ((IEntityExtensions)component).Extensions[Name] = value;
            OnValueChanged(component, EventArgs.Empty);
        }
    }
}
