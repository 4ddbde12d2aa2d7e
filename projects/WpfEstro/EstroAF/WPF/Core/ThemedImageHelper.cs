/*
 * Loads a PNG embedded in the given assembly under a resource name built from the current theme
 * name and the image name. Returns null when no such resource exists.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class ThemedImageHelper
    {
        public static BitmapImage GetImage(string imageName, Assembly resourceAssembly)
        {
            Stream ms = EmbeddedResourceHelper.GetResource(String.Format("Pellarex.EstroAF.WPF.Themes.{0}.Images.{1}.png", ControlTheme.Instance.ThemeName, imageName), resourceAssembly);
            if (ms != null)
            {
                BitmapImage bmpi = new BitmapImage();
                bmpi.BeginInit();
                // OnLoad reads the whole stream during EndInit, which is what allows the stream to
                // be closed right afterwards.
                bmpi.CacheOption = BitmapCacheOption.OnLoad;
                bmpi.StreamSource = ms;
                bmpi.EndInit();
                ms.Close();
                return bmpi;
            }
            return null;
        }
    }
}
