/*
 * Edits the Field property of ESCheckBox, ESComboBox, ESModal and TextboxBase in the designer
 * property grid, either through a picker dialog or by typing into tbx. The button is enabled once,
 * from the first PropertyNode data context, depending on whether the node has a database field. On
 * click, the control's Slave and IsExtension values are read by reflection, and either the
 * entity-field picker or the plain field picker opens. If a plain pick names an existing column of
 * the entity, it is redirected: IsExtension becomes No and Field is set to the matching entity
 * property.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Core.Designer;
using ICSharpCode.WpfDesign.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Pellarex.EstroAF.WPF.Designer.TypeEditor
{
    [PropertyEditor(typeof(ESCheckBox), nameof(ESCheckBox.Field))]
    [PropertyEditor(typeof(ESComboBox), nameof(ESComboBox.Field))]
    [PropertyEditor(typeof(ESModal), nameof(ESModal.Field))]
    [PropertyEditor(typeof(TextboxBase), nameof(TextboxBase.Field))]

    public partial class FieldTypeEditor
    {
        public FieldTypeEditor()
        {
            InitializeComponent();
            DataContextChanged += FieldTypeEditor_DataContextChanged;
        }

        /// <summary>
        /// Runs for the first data context that is a PropertyNode and then detaches itself, so the
        /// button state is computed once and is not refreshed by later data context changes.
        /// </summary>
        private void FieldTypeEditor_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (DataContext is PropertyNode propertyNode)
            {
                DataContextChanged -= FieldTypeEditor_DataContextChanged;
                btnSelectField.IsEnabled = propertyNode.HasDBField();
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is PropertyNode propertyNode)
            {
                string currentFieldName = Convert.ToString(propertyNode.Value);
                string currentSlave = GetSlaveName(propertyNode);
                var dataTypelist = TypeEditorHelper.GetDataTypeFromControl(propertyNode.FirstProperty.DesignItem.ComponentType);
                string key = propertyNode.GetResolveComponentKey();

                // Controls whose IsExtension is No pick from the entity's own properties. Every
                // other value, including controls with no IsExtension property, uses the plain
                // field picker.
                if (GetIsExtension(propertyNode) == IsExtensionDesignEnum.No)
                {
                    Type entityType = propertyNode.GetEntityType();

                    string structureProperty = new DesignerWindowManager(key).ShowEntityField(currentFieldName, currentSlave, entityType, dataTypelist);
                    // A null or empty result means the dialog returned nothing, so the current
                    // value is kept.
                    if (!string.IsNullOrEmpty(structureProperty))
                    {
                        propertyNode.Value = structureProperty;
                        tbx.Text = structureProperty;
                    }
                }
                else
                {
                    string propertyName = new DesignerWindowManager(key).ShowField(currentFieldName, currentSlave, dataTypelist);
                    if (!string.IsNullOrEmpty(propertyName))
                    {
                        // When the picked name matches an entity column, that method has already
                        // rewritten Field and IsExtension, so the raw name must not overwrite it.
                        if (!CheckFieldNameOverEntityProperty(propertyNode, propertyName))
                        {
                            propertyNode.Value = propertyName;
                            tbx.Text = propertyName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the control's Slave value read by reflection, or null when the component type
        /// has no Slave property or the value is not a string.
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
        /// Falls back to Si when the component type has no IsExtension property.
        /// </summary>
        private static IsExtensionDesignEnum GetIsExtension(PropertyNode propertyNode)
        {
            var p = ReflectionHelper.GetProperty(propertyNode.FirstProperty.DesignItem.ComponentType, nameof(ESCheckBox.IsExtension));
            if (p != null)
            {
                return (IsExtensionDesignEnum)p.GetValue(propertyNode.FirstProperty.DesignItem.Component, null);
            }

            return IsExtensionDesignEnum.Si;
        }

        /// <summary>
        /// Returns true only after replacing the picked column name with an entity property. The
        /// match is case-insensitive on the Column attribute's Name, so "CODICE" matches a property
        /// whose column is "Codice".
        /// </summary>
        private bool CheckFieldNameOverEntityProperty(PropertyNode propertyNode, string currentFieldName)
        {
            if (!string.IsNullOrEmpty(currentFieldName))
            {
                if (GetIsExtension(propertyNode) != IsExtensionDesignEnum.No)
                {
                    var entityType = propertyNode.GetEntityType();
                    var currentSlave = GetSlaveName(propertyNode);

                    var entityProperty = ReflectionHelper.GetPropertiesByAttribute<ColumnAttribute>(entityType);

                    // With a Slave name set, the search moves to the slave's type. For a generic
                    // enumerable such as List<T>, the columns of T are searched; for any other
                    // type, including string (which is not generic), the columns of the property's
                    // own type are searched. If no property matches the slave name, the entity's
                    // own columns stay in use.
                    if (!string.IsNullOrEmpty(currentSlave))
                    {
                        var slaveProperty = entityProperty.FirstOrDefault(a => a.Name.ToLower() == currentSlave.ToLower());
                        if (slaveProperty != null)
                        {
                            if (typeof(System.Collections.IEnumerable).IsAssignableFrom(slaveProperty.PropertyType) && slaveProperty.PropertyType.IsGenericType)
                            {
                                entityProperty = ReflectionHelper.GetPropertiesByAttribute<ColumnAttribute>(slaveProperty.PropertyType.GetGenericArguments()[0]);
                            }
                            else
                            {
                                entityProperty = ReflectionHelper.GetPropertiesByAttribute<ColumnAttribute>(slaveProperty.PropertyType);
                            }
                        }
                    }

                    var fieldProperty = entityProperty.FirstOrDefault(a => a.GetCustomAttribute<ColumnAttribute>().Name.ToLower() == currentFieldName.ToLower());

                    if (fieldProperty != null)
                    {
                        // The switch happens only when IsExtension is among the properties already
                        // set on the design item. Otherwise false is returned and the picked name
                        // is assigned unchanged.
                        var propExt = propertyNode.FirstProperty.DesignItem.AllSetProperties.FirstOrDefault(a => a.Name == nameof(ESCheckBox.IsExtension));
                        if (propExt != null)
                        {
                            propExt.SetValue(IsExtensionDesignEnum.No);

                            propExt = propertyNode.FirstProperty.DesignItem.AllSetProperties.FirstOrDefault(a => a.Name == nameof(ESCheckBox.Field));
                            propExt.SetValue(fieldProperty.Name);

                            // Tells the user which database field name was replaced by which
                            // entity property.
                            propertyNode.ShowNotification(new TextItem("Il campo a database <{0}> è stato sostituito con l'esistente proprietà dell'entità <{1}> ", -1, new string[] { currentFieldName, fieldProperty.Name }), NotificationIcons.Info);

                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Return commits the typed text to the bound property. Escape reloads the text from the
        /// bound property, discarding the edit.
        /// </summary>
        private void tbx_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                var x = System.Windows.Data.BindingOperations.GetBindingExpressionBase(tbx, System.Windows.Controls.TextBox.TextProperty);
                x.UpdateSource();

                tbx.SelectAll();
                // Places the caret at the end of the text.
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
