/*
 * The window collects a tenant id, a company source, a user, a date and a password, and returns a
 * user context through ILogin.Show. ILogin.Show stores the login manager, opens the window modally
 * and returns whatever context a successful login set. On first activation the window can take a
 * tenant id from the command line; SetLoginInfo then routes the application, asks the service for
 * startup info and refills the fields from values the login manager remembered. The startup info
 * is followed by a server date check and an update check, and these either reveal the login panel
 * or close the window. The confirm button validates input and runs an asynchronous login whose
 * error branch handles password renewal, release mismatches and a retry limit, with mLoginManager
 * shared by every step.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.UserControls;
using System.Text.RegularExpressions;

using ConfigurationManager = Pellarex.EstroAF.ConfigurationManager;

namespace Pellarex.EstroAF.WPF
{
	public partial class LoginWindow : WindowBase, ILogin
	{
		/// <summary>
		/// Stays null unless LoginAsync succeeds, so a cancelled or failed dialog makes ILogin.Show
		/// return null.
		/// </summary>
		private UserContext mContext;
		private UILoginManager mLoginManager;
		/// <summary>
		/// counter counts failed logins; the check ++counter &gt; MAX_TRY closes the application on
		/// the fourth failure, when counter reaches 4.
		/// </summary>
		protected const int MAX_TRY = 3;
		protected int counter;

		public LoginWindow()
		{
			InitializeComponent();

			// The activation and close handlers are not attached in the designer, so routing,
			// service calls and disposal never run there.
			if (!WpfUtility.IsDesignMode(this))
			{
				Activated += LoginWindow_Activated;
				Closed += LoginWindow_Closed;
			}
			// Needs Application.Current.MainWindow to exist when the window is constructed.
			Icon = Application.Current.MainWindow.Icon;

			// se è multitenant mostrare il campo di inserimento del tenant e il campo della label sull'IdCloud viene rimosso
			if (this.IsMultiTenant)
			{
				idTenant.Visibility = Visibility.Visible;
			}
			else
			{
				// In single-tenant mode the tenant box is hidden but still takes layout space, so
				// the first grid column is also set to zero width.
				idTenant.Visibility = Visibility.Hidden;
				grdIdCloudDitta.ColumnDefinitions[0].Width = new GridLength(0);
			}
			// Sets the tenant control's FormatInfo through reflection so the id shows with no
			// decimals and no group separator, for example 123456 instead of 123.456.
			ReflectionHelper.GetProperty(idTenant.GetType(), "FormatInfo", -1).SetValue(idTenant, new FormatInfo { DecimalNumber = 0, NumberGroupSeparator = "" });
			idTenant.LostFocus += IDTenantLostFocus;
		}

		private void IDTenantLostFocus(object sender, RoutedEventArgs e)
		{
			var ctrl = sender as ESInteger;
			if (ctrl != null)
			{
				// Da notare che questa verifica deve essere fatta a questo livello (invece di fare direttamente il ChangeTenant(ID) ad esempio nel set del DataValue
				// di ESInteger o nelle PropertyChanged su IDTenant) perchè un LostFocus viene raggiunto dopo aver modificato il valore. Il check su LastID, permette di 
				// evitare di fare un'operazione implicita quando viene verificato il lostfocus anche quando non viene modificato nulla.
				if (ctrl.DataInt != mLoginManager.LastIdTenant)
				{
					// Runs only when the value differs from the last tenant, so leaving the box
					// unchanged does not trigger a reload; SetLoginInfo then redoes routing,
					// startup info and the remembered fields.
					mLoginManager.ChangeIDTenant(ctrl.DataInt);
					this.SetLoginInfo();
				}
			}
		}

		public bool IsMultiTenant
		{
			get 
			{
				// Read on every access; a missing key gives false, and Convert.ToBoolean throws
				// FormatException for any text other than true or false.
				string is_mt = ConfigurationManager.AppSettings["IsMultiTenant"];
				return is_mt != null && Convert.ToBoolean(is_mt);
			}
		}

		private void LoginWindow_Closed(object sender, EventArgs e)
		{
			this.Dispose();
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// The embedded theme image is loaded first, then SetProductImage is called with the
			// plain file name and, in multitenant mode, with the multitenant name after it.
			imageLogo.Source = this.LoadImageLogo();
			ProductImageHelper.SetProductImage(imageLogo, "logo1.png");
			if (this.IsMultiTenant)
			{
				ProductImageHelper.SetProductImage(imageLogo, "logo1_multitenant.png");
			}
		}

		private ImageSource LoadImageLogo()
		{
			// With a theme named Dark this builds
			// "Pellarex.EstroAF.WPF.Themes.Dark.Images.logo1.png".
			string resourceName = string.Format("Pellarex.EstroAF.WPF.Themes.{0}.Images.{1}.png", ControlTheme.Instance.ThemeName, "logo1");
			if (this.IsMultiTenant)
			{
				resourceName = string.Format("Pellarex.EstroAF.WPF.Themes.{0}.Images.{1}.png", ControlTheme.Instance.ThemeName, "logo1_multitenant");
			}
			Stream resource = EmbeddedResourceHelper.GetResource(resourceName, typeof(LoginWindow).Assembly);
			if (resource != null)
			{

				BitmapImage bitmap = new BitmapImage();
				bitmap.BeginInit();
				bitmap.StreamSource = resource;
				bitmap.EndInit();
				resource.Close();
				return bitmap;
			}

			// When the resource is not found, null is returned and imageLogo.Source is cleared.
			return null;
		}

		protected override void OnEnsureIcon()
		{
			base.OnEnsureIcon();
			// Hides the icon part after the base class has set it up.
			mPartIcon.Visibility = Visibility.Collapsed;
		}

		private void LoginWindow_Activated(object sender, EventArgs e)
		{
			// The handler removes itself so the routing and startup logic runs only on the first
			// activation.
			this.Activated -= LoginWindow_Activated;

			SizeToContent = SizeToContent.WidthAndHeight;
			// update routing
			// la gestione dell'id cloud ne nelle impostazioni dell'applicazione e in caso di installazione multitenant può essere passato come parametro
			// nel caso in cui viene fatto un override del valore nelle impostazioni e si effettua il login con una diversa configurazione .
			// il log dell'utente dovrà essere tracciato comunque con il nuovo database
			if (this.IsMultiTenant)
			{
				var cmds = Environment.GetCommandLineArgs().ToList();
				var idc = cmds.Find(a => a.ToUpper() == "/I");
				// Only exactly three arguments are accepted, such as "app.exe /i T123456", with
				// "/I" matched in any case.
				if (idc != null && cmds.Count == 3)
				{
					// Takes the trailing digits of the token after /I; "T123456" yields 123456,
					// which is locked into the tenant box, while a token with no trailing digits
					// leaves the box editable.
					var c = Regex.Match(cmds.Skip(cmds.IndexOf(idc) + 1).Take(1).First(), "(?<value>\\d+)$", RegexOptions.IgnoreCase);
					int idcToInt;
					if (c.Success && int.TryParse(c.Groups["value"].Value, out idcToInt))
					{
						idTenant.DataValue = idcToInt;
						idTenant.IsReadOnly = true;
						mLoginManager.ChangeIDTenant(idTenant.DataInt);
					}
				}
			}

			SetLoginInfo();
		}
		private void SetLoginInfo()
		{
			int idCloud = idTenant.DataInt;

			// An id of more than five digits, such as 123456, routes the application and sends the
			// id in SetupClientInfo; a shorter id such as 1 uses the overload without a cloud id.
			if (idCloud.ToString().Length > 5)
			{
				try
				{
					EstroApplication.Current.RouteApplication(idCloud);
				}
				catch (Exception ex)
				{
					// A routing failure goes to the same handler as a failed startup call, and the
					// return skips loading the remembered fields.
					StartupInfoExceptionCallback(ex);
					return;
				}
				var setupInfo = new SetupClientInfo
				{
					IsMultitenant = this.IsMultiTenant,
					ClientType = SetupHelper.GetClientType(),
					IDCloud = idCloud
				};
				// The call is asynchronous, so the rest of this method fills the fields before
				// StartupInfoCallback runs.
				mLoginManager.ServiceClient.GetStartupInfoAsync(setupInfo, a => StartupInfoCallback(a, idCloud), StartupInfoExceptionCallback);
			}
			else
			{
				mLoginManager.ServiceClient.GetStartupInfoAsync(this.IsMultiTenant, SetupHelper.GetClientType(),
					a => StartupInfoCallback(a, idCloud), StartupInfoExceptionCallback);
			}
			// Multi-tenant mode shows the last tenant used; single-tenant mode always forces
			// tenant 1.
			if (this.IsMultiTenant)
			{
				idTenant.DataInt = mLoginManager.LastIdTenant;
			}
			else
			{
				mLoginManager.ChangeIDTenant(1);
				idTenant.DataInt = mLoginManager.LastIdTenant;
			}
			txtDitta.ItemsSource = mLoginManager.GetLastDBSources();
			var data = mLoginManager.LastDBSource;
			if (!string.IsNullOrEmpty(data))
			{
				txtDitta.Text = data;
			}
			data = mLoginManager.LastUser;
			if (!string.IsNullOrEmpty(data))
			{
				txtUtente.DataValue = data;
			}
			txtDataApp.DataValue = DateTime.Now.Date;
			// With no remembered user the method stops here, so the remember flag and password are
			// not restored and focus is not moved.
			if (txtUtente.Text == "")
			{
				return;
			}
			cbRememberPassword.DataValue = mLoginManager.RememberPassword;
			if (mLoginManager.RememberPassword)
			{
				var pwd = mLoginManager.LastPassword;
				txtPassword.Password = pwd;
			}
			// Moves focus to the first field still needing input, or leaves it where it is when
			// none does.
			var ctrlFocus = getNextControlToFocus();
			if (ctrlFocus == null)
			{
				return;
			}
			ctrlFocus.Focus();
		}

		private void StartupInfoCallback(StartupInfo startUpInfo, int idCloud)
		{
			// A non-null message means the server date check failed; confirm stays disabled and
			// the window closes after OK.
			TextItem message = mLoginManager.CheckServerDateTime(startUpInfo.ServerDate);
			if (message != null)
			{
				btnConferma.IsEnabled = false;
				this.ShowUserMessage(message, UserMessageButton.OK, (r) => this.Close(), ServiceExceptionHandler);
			}
			else
			{
				// When the update check succeeds, the panel is shown and the progress bar hidden;
				// confirm gets focus only when CanEnableGUI finds every field filled. When it
				// fails, the error is reported and the window closes.
				mLoginManager.CheckUpdatesAsync(startUpInfo, this.IsMultiTenant, idCloud, () =>
				{
					btnConferma.IsEnabled = true;
					if (CanEnableGUI())
					{
						btnConferma.Focus();
					}
					PanelLogin.Visibility = Visibility.Visible;
					progressBar.Visibility = Visibility.Hidden;

				}, ex =>
				{
					ServiceExceptionHandler(ex);
					this.Close();
				});
			}
		}

		private void StartupInfoExceptionCallback(Exception ex)
		{
			progressBar.Visibility = Visibility.Collapsed;
			PanelLogin.Visibility = Visibility.Visible;
			PanelLogin.Opacity = 1;
			ServerException srExc = ex as ServerException;
			// A licence error shows its message and closes after OK; any other error shows a
			// blocking warning with the error text and closes at once.
			if (srExc != null && srExc.OriginalType == typeof(InvalidLicenseException))
			{
				this.ShowUserMessage(new TextItem(ex.Message), UserMessageButton.OK, (r) => this.Close(), ServiceExceptionHandler);
			}
			else
			{
				System.Windows.MessageBox.Show("Server non disponibile" + "\r\n" +
					"Il server in questo istante non è raggiungibile, si prega di riprovare più tardi" + "\r\n\r\n" +
					"Errore: " + ex.Message, "Collegamento al server", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

				this.Close();
			}
		}

		private void ExecuteLogin()
		{
			ExecuteLogin(null);
		}

		private void ExecuteLogin(string newPassword)
		{
			// Every path below clears the busy indicator again: the tenant rejection does it in
			// the message callback, and both login callbacks do it themselves.
			this.SetBusyIndicator(-1);

			// Tenant 1 is refused in multitenant mode without calling the server, and the refusal
			// does not increase counter.
			if (idTenant.DataInt == 1 && IsMultiTenant)
			{
				this.ShowUserMessage(new TextItem("Accesso non consentito, credenziali errate." + "\r\n" +
					"Contattare l'amministratore di sistema."),
					() => this.UnsetBusyIndicator()
					);
				return;
			}

			mLoginManager.ServiceClient.LoginAsync(idTenant.DataInt, txtUtente.Text, txtPassword.Password,
				newPassword,
				txtDitta.Text,
				(DateTime)txtDataApp.DataValue, loginContext =>
				{
					progressBar.Visibility = Visibility.Collapsed;
					// On success the tenant, remember flag, company and user are stored; the saved
					// password is the new one after a renewal and the typed one otherwise, and an
					// unchecked box clears it.
					this.mContext = loginContext;
					mLoginManager.LastIdTenant = idTenant.DataInt;
					mLoginManager.RememberPassword = cbRememberPassword.DataValue;
					mLoginManager.LastDBSource = txtDitta.Text;
					mLoginManager.LastUser = txtUtente.Text;
					if (cbRememberPassword.DataValue)
					{
						if (string.IsNullOrEmpty(newPassword))
						{
							mLoginManager.LastPassword = txtPassword.Password;
						}
						else
						{
							mLoginManager.LastPassword = newPassword;
						}
					}
					else
					{
						mLoginManager.LastPassword = string.Empty;
					}
					this.UnsetBusyIndicator();
					mLoginManager.CleanHelpXML();
					// Setting DialogResult ends ShowDialog, so ILogin.Show returns mContext.
					this.DialogResult = true;
					this.Close();

				}, ex =>
				{
					// The error is sorted by the server exception's OriginalType; a non-server
					// exception is shown as it is.
					ServerException srExc = ex as ServerException;
					this.UnsetBusyIndicator();

					if (srExc != null)
					{
						if (srExc.OriginalType == typeof(LoginException))
						{
							this.ShowUserMessage(new TextItem(ex.Message), () => { });
						}
						else if (srExc.OriginalType == typeof(PasswordExpiredException))
						{
							// The renewal dialog is pre-filled with user and old password; a
							// non-empty result retries the login with it, and an empty result
							// closes the window.
							RenewPassword renewPassword = new RenewPassword();
							renewPassword.Init(txtUtente.Text, txtPassword.Password);
							this.ShowChildWindowAsync(renewPassword, () =>
							{
								var pwswd = renewPassword.Result;
								if (!string.IsNullOrEmpty(pwswd))
								{
									ExecuteLogin(pwswd);
								}
								else
								{
									this.Close();
								}
							}, ServiceExceptionHandler);
						}
						else if (srExc.OriginalType == typeof(AppConfigReleaseException))
						{
							// {0} and {1} are filled from the exception's Data entries
							// "SysRelease" and "AppVersion".
							UpdateReleaseVersion(new TextItem("La versione del database di configurazione ({0})" + "\r\n" +
								"non corrisponde a quella dell'applicativo ({1})" + "\r\n" +
								"Vuoi lanciare il Configuratore per aggiornare?", -1, srExc.Data["SysRelease"].ToString(), srExc.Data["AppVersion"].ToString()));
						}
						else if (srExc.OriginalType == typeof(DBSourceReleaseException))
						{
							UpdateReleaseVersion(new TextItem("La versione del database ({0})" + "\r\n" +
								"non corrisponde a quella dell'applicativo ({1})" + "\r\n" +
								"Vuoi lanciare il Configuratore per aggiornare?", -1, srExc.Data["SysRelease"].ToString(), srExc.Data["AppVersion"].ToString()));
						}
                        else if (srExc.OriginalType == typeof(DBSourceFixException))
                        {
                            UpdateReleaseVersion(new TextItem("La versione del database ({0})" + "\r\n" +
                                "non corrisponde a quella dell'applicativo ({1})" + "\r\n" +
                                "Vuoi lanciare il Configuratore per aggiornare?", -1, srExc.Data["SysRelease"].ToString(), srExc.Data["AppVersion"].ToString()));
                        }
                        else if (srExc.OriginalType == typeof(ExtensionReleaseException))
						{
							UpdateReleaseVersion(new TextItem("La versione del file di estensioni" + "\r\n" +
								"non corrisponde a quella dell'applicativo" + "\r\n" +
								"Vuoi lanciare il Configuratore per aggiornare?", -1));
						}
						// Inserito per gestione nuovo metodo di login per verifica password SHA1 da applicare ad installazioni con multitenant attivo (aziende)
						else if (srExc.OriginalType == typeof(ApplicationLoginException))
						{
							this.ShowUserMessage(new TextItem(ex.Message), () => { });
						}
						// Inserito per gestione nuovo metodo di login che prevede l'utilizzo pw obbligatoria se applicato regole legge sicurezza 
						else if (srExc.OriginalType == typeof(EmptyPasswordException))
						{
							this.ShowUserMessage(new TextItem("La password vuota non è utilizzabile con l'applicazione delle regole legge sicurezza",-1), () => { });
						}
						else
						{
							this.ShowUserMessage(srExc, () => { });
						}
					}
					else
					{
						this.ShowUserMessage(ex, () => { });
					}
					// Every failure handled here adds to counter, including a password renewal
					// request.
					if (++counter > MAX_TRY)
					{
						Application.Current.MainWindow.Close();
						this.Close();
					}
				});
		}

		private void UpdateReleaseVersion(TextItem message)
		{
			this.ShowUserMessage(message, UserMessageButton.YesNo, r =>
			{
				if (r == UserMessageResult.Yes)
				{
					// After a Yes answer, Configurator.exe starts from the SearchEstroDllPath
					// folder with this process's arguments minus the program path, for example "/I
					// 123456"; the window closes after either answer.
					string path = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "Configurator.exe");

					// riapre il configuratore con lo stesso set di parametri
					var info = new ProcessStartInfo
					{
						FileName = path,
						Arguments = String.Join(
							" ",
							Environment.GetCommandLineArgs()
								.Skip(1))
					};
					Process.Start(info);
				}
				this.Close();
			}, ServiceExceptionHandler);
		}

		private void btnConferma_Click(object sender, RoutedEventArgs e)
		{
			// The login runs only when validation reports valid input.
			ValidateInput((isValid) =>
			{
				if (isValid)
				{
					ExecuteLogin();
				}
			});
		}
		private void ValidateInput(Action<bool> callback)
		{
			// Company and user must be non-empty, but only an empty user gets an error message;
			// the date control's asynchronous result is then ANDed in, so an empty user with a
			// valid date still gives false.
			bool procedToLogin = true;
			IControlBinding bindable;
			if (string.IsNullOrEmpty(txtDitta.Text))
			{
				procedToLogin = false;
			}
			if (string.IsNullOrEmpty(txtUtente.Text))
			{
				txtUtente.ErrorMessage = new TextItem("Inserire il nome utente").Text;
				procedToLogin = false;
			}
			bindable = txtDataApp as IControlBinding;
			if (bindable != null)
			{
				bindable.Validate(isValid =>
					callback(procedToLogin &= isValid)
					);
			}
			else
			{
				callback(procedToLogin);
			}
		}

		private void btnAnnulla_Click(object sender, RoutedEventArgs e)
		{
			// Cancelling keeps the remember flag and clears the stored password when it is
			// unchecked; mContext stays null.
			mLoginManager.RememberPassword = cbRememberPassword.DataValue;
			if (!cbRememberPassword.DataValue)
			{
				mLoginManager.LastPassword = string.Empty;
			}
			Close();
		}

		#region ILogin Members

		UserContext ILogin.Show(UILoginManager loginManager)
		{
			// The manager is stored before ShowDialog because the activation handlers use it; the
			// call blocks until the window closes.
			mLoginManager = loginManager;
			cbRememberPassword.DataValue = mLoginManager.RememberPassword;
			this.ShowDialog();
			return mContext;
		}

		#endregion

		protected override void Dispose()
		{
			// Disposes the user, password and date controls in addition to the base class
			// resources.
			base.Dispose();
			((IDisposable)txtUtente).Dispose();
			((IDisposable)txtPassword).Dispose();
			((IDisposable)txtDataApp).Dispose();
		}

		private bool CanEnableGUI()
		{
			// An empty password still counts as complete when the remember flag is on and the
			// stored password is empty.
			return idTenant.Text.Length > 0 &&
				   txtDitta.Text.Length > 0 &&
				   txtUtente.Text.Length > 0 &&
				   txtDataApp.Text.Length > 0 &&
					(txtPassword.Text.Length > 0 ||
						// è possibile non avere la password valorizzata nel caso in cui sia applicato il regolamento legge sicurezza
						// il messaggio di errore è gestito dal ciclo di login
						(mLoginManager.LastPassword.Length == 0 && mLoginManager.RememberPassword)
					);
		}

		private Control getNextControlToFocus()
		{
			// Fields are checked in the order tenant, company, user, date, password; an empty
			// password is ignored when the remember flag is on.
			if (idTenant.Text.Length == 0)
			{
				return idTenant;
			}
			if (txtDitta.Text.Length == 0)
			{
				return txtDitta;
			}
			if (txtUtente.Text.Length == 0)
			{
				return txtUtente;
			}
			if (txtDataApp.Text.Length == 0)
			{
				return txtUtente;
			}
			if (txtPassword.Text.Length == 0 &&
				// è possibile non avere la password valorizzata nel caso in cui sia applicato il regolamento legge sicurezza
				// il messaggio di errore è gestito dal ciclo di login
				!mLoginManager.RememberPassword
				)
			{
				return txtPassword;
			}
			return null;
		}
	}
}
