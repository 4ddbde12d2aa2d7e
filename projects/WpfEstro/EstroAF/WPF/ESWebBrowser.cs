using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Embedded browser (WebView2) that loads a WebBrowserRequest (url, method, headers, body and
    /// cookies) and exchanges JSON WebBrowserMessage objects with the page: the page's web
    /// messages arrive through MessageReceived, PostMessage sends one to the page. A request set
    /// before the browser is ready is loaded once it is.
    /// </summary>
    public class ESWebBrowser : WebBrowserBase
    {
        private WebBrowserRequest mRequest;

        public ESWebBrowser()
        {
            // Default template with the two parts WebBrowserBase looks for; a style may replace it.
            var grid = new FrameworkElementFactory(typeof(Grid));
            var webView = new FrameworkElementFactory(typeof(WebView2), "PART_WebBrowser");
            var screenshot = new FrameworkElementFactory(typeof(Image), "PART_Screenshot");
            screenshot.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            grid.AppendChild(webView);
            grid.AppendChild(screenshot);
            this.Template = new ControlTemplate(typeof(ESWebBrowser)) { VisualTree = grid };
        }

        /// <summary>
        /// Raised when the page starts loading a new document.
        /// </summary>
        public event Action NavigationStarting;

        /// <summary>
        /// Raised when the page has finished loading.
        /// </summary>
        public event Action NavigationCompleted;

        /// <summary>
        /// Raised for each message the page posts; the message is the JSON form of a
        /// WebBrowserMessage.
        /// </summary>
        public event Action<WebBrowserMessage> MessageReceived;

        /// <summary>
        /// Address of a plain GET request; setting it loads the page.
        /// </summary>
        public string Url
        {
            get { return mRequest?.Url; }
            set { Request = new WebBrowserRequest(value); }
        }

        /// <summary>
        /// The request shown by the browser; setting it loads the page.
        /// </summary>
        public WebBrowserRequest Request
        {
            get { return mRequest; }
            set
            {
                mRequest = value;
                Navigate();
            }
        }

        public bool CanGoBack
        {
            get { return mPartWebBrowser?.CoreWebView2 != null && mPartWebBrowser.CanGoBack; }
        }

        public bool CanGoForward
        {
            get { return mPartWebBrowser?.CoreWebView2 != null && mPartWebBrowser.CanGoForward; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this) && mPartWebBrowser != null)
            {
                InitWebBrowser();
            }
        }

        protected override void OnAfterCoreWeb2InitializationCompleted()
        {
            base.OnAfterCoreWeb2InitializationCompleted();
            mPartWebBrowser.CoreWebView2.NavigationStarting += CoreWebView2_NavigationStarting;
            mPartWebBrowser.CoreWebView2.NavigationCompleted += CoreWebView2_NavigationCompleted;
            mPartWebBrowser.CoreWebView2.WebMessageReceived += CoreWebView2_WebMessageReceived;
            // A request set while the browser was starting is loaded now.
            Navigate();
        }

        /// <summary>
        /// Loads the current request again; does nothing while the browser is not ready or no
        /// request is set.
        /// </summary>
        public void Navigate()
        {
            if (!mWebBrowserInitialized || mPartWebBrowser?.CoreWebView2 == null || mRequest == null || string.IsNullOrEmpty(mRequest.Url))
                return;

            CoreWebView2 core = mPartWebBrowser.CoreWebView2;
            Uri uri = new Uri(mRequest.Url);
            foreach (WebBrowserCookie item in mRequest.Cookies)
            {
                CoreWebView2Cookie cookie = core.CookieManager.CreateCookie(item.Name, item.Value, uri.Host, "/");
                cookie.IsHttpOnly = item.IsHttpOnly;
                core.CookieManager.AddOrUpdateCookie(cookie);
            }

            if (mRequest.Method == "GET" && mRequest.Body == null && mRequest.Headers.Count == 0)
            {
                core.Navigate(mRequest.Url);
            }
            else
            {
                if (mRequest.Body != null && mRequest.Body.CanSeek)
                    mRequest.Body.Position = 0;
                string headers = string.Join("\r\n", mRequest.Headers.Select(a => a.Key + ": " + a.Value));
                CoreWebView2WebResourceRequest webRequest = core.Environment.CreateWebResourceRequest(mRequest.Url, mRequest.Method, mRequest.Body, headers);
                core.NavigateWithWebResourceRequest(webRequest);
            }
        }

        public void GoBack()
        {
            if (CanGoBack)
                mPartWebBrowser.GoBack();
        }

        public void GoForward()
        {
            if (CanGoForward)
                mPartWebBrowser.GoForward();
        }

        public void Reload()
        {
            if (mPartWebBrowser?.CoreWebView2 != null)
                mPartWebBrowser.Reload();
        }

        /// <summary>
        /// Sends the message to the page as JSON; it is dropped while the browser is not ready.
        /// </summary>
        public void PostMessage(WebBrowserMessage message)
        {
            if (mPartWebBrowser?.CoreWebView2 != null)
            {
                mPartWebBrowser.CoreWebView2.PostWebMessageAsJson(JsonHelper.Serialize(message));
            }
        }

        private void CoreWebView2_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            NavigationStarting?.Invoke();
        }

        private void CoreWebView2_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            NavigationCompleted?.Invoke();
        }

        private void CoreWebView2_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            WebBrowserMessage message = JsonHelper.Deserialize<WebBrowserMessage>(e.WebMessageAsJson);
            if (message != null)
            {
                MessageReceived?.Invoke(message);
            }
        }

        protected override void OnWebBrowserDisposing()
        {
            base.OnWebBrowserDisposing();
            if (mPartWebBrowser?.CoreWebView2 != null)
            {
                mPartWebBrowser.CoreWebView2.NavigationStarting -= CoreWebView2_NavigationStarting;
                mPartWebBrowser.CoreWebView2.NavigationCompleted -= CoreWebView2_NavigationCompleted;
                mPartWebBrowser.CoreWebView2.WebMessageReceived -= CoreWebView2_WebMessageReceived;
            }
        }
    }
}
