using System;
using System.Globalization;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Binds the value of a numeric control to its entity property. The control holds the number in
    /// its own type; going back it is converted to the type of the property (Int32, Decimal, Double,
    /// their nullable forms, ...). A database null reads as no value.
    /// </summary>
    public class ValueTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == DBNull.Value ? null : value;
        }

        /// <summary>
        /// No value gives null for a nullable or reference property and the type's zero otherwise.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == null || targetType == typeof(object))
            {
                return value;
            }

            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (value == null || value == DBNull.Value || (value is string && ((string)value).Length == 0))
            {
                return type != targetType || !type.IsValueType ? null : Activator.CreateInstance(type);
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsEnum)
            {
                return Enum.ToObject(type, System.Convert.ToInt64(value, culture ?? CultureInfo.CurrentCulture));
            }

            return System.Convert.ChangeType(value, type, culture ?? CultureInfo.CurrentCulture);
        }
    }
}
