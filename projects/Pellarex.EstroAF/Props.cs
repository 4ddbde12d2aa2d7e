/*
 * Reads and writes an object's properties by name through its ICustomTypeDescriptor. Each access
 * fetches the descriptor collection again and searches it case-insensitively. When the descriptors
 * are FieldPropertyDescriptor instances, the search tries PropertyName first and then
 * AutoProperty; otherwise it matches the descriptor Name. A missing property, or one without a
 * setter when writing, throws.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public class Props
    {
        ICustomTypeDescriptor mCustomType;

        internal Props(ICustomTypeDescriptor entity) { mCustomType = entity; }

        public object this[string propertyName]
        {
            get { return GetValue(propertyName); }
            set { SetValue(propertyName, value); }
        }

        object GetValue(string name)
        {
            return GetPropertyDescriptor(name).GetValue(mCustomType);
        }

        internal PropertyDescriptor GetPropertyDescriptor(string propertyName)
        {
            PropertyDescriptorCollection properties = mCustomType.GetProperties();
            PropertyDescriptor p = FindByPropertyName<PropertyDescriptor>(properties, propertyName);
            if (p == null)
                throw new Exception(string.Format("Property descriptor non trovato {0} per la classe {1}",
                                            propertyName, mCustomType.GetType().Name));
            return p;
        }

        T FindByPropertyName<T>(PropertyDescriptorCollection instance, string propertyName) where T : PropertyDescriptor
        {
            // The kind of descriptor is judged from the first entry alone, so an empty collection
            // throws here, and a mixed collection is searched as if all entries were the first
            // entry's kind.
            if (instance[0].GetType() == typeof(FieldPropertyDescriptor))
            {
                // prima di tutto cerca la proprietà se esiste giusta, altrimenti ritorna quella con AutoProperty uguale
                // cascade fra le due properties
                T pad = instance.Cast<FieldPropertyDescriptor>().FirstOrDefault(a => a.PropertyName.ToLower() == propertyName.ToLower()) as T;
                if (pad == null)
                    pad = instance.Cast<FieldPropertyDescriptor>().FirstOrDefault(a => a.AutoProperty.ToLower() == propertyName.ToLower()) as T;
                return pad;
            }
            else
                return instance.Cast<T>().FirstOrDefault(a => a.Name.ToLower() == propertyName.ToLower());
        }

        void SetValue(string autoProperty, object value)
        {
            var p = GetPropertyDescriptor(autoProperty);
            if (p.IsReadOnly)
                throw new Exception(string.Format("Proprietà {0} senza setter", p.Name));
            p.SetValue(mCustomType, value);
        }


        /// <summary>
        /// Uses the same lookup as GetPropertyDescriptor but returns false instead of throwing when
        /// nothing matches.
        /// </summary>
        internal bool ExistProperty(string name)
        {
            PropertyDescriptorCollection properties = mCustomType.GetProperties();
            return FindByPropertyName<PropertyDescriptor>(properties, name) != null;
        }
    }


}
