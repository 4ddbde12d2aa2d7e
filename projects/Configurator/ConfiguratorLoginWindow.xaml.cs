using System;
using System.Windows;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

using ConfigurationManager = Pellarex.EstroAF.ConfigurationManager;

namespace Configurator
{
	/// <summary>
	/// The configurator's login window (LoginWindowAssembly): it logs in through
	/// LoginConfiguratorAsync with the tenant, the user and the SuperUser password, so the server
	/// builds the context with ContextProviderConfigurator (IsConfigurator, LicenseValid).
	/// </summary>
	public partial class ConfiguratorLoginWindow : WindowBase, ILogin
	{
		private UserContext mContext;
		private UILoginManager mLoginManager;
		protected const int MAX_TRY = 3;
		protected int counter;

		public ConfiguratorLoginWindow()
		{
			InitializeComponent();
			Icon = Application.Current.MainWindow.Icon;

			// Without multitenancy the tenant is 1 and its field is not shown.
			string isMultiTenant = ConfigurationManager.AppSettings["IsMultiTenant"];
			if (isMultiTenant == null || !Convert.ToBoolean(isMultiTenant))
			{
				lblTenant.Visibility = Visibility.Collapsed;
				idTenant.Visibility = Visibility.Collapsed;
			}
		}

		private void btnConferma_Click(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(txtUtente.Text))
			{
				txtUtente.ErrorMessage = new TextItem("Inserire il nome utente").Text;
				return;
			}
			this.SetBusyIndicator(-1);
			int tenant = idTenant.Visibility == Visibility.Visible ? idTenant.DataInt : 1;

			mLoginManager.ServiceClient.LoginConfiguratorAsync(tenant, txtUtente.Text, txtPassword.Password, loginContext =>
			{
				this.mContext = loginContext;
				mLoginManager.LastIdTenant = tenant;
				mLoginManager.LastUser = txtUtente.Text;
				this.UnsetBusyIndicator();
				this.DialogResult = true;
				this.Close();
			}, ex =>
			{
				this.UnsetBusyIndicator();
				this.ShowUserMessage(ex, () => { });
				// The fourth failed attempt closes the main window as well as this one.
				if (++counter > MAX_TRY)
				{
					Application.Current.MainWindow.Close();
					this.Close();
				}
			});
		}

		private void btnAnnulla_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		UserContext ILogin.Show(UILoginManager loginManager)
		{
			mLoginManager = loginManager;
			idTenant.DataInt = mLoginManager.LastIdTenant;
			txtUtente.DataValue = mLoginManager.LastUser;
			this.ShowDialog();
			// Stays null unless the login succeeded.
			return mContext;
		}
	}
}
