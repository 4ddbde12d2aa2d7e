/*
 * Shows an EMailEntity in previewControl and re-raises the preview's attachment clicks as this
 * control's AttachmentClicked, with this control as sender. Each Init call subscribes once more,
 * so Init is meant to be called once. Dispose detaches that handler and then disposes
 * previewControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Threading;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.UserControls
{
    /// <summary>
    /// Interaction logic for EmailPreviewDialog.xaml
    /// </summary>
    [DesignerVisibility(DesignerVisibility.Never)]
    public partial class EmailPreviewDialog : UserControl, IDialogControl, IDisposable
    {
        public EmailPreviewDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to CancellationToken.None, and only code in the same assembly can replace it.
        /// </summary>
        private CancellationToken mCancellationToken = CancellationToken.None;
        public CancellationToken CancellationToken
        {
            get { return mCancellationToken; }
            internal set { mCancellationToken = value; }
        }

        public event EventHandler<EmailFileArg> AttachmentClicked;

        public TextItem Caption => new TextItem("Anteprima della mail");

        public IResult ParentContainer { get; set; }

        public void Init(EMailEntity emailEntity)
        {
            previewControl.DataValue = emailEntity;
            // Calling Init again would add a second subscription, and each click would then raise
            // AttachmentClicked twice.
            previewControl.AttachmentClicked += PreviewControl_AttachmentClicked;
        }

        private void PreviewControl_AttachmentClicked(object sender, EmailFileArg e)
        {
            AttachmentClicked?.Invoke(this, e);
        }

        public void Dispose()
        {
            // The handler is detached before previewControl is disposed, so the preview no longer
            // references this control.
            previewControl.AttachmentClicked -= PreviewControl_AttachmentClicked;

            previewControl.Dispose();

            this.VisualTreeRemoveAllEventHandlers();
            BindingOperations.ClearAllBindings(this);
            CommandBindings.Clear();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // This dialog only confirms: it exposes no Result property and sets ChildResult to
            // true.
            ParentContainer.ChildResult = true;
        }
    }
}
