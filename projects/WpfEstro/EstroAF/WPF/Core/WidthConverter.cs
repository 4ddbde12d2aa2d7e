/*
 * One-way WPF converter that parses the bound value as a double and subtracts the numeric
 * converter parameter, e.g. 300 with parameter "20" gives 280. A value that does not parse is
 * returned unchanged, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    internal class WidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double width = double.NaN;
            double increment = 0;
            if (parameter != null)
            {
                // A missing or unparsable parameter leaves increment at 0, so the width passes
                // through unchanged.
                double.TryParse(parameter.ToString(), out increment);
            }

            if (double.TryParse(System.Convert.ToString(value.ToString()), out width))
            {
                return width - increment;
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
