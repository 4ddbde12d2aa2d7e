using System;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// ApplicationHelpUC.xaml
    /// </summary>
    public partial class ApplicationHelpUC
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationHelpUC" /> class.
        /// </summary>
        public ApplicationHelpUC()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.FrameworkElement.Initialized"/> event. This method is invoked whenever
        /// <see cref="P:System.Windows.FrameworkElement.IsInitialized"/> is set to true internally.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs"/> that contains the event data.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (!WpfUtility.IsDesignMode(this))
            {
                this.Loaded += this.Help_Loaded;
            }
        }

        /// <summary>
        /// Helps the loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Help_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unsubscribe so the page is loaded and the navigation handlers are attached only
            // once, even if Loaded fires again.
            this.Loaded -= this.Help_Loaded;

            this.LoadPage();

            this.mWebBrowser.NavigationStarting += this.WebBrowser_NavigationStarting;
            this.mWebBrowser.NavigationCompleted += this.WebBrowser_NavigationCompleted;
        }

        /// <summary>
        /// Loads the page.
        /// </summary>
        private void LoadPage()
        {
            // The start page is fixed here.
            this.mWebBrowser.Url = "https://autoupdate.vendor.example/help41";
        }

        /// <summary>
        /// Webs the browser_ navigation completed.
        /// </summary>
        private void WebBrowser_NavigationCompleted()
        {
            this.SetEnabledOnToolbarItems(true);
        }

        /// <summary>
        /// Webs the browser_ navigation starting.
        /// </summary>
        private void WebBrowser_NavigationStarting()
        {
            this.SetEnabledOnToolbarItems(false);
        }

        /// <summary>
        /// Sets the enabled on toolbar items.
        /// </summary>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        private void SetEnabledOnToolbarItems(bool enabled)
        {
            // The toolbar is disabled when a navigation starts and re-enabled only when one
            // completes. A navigation that never completes leaves the toolbar disabled.
            NavigatorToolbarMenu.GetItems(this).ForEach(a => a.IsEnabled = enabled);
        }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        public void Reload()
        {
            this.mWebBrowser.Reload();
        }

        /// <summary>
        /// Goes the home.
        /// </summary>
        public void GoHome()
        {
            this.mWebBrowser.Navigate();
        }

        /// <summary>
        /// Goes the back.
        /// </summary>
        public void GoBack()
        {
            this.mWebBrowser.GoBack();
        }

        /// <summary>
        /// Goes the forward.
        /// </summary>
        public void GoForward()
        {
            this.mWebBrowser.GoForward();
        }

        /// <summary>
        /// Opens the pelvolin.
        /// </summary>
        public void OpenPelvoLin()
        {
            ProcessHelper.RunProcess("http://academy.vendor.example/v20/");
        }
    }
}
