/*
 * An abstract control hosts a WebView2 browser from its template and can temporarily replace it
 * with a still screenshot in an Image part. OnApplyTemplate finds both parts; a subclass then
 * calls InitWebBrowser, which builds a per-tenant, database and user environment and starts core
 * initialization. The completion handler marks the browser ready, runs the subclass hook and
 * performs any screenshot swap requested earlier. SwapWebBrowserToScreenshot and
 * SwapScreenshotToWebBrowser toggle the two parts, and Dispose releases bindings, handlers and the
 * browser once.
 */
using Pellarex.EstroAF.Core;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;

namespace Pellarex.EstroAF.WPF
{
    public abstract class WebBrowserBase : Control, IDisposable
    {
        /// <summary>
        /// Template parts are set in OnApplyTemplate; each stays null if the template lacks it or
        /// has another type there.
        /// </summary>
        protected WebView2 mPartWebBrowser;
        protected Image mPartScreenshot;
        /// <summary>
        /// True only after core initialization succeeded; screenshots are deferred until then.
        /// </summary>
        protected bool mWebBrowserInitialized = false;
        /// <summary>
        /// Remembers a screenshot request made before initialization; the completion handler acts
        /// on it and SwapScreenshotToWebBrowser clears it.
        /// </summary>
        protected bool mDelayedScreenshotMode = false;
        protected CancellationToken CancellationToken
        {
            get;
            set;
        }
        protected bool Disposed
        {
            get;
            private set;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            mPartWebBrowser = this.Template.FindName("PART_WebBrowser", this) as WebView2;
            mPartScreenshot = this.Template.FindName("PART_Screenshot", this) as Image;
        }

        protected void InitWebBrowser()
        {
            // InitWebBrowser returns without awaiting; initialization runs from the dispatcher and
            // finishes in WebBrowser_CoreWebView2InitializationCompleted.
            this.Dispatcher.SafeBeginInvoke(async () =>
            {
                await InitWebBrowserAsync();
            });
        }

        private async Task InitWebBrowserAsync()
        {
            // Uses mPartWebBrowser directly, so the template must already be applied. The handler
            // is attached before EnsureCoreWebView2Async so completion cannot be missed.
            CoreWebView2Environment webView2Environment = await CreateWebView2EnvironmentAsync();
            OnBeforeCoreWeb2InitializationCompleted();
            mPartWebBrowser.CoreWebView2InitializationCompleted += WebBrowser_CoreWebView2InitializationCompleted;
            await mPartWebBrowser.EnsureCoreWebView2Async(webView2Environment);
        }

        private async Task<CoreWebView2Environment> CreateWebView2EnvironmentAsync()
        {
            //From: https://github.com/MicrosoftEdge/WebView2Feedback/issues/245
            //"After user data folder creation, you will want to configure your CoreWebView2Environment
            //using CreateCoreWebView2EnvironmentWithOptionsAsync() is the only option allowing to specify user data folder for the environment."
            //Per utente
            var IdTent = UserContextCore.Current.IdTenant;
            var DBSource = UserContextCore.Current.DatabaseInfo.DBSource;
            var UserApp = UserContextCore.Current.User;
            // One browser profile per tenant, database source and user, so cookies and cache never
            // mix, e.g. AppData\PellaRex\WebView2\<tenant>\<db>\<user>.
            var webView2UserDataFolder = Path.Combine(SystemHelper.GetAppDataFolder(), "PellaRex", "WebView2", IdTent.ToString(), DBSource, UserApp);
            var options = new CoreWebView2EnvironmentOptions();
            // Browser language follows the current culture name, e.g. it-IT.
            options.Language = CultureInfo.CurrentCulture.Name;
            return await CoreWebView2Environment.CreateAsync(userDataFolder: webView2UserDataFolder, options: options);
        }

        private void WebBrowser_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // Detached first so the handler runs once per initialization, whether or not it
            // succeeded.
            mPartWebBrowser.CoreWebView2InitializationCompleted -= WebBrowser_CoreWebView2InitializationCompleted;

            // Without a core browser there is nothing to configure.
            if (e.IsSuccess == false || mPartWebBrowser.CoreWebView2 == null)
            {
                return;
            }

            mWebBrowserInitialized = true;

            mPartWebBrowser.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
            mPartWebBrowser.CoreWebView2.Settings.IsStatusBarEnabled = false;
            // With a debugger attached, context menus and dev tools keep their default settings.
            if (!Debugger.IsAttached)
            {
                mPartWebBrowser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                mPartWebBrowser.CoreWebView2.Settings.AreDevToolsEnabled = false;
            }

            OnAfterCoreWeb2InitializationCompleted();

