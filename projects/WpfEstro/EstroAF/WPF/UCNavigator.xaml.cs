/*
 * Hosts the application's main navigator shell: a WPF user control that is inserted into a host
 * window, themed, and wired to a UINavigatorManager that supplies service clients, the
 * cancellation token and dialogs. INavigator.Show is the entry point. It builds the dialog and
 * main-menu helpers, prepares the window, loads the client cache, builds the left menu and starts
 * a timer that polls reminders and notifications from the server. Controls and child views call
 * back through IUICommandReceiver.Execute with string keys and positional object[] parameters, and
 * the shell answers by opening dialogs, dashboards, code browsers, modals and script editors.
 * Server work runs through asynchronous service calls or the thread pool and returns to the UI via
 * Dispatcher.SafeInvoke with the shared cancellation token. Window geometry and the selected menu
 * are persisted on close and reloaded on login.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.Designer;
using Pellarex.EstroAF.WPF.UserControls;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Designer;
using Component = Pellarex.EstroAF.Designer.Component;
using MenuItem = System.Windows.Controls.MenuItem;
using Image = System.Windows.Controls.Image;

namespace Pellarex.EstroAF.WPF
{
    public partial class UCNavigator : UserControl, INavigator, IWeakEventListener, IUICommandReceiver
    {
        /// <summary>
        /// Key under which InitScriptWrapperIfNotInitialized registers the script-designer
        /// components, and which every DesignerWindowManager created here uses to resolve them;
        /// both sides must use the same value.
        /// </summary>
        private const string ScriptResolveComponentKey = "NAVIGATOR";

        /// <summary>
        /// Retry count passed to both the two-factor setup control and the two-factor removal
        /// control in ToggleTFA.
        /// </summary>
        private const int TFARetries = 3;

        /// <summary>
        /// True until StartRemindersAndNotificationsTimer first runs; that first call reads
        /// reminders and notifications at once instead of waiting a full timer interval.
        /// </summary>
        private bool mIsFirstRemindersAndNotificationsTimerStart = true;
        /// <summary>
        /// Persisted navigator window and menu state. LoadSettings leaves it non-null even when
        /// loading fails, and SaveSettings writes it back.
        /// </summary>
        private NavigatorSettings? mSettings;
        private bool mIsMultiTenant;
        /// <summary>
        /// Tri-state close decision read by parent_Closing: null means the user must be asked, true
        /// lets the close go ahead with full teardown, false cancels it.
        /// </summary>
        private bool? mCanClose;
        /// <summary>
        /// Last notification list received from the server. UpdateUINotifications compares each
        /// incoming list against it by IdNotification to find new entries, and Nvg_GetNotifications
        /// returns it.
        /// </summary>
        private List<NotificationUserEntity> mNotifications = new List<NotificationUserEntity>();
        /// <summary>
        /// Last reminder list received from the server. UpdateUIReminders compares incoming
        /// reminders against it by ID to detect ones that just expired, and Nvg_GetReminders
        /// returns it.
        /// </summary>
        private List<UserReminder> mReminders = new List<UserReminder>();
        /// <summary>
        /// Toast notification surface, created in OnInitialized and disposed and set to null by
        /// Dispose.
        /// </summary>
        private ESNotification? mESNotification;
        /// <summary>
        /// Toolbar item that received the last left mouse-down. HeaderToolbarItemClicked acts on a
        /// click only while this is set, and clears it each time.
        /// </summary>
        private MenuItem mMenuItemMouseDown;
        private NavigatorThemeManager mThemeManager;
        private ScriptEditorWrapper mScriptEditorWrapper;
        /// <summary>
        /// The single open DMS search window, or null; DMSSearchWindow_Closed resets it so the next
        /// request creates a new one.
        /// </summary>
        private DMSSearch mDMSSearchWindow;
        private DMSCompanyDocument mDMSCompanyDocumentWindow;
        /// <summary>
        /// Token taken from the navigator manager in INavigator.Show and passed to every dispatcher
        /// and thread-pool call so queued work can be cancelled. Before Show runs it holds the
        /// default token.
        /// </summary>
        private CancellationToken mCancellationToken;
        private UINavigatorManager mNavigatorManager;
        private DialogHelper mDialogHelper;
        private MainMenuHelper mMainMenuHelper;
        /// <summary>
        /// Host window passed to INavigator.Show, used as dialog owner and by the closing logic.
        /// </summary>
        private Window mParentWindow;
        /// <summary>
        /// True while the database version upgrade runs; during that time parent_Closing refuses to
        /// close and OnPreviewKeyDown swallows every key.
        /// </summary>
        private bool mIsUpdatingDB;
        /// <summary>
        /// Polls reminders and notifications. System.Timers.Timer raises Elapsed on a thread-pool
        /// thread, so the read path sends its UI updates through the dispatcher.
        /// </summary>
        private System.Timers.Timer mRemindersAndNotificationsTimer;

        /// <summary>
        /// Outside the designer, the user's UI settings select the theme. The theme manager is
        /// created and registered for theme-change weak events before InitializeComponent builds
        /// the XAML tree. When no user settings exist, LoadUISettings supplies a default entity.
        /// </summary>
        public UCNavigator()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                var uiSettings = LoadUISettings();
                mThemeManager = ThemeFactory.Create<NavigatorThemeManager>(uiSettings.Theme, "WpfFluentNavigator");
                mThemeManager.ApplyUserSetting(uiSettings);
                ThemeChangedEventManager.AddListener(mThemeManager, this);
            }

            InitializeComponent();
        }

        protected override void OnInitialized(EventArgs e)
        {
            // IsMultiTenant stays false unless the setting is present and parses as a boolean:
            // "True" sets it, "yes" leaves it false. It must be set before AssignThemedResources,
            // which picks the product logo from it.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["IsMultiTenant"]) && bool.TryParse(ConfigurationManager.AppSettings["IsMultiTenant"], out var result))
            {
                mIsMultiTenant = result;
            }

            // LoadSettings runs before mESNotification is created a few lines below, so a load
            // failure here shows no warning toast; later calls from ExecuteLogin do show it.
            LoadSettings();

            AssignThemedResources();

            mESNotification = new ESNotification(15);
            lblVersion.Text = "Versione " + EstroApplication.Current.Version;
            base.OnInitialized(e);
        }

        /// <summary>
        /// Copies brushes, fonts and sizes from the current theme onto the header, left menu,
        /// badges, busy indicator and content area. Runs at initialization and again from
        /// ReceiveWeakEvent whenever the theme changes, so each step must give the same result when
        /// repeated; removing the logo click handler a second time has no further effect.
        /// </summary>
        private void AssignThemedResources()
        {
            this.FontFamily = NavigatorTheme.ThemedResources.FontFamily;
            this.FontSize = NavigatorTheme.ThemedResources.FontSize;
            this.Foreground = NavigatorTheme.ThemedResources.FontColor;

            HeaderBackgroundRect.Fill = NavigatorTheme.ThemedResources.HeaderBackground;
            HeaderBorderRect.Fill = NavigatorTheme.ThemedResources.HeaderIconColor;

            TextElement.SetForeground(headerPanel, NavigatorTheme.ThemedResources.HeaderFontColor);
            FontIconElement.SetIconBrush(headerPanel, NavigatorTheme.ThemedResources.HeaderIconColor);
            badgeAlert.Fill = NavigatorTheme.ThemedResources.IconColorOrange;
            badgeReminder.Fill = NavigatorTheme.ThemedResources.IconColorOrange;
            // Search boxes use the theme font size plus 4, so a 12-point theme gives 16-point
            // search text; the header toolbar below uses plus 1.
            searchMenu.FontSize = NavigatorTheme.ThemedResources.FontSize + 4;
            searchContact.FontSize = NavigatorTheme.ThemedResources.FontSize + 4;

            headerToolbar.Foreground = NavigatorTheme.ThemedResources.HeaderFontColor;
            headerToolbar.FontSize = NavigatorTheme.ThemedResources.FontSize + 1;

            LeftMenu.Background = NavigatorTheme.ThemedResources.LeftMenuBackground;
            LeftMenu.Foreground = NavigatorTheme.ThemedResources.FontColor;
            LeftMenu.FontSize = NavigatorTheme.ThemedResources.LeftMenuFontSize;

            pnlVersionAndDeveloperLogo.Background = NavigatorTheme.ThemedResources.LeftMenuBackground;

            MainContentRect.Fill = NavigatorTheme.ThemedResources.MainContentBackground;

            VerticalSeparator.Fill = NavigatorTheme.ThemedResources.LeftMenuBorder;

            BusyIndicator.BorderBrush = NavigatorTheme.ThemedResources.MenuItemBorder;
            BusyIndicator.Background = NavigatorTheme.ThemedResources.MenuItemBackground;

            ProductLogo.Content = GetProductLogoImage();

            DeveloperLogo.Content = GetDeveloperLogoImage();

            // When a custom product image folder is configured, the developer logo loses its click
            // handler and gets the plain arrow cursor, so clicking it opens nothing.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ProductImagesFolder"]))
            {
                DeveloperLogo.PreviewMouseLeftButtonUp -= DeveloperLogo_PreviewMouseLeftButtonUp;
                DeveloperLogo.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Builds a new Image on each call, with high-quality bitmap scaling, loading the
        /// multi-tenant product logo when mIsMultiTenant is set and the standard one otherwise.
        /// </summary>
        public Image GetProductLogoImage()
        {
            Image result = new Image();
            RenderOptions.SetBitmapScalingMode(result, BitmapScalingMode.HighQuality);
            if (mIsMultiTenant)
            {
                NavImageHelper.SetProductImage(result, "productLogo_multitenant.png");
            }
            else
            {
                NavImageHelper.SetProductImage(result, "productLogo.png");
            }

            return result;
        }

        /// <summary>
        /// Picks the developer logo file name. It is developerLogo.png unless a product image
        /// folder is configured and the theme is not named "Light"; then the theme name is
        /// appended, so a theme named Blue gives developerLogo_Blue.png.
        /// </summary>
        public Image GetDeveloperLogoImage()
        {
            Image result = new Image();
            RenderOptions.SetBitmapScalingMode(result, BitmapScalingMode.HighQuality);
            var developerLogoName = "developerLogo";

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ProductImagesFolder"]) && NavigatorTheme.Instance.ThemeName != "Light")
            {
                developerLogoName = developerLogoName + "_" + NavigatorTheme.Instance.ThemeName;
            }
            NavImageHelper.SetProductImage(result, developerLogoName + ".png");

            return result;
        }

        /// <summary>
        /// Central error display. On the dispatcher it dismisses any busy indicator, tags the
        /// exception as coming from the navigator and attaches debug text about what the user was
        /// doing: the two search box texts and, for the application menu or personal menu, the
        /// selected item's name, parent, type and area. The dialog helper then shows the exception.
        /// </summary>
        private void ShowException(Exception ex)
        {
            try
            {
                Dispatcher.SafeInvoke(() =>
                {
                    if (BusyIndicator.IsBusy)
                    {
                        mDialogHelper.HideBusyIndicator(true);
                    }

                    ex.AddInfo("IsNavigator", "true");

                    StringBuilder sb = new StringBuilder();

                    // Search texts are added to the debug data only when non-empty.
                    if (!string.IsNullOrEmpty(searchMenu.Text))
                    {
                        sb.AppendLine("searchMenu.Text: " + searchMenu.Text);
                    }

                    if (!string.IsNullOrEmpty(searchContact.Text))
                    {
                        sb.AppendLine("searchContact.Text: " + searchContact.Text);
                    }

                    var item = LeftMenu.SelectedItem as MainMenuItem;
                    if (item != null)
                    {
                        sb.AppendLine("Voce menu: " + item.Title);
                        MenuItemConfig? elem;

                        // Only the two menu containers with item lists add item details; any other
                        // selected menu entry contributes just its title.
                        if (item.ID == "ApplicationMenu")
                        {
                            elem = mMainMenuHelper.GetInstance<ApplicationMenuUC>(item.ID).menuItemList.SelectedItem as MenuItemConfig;
                            if (elem != null)
                            {
                                sb.AppendLine("Item: " + elem.Name);
                                sb.AppendLine("Parent: " + elem.Parent);
                                sb.AppendLine("ItemType: " + elem.Type.ToString());
                                sb.AppendLine("Area: " + elem.Area);
                            }
                        }

                        if (item.ID == "MyMenu")
                        {
                            elem = mMainMenuHelper.GetInstance<MyMenuUC>(item.ID).menuItemList.SelectedItem as MenuItemConfig;
                            if (elem != null)
                            {
                                sb.AppendLine("Item: " + elem.Name);
                                sb.AppendLine("Parent: " + elem.Parent);
                                sb.AppendLine("ItemType: " + elem.Type.ToString());
                                sb.AppendLine("Area: " + elem.Area);
                            }
                        }
                    }

                    ex.AddDebugData(sb.ToString());
                    sb.Clear();

                    mDialogHelper.ShowException(ex);
                }, mCancellationToken);
            }
            catch (Exception)
            {
                // Reached when dispatching the error dialog fails; the message box shows the
                // exception passed in, formatted by ExceptionHelper, not the one thrown by the
                // dispatch.
                System.Windows.MessageBox.Show(ExceptionHelper.ToString(ex));
            }
        }

        /// <summary>
        /// Completes wiring that needs mDialogHelper, so it must run after INavigator.Show creates
        /// it. Outside the designer it marks both search boxes as bound, shows the logged-in user's
        /// info, and attaches the left-menu selection handler and the toolbar click and mouse-down
        /// handlers.
        /// </summary>
        private void FinalizeUIControlInitialization()
        {
            loggedUser.DialogHelper = mDialogHelper;

            if (!WpfUtility.IsDesignMode(this))
            {
                ((IControlBinding)searchMenu).IsDataBindingInitialized = true;
                ((IControlBinding)searchContact).IsDataBindingInitialized = true;

                loggedUser.ShowUserInfoAndSettings();

                // Eventi
                LeftMenu.AddHandler(NavigatorMenu.SelectionChangedEvent, new SelectionChangedEventHandler(LeftMenu_UserSelect));

                headerToolbar.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(HeaderToolbarItemClicked));
                // The mouse-down handler records the pressed item; HeaderToolbarItemClicked
                // requires that record before it runs a command.
                headerToolbar.AddHandler(MenuItem.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(HeaderToolbarMouseDown));
            }
        }

        private void HeaderToolbarMouseDown(object sender, MouseButtonEventArgs e)
        {
            var mi = e.Source as MenuItem;
            if (mi != null)
            {
                mMenuItemMouseDown = mi;
            }
        }

        /// <summary>
        /// Queued at background priority, after pending higher-priority dispatcher work. The trial
        /// warning needs the license to be still valid, while the read-only notice with the
        /// formatted end date needs it expired, so at most one of the two messages appears.
        /// </summary>
        private void CheckTryAndBuy()
        {
            Dispatcher.SafeBeginInvoke(() =>
            {
                if (UserContext.Current.ExistData("TryAndBuyWarning") && !UserContext.Current.License.Expired)
                {
                    string dataTryAndBuy = (string)UserContext.Current.GetData("TryAndBuyWarning");
                    mDialogHelper.ShowUserMessage(new TextItem("La licenza temporanea scadrà il {0}\r\nDopo tale data sarà possibile accedere al programma in sola lettura", -1, dataTryAndBuy));
                }

                if (UserContext.Current.License.Expired)
                {
                    mDialogHelper.ShowUserMessage(new TextItem("La licenza è scaduta il {0}\r\nL'accesso al programma è concesso in sola lettura.", -1, ((DateTime)UserContext.Current.License.End).ToFormattedString(UserContext.Current.FormatInfoList["Data"])));
                }
            }, DispatcherPriority.Background, mCancellationToken);
        }

        /// <summary>
        /// Inserts this control into the host window, whose Content must be a Grid, applies the
        /// navigator window style and font, subscribes to Closing and Closed, sizes the window and
        /// binds the four system window commands. mSettings must already be loaded, which
        /// OnInitialized ensures.
        /// </summary>
        private void PrepareWindowForNavigator(Window parent)
        {
            Grid mainPanel = (Grid)parent.Content;
            mainPanel.HorizontalAlignment = HorizontalAlignment.Stretch;

            mainPanel.Children.Add(this);

            parent.Style = (Style)TryFindResource("NavigatorWindowStyle");

            parent.FontFamily = FontFamily;

            parent.Closing += parent_Closing;
            parent.Closed += parent_Closed;

            // The smaller of the two application scale factors is used for both axes so the layout
            // keeps its proportions. Minimum size is 1424x800 scaled, capped at 95% of the work
            // area: with scale 1 and a work area 1366 wide, MinWidth becomes 1297.7.
            double scale = Math.Min(EstroApplication.Current.ScaleWidth, EstroApplication.Current.ScaleHeight);
            parent.MinWidth = Math.Min(1424 * scale, SystemParameters.WorkArea.Width * 0.95);
            parent.MinHeight = Math.Min(800 * scale, SystemParameters.WorkArea.Height * 0.95);

            // Zero width and height means no geometry was saved yet. That case, or window settings
            // being disabled for the user, opens the window maximized; otherwise the saved size,
            // position and state are restored.
            if ((mSettings.Height == 0 && mSettings.Width == 0) || !UserContextCore.Current.UserSettings.WindowSettingsEnabled)
            {
                parent.WindowState = WindowState.Maximized;
                parent.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                parent.Height = mSettings.Height;
                parent.Width = mSettings.Width;
                parent.Left = mSettings.Left;
                parent.Top = mSettings.Top;
                parent.WindowState = (WindowState)mSettings.WindowState;
            }

            // Closing is always enabled as a command; parent_Closing decides what really happens.
            parent.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (_, __) =>
            {
                parent.Close();
            }, (_, __) =>
            {
                __.CanExecute = true;
            }));

            // Minimize is enabled whenever resizing is not fully disabled, while maximize and
            // restore below need CanResize or CanResizeWithGrip.
            parent.CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, (_, __) =>
            {
                SystemCommands.MinimizeWindow(parent);
            },
                (_, __) =>
                {
                    __.CanExecute = parent.ResizeMode != ResizeMode.NoResize;
                }));

            parent.CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, (_, __) =>
            {
                SystemCommands.MaximizeWindow(parent);
            }, (_, __) =>
            {
                __.CanExecute = (parent.ResizeMode == ResizeMode.CanResize || parent.ResizeMode == ResizeMode.CanResizeWithGrip);
            }));

            parent.CommandBindings.Add(new CommandBinding(SystemCommands.RestoreWindowCommand, (_, __) =>
            {
                SystemCommands.RestoreWindow(parent);
            }, (_, __) =>
            {
                __.CanExecute = (parent.ResizeMode == ResizeMode.CanResize || parent.ResizeMode == ResizeMode.CanResizeWithGrip);
            }));

            // A layout transform is applied only when a scale factor differs from 1, so unscaled
            // installs keep the default layout.
            if (EstroApplication.Current.ScaleWidth != 1 || EstroApplication.Current.ScaleHeight != 1)
            {
                var scaleTransform = new ScaleTransform(scale, scale) { CenterX = 0.5, CenterY = 0.5 };
                mainPanel.LayoutTransform = scaleTransform;
            }

            // Warns at start-up when the primary screen is below 1366x768; for example a 1280x720
            // screen triggers the message.
            if (SystemParameters.PrimaryScreenWidth < 1366 || SystemParameters.PrimaryScreenHeight < 768)
                mESNotification.ShowInfo(new TextItem("La risoluzione minima delle schermo è 1366x768, le maschere potrebbero visualizzarsi non correttamente"));
        }

        /// <summary>
        /// Returns the current user's UI settings, or a new entity marked Added and stamped with
        /// the current time when none exist, so callers always receive an object.
        /// </summary>
        private UIUserSettings LoadUISettings()
        {
            UIUserSettings userSettings = UserContextCore.Current.UserSettings;
            if (userSettings == null)
            {
                userSettings = new UIUserSettings
                {
                    State = EntityState.Added,
                    LastUpdate = DateTime.Now
                };
            }

            return userSettings;
        }

        /// <summary>
        /// Loads the persisted Navigator settings, creating defaults named Navigator when none are
        /// stored. If loading throws, every stored user setting is deleted, defaults are used and a
        /// warning carries the error message. Finally the left menu mode is set on the dispatcher:
        /// CollapsedMenu true gives Compact, false or null gives Expanded.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                mSettings = Pellarex.EstroAF.Core.UserSettings.Current.Load<NavigatorSettings>("Navigator");

                if (mSettings == null)
                {
                    mSettings = new NavigatorSettings
                    {
                        Name = "Navigator"
                    };
                }
            }
            catch (Exception e)
            {
                mSettings = new NavigatorSettings
                {
                    Name = "Navigator"
                };

                Pellarex.EstroAF.Core.UserSettings.Delete();

                mESNotification?.ShowWarning(new TextItem("Le impostazioni utente sono state rimosse a causa dell'errore: " + e.Message + "."));
            }
            Dispatcher.SafeInvoke(x =>
             {
                 LeftMenu.Mode = mSettings.CollapsedMenu == true ? MenuMode.Compact : MenuMode.Expanded;
                 EnsureLeftMenuMode();
             }, mCancellationToken);
        }

        /// <summary>
        /// Shows the busy indicator and loads the client cache asynchronously. On success the
        /// callback runs before the indicator is hidden; on failure the indicator is hidden, the
        /// exception goes to ShowException and the callback is not run.
        /// </summary>
        private void LoadClientCache(Action callback)
        {
            mDialogHelper.ShowBusyIndicator();

            mNavigatorManager.LoadClientCacheAsync(
            () =>
            {
                callback?.Invoke();

                mDialogHelper.HideBusyIndicator();
            }
            , ex =>
            {
                mDialogHelper.HideBusyIndicator();
                ShowException(ex);
            });
        }

        /// <summary>
        /// Only the first newly selected entry is loaded; a change that only removes a selection
        /// does nothing.
        /// </summary>
        private void LeftMenu_UserSelect(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                MainMenuItem item = e.AddedItems[0] as MainMenuItem;
                if (item != null)
                {
                    mMainMenuHelper.LoadMainMenuItem(item);
                }
            }
        }

        /// <summary>
        /// Dispatches header toolbar commands by the clicked item's CommandParameter string. A
        /// click runs only when a preceding left mouse-down on the toolbar set mMenuItemMouseDown,
        /// which is cleared at once, so each mouse press yields at most one command. Unknown keys
        /// reach the default case and do nothing.
        /// </summary>
        private void HeaderToolbarItemClicked(object sender, RoutedEventArgs e)
        {
            var menu = e.OriginalSource as MenuItem;
            if (menu != null)
            {
                string item = menu.CommandParameter as string;
                if (item != null && mMenuItemMouseDown != null)
                {
                    mMenuItemMouseDown = null;
                    switch (item)
                    {
                        case "DMS_SEARCH":
                            OpenDMSSearchWindow();
                            break;
                        case "DMS_COMPANYDOC":
                            OpenDMSInsertCompanyDocumentWindow();
                            break;
                        case "SCRIPT_BROWSER":
                            ScriptOpenBrowsers();
                            break;
                        case "SCRIPT_ENUM":
                            ScriptOpenEnums();
                            break;
                        case "SCRIPT_MODULE":
                            ScriptOpenModules();
                            break;
                        case "SCRIPT_CARD":
                            ScriptOpenCards();
                            break;
                        case "SCRIPT_MODAL":
                            ScriptOpenModals();
                            break;
                        case "SCRIPT_PRINT":
                            ScriptOpenReports();
                            break;
                        case "LICENSE":
                            OpenLicense();
                            break;
                        // Shows the busy indicator, forces an immediate server read that also
                        // restarts the polling timer, then refreshes the personal home view and
                        // hides the indicator.
                        case "ALERT_REFRESH":
                            mDialogHelper.ShowBusyIndicator();
                            ForceReadRemindersAndNotifications(
                                () =>
                                {
                                    RefreshMyHome();
                                    mDialogHelper.HideBusyIndicator(true);
                                });
                            break;
                        // DismissAllNotifications asks for confirmation and shows its own busy
                        // indicator; this callback refreshes the home view and hides it
                        // afterwards.
                        case "ALERT_DELETEALL":
                            DismissAllNotifications(
                                () =>
                                {
                                    RefreshMyHome();
                                    mDialogHelper.HideBusyIndicator(true);
                                });
                            break;
                        case "DOCS_REFRESH":
                            RefreshMyHome();
                            break;
                        case "DOCS_OPENUSERFOLDER":
                            ShowDocumentsFolder();
                            break;
                        case "DOCS_DELETEUSERFOLDER":
                            ClearDocumentsFolder(
                                () =>
                                {
                                    RefreshMyHome();
                                });
                            break;
                        case "REMINDER_REFRESH":
                            mDialogHelper.ShowBusyIndicator();
                            ForceReadRemindersAndNotifications(
                                () =>
                                {
                                    RefreshMyHome();
                                    mDialogHelper.HideBusyIndicator(true);
                                });
                            break;
                        case "REMINDER_NEW":
                            // These commands act on the view instance the main-menu helper holds
                            // for the given menu key.
                            mMainMenuHelper.GetInstance<MyHomeUC>("MyHome").NewReminder();
                            break;
                        case "REMINDER_DELETE":
                            mMainMenuHelper.GetInstance<MyHomeUC>("MyHome").DeleteCurrentReminder();
                            break;
                        case "DASHBOARD_NEWCUSTOM":
                            mMainMenuHelper.GetInstance<DashboardUC>("Dashboard").NewCustomDashboard();
                            break;
                        case "DASHBOARD_RENAME":
                            mMainMenuHelper.GetInstance<DashboardUC>("Dashboard").RenameCustomDashboard();
                            break;
                        case "HELP_HOME":
                            mMainMenuHelper.GetInstance<ApplicationHelpUC>("Help")?.GoHome();
                            break;
                        case "HELP_BACK":
                            mMainMenuHelper.GetInstance<ApplicationHelpUC>("Help")?.GoBack();
                            break;
                        case "HELP_FORWARD":
                            mMainMenuHelper.GetInstance<ApplicationHelpUC>("Help")?.GoForward();
                            break;
                        case "HELP_RELOAD":
                            mMainMenuHelper.GetInstance<ApplicationHelpUC>("Help")?.Reload();
                            break;
                        case "HELP_PELVOLIN":
                            mMainMenuHelper.GetInstance<ApplicationHelpUC>("Help")?.OpenPelvoLin();
                            break;
                        case "PELVOLIN_HOME":
                            mMainMenuHelper.GetInstance<PelvoLinUC>("PelvoLin")?.GoHome();
                            break;
                        case "PELVOLIN_BACK":
                            mMainMenuHelper.GetInstance<PelvoLinUC>("PelvoLin")?.GoBack();
                            break;
                        case "PELVOLIN_FORWARD":
                            mMainMenuHelper.GetInstance<PelvoLinUC>("PelvoLin")?.GoForward();
                            break;
                        case "PELVOLIN_RELOAD":
                            mMainMenuHelper.GetInstance<PelvoLinUC>("PelvoLin")?.Reload();
                            break;
                        case "PELVOLIN_CREDENTIAL":
                            mMainMenuHelper.GetInstance<PelvoLinUC>("PelvoLin")?.ShowCredential();
                            break;
                        case "SOL_HOME":
                            mMainMenuHelper.GetInstance<ServiziOnlineUC>("ServiziOnline")?.GoHome();
                            break;
                        case "SOL_BACK":
                            mMainMenuHelper.GetInstance<ServiziOnlineUC>("ServiziOnline")?.GoBack();
                            break;
                        case "SOL_FORWARD":
                            mMainMenuHelper.GetInstance<ServiziOnlineUC>("ServiziOnline")?.GoForward();
                            break;
                        case "SOL_RELOAD":
                            mMainMenuHelper.GetInstance<ServiziOnlineUC>("ServiziOnline")?.Reload();
                            break;
                        case "ADDRESSBOOK_REFRESH":
                            mMainMenuHelper.GetInstance<AddressBookUC>("AddressBook")?.Refresh();
                            break;
                        case "ADDRESSBOOK_NEWFREEUSER":
                            // Opens an empty card of the AnagraficheLibere container, with no id
                            // and no extra parameter.
                            mNavigatorManager.ShowCard("AnagraficheLibere", null, null);
                            break;
                        case "FREEDOCUMENT_NEW":
                            mMainMenuHelper.GetInstance<FreeDocumentUC>("FreeDocument")?.NewFolder();
                            break;
                        case "FREEDOCUMENT_UPLOADFILE":
                            mMainMenuHelper.GetInstance<FreeDocumentUC>("FreeDocument")?.UploadFile();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void LeftMenu_MenuModeChanged(object sender, EventArgs e)
        {
            EnsureLeftMenuMode();
        }

        /// <summary>
        /// The version and developer logo panel is collapsed in compact menu mode and visible in
        /// expanded mode; called at load and whenever the menu mode changes.
        /// </summary>
        private void EnsureLeftMenuMode()
        {
            if (LeftMenu.Mode == MenuMode.Compact)
            {
                pnlVersionAndDeveloperLogo.Visibility = Visibility.Collapsed;
            }
            else
            {
                pnlVersionAndDeveloperLogo.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Decides whether the host window may close. During a database upgrade the close is always
        /// cancelled. Otherwise the window is restored and activated so the confirmation can be
        /// seen. With no decision yet and no open forms blocking, the user is asked; on Yes the
        /// window hides, DMS windows close, the application is aborted and DoLogout ends it, and
        /// this close event itself is cancelled.
        /// </summary>
        private void parent_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (mIsUpdatingDB)
            {
                e.Cancel = true;
                return;
            }

            if (mParentWindow.WindowState == WindowState.Minimized)
            {
                mParentWindow.WindowState = WindowState.Normal;
            }

            if (!mParentWindow.IsActive)
            {
                mParentWindow.Activate();
            }

            // The confirmation runs only when activation succeeded; an inactive window falls
            // through with the event's current Cancel value.
            if (mParentWindow.IsActive)
            {
                if (mCanClose == null)
                {
                    if (EstroApplication.Current.CanCloseApplication)
                    {
                        if (UserMessage.Show(new TextItem("L'applicazione verrà chiusa, confermi l'operazione?").Text, UserMessageButton.YesNo) == UserMessageResult.Yes)
                        {
                            mParentWindow.Hide();

                            CloseDMSWindows();

                            EstroApplication.Current.Abort();
                            DoLogout();

                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            e.Cancel = true;
                            mCanClose = null;
                        }
                    }
                    else
                    {
                        // Open forms block closing; the user is told to finish them first and the
                        // close is cancelled.
                        e.Cancel = true;

                        UserMessage.Show(new TextItem("Completare le operazioni sulle maschera aperte prima di chiudere l'applicazione").Text, UserMessageButton.OK);
                    }
                }

                if (mCanClose == true)
                {
                    e.Cancel = false;
                }

                if (mCanClose == false)
                {
                    e.Cancel = true;
                }
            }

            // Only the mCanClose == true path performs the full teardown here: DMS windows,
            // application abort, notification disposal and closing the application.
            if (!e.Cancel)
            {
                if (mCanClose == true)
                {
                    CloseDMSWindows();

                    EstroApplication.Current.Abort();

                    Dispose();

                    EstroApplication.Current.Close(true);
                }
            }
        }

        /// <summary>
        /// Runs after the window has closed: persists geometry and menu state, then releases the
        /// notification surface.
        /// </summary>
        private void parent_Closed(object sender, EventArgs e)
        {
            SaveSettings();

            this.Dispose();
        }

        /// <summary>
        /// Unsubscribes Closing first so that EstroApplication.Current.Close(false) does not
        /// re-enter the confirmation logic, then releases the notification surface and closes the
        /// application.
        /// </summary>
        private void DoLogout()
        {
            mParentWindow.Closing -= parent_Closing;

            this.Dispose();

            EstroApplication.Current.Close(false);
        }

        /// <summary>
        /// Disposes and clears mESNotification; because of the null-conditional, calls after the
        /// first do nothing.
        /// </summary>
        private void Dispose()
        {
            ((IDisposable)mESNotification)?.Dispose();
            mESNotification = null;
        }

        /// <summary>
        /// Writes window size, position, state and menu mode into mSettings and saves it, but only
        /// when the control is inside a window. For the application menu it also stores the
        /// selected area, item and list type; for the personal menu the area is stored empty. Other
        /// selected menu entries keep the previously saved container and item values.
        /// </summary>
        private void SaveSettings()
        {
            if (mSettings != null)
            {
                var window = Window.GetWindow(this);

                if (window != null)
                {
                    mSettings.Height = window.ActualHeight;
                    mSettings.Width = window.ActualWidth;
                    mSettings.Left = window.Left;
                    mSettings.Top = window.Top;

                    // WindowState is stored as its integer value and cast back to WindowState in
                    // PrepareWindowForNavigator.
                    mSettings.WindowState = Convert.ToInt32(window.WindowState);

                    mSettings.CollapsedMenu = LeftMenu.Mode == MenuMode.Compact;

                    if (LeftMenu.SelectedItem != null)
                    {
                        var container = (MainMenuGroups)LeftMenu.ItemsSource;

                        var item = LeftMenu.SelectedItem as MainMenuItem;
                        if (item != null)
                        {
                            switch (item.ID)
                            {
                                case "ApplicationMenu":
                                    mSettings.SelectedContainerName = "ApplicationMenu";

                                    var amUC = mMainMenuHelper.GetInstance<ApplicationMenuUC>("ApplicationMenu");
                                    mSettings.Area = ((AreaInfo)amUC.areaList.SelectedItem)?.Area ?? string.Empty;
                                    mSettings.Item = ((MenuItemConfig)amUC.menuItemList.SelectedItem)?.Name ?? string.Empty;
                                    mSettings.ListType = amUC.menuItemList.ListType;

                                    break;
                                case "MyMenu":
                                    mSettings.SelectedContainerName = "MyMenu";

                                    var mmUC = mMainMenuHelper.GetInstance<MyMenuUC>("MyMenu");
                                    mSettings.Area = string.Empty;
                                    mSettings.Item = ((MenuItemConfig)mmUC.menuItemList.SelectedItem)?.Name ?? string.Empty;
                                    mSettings.ListType = mmUC.menuItemList.ListType;

                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    Pellarex.EstroAF.Core.UserSettings.Current.Save(mSettings);
                }
            }
        }

        /// <summary>
        /// Keeps the header's first column aligned with the left menu. In compact mode the column
        /// is fixed to its current actual width; in expanded mode it follows the menu's actual
        /// width, so a 240-pixel menu gives a 240-pixel column. Width is assigned only when the
        /// values differ.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            if (LeftMenu.Mode == MenuMode.Compact)
            {
                if (headerPanel.ColumnDefinitions[0].ActualWidth != headerPanel.ColumnDefinitions[0].Width.Value)
                {
                    headerPanel.ColumnDefinitions[0].Width = new GridLength(headerPanel.ColumnDefinitions[0].ActualWidth);
                }
            }
            else
            {
                if (headerPanel.ColumnDefinitions[0].ActualWidth != LeftMenu.ActualWidth)
                {
                    headerPanel.ColumnDefinitions[0].Width = new GridLength(LeftMenu.ActualWidth);
                }
            }
        }

        /// <summary>
        /// Menu search results carry the menu item code in ThirdValue; the navigator manager opens
        /// that item.
        /// </summary>
        private void searchMenu_ItemSelected(object sender, ItemSelectedEventArg e)
        {
            try
            {
                var menuItemCode = (string)e.Item.ThirdValue;

                mNavigatorManager.ShowItem(menuItemCode);
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        /// <summary>
        /// Contact search results carry the contact id in ThirdValue and the name of the card to
        /// open in FifthValue.
        /// </summary>
        private void searchContact_ItemSelected(object sender, ItemSelectedEventArg e)
        {
            try
            {
                var idContact = e.Item.ThirdValue;
                string cardName = (string)e.Item.FifthValue;


                mNavigatorManager.ShowCard(cardName, idContact, null);
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        private void badgeAlert_Click(object sender, RoutedEventArgs e)
        {
            OpenAlerts();
        }

        private void badgeReminder_Click(object sender, RoutedEventArgs e)
        {
            OpenReminders();
        }

        /// <summary>
        /// Keyboard shortcuts handled before child controls see the key. During a database upgrade
        /// every key is marked handled. Ctrl+F5 clears the local cache and the server cache and
        /// then reloads the client cache; Ctrl+F6 flushes the working set; Ctrl+F7 forces a full
        /// garbage collection; F3 focuses the menu search. Other keys go to the base
        /// implementation.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (mIsUpdatingDB)
            {
                e.Handled = true;
                base.OnPreviewKeyDown(e);
                return;
            }

            if (e.Key == Key.F5 && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                e.Handled = true;

                Pellarex.EstroAF.Core.CacheManager.Clear();
                // The client cache is reloaded only when the server reports no errors; otherwise
                // the first error message is shown.
                mNavigatorManager.ClearCacheAsync(
                    result =>
                    {
                        if (!result.MessageList.HasErrors)
                        {
                            mDialogHelper.ShowBusyIndicator();

                            mNavigatorManager.LoadClientCacheAsync(() =>
                            {
                                mDialogHelper.HideBusyIndicator();

                                Dispatcher.SafeInvoke(() =>
                                {
                                    mDialogHelper.ShowUserMessage(new TextItem("Cache aggiornata"));
                                }, mCancellationToken);
                            }, ex =>
                            {
                                mDialogHelper.HideBusyIndicator();
                                ShowException(ex);
                            });
                        }
                        else
                        {
                            Dispatcher.SafeInvoke(() =>
                            {
                                mDialogHelper.ShowMessage((TextItem)result.MessageList.First(a => a.Type == MessageType.Error), UserMessageButton.OK, icon: MessageBoxImage.Error);
                            }, mCancellationToken);
                        }
                    },
                    ex =>
                    {
                        ShowException(ex);
                    });
            }
            else if (e.Key == Key.F6 && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                e.Handled = true;

                MemoryHelper.FlushWorkingSet();
                mDialogHelper.ShowUserMessage(new TextItem("Garbage collect e empty working set"));
            }
            else if (e.Key == Key.F7 && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                e.Handled = true;

                // Collect, wait for finalizers, then collect again so objects released by
                // finalizers are reclaimed in the same request.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                mDialogHelper.ShowUserMessage(new TextItem("Garbage collect"));
            }
            else if (e.Key == Key.F3)
            {
                e.Handled = true;

                searchMenu.Focus();
            }
            else
            {
                base.OnPreviewKeyDown(e);
            }
        }

        private void DeveloperLogo_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ProcessHelper.RunProcess("https://www.vendor.example/");
        }

        #region INavigator

        /// <summary>
        /// Entry point called by the navigator manager with the host window. Order matters: the
        /// dialog and menu helpers and the cancellation token must exist before the window is
        /// prepared, the UI wiring is finished and the cache loads. When the login flagged a
        /// pending database upgrade, searches stay disabled and polling starts only after the
        /// upgrade and re-login succeed.
        /// </summary>
        void INavigator.Show(Window parent, UINavigatorManager navigatorManager)
        {
            mParentWindow = parent;

            mNavigatorManager = navigatorManager;

            // The dialog helper hosts dialogs and the busy indicator for this window; most later
            // steps use it, so it is created first.
            mDialogHelper = new DialogHelper(navigatorManager, parent, this, BusyIndicator);

            // The menu helper holds one view instance per menu key; every GetInstance call in this
            // control goes through it.
            mMainMenuHelper = new MainMenuHelper(navigatorManager, mSettings, MainPanel, headerToolbar, ShowException, mDialogHelper);

            mCancellationToken = mNavigatorManager.CancellationToken;
            // Interval in milliseconds is 60000 times the configured minutes, at least 5 minutes;
            // a setting of 10 gives 600000 ms.
            mRemindersAndNotificationsTimer = new System.Timers.Timer(60000 * GetPollingTimerInterval());
            mRemindersAndNotificationsTimer.Elapsed += mRemindersAndNotificationsTimer_Elapsed;

            try
            {
                //va fatto qui prchè se catturata eccezione a prima di questa line di codice (per esempio exception di mancata connessione) non riesce a far acquisire questo callback all'EstroApplications
                mNavigatorManager.OverrideExceptionCallback(ShowException);

                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Stretch;

                PrepareWindowForNavigator(parent);

                FinalizeUIControlInitialization();

                CheckTryAndBuy();

                // Building the menu and restoring the saved selection need the cache, so both run
                // in the success callback, on the dispatcher.
                LoadClientCache(() =>
                {
                    Dispatcher.SafeInvoke(() =>
                    {
                        MainMenuGroups menu = mMainMenuHelper.DefineMainMenu();
                        LeftMenu.ItemsSource = menu;

                        ApplyNavigatorSettings();
                    }, mCancellationToken);
                });

                if (UserContext.Current.ExistData("MustUpdateDB"))
                {
                    Dispatcher.SafeInvoke(() =>
                    {
                        searchMenu.IsEnabled = false;
                        searchContact.IsEnabled = false;
                    }, mCancellationToken);

                    WaitTillUpgradeCompleted(
                        () =>
                        {
                            Dispatcher.SafeInvoke(() =>
                            {
                                searchMenu.IsEnabled = true;
                                searchContact.IsEnabled = true;
                            }, mCancellationToken);
                            StartRemindersAndNotificationsTimer();
                        });

                }
                else
                {
                    StartRemindersAndNotificationsTimer();
                }
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        /// <summary>
        /// Restores menu mode and the selected container. A saved container name of MyMenu selects
        /// the second menu group and any other non-empty name the first, each also restoring the
        /// list type on that container's view. With no saved name, or no settings, the first group
        /// is selected.
        /// </summary>
        private void ApplyNavigatorSettings()
        {
            var itemsSource = (MainMenuGroups)LeftMenu.ItemsSource;

            if (mSettings != null)
            {
                LeftMenu.Mode = mSettings.CollapsedMenu == true ? MenuMode.Compact : MenuMode.Expanded;

                if (!string.IsNullOrEmpty(mSettings.SelectedContainerName))
                {
                    if (mSettings.SelectedContainerName == "MyMenu")
                    {
                        LeftMenu.SelectedItem = itemsSource!.MenuItems[1];
                        mMainMenuHelper.GetInstance<MyMenuUC>("MyMenu").menuItemList.ListType = mSettings.ListType;
                    }
                    else
                    {
                        LeftMenu.SelectedItem = itemsSource!.MenuItems[0];
                        mMainMenuHelper.GetInstance<ApplicationMenuUC>("ApplicationMenu").menuItemList.ListType = mSettings.ListType;
                    }
                }
                else
                {
                    LeftMenu.SelectedItem = itemsSource?.MenuItems[0];
                }
            }
            else
            {
                LeftMenu.SelectedItem = itemsSource?.MenuItems[0];
            }
        }

        /// <summary>
        /// Runs the database version upgrade with the busy indicator in its upgrade form and
        /// mIsUpdatingDB set. On reported errors the user is told and the application is logged
        /// out. On success the user logs in again with the stored token, user info is refreshed and
        /// callback runs. On an exception the flag is cleared and the error shown, and callback is
        /// not called.
        /// </summary>
        private void WaitTillUpgradeCompleted(Action callback)
        {
            mIsUpdatingDB = true;

            Dispatcher.SafeInvoke(() =>
            {
                BusyIndicator.BusyContent = TryFindResource("BusyIndicatorUpgradeContent");

                mDialogHelper.ShowBusyIndicator();
            }, mCancellationToken);

            mNavigatorManager.DoVersionUpgradeAsync(
                resultEntity =>
                {
                    // Only a result whose messages include errors counts as failure; messages
                    // without errors continue on the success path.
                    if (resultEntity.HasMessages && resultEntity.MessageList.HasErrors)
                    {
                        Dispatcher.SafeInvoke(() =>
                        {
                            BusyIndicator.BusyContent = TryFindResource("BusyIndicatorContent");
                            mDialogHelper.HideBusyIndicator(true);
                            mIsUpdatingDB = false;
                            mDialogHelper.ShowMessage(new TextItem("L'aggiornamento non è terminato correttamente, contattare l'assistenza! L'applicazione verrà chiusa."), UserMessageButton.OK, icon: MessageBoxImage.Information
                                , resultCallback: r =>
                            {
                                DoLogout();
                            });
                        }, mCancellationToken);

                        return;
                    }

                    mIsUpdatingDB = false;
                    mDialogHelper.ShowMessage(new TextItem("Aggiornamento terminato."), (Action)null);

                    IUserContext ctx = UserContextCore.Current;

                    // The token stored under MustUpdateDB is decrypted and reused to log in again
                    // with the same tenant, user, database and application date.
                    string token = Base64Helper.Decrypt(Convert.ToString(ctx.GetData("MustUpdateDB"))!);

                    mNavigatorManager.ServiceClient.User.LoginAsync(ctx.IdTenant, ctx.User, token, ctx.DatabaseInfo.DBSource, (DateTime)ctx.GetData("DataApp"),
                        newCtx =>
                        {
                            // The old context reference is dropped once the new login has
                            // succeeded.
                            ctx = null;

                            Dispatcher.SafeInvoke(() =>
                            {
                                loggedUser.ShowUserInfoAndSettings();

                                BusyIndicator.BusyContent = TryFindResource("BusyIndicatorContent");
                                mDialogHelper.HideBusyIndicator();
                            }, mCancellationToken);

                            callback();
                        },
                        ex =>
                        {
                            Dispatcher.SafeInvoke(() => BusyIndicator.BusyContent = TryFindResource("BusyIndicatorContent"), mCancellationToken);

                            mIsUpdatingDB = false;
                            ShowException(ex);
                        });
                },
                ex =>
                {
                    Dispatcher.SafeInvoke(() => BusyIndicator.BusyContent = TryFindResource("BusyIndicatorContent"), mCancellationToken);

                    mIsUpdatingDB = false;
                    ShowException(ex);
                });
        }

        void INavigator.ShowMessage(TextItem text, Action callback)
        {
            mDialogHelper.ShowMessage(text, callback);
        }

        void INavigator.ShowMessage(Exception ex)
        {
            mDialogHelper.ShowException(ex);
        }

        /// <summary>
        /// Turns a message from the manager into a user-defined notification entity with a fixed
        /// IdNotification and shows it as a toast; clicking the toast opens the notification dialog
        /// through NotificationClicked. Error messages get the error type and icon, every other
        /// message type gets Info.
        /// </summary>
        void INavigator.ShowNotification(TextItem title, MessageItem message)
        {
            DateTime today = DateTime.Now;

            var notification = new NotificationUserEntity()
            {
                Category = NotificationCategory.UserDefined,
                CreateDate = today,
                Details = ((TextItem)message).Text,
                IdNotification = -9999,
                NotificationDate = today,
                State = EntityState.Added,
                Type = message.Type == MessageType.Error ? NotificationType.Error : NotificationType.Info,
                Title = title.Text
            };

            NotificationIcons notIcon = notification.Type == NotificationType.Error ? NotificationIcons.Error : NotificationIcons.Info;
            string label = "Clicca per ulteriori dettagli...";
            if (notification.Type == NotificationType.WebLink)
            {
                label = "Visualizza";
            }

            Dispatcher.SafeBeginInvoke(() =>
            {
                mESNotification.ShowInfo(
                    title,
                    new ESNotificationOptions
                    {
                        Icon = ESNotification.GetIcon(notIcon),
                        ClickCallback = NotificationClicked,
                        Context = notification,
                        Detail = null,
                        DetailLabel = label
                    }
                );
            }, mCancellationToken);
        }

        /// <summary>
        /// Detaches both window handlers so a later close neither asks for confirmation nor saves
        /// settings, then releases the notification surface.
        /// </summary>
        void INavigator.Shutdown()
        {
            if (mParentWindow != null)
            {
                mParentWindow.Closing -= parent_Closing;
                mParentWindow.Closed -= parent_Closed;
            }
            this.Dispose();
        }
        #endregion

        #region IWeakEventListener

        /// <summary>
        /// Reapplies themed resources on the dispatcher for theme-change events; returns true for
        /// every manager type.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(ThemeChangedEventManager))
            {
                Dispatcher.SafeInvoke(AssignThemedResources, mCancellationToken);
            }
            return true;
        }

        #endregion IWeakEventListener

        #region Interface IUICommandReceiver

        /// <summary>
        /// Command entry point used by controls and child views. Keys starting with Nvg_ go to
        /// ExecuteNavigatorCommand, keys starting with Script_ go to the script editor wrapper, and
        /// the rest are handled here. Params is an object[] read by position, so callers must pass
        /// arguments in the order each case reads them. A handled command sets Processed; unknown
        /// keys return null with Processed unchanged.
        /// </summary>
        object IUICommandReceiver.Execute(IUICommand command)
        {
            if (command.Key.StartsWith("Nvg_"))
            {
                return ExecuteNavigatorCommand(command);
            }
            else if (command.Key.StartsWith("Script_"))
            {
                return ExecuteScriptCommand(command);
            }

            switch (command.Key)
            {
                // Registration requests are acknowledged without any action.
                case "CtrlRegisterAction":
                    command.Processed = true;
                    return null;
                case "CtrlGetHttpAppServerUrl":
                    command.Processed = true;
                    return mNavigatorManager.ServiceClient.Image.GetHttpAppServerUrl();
                case "Ctrl_Code_GetPagerSource":
                    CodePagerSource ps = new CodePagerSource(mNavigatorManager.ServiceClient.Controls);

                    command.Processed = true;
                    return ps;
                case "Ctrl_Code_DecodeLabelAsync":
                    // Decodes a single description, using a fresh GUID as its label id, and hands
                    // the caller the first table of the returned dictionary.
                    var descriptions = new[] { (string)((object[])command.Params)[0]! };
                    var parameters = new[] { (DataParameters?)((object[])command.Params)[1] };
                    Action<DataTable> callbackDecodeLabel = (Action<DataTable>)((object[])command.Params)[2]!;

                    Action<IDictionary<string, DataTable>> c = (x) => callbackDecodeLabel?.Invoke(x[x.Keys.First()]);
                    var labelId = Guid.NewGuid().ToString();
                    mNavigatorManager.ServiceClient.Controls.ESCodeDecodeLabelsAsync(new[] { labelId }, descriptions, parameters, c, ShowException);

                    command.Processed = true;
                    return null;
                case "Ctrl_Code_ShowBrowserAsync":
                    ShowCodeBrowserAsync((CodeConfig)((object[])command.Params)[0]!,
                        (CodePagerSource)((object[])command.Params)[1]!,
                        (string)((object[])command.Params)[2]!,
                         (Action<DataRow?, bool>)((object[])command.Params)[3]!,
                         (DataParameter?)((object[])command.Params)[4]!
                         , (Action<Exception>)((object[])command.Params)[5]
                    );

                    command.Processed = true;
                    return null;
                case "Ctrl_AutoCompleteAsync":
                    // Auto-complete builds its own CardServiceClient bound to the navigator's
                    // cancellation token instead of using the manager's service client.
                    CardServiceClient client = new CardServiceClient(null, mCancellationToken, null);
                    client.Controls.ESAutoCompleteReadAsync((string)((object[])command.Params)[0]!, (string)((object[])command.Params)[1]!, (DataParameters?)((object[])command.Params)[2]!, (Action<List<AutoCompleteItem>?>)((object[])command.Params)[3]!, exceptionCallback: x => this.ShowException(x));

                    command.Processed = true;
                    return null;
                case "CtrlShowUserMessage1":
                    ShowException(((object[])command.Params)[0] as Exception);
                    command.Processed = true;
                    return null;
                case "CtrlShowUserMessage5":
                    // Params hold the text, the buttons and the result callback; the icon is
                    // always Information.
                    mDialogHelper.ShowMessage(((object[])command.Params)[0] as TextItem, (UserMessageButton)((object[])command.Params)[1]!, MessageBoxImage.Information, ((object[])command.Params)[2] as Action<UserMessageResult>);
                    command.Processed = true;
                    return null;
                case "CtrlGetFormatInfo":
                    var fi = UserContext.Current.FormatInfoList[((object[])command.Params)[0] as string];
                    command.Processed = true;
                    return fi.Clone();
                case "CtrlGetContainerSettings":
                    ContainerSettings cs = new ContainerSettings();
                    cs.CancellationToken = mCancellationToken;
                    cs.FormatInfoList = UserContext.Current.FormatInfoList;
                    command.Processed = true;
                    return cs;
                // Dashboard part data loads from a thread-pool thread. On failure the error is
                // shown and the part callback still runs with nulls, so the caller always receives
                // an answer.
                case "DshLoadData":
                    string partName = (string)((object[])command.Params)[0]!;
                    var dshDataParameters = ((DataParameters)((object[])command.Params)[1]!);
                    Action<DataTable, object?> partCallback = (Action<DataTable, object?>)((object[])command.Params)[2]!;

                    ThreadPoolHelper.QueueUserWorkItem(
                        () =>
                        {
                            mNavigatorManager.ServiceClient.Dashboard.LoadAsync(partName, dshDataParameters, partCallback,
                                exceptionHandler: ex =>
                                {
                                    ShowException(ex);

                                    partCallback(null, null);
                                }
                            );
                        }, mCancellationToken);

                    command.Processed = true;
                    return null;
                // Detail rows are wrapped in a paged source over the dashboard pager before being
                // handed to the caller; on failure the callback receives null.
                case "DshLoadDetail":
                    string partName1 = (string)((object[])command.Params)[0]!;
                    var item = (DataTable)((object[])command.Params)[1]!;
                    Action<IPagerSource> partDetailCallback = (Action<IPagerSource>)((object[])command.Params)[2]!;

                    ThreadPoolHelper.QueueUserWorkItem(
                        () =>
                        {
                            mNavigatorManager.ServiceClient.Dashboard.LoadDetailAsync(
                                partName1,
                                item,
                                tempTable =>
                                {
                                    SimplePagedDataPagerSource pagerSource = new SimplePagedDataPagerSource(mNavigatorManager.ServiceClient.Dashboard.Pager, tempTable);

                                    partDetailCallback(pagerSource);
                                },
                                ex =>
                                {
                                    ShowException(ex);

                                    partDetailCallback(null);
                                }
                            );
                        }, mCancellationToken);

                    command.Processed = true;
                    return null;
                // Lets the user pick a replacement for a dashboard part: loads all available
                // parts, shows the picker, and when one is chosen puts it in the old part's
                // position, flags it as included in the personal area and not chosen by a super
                // user, and saves the dashboard. callbackAddPart gets the new part, or null when
                // nothing is chosen or any step fails.
                case "AddPart":
                    var dashboardConfig = (DashboardConfig)((object[])command.Params)[0]!;
                    var dashboardPart = (DashboardPartConfig?)((object[])command.Params)[1];
                    Action<DashboardPartConfig?> callbackAddPart = (Action<DashboardPartConfig?>)((object[])command.Params)[2]!;
                    mDialogHelper.ShowBusyIndicator();

                    ThreadPoolHelper.QueueUserWorkItem(
                        () =>
                        {
                            mNavigatorManager.ServiceClient.Dashboard.GetAllDashboardPartsAsync(
                                list =>
                                {
                                    Dispatcher.SafeInvoke(() =>
                                    {
                                        mDialogHelper.HideBusyIndicator(true);

                                        DashboardAddPartUC addPart = new DashboardAddPartUC();
                                        addPart.lstDshParts.ItemsSource = list;

                                        mDialogHelper.ShowDialog(addPart,
                                                    (x) =>
                                                    {
                                                        if (addPart.PartConfigSelected != null)
                                                        {
                                                            // Replacing in place keeps the slot order: a part at
                                                            // index 2 is removed and the new one is inserted
                                                            // back at index 2.
                                                            var currentIndex = dashboardConfig.Parts.IndexOf(dashboardPart!);

                                                            dashboardConfig.Parts.Remove(dashboardPart!);

                                                            dashboardConfig.Parts.Insert(currentIndex, addPart.PartConfigSelected);

                                                            addPart.PartConfigSelected.IncludedInPersonalArea = true;
                                                            addPart.PartConfigSelected.ChoosedBySuperUser = false;

                                                            ThreadPoolHelper.QueueUserWorkItem(() =>
                                                            {
                                                                mNavigatorManager.ServiceClient.Dashboard.SaveUserDashboardConfigAsync(dashboardConfig,
                                                                    d =>
                                                                    {
                                                                        Dispatcher.SafeInvoke(() =>
                                                                        {
                                                                            callbackAddPart?.Invoke(addPart.PartConfigSelected);
                                                                        }, mCancellationToken);
                                                                    },
                                                                    ex =>
                                                                    {
                                                                        ShowException(ex);
                                                                        callbackAddPart?.Invoke(null);
                                                                    });
                                                            }, mCancellationToken);
                                                        }
                                                        else
                                                        {
                                                            callbackAddPart?.Invoke(null);
                                                        }

                                                    }, ex =>
                                                    {
                                                        ShowException(ex);
                                                        callbackAddPart?.Invoke(null);
                                                    });
                                    }, mCancellationToken);
                                },
                                ex =>
                                {
                                    ShowException(ex);
                                    callbackAddPart?.Invoke(null);
                                }
                            );
                        }, mCancellationToken);

                    command.Processed = true;
                    return null;
                // The named part is not removed from the list; its fields are blanked, leaving an
                // empty slot in the same position, and the dashboard is saved. Hiding the busy
                // indicator and calling back happen only when a callback was passed.
                case "RemovePart":
                    var dashboardConfig1 = (DashboardConfig)((object[])command.Params)[0]!;
                    string partName2 = (string)((object[])command.Params)[1]!;
                    var callbackRemovePart = (Action?)((object[])command.Params)[2];
                    var dPart = dashboardConfig1.Parts.FirstOrDefault(a => a.Name == partName2);
                    dPart.IDPart = 0;
                    dPart.Name = null;
                    dPart.IsDetailEnabled = false;
                    dPart.Description = string.Empty;
                    dPart.FormatInfoName = string.Empty;

                    mDialogHelper.ShowBusyIndicator();

                    ThreadPoolHelper.QueueUserWorkItem(() =>
                    {
                        mNavigatorManager.ServiceClient.Dashboard.SaveUserDashboardConfigAsync(dashboardConfig1,
                            (ResultEntity newConfig) =>
                            {
                                if (callbackRemovePart != null)
                                {
                                    Dispatcher.SafeInvoke(() =>
                                    {
                                        mDialogHelper.HideBusyIndicator(true);
                                        callbackRemovePart();
                                    }, mCancellationToken);
                                }

                            }, exceptionHandler: null);
                    }, mCancellationToken);

                    command.Processed = true;
                    return null;
                // Deletes a user dashboard by id; the callback receives the service's boolean
                // result on the dispatcher.
                case "RemoveDashboard":
                    int idDashboard = (int)((object[])command.Params)[0]!;
                    var callbackRemoveDashboard = (Action<bool>?)((object[])command.Params)[1];
                    mDialogHelper.ShowBusyIndicator();
                    ThreadPoolHelper.QueueUserWorkItem(() =>
                    {
                        mNavigatorManager.ServiceClient.Dashboard.DeleteUserDashboardAsync(idDashboard,
                            b =>
                            {
                                if (callbackRemoveDashboard != null)
                                {
                                    Dispatcher.SafeInvoke(() =>
                                    {
                                        mDialogHelper.HideBusyIndicator(true);
                                        callbackRemoveDashboard(b);
                                    }, mCancellationToken);
                                }
                            }, exceptionHandler: null);
                    }, mCancellationToken);

                    command.Processed = true;
                    return null;
                // Loads the part's filter values and shows them in a selection dialog. Helper
                // columns for row number, id, selection and temp-table state are removed from the
                // column definitions before display. The callback fires only when the dialog
                // closes with a positive result; on a load error it gets nulls.
                case "SelectPartFilter":
                    var partNameFilter = (string)((object[])command.Params)[0]!;
                    Action<DataParameters?, string?> callbackSelectPartFilter = (Action<DataParameters?, string?>)((object[])command.Params)[1]!;

                    mDialogHelper.ShowBusyIndicator();
                    ThreadPoolHelper.QueueUserWorkItem(() =>
                    {
                        mNavigatorManager.ServiceClient.Dashboard.SelectPartFilterAsync(partNameFilter,
                            (tempTable, filterColumn) =>
                            {
                                SimplePagedDataPagerSource pagerSourceFilter = new SimplePagedDataPagerSource(mNavigatorManager.ServiceClient.Dashboard.Pager, tempTable);

                                ColumnDefinitions definitions = ColumnDefinitionBuilder.CreateDefinitions(((IPagedData)tempTable).DataTable.Columns);
                                if (definitions.ContainsKey("N°"))
                                {
                                    definitions.Remove("N°");
                                }
                                if (definitions.ContainsKey("IdColumn"))
                                {
                                    definitions.Remove("IdColumn");
                                }
                                if (definitions.ContainsKey("IsSelected"))
                                {
                                    definitions.Remove("IsSelected");
                                }
                                if (definitions.ContainsKey("TempTableColumnState"))
                                {
                                    definitions.Remove("TempTableColumnState");
                                }

                                Dispatcher.SafeInvoke(() =>
                                {
                                    mDialogHelper.HideBusyIndicator(true);
                                    var selectFilterUC = new UCDashboardSelectFilter();
                                    selectFilterUC.DialogHelper = mDialogHelper;
                                    selectFilterUC.FilterColumn = filterColumn;
                                    selectFilterUC.lstDshFilter.ColumnDefinitions = definitions;
                                    selectFilterUC.lstDshFilter.PagerSource = pagerSourceFilter;
                                    mDialogHelper.ShowDialog(selectFilterUC,
                                            (x) =>
                                            {
                                                if (callbackSelectPartFilter != null)
                                                {
                                                    if (selectFilterUC.ParentContainer.ChildResult.HasValue)
                                                    {
                                                        if (selectFilterUC.ParentContainer.ChildResult.Value)
                                                        {
                                                            callbackSelectPartFilter(selectFilterUC.Filter, selectFilterUC.FilterLabel);
                                                        }
                                                    }
                                                }
                                            }, ShowException);

                                }, mCancellationToken);
                            }, exceptionHandler: ex =>
                            {
                                ShowException(ex);

                                callbackSelectPartFilter(null, null);
                            }
                        );
                    }, mCancellationToken);

                    command.Processed = true;
                    return null;


                // Opens the card for the container and id, or the already active card, through the
                // navigator manager.
                case "CtrlShowCardOrActiveCard":
                    string containerName = ((object[])command.Params)[0] as string;
                    object id = ((object[])command.Params)[1];
                    mNavigatorManager.ShowCardOrActiveCard(containerName, id);
                    command.Processed = true;
                    return null;
                case "ShowModalAndScriptEditor":
                    string name = ((object[])command.Params)[0] as string;
                    mNavigatorManager.ShowItemAndScriptEditor(name);
                    command.Processed = true;
                    return null;
                // Synchronous input box: the dialog is created on the dispatcher and the calling
                // thread waits on a manual-reset handle that either the close callback or the
                // error callback sets. Returns the typed value only when the user pressed OK,
                // otherwise null.
                case "ShowInputBox":
                    var inputBoxMessage = (TextItem)((object[])command.Params)[0]!;
                    string resultValue = null;

                    EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);

                    Dispatcher.SafeInvoke(() =>
                    {
                        InputBoxUC ibUc = new InputBoxUC();
                        ibUc.Message = inputBoxMessage;

                        mDialogHelper.ShowDialog(ibUc,
                            (x) =>
                            {
                                if (ibUc.Result == UserMessageResult.OK)
                                    resultValue = ibUc.InputValue;
                                ewh.Set();
                            }, ex =>
                            {
                                ShowException(ex);
                                ewh.Set();
                            });
                    }, mCancellationToken);

                    ewh.WaitOne();

                    command.Processed = true;
                    return resultValue;


                // Only the ScriptChooseParent modal is handled here; it reads the item to open
                // from Params[2] and the callback from Params[5]. The callback receives the chosen
                // parent, or null when the dialog result is empty. Any other modal name returns
                // null without setting Processed.
                case "CtrlShowModal":
                    var tmpName = ((object[])command.Params)[0] as string;

                    if (tmpName == "ScriptChooseParent")
                    {
                        Action<object>? scriptChooseParentCallback = (Action<object>)((object[])command.Params)[5]!;
                        string? openItem = (string)((object[])command.Params)[2];

                        ScriptChooseParent scriptChooseParantUc = new ScriptChooseParent();

                        scriptChooseParantUc.ServiceClient = this.mNavigatorManager.ServiceClient.Script;
                        scriptChooseParantUc.OpenItem = openItem;

                        mDialogHelper.ShowDialog(scriptChooseParantUc,
                            (uc) =>
                            {
                                var ctrl = uc as ScriptChooseParent;
                                if (ctrl != null)
                                {
                                    if (!string.IsNullOrEmpty(ctrl.Result))
                                    {
                                        scriptChooseParentCallback?.Invoke(ctrl.Result);
                                        return;
                                    }
                                }
                                scriptChooseParentCallback?.Invoke(null);
                            },
                            ex =>
                            {
                                ShowException(ex);
                            });
                        command.Processed = true;
                        return null;

                    }
                    else
                    { return null; }


                case "ShowUserMessage1":
                    Exception ex1 = (Exception)((object[])command.Params)[0]!;
                    ShowException(ex1);
                    command.Processed = true;
                    return null;
                // Passes container name, id and a third argument from Params straight to the
                // manager, on the dispatcher.
                case "ShowCard":
                    Dispatcher.SafeInvoke(() =>
                    {
                        mNavigatorManager.ShowCard(((object[])command.Params)[0].ToString(), ((object[])command.Params)[1], ((object[])command.Params)[2]);
                    }, mCancellationToken);
                    command.Processed = true;
                    return null;
                // Synchronous modal: shows the busy indicator, opens the modal on the dispatcher
                // and blocks until its result or error callback sets the handle. Any error, from
                // the callback or from the dispatch, is rethrown as StopCallingThreadException;
                // otherwise the modal's result is returned.
                case "ShowModal":

                    EventWaitHandle ewhModal = new EventWaitHandle(false, EventResetMode.ManualReset);
                    object? result = null;
                    Exception? lastException = null;
                    try
                    {
                        Dispatcher.SafeInvoke(() =>
                        {
                            mDialogHelper.ShowBusyIndicator(true, false);
                            mNavigatorManager.ShowModal(((object[])command.Params)[0].ToString(), ((object[])command.Params)[1] as AbstractModalEntity, ((object[])command.Params)[2],
                                (GenericParamEntity?)((object[])command.Params)[3],
                                (bool)((object[])command.Params)[4],
                                r =>
                                {
                                    result = r;
                                    mDialogHelper.HideBusyIndicator();
                                    ewhModal.Set();
                                }, ex =>
                                {
                                    lastException = ex;
                                    mDialogHelper.HideBusyIndicator();
                                    ewhModal.Set();
                                });
                        }, mCancellationToken);

                        ewhModal.WaitOne();
                    }
                    catch (Exception ex)
                    {
                        lastException = ex;
                        ewhModal.Set();
                    }

                    if (lastException != null)
                    {
                        throw new StopCallingThreadException(lastException!);
                    }

                    command.Processed = true;
                    return result;
                // The client command is built on the calling thread and Processed is set before
                // the work is queued, so the command returns null at once. The quick-insert
                // invoker chosen by code runs on the thread pool and delivers its result through
                // the callback in Params[2]; on an exception the error is shown and the callback
                // is not called.
                case "Ctrl_QuickInsertValue":
                    ClientCommand quickInsertClientCommand = CreateClientCommand();

                    command.Processed = true;

                    ThreadPoolHelper.QueueUserWorkItem(cmd =>
                    {
                        var cmdParams = (object[])cmd!;
                        string containerKey = (string)cmdParams[0]!;
                        string code = (string)cmdParams[1]!;
                        var callback = (Action<QuickInsertResult>)cmdParams[2]!;

                        try
                        {
                            var quickInsertResult = QuickInsertInvokerProvider.Create(code).Show(containerKey, quickInsertClientCommand);
                            callback?.Invoke(quickInsertResult);
                        }
                        catch (Exception ex)
                        {
                            ShowException(ex);
                        }
                    }, mCancellationToken, command.Params);

                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Handles Nvg_ commands for reminders, notifications, login, UI settings, two-factor
        /// authentication and mail, each reading its positional Params and forwarding to the
        /// matching private method. Only Nvg_GetReminders, Nvg_GetNotifications and
        /// Nvg_CreateClientCommand return a value; every other case returns null. The two list
        /// getters return the stored lists, which each poll replaces rather than modifies.
        /// </summary>
        private object ExecuteNavigatorCommand(IUICommand command)
        {
            switch (command.Key)
            {
                case "Nvg_RefreshMyMenu":
                    RefreshMyMenu();
                    command.Processed = true;
                    break;
                case "Nvg_GetReminders":
                    command.Processed = true;
                    return mReminders;
                case "Nvg_GetNotifications":
                    command.Processed = true;
                    return mNotifications;
                case "Nvg_ShowReminder":
                    var userReminder = (UserReminder)((object[])command.Params)[0]!;
                    Action callbackFuncUR = (Action)((object[])command.Params)[1]!;

                    ShowReminder(userReminder, callbackFuncUR);
                    command.Processed = true;
                    break;
                case "Nvg_ShowNotification":
                    var notification = (NotificationUserEntity)((object[])command.Params)[0]!;
                    Action callbackFuncNN = (Action)((object[])command.Params)[1]!;

                    ShowNotification(notification, callbackFuncNN);
                    command.Processed = true;
                    break;
                // Stops polling until something restarts it, such as a forced read, which restarts
                // the timer when it completes.
                case "Nvg_StopReadRemindersAndNotificationsTimer":
                    StopRemindersAndNotificationsTimer();
                    command.Processed = true;
                    break;
                case "Nvg_ForceReadRemindersAndNotifications":
                    Action callbackForceRRAN = (Action)((object[])command.Params)[0]!;

                    ForceReadRemindersAndNotifications(callbackForceRRAN);

                    command.Processed = true;
                    break;
                case "Nvg_DismissReminder":
                    var userRem = (UserReminder)((object[])command.Params)[0]!;
                    Action callbackFuncDR = (Action)((object[])command.Params)[1]!;

                    DismissReminder(userRem, callbackFuncDR);

                    command.Processed = true;
                    break;
                case "Nvg_DismissAllReminders":
                    Action callbackFuncADR = (Action)((object[])command.Params)[0]!;
                    DismissAllReminders(callbackFuncADR);

                    command.Processed = true;
                    break;
                case "Nvg_DismissNotification":
                    var notif = (NotificationUserEntity)((object[])command.Params)[0]!;
                    Action callbackFuncDN = (Action)((object[])command.Params)[1]!;

                    DismissNotification(notif, callbackFuncDN);

                    command.Processed = true;
                    break;
                case "Nvg_CreateClientCommand":
                    ClientCommand cmd = CreateClientCommand();

                    command.Processed = true;
                    return cmd;
                case "Nvg_NewReminder":
                    var date = (DateTime)((object[])command.Params)[0]!;
                    var callback = (Action<UserReminder>)((object[])command.Params)[1]!;
                    NewReminder(date, callback);

                    command.Processed = true;
                    break;
                case "Nvg_UpdateReminder":
                    var pReminder = (UserReminder)((object[])command.Params)[0]!;
                    Action callbackFuncUdR = (Action)((object[])command.Params)[1]!;
                    UpdateReminder(pReminder, callbackFuncUdR);

                    command.Processed = true;
                    break;
                case "Nvg_ExecuteLogin":
                    Action cbEL = (Action)((object[])command.Params)[0]!;
                    ExecuteLogin(cbEL);
                    command.Processed = true;
                    break;
                case "Nvg_UpdateUISettings":
                    var usSett = (UIUserSettings)((object[])command.Params)[0]!;
                    Action callbackFuncSu = (Action)((object[])command.Params)[1]!;
                    UpdateUISettings(usSett, callbackFuncSu);

                    command.Processed = true;
                    break;
                case "Nvg_ToggleTFA":
                    bool was = (bool)((object[])command.Params)[0]!;
                    Action<bool> cb1 = (Action<bool>)((object[])command.Params)[1]!;
                    Action cb2 = (Action)((object[])command.Params)[2]!;
                    ToggleTFA(was, cb1, cb2);

                    command.Processed = true;
                    break;
                case "Nvg_SendMail":
                    string itemName = (string)((object[])command.Params)[0]!;
                    AbstractBindableEntity entity = (AbstractBindableEntity)((object[])command.Params)[1]!;
                    Action<Action<string>>? getFilePath = (Action<Action<string>>?)((object[])command.Params)[2]!;
                    Func<SendBaseMailDialogParameters>? baseMailComposition = (Func<SendBaseMailDialogParameters>)((object[])command.Params)[3]!;
                    Action<EMailEntity>? mailComposition = (Action<EMailEntity>)((object[])command.Params)[4]!;
                    Action callbackMail = (Action)((object[])command.Params)[5]!;


                    SendMail(itemName, entity, getFilePath, baseMailComposition, mailComposition, callbackMail);

                    command.Processed = true;
                    break;
                default:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Shows a code lookup list as a dialog owned by the host window and sized from it, with
        /// column configuration disabled and the given value preselected. The callback gets (null,
        /// true) when nothing was selected and (row, false) otherwise. When keyboard focus was on a
        /// bound control as the dialog opened, focus returns to it after closing.
        /// </summary>
        private void ShowCodeBrowserAsync(CodeConfig codeConfig, CodePagerSource pagerSource, string description,
            Action<DataRow?, bool> callback, DataParameter? valueToSelect, Action<Exception> exceptionCallback)
        {
            Dispatcher.SafeInvoke(() =>
            {
                CodeViewList cvl = new CodeViewList();
                cvl.Owner = mParentWindow;
                cvl.ValueToSelect = valueToSelect;
                cvl.CodeConfig = codeConfig;
                cvl.PagerSource = pagerSource;
                cvl.PredictSize(mParentWindow);

                cvl.EnabledColumnConfiguration = false;

                IInputElement? focusAtClose = null;
                IControlBinding? cB = Keyboard.FocusedElement as IControlBinding;
                if (cB != null)
                {
                    focusAtClose = cB as IInputElement;
                }

                mDialogHelper.ShowDialog(cvl,
                (x) =>
                {
                    cvl.Owner = null;
                    if (cvl.SelectedRow == null)
                    {
                        callback.Invoke(null, true);
                    }
                    else
                    {
                        callback.Invoke(cvl.SelectedRow, false);
                    }

                    if (focusAtClose != null)
                    {
                        FocusManager.SetFocusedElement(this, focusAtClose);
                    }
                }, exceptionCallback: exceptionCallback);
            }, mCancellationToken);
        }

        /// <summary>
        /// ClientCommand has a non-public constructor taking an invoker, so it is created through
        /// reflection with a UICommandInvoker built for this control.
        /// </summary>
        private ClientCommand CreateClientCommand()
        {
            UICommandInvoker invoker = UICommandInvokerFactory.Create(this);
            return (ClientCommand)Activator.CreateInstance(
            typeof(ClientCommand),
            BindingFlags.NonPublic | BindingFlags.Instance,
            null,
            new object[] { invoker },
            System.Globalization.CultureInfo.CurrentCulture);
        }

        #endregion Interface IUICommandReceiver

        #region Menu manager

        /// <summary>
        /// Each Refresh method runs on the dispatcher and does nothing when the menu helper holds
        /// no instance for its key.
        /// </summary>
        private void RefreshApplicationMenu()
        {
            Dispatcher.SafeInvoke(() =>
            {
                mMainMenuHelper.GetInstance<ApplicationMenuUC>("ApplicationMenu")?.Refresh();
            }, mCancellationToken);
        }

        private void RefreshMyMenu()
        {
            Dispatcher.SafeInvoke(() =>
            {
                mMainMenuHelper.GetInstance<MyMenuUC>("MyMenu")?.Refresh();
            }, mCancellationToken);
        }

        public void RefreshMyHome()
        {
            Dispatcher.SafeInvoke(() =>
            {
                mMainMenuHelper.GetInstance<MyHomeUC>("MyHome")?.Refresh();
            }, mCancellationToken);
        }

        private void RefreshRemindersInMyHome()
        {
            Dispatcher.SafeInvoke(() =>
            {
                mMainMenuHelper.GetInstance<MyHomeUC>("MyHome")?.RefreshReminders();
            }, mCancellationToken);
        }

        private void RefreshDashboard()
        {
            Dispatcher.SafeInvoke(() =>
            {
                mMainMenuHelper.GetInstance<DashboardUC>("Dashboard")?.Refresh();
            }, mCancellationToken);
        }

        /// <summary>
        /// For this web view, refreshing means navigating back to its home page.
        /// </summary>
        private void RefreshPelvoLin()
        {
            Dispatcher.SafeInvoke(() =>
            {
                mMainMenuHelper.GetInstance<PelvoLinUC>("PelvoLin")?.GoHome();
            }, mCancellationToken);
        }

        private void RefreshFreeDocuments()
        {
            Dispatcher.SafeInvoke(() =>
            {
                mMainMenuHelper.GetInstance<FreeDocumentUC>("FreeDocument")?.Refresh();
            }, mCancellationToken);
        }

        public void RefreshAddressBook()
        {
            Dispatcher.SafeInvoke(() =>
            {
                mMainMenuHelper.GetInstance<AddressBookUC>("AddressBook")?.Refresh();
            }, mCancellationToken);
        }

        /// <summary>
        /// Reads the polling interval in minutes. Missing, non-numeric or smaller values fall back
        /// to 5: "3" or "abc" give 5, "12" gives 12.
        /// </summary>
        private double GetPollingTimerInterval()
        {
            string min = ConfigurationManager.AppSettings["ReminderAndAlertTimer"];
            int value = 0;
            if (int.TryParse(min, out var result))
            {
                value = result;
            }

            return Math.Max(5, value);
        }
        #endregion Menu manager

        #region Reminder and Notification Manager

        /// <summary>
        /// Toast click handler: a notification context opens the notification dialog and closes the
        /// toast; any other context switches the left menu to the personal home view.
        /// </summary>
        private void NotificationClicked(ESNotificationMessageArg arg)
        {
            NotificationUserEntity notification = arg.Context as NotificationUserEntity;
            if (notification != null)
            {
                ShowNotification(notification, null);
                arg.CloseNotification = true;
            }
            else
            {
                LeftMenu.SelectedItem = mMainMenuHelper.GetInstance<MyHomeUC>("MyHome");
            }
        }

        /// <summary>
        /// Selects the MyHome group and switches that view to its reminders tab; does nothing
        /// before the menu has been built. OpenAlerts below does the same for the alerts tab.
        /// </summary>
        private void OpenReminders()
        {
            var itemsSource = LeftMenu.ItemsSource as MainMenuGroups;
            if (itemsSource != null)
            {
                LeftMenu.SelectedItem = itemsSource.Get("MyHome");
                mMainMenuHelper.GetInstance<MyHomeUC>("MyHome").ShowReminders();
            }
        }

        private void OpenAlerts()
        {
            var itemsSource = LeftMenu.ItemsSource as MainMenuGroups;
            if (itemsSource != null)
            {
                LeftMenu.SelectedItem = itemsSource.Get("MyHome");
                mMainMenuHelper.GetInstance<MyHomeUC>("MyHome").ShowAlerts();
            }
        }

        /// <summary>
        /// The first call reads immediately and that read restarts the timer when done; later calls
        /// only start the timer, so their first read waits a full interval.
        /// </summary>
        private void StartRemindersAndNotificationsTimer()
        {
            if (mIsFirstRemindersAndNotificationsTimerStart)
            {
                ForceReadRemindersAndNotifications();
            }
            else
                mRemindersAndNotificationsTimer.Start();

            mIsFirstRemindersAndNotificationsTimerStart = false;
        }

        private void StopRemindersAndNotificationsTimer()
        {
            mRemindersAndNotificationsTimer.Stop();
        }

        private void mRemindersAndNotificationsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ForceReadRemindersAndNotifications();
        }

        /// <summary>
        /// The timer is stopped during the read so polls never overlap, and restarted only when the
        /// read chain calls back; callback runs after the restart.
        /// </summary>
        private void ForceReadRemindersAndNotifications(Action callback = null)
        {
            mRemindersAndNotificationsTimer.Stop();

            ReadExpiredRemindersAndNotificationsCore(
            () =>
            {
                mRemindersAndNotificationsTimer.Start();
                callback?.Invoke();
            }
            );
        }

        /// <summary>
        /// Reads from a thread-pool thread, then updates reminders and afterwards notifications
        /// before calling endCallback. A null result skips both updates; an error is shown and
        /// endCallback still runs. When the user is not logged in nothing is read and endCallback
        /// is not called, so the timer stays stopped.
        /// </summary>
        private void ReadExpiredRemindersAndNotificationsCore(Action endCallback)
        {
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                if (mNavigatorManager.ServiceClient.IsUserLogged)
                {
                    mNavigatorManager.ServiceClient.User.ReadReminderAndNotificationsAsync(
                        reminderAndNotifications =>
                        {
                            if (reminderAndNotifications != null)
                            {
                                UpdateUIReminders(reminderAndNotifications.Reminders,
                                    () =>
                                    {
                                        UpdateUINotifications(reminderAndNotifications.Notifications,
                                            () =>
                                            {
                                                endCallback?.Invoke();
                                            }
                                        );
                                    }
                                );
                            }
                            else
                            {
                                endCallback?.Invoke();
                            }
                        },
                        e =>
                        {
                            ShowException(e);
                            endCallback?.Invoke();
                        });
                }
            }, mCancellationToken);
        }

        /// <summary>
        /// Opens the reminder dialog bound to the given entity; callback runs when the dialog
        /// closes, not on error.
        /// </summary>
        private void ShowReminder(UserReminder userReminder, Action callback)
        {
            Dispatcher.SafeInvoke(() =>
            {
                UserReminderUC reminderUC = new UserReminderUC
                {
                    DataContext = userReminder,
                    DialogHelper = mDialogHelper
                };

                mDialogHelper.ShowDialog(reminderUC,
                    uc =>
                    {
                        callback?.Invoke();
                    },
                    ex =>
                    {
                        ShowException(ex);
                    });
            }, mCancellationToken);
        }

        /// <summary>
        /// A WebLink notification opens its link through ProcessHelper without a dialog; any other
        /// type opens the notification dialog. The callback runs in both cases.
        /// </summary>
        private void ShowNotification(NotificationUserEntity notification, Action callback)
        {
            mParentWindow.Dispatcher.SafeInvoke(() =>
            {
                NotificationUC notificationUC = new NotificationUC
                {
                    DataContext = notification
                };

                if (notification.Type == NotificationType.WebLink)
                {
                    ProcessHelper.RunProcess(notification.WebLink);
                    callback?.Invoke();
                    return;
                }

                mDialogHelper.ShowDialog(notificationUC,
                    uc =>
                    {
                        callback?.Invoke();
                    });
            }, mCancellationToken);
        }

        /// <summary>
        /// Runs on the dispatcher. On the first update, when no previous list exists, every expired
        /// reminder goes to the expired-reminders dialog; afterwards only reminders whose ID was
        /// present before as not expired and now is expired. If reminder 7 was pending at the last
        /// poll and is expired now it is shown; if it was already expired it is not shown again.
        /// The badge then shows the total count, the stored list is replaced and the home view
        /// refreshed.
        /// </summary>
        private void UpdateUIReminders(List<UserReminder> userReminders, Action callback)
        {
            Dispatcher.SafeInvoke((x) =>
            {
                List<UserReminder> newItems = x;
                List<UserReminder> oldItems = mReminders?.ToList() ?? new List<UserReminder>();
                List<UserReminder> deletedItems = new List<UserReminder>();

                if (oldItems.Count == 0)
                {
                    deletedItems.AddRange(newItems.Where(a => a.Expired));
                }
                else
                {
                    deletedItems.AddRange(newItems.Join(oldItems, a => a.ID, b => b.ID,
                                                (c, d) => new { NewVersion = c, OldVersion = d })
                                                .Where(b => b.NewVersion.Expired && !b.OldVersion.Expired)
                                                .Select(y => y.NewVersion));
                }

                if (deletedItems.Count > 0)
                {
                    UserReminderExpiredUC ucExpired = new UserReminderExpiredUC();
                    ucExpired.NavigatorManager = mNavigatorManager;
                    ucExpired.DialogHelper = mDialogHelper;

                    ucExpired.SetReminders(deletedItems);
                    mDialogHelper.ShowDialog(ucExpired);
                }

                badgeReminder.Count = newItems.Count;

                mReminders = newItems;

                RefreshRemindersInMyHome();

                callback?.Invoke();
            }, userReminders, mCancellationToken);
        }

        /// <summary>
        /// Finds notifications not present in the previous poll, matched by IdNotification, stores
        /// the full new list, and raises a toast for each new one not yet marked Notified; the
        /// alert badge shows that count. With previous ids {1,2} and incoming {2,3}, only 3 can
        /// raise a toast. A null list does nothing, callback included, and exceptions are shown.
        /// </summary>
        private void UpdateUINotifications(List<NotificationUserEntity> notifications, Action callback)
        {
            try
            {
                if (notifications != null)
                {
                    List<NotificationUserEntity> newItems = notifications;

                    List<NotificationUserEntity> mergedItems = mNotifications.Join(notifications, a => a.IdNotification, b => b.IdNotification,
                                               (c, d) => d).ToList();

                    if (mergedItems.Count > 0)
                    {
                        newItems = notifications.Except(mergedItems).ToList();
                    }

                    mNotifications = notifications;

                    List<NotificationUserEntity> notShown = newItems.Where(a => !a.Notified).ToList();

                    badgeAlert.Count = notShown.Count;

                    foreach (NotificationUserEntity nu in notShown)
                    {
                        TextItem title = new TextItem(nu.Title);
                        TextItem ti = new TextItem("Visionare l'area personale per i dettagli");
                        // Detail text defaults to a pointer to the personal area when the
                        // notification has no details of its own.
                        string detailString = ti.Text;
                        if (!string.IsNullOrWhiteSpace(nu.Details))
                        {
                            detailString = nu.Details;
                        }

                        NotificationIcons notIcon = NotificationIcons.Info;
                        switch (nu.Type)
                        {
                            case NotificationType.Warning:
                                notIcon = NotificationIcons.Warning;
                                break;
                            case NotificationType.Error:
                                notIcon = NotificationIcons.Error;
                                break;
                            case NotificationType.Info:
                                notIcon = NotificationIcons.Info;
                                break;
                            case NotificationType.WebLink:
                                notIcon = NotificationIcons.WebLink;
                                break;
                            default:
                                break;
                        }

                        // Each iteration's nu is captured separately, so every toast carries its
                        // own entity as context.
                        Dispatcher.SafeInvoke(() =>
                        {
                            mESNotification?.ShowInfo(
                                title,
                                new ESNotificationOptions
                                {
                                    Icon = ESNotification.GetIcon(notIcon),
                                    ClickCallback = NotificationClicked,
                                    Context = nu,
                                    Detail = detailString,
                                    DetailLabel = nu?.Type == NotificationType.WebLink ? "Visualizza" : "Clicca per ulteriori dettagli..."
                                }
                            );
                        }, mCancellationToken);
                    }

                    callback?.Invoke();
                }
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        /// <summary>
        /// Marks the reminder Deleted and sends it through UpdateReminder, so deletion uses the
        /// same server call and error handling as edits.
        /// </summary>
        private void DismissReminder(UserReminder userReminder, Action callback)
        {
            userReminder.State = EntityState.Deleted;

            UpdateReminder(userReminder, callback);
        }

        /// <summary>
        /// Deletes expired and read reminders on the server, then passes the returned list to
        /// UpdateUIReminders, which updates the badge and stored list before calling callback.
        /// </summary>
        private void DismissAllReminders(Action callback)
        {
            mDialogHelper.ShowBusyIndicator();
            try
            {
                mNavigatorManager.ServiceClient.User.DeleteExpiredAndReadReminderAsync(
                list =>
                {
                    Dispatcher.SafeInvoke(() =>
                    {
                        mDialogHelper.HideBusyIndicator(true);

                        UpdateUIReminders(list, callback);
                    }, mNavigatorManager.CancellationToken);
                },
                ex =>
                {
                    Dispatcher.SafeInvoke(() =>
                    {
                        mDialogHelper.HideBusyIndicator(true);

                        ShowException(ex);
                    }, mNavigatorManager.CancellationToken);
                });
            }
            catch (Exception e)
            {
                mDialogHelper.HideBusyIndicator(true);
                ShowException(e);
            }
        }

        /// <summary>
        /// Dismisses one notification on the server and redraws the notifications from the returned
        /// list; a null list leaves the UI and the callback untouched.
        /// </summary>
        private void DismissNotification(NotificationUserEntity notification, Action callback)
        {
            mDialogHelper.ShowBusyIndicator();

            if (mNavigatorManager.ServiceClient.IsUserLogged)
            {
                mNavigatorManager.ServiceClient.User.DismissNotification(
                   notification,
                   n =>
                   {
                       if (n != null)
                       {
                           Dispatcher.SafeInvoke(() =>
                           {
                               UpdateUINotifications(n ?? new List<NotificationUserEntity>(), callback);
                           }, mCancellationToken);
                       }

                       mDialogHelper.HideBusyIndicator(true);
                   },
                    ex =>
                    {
                        mDialogHelper.HideBusyIndicator(true);
                        ShowException(ex);
                    }
                );
            }
        }

        /// <summary>
        /// Asks for confirmation first; only on Yes does it show the busy indicator, dismiss all
        /// notifications on the server and redraw from the returned list.
        /// </summary>
        private void DismissAllNotifications(Action callback)
        {
            EstroHelper.GetRepositoryPath();

            mDialogHelper.ShowMessage(new TextItem("Sei sicuro di voler eliminare tutte le notifiche?"), UserMessageButton.YesNo, MessageBoxImage.Question, qResult =>
            {
                if (qResult == UserMessageResult.Yes)
                {
                    mDialogHelper.ShowBusyIndicator();

                    if (mNavigatorManager.ServiceClient.IsUserLogged)
                    {
                        mNavigatorManager.ServiceClient.User.DismissAllNotification(
                            n =>
                            {
                                if (n != null)
                                {
                                    Dispatcher.SafeInvoke(() =>
                                    {
                                        UpdateUINotifications(n ?? new List<NotificationUserEntity>(), callback);
                                    }, mCancellationToken);
                                }

                                mDialogHelper.HideBusyIndicator(true);
                            },
                            ex =>
                            {
                                mDialogHelper.HideBusyIndicator(true);
                                ShowException(ex);
                            }
                        );
                    }
                }
            });
        }

        /// <summary>
        /// Prepares a new reminder for the current user and tenant, due five minutes after the
        /// given date (10:00 gives 10:05), and opens it in the reminder dialog. After the dialog
        /// closes it is marked Unchanged and passed to callback.
        /// </summary>
        private void NewReminder(DateTime date, Action<UserReminder> callback)
        {
            var newItem = new UserReminder
            {
                State = EntityState.Added,
                UserName = UserContext.Current.User,
                LastUpdate = DateTime.Now,
                IDTenant = ((IUserContext)UserContext.Current).IdTenant,
                ReminderAt = date.AddMinutes(5),
                Receiver = UserContext.Current.User
            };
            ShowReminder(newItem,
                () =>
                {
                    newItem.State = EntityState.Unchanged;
                    callback?.Invoke(newItem);
                });
        }

        /// <summary>
        /// Sends the reminder to the server. On success callback runs; a result with errors shows
        /// its first message under an error title instead. Exceptions, thrown at once or reported
        /// later, hide the busy indicator and are shown.
        /// </summary>
        private void UpdateReminder(UserReminder userReminder, Action callback)
        {
            mDialogHelper.ShowBusyIndicator();
            try
            {
                mNavigatorManager.ServiceClient.User.UpdateReminderAsync(userReminder,
                r =>
                {
                    Dispatcher.SafeInvoke(() =>
                    {
                        mDialogHelper.HideBusyIndicator(true);
                        if (r.MessageList.HasErrors)
                        {
                            mDialogHelper.ShowUserMessage((TextItem)r.MessageList[0], new TextItem("Errore"));
                        }
                        else
                        {
                            callback?.Invoke();
                        }
                    }, mNavigatorManager.CancellationToken);
                },
                ex =>
                {
                    Dispatcher.SafeInvoke(() =>
                    {
                        mDialogHelper.HideBusyIndicator(true);

                        ShowException(ex);
                    }, mNavigatorManager.CancellationToken);
                });
            }
            catch (Exception e)
            {
                mDialogHelper.HideBusyIndicator(true);
                ShowException(e);
            }
        }

        #endregion

        #region Script Editor

        /// <summary>
        /// Each script editor opener registers the designer components on first use, then creates a
        /// DesignerWindowManager that resolves through the same key and opens the matching editor.
        /// </summary>
        private void ScriptOpenBrowsers()
        {
            InitScriptWrapperIfNotInitialized();

            DesignerWindowManager designerManager = new DesignerWindowManager(ScriptResolveComponentKey);

            designerManager.ShowViewName(null, false);
        }

        private void ScriptOpenCards()
        {
            InitScriptWrapperIfNotInitialized();

            DesignerWindowManager designerManager = new DesignerWindowManager(ScriptResolveComponentKey);

            designerManager.ShowCard(this);
        }

        private void ScriptOpenEnums()
        {
            InitScriptWrapperIfNotInitialized();

            DesignerWindowManager designerManager = new DesignerWindowManager(ScriptResolveComponentKey);

            designerManager.ShowEnum(null);
        }

        private void ScriptOpenModals()
        {
            InitScriptWrapperIfNotInitialized();

            DesignerWindowManager designerManager = new DesignerWindowManager(ScriptResolveComponentKey);

            designerManager.ShowModal();
        }

        private void ScriptOpenModules()
        {
            InitScriptWrapperIfNotInitialized();
            DesignerWindowManager designerManager = new DesignerWindowManager(ScriptResolveComponentKey);
            designerManager.ShowModules();
        }

        private void ScriptOpenReports()
        {
            InitScriptWrapperIfNotInitialized();

            DesignerWindowManager designerManager = new DesignerWindowManager(ScriptResolveComponentKey);

            designerManager.ShowReport(this);
        }

        /// <summary>
        /// Script_ commands need the designer registrations and the wrapper, so both are created on
        /// first use.
        /// </summary>
        private object ExecuteScriptCommand(IUICommand command)
        {
            InitScriptWrapperIfNotInitialized();

            return mScriptEditorWrapper.Execute(command);
        }

        /// <summary>
        /// On first use only, registers the designer's selection windows and editor services under
        /// ScriptResolveComponentKey, with ServicesContructorParameters supplying constructor
        /// arguments, then creates the wrapper. A non-null mScriptEditorWrapper marks the
        /// registration as done.
        /// </summary>
        private void InitScriptWrapperIfNotInitialized()
        {
            if (mScriptEditorWrapper == null)
            {
                EstroAFDesignerContext.Current.Register(Component.For<IViewNameEditor>().ImplementedBy<ViewNameService>(ServicesContructorParameters), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IUIViewNameEditor>().ImplementedBy<SelectViewNameWindow>(), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<ITestSQLEditor>().ImplementedBy<TestSQLEditorService>(ServicesContructorParameters), ScriptResolveComponentKey); //test Sql

                EstroAFDesignerContext.Current.Register(Component.For<ISelectCardService>().ImplementedBy<SelectCardService>(ServicesContructorParameters), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IUISelectCardItemName>().ImplementedBy<SelectCardItemWindow>(), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IUIEnumEditor>().ImplementedBy<SelectEnumNameWindow>(), ScriptResolveComponentKey);
                EstroAFDesignerContext.Current.Register(Component.For<IEnumEditor>().ImplementedBy<EnumNameService>(ServicesContructorParameters), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IUIModalEditor>().ImplementedBy<SelectModalItemWindow>(), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IModalEditor>().ImplementedBy<ModalItemService>(ServicesContructorParameters), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IUIModulesEditor>().ImplementedBy<SelectModuleItemWindow>(), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IModuleEditor>().ImplementedBy<ModuleVBScriptService>(ServicesContructorParameters), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IUIScriptCardEditor>().ImplementedBy<SelectScriptCardItemWindow>(ServicesContructorParameters), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IScriptCardEditor>().ImplementedBy<ScriptCardItemService>(ServicesContructorParameters), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IUIScriptReportEditor>().ImplementedBy<SelectScriptReportItemWindow>(ServicesContructorParameters), ScriptResolveComponentKey);

                EstroAFDesignerContext.Current.Register(Component.For<IScriptReportEditor>().ImplementedBy<ScriptReportItemService>(ServicesContructorParameters), ScriptResolveComponentKey);

                mScriptEditorWrapper = new ScriptEditorWrapper(this, mNavigatorManager.ServiceClient.Script, mNavigatorManager.CancellationToken);
            }
        }

        /// <summary>
        /// Constructor argument factory for the registered services: each listed service type
        /// receives this control as its single argument, and any other type gets null.
        /// </summary>
        private object[] ServicesContructorParameters(System.Type serviceType)
        {
            if (serviceType == typeof(ViewNameService))
            {
                return new object[] { this };
            }

            if (serviceType == typeof(TestSQLEditorService))
            {
                return new object[] { this };
            }

            if (serviceType == typeof(EnumNameService))
            {
                return new object[] { this };
            }

            if (serviceType == typeof(SelectCardService))
            {
                return new object[] { this };
            }

            if (serviceType == typeof(ModalItemService))
            {
                return new object[] { this };
            }

            if (serviceType == typeof(ModuleVBScriptService))
            {
                return new object[] { this };
            }

            if (serviceType == typeof(ScriptCardItemService))
            {
                return new object[] { this };
            }

            if (serviceType == typeof(ScriptReportItemService))
            {
                return new object[] { this };
            }
            return null;
        }

        #endregion Script Editor

        #region DMS

        /// <summary>
        /// Reuses one company document window while it is open and asks it to show item 0 on each
        /// request.
        /// </summary>
        private void OpenDMSInsertCompanyDocumentWindow()
        {
            if (mDMSCompanyDocumentWindow == null)
            {
                mDMSCompanyDocumentWindow = new DMSCompanyDocument();

                mDMSCompanyDocumentWindow.Closed += DMSCompanyDocumentWindow_Closed;
            }

            mDMSCompanyDocumentWindow.ShowItem(0);
        }

        /// <summary>
        /// Creates, initialises and shows the search window the first time; later requests restore
        /// it from minimized and bring it to front instead of opening a second one.
        /// </summary>
        private void OpenDMSSearchWindow()
        {
            if (mDMSSearchWindow == null)
            {
                mDMSSearchWindow = new DMSSearch();

                mDMSSearchWindow.Closed += DMSSearchWindow_Closed;

                mDMSSearchWindow.Init();

                mDMSSearchWindow.Show();
            }
            else
            {
                if (mDMSSearchWindow.WindowState == WindowState.Minimized)
                {
                    mDMSSearchWindow.WindowState = WindowState.Normal;
                }

                mDMSSearchWindow.Activate();
            }
        }

        private void CloseDMSWindows()
        {
            mDMSSearchWindow?.Close();
            mDMSCompanyDocumentWindow?.Close();
        }

        /// <summary>
        /// Unsubscribes and disposes the closed window and clears the field so the next request
        /// creates a new one; the company document handler below does the same.
        /// </summary>
        private void DMSSearchWindow_Closed(object sender, EventArgs e)
        {
            if (mDMSSearchWindow != null)
            {
                mDMSSearchWindow.Closed -= DMSSearchWindow_Closed;

                ((IDisposable)mDMSSearchWindow).Dispose();
            }

            mDMSSearchWindow = null;
        }

        private void DMSCompanyDocumentWindow_Closed(object sender, EventArgs e)
        {
            if (mDMSCompanyDocumentWindow != null)
            {
                mDMSCompanyDocumentWindow.Closed -= DMSCompanyDocumentWindow_Closed;

                ((IDisposable)mDMSCompanyDocumentWindow).Dispose();
            }

            mDMSCompanyDocumentWindow = null;
        }

        #endregion DMS

        #region Documents

        /// <summary>
        /// Opens the user's repository folder, creating it first when missing; any error is shown.
        /// </summary>
        private void ShowDocumentsFolder()
        {
            var path = Pellarex.EstroAF.Core.EstroHelper.GetRepositoryPath();

            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                var psi = new ProcessStartInfo();
                psi.FileName = path;
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        /// <summary>
        /// After confirmation, deletes the whole repository folder recursively and recreates it
        /// empty, then calls back so the view can refresh. The callback is skipped when deletion or
        /// creation fails.
        /// </summary>
        private void ClearDocumentsFolder(Action callback)
        {
            var repository = Pellarex.EstroAF.Core.EstroHelper.GetRepositoryPath();

            mDialogHelper.ShowMessage(new TextItem("Sei sicuro di voler cancellare tutto il contenuto\ndell'area personale ({0})?", -1, repository), UserMessageButton.YesNo, MessageBoxImage.Question,
                r =>
                {
                    if (r == UserMessageResult.Yes)
                    {
                        try
                        {
                            Directory.Delete(repository, true);

                            Directory.CreateDirectory(repository);

                            callback?.Invoke();
                        }
                        catch (Exception ex)
                        {
                            ShowException(ex);
                        }
                    }
                });
        }

        #endregion Documents

        #region Menu Contestuale

        /// <summary>
        /// Shows the license view in a fixed-size 740x700 window owned by the host window;
        /// ShowDialog blocks until it closes.
        /// </summary>
        private void OpenLicense()
        {
            LicenseWindow lw = new LicenseWindow();
            lw.Content = new LicenseUC() { Margin = new Thickness(20) };
            lw.Width = 740;
            lw.Height = 700;
            lw.ResizeMode = System.Windows.ResizeMode.NoResize;
            lw.Owner = mParentWindow;
            lw.ShowDialog();
        }

        #endregion Menu Contestuale

        #region Login Session
        /// <summary>
        /// Switches user, company or application date. Refused while forms are open. Polling stops,
        /// DMS windows close and settings are saved before the manager's login. After a new login,
        /// stored settings are cleared and reloaded, theme settings reapplied, the cache reloaded
        /// and every view refreshed; reminders and notifications reset to empty lists before
        /// polling restarts. When login was not completed but a context exists, only the cache is
        /// reloaded.
        /// </summary>
        private void ExecuteLogin(Action callback = null)
        {
            if (!EstroApplication.Current.CanCloseApplication)
            {
                UserMessage.Show(new TextItem("Completare le operazioni sulle maschera aperte prima di eseguire login come altro utente, su un'altra azienda o con altra data applicativa").Text, UserMessageButton.OK);
                return;
            }

            StopRemindersAndNotificationsTimer();

            CloseDMSWindows();

            SaveSettings();

            if (mNavigatorManager.ExecuteLogin())
            {
                StopRemindersAndNotificationsTimer();

                Pellarex.EstroAF.Core.UserSettings.Clear();

                LoadSettings();

                UIUserSettings uiSettings = LoadUISettings();
                NavigatorTheme.Instance.ApplyUserSetting(uiSettings);

                loggedUser.ShowUserInfoAndSettings();

                mDialogHelper.ShowBusyIndicator();
                mNavigatorManager.LoadClientCacheAsync(
                () =>
                {
                    Dispatcher.SafeInvoke(() =>
                    {
                        RefreshApplicationMenu();
                        RefreshMyMenu();

                        // Empty lists reset the badges and stored lists for the new user; the next
                        // timer poll fills them again.
                        UpdateUIReminders(new List<UserReminder>(),
                            () =>
                            {
                                UpdateUINotifications(new List<NotificationUserEntity>(),
                                    () =>
                                    {
                                        RefreshMyHome();
                                    });
                            }
                        );

                        RefreshDashboard();

                        RefreshFreeDocuments();

                        RefreshPelvoLin();

                        RefreshAddressBook();

                        StartRemindersAndNotificationsTimer();

                        mDialogHelper.HideBusyIndicator(true);
                        if (callback != null)
                        {
                            callback();
                        }
                    }, mCancellationToken);
                },
                ex =>
                {
                    mDialogHelper.HideBusyIndicator(true);
                    ShowException(ex);
                });
            }
            else
            {
                if (UserContext.Current != null)
                {
                    mDialogHelper.ShowBusyIndicator();
                    mNavigatorManager.LoadClientCacheAsync(
                    () =>
                    {
                        mDialogHelper.HideBusyIndicator(true);
                        if (callback != null)
                        {
                            callback();
                        }
                    },
                    ex =>
                    {
                        mDialogHelper.HideBusyIndicator(true);
                        ShowException(ex);
                    });
                }
            }
        }
        #endregion Login Session

        #region TFA

        /// <summary>
        /// Saves UI settings on the server, marking unchanged settings Modified first. After
        /// success the settings become the current ones. A theme change is not applied while
        /// running: the user is told to restart and settings.Theme is set back to the old theme
        /// before applying, so the running UI keeps its theme.
        /// </summary>
        private void UpdateUISettings(UIUserSettings settings, Action callback)
        {
            if (settings.State == EntityState.Unchanged)
            {
                settings.State = EntityState.Modified;
            }

            UIUserSettings? oldSettings = UserContextCore.Current.UserSettings;

            mDialogHelper.ShowBusyIndicator();
            mNavigatorManager.ServiceClient.User.UpdateUIUserSettingsAsync(settings,
            () =>
            {
                settings.State = EntityState.Unchanged;
                UserContextCore.Current.SetUserSettings(settings);
                mDialogHelper.HideBusyIndicator(true);

                //notifica cambio tema
                int? currentTheme = oldSettings?.Theme;
                int newTheme = settings.Theme;
                if (currentTheme != newTheme)
                {
                    mDialogHelper.ShowUserMessage(new TextItem("Il tema dell'utente è diverso da quello caricato al momento.\r\nE' necessario riavviare l'applicativo per visualizzarlo correttamente."), new TextItem("Modifica al tema"));
                    settings.Theme = oldSettings.Theme;
                }

                NavigatorTheme.Instance.ApplyUserSetting(settings);

                if (callback != null)
                {
                    callback();
                }
            },
            ShowException);
        }

        /// <summary>
        /// When wasEnabled is true the setup dialog runs and callback gets true only when it closes
        /// with a positive result, false otherwise. When false the removal dialog runs and callback
        /// gets false only on a positive result, true otherwise. Errors call exceptionCallback
        /// before the error is shown.
        /// </summary>
        private void ToggleTFA(bool wasEnabled, Action<bool> callback, Action exceptionCallback)
        {
            if (wasEnabled)
            {
                mNavigatorManager.ServiceClient.User.SetupTFAAsync(config =>
                {
                    TwoFactorAuthenticationSetupUC setupUC = new TwoFactorAuthenticationSetupUC();
                    setupUC.Init(config, mNavigatorManager.ServiceClient.User, mDialogHelper, ShowException, TFARetries);

                    mDialogHelper.ShowDialog(setupUC,
                        uc =>
                            {
                                var idc = uc as IDialogControl;
                                if (idc != null)
                                {
                                    if (idc.ParentContainer.ChildResult.HasValue)
                                    {
                                        if (idc.ParentContainer.ChildResult.Value)
                                        {
                                            callback(true);
                                            return;
                                        }
                                    }
                                }
                                callback(false);
                            });
                }, ex =>
                {
                    exceptionCallback();
                    ShowException(ex);
                });
            }
            else
            {
                RemoveTwoFactorAuthentication removeTFAUC = new RemoveTwoFactorAuthentication();
                removeTFAUC.Init(mNavigatorManager.ServiceClient.User, mDialogHelper, ShowException, TFARetries);

                mDialogHelper.ShowDialog(removeTFAUC,
                    uc =>
                    {
                        var idc = uc as IDialogControl;
                        if (idc != null)
                        {
                            if (idc.ParentContainer.ChildResult.HasValue)
                            {
                                if (idc.ParentContainer.ChildResult.Value)
                                {
                                    callback(false);
                                    return;
                                }
                            }
                        }
                        callback(true);
                    },
                    exceptionCallback: ex =>
                                        {
                                            exceptionCallback();
                                            ShowException(ex);
                                        });
            }
        }

        #endregion

        #region SendMail

        /// <summary>
        /// Delegates mail composition and sending to WindowUtility.SendMail, supplying the DMS,
        /// mail and EDI clients and hooks for busy indicator, error results, dialogs and messages.
        /// Errors go to exceptionCallback or, when none is passed, to the dialog helper. The base
        /// mail compilation hook returns an empty CompileBaseMailResult.
        /// </summary>
        private void SendMail(string itemName, AbstractBindableEntity entity, Action<Action<string>> getFilePath, Func<SendBaseMailDialogParameters>? baseMailComposition,
        Action<EMailEntity> mailComposition, Action callback, Action<Exception> exceptionCallback = null)
        {
            Action<Exception> exC = exceptionCallback ?? mDialogHelper.ShowException;

            NavigatorServiceClient client = mNavigatorManager.ServiceClient;

            WindowUtility.SendMail(itemName, entity, getFilePath, baseMailComposition, mailComposition, callback, exC, client.DMS, client.Mail, client.Edi,
                Dispatcher, mCancellationToken,
                            () => mDialogHelper.ShowBusyIndicator(),
                            () => mDialogHelper.HideBusyIndicator(),
                            () => { },
                            r => ResultErrorManagement(r),
                            (ctrl, title, c, ec) => mDialogHelper.ShowDialog(ctrl, _ => c.Invoke(), exceptionCallback: ec),
                            (msg, c, ec) => mDialogHelper.ShowMessage(msg, UserMessageButton.OK, icon: MessageBoxImage.Error, resultCallback: _ => c.Invoke(), exceptionCallback: ec),
                            (i, e, c, ec) => { c.Invoke(new CompileBaseMailResult()); }
                );
        }
        /// <summary>
        /// Shows the first error message of a result; null results and results without errors show
        /// nothing.
        /// </summary>
        private void ResultErrorManagement(ResultEntity result)
        {
            if (result != null)
            {
                if (result.MessageList.HasErrors)
                {
                    var elemF = result.MessageList.Where(a => a.Type == MessageType.Error);

                    mDialogHelper.ShowMessage((TextItem)elemF.First(), UserMessageButton.OK, icon: MessageBoxImage.Error, resultCallback: null);
                }
            }
        }
        #endregion
    }
}
