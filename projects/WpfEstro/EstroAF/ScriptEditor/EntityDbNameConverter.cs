/*
 * One-way WPF binding converter that wraps a non-empty string in parentheses, so 'ORDERS' becomes
 * '(ORDERS)'. An empty string stays empty, and null and non-string values pass through unchanged.
 * Converting back throws NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace Pellarex.EstroAF.ScriptEditor
{
    public class EntityDbNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string name)
            {
                if (string.IsNullOrEmpty(name))
                {
                    return "";
                }
                return $"({name})";
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
