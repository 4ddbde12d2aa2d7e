/*
 * Converts a value to Visible when its number or count exceeds the threshold given as the binding
 * parameter, and to Collapsed otherwise. Any other non-null value is Visible.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class ObjectToVisibility : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int level = 0;
            // A missing or non-numeric parameter leaves the threshold at 0, because TryParse sets
            // 0 on failure.
            int.TryParse((string)parameter, out level);
            // Only an exact boxed int qualifies. Example: value 3 with parameter "2" gives
            // Visible, and value 2 gives Collapsed.
            if (value != null && value.GetType() == typeof(int))
            {
                return ((int)value) > level ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (value != null && value is System.Collections.IList && !(value is System.Collections.ObjectModel.ObservableCollection<DynamicContentItem>))
            {
                // Example: a list of 1 item with the default threshold 0 gives Visible, and an
                // empty list gives Collapsed.
                return ((System.Collections.IList)value).Count > level ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (value is System.Collections.ObjectModel.ObservableCollection<DynamicContentItem>)
            {
                // Siccome c'è sempre la riga vuota per l'inserimento devo levarla dal conteggio
                return (((System.Collections.ObjectModel.ObservableCollection<DynamicContentItem>)value).Count) > level + 1 ? Visibility.Visible : Visibility.Collapsed;
            }
            // A non-null value of any other type is Visible, and null is Collapsed.
            return value != null ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // One-way conversion only.
            throw new NotImplementedException();
        }
    }
}
