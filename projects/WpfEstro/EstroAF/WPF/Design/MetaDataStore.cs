/*
 * Supplies the WPF designer with an attribute table that keeps certain controls out of the toolbox
 * and hides one property from the property grid. The getter scans the assembly containing
 * ItemWindowBase for hidden-marked types, adds a fixed list of types, then builds the table.
 */
using Microsoft.Windows.Design;
using Microsoft.Windows.Design.Metadata;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using Pellarex.EstroAF.WPF.UserControls;

namespace Pellarex.EstroAF.WPF.Design
{
    public class MetaDataStore : IProvideAttributeTable
    {
        #region IProvideAttributeTable Members

        public AttributeTable AttributeTable
        {
            get
            {
                AttributeTableBuilder tableBuilder = new AttributeTableBuilder();
                // A type qualifies only when exactly one DesignerVisibilityAttribute with Hidden
                // visibility is found, inherited ones included; a type with none, or with two,
                // stays in the toolbox.
                typeof(ItemWindowBase).Assembly.GetTypes().Where(a => a.GetCustomAttributes(typeof(DesignerVisibilityAttribute), true).Cast<DesignerVisibilityAttribute>().Where(b => b.Visibility == DesignerVisibility.Hidden).Count() == 1).ToList()
                    .ForEach(a => tableBuilder.AddCustomAttributes(a, new Attribute[] { new ToolboxBrowsableAttribute(false) }));
                // These types are hidden whether or not they carry DesignerVisibilityAttribute.
                tableBuilder.AddCustomAttributes(typeof(CodeViewList), new Attribute[] { new ToolboxBrowsableAttribute(false) });
                tableBuilder.AddCustomAttributes(typeof(ExceptionDialog), new Attribute[] { new ToolboxBrowsableAttribute(false) });
                tableBuilder.AddCustomAttributes(typeof(UserMessageUC), new Attribute[] { new ToolboxBrowsableAttribute(false) });
                tableBuilder.AddCustomAttributes(typeof(ExtenderControlBase), new Attribute[] { new ToolboxBrowsableAttribute(false) });
                tableBuilder.AddCustomAttributes(typeof(DynamicContainerBase), new Attribute[] { new ToolboxBrowsableAttribute(false) });
                tableBuilder.AddCustomAttributes(typeof(WizardStateList), new Attribute[] { new ToolboxBrowsableAttribute(false) });
                tableBuilder.AddCustomAttributes(typeof(WizardSaveState), new Attribute[] { new ToolboxBrowsableAttribute(false) });
                // This entry hides only ESGrid's AllowDrop property, not the control.
                tableBuilder.AddCustomAttributes(typeof(ESGrid), "AllowDrop", new Attribute[] { BrowsableAttribute.No });

                // Nothing is cached, so each read of the property repeats the assembly scan.
                return tableBuilder.CreateTable();
            }
        }

        #endregion
    }
}
