/*
 * WPF value converters, all one-way, since ConvertBack throws. One halves a numeric value and
 * subtracts an integer parameter. One shows the powered-by image only when a ProductImages folder
 * in the application's base directory holds files. One loads a product image from that folder, or
 * else from a relative URI.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.IO;
using System.Windows.Media.Imaging;
using System.Linq;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.WPF
{
    public class HalfSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must parse as an int. Example: a value of 300 with parameter "10"
            // gives 140.0. Values that are not value types, such as null or strings, pass through
            // unchanged.
            int subValue = 0;
            if (parameter != null)
            {
                subValue = int.Parse(System.Convert.ToString(parameter));
            }
            if (value is ValueType)
            {
                return System.Convert.ToDouble((System.Convert.ToDouble(value) / 2)) - subValue;
            }
            else
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class PoweredByImageVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string localPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductImages");

            if (Directory.Exists(localPath) && Directory.GetFiles(localPath).Count() > 0)
            {
                return Visibility.Visible;
            }

            // Hidden, not Collapsed, so the image keeps its layout space.
            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class ProductImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            string localPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProductImages");
            string productImage = parameter.ToString();
            BitmapImage src = new BitmapImage();

            if (Directory.Exists(localPath))
            {
                // Only the file name of the parameter is used: "Images/logo.png" looks for
                // logo.png directly inside ProductImages.
                string file = Path.GetFileName(productImage);                

                string finalPath = Path.Combine(localPath, file);

                if (System.IO.File.Exists(finalPath))
                {

                    try
                    {                       
                        
                        Stream stream = System.IO.File.Open(finalPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        src.BeginInit();
                        // OnLoad reads the whole image during EndInit, so the stream can be closed
                        // right after without losing the bitmap.
                        src.CacheOption = BitmapCacheOption.OnLoad;
                        src.StreamSource = stream;
                        src.EndInit();
                        stream.Close();
                        return src;
                    }
                    catch (Exception)
                    {
                        // A local file that fails to load returns UnsetValue and does not fall
                        // back to the relative URI.
                        return DependencyProperty.UnsetValue;
                    }
                }
            }
            
            // Reached when the folder or the file is missing; the parameter itself is used as a
            // relative URI.
            try
            {
                src.BeginInit();
                src.UriSource = new System.Uri(productImage, UriKind.Relative);                
                src.EndInit();
                return src;                              
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
