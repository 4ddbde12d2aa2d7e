/*
 * Shows a warning dialog with a list of messages, a question and Yes/No buttons. The Messages and
 * Question setters push new values into the list box and the question label. OnApplyTemplate hooks
 * up the buttons and applies themed colours and font sizes. A click stores the answer in Result
 * and closes the dialog through ParentContainer.ChildResult. Once the list containers are
 * generated, each item gets a maximum width so that long texts wrap, and on first load the No
 * button takes focus.
 */
#region Using Directives

using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Threading;
#endregion

namespace Pellarex.EstroAF.WPF.UserControls
{
    public partial class WarningMessagesUC : UserControl, IUserMessageControl
    {
        private IEnumerable<MessageItem> mMessages;
        private TextItem mQuestion;
        public WarningMessagesUC()
        {
            InitializeComponent();
        }

        public IEnumerable<MessageItem> Messages
        {
            get { return mMessages; }
            set
            {
                // The comparison is by reference, so assigning the same collection again does not
                // rebind the list.
                if (mMessages != value)
                {
                    mMessages = value;
                    EnsureMessages();
                }
            }
        }

        public TextItem Question
        {
            get { return mQuestion; }
            set
            {
                if (mQuestion != value)
                {
                    mQuestion = value;
                    EnsureQuestion();
                }
            }
        }


        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The label may still be null at this point, so the title is set only when it exists.
            if (lblTitle != null)
            {
                lblTitle.DataValue = new TextItem("L'operazione è stata interrotta a causa dei seguenti motivi:");
            }
            if (!WpfUtility.IsDesignMode(this))
            {
                this.Loaded += WarningMessagesUC_Loaded;
            }
        }

        private void WarningMessagesUC_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so the No button receives the default focus only on the
            // first load.
            this.Loaded -= WarningMessagesUC_Loaded;
            btnNo.Focus();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                btnYes.Click += ButtonClicked;
                btnNo.Click += ButtonClicked;
            }
            EnsureVisualState();
        }

        private void ButtonClicked(object sender, RoutedEventArgs e)
        {
            // Both answers close the dialog with ChildResult true; callers tell Yes from No only
            // through Result.
            if (sender == btnYes)
            {
                Result = UserMessageResult.Yes;
                this.ParentContainer.ChildResult = true;
            }
            if (sender == btnNo)
            {
                Result = UserMessageResult.No;
                this.ParentContainer.ChildResult = true;
            }
        }

        void EnsureVisualState()
        {
            lbxWarnings.Background = ControlTheme.ThemedResources.AreaEmptyOpposite;
            lbxWarnings.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
            lbxWarnings.Foreground = ControlTheme.ThemedResources.FontColor;

            lblQuestion.Foreground = ControlTheme.ThemedResources.FontColorAlternative;
            lblQuestion.FontSize = ControlTheme.ThemedResources.HeaderFontSize;

            lblTitle.Foreground = ControlTheme.ThemedResources.FontColorAlternative;
            lblTitle.FontSize = ControlTheme.ThemedResources.HeaderFontSize;
        }

        private void EnsureMessages()
        {
            if (lbxWarnings != null)
            {
                // Removing the handler before adding it keeps a single subscription even when
                // Messages is assigned several times.
                lbxWarnings.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                lbxWarnings.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;

                lbxWarnings.ItemsSource = Messages;
            }
        }

        /// <summary>
        /// Applica una Max width pari alla larghezza del content meno i bordi, in modo da 
        /// far andare su a capo i testi all'interno della listbox (setta il max width agli item della lista popolata)
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (lbxWarnings.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                // The handler unsubscribes after the first completed generation; a later Messages
                // assignment subscribes it again through EnsureMessages.
                lbxWarnings.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                for (int i = 0; i < lbxWarnings.Items.Count; i++)
                {
                    ListBoxItem listBoxItem = this.lbxWarnings.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                    if (listBoxItem != null)
                    {
                        // The width comes from the control's MinWidth, not its actual width. For
                        // example, MinWidth 500 with margins of 5 and 5 and borders of 1 and 1
                        // gives a MaxWidth of 488.
                        listBoxItem.MaxWidth = this.MinWidth - lbxWarnings.Margin.Left - lbxWarnings.Margin.Right - lbxWarnings.BorderThickness.Left - lbxWarnings.BorderThickness.Right;
                    }
                }
            }
        }

        private void EnsureQuestion()
        {
            // Before the label exists the question is only stored in the field.
            if (lblQuestion != null)
            {
                lblQuestion.DataValue = Question;
            }
        }

        #region IDialogControl Members

        public TextItem Caption
        {
            get { return new TextItem("Attenzione"); }
        }

        public IResult ParentContainer
        {
            get;
            set;
        }
        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            btnYes.Click -= ButtonClicked;
            btnNo.Click -= ButtonClicked;
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }

        #endregion

        /// <summary>
        /// Holds the default enum value until one of the buttons is clicked.
        /// </summary>
        public UserMessageResult Result { get; set; }

        private void CopyAllMessageInClipboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // Each message is cast to TextItem and its text is written on its own line before
                // the result goes to the clipboard.
                Messages.Select(a => ((TextItem)a).Text).ToList().ForEach(x =>
                {
                    sb.AppendLine(x);
                });
                Clipboard.SetText(sb.ToString());
                sb.Clear();
            }
            catch (Exception ex)
            {
                // Any failure, including a null Messages, is reported with the message count
                // attached, or "0 messaggi" when there are no messages.
                ex.AddInfo("Messages", Messages == null ? "0 messaggi" : $"{Messages.Count()} messaggi");
                UserMessage.Show(ex);
            }
        }
    }
}
