/*
 * Shows the logged-in user, database source and application date, and hosts a settings popup for
 * theme, window size saving, data list page size, personal image and two-factor authentication.
 * OnInitialized fills the theme list and subscribes to theme changes. The Loaded handler resolves
 * the navigator command and container settings that the click handlers and dispatcher calls rely
 * on. ShowUserInfoAndSettings copies the current settings into the controls and keeps a clone that
 * the popup edits. Save sends that clone through the navigator command, while Close rebuilds it
 * from the stored settings. Theme changes reapply brushes and font sizes.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for LoggedUserUC.xaml
    /// </summary>
    public partial class LoggedUserUC : UserControl, IWeakEventListener
    {
        /// <summary>
        /// Clone edited by the popup, created in SetUserSettings; the image and save handlers need
        /// ShowUserInfoAndSettings to have run first.
        /// </summary>
        private UIUserSettings mUserSettings;
        /// <summary>
        /// Set only in LoggedUserUC_Loaded, so the login, save and two-factor handlers depend on
        /// Loaded having run.
        /// </summary>
        private NavigatorCommand mNavigatorCommand;
        /// <summary>
        /// Also set only on Loaded; the CancellationToken property below reads it on each access.
        /// </summary>
        private ContainerSettings mContainerSettings;

        //Properties
        public DialogHelper DialogHelper { get; set; }

        public static readonly DependencyProperty IconBrushProperty = FontIconElement.IconBrushProperty.AddOwner(typeof(LoggedUserUC));
        public System.Windows.Media.Brush IconBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(IconBrushProperty); }
            set { SetValue(IconBrushProperty, value); }
        }

        private CancellationToken CancellationToken
        {
            get { return mContainerSettings.CancellationToken; }
        }

        /// <summary>
        /// Inizializza gli oggetti per la gestione dei valori dei campi in maschera
        /// </summary>
        public LoggedUserUC()
        {
            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // List order must match ThemeCode: SetUserSettings selects index 0 for the "Light"
            // theme and 1 otherwise, and Save reads ThemeCode back from the selected item.
            List<ChooseThemeItem> list = new List<ChooseThemeItem>();
            list.Add(new ChooseThemeItem()
            {
                ThemeCode = 0,
                Description = "Chiaro",
                Icon = IconImages.Sun,
            });
            list.Add(new ChooseThemeItem()
            {
                ThemeCode = 1,
                Description = "Scuro",
                Icon = IconImages.Moon,
            });
            lbxThemes.ItemsSource = list;

            if (!WpfUtility.IsDesignMode(this))
            {
                // Subscribed once here, not in OnApplyTemplate, so re-applying the template does
                // not add listeners.
                ThemeChangedEventManager.AddListener(NavigatorTheme.Instance, this);
                this.Loaded += LoggedUserUC_Loaded;
            }
        }

        private void LoggedUserUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes at once so the navigator lookup runs only on the first Loaded, even if
            // the control is loaded again.
            this.Loaded -= LoggedUserUC_Loaded;
            // The command receiver is found from this control, and the container settings obtained
            // from it supply the token used for all dispatcher calls here.
            var commandReceiver = WpfUtility.FindCommandReceiver(this);
            mNavigatorCommand = NavigatorCommand.Create(commandReceiver);
            mContainerSettings = mNavigatorCommand.GetContainerSettings();
        }

        /// <summary>
        /// Funzione per l'aggiornamento dei dati di utente
        /// </summary>
        public void ShowUserInfoAndSettings()
        {
            //Aggiornamento valori area utente
            this.tblUser.Text = UserContext.Current.User;
            this.tblDBSource.Text = UserContext.Current.DatabaseInfo.DBSource;
            // The date is formatted with the "Data" entry of the user's format list.
            this.tblApplicationDate.Text = ConvertHelper.ToFormattedString(UserContext.Current.DataApplicazione, UserContext.Current.FormatInfoList["Data"]);

            //Aggiornamento valori popup delle impostazioni
            SetUserSettings(UserContextCore.Current.UserSettings);
        }

        /// <summary>
        /// Assegno evento di chiusura popup e acquisizione mouse
        /// </summary>
        public override void OnApplyTemplate()
        {
            //Il toolbar non è nel visual tree e quindi non può trovare il command receiver tramite l'extension method. Lo assegniamo qua
            EstroAFUIHelper.SetCommandReceiver(this.toolbar, WpfUtility.GetVisualParent<UCNavigator>(this));
            // The command receiver is assigned before base.OnApplyTemplate so the toolbar already
            // has it when the template is applied.
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                AssignThemedResources();

                //Logged user events
                btnOpenLoginForm.Click -= BtnOpenLoginForm_Click;
                // Removing before adding keeps exactly one handler on each button if the template
                // is applied more than once.
                btnOpenLoginForm.Click += BtnOpenLoginForm_Click;
                btnOpenSettings.Click -= BtnOpenSettings_Click;
                btnOpenSettings.Click += BtnOpenSettings_Click;

                //Popup events
                userPopup.Closed -= UserPopup_Closed;
                // Same pairing for the popup and image buttons, whose handlers change
                // mUserSettings.
                userPopup.Closed += UserPopup_Closed;
                btnLoadImage.Click -= BtnLoadImage_Click;
                btnLoadImage.Click += BtnLoadImage_Click;
                btnResetImage.Click -= BtnResetImage_Click;
                btnResetImage.Click += BtnResetImage_Click;
            }
        }

        /// <summary>
        /// Refresh del form grazie ai popup
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Close discards popup edits: the controls and the clone are rebuilt from the settings
            // held by UserContextCore.
            userPopup.IsOpen = false;
            SetUserSettings(UserContextCore.Current.UserSettings);
        }

        /// <summary>
        /// Refesh del form grazie ai popup
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // The busy panel is hidden only inside the update callback, after the saved image is
            // shown.
            ShowBusyPanel();

            //Update settings
            mUserSettings.Theme = ((ChooseThemeItem)lbxThemes.SelectedItem).ThemeCode;
            mUserSettings.WindowSettingsEnabled = this.cbxSaveWindowSize.IsChecked.Value;
            // Radio buttons map to page sizes: the 30 button gives 30, the 45 button gives 44, and
            // anything else gives 60. SetUserSettings reads 44 back as the 45 button.
            mUserSettings.DataListPageSize = rbDatalistRow30.IsChecked.Value ? 30 : (rbDatalistRow45.IsChecked.Value ? 44 : 60);
            // The completion callback may run off the UI thread, so all control updates are passed
            // to the dispatcher with the container token.
            mNavigatorCommand.UpdateUISettings(mUserSettings, () =>
            {
                DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                {
                    //Aggiorno foto personale
                    if (mUserSettings.UserImage == null)
                    {
                        //Non c'è immagine, nascondo la vecchia
                        this.userImage.Visibility = Visibility.Hidden;
                        this.noImageIcon.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        //C'è una nuova immagine
                        SetUserImage(mUserSettings.UserImage);
                    }
                    // The popup closes only after a successful callback, together with hiding the
                    // busy panel.
                    userPopup.IsOpen = false;
                    HideBusyPanel();
                }, CancellationToken);
            });
        }

        private void ShowBusyPanel()
        {
            mBusyPanel.Visibility = Visibility.Visible;
        }

        private void HideBusyPanel()
        {
            mBusyPanel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Riapertura form di login
        /// </summary>
        private void BtnOpenLoginForm_Click(object sender, RoutedEventArgs e)
        {
            // Reopens the login form through the navigator command.
            mNavigatorCommand.ExecuteLogin(null);
        }

        /// <summary>
        /// Riapertura form impostazioni utente
        /// </summary>
        private void BtnOpenSettings_Click(object sender, RoutedEventArgs e)
        {
            this.userPopup.IsOpen = true;
            // Capturing the mouse on the popup routes clicks to it; UserPopup_Closed releases the
            // capture.
            Mouse.Capture(userPopup);
        }

        /// <summary>
        /// Reset immagine personale
        /// </summary>
        private void BtnResetImage_Click(object sender, RoutedEventArgs e)
        {
            // Reset changes only the popup preview and the clone; the image under the banner
            // changes only when Save is pressed.
            this.popupNoImageIcon.Visibility = Visibility.Visible;
            this.popupUserImage.Visibility = Visibility.Hidden;
            this.popupUserImage.Source = null;
            mUserSettings.UserImage = null;
        }

        /// <summary>
        /// Apertura selettore file per inserimento nuova immagine personale
        /// </summary>
        private void BtnLoadImage_Click(object sender, RoutedEventArgs e)
        {
            // StaysOpen is held true while the modal file dialog takes focus, so the popup is not
            // closed by that click-away, and then restored.
            userPopup.StaysOpen = true;
            OpenFileDialog op = new OpenFileDialog();
            op.Filter = "Tutte le immagini|*.png; *.jpg; *.bmp|Immagine PNG|*.png|Immagine JPG|*.jpg|Immagine BMP|*.bmp";

            Nullable<bool> result;
            result = op.ShowDialog();

            // ShowDialog returns a nullable bool; cancel or close (false or null) leaves the
            // settings unchanged.
            if (result == true)
            {
                try
                {
                    //Il caricamento verrà fatto al salvataggio
                    byte[] buffer = File.ReadAllBytes(op.FileName);
                    // The bytes are stored in the clone before the preview is built, so an
                    // exception while decoding leaves the new bytes in mUserSettings.
                    mUserSettings.UserImage = buffer;
                    SetPopupUserImage(buffer);
                }
                catch (Exception ex)
                {
                    // Read or decode failures are reported through the navigator command rather
                    // than thrown from the click handler.
                    mNavigatorCommand.ShowException(ex);
                }
            }
            userPopup.StaysOpen = false;
        }

        /// <summary>
        /// Pulizia control mouse su popup
        /// </summary>
        private void UserPopup_Closed(object sender, EventArgs e)
        {
            // Releases the capture taken when the popup was opened.
            Mouse.Capture(null);

            //Il toggle button è ancora attivo (IsChecked). Non può toccarlo bisogna forzarlo
            this.btnOpenSettings.IsChecked = false;
        }

        /// <summary>
        /// Ottengo parametri tema dall'istanza di NavigatorTheme e li assegno ai property adatti
        /// </summary>
        private void AssignThemedResources()
        {
            // Reads the current theme's static resources; runs on template application and again
            // on each theme change.
            this.popupBorder.BorderBrush = NavigatorTheme.ThemedResources.FontColor;
            this.popupBorder.Background = NavigatorTheme.ThemedResources.MainContentBackground;
            TextElement.SetForeground(this.popupBorder, NavigatorTheme.ThemedResources.FontColor);

            TextElement.SetFontSize(this.popupBorder, NavigatorTheme.ThemedResources.FontSize);
            TextElement.SetForeground(this.btnOpenLoginForm, NavigatorTheme.ThemedResources.HeaderFontColor);

            TextElement.SetForeground(this.btnOpenSettings, NavigatorTheme.ThemedResources.HeaderFontColor);
            this.btnOpenSettings.Foreground = NavigatorTheme.ThemedResources.HeaderFontColor;
            // The settings button uses the theme font size plus 4, for example 12 becomes 16.
            this.btnOpenSettings.FontSize = NavigatorTheme.ThemedResources.FontSize + 4;

            // Icon brushes are set as property values on the popup border instead of on each icon
            // in it.
            this.popupBorder.SetValue(FontIconElement.IconBrushProperty, NavigatorTheme.ThemedResources.IconColor);
            this.popupBorder.SetValue(FontIconElement.IsCheckedIconBrushProperty, NavigatorTheme.ThemedResources.AreaListItemSelected);

            this.lbxThemes.SetValue(FontIconElement.IconBrushProperty, NavigatorTheme.ThemedResources.IconColorGray);
            this.lbxThemes.Foreground = NavigatorTheme.ThemedResources.FontColor;

            this.popupNoImageIcon.IconBrush = NavigatorTheme.ThemedResources.SelectedIconColor;
            this.btnLoadImage.Foreground = NavigatorTheme.ThemedResources.FontColor;
            this.btnResetImage.Foreground = NavigatorTheme.ThemedResources.FontColor;
            this.btnSave.Foreground = NavigatorTheme.ThemedResources.FontColor;
            this.btnClose.Foreground = NavigatorTheme.ThemedResources.FontColor;
        }

        /// <summary>
        /// Setta i controlli in base alle impostazioni correnti
        /// </summary>
        private void SetUserSettings(UIUserSettings settings)
        {
            // A null or zero-length image counts as no image, and both placeholders are shown in
            // its place.
            if (settings.UserImage != null && settings.UserImage.Length > 0)
            {
                SetUserImage(settings.UserImage);
                SetPopupUserImage(settings.UserImage);
            }
            else
            {
                this.noImageIcon.Visibility = Visibility.Visible;
                this.userImage.Visibility = Visibility.Hidden;

                this.popupNoImageIcon.Visibility = Visibility.Visible;
                this.popupUserImage.Visibility = Visibility.Hidden;
            }
            // Any theme name other than "Light" selects the second entry, Dark.
            if (NavigatorTheme.Instance.ThemeName == "Light")
            {
                lbxThemes.SelectedIndex = 0;
            }
            else
            {
                lbxThemes.SelectedIndex = 1;
            }
            this.cbxSaveWindowSize.IsChecked = settings.WindowSettingsEnabled;

            //Dimensione griglia in datalist
            rbDatalistRow30.IsChecked = (settings.DataListPageSize == 0 || settings.DataListPageSize == 30);
            rbDatalistRow45.IsChecked = settings.DataListPageSize == 44;
            rbDatalistRow60.IsChecked = settings.DataListPageSize == 60;

            var value = UserContextCore.Current.GetData("TFAEnabled");
            // Only a stored bool true counts as enabled; a missing or non-bool value shows the
            // enable text.
            SetBtnToggleTFAContent(value is bool && (bool)value);

            //Creo la copia che in caso di close verrà passata agli altri attori
            mUserSettings = settings.Clone() as UIUserSettings;
            mUserSettings.State = settings.State;
        }

        private void SetBtnToggleTFAContent(bool enabled)
        {
            this.btnToggleTFA.Content = (enabled) ? "Disabilita autenticazione a due fattori" : "Abilita autenticazione a due fattori";
        }

        /// <summary>
        /// Caricanmento immagine personale nella parte fissa sotto banner
        /// </summary>
        private void SetUserImage(byte[] buffer)
        {
            // The image is first sized to its bitmap's pixel dimensions and then scaled by
            // ImageHelper to a 56 by 56 box.
            var bitmap = ImageHelper.GetImage(buffer);
            this.userImage.Source = bitmap;
            this.userImage.Width = bitmap.PixelWidth;
            this.userImage.Height = bitmap.PixelHeight;
            ImageHelper.ScaleObject(this.userImage, 56, 56);
            this.userImage.Visibility = Visibility.Visible;
            this.noImageIcon.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Caricanmento immagine personale nel popup
        /// </summary>
        private void SetPopupUserImage(byte[] buffer)
        {
            var bitmap = ImageHelper.GetImage(buffer);
            this.popupUserImage.Source = bitmap;
            this.popupUserImage.Width = bitmap.PixelWidth;
            this.popupUserImage.Height = bitmap.PixelHeight;
            // The popup preview uses the same sizing steps with a 48 by 48 box.
            ImageHelper.ScaleObject(this.popupUserImage, 48, 48);
            this.popupUserImage.Visibility = Visibility.Visible;
            this.popupNoImageIcon.Visibility = Visibility.Hidden;
        }

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(ThemeChangedEventManager))
            {
                // Theme events can arrive off the UI thread, so the re-styling is passed to the
                // dispatcher with the container token.
                DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                {
                    AssignThemedResources();

                    //Serve per aggiornare testo in datagrid (se c'è)
                    this.toolbar.UIRefresh();
                }, CancellationToken);
            }
            return true;
        }

        private void BtnToggleTFA_Click(object sender, RoutedEventArgs e)
        {
            var value = UserContextCore.Current.GetData("TFAEnabled");
            // Only a stored true leads to disabling. A stored false, or a missing or non-bool
            // value, leads to enabling.
            if (!(value is bool && (bool)value))
            {
                var newValue = true;
                ToggleTFA(newValue);
            }
            else
            {
                var newValue = false;
                ToggleTFA(newValue);
            }
        }

        private void ToggleTFA(bool newValue)
        {
            // The success callback updates the button text and stores the new state in the user
            // context. The failure callback only hides the busy panel.
            ShowBusyPanel();
            mNavigatorCommand.ToggleTFA(newValue, (enabled) => {
                DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                {
                    SetBtnToggleTFAContent(enabled);
                    HideBusyPanel();
                }, CancellationToken);
                // The new state is stored from the callback's thread, outside the dispatcher call,
                // so later clicks read it even if the UI update does not run.
                UserContextCore.Current.SetData("TFAEnabled", enabled);
            }, () => {
                DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                {
                    // This dispatcher call passes no cancellation token, unlike the success path.
                    HideBusyPanel();
                });
            });
        }
    }
}
