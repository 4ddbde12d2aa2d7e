/*
 * Image whose source is an embedded resource named by ThemedImageName, with a "$Theme" token
 * replaced by the current theme name. The bitmap is reloaded only when ThemedImageName changes,
 * and the control is then sized to the bitmap's pixel dimensions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ThemedImage : Image
    {
        public static readonly DependencyProperty ThemedImageNameProperty = DependencyProperty.Register("ThemedImageName", typeof(string), typeof(ThemedImage),
    new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnThemedImagePath)));

        public string ThemedImageName
        {
            get
            {
                return (string)GetValue(ThemedImageNameProperty);
            }
            set
            {
                SetValue(ThemedImageNameProperty, value);
            }
        }

        private static void OnThemedImagePath(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ThemedImage uiThis = (ThemedImage)d;

            uiThis.EnsureSource();
        }

        private void EnsureSource()
        {
            // The token match ignores case, and a null theme name removes the token. Example:
            // "Pellarex.EstroAF.WPF.Themes.$theme.Images.x.png" with theme "Dark" becomes
            // "Pellarex.EstroAF.WPF.Themes.Dark.Images.x.png". A null name falls back to the
            // no_image resource path.
            string pathTranslated =  Regex.Replace(this.ThemedImageName ?? "Pellarex.EstroAF.WPF.Themes.$Theme.Images.no_image.png", @"\$Theme", ControlTheme.Instance.ThemeName ?? "", RegexOptions.IgnoreCase);
            Stream imageStreamSource = EmbeddedResourceHelper.GetResource(pathTranslated, this.GetType().Assembly);
            // A missing resource clears the image but leaves Width and Height as they were.
            if (imageStreamSource == null)
            {
                this.Source = null;
                return;
            }

            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.StreamSource = imageStreamSource;
            bitmap.EndInit();
            this.Source = bitmap;

            // Uses the pixel size rather than the DPI-scaled size, so the control gets one unit
            // per pixel.
            this.Width = bitmap.PixelWidth;
            this.Height = bitmap.PixelHeight;
        }
    }
}
