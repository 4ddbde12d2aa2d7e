/*
 * Binding converter that flips a bool in both directions so a binding can show the opposite of its
 * source; any non-bool value, including null, passes through unchanged.
 */
using System;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Converter
{
    /// <summary>
    /// Reverse bool value
    /// </summary>
    internal class NegateConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
                return !(bool)value;
            return value;
        }

        /// <summary>
        /// Negating again on the way back restores the source value, so a two-way binding
        /// round-trips.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
                return !(bool)value;
            return value;
        }

        #endregion
    }
}
