// Stand-in for ICSharpCode.WpfDesign.DesignItemProperty (ICSharpCode WpfDesigner, not served by any
// package registry): one property of a design item, read and written on the component.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ICSharpCode.WpfDesign
{
    public class DesignItemProperty
    {
        private readonly List<DesignItem> mCollectionElements = new List<DesignItem>();

        internal DesignItemProperty(DesignItem designItem, string name)
        {
            DesignItem = designItem;
            Name = name;
        }

        public string Name { get; }

        /// <summary>
        /// The item the property belongs to.
        /// </summary>
        public DesignItem DesignItem { get; }

        /// <summary>
        /// True once a value was set through the designer.
        /// </summary>
        public bool IsSet { get; private set; }

        private PropertyDescriptor Descriptor
        {
            get { return DesignItem.Component == null ? null : TypeDescriptor.GetProperties(DesignItem.Component)[Name]; }
        }

        /// <summary>
        /// The value the component holds now; null when it has no such property.
        /// </summary>
        public object DesignerValue
        {
            get { return Descriptor?.GetValue(DesignItem.Component); }
        }

        /// <summary>
        /// The value as text, as written in the XAML; null when there is no value.
        /// </summary>
        public string TextValue
        {
            get
            {
                var value = DesignerValue;
                if (value == null)
                    return null;
                var converter = Descriptor.Converter;
                return converter != null && converter.CanConvertTo(typeof(string)) ? converter.ConvertToInvariantString(value) : Convert.ToString(value);
            }
        }

        /// <summary>
        /// The items of a collection property, kept in step with the collection of the component.
        /// </summary>
        public IList<DesignItem> CollectionElements
        {
            get { return new CollectionElementList(this); }
        }

        /// <summary>
        /// Writes the value on the component, converting a text to the property's type.
        /// </summary>
        public void SetValue(object value)
        {
            var descriptor = Descriptor;
            if (descriptor == null)
                throw new InvalidOperationException(string.Format("The component has no property {0}.", Name));
            if (value is string text && descriptor.PropertyType != typeof(string) && descriptor.Converter.CanConvertFrom(typeof(string)))
                value = descriptor.Converter.ConvertFromInvariantString(text);
            else if (value != null && !descriptor.PropertyType.IsInstanceOfType(value) && descriptor.Converter.CanConvertFrom(value.GetType()))
                value = descriptor.Converter.ConvertFrom(value);
            descriptor.SetValue(DesignItem.Component, value);
            IsSet = true;
        }

        private System.Collections.IList ComponentCollection
        {
            get { return DesignerValue as System.Collections.IList; }
        }

        private class CollectionElementList : System.Collections.ObjectModel.Collection<DesignItem>
        {
            private readonly DesignItemProperty mOwner;

            public CollectionElementList(DesignItemProperty owner) : base(owner.mCollectionElements)
            {
                mOwner = owner;
            }

            protected override void InsertItem(int index, DesignItem item)
            {
                base.InsertItem(index, item);
                item.ParentProperty = mOwner;
                mOwner.ComponentCollection?.Insert(index, item.Component);
                mOwner.IsSet = true;
            }

            protected override void RemoveItem(int index)
            {
                var item = this[index];
                base.RemoveItem(index);
                item.ParentProperty = null;
                mOwner.ComponentCollection?.Remove(item.Component);
            }

            protected override void SetItem(int index, DesignItem item)
            {
                RemoveItem(index);
                InsertItem(index, item);
            }

            protected override void ClearItems()
            {
                while (Count > 0)
                    RemoveItem(Count - 1);
            }
        }
    }
}
