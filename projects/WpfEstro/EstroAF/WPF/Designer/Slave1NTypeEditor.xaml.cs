/*
 * Property-grid editor for a list view's Source that picks a source table from a dialog. It is
 * enabled only when the hosting editor's settings report IsCard, checked once when the first
 * PropertyNode arrives as DataContext. A chosen table name becomes the Source value and, when
 * present among the set properties, the ControlDescriptorName too.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Linq;
using ICSharpCode.WpfDesign.PropertyGrid;
using ICSharpCode.WpfDesign;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Designer
{
  [PropertyEditor(typeof(ListViewBase), nameof(ListViewBase.Source))]
  public partial class AutoSlave1NTypeEditor : UserControl
  {
    public AutoSlave1NTypeEditor()
    {
      InitializeComponent();
    }

    protected override void OnInitialized(EventArgs e)
    {
      base.OnInitialized(e);
      // The enabled state depends on the node, so it is set when the DataContext changes rather
      // than here.
      DataContextChanged += SourceTypeEditor_DataContextChanged;
    }
    private void SourceTypeEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      PropertyNode node = DataContext as PropertyNode;
      if (node != null)
      {
        // Unsubscribing after the first PropertyNode means later DataContext changes do not
        // re-evaluate IsEnabled.
        DataContextChanged -= SourceTypeEditor_DataContextChanged;
        IsEnabled = node.HasDBField();
      }
    }
    private void Button_Click(object sender, RoutedEventArgs e)
    {
      PropertyNode node = DataContext as PropertyNode;
      if (node != null)
      {
        var value = Convert.ToString(node.Value);
        var resolveComponentKey = node.GetResolveComponentKey();
        var autoSlave1NEntity = new DesignerWindowManager(resolveComponentKey).ShowSource(value);
        // A null entity or one without a table name changes nothing.
        if (autoSlave1NEntity != null && !string.IsNullOrEmpty(autoSlave1NEntity.TableName))
        {
          node.Value = autoSlave1NEntity.TableName;
          tbx.Text = autoSlave1NEntity.TableName;
          if (!string.IsNullOrEmpty(autoSlave1NEntity.TableName))
          {
            // ControlDescriptorName is updated only if it appears among the design item's set
            // properties.
            var fieldDBProperty = node.FirstProperty.DesignItem.AllSetProperties.FirstOrDefault(a => a.Name == nameof(ListViewBase.ControlDescriptorName));
            fieldDBProperty?.SetValue(autoSlave1NEntity.TableName);
          }
        }
      }
    }

    private void tbx_KeyDown(object sender, KeyEventArgs e)
    {
      // Return commits and selects the text; Escape restores the bound value.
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
