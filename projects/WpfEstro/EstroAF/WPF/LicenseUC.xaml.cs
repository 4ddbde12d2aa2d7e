/*
 * Shows license and version details. Outside the designer, initialization copies the current
 * user's license entry into the Registration dependency property and writes the application
 * version into a text block. It then reads the IsMultiTenant setting to choose a product logo and
 * applies a transparent background with the theme's font colour. Hyperlinks in the view are opened
 * through ProcessHelper instead of navigating inside WPF.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Pellarex.EstroAF.WPF
{
  public partial class LicenseUC : UserControl
  {
    /// <summary>
    /// Registered with no default-value or change callback; the XAML binds against whatever is set
    /// in OnInitialized.
    /// </summary>
    public static readonly DependencyProperty RegistrationProperty = DependencyProperty.Register((string) nameof (Registration), typeof (LicenseEntry), typeof (LicenseUC), new PropertyMetadata((PropertyChangedCallback) null));

    public LicenseUC() => this.InitializeComponent();

    public LicenseEntry Registration
    {
      get => (LicenseEntry) this.GetValue(LicenseUC.RegistrationProperty);
      set => this.SetValue(LicenseUC.RegistrationProperty, (object) value);
    }

    protected override void OnInitialized(EventArgs e)
    {
      base.OnInitialized(e);
      if (WpfUtility.IsDesignMode((DependencyObject) this))
        return;
      this.Registration = UserContext.Current.License;
      this.txtVersion.Text = EstroApplication.Current.Version;
      bool result = false;
      // The flag is true only if the setting exists and parses as a boolean. A missing value, an
      // empty value or text such as yes leaves it false.
      if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["IsMultiTenant"]) && bool.TryParse(ConfigurationManager.AppSettings["IsMultiTenant"], out bool parsed))
        result = parsed;
      this.LoadProductLogo(result);
      this.Background = (System.Windows.Media.Brush) System.Windows.Media.Brushes.Transparent;
      this.Foreground = NavigatorTheme.ThemedResources.FontColor;
    }

    private void LoadProductLogo(bool isMultiTenant)
    {
      // The file name starts from a fixed base. With no ProductImagesFolder setting, the theme is
      // ignored. With the setting, any theme other than Light adds an underscore and the theme
      // name, so a theme named Dark gives productLogoAlt_Dark.png.
      string fileNameWithoutExt = "productLogoAlt";
      if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["ProductImagesFolder"]))
      {
        NavImageHelper.SetProductImage(this.logoImage, fileNameWithoutExt + ".png");
        // In multi-tenant mode the plain image is set first and then replaced by the same name
        // ending in _multitenant.png.
        if (!isMultiTenant)
          return;
        NavImageHelper.SetProductImage(this.logoImage, fileNameWithoutExt + "_multitenant.png");
      }
      else
      {
        if (NavigatorTheme.Instance.ThemeName != "Light")
          fileNameWithoutExt = fileNameWithoutExt + "_" + NavigatorTheme.Instance.ThemeName;
        NavImageHelper.SetProductImage(this.logoImage, fileNameWithoutExt + ".png");
        if (!isMultiTenant)
          return;
        NavImageHelper.SetProductImage(this.logoImage, fileNameWithoutExt + "_multitenant.png");
      }
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      // Marking the event handled keeps the hyperlink from navigating by itself; the absolute URI
      // is handed to ProcessHelper instead.
      e.Handled = true;
      ProcessHelper.RunProcess(e.Uri.AbsoluteUri);
    }
  }
}
