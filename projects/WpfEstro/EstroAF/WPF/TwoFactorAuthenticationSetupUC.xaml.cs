/*
 * Dialog content that guides the user through switching on two-factor authentication. Init shows
 * the QR image and manual entry key from the setup config and stores the service client, dialog
 * helper, exception callback and retry limit. After that, OK sends the typed one-time code to the
 * service. ParentContainer.ChildResult becomes true when the service accepts the code, and false
 * on cancel or once the retry limit is reached. Each rejection raises the attempt count, clears
 * the box and shows the wrong-code label. Two extra buttons open the authenticator app's store
 * pages through the shell.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
  public partial class TwoFactorAuthenticationSetupUC : UserControl, IDialogControl, IDisposable
  {
    private UserServiceClient mUserServiceClient;
    private Action<Exception> mExceptionCallback;
    private DialogHelper mDialogHelper;
    /// <summary>
    /// Number of rejected codes allowed before OK reports failure; mAttempt counts the rejections.
    /// </summary>
    private int mRetries;
    private int mAttempt;
    private const string googleAuthenticatorDescription = "L'autenticazione a due fattori introduce un ulteriore livello di sicurezza per il tuo account, aggiungendo un secondo passaggio di verifica quando accedi.\r\nScarica Google Authenticator dal tuo app store.";
    private const string howToUseGoogleAuthenticator = "Per utilizzare Google Authenticator:\r\n1. Configura il tuo account scansionando il codice QR o inserendo il codice di attivazione manuale.\r\n2. Utilizza l'app per ottenere il codice di verifica OTP.\r\n3. Inserisci il codice di verifica per confermare l'attivazione.\r\n4. Quando l'autenticazione a due fattori sarà attiva, dovrai confermare il primo accesso da ogni nuovo dispositivo inserendo il codice OTP visualizzato sull'app.";

    public TwoFactorAuthenticationSetupUC()
    {
      this.InitializeComponent();
      this.txtOTP.Focus();
    }

    public IResult ParentContainer { get; set; }

    public TextItem Caption => new TextItem("Abilitazione autenticazione a due fattori");

    public TextItem GoogleAuthenticatorDescription => new TextItem(googleAuthenticatorDescription);

    public TextItem HowToUseGoogleAuthenticatorDescription => new TextItem(howToUseGoogleAuthenticator);

    public Brush WrongOTPForeground => ControlTheme.ThemedResources.ControlErrorBrush;

    /// <summary>
    /// Releases nothing; no handlers or bindings are cleared here.
    /// </summary>
    public void Dispose()
    {
    }

    internal void Init(
      SetupTFAConfig config,
      UserServiceClient userServiceClient,
      DialogHelper dialogHelper,
      Action<Exception> exceptionCallback,
      int retries)
    {
      // The text after the first comma of QRImageUrl is decoded as Base64 and turned into the
      // image. For example, data:image/png;base64,AAAA yields AAAA. The split limit of 2 keeps any
      // later commas inside the payload.
      this.imgQRCode.Source = (ImageSource) ImageHelper.GetImage(Convert.FromBase64String(config.QRImageUrl.Split(new char[1]
      {
        ','
      }, 2)[1]));
      this.txtManualSetupCode.Text = config.ManualEntryKey;
      this.mUserServiceClient = userServiceClient;
      this.mExceptionCallback = exceptionCallback;
      this.mDialogHelper = dialogHelper;
      this.mRetries = retries;
    }

    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
      // OK is enabled only at seven characters. Dropping the character at index 3 sends 123-456 as
      // 123456.
      string enteredCode = this.txtOTP.Text.Remove(3, 1);
      // With mRetries 3, the service is called until three codes have been rejected. The next
      // press closes with false and shows the failure message.
      if (this.mAttempt < this.mRetries)
      {
        this.mDialogHelper.ShowBusyIndicator(true, true);
        // The callback first hides the busy indicator, then either closes with true and confirms,
        // or counts the rejection and resets the box.
        this.mUserServiceClient?.EnableTFA(enteredCode, (Action<bool>) (authenticated =>
        {
          this.mDialogHelper.HideBusyIndicator(true);
          if (authenticated)
          {
            this.ParentContainer.ChildResult = new bool?(true);
            this.mDialogHelper.ShowUserMessage(new TextItem("L'autenticazione a due fattori è stata attivata con successo."));
          }
          else
          {
            ++this.mAttempt;
            this.txtOTP.Text = "";
            this.lblWrongOTP.Visibility = Visibility.Visible;
          }
        }), this.mExceptionCallback);
      }
      else
      {
        this.ParentContainer.ChildResult = new bool?(false);
        this.mDialogHelper.ShowMessage(new TextItem("L'abilitazione dell'autenticazione a due fattori è fallita."), UserMessageButton.OK, icon: MessageBoxImage.Exclamation);
      }
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      this.ParentContainer.ChildResult = new bool?(false);
    }

    private void txtOTP_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Clearing the box after a rejection fires this with length 0, so the wrong-code label stays
      // visible until new text is typed.
      this.btnOK.IsEnabled = this.txtOTP.Text.Length == 7;
      if (this.lblWrongOTP.Visibility != Visibility.Visible || this.txtOTP.Text.Length <= 0)
        return;
      this.lblWrongOTP.Visibility = Visibility.Hidden;
    }

    private void GetItOnGooglePlay_Click(object sender, RoutedEventArgs e)
    {
      // Process.Start hands the address to the shell, which opens it in the default handler.
      Process.Start("https://play.google.com/store/apps/details?id=com.google.android.apps.authenticator2");
    }

    private void DownloadOnTheAppStore_Click(object sender, RoutedEventArgs e)
    {
      Process.Start("https://apps.apple.com/it/app/google-authenticator/id388497605");
    }
  }
}
