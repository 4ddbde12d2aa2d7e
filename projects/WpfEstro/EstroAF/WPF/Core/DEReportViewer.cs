/*
 * Hosts a web page that acts as a report viewer or designer. Setting ReportRequest or ReportMode
 * rebuilds a POST request to the application server's viewer or designer page, with the serialized
 * request as a JSON body and the user context cookies attached. OnApplyTemplate calls
 * InitCommandReceiver and then builds the first request; until the behaviour has a command
 * receiver, request building leaves the current Request as it is. Messages posted back by the page
 * are dispatched by key to update zoom, dirty state, mode and report file and to run window
 * actions. Outgoing PostMessage calls drive search, printing, closing and allowed-action updates.
 */
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    public class DEReportViewer : ESWebBrowser, IReportViewer
    {        
        public static readonly DependencyProperty ReportRequestProperty = DependencyProperty.Register("ReportRequest", typeof(DEReportRequest), typeof(DEReportViewer), new FrameworkPropertyMetadata(null, OnReportRequestPropertyChanged));
        public DEReportRequest ReportRequest
        {
            get { return (DEReportRequest)GetValue(ReportRequestProperty); }
            // The CLR setter stores the result of Clone() rather than the instance passed in.
            // Bindings and direct SetValue calls skip this wrapper and store the instance itself.
            set { SetValue(ReportRequestProperty, value.Clone()); }
        }

        private static void OnReportRequestPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DEReportViewer report = d as DEReportViewer;
            // Only a non-null new value triggers a rebuild, so clearing the property leaves the
            // current Request and page in place.
            if (e.NewValue != null && e.NewValue != e.OldValue)
                report.EnsureReportRequest();
        }
        /// <summary>
        /// Defaults to Viewer. Each change rebuilds the request against the other page and then
        /// raises ReportModeChanged.
        /// </summary>
        public static readonly DependencyProperty ReportModeProperty = DependencyProperty.Register("ReportMode", typeof(DEReportMode), typeof(DEReportViewer), new FrameworkPropertyMetadata(DEReportMode.Viewer, OnReportModePropertyChanged));
        public DEReportMode ReportMode
        {
            get { return (DEReportMode)GetValue(ReportModeProperty); }
            set { SetValue(ReportModeProperty, value); }
        }
        
        private static void OnReportModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DEReportViewer report = d as DEReportViewer;
            if (e.NewValue != null && e.NewValue != e.OldValue)
            {
                // The request is rebuilt before listeners are notified, so handlers of
                // ReportModeChanged already see Request pointing at the new page.
                report.EnsureReportRequest();
                report.ReportModeChanged?.Invoke((DEReportMode)e.NewValue);
            }
        }

        // True while the report page loads; cleared when its navigation completes.
        public static readonly DependencyProperty BusyIndicatorVisibleProperty = DependencyProperty.Register("BusyIndicatorVisible", typeof(bool), typeof(DEReportViewer), new FrameworkPropertyMetadata(false));
        public bool BusyIndicatorVisible
        {
            get { return (bool)GetValue(BusyIndicatorVisibleProperty); }
            set { SetValue(BusyIndicatorVisibleProperty, value); }
        }

        /// <summary>
        /// Reset to false on every request rebuild and afterwards updated by "IsDirtyChanged"
        /// messages from the page.
        /// </summary>
        public bool IsDirty { get; set; }

        public event ReportFileChanged ReportFileChanged;
        public event ReportModeChanged ReportModeChanged;

        /// <summary>
        /// Starts empty. It is replaced from the request's JSON on each rebuild and by
        /// ForceAllowAction, and resent to the page on "RequeryAllowedActions".
        /// </summary>
        private IList<string> mAllowedActions = Array.Empty<string>();
        /// <summary>
        /// Each path listed here is deleted when the viewer is disposed.
        /// </summary>
        private readonly List<string> mExportTmpFilePaths = new List<string>();
        /// <summary>
        /// Holds the close callback between WindowClosingAsync and the page's "CloseWindow" reply.
        /// It is cleared after its first invocation.
        /// </summary>
        private Action mWindowClosingCallback;
        private DEReportViewerBehaviour mBehaviour;

        public DEReportViewer() => InitBehaviour();

        private void InitBehaviour()
        {
            mBehaviour = new DEReportViewerBehaviour();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                // The command receiver is set up before EnsureReportRequest, because the request
                // mapping returns the unchanged Request while the behaviour has no command
                // receiver.
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                EnsureReportRequest();
                MessageReceived += WebBrowser_MessageReceived;
                NavigationCompleted += () => BusyIndicatorVisible = false;
            }
        }

        private void EnsureReportRequest()
        {
            Request = MapReportRequestToWebBrowserRequest();
        }
        private WebBrowserRequest MapReportRequestToWebBrowserRequest()
        {
            // Without a receiver or a request, the existing Request is returned, so assigning it
            // back in EnsureReportRequest changes nothing.
            if (mBehaviour.CommandReceiver == null || ReportRequest == null)
                return Request;
            
            // Building a request also resets the viewer state from it: zoom, dirty flag and the
            // cached allowed actions.
            ActualViewZoom = ReportRequest.ViewZoom;
            IsDirty = false;
            mAllowedActions = JsonHelper.Deserialize<List<string>>(ReportRequest.AllowedActions);
            
            // Paths are appended without inserting a separator, so a base URL ending in "/" gives
            // "<base>reports/viewer" or "<base>reports/designer".
            string HttpServerUrl = mBehaviour.GetHttpAppServerUrl();
            string reportUrl;
            switch (ReportMode)
            {
                case DEReportMode.Viewer:
                    reportUrl = HttpServerUrl + "reports/viewer";
                    break;
                case DEReportMode.Designer:
                    reportUrl = HttpServerUrl + "reports/designer";
                    break;
                default:
                    // Any mode other than Viewer or Designer throws, and the exception reaches
                    // whoever set ReportRequest or ReportMode.
                    throw new InvalidOperationException($"Modalità report {ReportMode} non valida");
            }

            var headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
            // The whole request is sent as UTF-8 JSON in the POST body, which matches the
            // Content-Type header above.
            string serializedReportRequest = JsonHelper.Serialize(ReportRequest);
            MemoryStream reportRequestStream = new MemoryStream(Encoding.UTF8.GetBytes(serializedReportRequest));

            var cookies = WebBrowserHelper.GetUserContextCookies();
            return new WebBrowserRequest(reportUrl, "POST", headers, reportRequestStream, cookies);
        }

        /// <summary>
        /// Dispatches page messages by key, and unknown keys are ignored. Any exception, such as a
        /// missing Params entry or a failed conversion, is shown through the behaviour instead of
        /// propagating into the browser callback.
        /// </summary>
        private void WebBrowser_MessageReceived(WebBrowserMessage message)
        {
            try
            {
                switch (message.Key)
                {
                    case "ShowReportDesigner":
                        // The designer opens only if no other designer already has the same report
                        // file. Otherwise the user gets a message and the mode stays unchanged.
                        if (!mBehaviour.IsDesignerWithSameReportFileOpen(ReportRequest.ReportFile))
                            ReportMode = DEReportMode.Designer;
                        else
                            mBehaviour.ShowMessage(new TextItem("Il file di stampa è già aperto in un designer."), UserMessageButton.OK, _ => { });
                        break;
                    case "ShowReportViewer":
                        ReportMode = DEReportMode.Viewer;
                        break;
                    case "ShowException":
                        ShowException(message);
                        break;
                    case "ActualViewZoomChanged":
                        ActualViewZoom = Convert.ToInt32(message.Params["ActualViewZoom"]);
                        break;
                    case "IsDirtyChanged":
                        IsDirty = Convert.ToBoolean(message.Params["IsDirty"]);
                        break;
                    case "CloseWindow":
                        // The callback is invoked and then cleared, so a repeated "CloseWindow"
                        // does nothing.
                        mWindowClosingCallback?.Invoke();
                        mWindowClosingCallback = null;
                        break;
                    case "ReportFileChanged":
                        string reportFile = Convert.ToString(message.Params["ReportFile"]);
                        string reportDescription = Convert.ToString(message.Params["ReportDescription"]);
                        // The stored request is updated in place without rebuilding, so later
                        // designer checks and rebuilds use the new file name.
                        ReportRequest.ReportFile = reportFile;
                        ReportFileChanged?.Invoke(reportFile, reportDescription);
                        break;
                    case "RequeryAllowedActions":
                        // Resends the cached list, which also writes it back into
                        // ReportRequest.AllowedActions.
                        ForceAllowAction(mAllowedActions);
                        break;
                    case "SignBookAttachment":
                    case "EmailAttach":
                    case "Print":
                    case "Conservation":
                        // These four actions are delegated to the enclosing WindowReportBase, and
                        // without one the message is ignored. The page shows its busy indicator
                        // first and hides it when the window reports the action complete.
                        WindowReportBase window = WpfUtility.GetVisualParent<WindowReportBase>(this);
                        if (window == null) break;
                        PostMessage(new WebBrowserMessage { Key = "SetBusyIndicator" });
                        window.ExecuteActionAsync(message.Key, () => PostMessage(new WebBrowserMessage { Key = "HideBusyIndicator" }));
                        break;
                    case "SetLastPrintedPage":
                        // Stored only for GetLastPageNumber.
                        mLastPrintedPage = Convert.ToInt32(message.Params["Page"]);
                        break;                        
                }
            }
            catch (Exception e)
            {
                mBehaviour.ShowMessage(e);
            }
        }
        /// <summary>
        /// Rebuilds a ServerException from the page's "Message" and "StackTrace" params. The casts
        /// require both to be strings or null.
        /// </summary>
        private void ShowException(WebBrowserMessage message)
        {
            string exceptionMessage = (string)message.Params["Message"];
            string stackTrace = (string)message.Params["StackTrace"];
            ServerException ex = new ServerException(exceptionMessage, stackTrace, null, null);
            mBehaviour.ShowMessage(ex);
        }

        public void ToggleSearch()
        {
            PostMessage(new WebBrowserMessage { Key = "ToggleSearch" });
        }

        /// <summary>
        /// In Viewer mode the callback runs at once. In Designer mode closing is deferred to the
        /// page, and callback runs only if it replies "CloseWindow". errorCallback covers only
        /// exceptions thrown synchronously here.
        /// </summary>
        public void WindowClosingAsync(Action callback, Action<Exception> errorCallback)
        {
            try
            {
                if (ReportMode == DEReportMode.Viewer)
                {
                    callback();
                    return;
                }
                mWindowClosingCallback = callback;
                PostMessage(new WebBrowserMessage { Key = "WindowClosing" });
            }
            catch (Exception e)
            {
                errorCallback(e);
            }
        }



        /// <summary>
        /// Updates three places so they agree: the serialized list in ReportRequest (kept by later
        /// rebuilds), the cached list, and the page.
        /// </summary>
        public void ForceAllowAction(IList<string> allowedActions)
        {
            ReportRequest.AllowedActions = JsonHelper.Serialize(allowedActions);
            mAllowedActions = allowedActions;
            PostMessage(new WebBrowserMessage
            {
                Key = "ForceAllowAction",
                Params = new Dictionary<string, object> { { "AllowedActions", allowedActions } }
            });
        }
        
        #region IUIComponent

        protected override void Dispose(bool disposing)
        {
            // Skips repeated disposal and the non-disposing path, so events and temporary files
            // are handled once, only on explicit disposal.
            if (Disposed || !disposing) return;
            base.Dispose(disposing);

            ReportFileChanged = null;
            ReportModeChanged = null;
            SafeDeleteExportTmpFiles();
        }
        private void SafeDeleteExportTmpFiles()
        {
            try
            {
                foreach (string tmpPath in mExportTmpFilePaths)
                {
                    // Each delete has its own catch, so one failed path does not stop the rest.
                    // The list is cleared afterwards whether or not deletes succeeded.
                    try { SetupHelper.FileDelete(tmpPath); }
                    catch { }
                }
                mExportTmpFilePaths.Clear();
            }
            catch { }
        }

        #endregion
        #region Methods
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // F12 is marked handled before the base handler runs, so the key press goes no further
            // than this control.
            if (e.Key == Key.F12)
                e.Handled = true;
            base.OnPreviewKeyDown(e);
        }
        #endregion
        #region IReportViewer interface
        public ReportViewerType ViewerType => ReportViewerType.DE;

        public bool AllowMouseClick { get; set; }

        public object Content => throw new NotImplementedException();

        public int ActualViewZoom { get; set; }

        public string ReportTitle { get; set; }

        /// <summary>
        /// Fixed values: loading is reported as complete and no error is reported, whatever the
        /// page state.
        /// </summary>
        public bool IsLoadingComplete => true;

        public bool HasError => false;

        public string ReportSource
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public void Export() => throw new NotImplementedException();

        public string ExportTo(ExportFormatType format, string extension) => throw new NotImplementedException();

        public string ExportToPdf() => throw new NotImplementedException();

        public int GetCurrentPageNumber() => throw new NotImplementedException();

        private int mLastPrintedPage = 0;
        /// <summary>
        /// Returns 0 until the page sends "SetLastPrintedPage".
        /// </summary>
        public int GetLastPageNumber() => mLastPrintedPage;
        

        public int GoToPage(int pageNumber) => throw new NotImplementedException();

        public void PreviewFile(string fileName, int userZoom = 0) => throw new NotImplementedException();

        /// <summary>
        /// Only asks the page to print; nothing is printed from this side.
        /// </summary>
        public void Print()
        {
            PostMessage(new WebBrowserMessage { Key = "Print" });
        }

        public void SearchForText(string text) => throw new NotImplementedException();

        public void ShowFirstPage() => throw new NotImplementedException();

        public void ShowLastPage() => throw new NotImplementedException();

        public void ShowNextPage() => throw new NotImplementedException();

        public void ShowNthPage(int pageNumber) => throw new NotImplementedException();

        public void ShowPreviousPage() => throw new NotImplementedException();

        public void ToogleGroupTree() => throw new NotImplementedException();

        #endregion

    }
}
