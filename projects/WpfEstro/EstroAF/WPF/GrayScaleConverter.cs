using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Pellarex.EstroAF.WPF
{
    public class GrayScaleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BitmapSource)
            {
                BitmapSource source = (BitmapSource)value;
                // Only Bgra32 is converted; other pixel formats, like values that are not a
                // BitmapSource, fall through and are returned unchanged.
                if (source.Format == PixelFormats.Bgra32)
                {
                    // Bitmap's bpp is 32 bits
                    // On initialise les variables  
                    byte[] pixelsOriginaux = new Byte[source.PixelHeight * source.PixelWidth * 4];
                    // Rows are packed at PixelWidth * 4 bytes with no padding, and the result is
                    // always created at 96 DPI.
                    byte[] pixelsNouveaux = new Byte[pixelsOriginaux.Length];
                    // Puis on met les pixels de notre bitmap dans un tableau  
                    source.CopyPixels(pixelsOriginaux, source.PixelWidth * 4, 0);
                    //on fait une boucle pour convertir les pixels un par un  
                    //on aditionne les composantes de couleur rouge, verte et bleues  
                    //puis on divise par trois pour obtenir une moyenne (les couleurs sot codées sur un byte, soit 8 bits, soit 256)  
                    //on boucle de 4 en 4 pour sauter la composante alpha  
                    for (int i = 3; i < pixelsOriginaux.Length; i += 4)
                    {
                        // Index i is alpha, so i-3, i-2 and i-1 are blue, green and red. The sum
                        // is at most 765, so the average fits a byte: 10 + 20 + 31 = 61 becomes
                        // 20.
                        int moyenne = pixelsOriginaux[i - 3] + pixelsOriginaux[i - 2] + pixelsOriginaux[i - 1];
                        if (moyenne != 0)
                        {
                            moyenne = moyenne / 3;
                        }
                        //on réinjecte  
                        pixelsNouveaux[i] = pixelsOriginaux[i];
                        // Alpha was copied as is, so transparency survives.
                        pixelsNouveaux[i - 3] = (byte)moyenne;
                        pixelsNouveaux[i - 2] = (byte)moyenne;
                        pixelsNouveaux[i - 1] = (byte)moyenne;
                    }
                    //et on remappe nos pixels dans une image.  
                    return BitmapSource.Create(source.PixelWidth, source.PixelHeight, 96, 96, PixelFormats.Bgra32, null,
                    pixelsNouveaux, source.PixelWidth * 4);
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Grey cannot be turned back into colour, so any binding that writes back to the
            // source gets this exception.
            throw new NotSupportedException();
        }
    }
}
