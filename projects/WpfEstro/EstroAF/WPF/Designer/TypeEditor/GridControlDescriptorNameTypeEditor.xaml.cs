/*
 * Disables the whole ControlDescriptorName editor of a ListViewBase once its Source property has a
 * value. Otherwise the name can be typed into tbx, committed with Return and reverted with Escape.
 * The check runs once, for the first PropertyNode data context, and the handler then detaches.
 */
using Pellarex.EstroAF.WPF.Core;
using ICSharpCode.WpfDesign.PropertyGrid;
using System;
using System.Linq;

namespace Pellarex.EstroAF.WPF.Designer.TypeEditor
{
    [PropertyEditor(typeof(ListViewBase), nameof(ListViewBase.ControlDescriptorName))]
    public partial class GridControlDescriptorNameTypeEditor
    {
        public GridControlDescriptorNameTypeEditor()
        {
            InitializeComponent();
            DataContextChanged += GridControlDescriptorNameTypeEditor_DataContextChanged;
        }

        private void GridControlDescriptorNameTypeEditor_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is PropertyNode propertyNode)
            {
                DataContextChanged -= GridControlDescriptorNameTypeEditor_DataContextChanged;

                EnsureIsEnabled(propertyNode);
            }
        }

        /// <summary>
        /// Enabled only when Source is absent from the set properties or its text is null or empty.
        /// Any non-empty Source text disables the editor.
        /// </summary>
        private void EnsureIsEnabled(PropertyNode propertyNode)
        {
            IsEnabled = string.IsNullOrEmpty(GetSource(propertyNode));
        }

        private string GetSource(PropertyNode propertyNode)
        {
            var designItemProperty = propertyNode.FirstProperty.DesignItem.AllSetProperties.FirstOrDefault(a => a.Name == nameof(ListViewBase.Source));
            return designItemProperty == null ? null : designItemProperty.TextValue;
        }

        /// <summary>
        /// Return pushes the tbx text to the bound property and moves the caret to the end. Escape
        /// restores the text from the bound property.
        /// </summary>
        private void tbx_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                var x = System.Windows.Data.BindingOperations.GetBindingExpressionBase(tbx, System.Windows.Controls.TextBox.TextProperty);
                x.UpdateSource();

                tbx.SelectAll();
                tbx.CaretIndex = Math.Max(0, tbx.Text.Length);
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                var x = System.Windows.Data.BindingOperations.GetBindingExpression(tbx, System.Windows.Controls.TextBox.TextProperty);
                x.UpdateTarget();

                tbx.CaretIndex = Math.Max(0, tbx.Text.Length);
            }
        }
    }
}
