using System;
using System.Globalization;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Shows a selection value in a three-state check box. The source may be a TempTableColumnIsSelected
    /// (or its number, as stored in the temp tables) or a plain bool: Selected is checked, Unselected
    /// is unchecked and PartiallySelected is the indeterminate null.
    /// </summary>
    public class TempTableIsSelectedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DBNull.Value)
            {
                return false;
            }

            if (value is bool)
            {
                return (bool)value;
            }

            TempTableColumnIsSelected state;
            if (value is TempTableColumnIsSelected)
            {
                state = (TempTableColumnIsSelected)value;
            }
            else if (value is string)
            {
                bool b;
                if (bool.TryParse((string)value, out b))
                {
                    return b;
                }
                state = (TempTableColumnIsSelected)Enum.Parse(typeof(TempTableColumnIsSelected), (string)value, true);
            }
            else
            {
                state = (TempTableColumnIsSelected)System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }

            switch (state)
            {
                case TempTableColumnIsSelected.Selected:
                    return true;
                case TempTableColumnIsSelected.PartiallySelected:
                    return null;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gives back the check box state in the type of the source property: bool for a bool, the
        /// enum or its number otherwise. With no target type the enum is returned.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool? isChecked = value == null || value == DBNull.Value ? (bool?)null : System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            Type type = targetType == null ? typeof(TempTableColumnIsSelected) : (Nullable.GetUnderlyingType(targetType) ?? targetType);

            if (type == typeof(bool))
            {
                if (isChecked == null && targetType != type)
                {
                    return null;
                }
                return isChecked ?? false;
            }

            TempTableColumnIsSelected state = isChecked == null ? TempTableColumnIsSelected.PartiallySelected
                : isChecked.Value ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected;

            if (type == typeof(TempTableColumnIsSelected) || type == typeof(object) || type == typeof(Enum))
            {
                return state;
            }
            return System.Convert.ChangeType((int)state, type, CultureInfo.InvariantCulture);
        }
    }
}
