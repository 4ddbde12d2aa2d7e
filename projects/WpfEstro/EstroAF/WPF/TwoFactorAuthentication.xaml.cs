/*
 * Modal dialog that collects a one-time code and checks it through the login manager's service
 * client. Init supplies the manager, the exception callback and the allowed number of tries. OK is
 * enabled only for a seven-character entry, whose fourth character is dropped before sending. A
 * rejected code clears the box and shows the error label, until the retry limit ends the dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for TwoFactorAuthentication.xaml
    /// </summary>
    public partial class TwoFactorAuthentication : Window, IUICommandReceiver
    {
        #region Private Fields
        private UILoginManager mLoginManager;
        private Action<Exception> mCallbackException;
        private int mRetries;
        /// <summary>
        /// Counts rejected codes only; service errors go to mCallbackException and do not advance
        /// it.
        /// </summary>
        private int mAttempt;
        #endregion Private Fields

        #region Public Properties

        public System.Windows.Media.Brush WrongOTPForeground
        {
            get { return ControlTheme.ThemedResources.ControlErrorBrush; }
        }

        public TextItem TwoFactorAuthenticationDescription { get; private set; } = new TextItem(twoFactorAuthenticationDescription);

        #endregion Public Properties

        #region Constructors
        public TwoFactorAuthentication()
        {
            InitializeComponent();
            this.Background = ControlTheme.ThemedResources.ApplicationBackground;
            this.BorderBrush = ControlTheme.ThemedResources.ApplicationBorder;
            txtOTP.Focus();
        }

        #endregion Constructors

        #region Events Handlers
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // txtOTP_TextChanged guarantees seven characters, so index 3 exists: for example "123
            // 456" becomes "123456".
            var editedOTP = txtOTP.Text.Remove(3, 1);
            if (mLoginManager != null)
            {
                // With retries of 3, codes are submitted until three have been rejected; the next
                // click then closes the dialog with false.
                if (mAttempt < mRetries)
                {
                    mLoginManager.ServiceClient.TwoFactorAuthenticationAsync(editedOTP, cbxRegisterMachine.IsChecked.Value, authenticated =>
                    {
                        if (authenticated)
                        {
                            this.DialogResult = true;
                        }
                        else
                        {
                            mAttempt++;
                            // Clearing the text fires TextChanged with length 0, so the error
                            // label stays visible until the user types.
                            txtOTP.Text = "";
                            this.lblError.Visibility = Visibility.Visible;
                        }
                    }, mCallbackException);
                }
                else
                {
                    this.DialogResult = false;
                }
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        #endregion Events Handlers

        #region Public Methods

        public void Init(UILoginManager LoginManager, Action<Exception> callbackException, int retries)
        {
            mLoginManager = LoginManager;
            mCallbackException = callbackException;
            mRetries = retries;
        }

        #endregion Public Methods

        public object Execute(IUICommand command)
        {
            // Every command is marked processed; only CtrlGetContainerSettings gets an answer, a
            // fresh default ContainerSettings.
            command.Processed = true;

            if (command.Key == "CtrlGetContainerSettings")
            {
                EstroAF.Core.ContainerSettings res = new EstroAF.Core.ContainerSettings();
                command.Processed = true;
                return res;
            }

            return null;
        }

        private void txtOTP_TextChanged(object sender, TextChangedEventArgs e)
        {
            btnOK.IsEnabled = txtOTP.Text.Length == 7;
            if (this.lblError.Visibility == Visibility.Visible && txtOTP.Text.Length > 0)
            {
                this.lblError.Visibility = Visibility.Hidden;
            }
        }

        private const string twoFactorAuthenticationDescription =
            "Per completare il processo di autenticazione a due fattori, inserisci il codice OTP generato dall’app Google Authenticator.\r\n\r\nQuesto dispositivo può essere ricordato per 20 giorni, nei quali non ti sarà più richiesto un codice di verifica.\r\n";
    }
}
