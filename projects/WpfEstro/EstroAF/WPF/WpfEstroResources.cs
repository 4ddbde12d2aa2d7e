/*
 * Gives static access to shared bitmaps and converters. Each image property looks up the current
 * application's resources by key on every call. It returns null when the key is missing or the
 * value is not a BitmapImage. Each converter is created on first access and then shared by all
 * callers.
 */
namespace Pellarex.EstroAF.WPF
{
    public class WpfEstroResources
    {
        /// <summary>
        /// Application.Current must be non-null here; the lookup is repeated on every read, so a
        /// replaced resource is seen the next time.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage NewCardImage { get { return System.Windows.Application.Current.Resources["NewCardImage"] as System.Windows.Media.Imaging.BitmapImage; } }
        public static System.Windows.Media.Imaging.BitmapImage RefreshImage { get { return System.Windows.Application.Current.Resources["RefreshImage"] as System.Windows.Media.Imaging.BitmapImage; } }
        public static System.Windows.Media.Imaging.BitmapImage DetailImage { get { return System.Windows.Application.Current.Resources["DetailImage"] as System.Windows.Media.Imaging.BitmapImage; } }
        public static System.Windows.Media.Imaging.BitmapImage ExcelImage { get { return System.Windows.Application.Current.Resources["ExcelImage"] as System.Windows.Media.Imaging.BitmapImage; } }
        public static System.Windows.Media.Imaging.BitmapImage TemplateOpenImage { get { return System.Windows.Application.Current.Resources["TemplateOpenImage"] as System.Windows.Media.Imaging.BitmapImage; } }

        private static ObjectToVisibility mContentToVisibility;

        public static ObjectToVisibility ContentToVisibility
        {
            get
            {
                // Created on first access; later reads return this same instance.
                if (mContentToVisibility == null)
                {
                    mContentToVisibility = new ObjectToVisibility();
                }
                return mContentToVisibility;
            }
        }

        private static HalfSizeConverter mHalfSizeConverter;

        public static HalfSizeConverter HalfSizeConverter
        {
            get
            {
                // Same lazy pattern: built on first use and then shared by every binding that asks
                // for it.
                if (mHalfSizeConverter == null)
                {
                    mHalfSizeConverter = new HalfSizeConverter();
                }
                return mHalfSizeConverter;
            }
        }
    }

}
