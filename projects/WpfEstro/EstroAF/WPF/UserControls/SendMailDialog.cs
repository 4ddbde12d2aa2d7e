/*
 * Provides a dialog for sending a plain mail. Init fills the recipient, subject and body boxes
 * from the parameters and keeps the service client and cancellation token. The Send button checks
 * the recipients and subject, then SendMailCore reads the optional attachment and passes
 * everything to the service client with a success callback and a failure callback. Both callbacks
 * restore the cursor, report problems and close the dialog by setting ParentContainer.ChildResult
 * to true, while Cancel sets it to false. Cursor changes and messages go through
 * Dispatcher.SafeInvoke with the stored token.
 */
#region Using Directives

using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF;
using System.Diagnostics.CodeAnalysis;
using Pellarex.EstroAF.Core;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using System.Collections.Concurrent;
using Microsoft.Win32;
using System.Web;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;

#endregion

namespace Pellarex.EstroAF.WPF.UserControls
{
    [DesignerVisibility(DesignerVisibility.Never)]
    public partial class SendBaseMailDialog : UserControl, IDialogControl
    {
        // Fields...
        SendBaseMailDialogParameters mMailCompositionParameters;
        MailSettingsEDI mMailSettings;
        MailServiceClient mServiceClient;
        /// <summary>
        /// Stays CancellationToken.None until Init supplies the caller's token, which is then used
        /// for every dispatcher call.
        /// </summary>
        CancellationToken mCancellationToken = CancellationToken.None;

        #region Constructors


        public SendBaseMailDialog()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Init must run before Send is pressed, because SendMailCore dereferences the stored
        /// parameters and service client.
        /// </summary>
        public void Init(SendBaseMailDialogParameters mailParameters, MailSettingsEDI mailSettings, MailServiceClient mailServiceClient, CancellationToken cancellationToken)
        {
            mMailCompositionParameters = mailParameters;
            mMailSettings = mailSettings;
            mServiceClient = mailServiceClient;

            mCancellationToken = cancellationToken;

            this.TxtTo.Text = mailParameters.To;
            this.TxtSubject.Text = mailParameters.Title;
            this.TxtBody.Text = mailParameters.BodyText;
        }

        #endregion Public Methods

        #region Private Methods

        private void BtnSend_Click(object sender, RoutedEventArgs e)
        {
            // An empty recipient list blocks sending only when the field is marked required, and
            // the error is shown on the field itself.
            if (TxtTo.IsRequired && string.IsNullOrEmpty(TxtTo.Text))
            {
                TxtTo.ErrorMessage = new TextItem("Inserire uno o più destinatari !").Text;
            }
            else if (string.IsNullOrEmpty(TxtSubject.Text))
            {
                // With an empty subject, an ItemWindowBase host asks for confirmation and sends
                // only if the user answers Yes; any other host gets an error message and nothing
                // is sent.
                if (Window.GetWindow(this) is ItemWindowBase itemWindow)
                {
                    void ButtonResultDelegate(UserMessageResult r)
                    {
                        if (r == UserMessageResult.Yes)
                        {
                            SendMailCore();
                        }
                    }

                    void ErrorDelegate(Exception ex)
                    {
                        // An exception raised while showing the question is reported as another
                        // message with a no-op continuation.
                        itemWindow.ShowUserMessage(ex, () => { }, DialogWindowMode.NestedOrExternal);
                    }

                    itemWindow.ShowUserMessage(new TextItem("Non è stato definito l'oggetto della mail.\nVuoi procedere con l'invio?"), UserMessageButton.YesNo, ButtonResultDelegate, ErrorDelegate, DialogWindowMode.NestedOrExternal);
                }
                else
                {
                    MessageList messages = new MessageList();
                    messages.Add(new MessageItem("Definire il titolo della mail"));
                    ShowUserMessage(new TextItem("Posta elettronica"), messages);
                }

            }
            else
            {
                SendMailCore();
            }
        }

