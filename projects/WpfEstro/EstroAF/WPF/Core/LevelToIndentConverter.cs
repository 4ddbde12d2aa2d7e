/*
 * One-way binding converter that indents by nesting level, with 20 units of left margin per level;
 * level 3 gives Thickness(60, 0, 0, 0).
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    public class LevelToIndentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int.
            return new Thickness(((int)value) * 20d, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
