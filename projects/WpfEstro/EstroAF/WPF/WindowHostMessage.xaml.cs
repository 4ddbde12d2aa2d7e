using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.UserControls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Window that initialize a user control message dialog and the eventual buttons.
    /// After showed, the window result or a forced close, will be the result of the UserControl messages.
    /// </summary>
    public partial class WindowHostMessage : Window, IUICommandReceiver, IResult
    {
        #region variables

        private bool? mChildResult;

        #endregion variables

        #region Properties

        public bool? ChildResult
        {
            get => mChildResult;
            // Any change of value closes the window, so the host ends as soon as a result is set;
            // assigning the same value does nothing.
            set
            {
                if (mChildResult != value)
                {
                    mChildResult = value;
                    Close();
                }
            }
        }

        #endregion Properties

        #region Constructor

        public WindowHostMessage()
        {
            DefaultStyleKey = typeof(WindowHostMessage);
            InitializeComponent();

            // Handlers are attached only at run time, not in the designer.
            if (WpfUtility.IsDesignMode(this) == false)
            {
                MouseDown += WindowHostMessage_MouseDown;
                Closing += WindowHostMessage_Closing;
            }
        }

        #endregion Constructor

        /// <summary>
        /// Window mouse down used to move window on screen if the user press on a window without control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowHostMessage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }

        /// <summary>
        /// Override items controlled for disposed memory
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowHostMessage_Closing(object sender, CancelEventArgs e)
        {
            // Both handlers are removed here, so this cleanup runs once per window.
            Closing -= WindowHostMessage_Closing;
            MouseDown -= WindowHostMessage_MouseDown;

            // The hosted panel is disposed only when it is the grid's sole child and a
            // UserControl.
            if (MainGrid.Children[MainGrid.Children.Count - 1] is System.Windows.Controls.UserControl && MainGrid.Children.Count == 1)
            {
                if (MainGrid.Children[0] is IDisposable dispoWindow)
                    dispoWindow.Dispose();
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// The window show an eventual exception message and wait for user confirmation before closed it
        /// </summary>
        /// <param name="ex"></param>
        public void ShowException(Exception ex)
        {
            Topmost = true;
            // Manual sizing keeps the explicit width and height computed below.
            SizeToContent = SizeToContent.Manual;
            ExceptionDialog ed = new ExceptionDialog();
            ed.Init(ex);

            ed.VerticalAlignment = VerticalAlignment.Center;
            Title = "Errore";

            // Size fits the dialog's minimum plus chrome, e.g. MinWidth 400 with borders of 1 and
            // 1 gives 402.
            this.Width = ed.MinWidth + this.BorderThickness.Left + this.BorderThickness.Right;
            this.Height = ed.MinHeight + SystemParameters.CaptionHeight + this.BorderThickness.Top + this.BorderThickness.Bottom;

            MainGrid.Children.Add(ed);
            this.ShowDialog();
        }

        /// <summary>
        /// The window show an user control of type IUserMessageControl and wait for results from this control.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public UserMessageResult ShowUserMessage(IUserMessageControl control)
        {
            // The control must also be a UIElement, or the cast throws InvalidCastException.
            MainGrid.Children.Add((UIElement)control);
            this.ShowDialog();
            // ShowDialog blocks until the window closes, so the result read here is final.
            return control.Result;
        }

        public object Execute(IUICommand command)
        {
            // Only this key is answered; other commands get null and Processed is left unchanged.
            if (command.Key == "CtrlGetContainerSettings")
            {
                ContainerSettings ris = new ContainerSettings();
                command.Processed = true;
                return ris;
            }

            return null;
        }
    }
}
