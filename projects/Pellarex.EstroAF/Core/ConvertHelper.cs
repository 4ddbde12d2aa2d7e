using System;
using System.Globalization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Value conversions used across layers: a value read from the database, XML or JSON to a
    /// given .NET type, .NET types to and from DataType, values to text by a FormatInfo, and time
    /// values. A time value is an int counting seconds, e.g. 30600 is 08:30.
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// Converts value to type. Null and DBNull give the default of the type (null for
        /// reference and nullable types). Enums are read from their name or number, Guid and
        /// TimeSpan from text, everything else through IConvertible with the invariant culture.
        /// </summary>
        public static object ToType(object value, Type type)
        {
            if (type == null || type == typeof(object))
                return value == DBNull.Value ? null : value;

            if (value == null || value == DBNull.Value)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;

            Type targetType = Nullable.GetUnderlyingType(type) ?? type;

            if (targetType.IsInstanceOfType(value))
                return value;

            if (targetType.IsEnum)
            {
                if (value is string)
                    return Enum.Parse(targetType, (string)value, true);
                return Enum.ToObject(targetType, Convert.ChangeType(value, Enum.GetUnderlyingType(targetType), CultureInfo.InvariantCulture));
            }

            if (targetType == typeof(Guid))
                return value is byte[] ? new Guid((byte[])value) : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));

            if (targetType == typeof(TimeSpan))
                return TimeSpan.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

            if (targetType == typeof(bool) && value is string)
            {
                string text = ((string)value).Trim();
                if (text == "1") return true;
                if (text == "0") return false;
            }

            if (targetType == typeof(string))
                return Convert.ToString(value, CultureInfo.InvariantCulture);

            return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
        }

        public static T ToType<T>(this object value)
        {
            return (T)ToType(value, typeof(T));
        }

        /// <summary>
        /// The DataType that holds values of the .NET type (see DBHelper.GetDbColumnType).
        /// </summary>
        public static DataType ToDataType(Type type)
        {
            return DBHelper.GetDbColumnType(type);
        }

        /// <summary>
        /// The .NET type that holds values of the DataType; None gives object.
        /// </summary>
        public static Type ToSystemType(DataType dataType)
        {
            return Type.GetType(DBHelper.GetTypeFromDataType(dataType));
        }

        /// <summary>
        /// Formats value as the FormatInfo describes it: dates by its ShortDatePattern and
        /// DateSeparator, numbers with its separators and DecimalNumber decimals, as a currency
        /// when it has a Symbol. Without a FormatInfo the current culture applies; null gives an
        /// empty string.
        /// </summary>
        public static string ToFormattedString(this object value, FormatInfo formatInfo)
        {
            if (value == null || value == DBNull.Value)
                return string.Empty;

            if (formatInfo == null)
                return Convert.ToString(value, CultureInfo.CurrentCulture);

            CultureInfo culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();

            if (value is DateTime)
            {
                if (!string.IsNullOrEmpty(formatInfo.DateSeparator))
                    culture.DateTimeFormat.DateSeparator = formatInfo.DateSeparator;
                if (!string.IsNullOrEmpty(formatInfo.TimeSeparator))
                    culture.DateTimeFormat.TimeSeparator = formatInfo.TimeSeparator;
                string pattern = string.IsNullOrEmpty(formatInfo.ShortDatePattern) ? "d" : formatInfo.ShortDatePattern;
                return ((DateTime)value).ToString(pattern, culture);
            }

            if (!(value is IFormattable) || value is Enum)
                return Convert.ToString(value, culture);

            NumberFormatInfo number = culture.NumberFormat;
            if (!string.IsNullOrEmpty(formatInfo.NumberDecimalSeparator))
            {
                number.NumberDecimalSeparator = formatInfo.NumberDecimalSeparator;
                number.CurrencyDecimalSeparator = formatInfo.NumberDecimalSeparator;
            }
            number.NumberGroupSeparator = formatInfo.NumberGroupSeparator ?? string.Empty;
            number.CurrencyGroupSeparator = formatInfo.NumberGroupSeparator ?? string.Empty;
            number.NumberDecimalDigits = formatInfo.DecimalNumber;
            number.CurrencyDecimalDigits = formatInfo.DecimalNumber;

            if (!string.IsNullOrEmpty(formatInfo.Symbol))
            {
                number.CurrencySymbol = formatInfo.Symbol;
                number.CurrencyPositivePattern = formatInfo.PositivePattern;
                number.CurrencyNegativePattern = formatInfo.NegativePattern;
                return ((IFormattable)value).ToString("C", culture);
            }

            return ((IFormattable)value).ToString("N", culture);
        }

        /// <summary>
        /// A time value as text: HourMinute gives "08:30", HourMinuteSecond "08:30:15" and
        /// ProcessingTime, which may pass 24 hours, "123:30:15". Hours and minutes are whole, so
        /// HourMinute drops the seconds.
        /// </summary>
        public static string ToString(int timeValue, TimeInputFormat format = TimeInputFormat.HourMinute)
        {
            int hours = timeValue / 3600;
            int minutes = (timeValue % 3600) / 60;
            int seconds = timeValue % 60;

            switch (format)
            {
                case TimeInputFormat.HourMinuteSecond:
                    return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
                case TimeInputFormat.ProcessingTime:
                    return string.Format("{0:000}:{1:00}:{2:00}", hours, minutes, seconds);
                default:
                    return string.Format("{0:00}:{1:00}", hours, minutes);
            }
        }

        /// <summary>
        /// Reads a time written as ToString writes it ("hh:mm", "hh:mm:ss", "hhh:mm:ss") into
        /// seconds. An empty text is 0. Parts after the format's last are not accepted, minutes and
        /// seconds must be below 60, and hours below 24 except for ProcessingTime.
        /// </summary>
        public static bool TryParseValue(TimeInputFormat format, string text, out int timeValue)
        {
            timeValue = 0;

            if (text == null)
                return false;

            text = text.Trim();
            if (text.Length == 0)
                return true;

            string[] parts = text.Split(':');
            int maxParts = format == TimeInputFormat.HourMinute ? 2 : 3;
            if (parts.Length > maxParts)
                return false;

            int[] values = new int[3];
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.Length == 0)
                    continue;
                if (!int.TryParse(part, NumberStyles.None, CultureInfo.InvariantCulture, out values[i]))
                    return false;
            }

            if (values[1] > 59 || values[2] > 59)
                return false;

            if (format != TimeInputFormat.ProcessingTime && values[0] > 23)
                return false;

            timeValue = values[0] * 3600 + values[1] * 60 + values[2];
            return true;
        }

        /// <summary>
        /// As TryParseValue, but a text that is no valid time throws FormatException.
        /// </summary>
        public static int ToTimeValue(TimeInputFormat format, string text)
        {
            int timeValue;
            if (!TryParseValue(format, text, out timeValue))
                throw new FormatException(string.Format("'{0}' non è un orario valido ({1})", text, format));
            return timeValue;
        }
    }
}
