/*
 * One-way WPF converter that ignores the bound value and turns the converter parameter, an image
 * name, into an image source through RibbonHelper.
 */
using Pellarex.EstroAF.WPF.Properties;
using System;
using System.Windows;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF
{
    public class ThemedImageResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string imageName = parameter as string;
 
            if (string.IsNullOrEmpty(imageName))
            {
                // With no name, UnsetValue makes the binding fall back to its default value.
                return DependencyProperty.UnsetValue;
            }

          
            return RibbonHelper.GetImageSource(imageName, null);
        }
 
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings can use this converter; a two-way binding would throw here.
            throw new NotSupportedException();
        }
    }
}
