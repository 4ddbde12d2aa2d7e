using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Dialog shown by the login when the server reports an expired password. The user types the
    /// new password twice; Result holds it after OK and stays null after Annulla, so the login
    /// retries only with a confirmed new password.
    /// </summary>
    public partial class RenewPassword : UserControl, IDialogControl, IDisposable
    {
        private string mOldPassword;

        public RenewPassword()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The new password, or null when the dialog was cancelled.
        /// </summary>
        public string Result { get; private set; }

        public IResult ParentContainer { get; set; }

        public TextItem Caption => new TextItem("Password scaduta");

        /// <summary>
        /// Must run before the dialog is shown: the old password is kept only to refuse it as the
        /// new one.
        /// </summary>
        public void Init(string user, string oldPassword)
        {
            mOldPassword = oldPassword;
            lblUser.Text = new TextItem("La password dell'utente {0} è scaduta, inserire una nuova password.", -1, user).Text;
            txtNewPassword.Focus();
        }

        private void txtPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            string error = null;
            if (txtNewPassword.Password.Length > 0 && txtNewPassword.Password == mOldPassword)
            {
                error = new TextItem("La nuova password deve essere diversa da quella scaduta.").Text;
            }
            else if (txtConfirmPassword.Password.Length > 0 && txtConfirmPassword.Password != txtNewPassword.Password)
            {
                error = new TextItem("Le password non coincidono.").Text;
            }
            lblError.Content = error;
            lblError.Foreground = ControlTheme.ThemedResources.ControlErrorBrush;
            lblError.Visibility = error == null ? Visibility.Hidden : Visibility.Visible;
            btnOK.IsEnabled = error == null && txtNewPassword.Password.Length > 0 && txtConfirmPassword.Password == txtNewPassword.Password;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Result = txtNewPassword.Password;
            ParentContainer.ChildResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = null;
            ParentContainer.ChildResult = false;
        }

        public void Dispose()
        {
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);
        }
    }
}
