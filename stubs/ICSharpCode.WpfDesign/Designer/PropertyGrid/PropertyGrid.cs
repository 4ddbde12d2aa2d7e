// Stand-in for ICSharpCode.WpfDesign.Designer.PropertyGrid.PropertyGrid (ICSharpCode WpfDesigner, not
// served by any package registry): the rows of the property grid for the selected items, one
// PropertyNode with its editor per property.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ICSharpCode.WpfDesign.PropertyGrid;

namespace ICSharpCode.WpfDesign.Designer.PropertyGrid
{
    public class PropertyGrid
    {
        private List<DesignItem> mSelectedItems = new List<DesignItem>();

        public Dictionary<MemberDescriptor, PropertyNode> NodeFromDescriptor { get; } = new Dictionary<MemberDescriptor, PropertyNode>();

        /// <summary>
        /// The rows, in the order of the property names.
        /// </summary>
        public ObservableCollection<PropertyNode> Nodes { get; } = new ObservableCollection<PropertyNode>();

        /// <summary>
        /// Setting it rebuilds the rows from the context's IComponentPropertyService; without one,
        /// every browsable writable property of the first item is shown.
        /// </summary>
        public IEnumerable<DesignItem> SelectedItems
        {
            get { return mSelectedItems; }
            set
            {
                mSelectedItems = (value ?? Enumerable.Empty<DesignItem>()).ToList();
                Reload();
            }
        }

        private void Reload()
        {
            NodeFromDescriptor.Clear();
            Nodes.Clear();
            if (mSelectedItems.Count == 0)
                return;

            var first = mSelectedItems[0];
            var service = first.Services.GetService<IComponentPropertyService>();
            IEnumerable<MemberDescriptor> descriptors;
            if (service == null)
                descriptors = TypeHelper.GetAvailableProperties(first.Component);
            else if (mSelectedItems.Count == 1)
                descriptors = service.GetAvailableProperties(first);
            else
                descriptors = service.GetCommonAvailableProperties(mSelectedItems);

            foreach (var descriptor in descriptors.OrderBy(a => a.Name))
            {
                var node = new PropertyNode(mSelectedItems.Select(a => a.Properties[descriptor.Name]).ToArray());
                node.Editor = CreateEditor(node, descriptor as PropertyDescriptor);
                NodeFromDescriptor[descriptor] = node;
                Nodes.Add(node);
            }
        }

        /// <summary>
        /// A combo box when standard values are registered for the property's type, a text box
        /// otherwise; both write the text back on the selected items.
        /// </summary>
        private static FrameworkElement CreateEditor(PropertyNode node, PropertyDescriptor descriptor)
        {
            var binding = new Binding(nameof(PropertyNode.ValueString)) { Source = node, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus };
            var standardValues = descriptor != null ? Metadata.GetStandardValues(descriptor.PropertyType) : null;
            if (standardValues != null)
            {
                var comboBox = new ComboBox() { IsEditable = true, ItemsSource = standardValues };
                comboBox.SetBinding(ComboBox.TextProperty, binding);
                return comboBox;
            }
            var textBox = new TextBox();
            textBox.SetBinding(TextBox.TextProperty, binding);
            return textBox;
        }
    }
}
