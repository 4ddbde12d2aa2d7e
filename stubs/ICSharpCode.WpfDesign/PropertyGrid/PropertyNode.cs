// Stand-in for ICSharpCode.WpfDesign.PropertyGrid.PropertyNode (ICSharpCode WpfDesigner, not served
// by any package registry): one row of the property grid, the DataContext of its editor. With several
// items selected it edits the same property on all of them.
using System;
using System.ComponentModel;
using System.Linq;

namespace ICSharpCode.WpfDesign.PropertyGrid
{
    public class PropertyNode : INotifyPropertyChanged
    {
        private readonly DesignItemProperty[] mProperties;

        public PropertyNode(params DesignItemProperty[] properties)
        {
            if (properties == null || properties.Length == 0)
                throw new ArgumentException("At least one property is needed.", nameof(properties));
            mProperties = properties.ToArray();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return FirstProperty.Name; }
        }

        /// <summary>
        /// The control that edits the value in the property grid.
        /// </summary>
        public System.Windows.FrameworkElement Editor { get; set; }

        /// <summary>
        /// The property of the first selected item.
        /// </summary>
        public DesignItemProperty FirstProperty
        {
            get { return mProperties[0]; }
        }

        /// <summary>
        /// The services of the design context of the first selected item.
        /// </summary>
        public ServiceContainer Services
        {
            get { return FirstProperty.DesignItem.Services; }
        }

        /// <summary>
        /// Reads the value of the first item; setting writes it on every selected item.
        /// </summary>
        public object Value
        {
            get { return FirstProperty.DesignerValue; }
            set
            {
                foreach (var property in mProperties)
                {
                    property.SetValue(value);
                }
                OnPropertyChanged(nameof(Value));
                OnPropertyChanged(nameof(ValueString));
            }
        }

        /// <summary>
        /// The value as text; setting it writes the text, converted to the property's type.
        /// </summary>
        public string ValueString
        {
            get { return FirstProperty.TextValue; }
            set { Value = value; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
