/*
 * Property grid editor for the EnumName property of ESComboBox, made of a text box bound to the
 * property value and a button that opens an enum picker. The button passes the current value to
 * DesignerWindowManager.ShowEnum and writes the chosen name into both the property node and the
 * text box. In the text box, Enter pushes the typed text to the bound property and Escape discards
 * the edit by rereading the bound value.
 */
using ICSharpCode.WpfDesign.PropertyGrid;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Designer.TypeEditor
{
    [PropertyEditor(typeof(ESComboBox), "EnumName")]
    public partial class EnumNameEditor : UserControl
    {
        public EnumNameEditor() : base()
        {
            InitializeComponent();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The editor's DataContext is the property grid node; any other context makes the
            // button do nothing.
            var node = this.DataContext as PropertyNode;
            if (node != null)
            {
                string enumName = node.ValueString;
                var manager = new Pellarex.EstroAF.Designer.DesignerWindowManager(node.GetResolveComponentKey());
                var enumInfo = manager.ShowEnum(enumName);
                // A null result or one without a name leaves the property unchanged.
                if (enumInfo != null && !string.IsNullOrEmpty(enumInfo.Name))
                {
                    node.Value = enumInfo.Name;
                    tbx.Text = enumInfo.Name;
                }
            }
        }
        private void tbx_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // force update of binding source
                BindingOperations.GetBindingExpressionBase(tbx, TextBox.TextProperty).UpdateSource();
                // select all text when return key is pressed: all other key must have the default behavior 
                tbx.SelectAll();
                tbx.CaretIndex = Math.Max(0, tbx.Text.Length);
            }
            else if (e.Key == Key.Escape)
            {
                // escape the change on the control: reread binding value
                tbx.GetBindingExpression(TextBox.TextProperty).UpdateTarget();
                // After the bound value is restored, the caret is placed at the end of the text.
                tbx.CaretIndex = Math.Max(0, tbx.Text.Length);
            }
        }
    }
}
