using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Replaces the navigator's logos with the images of the ProductImagesFolder setting, a folder
    /// under ExtensionPath\bin. Without the setting, the folder or the file, the image is left as
    /// it is.
    /// </summary>
    public static class NavImageHelper
    {
        public static void SetProductImage(Image imageInstance, string resourceName)
        {
            string folder = ConfigurationManager.AppSettings["ProductImagesFolder"];
            if (string.IsNullOrWhiteSpace(folder))
            {
                return;
            }
            folder = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "bin", folder);
            // Only the file name is used, so the lookup stays inside the images folder.
            string imagePath = Path.Combine(folder, Path.GetFileName(resourceName));
            if (!Directory.Exists(folder) || !File.Exists(imagePath))
            {
                return;
            }

            BitmapImage image = new BitmapImage();
            using (FileStream stream = File.OpenRead(imagePath))
            {
                image.BeginInit();
                // OnLoad decodes the whole stream in EndInit, so the file is not kept open.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            imageInstance.Source = image;
            imageInstance.Width = image.PixelWidth;
            imageInstance.Height = image.PixelHeight;
        }
    }
}
