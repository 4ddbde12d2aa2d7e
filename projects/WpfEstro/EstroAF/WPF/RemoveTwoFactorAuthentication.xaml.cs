/*
 * Dialog content that asks for a one-time code and calls the user service to switch off two-factor
 * authentication. Init must supply the client, dialog helper, exception callback and retry limit
 * before OK is pressed. The host reads the outcome from ParentContainer.ChildResult: true when the
 * service accepts the code, false on cancel or once the attempts are used up. Each rejected code
 * raises the attempt count, clears the box and shows the wrong-code label, and the next typing
 * hides that label again.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
  public partial class RemoveTwoFactorAuthentication : UserControl, IDialogControl, IDisposable
  {
    private UserServiceClient mUserServiceClient;
    private Action<Exception> mCallbackException;
    /// <summary>
    /// Maximum number of rejected codes allowed; mAttempt counts rejections against it.
    /// </summary>
    private int mRetries;
    private DialogHelper mDialogHelper;
    private int mAttempt;
    private const string twoFactorAuthenticationDescription = "Per confermare la rimozione dell'autenticazione a due fattori, inserisci il codice OTP generato dall’app Google Authenticator.";

    public RemoveTwoFactorAuthentication()
    {
      this.InitializeComponent();
      this.txtOTP.Focus();
    }

    public TextItem TwoFactorAuthenticationDescription { get; private set; } = new TextItem(twoFactorAuthenticationDescription);

    public void Init(
      UserServiceClient userServiceClient,
      DialogHelper dialogHelper,
      Action<Exception> callbackException,
      int retries)
    {
      this.mUserServiceClient = userServiceClient;
      this.mCallbackException = callbackException;
      this.mRetries = retries;
      this.mDialogHelper = dialogHelper;
    }

    public Brush WrongOTPForeground => ControlTheme.ThemedResources.ControlErrorBrush;

    public IResult ParentContainer { get; set; }

    public TextItem Caption => new TextItem("Rimozione autenticazione a due fattori");

    public void Dispose()
    {
      WpfUtility.VisualTreeRemoveAllEventHandlers(this);
      BindingOperations.ClearAllBindings(this);
      this.CommandBindings.Clear();
    }

    private void btnOK_Click(object sender, RoutedEventArgs e)
    {
      // OK is enabled only at seven characters. The character at index 3 is dropped before
      // sending, so a text of 123-456 is sent as 123456.
      string enteredCode = this.txtOTP.Text.Remove(3, 1);
      // Without Init the button does nothing, not even the retry check.
      if (this.mUserServiceClient == null)
        return;
      // With mRetries 3, presses after 0, 1 or 2 rejections call the service. The press after the
      // third rejection reports failure without calling it.
      if (this.mAttempt < this.mRetries)
      {
        this.mDialogHelper.ShowBusyIndicator(true, true);
        // The callback hides the busy indicator before acting on the answer. Service errors go to
        // the exception callback instead.
        this.mUserServiceClient.DisableTFAAsync(enteredCode, (Action<bool>) (authenticated =>
        {
          this.mDialogHelper.HideBusyIndicator(true);
          if (authenticated)
          {
            this.ParentContainer.ChildResult = new bool?(true);
            this.mDialogHelper.ShowUserMessage(new TextItem("L'autenticazione a due fattori è stata disattivata con successo."));
          }
          else
          {
            ++this.mAttempt;
            this.txtOTP.Text = "";
            this.lblWrongOTP.Visibility = Visibility.Visible;
          }
        }), this.mCallbackException);
      }
      else
      {
        this.ParentContainer.ChildResult = new bool?(false);
        this.mDialogHelper.ShowMessage(new TextItem("La disabilitazione dell'autenticazione a due fattori è fallita."), UserMessageButton.OK, icon: MessageBoxImage.Exclamation);
      }
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      this.ParentContainer.ChildResult = new bool?(false);
    }

    private void txtOTP_TextChanged(object sender, TextChangedEventArgs e)
    {
      // OK stays disabled for any length except seven. Clearing the box after a rejection fires
      // this handler with length 0, and the length check keeps the wrong-code label visible until
      // the user types again.
      this.btnOK.IsEnabled = this.txtOTP.Text.Length == 7;
      if (this.lblWrongOTP.Visibility != Visibility.Visible || this.txtOTP.Text.Length <= 0)
        return;
      this.lblWrongOTP.Visibility = Visibility.Hidden;
    }
  }
}