        private void SendMailCore()
        {
            // Both buttons stay disabled from here on unless the attachment cannot be read, which
            // prevents a second send. Each service callback closes the dialog.
            BtnSend.IsEnabled = false;
            BtnCancel.IsEnabled = false;
            SetCursor(Cursors.Wait);

            string fileName = null;
            byte[] fileBytes = null;

            // The attachment is sent only when AttachmentFileName is not blank. Its name is taken
            // from that property while its bytes come from AttachmentFilePath, so "C:\tmp\a.pdf"
            // is sent as "a.pdf".
            if (!string.IsNullOrWhiteSpace(mMailCompositionParameters.AttachmentFileName))
            {
                try
                {
                    fileName = Path.GetFileName(mMailCompositionParameters.AttachmentFileName);
                    fileBytes = File.ReadAllBytes(mMailCompositionParameters.AttachmentFilePath);
                }
                catch (Exception ex)
                {
                    // A read failure re-enables both buttons and restores the cursor, so the user
                    // can correct the problem and send again.
                    BtnSend.IsEnabled = true;
                    BtnCancel.IsEnabled = true;
                    SetCursor(Cursors.Arrow);
                    ShowUserMessage(ex);
                    return;
                }
            }

            // With no attachment, fileName and fileBytes are passed as null.
            mServiceClient.SendBaseMail(this.TxtTo.Text, this.TxtSubject.Text, this.TxtBody.Text, fileName, fileBytes,
                (ResultEntity result) =>
                {
                    SetCursor(Cursors.Arrow);

                    // Errors in the result are shown, but the dialog still closes with a true
                    // result.
                    if (result.MessageList.HasErrors)
                    {
                        ShowUserMessage(new TextItem("Invio fallito:"), result.MessageList);
                    }

                    this.ParentContainer.ChildResult = true;
                },
                (Exception ex) =>
                {
                    // A service exception is shown, and the dialog then closes with a true result,
                    // the same as on success.
                    SetCursor(Cursors.Arrow);
                    ShowUserMessage(ex);
                    this.ParentContainer.ChildResult = true;
                });
        }

        /// <summary>
        /// The cursor is set through the dispatcher because the service callbacks call this method
        /// as well.
        /// </summary>
        private void SetCursor(Cursor cursor)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                this.Cursor = cursor;
            }, this.mCancellationToken);
        }

        private void ShowUserMessage(TextItem textItem, MessageList messages)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                WindowBase wndb = WpfUtility.GetVisualParent<WindowBase>(this);
                // The message is dropped when no WindowBase ancestor is found or the control is no
                // longer visible.
                if (wndb != null && this.IsVisible)
                {
                    wndb.ShowUserMessage(textItem, messages);
                }
            }, this.mCancellationToken);
        }

        private void ShowUserMessage(Exception ex)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                WindowBase wndb = WpfUtility.GetVisualParent<WindowBase>(this);
                if (wndb != null && this.IsVisible)
                {
                    wndb.ShowUserMessage(ex);
                }
            }, this.mCancellationToken);
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // A false result tells the host that the dialog was dismissed without sending.
            this.ParentContainer.ChildResult = false;
        }

        #endregion Private Methods

        #region IDialogControl Members

        public TextItem Caption
        {
            get { return new TextItem("Invio E-Mail"); }
        }

        public IResult ParentContainer
        {
            get;
            set;
        }

        #endregion IDialogControl Members

        /// <summary>
        /// Detaches event handlers, bindings, command bindings and the template so the host can
        /// release the control.
        /// </summary>
        public void Dispose()
        {
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);
            this.CommandBindings.Clear();
            this.Template = null;
        }
    }

    /// <summary>
    /// Holds the values that Init and SendMailCore read: recipients, subject and body to prefill,
    /// plus the attachment's path and file name.
    /// </summary>
    public class SendBaseMailDialogParameters
    {
        public string To { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string BodyText { get; set; }
        public string AttachmentFilePath { get; set; }
        public string AttachmentFileName { get; set; }
    }

}
