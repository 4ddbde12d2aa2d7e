/*
 * Binding converter that shortens long strings for display and appends an ellipsis when they
 * exceed a character limit; non-string values pass through unchanged.
 */
using System;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Value converter to display value
    /// </summary>
    public class CutCharacterConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var valueString = value as string;

            if (valueString != null)
            {
                var max = 10;
                var number = -1;
                // The limit defaults to 10 and is replaced by the converter parameter whenever its
                // text parses as an int, e.g. parameter "5" turns "Hello world" into "Hello...".
                if (parameter != null && int.TryParse(parameter.ToString(), out number))
                {
                    max = number;
                }
                // A string exactly at the limit is returned whole, without the ellipsis.
                if (valueString.Length > max)
                    return valueString.Substring(0, max) + "...";

                return valueString;
            }

            return value;
        }

        /// <summary>
        /// Conversion is one-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
