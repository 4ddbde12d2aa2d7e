/*
 * Edits the PropertySource of a ListViewBase. The button opens a property-source dialog, resolved
 * through the node's component key and prefilled with the current value, and a non-empty choice is
 * written to both the property node and tbx. Text can also be typed directly: Return commits it to
 * the binding and Escape reverts it to the bound value.
 */
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Core;
using ICSharpCode.WpfDesign.PropertyGrid;
using System;

namespace Pellarex.EstroAF.WPF.Designer.TypeEditor
{
    [PropertyEditor(typeof(ListViewBase), nameof(ListViewBase.PropertySource))]
    public partial class PropertySourceTypeEditor
    {
        public PropertySourceTypeEditor()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is PropertyNode propertyNode)
            {
                string currentFieldName = Convert.ToString(propertyNode.Value);
                string key = propertyNode.GetResolveComponentKey();

                string propertySource = new DesignerWindowManager(key).ShowPropertySource(currentFieldName);
                // A null or empty result leaves the property unchanged.
                if (!string.IsNullOrEmpty(propertySource))
                {
                    propertyNode.Value = propertySource;
                    tbx.Text = propertySource;
                }
            }
        }

        /// <summary>
        /// Return calls UpdateSource on the Text binding and moves the caret to the end. Escape
        /// calls UpdateTarget to drop the typed edit.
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
