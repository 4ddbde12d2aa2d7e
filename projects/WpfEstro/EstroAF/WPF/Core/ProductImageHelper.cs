/*
 * Loads an image file named after a resource from a configured product images folder and shows it
 * in the given Image control at the bitmap's pixel size. If the folder setting is blank, or the
 * folder or file does not exist, the control is left unchanged.
 */
using Pellarex.EstroAF.CommandPattern;
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
namespace Pellarex.EstroAF.WPF.Core
{
    public static class ProductImageHelper
    {
        public static void SetProductImage(System.Windows.Controls.Image imageInstance, string resourceName)
        {
            string lcPath = ConfigurationManager.AppSettings["ProductImagesFolder"];
            if (!string.IsNullOrWhiteSpace(lcPath))
            {
                // The configured folder is taken relative to the bin folder under the extension
                // path.
                lcPath = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "bin",lcPath);
                if (!string.IsNullOrEmpty(lcPath) && Directory.Exists(lcPath))
                {
                    // Only the file name part of resourceName is kept: "icons/logo.png" resolves
                    // to logo.png inside the combined folder.
                    string lcResName = Path.GetFileName(resourceName);
                    string lcImgPath = Path.Combine(lcPath, lcResName);
                    if (File.Exists(lcImgPath))
                    {
                        try
                        {
                            BitmapImage image = new BitmapImage();
                            FileStream stream = File.OpenRead(lcImgPath);
                            image.BeginInit();
                            // OnLoad decodes the whole image during EndInit, so the bitmap stays
                            // usable after the stream is closed below.
                            image.CacheOption = BitmapCacheOption.OnLoad;
                            image.StreamSource = stream;
                            image.EndInit();
                            stream.Flush();
                            stream.Close();

                            imageInstance.Source = image;
                            // The control is sized to the bitmap's pixel dimensions rather than
                            // left to layout.
                            imageInstance.Width = image.PixelWidth;
                            imageInstance.Height = image.PixelHeight;
                        }
                        catch (Exception)
                        {
                            // Any load error reaches the caller, and the control's previous source
                            // is kept.
                            throw;
                        }
                    }
                }
            }
        }
    }
}
