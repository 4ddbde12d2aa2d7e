/*
 * Converts binding values to DateTime: null or DBNull becomes DBHelper.NullDateValue, and anything
 * else is cast, so a value of another type throws.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF
{
    public class DateTimeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DBNull || value == null)
            {
                return DBHelper.NullDateValue;
            };
            return (DateTime)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only simple type names are compared. When they differ, ConvertHelper.ToType converts
            // the value; otherwise it is returned unchanged.
            if (value.GetType().Name != targetType.Name)
            {
                return ConvertHelper.ToType(value, targetType);
            }
            return value;
        }
    }
}
