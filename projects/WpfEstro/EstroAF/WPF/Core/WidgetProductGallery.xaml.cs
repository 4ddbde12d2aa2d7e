/*
 * Dialog control that loads a product's image gallery page from the image service into an embedded
 * web browser, sending a bearer token obtained from the service with the request.
 */
using Pellarex.EstroAF.Core;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Interaction logic for WidgetProductGallery.xaml
    /// </summary>
    public partial class WidgetProductGallery : UserControl, IDialogControl, IDisposable
    {
        private bool mDisposed = false;

        public WidgetProductGallery()
        {
            InitializeComponent();
        }

        public CancellationToken CancellationToken { get; set; }
        public IResult ParentContainer { get; set; }
        public TextItem Caption => new TextItem("Galleria Immagini", -1);

        /// <summary>
        /// Builds the gallery URL from the service base URL, the URL-encoded product id, the
        /// control height minus 18 rounded to an integer, and the panel background's string form
        /// without its first three characters; a height of 400 gives h=382. Height must be a
        /// number, since Convert.ToInt32 throws for NaN. The request is set only when
        /// GetBearerToken calls back with a token, and failures go to exceptionCallback.
        /// </summary>
        public void Init(string product, ImageServiceClient imageClient, Action<Exception> exceptionCallback)
        {
            var imageClientUrl = imageClient.GetHttpAppServerUrl();
            var panelBackGround = ThemedResources.PanelBackground.ToString().Substring(3);
            var url = $"{imageClientUrl}ImageGallery/Index/?id={HttpUtility.UrlEncode(product)}&h={Convert.ToInt32(this.Height - 18)}&c={panelBackGround}";

            imageClient.GetBearerToken(token =>
            {
                mWebBrowser.Request = new WebBrowserRequest(url, null, new Dictionary<string, string>() { { "Authorization", "Bearer " + token } }, null, null);
            }, exceptionCallback);
        }

        /// <summary>
        /// Disposes the browser on the first call only; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    mWebBrowser.Dispose();
                }

                mDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
