using Pellarex.EstroAF.Core;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Modal window that shows the licence information (a LicenseUC as Content). It only displays
    /// what the licence reader loaded: it checks nothing and changes nothing. The caller sets the
    /// content, size, resize mode and owner.
    /// </summary>
    public class LicenseWindow : Window
    {

        public LicenseWindow() : base()
        {
            this.Title = new TextItem("Licenza").Text;
            this.ShowInTaskbar = false;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The hosted LicenseUC is transparent, so the window gives it the theme's background.
            if (!WpfUtility.IsDesignMode(this) && NavigatorTheme.ThemedResources != null)
            {
                this.Background = NavigatorTheme.ThemedResources.MainContentBackground;
            }
        }

    }
}
