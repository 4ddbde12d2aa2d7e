/*
 * Decodes image bytes into a BitmapImage and scales a framework element to fit a bound.
 */
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Pellarex.EstroAF.WPF
{
    public class ImageHelper
    {
        public static BitmapImage GetImage(byte[] bytes)
        {
            MemoryStream byteStream = new MemoryStream(bytes);

            // init the image
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = byteStream;
            image.EndInit();

            return image;
        }

        public static void ScaleObject(FrameworkElement image, double maxWidth, double maxHeight)
        {
            // Fits by the longer side only: a 400 by 200 element with maxWidth 100 gets a factor
            // of 0.25 whatever maxHeight is. Squares use height, and factors above 1 enlarge.
            double scaleFactor = 1;

            // get the size of the image and scale it
            if (image.Width > image.Height)
            {
                scaleFactor = maxWidth / image.Width;
            }
            else
            {
                scaleFactor = maxHeight / image.Height;
            }

            if (scaleFactor != 1)
            {
                // A LayoutTransform, so layout sees the scaled size. A factor of exactly 1 leaves
                // any earlier transform in place.
                image.LayoutTransform = new ScaleTransform(scaleFactor, scaleFactor, 0.5, 0.5);
            }
        }
    }
}
