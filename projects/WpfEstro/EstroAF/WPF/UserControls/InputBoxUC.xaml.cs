/*
 * Prompts for a single line of text. It shows Message, can show a Cancel button, and moves focus
 * to the text box after loading. OK stores the typed text and reports true to the parent
 * container. Cancel sets InputValue to null and reports false. Message and ShowCancelButton are
 * read in OnApplyTemplate, so they must be set before the template is applied.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.UserControls
{
    public partial class InputBoxUC : UserControl, IUserMessageControl, IDialogControl, IDisposable
    {
        private IResult mParentContainer;

        public InputBoxUC()
        {
            InitializeComponent();
        }
        public String InputValue { get; private set; }

        public TextItem Message { get; set; }

        public UserMessageResult Result { get; set; }

        public bool ShowCancelButton { get; set; }

        public IResult ParentContainer
        {
            get { return mParentContainer; }
            set { mParentContainer = value; }
        }

        public TextItem Caption
        {
            get
            {
                // Caption uses the fixed text "Input", with -1 as the second TextItem argument.
                return new TextItem("Input", -1);
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!WpfUtility.IsDesignMode(this))
            {
                // The handler detaches itself on first run, so the focus step happens once.
                this.Loaded += InputBoxUC_Loaded;
            }
        }

        private void InputBoxUC_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= InputBoxUC_Loaded;
            // Focus is deferred to Loaded dispatcher priority rather than set directly in the
            // event.
            this.Dispatcher.SafeInvoke(() =>
            {
                tbxInput.Focus();
            }, DispatcherPriority.Loaded);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.Message != null)
            {
                this.tblMessage.Text = this.Message.Text;
            }
            // This only switches Cancel to Visible. A false value leaves the button with whatever
            // visibility it already has.
            if (ShowCancelButton)
            {
                this.CancelButton.Visibility = Visibility.Visible;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ESButton button = sender as ESButton;
            // Both comparisons use the sender, so a click from any other sender changes nothing.
            if ((sender as ESButton) == this.OkButton)
            {
                Result = UserMessageResult.OK;
                InputValue = tbxInput.Text;
                ParentContainer.ChildResult = true;
            }
            if (button == this.CancelButton)
            {
                Result = UserMessageResult.Cancel;
                InputValue = null;
                ParentContainer.ChildResult = false;
            }
        }

        public void Dispose()
        {
            // The Click handlers are detached from both buttons before the general handler and
            // binding cleanup.
            this.OkButton.Click -= this.Button_Click;
            this.CancelButton.Click -= this.Button_Click;
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }
    }
}
