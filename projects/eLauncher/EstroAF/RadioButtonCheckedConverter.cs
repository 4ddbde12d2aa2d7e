/*
 * WPF converter that lets several radio buttons share one bound value: a button is checked when
 * the value equals its ConverterParameter, and checking it writes that parameter back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Pellarex.EstroAF
{
    public class RadioButtonCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(true) ? parameter : Binding.DoNothing;
        }
    }
}
