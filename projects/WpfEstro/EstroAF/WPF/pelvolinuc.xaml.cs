/*
 * Embeds the PelvoLin portal in a browser control and signs the user in through a single query
 * parameter. On the first Loaded event it resolves the NavigatorCommand and ContainerSettings.
 * LoadPage then builds a user name from the user context and asks a REST endpoint for the
 * IdRivenditore and IsNFR values tied to the activation id. Finally it sets the browser Url to the
 * portal address carrying a Base64 JSON login payload. Toolbar items are disabled while a
 * navigation runs and re-enabled when it completes, with back and forward following the browser
 * history. The public methods forward toolbar commands to the browser.
 */
using System;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// PelvoLinUC
    /// </summary>
    public partial class PelvoLinUC : UserControl
    {
        #region [Constants]

        private const string PelvoLinUrl = "https://academy.example";

        #endregion
        /// <summary>
        /// LoadPage sets this value, and GetUrl and ShowCredential read it. Calling ShowCredential
        /// before loading shows an empty name.
        /// </summary>
        private string mPelvoLinUserName = string.Empty;
        private NavigatorCommand mNavigatorCommand = null;
        private ContainerSettings mContainerSettings = null;

        public PelvoLinUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// NavigatorManager
        /// </summary>
        public UINavigatorManager NavigatorManager { get; set; }

        /// <summary>
        /// DialogHelper
        /// </summary>
        public DialogHelper DialogHelper { get; set; }

        /// <summary>
        /// CancellationToken
        /// </summary>
        public CancellationToken CancellationToken
        {
            get { return mContainerSettings.CancellationToken; }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (!WpfUtility.IsDesignMode(this))
            {
                Loaded += PelvoLin_Loaded;
            }
        }

        private void PelvoLin_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= PelvoLin_Loaded;
            mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));
            mContainerSettings = mNavigatorCommand.GetContainerSettings();

            LoadPage();

            mWebBrowser.NavigationStarting += WebBrowser_NavigationStarting;
            mWebBrowser.NavigationCompleted += WebBrowser_NavigationCompleted;
        }

        private void WebBrowser_NavigationCompleted()
        {
            SetEnabledOnToolbarItems(true);
        }

        private void WebBrowser_NavigationStarting()
        {
            SetEnabledOnToolbarItems(false);
        }

        protected void LoadPage()
        {
            // The user context must hold an int under "IdAttivazione". A missing value makes this
            // unboxing cast throw before anything is requested.
            int idAttivazione = (int)UserContext.Current.GetData("IdAttivazione");

            mPelvoLinUserName = UserContext.Current.GetData("EMail") as string;
            if (string.IsNullOrEmpty(mPelvoLinUserName))
            {
                //gestione dei record più vecchi in cui potrebbe non esserci la mail
                mPelvoLinUserName = string.Format("{0}@{1}", UserContext.Current.User, idAttivazione);
            }

            DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
            {
                 /*Prima di collegarci ad PelvoLin bisogna ricavare l'id di rivenditore*/
                GetIdRivenditoreAsync(idAttivazione, (idRivenditore, isNFR) =>
                {
                    // The URL is built only after the REST call returns the two values, because
                    // they are part of the login payload.
                    Uri uri = GetUrl(idAttivazione, idRivenditore, isNFR);

                    mWebBrowser.Url = uri.AbsoluteUri;

                }, (ex) =>
                {
                    mNavigatorCommand.ShowException(ex);
                });

            }, CancellationToken);
        }

        private void GetIdRivenditoreAsync(int idAttivazione, Action<int, bool> callback, Action<Exception> exceptionCallback)
        {
            string urlBaseAutomaticUpdate = "https://updates.example/AutomaticUpdates";

            AutomaticUpdatedRestClient restclient = new AutomaticUpdatedRestClient();

            // The endpoint path embeds the activation id, and only IdRivenditore and IsNFR from
            // the response are passed on.
            restclient.GetJsonAsync<DTODatiRegistrazionePelvoLin>(string.Format("{0}/pelvolin/{1}/registrazione", urlBaseAutomaticUpdate, idAttivazione), (dto) =>
            {
                callback?.Invoke(dto.IdRivenditore, dto.IsNFR);

            }, exceptionCallback);
        }

        private Uri GetUrl(int idAttivazione, int idRivenditore, bool isNFR)
        {
            string pwd = NavigatorManager.GetUserPassword();
            // An empty password falls back to the user name, which matches what ShowCredential
            // tells the user.
            if (string.IsNullOrEmpty(pwd))
            {
                pwd = mPelvoLinUserName;
            }

            PelvoLinLoginEntity entity = new PelvoLinLoginEntity()
            {
                email = mPelvoLinUserName,
                password = pwd,
                id_attivazione = idAttivazione,
                id_rivenditore = idRivenditore,
                NFR = isNFR ? "1" : "0"
            };

            string json = JsonHelper.Serialize(entity);

            // The JSON is UTF-8 encoded, then Base64 encoded, and the result becomes the single u
            // parameter of the portal URL.
            Uri uri = new Uri($"{PelvoLinUrl}?u=" + EncodeBase64(Encoding.UTF8, json));
            
            return uri;
        }

        private string EncodeBase64(Encoding encoding, string text)
        {
            if (text == null)
            {
                // A null input gives null rather than an empty string.
                return null;
            }

            byte[] textAsBytes = encoding.GetBytes(text);

            return Convert.ToBase64String(textAsBytes);
        }

        private void SetEnabledOnToolbarItems(bool enabled)
        {
            var toolbarItemList = NavigatorToolbarMenu.GetItems(this);

            foreach (var item in toolbarItemList)
            {
                // Items are matched by their CommandParameter string, and a null parameter falls
                // to the default case.
                switch ((string)item.CommandParameter)
                {
                    case "PELVOLIN_BACK":
                        // Back is enabled only when navigation has completed and the browser has
                        // history to go back to. While a navigation runs it stays disabled.
                        item.IsEnabled = (enabled ? mWebBrowser.CanGoBack : false);
                        break;

                    case "PELVOLIN_FORWARD":
                        item.IsEnabled = (enabled ? mWebBrowser.CanGoForward : false);
                        break;

                    default:
                        // Every other item simply follows the flag, so all of them are disabled
                        // while a page is loading.
                        item.IsEnabled = enabled;
                        break;
                }
            }
        }

        /// <summary>
        /// Reload
        /// </summary>
        public void Reload()
        {
            mWebBrowser.Reload();
        }

        /// <summary>
        /// Home page
        /// </summary>
        public void GoHome()
        {
            mWebBrowser.Navigate();
        }

        /// <summary>
        /// Go back
        /// </summary>
        public void GoBack()
        {
            mWebBrowser.GoBack();
        }

        /// <summary>
        /// Go forward
        /// </summary>
        public void GoForward()
        {
            mWebBrowser.GoForward();
        }

        /// <summary>
        /// Show credential
        /// </summary>
        public void ShowCredential()
        {
            // {0} is replaced by mPelvoLinUserName as computed in LoadPage, including the fallback
            // form built when no e-mail is set.
            TextItem msi = new TextItem("L'accesso al portale PelvoLin avviene con l'utente {0} e password identica a quella utilizzata per l'accesso a Onda iQ Vision." +
                "\nNel caso si utilizzasse una password vuota questa verrà impostata uguale al nome utente", -1, mPelvoLinUserName);

            DialogHelper.ShowMessage(msi);
        }
    }
}
