/*
 * Property-grid editor for a list view's Columns, where a button opens the column dialog and
 * rebuilds the designer's column collection from its result. The click handler gathers the current
 * columns and, when a PropertySource is set, the detail columns a resolved
 * ISlave1NPropertySourceColumnService reads for it. When the dialog returns a list, existing
 * column elements are deleted and each definition is registered as a new design item. Optional and
 * type-specific properties are written only when they differ from defaults, and the list view then
 * refreshes its designer columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.WpfDesign;
using ICSharpCode.WpfDesign.PropertyGrid;
using ICSharpCode.WpfDesign.Designer;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Services;

namespace Pellarex.EstroAF.WPF.Designer
{
  [PropertyEditor(typeof(ListViewBase), nameof(ListViewBase.Columns))]
  public partial class ColumnsEditor : UserControl
  {
    public ColumnsEditor()
    {
      InitializeComponent();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      PropertyNode node = DataContext as PropertyNode;
      if (node != null)
      {
        // The node's value must be a List<AbstractDefinition>; it seeds the dialog with the
        // current columns.
        var columns = (List<AbstractDefinition>)node.Value;
        var prop = node.FirstProperty;

        var designItemList = prop.DesignItem.Component as ListViewBase;
        var slave1NDetailColumns = new ColumnDefinitions();
        // This key selects which registered services and windows get resolved; it is null when no
        // hosting editor component is found.
        var resolveComponentKey = node.GetResolveComponentKey();

        var sourceProp = node.FirstProperty.DesignItem.AllSetProperties.FirstOrDefault(a => a.Name == "PropertySource");
        if (sourceProp != null && !string.IsNullOrEmpty(sourceProp.TextValue))
        {
          var slave1NService = EstroAFDesignerContext.Current.Resolve<ISlave1NPropertySourceColumnService>(resolveComponentKey);
          try
          {
            slave1NDetailColumns = slave1NService.ReadPropertySourceColumns(sourceProp.TextValue);
          }
          catch (Exception exc)
          {
            // A failing source read aborts the click before the dialog opens, leaving the columns
            // untouched.
            System.Windows.MessageBox.Show(exc.Message, "Recupero proprietà dello Slave1N fallito");
            return;
          }
        }

        var newcolumns = new DesignerWindowManager(resolveComponentKey).ShowColumns(columns, slave1NDetailColumns.ToList());
        // A null result leaves the existing columns as they are.
        if (newcolumns != null)
        {
          var componentService = prop.DesignItem.Services.Component;
          // Old elements are removed before new ones are added, so the collection ends up holding
          // the dialog's list in its order.
          ModelTools.DeleteComponents(prop.CollectionElements.ToList());
          foreach (var newcol in newcolumns)
          {
            var newItem = componentService.RegisterComponentForDesigner(prop.DesignItem, newcol);
            newItem.Properties[nameof(AbstractDefinition.Property)].SetValue(newcol.Property);
            newItem.Properties[nameof(AbstractDefinition.Description)].SetValue(newcol.Description);
            newItem.Properties[nameof(AbstractDefinition.CharNumber)].SetValue(newcol.CharNumber);

            // Only non-empty or true values are written, which keeps unset properties off the
            // design item.
            if (!string.IsNullOrEmpty(newcol.ControlDescriptorName))
              newItem.Properties[nameof(AbstractDefinition.ControlDescriptorName)].SetValue(newcol.ControlDescriptorName);
            if (newcol.IsReadOnly)
              newItem.Properties[nameof(AbstractDefinition.IsReadOnly)].SetValue(newcol.IsReadOnly);
            if (!string.IsNullOrEmpty(newcol.FilterbarTablePrefix))
              newItem.Properties[nameof(AbstractDefinition.FilterbarTablePrefix)].SetValue(newcol.FilterbarTablePrefix);

            switch (newcol.Type.Name)
            {
              case nameof(IntegerDefinition):
              case nameof(DecimalDefinition):
              case nameof(DoubleDefinition):
              case nameof(DateDefinition):
                var formatInfoName = newcol as AbstractNumericDefinition;
                // The format name is stored only when it differs from that type's built-in one; an
                // IntegerDefinition with "Intero" writes nothing, while one with "Valuta" stores
                // "Valuta".
                if (((newcol.Type.Name == nameof(IntegerDefinition) && formatInfoName.FormatInfoName != "Intero") ||
                    (newcol.Type.Name == nameof(DecimalDefinition) && formatInfoName.FormatInfoName != "Valuta") ||
                    (newcol.Type.Name == nameof(DoubleDefinition) && formatInfoName.FormatInfoName != "Numerico") ||
                    (newcol.Type.Name == nameof(DateDefinition) && formatInfoName.FormatInfoName != "Data")))
                  newItem.Properties[nameof(ESModal.FormatInfoName)].SetValue(formatInfoName.FormatInfoName);
                break;

              case nameof(CodeDefinition):
                // A code column bound to a control descriptor gets no ViewName; otherwise a null
                // ViewName is stored as an empty string.
                if (!string.IsNullOrEmpty(newcol.ControlDescriptorName)) break;
                newItem.Properties["ViewName"].SetValue(((CodeDefinition)newcol).ViewName ?? string.Empty);
                break;

              case nameof(TextDefinition):
                var textType = ((TextDefinition)newcol).TextType;
                // TextType.Text is left unwritten; any other text type is stored.
                if (textType == TextType.Text) break;
                newItem.Properties[nameof(TextDefinition.TextType)].SetValue(textType);
                break;

              case nameof(ComboDefinition):
                newItem.Properties[nameof(ComboDefinition.EnumName)].SetValue(((ComboDefinition)newcol).EnumName);
                break;

              case nameof(ActionDefinition):
                newItem.Properties[nameof(ActionDefinition.Action)].SetValue(((ActionDefinition)newcol).Action);
                break;

              case nameof(TimeDefinition):
                var timeInputFormat = ((TimeDefinition)newcol).TimeInputFormat;
                // HourMinute is left unwritten; any other input format is stored.
                if (timeInputFormat == TimeInputFormat.HourMinute) break;
                newItem.Properties[nameof(TimeDefinition.TimeInputFormat)].SetValue(timeInputFormat);
                break;

              case nameof(ModalDefinition):
                var itemName = ((ModalDefinition)newcol).ItemName;
                // ItemName is stored, as empty when null, only for columns without a control
                // descriptor.
                if (string.IsNullOrEmpty(newcol.ControlDescriptorName))
                  newItem.Properties["ItemName"].SetValue(itemName ?? string.Empty);
                break;
            }
            prop.CollectionElements.Add(newItem);
          }
          // Called once after the whole collection is rebuilt so the list view redraws its
          // designer columns from it.
          designItemList.RefreshDesignerColumns();
        }
      }
    }
  }
}
