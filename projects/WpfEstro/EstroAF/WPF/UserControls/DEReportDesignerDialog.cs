/*
 * Hosts a report viewer in designer mode inside a dialog window, and stops that window from
 * closing until the viewer has done its own closing work. Init sizes the control and gives the
 * viewer a request whose only allowed action is "ShowReportDesigner". It also subscribes to the
 * viewer's file-change event, so ReportFile and ReportDescription follow what the viewer reports.
 * OnApplyTemplate hooks the parent Window's Closing event, and Dispose removes both subscriptions.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Windows;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.UserControls
{
    /// <summary>
    /// Logica di interazione per DEReportDesignerDialog.xaml
    /// </summary>
    [DesignerVisibility(DesignerVisibility.Never)]
    public partial class DEReportDesignerDialog : System.Windows.Controls.UserControl, IDialogControl
    {
        private Window mWindow;
        /// <summary>
        /// Set only by the callback handed to the viewer; while it is false, every Closing event is
        /// cancelled and passed on to the viewer.
        /// </summary>
        private bool mCanCloseWindow;
        private Action<Exception> mServiceExceptionHandler;

        public DEReportDesignerDialog()
        {
            InitializeComponent();
        }

        public IResult ParentContainer { get; set; }

        public TextItem Caption {
            get {
                return new TextItem("Report Designer");
            }
        }

        public string ReportFile { get; private set; }

        public string ReportDescription { get; private set; }

        /// <summary>
        /// Call this before the viewer is used; the control fills the system work area, and
        /// ReportDescription stays empty until the viewer reports a change.
        /// </summary>
        public void Init(string itemName, string reportFile, Action<Exception> serviceExceptionHandler)
        {
            this.Width = SystemParameters.WorkArea.Width;
            this.Height = SystemParameters.WorkArea.Height;
            this.ReportFile = reportFile;
            ReportDescription = string.Empty;
            mReportViewer.ReportFileChanged += ReportViewer_ReportFileChanged;
            mReportViewer.ReportRequest = new Pellarex.EstroAF.Core.DEReportRequest
            {
                ItemName = itemName,
                ReportFile = reportFile,
                AllowedActions = JsonHelper.Serialize(new string[] {
                            "ShowReportDesigner"
                        })
        };
            mServiceExceptionHandler = serviceExceptionHandler;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                // Outside design mode the control is expected to sit inside a Window; the
                // reference is kept so the closing callback and Dispose can reach it.
                mWindow = WpfUtility.GetVisualParent<Window>(this);
                mWindow.Closing += Window_Closing;
            }
        }

        private void ReportViewer_ReportFileChanged(string reportFile, string reportDescription)
        {
            try
            {
                this.ReportFile = reportFile;
                ReportDescription = reportDescription;
            }
            catch (Exception ex)
            {
                mServiceExceptionHandler(ex);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs args)
        {
            if (mCanCloseWindow)
                return;
            // The first close attempt is cancelled. The callback given to the viewer sets the flag
            // and calls Close again, so the second attempt passes the check above. The viewer also
            // receives the same exception handler.
            args.Cancel = true;
            mReportViewer.WindowClosingAsync(() =>
            {
                mCanCloseWindow = true;
                mWindow.Close();
            }, mServiceExceptionHandler);
        }

        public void Dispose()
        {
            // The null checks let Dispose run more than once, or before OnApplyTemplate, without
            // failing.
            if (mReportViewer != null)
            {
                mReportViewer.ReportFileChanged -= ReportViewer_ReportFileChanged;
                this.mReportViewer = null;
            }
            if (mWindow != null)
            {
                mWindow.Closing -= Window_Closing;
                mWindow = null;
            }
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);
        }
    }
}
