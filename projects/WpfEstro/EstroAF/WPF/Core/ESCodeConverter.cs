/*
 * Converts values bound to code-edit controls. A missing value (null or DBNull) turns into the
 * default of the control's edit or data type, but only when the converter parameter is an ESCode
 * with a view name. Present values pass through, except that empty non-value-type text becomes
 * string.Empty and enums become int. ConvertBack parses enums by name or number and sends every
 * other type to ConvertHelper.ToType.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
namespace Pellarex.EstroAF.WPF.Core
{
    public class ESCodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == DBNull.Value || value == null)
            {
                if (parameter == null)
                {
                    return null;
                }

                // The parameter type is matched by its simple name before the cast. Without an
                // ESCode parameter that has a ViewName, a missing value converts to null.
                if (parameter.GetType().Name == typeof(ESCode).Name && !string.IsNullOrEmpty(((ESCode)parameter).ViewName))
                {
                    ESCode esCode = (ESCode)parameter;
                    // Hosted controls get a default only when their EditValue binding sits on a
                    // Cell whose column is a CodeDefinition with LinkedDataValue set and EditType
                    // known; every other hosted case returns null.
                    if (esCode.Hosted)
                    {
                        BindingExpression bnd = BindingOperations.GetBindingExpression(esCode, ESCode.EditValueProperty);
                        if (bnd != null && bnd.DataItem is Cell)
                        {
                            CodeDefinition cellDef = ((Cell)bnd.DataItem).ColumnDefinition as CodeDefinition;
                            if (cellDef != null)
                            {
                                if (!string.IsNullOrEmpty(cellDef.LinkedDataValue))
                                {
                                    if (esCode.EditType != null)
                                    {
                                        return DBHelper.GetDefaultValue(esCode.EditType);
                                    }
                                }
                            }
                        }
                        return null;
                    }
                    else
                    {
                        // Non-hosted controls get a default for DataType only while their
                        // definition is valid; otherwise the path falls to null below.
                        if (esCode.IsDefinitionValid)
                        {
                            if (esCode.DataType != null)
                            {
                                return DBHelper.GetDefaultValue(esCode.DataType);
                            }
                        }
                    }
                }
                return null;
            }
            else
            {
                // Value types skip this test, so 0 or false are passed through rather than turned
                // into empty text.
                if (!value.GetType().IsValueType && string.IsNullOrEmpty(value.ToString()))
                {
                    return string.Empty;
                }
                else
                {
                    if (value.GetType().IsEnum)
                    {
                        // The unboxing cast yields the enum's numeric value; a member whose value
                        // is 2 binds as 2.
                        return (int)value;
                    }
                    return value;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != null && targetType.IsEnum)
            {
                // Enum.Parse accepts either the member name or its numeric text, so both "2" and
                // the name of member 2 give the same value.
                return Enum.Parse(targetType, value.ToString());
            }

            return ConvertHelper.ToType(value, targetType);
        }
    }
}
