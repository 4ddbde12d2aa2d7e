/*
 * Property-grid editor for the ViewName property of ESCode, made of a text box bound to the
 * property and a button that opens a view-name picker. Return pushes the typed text into the
 * property, while Escape reloads the property value and discards the edit.
 */
using ICSharpCode.WpfDesign.PropertyGrid;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Pellarex.EstroAF.WPF.Designer.TypeEditor;
using ICSharpCode.WpfDesign;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Designer.TypeEditor
{
    /// <summary>
    /// Interazione per ViewNameEditor.xaml
    /// </summary>
    [PropertyEditor(typeof(ESCode), "ViewName")]
    public partial class ViewNameEditor : System.Windows.Controls.UserControl
    {
        public ViewNameEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the picker with the current value; a null result leaves everything as it was.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PropertyNode nodeSource = DataContext as PropertyNode;
            if (nodeSource != null)
            {
                string currentViewName = Convert.ToString(nodeSource.Value);
                var result = new DesignerWindowManager(nodeSource.GetResolveComponentKey()).ShowViewName(currentViewName, true);
                if (result != null)
                {
                    // Both the property node and the text box are written so the stored value and
                    // the visible text agree.
                    nodeSource.Value = result.ViewName;
                    tbx.Text = result.ViewName;
                }
            }
        }

        private void tbx_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return commits the typed text to the bound property right away.
                var b = BindingOperations.GetBindingExpressionBase(tbx, TextBox.TextProperty);
                b.UpdateSource();
                tbx.SelectAll();
                tbx.CaretIndex = Math.Max(0, tbx.Text.Length);
            }
            else if (e.Key == Key.Escape)
            {
                // Escape reads the source value back into the box, undoing typing that was not
                // committed.
                var b = BindingOperations.GetBindingExpression(tbx, TextBox.TextProperty);
                b.UpdateTarget();
                tbx.CaretIndex = Math.Max(0, tbx.Text.Length);
            }
        }
    }
}
