/*
 * Property-grid editor for FormatInfoName on ESModal and numeric controls: a text box edits the
 * name directly and a button picks it from the format dialog, while key handling commits or
 * reverts the text box binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ICSharpCode.WpfDesign.PropertyGrid;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Services;

namespace Pellarex.EstroAF.WPF.Designer
{
  [PropertyEditor(typeof(ESModal), nameof(ESModal.FormatInfoName))]
  [PropertyEditor(typeof(NumericBase), nameof(NumericBase.FormatInfoName))]
  public partial class FormatInfoEditor : UserControl
  {
    public FormatInfoEditor()
    {
      InitializeComponent();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      PropertyNode node = DataContext as PropertyNode;
      if (node != null)
      {
        // Convert.ToString turns a null value into an empty string before it seeds the dialog.
        var value = Convert.ToString(node.Value);
        var resolveComponentKey = node.GetResolveComponentKey();
        var newFormatInfoName = new DesignerWindowManager(resolveComponentKey).ShowFormatInfo(value);
        // An empty or null choice keeps the current value; a chosen name is written to the node
        // and mirrored into the text box.
        if (!string.IsNullOrEmpty(newFormatInfoName))
        {
          node.Value = newFormatInfoName;
          tbx.Text = newFormatInfoName;
        }
      }
    }

    private void tbx_KeyDown(object sender, KeyEventArgs e)
    {
      // Return pushes the typed text into the bound property; Escape reloads it from the property,
      // discarding the edit, and both move the caret to the end.
      if (e.Key == Key.Return)
      {
        BindingExpressionBase be = BindingOperations.GetBindingExpressionBase(tbx, TextBox.TextProperty);
        be.UpdateSource();
        tbx.SelectAll();
        tbx.CaretIndex = Math.Max(0, tbx.Text.Length);
      }
      else if (e.Key == Key.Escape)
      {
        BindingExpression be = BindingOperations.GetBindingExpression(tbx, TextBox.TextProperty);
        be.UpdateTarget();
        tbx.CaretIndex = Math.Max(0, tbx.Text.Length);
      }
    }
  }
}
