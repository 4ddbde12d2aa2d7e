/*
 * Shows a list of messages as one block of text and reports whether the user confirmed or closed.
 * Init stores the messages, and OnApplyTemplate joins their texts one per line into the text
 * field. Each button sets both Result and the parent container's ChildResult.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.UserControls
{
    /// <summary>
    /// Logica di interazione per ReportScheduleError.xaml
    /// </summary>
    [DesignerVisibility(DesignerVisibility.Never)]
    public partial class ReportScheduleErrorMessages : System.Windows.Controls.UserControl, IDialogControl
    {
        private CancellationTokenSource mCancellationTokenSource = new CancellationTokenSource();
        private bool mDisposed = false;

        public UserMessageResult Result;
        public MessageList Messages;

        public ReportScheduleErrorMessages()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Call this before the template is applied, because OnApplyTemplate enumerates Messages.
        /// </summary>
        public void Init(MessageList messages)
        {
            this.Messages = messages;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            StringBuilder str = new StringBuilder();

            foreach(MessageItem item in Messages)
            {
                str.AppendLine(item.Text);
            }

            // AppendLine ends each text with a line break, so the block also ends with a trailing
            // newline.
            txtErrorMessages.DataValue = str.ToString();
    
        }

        private void BtnOk_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OkClose();
            
        }

        private void BtnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Result = UserMessageResult.Cancel;
            // Close reports Cancel with ChildResult false, while OK and a user selection in the
            // list report OK with true.
            ParentContainer.ChildResult = false;
        }

        public TextItem Caption {
            get {
                return new TextItem("Si sono verificati degli errori.");
            }
        }

        public IResult ParentContainer { get; set; }

        public void Dispose()
        {
            // The flag makes every Dispose call after the first do nothing.
            if (!mDisposed)
            {
                mDisposed = true;
                this.BtnOk.Click -= new System.Windows.RoutedEventHandler(this.BtnOk_Click);
                ((IDisposable)BtnOk).Dispose();
                WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                BindingOperations.ClearAllBindings(this);
            }
        }

        /// <summary>
        /// Selecting an entry in the list has the same effect as pressing OK.
        /// </summary>
        private void lstLayouts_UserSelect(object sender, EventArgs e)
        {
            OkClose();
        }

        private void OkClose()
        {
            this.Result = UserMessageResult.OK;
            ParentContainer.ChildResult = true;
        }

    }
}
