using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Pellarex.EstroAF.Core;
using System.Windows.Media.Imaging;
using Pellarex.EstroAF.Builder;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Support class containing convenient methods to convert object to WPF-Specific Image Types
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Convert a generic <see cref="GraphicComboItem"/> to a WPF ImageSource
        /// </summary>
        /// <param name="item">GraphicComboItem</param>
        /// <returns>ImageSource</returns>
        public static ImageSource Convert(this GraphicComboItem item)
        {
            // The URI includes the current theme name, so the same item gives a different image
            // after the theme changes.
            return Convert(BuilderUtil.GetUri(item.ImageAssembly, item.ImageName, ControlTheme.Instance.ThemeName));
        }

        /// <summary>
        /// Convert a generic <see cref="System.Uri"/> to a WPF ImageSource
        /// </summary>
        /// <param name="imageUri">Uri</param>
        /// <returns>ImageSource</returns>
        public static ImageSource Convert(this System.Uri imageUri)
        {
            // Load errors from BitmapImage reach the caller unchanged.
            try
            {
                BitmapImage bi = new BitmapImage();
                // UriSource must be set between BeginInit and EndInit, because BitmapImage rejects
                // property changes once initialisation has ended.
                bi.BeginInit();
                bi.UriSource = imageUri;
                bi.EndInit();

                return bi;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
