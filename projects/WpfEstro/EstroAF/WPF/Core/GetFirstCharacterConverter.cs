/*
 * Binding converter that reduces a string to its first character in upper case; non-string values
 * pass through unchanged.
 */
using System;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Value converter to display value
    /// </summary>
    public class GetFirstCharacterConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var valueString = value as string;

            if (valueString != null)
            {
                // An empty string yields an empty string instead of calling Substring; ToUpper
                // uses the current culture.
                return valueString.Length > 0 ? valueString.Substring(0, 1).ToUpper() : "";
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way only, so bindings using it cannot write back.
            throw new NotImplementedException();
        }

        #endregion
    }
}
