/*
 * Converts grid cell values for WPF bindings. Enum values go to the view as Int32. On the way
 * back, booleans, enum values or their string forms become the target enum, with
 * TempTableColumnIsSelected handled specially.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ESGridCellValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // null and DBNull pass through unchanged, and any enum is reduced to its integer
            // value.
            if (value != null && value != System.DBNull.Value && value.GetType().IsEnum)
            {
                return System.Convert.ToInt32(value);
            }
            return value;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != null && targetType.IsEnum)
            {


                // A Boolean always maps to TempTableColumnIsSelected, whatever enum targetType
                // names: true gives Selected and false gives Unselected.
                if (value is Boolean)
                {
                    return (Boolean)value ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected;
                }
                else if (value.GetType() == typeof(Pellarex.EstroAF.TempTableColumnIsSelected))
                {
                    return (TempTableColumnIsSelected)value;
                }
                // Anything else is parsed from its string form, so both a member name and a
                // numeric string such as "2" are accepted.
                return Enum.Parse(targetType, System.Convert.ToString(value));
            }
            if (value != null && value is Pellarex.EstroAF.TempTableColumnIsSelected)
            {
                // Int16, Int32 and Int64 targets are all served by Convert.ToInt32.
                if (targetType == typeof(Int32) || targetType == typeof(Int64) || targetType == typeof(Int16)) return System.Convert.ToInt32(value);
            }

            return ConvertHelper.ToType(value, targetType);
        }
    }
}
