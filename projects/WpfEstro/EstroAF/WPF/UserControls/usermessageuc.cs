/*
 * Shows a modal message as a WPF user control, with message text, one of four icons and one of
 * four button sets. Each of these is driven by a dependency property whose change callback updates
 * the matching named elements. When the template is applied, the text, buttons, size limits and
 * theme colours are set up. Once the control has loaded, the Enter key is tied to a default
 * button, which also gets focus. A button click records a UserMessageResult and hands a true or
 * false outcome to ParentContainer, and Dispose undoes the key registrations and handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using System.Text;
using Pellarex.EstroAF;
using ControlTheme = Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF.UserControls
{
    /// <summary>
    /// Interaction logic for UserMessageUC.xaml
    /// </summary>
    public partial class UserMessageUC : UserControl, IUserMessageControl, IDialogControl, IDisposable
    {
        private PropertyChangedEventHandler mPropertyChanged;

        /// <summary>
        /// Loaded is only hooked outside design mode, so the designer never registers Enter or
        /// moves focus.
        /// </summary>
        public UserMessageUC()
        {
            InitializeComponent();
            if (!WpfUtility.IsDesignMode(this))
            {
                Loaded += UserMessageUC_Loaded;
            }

            // Height is read after InitializeComponent, so only a height already set by then
            // counts. Otherwise Height is NaN, MessageHeight becomes NaN, and OnApplyTemplate
            // leaves MaxHeight alone.
            MessageHeight = (Height - Core.ModalToolbar.DEFAULT_TOOLBAR_HEIGHT);
        }

        /// <summary>
        /// Ties Enter to a default button and focuses it. That is OK for an OK-only box, and
        /// otherwise the Cancel or No button, so Enter never confirms a question by accident.
        /// </summary>
        void UserMessageUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes this run once, even if the control is loaded again after
            // being moved in the tree.
            Loaded -= UserMessageUC_Loaded;
            switch (MessageButtons)
            {
                case MessageBoxButton.OK:
                    // Associating a handler which listens for the ENTER keyboard event
                    AccessKeyManager.Register("\r", OkButton);
                    OkButton.Focus();
                    break;
                case MessageBoxButton.OKCancel:
                    AccessKeyManager.Register("\r", CancelButton);
                    CancelButton.Focus();
                    break;
                case MessageBoxButton.YesNo:
                    AccessKeyManager.Register("\r", NoButton);
                    NoButton.Focus();
                    break;
                case MessageBoxButton.YesNoCancel:
                    AccessKeyManager.Register("\r", CancelButton);
                    CancelButton.Focus();
                    break;
            }
        }

        /// <summary>
        /// Represent the message item object to show.
        /// </summary>
        public Pellarex.EstroAF.TextItem Message
        {
            get { return (Pellarex.EstroAF.TextItem)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        /// <summary>
        /// Identifies the <see>Message</see> dependency property.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(Pellarex.EstroAF.TextItem), typeof(UserMessageUC), new FrameworkPropertyMetadata(null, MessagePropertyChanged));

        /// <summary>
        /// Represent the message object title to show.
        /// </summary>
        public Pellarex.EstroAF.TextItem UserTitle { get; set; }

        /// <summary>
        /// Only Message has a change callback here. UserMessageText and UserTitle are plain
        /// properties, so changing them alone does not refresh the display.
        /// </summary>
        private static void MessagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UserMessageUC control = (UserMessageUC)d;
            control.EnsureMessage();
        }

        /// <summary>
        /// Fallback text used by EnsureMessage only while Message is null. It is applied on the
        /// next Message change or template application.
        /// </summary>
        internal string UserMessageText { get; set; }

        /// <summary>
        /// Represent the buttons to show.
        /// </summary>
        public MessageBoxButton MessageButtons
        {
            get { return (MessageBoxButton)GetValue(MessageButtonsProperty); }
            set { SetValue(MessageButtonsProperty, value); }
        }
        /// <summary>
        /// Identifies the <see>MessageButtons</see> dependency property.
        /// </summary>
        public static readonly DependencyProperty MessageButtonsProperty = DependencyProperty.Register("MessageButtons", typeof(MessageBoxButton), typeof(UserMessageUC), new FrameworkPropertyMetadata(MessageBoxButton.OK, MessageButtonsPropertyChanged));

        private static void MessageButtonsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UserMessageUC control = (UserMessageUC)d;
            control.EnsureMessageButtons();
        }

        /// <summary>
        /// Represent the icon to show.
        /// </summary>
        public MessageBoxImage MessageIcon
        {
            get { return (MessageBoxImage)GetValue(MessageIconProperty); }
            set { SetValue(MessageIconProperty, value); }
        }

        /// <summary>
        /// Identifies the <see>MessageIcon</see> dependency property.
        /// </summary>
        public static readonly DependencyProperty MessageIconProperty = DependencyProperty.Register("MessageIcon", typeof(MessageBoxImage), typeof(UserMessageUC), new FrameworkPropertyMetadata(MessageBoxImage.Asterisk, MessageIconPropertyChanged));

        private static void MessageIconPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UserMessageUC control = (UserMessageUC)d;
            control.EnsureMessageIcon();
        }

        /// <summary>
        /// Runs only from the MessageIcon change callback, because OnApplyTemplate does not call
        /// it.
        /// </summary>
        private void EnsureMessageIcon()
        {
            // All four icons are collapsed first so exactly one ends up visible. None, Asterisk
            // and any unlisted value fall through to the info icon.
            InfoIcon.Visibility = Visibility.Collapsed;
            WarningIcon.Visibility = Visibility.Collapsed;
            QuestionIcon.Visibility = Visibility.Collapsed;
            ErrorIcon.Visibility = Visibility.Collapsed;

            switch (MessageIcon)
            {
                // Hand, Question and Exclamation share values with Error/Stop, Question and
                // Warning in MessageBoxImage, so those aliases land on the same cases.
                case MessageBoxImage.Hand:
                    ErrorIcon.Visibility = Visibility.Visible;
                    break;
                case MessageBoxImage.Question:
                    QuestionIcon.Visibility = Visibility.Visible;
                    break;
                case MessageBoxImage.Exclamation:
                    WarningIcon.Visibility = Visibility.Visible;
                    break;
                case MessageBoxImage.None:
                case MessageBoxImage.Asterisk:
                default:
                    InfoIcon.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Every button is collapsed before the chosen set is shown, so switching from YesNoCancel
        /// to OK leaves only OK visible.
        /// </summary>
        private void EnsureMessageButtons()
        {
            OkButton.Visibility = Visibility.Collapsed;
            YesButton.Visibility = Visibility.Collapsed;
            NoButton.Visibility = Visibility.Collapsed;
            CancelButton.Visibility = Visibility.Collapsed;

            switch (MessageButtons)
            {
                case MessageBoxButton.OK:
                    OkButton.Visibility = Visibility.Visible;
                    break;
                case MessageBoxButton.OKCancel:
                    OkButton.Visibility = Visibility.Visible;
                    CancelButton.Visibility = Visibility.Visible;
                    break;
                case MessageBoxButton.YesNo:
                    YesButton.Visibility = Visibility.Visible;
                    NoButton.Visibility = Visibility.Visible;
                    break;
                case MessageBoxButton.YesNoCancel:
                    YesButton.Visibility = Visibility.Visible;
                    NoButton.Visibility = Visibility.Visible;
                    CancelButton.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Message takes precedence, and UserMessageText is shown only when Message is null. With
        /// both null or empty, the text block is cleared rather than keeping old text.
        /// </summary>
        private void EnsureMessage()
        {
            if (Message == null)
            {
                if (!string.IsNullOrEmpty(UserMessageText))
                {
                    tbkMessage.Text = UserMessageText;
                }
                else
                {
                    tbkMessage.Text = string.Empty;
                }
            }
            else
            {
                tbkMessage.Text = Message.Text;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The text may use the given width minus the icon and both margin pairs. For example,
            // a width of 400, an icon of 32, viewer margins 10+10 and text margins 5+5 give
            // 400-32-20-10 = 338. A NaN or non-positive width skips this.
            if (!double.IsNaN(MessageWidth) && MessageWidth > 0)
            {
                tbkMessage.MaxWidth = (MessageWidth - InfoIcon.Width
                    - messageViewer.Margin.Left - messageViewer.Margin.Right
                    - tbkMessage.Margin.Left - tbkMessage.Margin.Right);
            }

            if (!double.IsNaN(MessageHeight) && MessageHeight > 0)
            {
                tbkMessage.MaxHeight = MessageHeight;
            }

            // Message, buttons and theme are refreshed here because property callbacks may have
            // fired before the template parts were ready.
            EnsureMessage();
            EnsureMessageButtons();
            EnsureVisualState();
        }

        /// <summary>
        /// Theme brushes are read once per template application, so a later theme switch shows only
        /// if the template is applied again.
        /// </summary>
        private void EnsureVisualState()
        {
            InfoIcon.Fill = ControlTheme.ThemedResources.IconColorControlButton;
            WarningIcon.Fill = ControlTheme.ThemedResources.IconColorControlButton;
            QuestionIcon.Fill = ControlTheme.ThemedResources.IconColorControlButton;
            ErrorIcon.Fill = ControlTheme.ThemedResources.IconColorControlButton;
            tbkMessage.Foreground = ControlTheme.ThemedResources.FontColor;
            Background = ControlTheme.ThemedResources.ApplicationBackground;
        }

        /// <summary>
        /// OK and Yes report true to ParentContainer, while Cancel and No report false.
        /// ParentContainer must be set before any button is clicked, because it is dereferenced
        /// without a check.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ESButton button = sender as ESButton;
            if (sender as ESButton == OkButton)
            {
                Result = UserMessageResult.OK;
                this.ParentContainer.ChildResult = true;
            }
            if (button == CancelButton)
            {
                Result = UserMessageResult.Cancel;
                this.ParentContainer.ChildResult = false;
            }
            if (button == YesButton)
            {
                Result = UserMessageResult.Yes;
                this.ParentContainer.ChildResult = true;
            }
            if (button == NoButton)
            {
                Result = UserMessageResult.No;
                this.ParentContainer.ChildResult = false;
            }
        }

        /// <summary>
        /// Holds the last button choice and keeps its default value until a button is clicked.
        /// </summary>
        public UserMessageResult Result { get; set; }

        public IResult ParentContainer { get; set; }

        /// <summary>
        /// An explicit UserTitle always wins. Otherwise the caption is fixed text chosen by
        /// MessageIcon, and None or any other value gives null.
        /// </summary>
        public TextItem Caption
        {
            get
            {
                if(UserTitle == null)
                {
                    switch (MessageIcon)
                    {
                        case MessageBoxImage.Hand:
                            return new TextItem("Errore");
                        case MessageBoxImage.Asterisk:
                            return new TextItem("Nota");
                        case MessageBoxImage.Question:
                            return new TextItem("Conferma");
                        case MessageBoxImage.Exclamation:
                            return new TextItem("Avviso");
                        case MessageBoxImage.None:
                        default:
                            return null;
                    }
                }
                return UserTitle;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// The Enter unregistration below must mirror the switch in the Loaded handler, pairing the
        /// same key with the same button for each MessageButtons value.
        /// </summary>
        public void Dispose()
        {
            // Events
            OkButton.Click -= new RoutedEventHandler(Button_Click);
            CancelButton.Click -= new RoutedEventHandler(Button_Click);
            YesButton.Click -= new RoutedEventHandler(Button_Click);
            NoButton.Click -= new RoutedEventHandler(Button_Click);
            
            // Unregister keybindings if any.
            switch (MessageButtons)
            {
                case MessageBoxButton.OK:
                    AccessKeyManager.Unregister("\r", OkButton);
                    break;
                case MessageBoxButton.OKCancel:
                    AccessKeyManager.Unregister("\r", CancelButton);
                    break;
                case MessageBoxButton.YesNo:
                    AccessKeyManager.Unregister("\r", NoButton);
                    break;
                case MessageBoxButton.YesNoCancel:
                    AccessKeyManager.Unregister("\r", CancelButton);
                    break;
            }

            // Bindings are cleared and the template dropped after the button handlers and access
            // keys are released.
            BindingOperations.ClearAllBindings(this);
            this.VisualTreeRemoveAllEventHandlers();
            Template = null;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { mPropertyChanged += value; }
            remove { mPropertyChanged -= value; }
        }

        #endregion

        /// <summary>
        /// Builds a bullet list from error items only, for example an Error item with LinkedSource
        /// "Name" and Text "required" gives "- Name: required\n". A null list, or one with no
        /// errors, gives an empty string.
        /// </summary>
        public static string MessageListToString(IEnumerable<MessageItem> list)
        {
            if (list == null)
            {
                return "";
            }
            StringBuilder message = new StringBuilder();
            foreach (MessageItem aItem in list.Where(a => (a.Type == MessageType.Error)))
            {
                message.Append("- ");
                // An empty or null LinkedSource drops the "source: " prefix, leaving "- " followed
                // by the text.
                if (!string.IsNullOrEmpty(aItem.LinkedSource))
                {
                    message.Append(string.Format("{0}: {1}\n", aItem.LinkedSource, aItem.Text));
                }
                else
                {
                    message.Append(aItem.Text + "\n");
                }
            }
            return message.ToString();
        }

        #region Message Hack to calculate icon and message area dimensions
        /// <summary>
        /// Both are read only in OnApplyTemplate, so they must be set before the template is
        /// applied to take effect.
        /// </summary>
        public double MessageHeight { get; set; }
        public double MessageWidth { get; set; }
        #endregion
    }
}
