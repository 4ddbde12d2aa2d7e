using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Draws icon font glyphs (and digits) as images, so they can be used wherever an ImageSource is
    /// expected. The image is the outline of the text, filled with the brush.
    /// </summary>
    public static class IconImageHelper
    {
        /// <summary>
        /// The glyph at the icon's code point. Without a typeface the theme's solid icon font is used.
        /// </summary>
        public static ImageSource CreateImageSource(IconImages icon, Brush colorBrush, Typeface typeface, double emSize)
        {
            if (icon == IconImages.None)
            {
                return null;
            }
            return CreateTextImageSource(char.ConvertFromUtf32((int)icon), colorBrush, typeface ?? ControlTheme.ThemedResources?.IconFontSolidTypeface, emSize);
        }

        /// <summary>
        /// The digit (or number) written with the typeface.
        /// </summary>
        public static ImageSource CreateDigitImageSource(int number, Brush colorBrush, Typeface typeface, double emSize)
        {
            return CreateTextImageSource(number.ToString(CultureInfo.InvariantCulture), colorBrush, typeface, emSize);
        }

        private static ImageSource CreateTextImageSource(string text, Brush colorBrush, Typeface typeface, double emSize)
        {
            var brush = colorBrush ?? Brushes.Black;
            var face = typeface ?? new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
            var formattedText = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, face, emSize, brush, 1.0);
            var geometry = formattedText.BuildGeometry(new Point(0, 0));
            var image = new DrawingImage(new GeometryDrawing(brush, null, geometry));
            if (image.CanFreeze)
            {
                image.Freeze();
            }
            return image;
        }
    }
}
