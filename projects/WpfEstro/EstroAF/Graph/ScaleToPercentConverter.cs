/*
 * Converts a scale factor to a whole percentage for display, optionally as text with a percent
 * sign, and turns a percentage back into a factor.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pellarex.EstroAF.Graph;

namespace Pellarex.EstroAF.Graph
{
    public class ScaleToPercentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // The cast to int truncates toward zero: 1.257 gives 125.7, then 125.
            double percentValue = (int)((double)value * 100);

            // With the parameter "%" the result is the string "125 %".
            if (parameter as string == "%")
            {
                return string.Format("{0} %", percentValue);
            }

            return percentValue;
        }

        public object ConvertBack(object value, Type targetType, Object parameter, CultureInfo culture)
        {
            var revert = (double)value;
            // Expects a double; 125 returns 1.25.
            return revert / 100;
        }
    }
}
