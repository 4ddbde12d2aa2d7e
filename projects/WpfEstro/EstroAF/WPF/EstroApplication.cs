/*
 * Holds the single client application object that starts the main window, signs the user in, opens
 * the navigator and keeps per-kind lists of the open items. The constructor wires global error
 * handlers, the session service and UI-wide defaults. Run must be given the main window before it
 * initializes, because its Initialized event drives the developer build check, command-line or
 * interactive login and navigator creation. The Create…Async methods ask the server for permission
 * and then reuse or build items in the matching list. Service and power-mode callbacks are posted
 * back to the thread that first touched Current, and Close ends the session and drops the
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Pellarex.EstroAF.AssemblyResolver;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Reached through Current. The constructor is internal, so the instance built on first access
    /// is the one every caller shares until Close releases it.
    /// </summary>
    public sealed class EstroApplication
    {
        /// <summary>
        /// Backing field for Current. Close sets it back to null, so the next access to Current
        /// builds a fresh instance and runs the whole constructor again.
        /// </summary>
        private static EstroApplication mCurrentInstance;
        private Window mWin;
        private CancellationTokenSource mCancellationTokenSource;
        /// <summary>
        /// Falls back to CancellationToken.None when no source exists. Every service client and UI
        /// post created here takes this token, so cancelling the source in MainWindow_Closed
        /// reaches all of them.
        /// </summary>
        private CancellationToken CancellationToken => mCancellationTokenSource?.Token ?? CancellationToken.None;
        /// <summary>
        /// Reference work-area size in device-independent units. ScaleWidth and ScaleHeight only
        /// shrink below 1 when the screen is smaller than this, and never grow above 1.
        /// </summary>
        private const double MinScreenWidth = 1280;
        private const double MinScreenHeight = 800;
        private AsyncOperation mUIAsyncOperation;
        private SessionServiceClient mSessionServiceClient;
        /// <summary>
        /// Last error reported by the dispatcher handler and when it was reported. It is used to
        /// drop repeats that arrive within 1500 ms.
        /// </summary>
        private ErrorMessageFilter mLastDispatcherUnhandledError;
        /// <summary>
        /// Same repeat filter for AppDomain unhandled exceptions, kept apart from the dispatcher
        /// filter so the two sources do not mute each other.
        /// </summary>
        private ErrorMessageFilter mLastUnhandledError;
        public const string HelpUrl = "https://autoupdate.example/help41";

        public Cards Cards { get; set; }
        public ActiveCards ActiveCards { get; set; }
        public Reports Reports { get; set; }
        public ActionViews ActionViews { get; set; }
        public DataLists DataLists { get; set; }
        public DataQueries DataQueries { get; set; }
        public PivotDataQueries PivotDataQueries { get; set; }
        public ExcelDataQueries ExcelDataQueries { get; set; }
        public DataViews DataViews { get; set; }
        public Modals Modals { get; set; }
        public Wizards Wizards { get; set; }
        public CodeWindows CodeWindows { get; set; }

        public double ScaleWidth { get; private set; }
        public double ScaleHeight { get; private set; }

        /// <summary>
        /// False while any card or active card is in Modify or Insert status. Callers can use it to
        /// avoid closing over unsaved edits.
        /// </summary>
        public bool CanCloseApplication => Cards.FirstOrDefault(a => a.Status == CardStatus.Modify || a.Status == CardStatus.Insert) == null &&
                                           ActiveCards.FirstOrDefault(a => a.Status == CardStatus.Modify || a.Status == CardStatus.Insert) == null;

        /// <summary>
        /// Must first run on the UI thread, because it captures that thread's id and
        /// synchronization context in mUIAsyncOperation and uses Application.Current. Any exception
        /// from reading the version file escapes from here.
        /// </summary>
        internal EstroApplication()
        {
            mCancellationTokenSource = CancellationTokenSourceFactory.Create("EstroApplication", false, false);
            // The managed thread id is stored as the operation's user state. UIThreadId reads it
            // back later, and every SafePost here is routed through this operation.
            mUIAsyncOperation = AsyncOperationManager.CreateOperation(Thread.CurrentThread.ManagedThreadId);
            // WPF throws if metadata is overridden twice for the same type. The default is
            // therefore changed to 45 frames per second only when it is not already 45, which lets
            // the constructor run again after Close.
            var m = Timeline.DesiredFrameRateProperty.GetMetadata(typeof(Timeline));
            //Fix screen refresh
            if (m == null || Convert.ToInt32(m.DefaultValue ?? 0) != 45)
                Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline),
                                                                   new FrameworkPropertyMetadata
                                                                   {
                                                                       DefaultValue = 45
                                                                   });

            // Session callbacks are registered before anything else can raise them. Errors,
            // power-mode changes and session failures all end up in the private callbacks below.
            mSessionServiceClient = new SessionServiceClient(CancellationToken);
            mSessionServiceClient.Init(DefaultServiceExceptionCallback, PowerModeChangedCallback,
                                       SessionExceptionCallback);
            // Two layers of handlers: the dispatcher handler sees UI-thread exceptions and can
            // mark them handled, and the AppDomain handler sees the rest.
            Application.Current.DispatcherUnhandledException +=
                new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // Sets the culture only on the calling thread, through the private CultureInfo setter,
            // for both formatting and UI resources.
            CultureInfo = new CultureInfo("it-IT");
            ClientAssemblyResolver.Attach();

            // Reads versione.txt from the SearchEstroDllPath folder. A missing file or setting
            // makes the constructor throw.
            Version = ReadVersionNumber();

            DataViews = new DataViews();
            ActionViews = new ActionViews();
            Cards = new Cards();
            ActiveCards = new ActiveCards();
            Reports = new Reports();
            DataLists = new DataLists();
            DataQueries = new DataQueries();
            PivotDataQueries = new PivotDataQueries();
            ExcelDataQueries = new ExcelDataQueries();
            Modals = new Modals();
            Wizards = new Wizards();
            CodeWindows = new CodeWindows();

            // Loads the "Light" theme before any window is shown.
            ApplyTheme("Light");

            //Set time of tips
            m = ToolTipService.ShowDurationProperty.GetMetadata(typeof(DependencyObject));
            // Same double-override guard as the frame rate. int.MaxValue milliseconds is about
            // 24.8 days, so tooltips stay open while the pointer rests on them.
            if (m == null || Convert.ToInt32(m.DefaultValue) != int.MaxValue)
                ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject),
                                                                     new FrameworkPropertyMetadata(int.MaxValue));

            //Recupero Dimensioni attuali dello schermo
            ScaleWidth = 1d;
            ScaleHeight = 1d;

            // Example: a 720-unit-high work area gives ScaleHeight 720 / 800 = 0.9, while a width
            // of 1366 is at least 1280, so ScaleWidth stays 1.
            if (SystemParameters.WorkArea.Height < MinScreenHeight)
                ScaleHeight = SystemParameters.WorkArea.Height / MinScreenHeight;

            if (SystemParameters.WorkArea.Width < MinScreenWidth)
                ScaleWidth = SystemParameters.WorkArea.Width / MinScreenWidth;

            // Background failures reported through these helpers are shown in a message box whose
            // caption names the helper that caught them.
            ThreadPoolHelper.SetExceptionCallback(e => { MessageBox.Show(ExceptionHelper.ToString(e), "ThreadPoolHelper.SetExceptionCallback"); });
            DispatcherExt.SetExceptionCallback(e => { MessageBox.Show(ExceptionHelper.ToString(e), "DispatcherExt.SetExceptionCallback"); });
        }

        /// <summary>
        /// Activates the window, restores it from minimized and plays a sound to draw the user's
        /// attention to it.
        /// </summary>
        private static void BringToFront(WindowBase windowWithModal)
        {
            // Bring window to the front
            windowWithModal.Activate();

            // Show a sound to signal the user
            if (windowWithModal.WindowState == WindowState.Minimized)
                windowWithModal.WindowState = WindowState.Normal;
            var player = new SoundPlayer();
            player.Play();
        }

        /// <summary>
        /// Non-Exception objects are ignored. The timestamp moves only when an error is actually
        /// shown, so a burst of identical messages is shown once per 1500 ms window.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (!(e.ExceptionObject is Exception exception))
                return;

            var now = DateTime.Now;
            // Seeded lazily with DBHelper.NullDateValue as the time of the last error.
            if (mLastUnhandledError == null)
                mLastUnhandledError = new ErrorMessageFilter {Exception = null, DateTime = DBHelper.NullDateValue};

            // Example: the same message at t=0 ms and t=1200 ms shows once, and a third one at
            // t=1600 ms is shown again.
            if (mLastUnhandledError.Message == exception.Message &&
                (now - mLastUnhandledError.DateTime).TotalMilliseconds <= 1500) return;

            // The filter is updated before logging and the dialog, so a repeat raised while the
            // dialog is open is caught by the check above.
            mLastUnhandledError.Exception = exception;
            mLastUnhandledError.DateTime = now;
            Log.TraceException(exception);
            ClientErrorLog.Current.SaveClientError(nameof(CurrentDomain_UnhandledException), exception);
            MessageBox.Show(ExceptionHelper.ToString(exception), nameof(CurrentDomain_UnhandledException));
        }

        internal AsyncOperation UIAsyncOperation => mUIAsyncOperation;

        /// <summary>
        /// Converts back the thread id stored when mUIAsyncOperation was created in the
        /// constructor.
        /// </summary>
        internal int UIThreadId => Convert.ToInt32(mUIAsyncOperation.UserSuppliedState);

        internal Window NavigatorWindow => mWin;

        /// <summary>
        /// Searches the main window's visual tree on each access for the first UserControl
        /// implementing INavigator. The result is null if none is found.
        /// </summary>
        internal INavigator INavigator => WpfUtility.FindVisualChild<UserControl>(mWin, a => a is INavigator) as INavigator;

        /// <summary>
        /// Every dispatcher exception is marked handled so the application keeps running.
        /// Suppressed ones disappear silently, and the others are tagged, filtered for repeats,
        /// logged, saved and then shown.
        /// </summary>
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;

            // Known harmless framework and report-viewer exceptions are dropped before any
            // logging.
            if (IsExceptionToSuppress(e.Exception))
                return;

            // Tags the exception with the active window's menu item before it is logged, so the
            // saved error carries that context.
            SafeAddInfoIFNeeded(e);
            
            var now = DateTime.Now;
            // Unlike the AppDomain filter, this one is seeded with the current time and no
            // exception.
            if (mLastDispatcherUnhandledError == null)
                mLastDispatcherUnhandledError = new ErrorMessageFilter { Exception = null, DateTime = now };

            // A different message is reported at once unless it and the previous one are both cast
            // or null-reference errors from a grid cell's EnsureText. Any error is reported again
            // once more than 1500 ms have passed since the last report.
            if ((mLastDispatcherUnhandledError.Message != e.Exception.Message && CannotIgnoreGridEnsureTextErrorMessaged(e.Exception)) || 
                (now - mLastDispatcherUnhandledError.DateTime).TotalMilliseconds > 1500)
            {
                mLastDispatcherUnhandledError.Exception = e.Exception;
                mLastDispatcherUnhandledError.DateTime = now;
                Log.TraceException(e.Exception);
                ClientErrorLog.Current.SaveClientError(nameof(Current_DispatcherUnhandledException), e.Exception);

                // The dialog is queued through the UI operation with the application token instead
                // of being shown inside the handler.
                ThreadPoolHelper.SafePost(mUIAsyncOperation, x => { MessageBox.Show(ExceptionHelper.ToString(e.Exception), nameof(Current_DispatcherUnhandledException)); }, CancellationToken);
            }
        }

        /// <summary>
        /// Adds the active WindowBase's menu item name, whether it is customized, and a script flag
        /// when it comes from a script. Windows of any other type add nothing.
        /// </summary>
        private static void SafeAddInfoIFNeeded(System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                var currentWindow = Application.Current?.Windows?.OfType<Window>()?.FirstOrDefault(a => a.IsActive);
                // The "ItemName" check keeps an exception that is already tagged, for example one
                // raised again, from being tagged twice.
                if (currentWindow is WindowBase windowBase && !e.Exception.Data.Contains("ItemName"))
                {
                    e.Exception.AddInfo("ItemName", windowBase.MenuItemConfig?.Name);
                    e.Exception.AddInfo("Personalizzato", windowBase.MenuItemConfig?.IsCustomized());
                    if (windowBase.MenuItemConfig?.IsFromScript == true)
                        e.Exception.AddInfo("IsFromScript", "true");
                }
            }
            catch
            {
                // non è necessario lanciare una seconda eccezione se quello che faccio fallisce
            }
        }

        /// <summary>
        /// These two helpers feed CannotIgnoreGridEnsureTextErrorMessaged: the exception type must
        /// match and the stack trace must pass through EnsureText of Cell or ReadOnlyCell.
        /// </summary>
        private bool IsInvalidCastOrNullReferenceException(Exception ex) =>
            ex is InvalidCastException || ex is NullReferenceException;
        private bool ContainsGridEnsureTextMessage(Exception ex) => 
            !string.IsNullOrEmpty(ex.StackTrace) && (ex.StackTrace.Contains("Pellarex.EstroAF.WPF.Core.ReadOnlyCell.EnsureText()") ||
                                                     ex.StackTrace.Contains("Pellarex.EstroAF.WPF.Core.Cell.EnsureText()"));

        /// <summary>
        /// Returns false only when both the new exception and the last reported one are cast or
        /// null-reference errors from grid cell EnsureText. A burst of such grid errors with
        /// changing messages then counts as one.
        /// </summary>
        private bool CannotIgnoreGridEnsureTextErrorMessaged(Exception ex)
        {
            if (mLastDispatcherUnhandledError == null)
                return true;

            // With no previous exception, the type test on null is false, so the method returns
            // true and the error is reported.
            return !(IsInvalidCastOrNullReferenceException(ex) && IsInvalidCastOrNullReferenceException(mLastDispatcherUnhandledError.Exception) &&
                     ContainsGridEnsureTextMessage(ex) && ContainsGridEnsureTextMessage(mLastDispatcherUnhandledError.Exception));
        }

        /// <summary>
        /// Matches by exact exception type, so derived types are never suppressed here, and by
        /// fixed stack-trace frames.
        /// </summary>
        private bool IsExceptionToSuppress(Exception exception)
        {
            if (exception != null)
            {
                // Window show or close calls that fail while the application is shutting down. The
                // message is matched in lower case against the localized framework text.
                if (exception.GetType() == typeof(InvalidOperationException) &&
                    exception.Message.ToLower().Contains("show, showdialog, close o windowinterophelper.ensurehandle") &&
                    exception.StackTrace.ToLower().Contains("system.windows.application.shutdowncallback("))
                    return true;

                // Matches errors raised inside the report viewer's image converter and
                // document-view callbacks, which this code treats as noise.
                if (exception.GetType() == typeof(InvalidOperationException) &&
                    exception.StackTrace.Contains("SAPBusinessObjects.WPF.Viewer.GrayScaleImageConverter.Convert(Object[] value, Type targetType, Object parameter, CultureInfo culture)"))
                    return true;

                if (exception.GetType() == typeof(NullReferenceException) ||
                    exception.GetType() == typeof(ArgumentNullException))
                {
                    if (exception.StackTrace.Contains("SAPBusinessObjects.WPF.Viewer.ReportAlbum.OnCreateNewDocumentViewComplete(CreateNewDocumentArgs args)") ||
                        exception.StackTrace.Contains("SAPBusinessObjects.WPF.Viewer.ViewerCore.OnLoadingComplete(Boolean bSuccess)") ||
                        exception.StackTrace.Contains("SAPBusinessObjects.WPF.Viewer.CrystalReportsViewer.zoomSlider_ValueChanged(Object sender, RoutedPropertyChangedEventArgs`1 e)") ||
                        exception.StackTrace.Contains("SAPBusinessObjects.WPF.Viewer.MainReportDocument.GetParameterFieldsForPrompting()") ||
                        exception.StackTrace.Contains("SAPBusinessObjects.WPF.Viewer.DocumentView.updateTooltip(Object obj)"))
                        return true;
                }

                if (exception.GetType() == typeof(ArgumentNullException) &&
                    exception.StackTrace.Contains("SAPBusinessObjects.WPF.Viewer.ViewerCore.OnLoadingComplete(Boolean bSuccess)"))
                    return true;
            }
            return false;
        }

        

        /// <summary>
        /// The getter returns the UI culture, not the formatting culture.
        /// </summary>
        private CultureInfo CultureInfo
        {
            set
            {
                Thread.CurrentThread.CurrentCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
            }

            get => Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// Lazily creates the instance on first access, so the first access decides which thread
        /// becomes the UI thread.
        /// </summary>
        public static EstroApplication Current
        {
            get
            {
                if (mCurrentInstance == null)
                {
                    mCurrentInstance = new EstroApplication();
                }
                return mCurrentInstance;
            }
        }

        /// <summary>
        /// Default error sink for service clients. It runs on the UI thread and clears any wait
        /// cursor first, so the user is not left with a busy pointer behind the dialog.
        /// </summary>
        private void DefaultServiceExceptionCallback(Exception ex)
        {
            ThreadPoolHelper.SafePost(mUIAsyncOperation, s =>
            {
                UnsetWaitCursor();
                MessageBox.Show(ExceptionHelper.ToString(ex), "DefaultServiceExceptionHandler");
            }, CancellationToken);
        }

        /// <summary>
        /// Only SessionExpiredException triggers the shutdown flow. Other session errors only clear
        /// the wait cursor.
        /// </summary>
        private void SessionExceptionCallback(Exception ex)
        {
            ThreadPoolHelper.SafePost(mUIAsyncOperation, s => {
                try {
                    UnsetWaitCursor();
                    // Open items are aborted before the message is shown. The application is
                    // closed only after the user dismisses the message, and the navigator is shut
                    // down first.
                    if (ex is SessionExpiredException) {
                        Abort();
                        var navigator = 
                            WpfUtility.FindVisualChild<UserControl>(NavigatorWindow, a => a is INavigator) as INavigator;
                        navigator.ShowMessage(new TextItem("La sessione di lavoro è terminata.",
                                        -1),
                                        () =>
                                        {
                                            navigator.Shutdown();
                                            Close(false);
                                        });
                    }
                }
                catch { 
                        // If any step of the expiry flow fails, the raw error is shown and the
                        // application is closed anyway.
                        MessageBox.Show(ExceptionHelper.ToString(ex), "SessionExceptionCallback");
                        Close(false);
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Throws if the setting is missing or the file cannot be read. The text is kept untrimmed.
        /// </summary>
        private static string ReadVersionNumber() => File.ReadAllText(Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "versione.txt"));

        public string Version { get; private set; }

        /// <summary>
        /// Must be called before the window raises Initialized, otherwise the login and navigator
        /// flow in win_Initialized never runs.
        /// </summary>
        public static void Run(Window win)
        {
            Current.mWin = win;
            win.Initialized += Current.win_Initialized;
        }

        private void ApplyTheme(string theme)
        {
            WindowThemeManager.Load(theme);
        }
        
        /// <summary>
        /// Rebrands the window, watches for it closing, runs the developer build check, then picks
        /// login by command line: no arguments or "/I" with exactly 3 arguments uses interactive
        /// login, "/L" with exactly 6 logs in silently, and anything else closes.
        /// </summary>
        private void win_Initialized(object sender, EventArgs e)
        {
            AlternativeProductNameManagement();

            mWin.Closed += MainWindow_Closed;

            // Only when running from the fixed development folder with an outdated local build.
            // The window is closed whichever button is pressed, and OK also launches the setup
            // batch file.
            if (SafeIsDevelopmentEnvironment() && !SafeIsEstroAfBuildUpdated()) {
                if (MessageBox.Show("La copia locale di estroAF non risulta aggiornata all'ultima versione. Premere OK per lanciare il Bat di aggiornamento, oppure Cancel per terminare l'esecuzione.",
                                    "Aggiornamento estroAF", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    SafeExecuteSetupEstroAfBat();
                mWin.Close();
                return;
            }

            var manager = new UINavigatorManager(CancellationToken, DefaultServiceExceptionCallback);
            var args = Environment.GetCommandLineArgs();

            // args[0] is the executable path, so a length greater than 1 means the user supplied
            // at least one argument.
            if (args != null && args.Length > 1)
            {
                // "/L" expects tenant id, user, password and database source in args[2] to
                // args[5]. A non-numeric tenant id makes Convert.ToInt32 throw.
                if (args[1].ToUpper() == "/L" && args.Length == 6)
                {
                    mWin.Visibility = Visibility.Hidden;

                    // The window stays hidden during login and becomes visible only when the
                    // returned context is authenticated. A login failure shows the error and
                    // closes.
                    LoginAsync(Convert.ToInt32(args[2]), args[3], args[4], args[5], DateTime.Now.Date, uc =>
                    {
                        if (uc == null)
                            throw new Exception("contesto nullo");
                        if(uc.Identity.IsAuthenticated)
                        {
                            mWin.Visibility = Visibility.Visible;

                            CreateAndShowNavigator(manager);
                        }
                    },
                    ex =>
                    {
                        MessageBox.Show(ExceptionHelper.ToString(ex));
                        Close(false);
                    });
                    return;
                }
                // "/I" needs exactly three arguments, but the third is not read here before
                // interactive login runs.
                if (args[1].ToUpper() == "/I" && args.Length == 3)
                {

                    ExecuteLogin(manager);
                    return;
                }

                // Any other argument combination, including "/L" with the wrong count, is rejected
                // and closes the window.
                MessageBox.Show("Comando in input non riconosciuto!");
                mWin.Close();
                return;
            }
            ExecuteLogin(manager);
        }

        /// <summary>
        /// When ProductImagesFolder is set, takes the icon and title from
        /// ExtensionPath\bin\&lt;folder&gt;. Any failure, such as a missing ExtensionPath, is shown
        /// in a message box and does not stop startup.
        /// </summary>
        private void AlternativeProductNameManagement()
        {
            try
            {
                var productFixedPartExt = ConfigurationManager.AppSettings["ProductImagesFolder"];
                if (!string.IsNullOrWhiteSpace(productFixedPartExt))
                {
                    string pathToSelect = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "bin", productFixedPartExt);
                    if (!String.IsNullOrEmpty(pathToSelect))
                    {
                        if (Directory.Exists(pathToSelect))
                        {
                            // Skipped when the process's AppDomain name starts with
                            // "Configurator".
                            if (!AppDomain.CurrentDomain.FriendlyName.StartsWith("Configurator"))
                            {
                                // The exact, case-sensitive ".ico" check matters because Windows
                                // also matches longer extensions to a three-letter "*.ico"
                                // pattern. Only the first icon that passes is used.
                                var icons = Directory.GetFiles(pathToSelect, "*.ico");

                                foreach (var item in icons)
                                {
                                    if (Path.GetExtension(item).Equals(".ico"))
                                    {
                                        var iconUri = new Uri(item, UriKind.RelativeOrAbsolute);
                                        mWin.Icon = BitmapFrame.Create(iconUri);
                                        break;
                                    }
                                }

                                // Only the first line of title.txt, trimmed, is used. It replaces
                                // a fixed product name inside the existing window title, and an
                                // empty file changes nothing.
                                var txtPath = Path.Combine(pathToSelect, "title.txt");
                                if (File.Exists(txtPath))
                                {
                                    var texts = File.ReadAllLines(txtPath);
                                    if (texts.Length > 0)
                                    {
                                        mWin.Title = ((String)mWin.Title).Replace("Onda Vision", texts[0].Trim());
                                    }
                                        
                                }
                            }
                        }
                    }

                }

            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message, "Erroe in rimarchiatura", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// If interactive login fails or is cancelled, the main window is closed.
        /// </summary>
        private void ExecuteLogin(UINavigatorManager manager)
        {
            if (manager.ExecuteLogin())
            {
                CreateAndShowNavigator(manager);
            }
            else
            {
                mWin.Close();
            }
        }

        /// <summary>
        /// The navigator type is named by the NavigatorAssembly setting. The tenant script download
        /// is started before the navigator is shown, so both run at the same time.
        /// </summary>
        private void CreateAndShowNavigator(UINavigatorManager manager)
        {
            var nav = TypeHelper.Create(ConfigurationManager.AppSettings["NavigatorAssembly"]) as INavigator;
            
            DownloadTenantVBScriptFiles(nav, manager);

            nav.Show(mWin, manager);
            WindowUtility.SetApplicationIcon(mWin);
        }

        /// <summary>
        /// Applies only to tenants other than 1 on client installs. Success needs no callback, and
        /// a failure is saved to the client error log and shown as a navigator notification.
        /// </summary>
        private void DownloadTenantVBScriptFiles(INavigator nav, UINavigatorManager manager)
        {
            if (UserContextCore.Current != null && UserContextCore.Current.IdTenant != 1)
            {
                if (EnvironmentHelper.IsOnServerInstallation()) 
                    return;

                manager.DownloadVBScriptAsync(mCancellationTokenSource.Token, null,
                ex =>
                {
                    ClientErrorLog.Current.SaveClientError($"Sicronizzazione VBScript Tenant {UserContextCore.Current.IdTenant}", ex);

                    nav.ShowNotification(new TextItem("La sicronizzazione delle personalizzazioni VBScript è fallita", -1),
                        new MessageItem("{0}", -1, MessageType.Error, new[] { ExceptionHelper.ToString(ex) }));
                });
            }
        }

        /// <summary>
        /// Unhooks itself, then cancels the shared source so queued posts and service calls created
        /// with CancellationToken see cancellation.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            mWin.Closed -= MainWindow_Closed;
            mCancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Asks the server whether the item may be created. If allowed, it reuses the list entry
        /// with that name, except when T is assignable from ModalItem, where a new instance is
        /// always built. New items need a non-public parameterless constructor and are added to the
        /// list when one is given.
        /// </summary>
        private void CreateItemAsync<T>(string itemName, ItemList<T> list, Action<T> callback, Action<Exception> exceptionCallback) where T : IItem
        {
            T instance = default(T);
            var client = new MenuServiceClient(CancellationToken);
            client.CanCreateAsync(itemName, (ok, config) =>
            {
                if (ok)
                {
                    // Example: opening the same card name twice returns the instance already in
                    // Cards, while opening the same modal twice gives two separate ModalItem
                    // objects.
                    if (!typeof(T).IsAssignableFrom(typeof(ModalItem)) && list != null && list.Contains(itemName))
                    {
                        instance = (T)list[itemName];
                    }
                    else
                    {
                        instance = (T)Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null,
                                                                            new Object[] { }, CultureInfo.CurrentCulture);
                        instance.ItemName = itemName;
                        list?.Add(instance);
                    }
                    callback(instance);
                }
                else
                {
                    // A refusal from the server becomes a CreateItemException naming the item's
                    // description, or the item name when no config is returned.
                    exceptionCallback(new CreateItemException(config?.Description ?? itemName, "non può essere creato.\nControllare la licenza oppure i permessi utente"));
                }
            },null);
        }

        /// <summary>
        /// Saves an item's script definition on the server and then in the client's script
        /// folder. It blocks until the server answers, so it runs on a worker thread. A failure is
        /// raised to the caller, tagged with the item and the type of the entity being edited.
        /// </summary>
        internal ResultEntity SaveScriptEditorResult(string itemName, AbstractBindableEntity entity, ScriptEditorDefinition result)
        {
            // The two callbacks write these locals from another thread. ewh makes this method wait
            // until one of them has run.
            ResultEntity saveResult = null;
            Exception lastException = null;
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
            new Pellarex.EstroAF.Proxy.CoreServiceProxy(CancellationToken, ex =>
            {
                lastException = ex;
                ewh.Set();
            }).ScriptSaveAsync(itemName, result, r =>
            {
                saveResult = r;
                ewh.Set();
            });
            // Blocks with no timeout, so calling this on the UI thread would stop the UI until the
            // server answers.
            ewh.WaitOne();
            if (lastException != null)
            {
                lastException.AddInfo("itemName", itemName ?? "null");
                lastException.AddInfo("entity", entity?.GetType().FullName ?? "null");
                throw new StopCallingThreadException(lastException);
            }
            // The client copies are written only after the server accepts the save, so the client
            // never holds a script the server rejected.
            if (!saveResult.MessageList.HasErrors)
            {
                ScriptEditorDefinition.SaveScriptOnClient(result);
                ScriptEditorDefinition.SaveOnClient(result);
            }
            return saveResult;
        }

        internal void CreateModalAsync(string itemName, Action<ModalItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, Modals, callback, exceptionCallback);
        }

        /// <summary>
        /// Reads the menu config to choose between CardItem and ActiveCardItem. The ICardItem
        /// callback is accepted as either typed callback by delegate contravariance.
        /// </summary>
        internal void CreateCardOrActiveCardAsync(string itemName, Action<ICardItem> callback, Action<Exception> exceptionCallback)
        {
            var cfgClient = new MenuServiceClient(CancellationToken, exceptionCallback);
            cfgClient.ReadMenuItemConfigAsync(itemName, (config) =>
            {
                if (config != null)
                {
                    // Non posso usare ItemType perchè ho più cardItem
                    if (config.Type == ItemType.Card)
                        CreateCardAsync(itemName, callback, exceptionCallback);
                    else
                        CreateActiveCardAsync(itemName, callback, exceptionCallback);
                }
                else
                {
                    // Reached only when config is null, so the message always names the item.
                    exceptionCallback(new CreateItemException(config?.Description ?? itemName, "non può essere creato.\nControllare la licenza oppure i permessi utente"));
                }

            }, null);
        }


        internal void CreateDataViewAsync(string itemName, Action<DataViewItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, DataViews, callback, exceptionCallback);
        }

        internal void CreateActionViewAsync(string itemName, Action<ActionViewItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, ActionViews, callback, exceptionCallback);
        }

        internal void CreateActiveCardAsync(string itemName, Action<ActiveCardItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, ActiveCards, callback, exceptionCallback);
        }

        internal void CreateCardAsync(string itemName, Action<CardItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, Cards, callback, exceptionCallback);
        }

        internal void CreateReportAsync(string itemName, Action<ReportItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, Reports, callback, exceptionCallback);
        }

        internal void CreateDataListAsync(string itemName, Action<DataListItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, DataLists, callback, exceptionCallback);
        }

        internal void CreateDataQueryAsync(string itemName, Action<DataQueryItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, DataQueries, callback, exceptionCallback);
        }

        internal void CreatePivotDataQueryAsync(string itemName, Action<PivotDataQueryItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, PivotDataQueries, callback, exceptionCallback);
        }

        internal void CreateExcelDataQueryAsync(string itemName, Action<ExcelDataQueryItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, ExcelDataQueries, callback, exceptionCallback);
        }

        internal void CreateWizardAsync(string itemName, Action<WizardItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, Wizards, callback, exceptionCallback);
        }

        internal void CreateCodeWindowAsync(string itemName, Action<CodeWindowItem> callback, Action<Exception> exceptionCallback)
        {
            CreateItemAsync(itemName, CodeWindows, callback, exceptionCallback);
        }

        /// <summary>
        /// Ends the session asynchronously, then clears the item lists, releases the singleton and
        /// session client, and closes the window unless doNotClose is true. A second call finds
        /// mSessionServiceClient null and does nothing, including not invoking callback.
        /// </summary>
        public void Close(bool doNotClose = false, Action callback = null)
        {
            //Call session quit
            mSessionServiceClient?.QuitSessionAsync(r =>
            {
                DataViews.Clear();
                ActionViews.Clear();
                Cards.Clear();
                ActiveCards.Clear();
                Reports.Clear();
                DataLists.Clear();
                DataQueries.Clear();
                ExcelDataQueries.Clear();
                Modals.Clear();
                Wizards.Clear();

                // From here on Current builds a new instance and session client on its next
                // access.
                mCurrentInstance = null;
                mSessionServiceClient = null;

                try
                {
                    // Errors from closing the window are ignored so that callback still runs.
                    if (mWin != null && !doNotClose)
                        mWin.Close();
                }
                catch(Exception)
                {
                    //  ignore
                }

                callback?.Invoke();
            });
        }

        /// <summary>
        /// Asks each listed item to abort without removing it from its list.
        /// SessionExceptionCallback calls this before closing.
        /// </summary>
        public void Abort()
        {
            DataViews.ForEach(a => a.Abort());
            ActionViews.ForEach(a => a.Abort());
            Cards.ForEach(a => a.Abort());
            ActiveCards.ForEach(a => a.Abort());
            Reports.ForEach(a => a.Abort());
            DataLists.ForEach(a => a.Abort());
            DataQueries.ForEach(a => a.Abort());
            ExcelDataQueries.ForEach(a => a.Abort());
            Modals.ForEach(a => a.Abort());
            Wizards.ForEach(a => a.Abort());
        }

        /// <summary>
        /// Shorthand that passes an empty new password to the full overload.
        /// </summary>
        internal void LoginAsync(int idTenant, string user, string password, string dbSource, DateTime dataApp, Action<UserContext> callback, Action<Exception> exceptionCallback) =>
            LoginAsync(idTenant, user, password, "", dbSource, dataApp, callback, exceptionCallback);

        internal void LoginAsync(int idTenant, string user, string password, string newPassword, string dbSource, DateTime dataApp, Action<UserContext> callback, Action<Exception> exceptionCallback)
        {
            mSessionServiceClient.LoginAsync(idTenant, user, password, newPassword, dbSource, dataApp, callback, exceptionCallback);
        }

        /// <summary>
        /// A delegate already registered is not added twice, and removing one that was never added
        /// does nothing.
        /// </summary>
        public void RegisterApplicationMode(Action<PowerModes> userDelegate)
        {
            mApplicationModeDelegates ??= new List<Action<PowerModes>>();
            if (!mApplicationModeDelegates.Contains(userDelegate))
                mApplicationModeDelegates.Add(userDelegate);
        }

        public void RemoveApplicationMode(Action<PowerModes> userDelegate)
        {
            mApplicationModeDelegates?.Remove(userDelegate);
        }

        private List<Action<PowerModes>> mApplicationModeDelegates;

        /// <summary>
        /// Runs the registered delegates in registration order on the UI thread. The first one that
        /// throws stops the rest, and its error is shown to the user.
        /// </summary>
        private void PowerModeChangedCallback(PowerModes mode) {
            ThreadPoolHelper.SafePost(mUIAsyncOperation, o => {
                if (mApplicationModeDelegates != null) {
                    try {
                        mApplicationModeDelegates.ForEach(a => a(mode));
                    }
                    catch(Exception ex) {
                        UserMessage.Show(ex);
                    }
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Uses Mouse.OverrideCursor, so the wait cursor applies to the whole application until
        /// UnsetWaitCursor or an error callback clears it.
        /// </summary>
        public void SetWaitCursor()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void UnsetWaitCursor()
        {
            Mouse.OverrideCursor = null;
        }

        public void RouteApplication(int idCloud)
        {
            mSessionServiceClient.RouteApplication(idCloud, DefaultServiceExceptionCallback);
        }

        /// <summary>
        /// Returns true only when the base directory lies under the fixed development source
        /// folder. Any error counts as not development.
        /// </summary>
        private static bool SafeIsDevelopmentEnvironment()
        {
            try {
                return AppDomain.CurrentDomain.BaseDirectory.StartsWith(@"D:\gitSource\", StringComparison.OrdinalIgnoreCase);
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// Compares the newest last-write time in the local SearchEstroDllPath folder with the
        /// newest one in the matching build-share folder. Any error, including an empty folder,
        /// counts as up to date so startup is never blocked.
        /// </summary>
        private static bool SafeIsEstroAfBuildUpdated()
        {
            try {
                var searchEstroDllPath = ConfigurationManager.AppSettings["SearchEstroDllPath"];
                var localEstroDllMaxUtcLastWriteTime = Directory.GetFiles(searchEstroDllPath)
                                                                .Select(f => new FileInfo(f))
                                                                .Max(fi => fi.LastWriteTimeUtc);
                // Example: for a path ending in A\B\C\, the parts end with A, B, C, so the
                // trailing build path is A\B.
                var pathParts = searchEstroDllPath.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                var buildTrailingPath = $"{pathParts[pathParts.Length - 3]}{Path.DirectorySeparatorChar}{pathParts[pathParts.Length - 2]}";
                var remoteEstroDllMaxUtcLastWriteTime = Directory.GetFiles($@"\\buildserver.example\EstroAf3Redist\Bin\{buildTrailingPath}\")
                                                                .Select(f => new FileInfo(f))
                                                                .Max(fi => fi.LastWriteTimeUtc);
                // Up to date means the remote build is less than 5 days newer. Example: remote
                // files 7 days newer give false, and local files newer than remote also give true.
                return remoteEstroDllMaxUtcLastWriteTime.Subtract(localEstroDllMaxUtcLastWriteTime) < TimeSpan.FromDays(5);
            }
            catch {
                return true;
            }
        }

        /// <summary>
        /// Runs SetupEstroAF.bat with elevation, then kills every Configurator and IISExpress
        /// process. All errors are swallowed.
        /// </summary>
        private static void SafeExecuteSetupEstroAfBat()
        {
            void KillProcesses(string processName) {
                var processes = Process.GetProcessesByName(processName);
                if (processes != null && processes.Any())
                    foreach (var process in processes) {
                        process.Kill();
                    }
            } 

            try {
                // The batch folder is found by replacing \Bin\ with \Bat\ in SearchAppDllPath,
                // which is a case-sensitive replacement.
                var estroAfBatPath = Path.Combine(ConfigurationManager.AppSettings["SearchAppDllPath"].Replace(@"\Bin\", @"\Bat\"), @"SetupEstroAF.bat");
                ProcessHelper.RunWithElevation(estroAfBatPath, "");
                KillProcesses("Configurator");
                KillProcesses("IISExpress");
            }
            catch {
            }
        }
    }
}