            // Completes a swap requested while initialization was pending; the subclass hook has
            // already run.
            if (mDelayedScreenshotMode == true)
            {
                SwapWebBrowserToScreenshot();
            }
        }

        protected virtual void OnBeforeCoreWeb2InitializationCompleted()
        {
        }

        protected virtual void OnAfterCoreWeb2InitializationCompleted()
        {
        }

        public void SwapWebBrowserToScreenshot()
        {
            // No-op when the control or browser is hidden or the screenshot already shows; such a
            // call is not remembered.
            if (this.IsVisible == false || (mPartWebBrowser as UIElement).IsVisible == false || mPartScreenshot.IsVisible == true)
            {
                return;
            }

            // Deferred: the completion handler calls this method again once the browser is ready.
            if (mWebBrowserInitialized == false)
            {
                mDelayedScreenshotMode = true;
                return;
            }

            //highly dpi aware
            DpiScale dpiScale = VisualTreeHelper.GetDpi(this);
            // Render size is in device-independent units; scaling gives physical pixels, e.g. 800
            // wide at DpiScaleX 1.5 becomes 1200.
            int sw = Convert.ToInt32((mPartWebBrowser as UIElement).RenderSize.Width * dpiScale.DpiScaleX);
            int sh = Convert.ToInt32((mPartWebBrowser as UIElement).RenderSize.Height * dpiScale.DpiScaleY);

            MemoryStream ms = new MemoryStream();
            using (Bitmap screenshot = new Bitmap(sw, sh))
            {
                // Copies from the screen at the browser's top-left, so anything drawn over that
                // area at this moment is captured too.
                Point pt = (mPartWebBrowser as Visual).PointToScreen(new Point(0, 0));

                using (Graphics g = Graphics.FromImage(screenshot))
                {
                    g.CopyFromScreen(new System.Drawing.Point(Convert.ToInt32(pt.X), Convert.ToInt32(pt.Y)), new System.Drawing.Point(0, 0), new System.Drawing.Size(sw, sh));
                }

                screenshot.Save(ms, ImageFormat.Png);
            }

            // Save leaves the position at the end, so it is rewound before BitmapImage reads the
            // still-open stream.
            ms.Position = 0;
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.StreamSource = ms;
            img.EndInit();
            mPartScreenshot.Source = img;
            // Sized back in device-independent units so the 1200-pixel bitmap covers the same
            // 800-unit area as the browser.
            mPartScreenshot.Width = (mPartWebBrowser as UIElement).RenderSize.Width;
            mPartScreenshot.Height = (mPartWebBrowser as UIElement).RenderSize.Height;
            mPartScreenshot.Visibility = Visibility.Visible;
            // A click on the image swaps back; the browser is then hidden, not collapsed, so
            // layout keeps its space.
            mPartScreenshot.MouseUp += HostScreenshot_MouseUp;

            (mPartWebBrowser as UIElement).Visibility = Visibility.Hidden;
        }

        public void SwapScreenshotToWebBrowser()
        {
            // Clears any pending deferred request even when nothing is swapped back.
            mDelayedScreenshotMode = false;

            if (this.IsVisible == false || mPartScreenshot.IsVisible == false)
            {
                return;
            }

            (mPartWebBrowser as UIElement).Visibility = Visibility.Visible;
            mPartScreenshot.Visibility = Visibility.Hidden;
            mPartScreenshot.MouseUp -= HostScreenshot_MouseUp;
            mPartScreenshot.Source = null;
        }

        private void HostScreenshot_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Removed before the checks, so a click while disabled ends it and the screenshot
            // stays until swapped back in code.
            mPartScreenshot.MouseUp -= HostScreenshot_MouseUp;
            if (this.IsEnabled == false || (mPartWebBrowser as UIElement).IsVisible == true)
            {
                return;
            }

            SwapScreenshotToWebBrowser();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing; with disposing false only the flag is set.
            if (Disposed == false)
            {
                if (disposing == true)
                {
                    BindingOperations.ClearAllBindings(this);
                    this.VisualTreeRemoveAllEventHandlers();

                    DisposeWebBrowser();
                }

                Disposed = true;
            }
        }

        private void DisposeWebBrowser()
        {
            if (mPartWebBrowser == null)
            {
                return;
            }

            mPartWebBrowser.CoreWebView2InitializationCompleted -= WebBrowser_CoreWebView2InitializationCompleted;

            OnWebBrowserDisposing();

            // WebView2 is an HwndHost; any exception from disposing it is swallowed, and the field
            // is then cleared so later calls return early.
            try
            {
                ((HwndHost)mPartWebBrowser).Dispose();
            }
            catch
            {
            }

            mPartWebBrowser = null;
        }

        protected virtual void OnWebBrowserDisposing()
        {
        }
    }
}
