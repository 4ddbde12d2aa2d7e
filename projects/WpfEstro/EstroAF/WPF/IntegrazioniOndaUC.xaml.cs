/*
 * Hosts an embedded browser on one fixed page and keeps the host's navigator toolbar in step with
 * it. Outside the designer it sets the page address and then subscribes to the browser's
 * navigation events. While a navigation runs, every toolbar item is disabled, and all are
 * re-enabled when it completes. The public Reload, GoHome, GoBack and GoForward members pass
 * straight through to the browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
  public partial class IntegrazioniOndaUC : UserControl
  {
    private const string IntegrazioniOndaUrl = "https://www.vendor.example/integrazioni";

    public IntegrazioniOndaUC() => this.InitializeComponent();

    protected override void OnInitialized(EventArgs e)
    {
      base.OnInitialized(e);
      // In the designer no address is set and no handlers are attached, so nothing navigates at
      // design time.
      if (WpfUtility.IsDesignMode(this))
        return;
      this.LoadPage();
      this.mWebBrowser.NavigationStarting += new Action(this.WebBrowser_NavigationStarting);
      this.mWebBrowser.NavigationCompleted += new Action(this.WebBrowser_NavigationCompleted);
    }

    private void LoadPage() => this.mWebBrowser.Url = IntegrazioniOndaUrl;

    private void WebBrowser_NavigationCompleted() => this.SetEnabledOnToolbarItems(true);

    private void WebBrowser_NavigationStarting() => this.SetEnabledOnToolbarItems(false);

    private void SetEnabledOnToolbarItems(bool enabled)
    {
      // Items are told apart by command parameter. INTEG_BACK is enabled only if enabled is true
      // and the browser can go back, and INTEG_FORWARD likewise for going forward. Every other
      // item simply takes enabled.
      foreach (MenuItem toolbarMenuItem in NavigatorToolbarMenu.GetItems(this))
      {
        string commandParameter = (string) toolbarMenuItem.CommandParameter;
        if (!(commandParameter == "INTEG_BACK"))
        {
          if (!(commandParameter == "INTEG_FORWARD"))
            toolbarMenuItem.IsEnabled = enabled;
          else
            toolbarMenuItem.IsEnabled = enabled && this.mWebBrowser.CanGoForward;
        }
        else
          toolbarMenuItem.IsEnabled = enabled && this.mWebBrowser.CanGoBack;
      }
    }

    public void Reload() => this.mWebBrowser.Reload();

    public void GoHome() => this.mWebBrowser.Navigate();

    public void GoBack() => this.mWebBrowser.GoBack();

    public void GoForward() => this.mWebBrowser.GoForward();
  }
}
