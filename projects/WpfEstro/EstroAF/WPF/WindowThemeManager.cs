/*
 * Prepares the shared control look: Load registers the control theme through ThemeFactory, then
 * merges the library's Generic.xaml into the application resources unless it is already there.
 */
using System;
using System.Linq;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class WindowThemeManager
    {
        public static readonly Uri LibraryUri = new Uri("/WpfEstro;component/Themes/Generic.xaml", UriKind.Relative);
        
        public static void Load(string theme)
        {
            ThemeFactory.Create<ControlThemeManager>((int)Pellarex.EstroAF.Core.UIUserSettings.ThemeCode.LightTheme, "WpfControls", (int)Pellarex.EstroAF.Core.UIUserSettings.ThemeCode.LightTheme);  
            
                
            // Compares by OriginalString, so calling Load again does not merge Generic.xaml a
            // second time.
            if (Application.Current.Resources.MergedDictionaries.FirstOrDefault( a=> (a.Source != null && a.Source.OriginalString == LibraryUri.OriginalString)) == null)
            {
                // Application.Current must exist before Load is called, since both the lookup and
                // this Add go through its Resources.
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = LibraryUri });

            }

        }
    }
    
}
