using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Descrittore che porta solo un nome, for sources (e.g. a DataTable registered by name) that
    /// are not a property of any component. It reads null and cannot be written.
    /// </summary>
    public class FakePropertyDescriptor : PropertyDescriptor
    {
        public FakePropertyDescriptor(string name)
            : base(name, new Attribute[0])
        {
        }

        public override Type ComponentType
        {
            get { return typeof(object); }
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        public override Type PropertyType
        {
            get { return typeof(object); }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            return null;
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            throw new NotSupportedException(string.Format("La proprietà {0} non può essere scritta.", Name));
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
