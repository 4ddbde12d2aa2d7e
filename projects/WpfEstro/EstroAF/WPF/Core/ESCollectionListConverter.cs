using System;
using System.Globalization;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Binds the value of an item-list control (combo box, radio buttons) to its entity property. The
    /// control holds the item value as a number, while the property may be an enum, a number of
    /// another size or a string.
    /// </summary>
    public class ESCollectionListConverter : IValueConverter
    {
        /// <summary>
        /// Property value to item value: an enum gives its number; null and DBNull give 0, the
        /// control's empty value. A text that is not a number is passed on unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DBNull.Value)
            {
                return 0;
            }

            if (value is Enum || value is bool)
            {
                return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }

            if (value is string)
            {
                int number;
                if (int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    return number;
                }
                return value;
            }

            return value;
        }

        /// <summary>
        /// Item value to property value, in the type of the property (an enum member for an enum).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType == null || targetType == typeof(object))
            {
                return value;
            }

            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (value == null || value == DBNull.Value)
            {
                return type != targetType || !type.IsValueType ? null : Activator.CreateInstance(type);
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsEnum)
            {
                return Enum.ToObject(type, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }

            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
