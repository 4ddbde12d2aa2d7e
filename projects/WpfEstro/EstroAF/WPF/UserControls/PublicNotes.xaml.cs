/*
 * Shows a popup of notes for one item and key in an embedded web browser. OpenPublicNotes toggles
 * the popup by adding it to or removing it from the parent Panel, and a mouse press on the popup
 * also closes it. The notes page is requested from the application server with the user's cookies,
 * and only when the key differs from the last one shown. When the page asks to delete a note, the
 * user is asked to confirm, and the request is passed back to the page only on Yes.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.UserControls
{
    public partial class PublicNotes : UserControl, IDisposable
    {
        private string mItemName = String.Empty;
        private string mPkValue = String.Empty;
        /// <summary>
        /// Stays null when parentElement is not a Panel, and OpenPublicNotes then fails when it
        /// adds or removes the popup.
        /// </summary>
        private Panel pElement;
        public bool IsOpenPopUp { get; set; }
        protected System.Threading.CancellationToken CancellationToken { get; set; }
        public PublicNotesEntity entity { get; set; }
        private WindowCardBase mParentWindow;
        private WebBrowserBehaviour mBehaviour;

        public PublicNotes(FrameworkElement parentElement, WindowCardBase parentWindow)
        {
            InitializeComponent();
            // The top margin starts at 100. Because it is the DataContext, later margin changes
            // reach the bindings through the entity.
            this.entity = new PublicNotesEntity() { FirstRowHeight = new Thickness(0, 100, 0, 0)};
            this.DataContext = entity;
            if (parentElement is Panel)
            {
                this.pElement = parentElement as Panel;
            }
            mParentWindow = parentWindow;
            mBehaviour = new WebBrowserBehaviour();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                // The page's messages are handled only at runtime, not in the designer.
                mWebBrowser.MessageReceived += WebBrowser_MessageReceived;
            }
        }

        private void WebBrowser_MessageReceived(WebBrowserMessage message)
        {
            if (message.Key == "DeleteNote")
            {
                // While the confirmation is open, the browser is replaced by a screenshot. It is
                // restored in both the answer callback and the error callback.
                mWebBrowser.SwapWebBrowserToScreenshot();
                mParentWindow.ShowUserMessage(new TextItem("Si vuole cancellare la nota in maniera definitiva?", -1), UserMessageButton.YesNo, (res) =>
                {
                    if (res == UserMessageResult.Yes)
                    {
                        // Only a Yes answer sends the delete message back to the page. No leaves
                        // the note unchanged.
                        mWebBrowser.PostMessage(message);
                    }
                    mWebBrowser.SwapScreenshotToWebBrowser();
                },
                (ex) =>
                {
                    mParentWindow.ShowUserMessage(ex, () => { }, DialogWindowMode.OnlyExternal);
                    mWebBrowser.SwapScreenshotToWebBrowser();
                },
                DialogWindowMode.NestedOrExternal);
            }
        }

        public void OpenPublicNotes(string itemName, object pkValue, Thickness margin)
        {
            // The first call opens the popup and the next call closes it, based on IsOpenPopUp.
            if (!IsOpenPopUp)
            {
                this.entity.FirstRowHeight = margin;
                IsOpenPopUp = true;
                this.MouseDown += new MouseButtonEventHandler(MPublicNotesPopUp_MouseDown);
                pElement.Children.Add(this);

                mItemName = itemName;
                // A null key becomes an empty string. On the first open with a null key this
                // equals the initial mPkValue, so no page is requested.
                string pkValueStr = (pkValue != null ? pkValue.ToString() : null) ?? String.Empty;
                // Reopening with the same key, for example 42 twice, only shows the popup again
                // and keeps the page already loaded.
                if (mPkValue == pkValueStr)
                {
                    return;
                }

                mPkValue = pkValueStr;
                // The command receiver is set up before the server URL is read from the behaviour.
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                string httpAppServerUrl = mBehaviour.GetHttpAppServerUrl();
                // The item name and key are appended to the query string without escaping.
                string url = httpAppServerUrl + "SysNotes/Index/?itemName=" + mItemName + "&pk=" + mPkValue;

                var cookies = WebBrowserHelper.GetUserContextCookies();
                this.mWebBrowser.Request = new WebBrowserRequest(url, null, null, null, cookies);
            }
            else
            {
                this.IsOpenPopUp = false;
                pElement.Children.Remove(this);
            }
        }
        
        /// <summary>
        /// Any mouse press on the popup closes it and detaches this handler. The next
        /// OpenPublicNotes call attaches it again.
        /// </summary>
        private void MPublicNotesPopUp_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IsOpenPopUp = false;
            this.MouseDown -= MPublicNotesPopUp_MouseDown;
            pElement.Children.Remove(this);
            this.ReleaseMouseCapture();
            // Calls the base OnMouseDown so default mouse handling still runs after the popup
            // closes.
            base.OnMouseDown(e);
        }

        public void Dispose()
        {
            if (mWebBrowser != null)
            {
                mWebBrowser.MessageReceived -= this.WebBrowser_MessageReceived;
                // The browser is disposed only after its message handler has been removed.
                mWebBrowser.Dispose();
            }
            this.MouseDown -= MPublicNotesPopUp_MouseDown;
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            
        }
    }
}
