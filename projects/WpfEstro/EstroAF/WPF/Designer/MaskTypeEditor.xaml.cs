/*
 * Property-grid editor for an ESText Mask: the text box edits the mask and the button opens
 * mask-format documentation by passing a fixed address to ProcessHelper.RunProcess.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ICSharpCode.WpfDesign.PropertyGrid;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Services;

namespace Pellarex.EstroAF.WPF.Designer
{
  [PropertyEditor(typeof(ESText), nameof(ESText.Mask))]
  public partial class MaskTypeEditor : UserControl
  {
    public MaskTypeEditor()
    {
      InitializeComponent();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      ProcessHelper.RunProcess("https://docs.microsoft.com/it-it/dotnet/api/system.windows.forms.maskedtextbox.mask?view=netframework-4.6");
    }

    private void tbx_KeyDown(object sender, KeyEventArgs e)
    {
      // Return commits the text to the Mask binding and selects it; Escape restores the bound
      // value, dropping the unsaved edit.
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
