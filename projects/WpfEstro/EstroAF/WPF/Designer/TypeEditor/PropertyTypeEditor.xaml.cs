/*
 * Edits the Property property of ESCheckBox, ESComboBox, ESModal and TextboxBase. The button
 * gathers the current value, the control's Slave name and the data types allowed for the control
 * type. It then opens the property picker for the node's component key and applies the returned
 * PropertyName when it is non-empty. Text typed into tbx is committed on Return and reverted on
 * Escape.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Core.Designer;
using ICSharpCode.WpfDesign.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pellarex.EstroAF.WPF.Designer.TypeEditor
{
    [PropertyEditor(typeof(ESCheckBox), nameof(ESCheckBox.Property))]
    [PropertyEditor(typeof(ESComboBox), nameof(ESComboBox.Property))]
    [PropertyEditor(typeof(ESModal), nameof(ESModal.Property))]
    [PropertyEditor(typeof(TextboxBase), nameof(TextboxBase.Property))]
    public partial class PropertyTypeEditor
    {
        public PropertyTypeEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chosen name is applied as is, without being checked against entity columns.
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is PropertyNode propertyNode)
            {
                string currentFieldName = Convert.ToString(propertyNode.Value);
                string currentSlave = GetSlaveName(propertyNode);
                var dataTypelist = TypeEditorHelper.GetDataTypeFromControl(propertyNode.FirstProperty.DesignItem.ComponentType);
                string key = propertyNode.GetResolveComponentKey();

                var info = new DesignerWindowManager(key).ShowProperty(currentFieldName, currentSlave, dataTypelist);
                // The dialog can return null or an info with no name; both leave the value
                // untouched.
                if (info != null && !String.IsNullOrEmpty(info.PropertyName))
                {
                    propertyNode.Value = info.PropertyName;
                    tbx.Text = info.PropertyName;
                }
            }
        }

        /// <summary>
        /// Reads Slave by reflection on the component. Returns null when the control type has no
        /// Slave property or its value is not a string.
        /// </summary>
        private static string GetSlaveName(PropertyNode propertyNode)
        {
            string currentSlave = null;
            var p = ReflectionHelper.GetProperty(propertyNode.FirstProperty.DesignItem.ComponentType, nameof(ESCheckBox.Slave));
            if (p != null)
            {
                currentSlave = p.GetValue(propertyNode.FirstProperty.DesignItem.Component, null) as string;
            }

            return currentSlave;
        }

        /// <summary>
        /// Maps a control type to the data types it accepts, matching on the lowercased type name,
        /// so ESCode and escode are the same case. ESCode gives Int and String, ESTime and
        /// ESInteger give Int, ESModal gives five types, ESCheckBox gives Boolean, and any unlisted
        /// type gives String.
        /// </summary>
        private List<DataType> GetDataTypeFromControl(Type estroControlType)
        {
            var ret = new List<DataType>();
            switch (estroControlType.Name.ToLower())
            {
                case "escode":
                    ret.Add(DataType.Int);
                    ret.Add(DataType.String);
                    break;

                case "estime":
                case "esinteger":
                    ret.Add(DataType.Int);
                    break;

                case "esdecimal":
                    ret.Add(DataType.Decimal);
                    break;

                case "esdouble":
                    ret.Add(DataType.Double);
                    break;

                case "esmodal":
                    ret.Add(DataType.String);
                    ret.Add(DataType.Int);
                    ret.Add(DataType.Decimal);
                    ret.Add(DataType.Double);
                    ret.Add(DataType.Date);
                    break;

                case "esdate":
                    ret.Add(DataType.Date);
                    break;

                case "escheckbox":
                    ret.Add(DataType.Boolean);
                    break;

                default:
                    ret.Add(DataType.String);
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Return writes the tbx text to the bound source and puts the caret at the end. Escape
        /// reloads tbx from the source, discarding the edit.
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
