/*
 * Edits the Slave property of ESCheckBox, ESComboBox, ESModal and TextboxBase. The select button
 * is enabled once, from the first PropertyNode data context, and only when the node has a database
 * field. Clicking it opens the slave picker for the node's component key, prefilled with the
 * current value, and writes a non-empty choice to the node and to tbx. Typed text is committed
 * with Return and reverted with Escape.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Core.Designer;
using ICSharpCode.WpfDesign.PropertyGrid;
using System;

namespace Pellarex.EstroAF.WPF.Designer.TypeEditor
{
    [PropertyEditor(typeof(ESCheckBox), nameof(ESCheckBox.Slave))]
    [PropertyEditor(typeof(ESComboBox), nameof(ESComboBox.Slave))]
    [PropertyEditor(typeof(ESModal), nameof(ESModal.Slave))]
    [PropertyEditor(typeof(TextboxBase), nameof(TextboxBase.Slave))]
    public partial class SlaveTypeEditor
    {
        public SlaveTypeEditor()
        {
            InitializeComponent();

            DataContextChanged += SlaveTypeEditor_DataContextChanged;
        }

        /// <summary>
        /// Detaches after the first PropertyNode, so a later data context does not re-evaluate the
        /// button state.
        /// </summary>
        private void SlaveTypeEditor_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is PropertyNode propertyNode)
            {
                DataContextChanged -= SlaveTypeEditor_DataContextChanged;
                btnSelectSlave.IsEnabled = propertyNode.HasDBField();
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is PropertyNode propertyNode)
            {
                string currentFieldName = Convert.ToString(propertyNode.Value);
                var comp = propertyNode.FirstProperty.DesignItem.ComponentType;
                string key = propertyNode.GetResolveComponentKey();

                string slaveName = new DesignerWindowManager(key).ShowSlave(currentFieldName);
                // A null or empty name from the picker keeps the current Slave.
                if (!string.IsNullOrEmpty(slaveName))
                {
                    propertyNode.Value = slaveName;
                    tbx.Text = slaveName;
                }
            }
        }

        /// <summary>
        /// Return calls UpdateSource on the Text binding, then selects all text and moves the caret
        /// to the end. Escape calls UpdateTarget to drop the typed edit.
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
