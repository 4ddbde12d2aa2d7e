/*
 * Shows an exception as a dialog with a title, a message and a details area. It is hosted either
 * by a container reached through IDialogControl.ParentContainer or directly in a window of its
 * own. Init sorts the exception. Three known types only set a fixed title and a simpler toolbar. A
 * timeout gets a title and is wrapped, and every other exception fills Message and StackTrace and
 * is written to the client error log. The details toggle swaps which grid row takes the space and
 * resizes the container or the window. The Close button and Escape both end in btnClose_Click, and
 * Dispose undoes the handlers, bindings and access key set up at load.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.UserControls
{
    /// <summary>
    /// Interaction logic for ExceptionDialog.xaml
    /// </summary>
    public partial class ExceptionDialog : System.Windows.Controls.UserControl, IDialogControl, IDisposable
    {


        /// <summary>
        /// Both properties default to an empty string. Init fills them, and GetText copies them
        /// into the clipboard or file text.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(ExceptionDialog), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty StackTraceProperty = DependencyProperty.Register("StackTrace", typeof(string), typeof(ExceptionDialog), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// The hosting container reads this through IDialogControl.Caption.
        /// </summary>
        public TextItem Caption { get; set; } = new TextItem("Attenzione", -1);

        /// <summary>
        /// Outside design mode, Escape raises the Close command, which closes the dialog like the
        /// Close button.
        /// </summary>
        public ExceptionDialog()
        {
            InitializeComponent();

            if (WpfUtility.IsDesignMode(this) == false)
            {
                this.InputBindings.Add(new InputBinding(ApplicationCommands.Close, new KeyGesture(Key.Escape)));
                this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, OnCommandExecuted, OnCommandCanExecute));

                // This is hooked only at runtime, and the Loaded handler moves focus to the Close
                // button.
                this.Loaded += ErrorMessageContainer_Loaded;
            }
        }

        #region override

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Fonts are set up before the colours below are chosen.
            WpfUtility.InitFontProperties(this);

            // At runtime the text takes the theme colour and the details toggle is hooked. In
            // design mode the toggle stays unhooked and the text is black.
            if (WpfUtility.IsDesignMode(this) == false)
            {
                TbkTitle.Foreground = ControlTheme.ThemedResources.FontColor;
                TbxMessage.Foreground = ControlTheme.ThemedResources.FontColor;
                TbxStack.Foreground = ControlTheme.ThemedResources.FontColor;
                btnDettagli.Checked += btnDettagli_CheckedChanged;
                btnDettagli.Unchecked += btnDettagli_CheckedChanged;
            }
            else
            {
                TbkTitle.Foreground = Brushes.Black;
                TbxMessage.Foreground = Brushes.Black;
                TbxStack.Foreground = Brushes.Black;
            }
        }

        private void btnDettagli_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // cwc is null when there is no parent container or the container is not a
            // ChildWindowContainer, and the code then treats the dialog as the content of its own
            // window.
            var cwc = iDialogCtrl.ParentContainer as ChildWindowContainer;
            // aumenta l'altezza del dialogo per mostrare i dettagli (stack)
            if (btnDettagli.IsChecked != null && btnDettagli.IsChecked.Value)
            {
                header.Visibility = Visibility.Collapsed;
                message.Visibility = Visibility.Visible;
                rowHeader.Height = GridLength.Auto;
                rowMessage.Height = new GridLength(1, GridUnitType.Star);

                if (cwc != null)
                {
                    // child di una finestra modale
                    cwc.Relocate();
                }
                else
                {
                    // child di una finestra indipendente
                    Window win = Window.GetWindow(this);
                    win.SizeToContent = SizeToContent.WidthAndHeight;
                    // Measuring with infinite space gives the unconstrained desired size, which is
                    // then capped at 750×450. For example, a desired size of 900×300 gives caps of
                    // 750×300, and on a 1920×1040 primary screen the window gets Left
                    // (1920-750)/2=585 and Top (1040-300)/2=370. The centring uses the control's
                    // caps, not the window's outer size.
                    Measure(new Size(
                                     Double.PositiveInfinity,
                                     Double.PositiveInfinity));
                    MaxWidth = Math.Min(DesiredSize.Width, 750);
                    MaxHeight = Math.Min(DesiredSize.Height, 450);
                    win.Top = (SystemParameters.FullPrimaryScreenHeight - MaxHeight) / 2;
                    win.Left = (SystemParameters.FullPrimaryScreenWidth - MaxWidth) / 2;
                }
            }
            else
            {
                header.Visibility = Visibility.Visible;
                message.Visibility = Visibility.Collapsed;
                rowMessage.Height = GridLength.Auto;
                // In the collapsed view the header row takes the remaining space and the message
                // row shrinks to its content.
                rowHeader.Height = new GridLength(1, GridUnitType.Star);

                if (cwc != null)
                {
                    cwc.Relocate();
                }
                else
                {
                    // The caps are lifted so the window, still set to SizeToContent, can resize
                    // freely.
                    MaxWidth = Double.PositiveInfinity;
                    MaxHeight = Double.PositiveInfinity;
                }
            }
        }

        #endregion

        #region callbacks

        private void ErrorMessageContainer_Loaded(object sender, RoutedEventArgs e)
        {
            // segui una buona prassi UI, metti fuoco all'interno del MessageBox, dandogli facolta di chiudersi con escape
            // altrimenti il focus sta in un controllo dello step sottostante e l'utente può involontariamente, intervenire
            btnClose.Focus();
            // Enter becomes an access key for btnClose, so pressing it invokes the button. Dispose
            // unregisters it.
            AccessKeyManager.Register("\r", btnClose);
        }

        private void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RoutedUICommand rdcmd = e.Command as RoutedUICommand;

            if (rdcmd != null)
            {
                // ApplicationCommands.Close is a RoutedUICommand named "Close", so Escape ends up
                // in the same path as the Close button.
                if (rdcmd.Name == "Close")
                    btnClose_Click(sender, e);
            }
        }

        private void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            RoutedUICommand rdcmd = e.Command as RoutedUICommand;
            e.CanExecute = rdcmd != null && rdcmd.Name == "Close";
        }

        #endregion

        #region properties

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public string StackTrace
        {
            get { return (string)GetValue(StackTraceProperty); }
            set { SetValue(StackTraceProperty, value); }
        }

        #endregion

        public void Init(Exception ex)
        {
            if (ex is CreateItemException)
            {
                // The item name comes from ex.Data["Item"] and fills the {0} placeholder.
                TextItem msg = new TextItem("{0} non può essere creato.\nControllare la licenza oppure i permessi utente.", -1,
                    ex.Data["Item"].ToString());
                // Each known exception returns here, so Message and StackTrace keep their defaults
                // and nothing is logged.
                HandleKnownException(msg);
                return;
            }

            if (ex is ModuleNotActiveException moduleex)
            {
                TextItem msg = moduleex.TextItem;
                HandleKnownException(msg);
                return;
            }

            if (ex is PrintException)
            {
                TextItem msg = new TextItem("Non è possibile stampare il file, perché non è installato sul dispositivo\r\nun lettore specifico per il tipo di file richiesto."
                    , -1);
                HandleKnownException(msg);
                return;
            }

            if (ex is TimeoutException)
            {
                TextItem msg = new TextItem("L'applicazione server o SQL SERVER non hanno risposto entro il tempo massimo consentito (timeout)\r\nE' possibile aumentare il tempo di attesa attraverso il configuratore"
                    , -1);
                // Here the code does not return. The original exception becomes the inner
                // exception of a plain Exception, so the generic branch below sets Message to the
                // timeout text, and the wrapped exception is the one logged.
                ex = new Exception(msg.Text, ex);
                DispatcherExt.SafeInvoke(Dispatcher, () => { TbkTitle.Text = msg.Text; });
            }

            // These two types carry their own message and detail fields, which are used in place
            // of ex.Message and the formatted exception.
            if (ex is WizardStateException dattaEx)
            {
                Message = dattaEx.Message;
                StackTrace = dattaEx.ExceptionTrace;
            }
            else if (ex is VBScriptException vbscriptEx)
            {
                Message = vbscriptEx.ScriptErrorMessage;
                StackTrace = vbscriptEx.ErrorDetails;
            }
            else
            {
                Message = ex.Message;
                StackTrace = ExceptionHelper.ToString(ex);
            }

            // A failure while writing the log is swallowed, so the dialog still shows the error.
            try
            {
                // salviamo l'eccezione in AppData - ApplicationLog
                ClientErrorLog.Current.SaveClientError("ExceptionDialog", ex);
            }
            catch
            {
                // evita di bloccarsi - se ci sono eccezioni nella scrittura dell'eccezione passiamo oltre;
            }
        }

        /// <summary>
        /// Gestione delle eccezioni che non richiedono interventi tecnici ma di sola configurazione aziendale
        /// </summary>
        /// <param name="msg"></param>
        private void HandleKnownException(TextItem msg)
        {
            // Known exceptions hide the error icon and swap the full toolbar for the simple one.
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                ErrorIcon.Visibility = Visibility.Collapsed;
                TbkTitle.Text = msg.Text;
                ModalToolbar.Visibility = Visibility.Collapsed;
                SimpleModalToolbar.Visibility = Visibility.Visible;
            });
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (iDialogCtrl.ParentContainer != null)
            {
                // chiusura tramite il contenitore
                iDialogCtrl.ParentContainer.ChildResult = true;
            }
            else
            {
                // chiusura finestra indipendente
                Window win = Window.GetWindow(this);
                // When the control is in no window, win is null and nothing happens.
                win?.Close();
            }
        }

        private void btnClipboard_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(GetText());
        }

        private void btnClipToFile_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.InitialDirectory = EstroHelper.GetRepositoryReportPath();
            dialog.DefaultExt = "txt";
            dialog.Filter = "Text File|*.txt";
            var result = dialog.ShowDialog();

            if (result == true)
            {
                // The file is overwritten (append is false) and written as UTF-8.
                StreamWriter writer = new StreamWriter(dialog.FileName, false, Encoding.UTF8);
                writer.Write(GetText());
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// The text is the title, the message, a blank line and then the stack trace. For example,
        /// "T", "M" and "S" give "T\r\nM\r\n\r\nS\r\n".
        /// </summary>
        private string GetText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(TbkTitle.Text);
            sb.Append("\r\n");
            sb.Append(Message);
            sb.Append("\r\n\r\n");
            sb.Append(StackTrace);
            sb.Append("\r\n");
            return sb.ToString();
        }

        #region IDialogControl

        /// <summary>
        /// The cast to the interface is needed to reach the explicitly implemented ParentContainer.
        /// </summary>
        IDialogControl iDialogCtrl => this;

        TextItem IDialogControl.Caption => Caption;

        /// <summary>
        /// Setting this is left to the host, and while it stays null btnClose_Click closes the
        /// surrounding window instead.
        /// </summary>
        IResult IDialogControl.ParentContainer { get; set; }

        #endregion


        #region IDisposable Members

        /// <summary>
        /// Undoes the setup from the constructor, OnInitialized and the Loaded handler: the access
        /// key, event handlers, bindings, toggle handlers and command handlers.
        /// </summary>
        public void Dispose()
        {
            AccessKeyManager.Unregister("\r", btnClose);

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            System.Windows.Data.BindingOperations.ClearAllBindings(this); // tolgo tutti i vecchi binding

            btnDettagli.Checked -= btnDettagli_CheckedChanged;
            btnDettagli.Unchecked -= btnDettagli_CheckedChanged;

            // Each binding is detached from both handlers before the collection is cleared.
            foreach (var cb in CommandBindings)
            {
                var commandBinding = cb as CommandBinding;
                commandBinding.Executed -= OnCommandExecuted;
                commandBinding.CanExecute -= OnCommandCanExecute;
            }

            CommandBindings.Clear();

            Template = null;
        }

        #endregion
    }
}
