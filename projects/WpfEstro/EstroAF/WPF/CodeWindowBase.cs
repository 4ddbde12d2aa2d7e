/*
 * Provides an abstract WPF window that hosts a code-driven item. It loads the item's entity on
 * first visibility, routes UI commands to the service layer, and manages template parts, theming,
 * sizing, saved settings and a busy overlay. IItemWindow.Init needs to run first: it creates the
 * cancellation source, the title and the service client that the later steps use.
 * OnUICommandReceiver dispatches on command keys. Most work runs on the thread pool, and results
 * come back to the UI through DispatcherExt.SafeInvoke. A counter pairs SetBusyIndicator and
 * UnsetBusyIndicator calls, so nested operations share one indicator and one key block. Closing
 * saves settings when loaded, then disposes the window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Border = System.Windows.Controls.Border;
using Image = System.Windows.Controls.Image;
using Pellarex.EstroAF.WPF.UserControls;

namespace Pellarex.EstroAF.WPF {

    /// <summary>
    /// Abstract base for item windows. As an IUICommandReceiver, commands built by CreateCommand
    /// reach this window through Execute. As an IItemWindow, the host initializes it from a menu
    /// configuration before showing it.
    /// </summary>
    [EstroAFDesignerSupport()]
    public abstract class CodeWindowBase : Window, IDisposable, IItemWindow, IUICommandReceiver {


        /// <summary>
        /// Menu configuration received in Init. Its Name keys the cancellation source, the service
        /// client and the saved window settings.
        /// </summary>
        protected MenuItemConfig mMenuItemConfig;
        /// <summary>
        /// Created in Init and cleared in Dispose. Command cases and the entity read go through it.
        /// </summary>
        CodeWindowServiceClient mServiceClient;
        /// <summary>
        /// Recreated by SetEntity each time a new entity is assigned.
        /// </summary>
        protected CodeWindowCommand mServerCommand;
        /// <summary>
        /// Current entity. It is handed as SourceEntity to the action views, reports, data views
        /// and modals opened from this window.
        /// </summary>
        protected AbstractCodeWindowEntity mEntity;
        /// <summary>
        /// Created lazily by the ClientCommand property.
        /// </summary>
        CodeWindowClientCommand mClientCommand;

        /// <summary>
        /// Saved size and state. OnSettingsLoad loads it, ApplySettings applies it, OnSettingsSave
        /// writes it on close, and the Ctrl+F4 reset sets it to null.
        /// </summary>
        WindowSettings mSettings;
        /// <summary>
        /// Template part. When the template has none, the busy methods do nothing and IsBusy
        /// returns false.
        /// </summary>
        BusyIndicator mBusyIndicator;
        /// <summary>
        /// Nesting depth of busy requests. It is only changed on the dispatcher inside
        /// SetBusyIndicator and UnsetBusyIndicator, and it never drops below zero.
        /// </summary>
        int mIsBusyCounter;
        Grid mWindowGrid;
        Image mPartIcon;
        Border mPartWindowBorder;
        protected ContentPresenter mUserDefinedContent;
        protected FrameworkElement mMainContainer;
        /// <summary>
        /// Brushes assigned in XAML, captured in OnInitialized. A null value means the themed
        /// resource is used instead.
        /// </summary>
        Brush mXamlBackground;
        Brush mPanelBackgroundAlternative;
        Brush mXamlBorderBrush;
        Brush mXamlForeground;
        /// <summary>
        /// Ribbon button state brushes, loaded in InitResources with reduced opacity.
        /// </summary>
        Brush mOverRibbonButtonBackground;
        Brush mPressedRibbonButtonBackground;
        Brush mCheckedRibbonButtonBackground;
        Panel mPartResizeGrip;
        System.Windows.Controls.Ribbon.Ribbon mMainRibbon;
        Panel mChildWindowContainerPanelElement;
        Grid mPartDocumentNavigationPanel;
        /// <summary>
        /// Tab most recently added by a ribbon selection change, or null.
        /// </summary>
        Core.RibbonTab mSelectedRibbonTab;
        protected WindowTitleBar mPartTitleBar;
        /// <summary>
        /// Created in Init. Its token goes to the dispatcher and thread-pool helpers throughout
        /// this class, and Dispose cancels it.
        /// </summary>
        protected CancellationTokenSource mCTS;
        /// <summary>
        /// Border padding while the window is maximized. OnStateChanged swaps it with the Border
        /// default for the other states.
        /// </summary>
        Thickness mMaximizedPadding = new Thickness(6d);

        /// <summary>
        /// Exposes the template ribbon. OnApplyTemplate overwrites any value set earlier, and
        /// Dispose sets it to null.
        /// </summary>
        public System.Windows.Controls.Ribbon.Ribbon WindowRibbon {
            get {
                return mMainRibbon;
            }
            set {
                mMainRibbon = value;
            }
        }



        /// <summary>
        /// Runtime wiring (lifecycle handlers, content sizing, centering, the Ctrl+F4 key handler)
        /// is skipped in the designer.
        /// </summary>
        public CodeWindowBase() {
            // Both the default style lookup and InitResources resolve the CodeWindowBase style
            // through this key.
            base.DefaultStyleKey = typeof(CodeWindowBase);

            if (!WpfUtility.IsDesignMode(this)) {
                Closed += new EventHandler(WindowBase_Closed);
                SourceInitialized += new EventHandler(WindowBase_SourceInitialized);
                Activated += new EventHandler(WindowBase_Activated);

                // The window starts sized to its content. The first Activated switches to manual
                // sizing once ScaleWindow has run, so user resizing sticks.
                base.SizeToContent = SizeToContent.WidthAndHeight;
                base.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                base.Loaded += WindowBase_Loaded;

                Keyboard.AddKeyUpHandler(this, WindowKeyUpHandler);
            }

            // The colours are cleared before any XAML of a derived class sets them, so
            // OnInitialized can tell XAML-assigned brushes (non-null) from unset ones (null).
            Background = null;
            Foreground = null;
            BorderBrush = null;
        }

        /// <summary>
        /// Built on first access by CreateCommand, around an invoker created for this window.
        /// </summary>
        protected CodeWindowClientCommand ClientCommand {
            get {
                if (mClientCommand == null) {
                    mClientCommand = CreateCommand<CodeWindowClientCommand>();
                }
                return mClientCommand;
            }
        }

        /// <summary>
        /// Falls back to CancellationToken.None before Init has created mCTS, so helpers called
        /// that early receive a token that is never cancelled.
        /// </summary>
        internal CancellationToken CancellationToken {
            get {
                if (mCTS == null) {
                    return CancellationToken.None;
                } else {
                    return mCTS.Token;
                }
            }
        }


        /// <summary>
        /// Explicit interface member. Every command goes to OnUICommandReceiver.
        /// </summary>
        Object IUICommandReceiver.Execute(IUICommand command) {
            return OnUICommandReceiver(command);
        }

        /// <summary>
        /// Dispatches on command.Key. Params is cast to an object array whose slot layout depends
        /// on the key. Async keys return null at once, then release the busy level and set
        /// Processed in their completion callbacks. Only the container-settings and EDI keys return
        /// a value. A StopCallingThreadException from the blocking EDI reads is unwrapped and
        /// rethrown to the caller. Any other exception shows the exception window, and the method
        /// returns null.
        /// </summary>
        private object OnUICommandReceiver(IUICommand command) {
            try {
                // Captured by the thread-pool lambdas below. Each case assigns it before queuing
                // its work.
                string item = "";
                // Takes one busy level on the dispatcher. Branches release it in their callbacks,
                // or before returning for synchronous keys.
                SetBusyIndicator();
                switch (command.Key) {
                    // Params: [0] action name, [1] entity, [2] result callback. Processed is set
                    // only when the server replies, inside the callback, before the caller's
                    // callback runs.
                    case "ExecuteActionAsync": {
                            var executeActionCallback = ((object[])command.Params)[2] as Action<ResultEntity>;
                            mServiceClient.ExecuteActionAsync(
                                (string)((object[])command.Params)[0],
                                (AbstractCodeWindowEntity)((object[])command.Params)[1],
                                r => {
                                    command.Processed = true;
                                    UnsetBusyIndicator();
                                    executeActionCallback(r);
                                }, null);
                            return null;
                        }
                    // Params: [0] item name, [1] GenericParamEntity, [2] callback receiving the
                    // entity. ReadParamEntity blocks on a wait handle, so it runs on a pool
                    // thread, and getEntityCallback is invoked on that thread.
                    case "GetEntityAsync": {
                            command.Processed = true;
                            var getEntityCallback = ((object[])command.Params)[2] as Action<AbstractBindableEntity>;
                            ThreadPoolHelper.QueueUserWorkItem(
                                () => {
                                    var ent = ReadParamEntity(
                                        ((object[])command.Params)[0] as string,
                                        ((object[])command.Params)[1] as GenericParamEntity);
                                    UnsetBusyIndicator();
                                    getEntityCallback(ent);
                                }
                                , CancellationToken);
                            return null;
                        }
                    // Params: [0] card item name, [1] and [2] passed to card.Show, [3] completion
                    // callback. The card is created from a pool thread and shown on the
                    // dispatcher; then busy is released and the callback runs. Creation errors go
                    // to ServiceExceptionHandler. This case reads mCTS.Token directly instead of
                    // the CancellationToken property, so it needs Init to have run.
                    case "ShowCardAsync": {
                            var showCardCallback = ((object[])command.Params)[3] as Action;
                            item = ((object[])command.Params)[0] as string;
                            command.Processed = true;
                            ThreadPoolHelper.QueueUserWorkItem(
                                () => {
                                    EstroApplication.Current.CreateCardAsync(item, card => {
                                        DispatcherExt.SafeInvoke(Dispatcher, () => {

                                            card.Show(((object[])command.Params)[1], ((object[])command.Params)[2]);
                                            this.UnsetBusyIndicator();
                                            showCardCallback();
                                        }
                                        , mCTS.Token);
                                    }, e => ServiceExceptionHandler(e));

                                },
                                mCTS.Token
                                );
                            return null;
                        }
                    // Same layout and flow as ShowCardAsync, but it creates an active card and
                    // uses the CancellationToken property.
                    case "ShowActiveCardAsync": {
                            var showActiveCardCallback = ((object[])command.Params)[3] as Action;
                            item = ((object[])command.Params)[0] as string;
                            command.Processed = true;
                            ThreadPoolHelper.QueueUserWorkItem(
                                () => {
                                    EstroApplication.Current.CreateActiveCardAsync(item, card => {
                                        DispatcherExt.SafeInvoke(Dispatcher, () => {

                                            card.Show(((object[])command.Params)[1], ((object[])command.Params)[2]);
                                            this.UnsetBusyIndicator();
                                            showActiveCardCallback();
                                        }
                                        , CancellationToken);
                                    }, e => ServiceExceptionHandler(e));
                                },
                                CancellationToken
                                );
                            return null;
                        }
                    // Params: [0] item name, [1] completion callback, [2]
                    // AbstractActionViewEntity, [3] client parameter, [4] GenericParamEntity. The
                    // callback slot is 1 here, not 3 as in the card cases. The view receives this
                    // window's entity as SourceEntity before Show.
                    case "ShowActionViewAsync": {
                            var showActionViewCallback = ((object[])command.Params)[1] as Action;
                            item = ((object[])command.Params)[0] as string;
                            command.Processed = true;
                            ThreadPoolHelper.QueueUserWorkItem(
                                () => {
                                    EstroApplication.Current.CreateActionViewAsync(item, actionView => {
                                        DispatcherExt.SafeInvoke(Dispatcher, () => {
                                            actionView.SourceEntity = mEntity;
                                            actionView.Show(
                                                (AbstractActionViewEntity)((object[])command.Params)[2],
                                                ((object[])command.Params)[3],
                                                (GenericParamEntity)((object[])command.Params)[4]);
                                            UnsetBusyIndicator();
                                            showActionViewCallback();
                                        }
                                        , CancellationToken);
                                    }, e => ServiceExceptionHandler(e));

                                },
                                CancellationToken
                                );
                            return null;
                        }
                    // Same slot layout as action views, plus [5], a PrintAction forwarded to
                    // report.Show.
                    case "ShowReportAsync": {
                            var showReportcallback = ((object[])command.Params)[1] as Action;
                            item = ((object[])command.Params)[0] as string;
                            command.Processed = true;
                            ThreadPoolHelper.QueueUserWorkItem(
                                () => {
                                    EstroApplication.Current.CreateReportAsync(item, report => {
                                        DispatcherExt.SafeInvoke(Dispatcher, () => {
                                            report.SourceEntity = mEntity;
                                            report.Show(
                                                (AbstractReportEntity)((object[])command.Params)[2],
                                                ((object[])command.Params)[3],
                                                (GenericParamEntity)((object[])command.Params)[4], (PrintAction)((object[])command.Params)[5]);
                                            UnsetBusyIndicator();
                                            showReportcallback();
                                        }
                                        , CancellationToken);

                                    }, e => ServiceExceptionHandler(e));
                                },
                                CancellationToken
                                );
                            return null;
                        }
                    // Same slot layout as action views, with an AbstractDataViewEntity in [2]; the
                    // data view also receives mEntity as SourceEntity.
                    case "ShowDataViewAsync": {
                            var showDataViewCallback = ((object[])command.Params)[1] as Action;
                            item = ((object[])command.Params)[0] as string;
                            command.Processed = true;
                            ThreadPoolHelper.QueueUserWorkItem(
                                () => {
                                    EstroApplication.Current.CreateDataViewAsync(item, dataview => {
                                        DispatcherExt.SafeInvoke(Dispatcher, () => {
                                            dataview.SourceEntity = mEntity;
                                            dataview.Show(
                                                (AbstractDataViewEntity)((object[])command.Params)[2],
                                                ((object[])command.Params)[3],
                                                (GenericParamEntity)((object[])command.Params)[4]);
                                            UnsetBusyIndicator();
                                            showDataViewCallback();
                                        }
                                        , CancellationToken);
                                    }, e => ServiceExceptionHandler(e));

                                },
                                CancellationToken
                                );
                            return null;
                        }
                    // Same slot layout as action views, with an AbstractWizardEntity in [2].
                    // Unlike views and reports, no SourceEntity is assigned.
                    case "ShowWizardAsync": {
                            var showWizardCommand = ((object[])command.Params)[1] as Action;
                            item = ((object[])command.Params)[0] as string;
                            command.Processed = true;
                            ThreadPoolHelper.QueueUserWorkItem(
                                () => {
                                    EstroApplication.Current.CreateWizardAsync(item, wizard => {
                                        DispatcherExt.SafeInvoke(Dispatcher, () => {
                                            wizard.Show(
                                                (AbstractWizardEntity)((object[])command.Params)[2],
                                                ((object[])command.Params)[3],
                                                (GenericParamEntity)((object[])command.Params)[4]);
                                            UnsetBusyIndicator();
                                            showWizardCommand();
                                        }
                                        , CancellationToken);
                                    }, e => ServiceExceptionHandler(e));

                                },
                                CancellationToken
                                );

                            return null;
                        }
                    // Params: [0] TextItem message, [1] UserMessageButton, [2] result callback,
                    // [3] exception callback. OK and OKCancel get the information icon; YesNo and
                    // YesNoCancel get the question icon. The busy level taken above is released by
                    // CoreShowChildWindowAsync when the dialog opens.
                    case "ShowUserMessageAsync": {
                            var message = ((object[])command.Params)[0] as TextItem;
                            var btn = (UserMessageButton)((object[])command.Params)[1];
                            var showUserMessageCallback = ((object[])command.Params)[2] as Action<UserMessageResult>;
                            var exceptionCallback = ((object[])command.Params)[3] as Action<Exception>;
                            command.Processed = true;

                            // The dialog is built inside the dispatcher call because WPF controls
                            // belong to the UI thread.
                            ThreadPoolHelper.QueueUserWorkItem(
                                () => {
                                    DispatcherExt.SafeInvoke(Dispatcher, () => {
                                        switch (btn) {
                                            case UserMessageButton.OK: {
                                                    var msg = new UserMessageUC() { Message = message, MessageButtons = MessageBoxButton.OK, MessageIcon = MessageBoxImage.Information };
                                                    ShowUserMessage(msg, showUserMessageCallback, exceptionCallback);
                                                    break;
                                                }
                                            case UserMessageButton.OKCancel: {
                                                    var msg = new UserMessageUC() { Message = message, MessageButtons = MessageBoxButton.OKCancel, MessageIcon = MessageBoxImage.Information };
                                                    ShowUserMessage(msg, showUserMessageCallback, exceptionCallback);
                                                    break;
                                                }
                                            case UserMessageButton.YesNo: {
                                                    var msg = new UserMessageUC() { Message = message, MessageButtons = MessageBoxButton.YesNo, MessageIcon = MessageBoxImage.Question };
                                                    ShowUserMessage(msg, showUserMessageCallback, exceptionCallback);
                                                    break;
                                                }
                                            case UserMessageButton.YesNoCancel: {
                                                    var msg = new UserMessageUC() { Message = message, MessageButtons = MessageBoxButton.YesNoCancel, MessageIcon = MessageBoxImage.Question };
                                                    ShowUserMessage(msg, showUserMessageCallback, exceptionCallback);
                                                    break;
                                                }
                                        }
                                    },
                                    CancellationToken);
                                },
                                CancellationToken);
                            return null;
                        }
                    // Blocking reads that return entity data info to the caller; see
                    // OnUIEDICommands.
                    case "GetEntityDataInfo":
                    case "GetEntityDataInfoArray":
                    case "GetEntityDataInfo_Entity":
                    case "GetEntityDataInfoArray_Entity": {
                            return OnUIEDICommands(command);
                        }


                    // Params: [0] modal item name, [1] input entity, [2] client parameter, [3]
                    // GenericParamEntity, [4] delegate invoked with the modal's Output when it
                    // closes.
                    case nameof(ShowModalAsync): {
                            var itemName = ((object[])command.Params)[0] as string;
                            var inputEntity = ((object[])command.Params)[1] as AbstractModalEntity;
                            var clientParam = ((object[])command.Params)[2];
                            var serverParam = ((object[])command.Params)[3] as GenericParamEntity;
                            var callback = ((object[])command.Params)[4] as Delegate;

                            command.Processed = true;
                            ShowModalAsync(itemName, inputEntity, clientParam, serverParam, callback);

                            return null;
                        }

                    // Synchronous. It returns settings for the hosted control and releases a busy
                    // level only if the indicator currently reports busy.
                    case "CtrlGetContainerSettings": {
                            var settings = OnCreateContainerSettings();
                            command.Processed = true;
                            if (IsBusy()) {
                                UnsetBusyIndicator();
                            }
                            return settings;
                        }

                    // Params: [0] and [1] strings, [2] DataParameters, [3] result callback, [4]
                    // error callback. Results go straight to the caller's callbacks, and the case
                    // falls through to the final return null.
                    case "Ctrl_AutoCompleteAsync": {
                            mServiceClient.Controls.ESAutoCompleteReadAsync(
                                (string)((object[])command.Params)[0],
                                (string)((object[])command.Params)[1],
                                (DataParameters)((object[])command.Params)[2],
                                (Action<List<AutoCompleteItem>>)((object[])command.Params)[3],
                                (Action<Exception>)((object[])command.Params)[4]);
                            command.Processed = true;
                            break;
                        }
                    // Unknown keys are marked processed and release the busy level taken above.
                    default: command.Processed = true; UnsetBusyIndicator(); return null;
                }
            } catch (StopCallingThreadException ex) {
                // Rethrows the original server exception with its own stack trace, not the wrapper
                // that OnUIEDICommands or ReadParamEntity used to carry it.
                UnsetBusyIndicator();
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            } catch (Exception ex) {
                // ShowExceptionWindow releases one busy level before showing the error.
                ShowExceptionWindow(ex);
            }

            return null;
        }

        /// <summary>
        /// Turns asynchronous EDI reads into blocking calls. The read is queued on the pool, and
        /// this thread waits on a manual-reset handle that both the success and error callbacks
        /// set. Params: [0] string and [1] DataParameters, or a GenericParamEntity for the _Entity
        /// keys. After the switch, a recorded server error is rethrown wrapped in
        /// StopCallingThreadException.
        /// </summary>
        private object OnUIEDICommands(IUICommand command) {

            Exception lastServerExcetion = null;
            object rval = null;
            EntityDataInfoBase edi = null;
            EntityDataInfoBase[] ediList = null;

            // One handle per call, shared by whichever case runs; the pool-thread callbacks set
            // it.
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);

            switch (command.Key) {
                case "GetEntityDataInfo": {

                        // A busy level with a 1000 ms display delay is opened only when none is
                        // shown. SetBusyIndicator saves the previous delay for UnsetBusyIndicator
                        // to restore.
                        if (!IsBusy()) {
                            SetBusyIndicator(1000);
                        }

                        ThreadPoolHelper.QueueUserWorkItem(() => {
                            mServiceClient.EDI.ReadAsync(
                                (string)((object[])command.Params)[0],
                                (DataParameters)((object[])command.Params)[1],
                                ed => {
                                    edi = ed;
                                    ewh.Set();
                                }, ex => {
                                    lastServerExcetion = ex;
                                    ewh.Set();
                                });
                        }, CancellationToken);
                        // Waits until one of the two callbacks fires; no timeout is given.
                        ewh.WaitOne();

                        // A level is released only while the indicator reports busy.
                        if (IsBusy()) {
                            UnsetBusyIndicator();
                        }

                        command.Processed = true;
                        rval = edi;
                        break;
                    }
                case "GetEntityDataInfoArray": {
                        if (!IsBusy()) {
                            SetBusyIndicator(1000);
                        }

                        ThreadPoolHelper.QueueUserWorkItem(() => {
                            mServiceClient.EDI.ReadListAsync(
                                (string)((object[])command.Params)[0],
                                (DataParameters)((object[])command.Params)[1],
                            ed => {
                                ediList = ed;
                                ewh.Set();
                            }, ex => {
                                lastServerExcetion = ex;
                                ewh.Set();
                            });
                        }, CancellationToken);
                        ewh.WaitOne();

                        if (IsBusy()) {
                            UnsetBusyIndicator();
                        }

                        command.Processed = true;
                        rval = ediList;
                        break;
                    }
                case "GetEntityDataInfo_Entity": {

                        if (!IsBusy()) {
                            SetBusyIndicator(1000);
                        }

                        ThreadPoolHelper.QueueUserWorkItem(() => {
                            mServiceClient.EDI.ReadAsync(
                                (string)((object[])command.Params)[0],
                                (GenericParamEntity)((object[])command.Params)[1],
                                ed => {
                                    // This overload's result is cast to EntityDataInfoBase.
                                    edi = (EntityDataInfoBase)ed;
                                    ewh.Set();
                                }, ex => {
                                    lastServerExcetion = ex;
                                    ewh.Set();
                                });
                        }, CancellationToken);
                        ewh.WaitOne();

                        if (IsBusy()) {
                            UnsetBusyIndicator();
                        }

                        command.Processed = true;
                        UnsetBusyIndicator();
                        rval = edi;
                        break;
                    }

                case "GetEntityDataInfoArray_Entity": {

                        if (!IsBusy()) {
                            SetBusyIndicator(1000);
                        }

                        ThreadPoolHelper.QueueUserWorkItem(() => {
                            mServiceClient.EDI.ReadListAsync(
                               (string)((object[])command.Params)[0],
                               (GenericParamEntity)((object[])command.Params)[1],
                               ed => {
                                   ediList = ed;
                                   ewh.Set();
                               },
                               ex => {
                                   lastServerExcetion = ex;
                                   ewh.Set();
                               });
                        }, CancellationToken);
                        ewh.WaitOne();

                        if (IsBusy()) {
                            UnsetBusyIndicator();
                        }

                        command.Processed = true;
                        UnsetBusyIndicator();
                        rval = ediList;
                        break;
                    }
            }
            // Checked after the switch so the busy cleanup has already run. OnUICommandReceiver
            // unwraps this exception.
            if (lastServerExcetion != null) {
                throw new StopCallingThreadException(lastServerExcetion);
            }

            return rval;
        }

        /// <summary>
        /// Opens the message as a child window and hands the control's Result to the callback once
        /// the window closes.
        /// </summary>
        private void ShowUserMessage(IUserMessageControl control, Action<UserMessageResult> callback, Action<Exception> callbackException) {
            ShowChildWindowAsync((IDialogControl)control, uc => {
                if (callback != null) {
                    callback(control.Result);
                }
            }, callbackException);
        }

        private void ShowChildWindowAsync(IDialogControl control, Action<ContentControl> closeAction, Action<Exception> exceptionCallback) {
            ShowChildWindowAsync(control, null, closeAction, exceptionCallback);
        }

        /// <summary>
        /// The title comes from the given TextItem, then from the control's Caption text, and
        /// otherwise is an empty string.
        /// </summary>
        internal void ShowChildWindowAsync(IDialogControl control, TextItem title, Action<ContentControl> closeAction, Action<Exception> exceptionCallback) {
            string ttl = String.Empty;
            if (title != null) {
                ttl = title.Text;
            } else
                ttl = control.Caption == null ? string.Empty : control.Caption.Text;


            CoreShowChildWindowAsync(control, ttl, true, true, closeAction, exceptionCallback, false);
        }

        /// <summary>
        /// Restores a minimized owner so the child can be seen, releases one busy level and
        /// remembers the focused control. It then opens the child; on close, the caller's callback
        /// runs and focus goes back to the remembered control. Exceptions thrown while opening go
        /// to exceptionCallback, or are dropped when it is null.
        /// </summary>
        private void CoreShowChildWindowAsync(IDialogControl control, String title, Boolean closeButtonVisibile, Boolean toolbarVisible, Action<ContentControl> callback, Action<Exception> exceptionCallback, Boolean blocking) {
            Control lastFocusedControl;
            try {

                if (this.WindowState == WindowState.Minimized) {
                    this.WindowState = WindowState.Normal;
                }

                this.UnsetBusyIndicator();

                var userControl = control as ContentControl;
                lastFocusedControl = Keyboard.FocusedElement as Control;
                CoreShowOtherWindow(control, title, uc => {
                    if (callback != null) {
                        callback(uc);
                    }
                    RestoreFocusOnControl(lastFocusedControl);
                }
                , exceptionCallback,
                userControl);
            } catch (Exception ex) {
                if (exceptionCallback != null) {
                    exceptionCallback(ex);
                }
            }
        }


        /// <summary>
        /// Falls back to focusing the window itself. Requerying commands refreshes their CanExecute
        /// state after the child has closed.
        /// </summary>
        protected virtual void RestoreFocusOnControl(Control lastFocusedControl) {
            if (lastFocusedControl != null) {
                lastFocusedControl.Focus();
            } else {
                this.Focus();
            }
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Hosts the control in a ChildWindowHost owned by this window, centered on it and not
        /// resizable. A UserMessageUC gets widths tied to the owner: owner 1000 wide and control
        /// 400 give a message width of 700 and host bounds of 400 to 750. Any other control sets
        /// the host size from its own, then stretches inside the host, which sizes to content.
        /// </summary>
        private void CoreShowOtherWindow(IDialogControl control, string title, Action<ContentControl> callback, Action<Exception> exceptionCallback, ContentControl userControl) {

            ChildWindowHost windowHost = new ChildWindowHost();

            windowHost.Owner = this;
            windowHost.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            windowHost.SizeToContent = SizeToContent.Manual;
            windowHost.ResizeMode = ResizeMode.NoResize;

            windowHost.Title = title;

            if (typeof(UserMessageUC).IsAssignableFrom(userControl.GetType())) {
                var uuc = (UserMessageUC)userControl;
                uuc.MessageWidth = Math.Max(this.ActualWidth * 0.7, userControl.Width);
                windowHost.MinWidth = userControl.Width;
                windowHost.MaxWidth = Math.Max(this.ActualWidth * 0.75, userControl.Width);
                // Width goes back to NaN (Auto) so the message follows the host, after its fixed
                // width has fed the limits above.
                userControl.Width = Double.NaN;
                // Host height is the message height plus the modal toolbar height, minus 4.
                windowHost.Height = uuc.Height + ModalToolbar.DEFAULT_TOOLBAR_HEIGHT - 4;
            } else {
                // NaN (Auto) sizes count as 0, and the larger of Width and MinWidth wins; for
                // example, Width NaN with MinWidth 300 gives 300.
                windowHost.Width = Math.Max(double.IsNaN(userControl.Width) ? 0 : userControl.Width, double.IsNaN(userControl.MinWidth) ? 0 : userControl.MinWidth);
                windowHost.Height = Math.Max(double.IsNaN(userControl.Height) ? 0 : userControl.Height, double.IsNaN(userControl.MinHeight) ? 0 : userControl.MinHeight);
                windowHost.MinWidth = double.IsNaN(windowHost.Width) ? 0 : windowHost.Width;
                windowHost.MinHeight = double.IsNaN(windowHost.Height) ? 0 : windowHost.Height;
                windowHost.SizeToContent = SizeToContent.WidthAndHeight;
                userControl.Width = Double.NaN;
                userControl.Height = Double.NaN;
                userControl.VerticalAlignment = VerticalAlignment.Stretch;
                userControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            }
            windowHost.Content = userControl;

            control.ParentContainer = windowHost;

            // Key presses on this owner window are swallowed while the child is open; the Closed
            // handler below removes this handler.
            Keyboard.AddPreviewKeyDownHandler(this, DisableInput);

            // Declared before assignment so the lambda can unsubscribe itself.
            EventHandler windowHost_Closed = null;
            windowHost_Closed = (o, e) => {
                try {
                    Keyboard.RemovePreviewKeyDownHandler(this, DisableInput);
                    windowHost.Closed -= windowHost_Closed;
                    if (callback != null) {
                        callback(userControl);
                    }
                } catch (Exception ex) {
                    if (exceptionCallback != null) {
                        exceptionCallback(ex);
                    }
                }
            };
            windowHost.Closed += windowHost_Closed;
            // Show, not ShowDialog: this returns at once, and the outcome arrives through the
            // Closed handler.
            windowHost.Show();
        }

        /// <summary>
        /// Blocking read of any item's entity by name. It first asks the menu service whether the
        /// item can be created and what its ItemType is, then reads through the matching service
        /// client while this thread waits on a manual-reset handle. For widgets, the result is a
        /// new instance of the configured entity type, not server data. Recorded errors are
        /// rethrown as StopCallingThreadException after the wait.
        /// </summary>
        protected AbstractBindableEntity ReadParamEntity(string itemName, GenericParamEntity param) {
            Exception lastServerException = null;
            AbstractBindableEntity entity = null;
            EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);

            // Every service client in this method reports errors here. It releases the waiting
            // thread and records the error, which is checked after the wait.
            Action<Exception> unlockAndHandleException = e => {
                ewh.Set();
                lastServerException = e;

            };

            MenuServiceClient fs = new MenuServiceClient(CancellationToken, unlockAndHandleException);

            fs.CanCreateAsync(itemName, (ok, config) => {
                if (ok) {
                    switch (config.Type) {
                        case ItemType.ActionView: {
                                ActionViewServiceClient s = new ActionViewServiceClient(itemName, CancellationToken, unlockAndHandleException);

                                s.ReadAsync(param, (e) => {
                                    entity = e;
                                    ewh.Set();
                                });
                                break;
                            }
                        case ItemType.DataView: {
                                DataViewServiceClient s = new DataViewServiceClient(itemName, CancellationToken, unlockAndHandleException);
                                s.ReadAsync(param, (e) => {
                                    entity = e;
                                    ewh.Set();
                                });
                                break;
                            }
                        case ItemType.Report: {
                                ReportServiceClient s = new ReportServiceClient(itemName, CancellationToken, unlockAndHandleException);
                                s.ReadAsync(param, (e) => {
                                    entity = e;
                                    ewh.Set();
                                });
                                break;
                            }
                        case ItemType.Modal: {
                                ModalServiceClient s = new ModalServiceClient(itemName, CancellationToken, unlockAndHandleException);

                                s.ReadAsync(param, (e) => {
                                    entity = e;
                                    ewh.Set();
                                });
                                break;
                            }

                        case ItemType.Wizard: {

                                WizardServiceClient s = new WizardServiceClient(itemName, CancellationToken, unlockAndHandleException);

                                // Wizard reads take no parameter, so param is not used for
                                // wizards.
                                s.ReadAsync((e) => {
                                    entity = e;
                                    ewh.Set();
                                });
                                break;
                            }
                        case ItemType.Widget: {
                                WidgetServiceClient s = new WidgetServiceClient(itemName, CancellationToken, unlockAndHandleException);
                                s.ReadConfigAsync((e) => {
                                    // Builds an instance of the type named in the widget
                                    // configuration; the as-cast yields null when that type is not
                                    // an AbstractWidgetEntity.
                                    entity = TypeHelper.Create(e.EntityQualifiedName) as AbstractWidgetEntity;
                                    ewh.Set();
                                });
                                break;
                            }
                        default:
                            throw new NotSupportedException();
                    }
                } else {
                    throw new CreateItemException(config?.Description ?? itemName, "non può essere creato.\nControllare la licenza oppure i permessi utente.");
                }
            }, ex => {
                // Tags the error with the item name ("null" when absent) before recording it.
                ex.AddInfo("itemName", itemName ?? "null");
                unlockAndHandleException(ex);
                ewh.Set();
            });
            ewh.WaitOne();
            if (lastServerException != null) {
                throw new StopCallingThreadException(lastServerException);
            }

            return entity;
        }


        /// <summary>
        /// Replaces the entity and builds a fresh server command around a new invoker. On first
        /// visibility it is called from whichever thread delivers the loaded entity.
        /// </summary>
        protected void SetEntity(AbstractCodeWindowEntity entity) {
            mEntity = entity;
            mServerCommand = CreateCommand<CodeWindowCommand>();
        }


        #region IItemWindow Members


        /// <summary>
        /// Runs before the window is shown. The cancellation source, title and service client
        /// created here are used by the entity read and the commands. The title is the description,
        /// followed by the database source in parentheses when a user context with database info
        /// exists.
        /// </summary>
        void IItemWindow.Init(MenuItemConfig menuItemConfig) {
            mCTS = CancellationTokenSourceFactory.Create(menuItemConfig.Name, menuItemConfig.IsCustomized(), menuItemConfig.IsFromScript);
            mMenuItemConfig = menuItemConfig;
            string windowTitle = menuItemConfig.Description;
            if (UserContext.Current != null && UserContext.Current.DatabaseInfo != null) {
                windowTitle += " (" + UserContext.Current.DatabaseInfo.DBSource + ")";
            }
            this.Title = windowTitle;
            mServiceClient = new CodeWindowServiceClient(menuItemConfig.Name, CancellationToken, ServiceExceptionHandler);
        }

        /// <summary>
        /// Error sink for the service client built in Init. It moves to the dispatcher so the error
        /// window is created on the UI thread.
        /// </summary>
        protected virtual void ServiceExceptionHandler(Exception ex) {

            DispatcherExt.SafeInvoke(this.Dispatcher, () => {
                ShowExceptionWindow(ex);
            }
            , CancellationToken);
        }

        /// <summary>
        /// Calls a non-public instance constructor of T that takes the invoker, so T needs one.
        /// Each call creates a new invoker for this window.
        /// </summary>
        protected T CreateCommand<T>() {
            UICommandInvoker invoker = UICommandInvokerFactory.Create(this);

            return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { invoker }, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Forwards to Window.Icon.
        /// </summary>
        System.Windows.Media.ImageSource IItemWindow.Icon {
            get {
                return this.Icon;
            }
            set {
                this.Icon = value;
            }
        }

        /// <summary>
        /// Called on the dispatcher after the entity has been set on first visibility. Derived
        /// windows override it to use the loaded data.
        /// </summary>
        public virtual void OnDataLoaded() {
        }

        #endregion

        /// <summary>
        /// Runs once, guarded by disposedValue. It cancels the shared token, detaches the
        /// visibility handler, drops the parameters, service client, commands and entity, disposes
        /// the busy indicator, and strips bindings and event handlers from the visual tree.
        /// Afterwards, command and service fields are null.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                if (disposing) {
                    mCTS.Cancel();

                    IsVisibleChanged -= CodeWindowBase_IsVisibleChanged;
                    ClientParam = null;
                    InputEntity = null;
                    ServerParam = null;
                    mMenuItemConfig = null;
                    mServiceClient = null;
                    mServerCommand = null;
                    mEntity = null;
                    mClientCommand = null;

                    if (mBusyIndicator != null) {
                        mBusyIndicator.Dispose();
                        mBusyIndicator = null;
                    }

                    WindowRibbon = null;
                    BindingOperations.ClearAllBindings(this);
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Both the Closed handler and CodeModalWin_Closed in an opener call this; the
        /// disposedValue guard makes the second call do nothing.
        /// </summary>
        void IDisposable.Dispose() {
            Dispose(disposing: true);
        }

        /// <summary>
        /// Detaches itself, saves settings when they were loaded, notifies CompleteClose, then
        /// disposes the window.
        /// </summary>
        void WindowBase_Closed(object sender, EventArgs e) {
            base.Closed -= new EventHandler(WindowBase_Closed);

            if (mSettings != null) {
                OnSettingsSave();
            }

            if (CompleteClose != null) {
                CompleteClose();
            }

            (this as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Stores Minimized (1) as Normal (0), so a window is never restored minimized; Maximized
        /// (2) is stored as 2. Height and Width are the current values.
        /// </summary>
        protected virtual void OnSettingsSave() {
            if (!IsUserSettingsEnabled || mSettings == null) {
                return;
            }

            Int32 ws = System.Convert.ToInt32(WindowState);
            if (ws == 1) {
                ws = 0;
            }

            mSettings.Height = this.Height;
            mSettings.Width = this.Width;
            mSettings.WindowState = ws;
            UserSettings.Current.Save(mSettings);
        }
        /// <summary>
        /// Window size produced by its own content, captured at SourceInitialized. It is the floor
        /// for saved settings and the target of the Ctrl+F4 reset.
        /// </summary>
        double mWPFMinWidth;
        double mWPFMinHeight;


        /// <summary>
        /// Runs once, after content sizing and before the window appears, so the captured size
        /// reflects the XAML layout before ApplySettings changes the minimums.
        /// </summary>
        void WindowBase_SourceInitialized(object sender, EventArgs e) {
            base.SourceInitialized -= new EventHandler(WindowBase_SourceInitialized);
            this.mWPFMinWidth = this.ActualWidth; //non uso MinWidth perche ora potrebbe contenere un valore salvato nei settings dell'applicazione
            this.mWPFMinHeight = this.ActualHeight;//non uso MinWidth perche ora potrebbe contenere un valore salvato nei settings dell'applicazione
            ApplySettings();
        }

        /// <summary>
        /// Saved sizes are used only when both are at least the content size, and otherwise the
        /// content size wins. For content 700x500, saved 800x600 gives 800x600, while saved 650x600
        /// gives 700x500. Without settings, the minimums are raised to the content size. Either way
        /// the minimums end at least 600x480. A window without an owner is then centered in the
        /// work area.
        /// </summary>
        private void ApplySettings() {

            if (this.mSettings != null && !mSettings.IsEmpty && IsUserSettingsEnabled) {
                if (this.mWPFMinHeight <= this.mSettings.Height && this.mWPFMinWidth <= this.mSettings.Width) {
                    this.MinHeight = this.mSettings.Height;
                    this.MinWidth = this.mSettings.Width;
                } else {
                    this.MinHeight = this.mWPFMinHeight;
                    this.MinWidth = this.mWPFMinWidth;
                }

                // The size equals the chosen minimum, so the window opens at exactly that size.
                this.Height = this.MinHeight;
                this.Width = this.MinWidth;
                this.WindowState = (WindowState)this.mSettings.WindowState;
                // For a restored non-Normal state, content sizing is turned off.
                if (this.WindowState != WindowState.Normal)
                    this.SizeToContent = SizeToContent.Manual;
            } else {


                if (Double.IsNaN(this.MinHeight) || this.MinHeight < mWPFMinHeight) {
                    this.MinHeight = mWPFMinHeight;
                }
                if (Double.IsNaN(this.MinWidth) || this.MinWidth < mWPFMinWidth) {
                    this.MinWidth = mWPFMinWidth;
                }
            }
            // Final floor: for example, a MinWidth of 500 becomes 600.
            this.MinHeight = Math.Max(this.MinHeight, MIN_WINDOW_HEIGHT);
            this.MinWidth = Math.Max(this.MinWidth, MIN_WINDOW_WIDTH);
            if (this.Owner == null) {
                // Centers in the work area, rounded up. A 1920x1040 work area at 0,0 with an
                // 800x600 window gives Left 560 and Top 220.
                double nuovoLeft = Math.Ceiling((SystemParameters.WorkArea.Width - this.Width) / 2 + SystemParameters.WorkArea.Left);
                double nuovoTop = Math.Ceiling((SystemParameters.WorkArea.Height - this.Height) / 2 + SystemParameters.WorkArea.Top);

                if (this.Left != nuovoLeft || this.Top != nuovoTop) {
                    this.WindowStartupLocation = WindowStartupLocation.Manual;
                    this.Left = nuovoLeft;
                    this.Top = nuovoTop;
                }
            }
        }

        /// <summary>
        /// Runs on the first activation only. It applies the application's scale factors, then
        /// leaves content sizing so the user can resize.
        /// </summary>
        void WindowBase_Activated(object sender, EventArgs e) {
            base.Activated -= new EventHandler(WindowBase_Activated);
            ScaleWindow();
            this.SizeToContent = SizeToContent.Manual;
        }

        /// <summary>
        /// Runs on the first load only, when template parts exist, and applies the theme brushes to
        /// them.
        /// </summary>
        void WindowBase_Loaded(object sender, RoutedEventArgs e) {
            Loaded -= WindowBase_Loaded;
            EnsureVisualState();



        }

        /// <summary>
        /// Skipped before initialization, when the XAML brushes are not yet captured. Background
        /// and border prefer the XAML values over the theme. The ribbon state brushes come from
        /// InitResources, and the title bar always takes the themed panel background.
        /// </summary>
        private void EnsureVisualState() {

            if (!IsInitialized) {
                return;
            }
            if (mWindowGrid != null) {
                mWindowGrid.Background = mXamlBackground ?? ControlTheme.ThemedResources.ApplicationBackground;
            }

            if (mPartWindowBorder != null) {
                mPartWindowBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ApplicationBorder;
            }

            if (mMainRibbon != null) {
                mMainRibbon.Background = ControlTheme.ThemedResources.RibbonBackground;
                mMainRibbon.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                mMainRibbon.MouseOverBackground = mOverRibbonButtonBackground;
                mMainRibbon.MouseOverBorderBrush = mOverRibbonButtonBackground;
                mMainRibbon.PressedBackground = mPressedRibbonButtonBackground;
                mMainRibbon.PressedBorderBrush = mPressedRibbonButtonBackground;
                mMainRibbon.CheckedBackground = mCheckedRibbonButtonBackground;
                mMainRibbon.CheckedBorderBrush = mCheckedRibbonButtonBackground;
                mMainRibbon.FocusedBackground = mOverRibbonButtonBackground;
                mMainRibbon.FocusedBorderBrush = mOverRibbonButtonBackground;
            }
            if (mPartDocumentNavigationPanel != null) {
                mPartDocumentNavigationPanel.Background = mXamlBackground ?? ControlTheme.ThemedResources.ApplicationBackground;
            }

            if (mPartTitleBar != null) {
                mPartTitleBar.Background = ControlTheme.ThemedResources.PanelBackground;
            }

            EnsureForeground();
        }

        /// <summary>
        /// Content, ribbon and title bar text prefer the XAML foreground over the theme colour.
        /// Resize grip shapes always use the alternative font colour.
        /// </summary>
        private void EnsureForeground() {
            if (mMainContainer != null) {
                // The attached TextElement.Foreground is inherited by the text inside the content.
                TextElement.SetForeground(mMainContainer, mXamlForeground ?? ControlTheme.ThemedResources.FontColor);
            }


            if (mPartResizeGrip != null) {
                foreach (var item in mPartResizeGrip.Children) {
                    if (item is Shape) {
                        ((Shape)item).Stroke = ControlTheme.ThemedResources.FontColorAlternative;
                    }
                }
            }

            if (mMainRibbon != null) {
                mMainRibbon.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
            }

            if (mPartTitleBar != null) {
                ImageIconElement.SetIconBrush(mPartTitleBar, ControlTheme.ThemedResources.PanelForeground);

                mPartTitleBar.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.PanelForeground;
            }
        }

        /// <summary>
        /// Called after the template is applied and on every state change. The grip becomes visible
        /// only for a resizable window in the Normal state.
        /// </summary>
        private void EnsureWindowState() {
            switch (ResizeMode) {
                case ResizeMode.CanResize:
                case ResizeMode.CanResizeWithGrip:
                    if (mPartResizeGrip != null && WindowState == WindowState.Normal) {
                        mPartResizeGrip.Visibility = Visibility.Visible;
                    }
                    break;
                case ResizeMode.NoResize:
                    if (mPartResizeGrip != null) {
                        mPartResizeGrip.Visibility = Visibility.Collapsed;
                    }
                    break;
            }
        }

        /// <summary>
        /// Finds the named parts; any of them may be missing, which is why later code checks for
        /// null. When settings are enabled, OnSettingsLoad reads mMenuItemConfig.Name, so Init has
        /// to run before the template is applied.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            //Get parts
            mPartIcon = Template.FindName("PART_Icon", this) as Image;
            mPartWindowBorder = Template.FindName("PART_WindowBorder", this) as Border;
            mWindowGrid = Template.FindName("PART_WindowGrid", this) as Grid;
            // This part is cast directly, unlike the others; its content becomes mMainContainer.
            mUserDefinedContent = (ContentPresenter)Template.FindName("PART_UserDefinedContent", this);
            if (mUserDefinedContent != null)
                mMainContainer = (FrameworkElement)mUserDefinedContent.Content;

            mBusyIndicator = Template.FindName("BusyIndicator", this) as BusyIndicator;
            mPartResizeGrip = Template.FindName("PART_ResizeGrip", this) as Panel;
            // The ribbon part is picked up only when it is a Core.Ribbon.
            mMainRibbon = Template.FindName("PART_MainRibbon", this) as Core.Ribbon;
            mChildWindowContainerPanelElement = Template.FindName("ChildWindowPanelElement", this) as Panel;
            mPartDocumentNavigationPanel = Template.FindName("PART_DocumentNavigationPanel", this) as Grid;
            mPartTitleBar = Template.FindName("PART_TitleBar", this) as WindowTitleBar;


            //Init parts
            if (!WpfUtility.IsDesignMode(this)) {
                if (mBusyIndicator != null) {
                    // Hands this window's token to the busy indicator.
                    mBusyIndicator.SetCancellationToken(CancellationToken);
                }

                if (IsUserSettingsEnabled) {
                    OnSettingsLoad();
                }
                if (mMainRibbon != null) {
                    mMainRibbon.SelectionChanged += MainRibbon_SelectionChanged;
                    if (mMainRibbon is Core.Ribbon ribbon) {
                        ribbon.CancellationToken = CancellationToken;
                    }
                }
            }
            EnsureIcon();
            EnsureWindowState();
        }

        /// <summary>
        /// Loads settings by item name. When nothing is stored, it creates a new settings object
        /// with that name, which OnSettingsSave later writes.
        /// </summary>
        private void OnSettingsLoad() {
            mSettings = UserSettings.Current.Load<CodeWindowSettings>(mMenuItemConfig.Name);
            if (mSettings == null || !IsUserSettingsEnabled) {
                mSettings = new CodeWindowSettings() { Name = mMenuItemConfig.Name };
            }
        }

        /// <summary>
        /// Closes the window on a double-click.
        /// </summary>
        void mPartSystemMenuButton_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Marks the mouse event handled so it stops at the overlay area.
        /// </summary>
        void MOverlayArea_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
            e.Handled = true;
        }

        void MOverlayArea_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            e.Handled = true;
        }

        /// <summary>
        /// Cleared first, so a change with no added items leaves no tab selected.
        /// </summary>
        void MainRibbon_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            mSelectedRibbonTab = null;
            //seleziono l'ultimo oggetto toccato nel ribbon.
            if (e.AddedItems.Count > 0) {
                this.mSelectedRibbonTab = e.AddedItems[0] as Core.RibbonTab;
            }
        }

        /// <summary>
        /// Prefers a 16x16 frame from the icon's decoder. Otherwise it shows the icon at its pixel
        /// size, and a bitmap larger than 16 on either side is scaled to 16x16 by a layout
        /// transform; for example, 32x32 gets a scale of 0.5 on both axes.
        /// </summary>
        private void EnsureIcon() {

            if (mPartIcon != null && this.Icon != null) {

                BitmapFrame bitmapFrame = this.Icon as BitmapFrame;
                var frame = bitmapFrame != null && bitmapFrame.Decoder != null ? bitmapFrame.Decoder.Frames.FirstOrDefault(a => a.PixelWidth == 16d && a.PixelHeight == 16d) : null;
                if (frame != null) {
                    mPartIcon.Source = frame;
                    mPartIcon.Width = frame.PixelWidth;
                    mPartIcon.Height = frame.PixelHeight;
                } else {
                    BitmapSource bitmapSource = this.Icon as BitmapSource;
                    mPartIcon.Source = this.Icon;

                    if (bitmapSource != null) {
                        double actualWidth = bitmapSource.PixelWidth;
                        double actualHeight = bitmapSource.PixelHeight;
                        mPartIcon.Width = actualWidth;
                        mPartIcon.Height = actualHeight;
                        if (bitmapSource.PixelWidth > 16 || bitmapSource.PixelHeight > 16) {
                            ScaleTransform t = new ScaleTransform() { ScaleX = 16 / actualWidth, ScaleY = 16 / actualHeight };
                            mPartIcon.LayoutTransform = t;
                        }

                    }

                }


            }
        }

        /// <summary>
        /// Ctrl+F4, even with other modifiers held, resets the size and minimums to the content
        /// size captured at SourceInitialized, floored at 600x480. It then removes the saved
        /// settings, and with mSettings null, OnSettingsSave skips saving on close.
        /// </summary>
        void WindowKeyUpHandler(object sender, KeyEventArgs e) {
            if (e.Handled == false) {
                if (e.Key == Key.F4 && (Keyboard.Modifiers & (ModifierKeys.Control)) == ModifierKeys.Control) {
                    this.Width = Math.Max(mWPFMinWidth, MIN_WINDOW_WIDTH);
                    this.Height = Math.Max(mWPFMinHeight, MIN_WINDOW_HEIGHT);
                    this.MinHeight = this.Height;
                    this.MinWidth = this.Width;
                    if (UserSettings.Current != null) {
                        UserSettings.Current.Remove(mSettings);
                        mSettings = null;
                    }
                    e.Handled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Multiplies the current size by the application's scale factors and returns when nothing
        /// changes. Minimums are lowered if they exceed the new size, and the window moves by half
        /// the change to keep its centre. For example, 800x600 at 1.25 becomes 1000x750, with Left
        /// moving by -100 and Top by -75. When either factor is not 1, the border gets a matching
        /// layout transform and content sizing is turned back on.
        /// </summary>
        protected void ScaleWindow() {
            double newWidth = this.ActualWidth * EstroApplication.Current.ScaleWidth;
            double newHeight = this.ActualHeight * EstroApplication.Current.ScaleHeight;

            if (newWidth == this.ActualWidth && newHeight == this.ActualHeight)
                return;
            this.SizeToContent = SizeToContent.Manual;
            if (this.MinWidth > newWidth)
                this.MinWidth = newWidth;
            if (this.MinHeight > newHeight)
                this.MinHeight = newHeight;

            if (newHeight > 0) {
                this.Top += ((this.ActualHeight - newHeight) / 2.0);
            }
            if (newWidth > 0) {
                this.Left += ((this.ActualWidth - newWidth) / 2.0);
            }
            this.Width = newWidth;
            this.Height = newHeight;


            if (EstroApplication.Current.ScaleWidth != 1 || EstroApplication.Current.ScaleHeight != 1) {
                this.SizeToContent = SizeToContent.WidthAndHeight;
                ScaleTransform m = new ScaleTransform(EstroApplication.Current.ScaleWidth, EstroApplication.Current.ScaleHeight) { CenterX = 0.5, CenterY = 0.5 };
                mPartWindowBorder.LayoutTransform = m;
            }
        }

        /// <summary>
        /// Captures the XAML brushes before base initialization and resource setup, then defers the
        /// entity load until the window first changes visibility.
        /// </summary>
        protected override void OnInitialized(EventArgs e) {
            mXamlBackground = this.Background;
            mXamlForeground = this.Foreground;
            mXamlBorderBrush = this.BorderBrush;

            base.OnInitialized(e);
            InitResources();

            if (!WpfUtility.IsDesignMode(this)) {
                this.IsVisibleChanged += CodeWindowBase_IsVisibleChanged;
            }
        }

        /// <summary>
        /// One-shot handler. On a pool thread it sets the wait cursor and obtains the entity, then
        /// on the dispatcher it refreshes commands, clears the cursor and calls OnDataLoaded.
        /// </summary>
        private void CodeWindowBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            IsVisibleChanged -= CodeWindowBase_IsVisibleChanged;
            ThreadPoolHelper.QueueUserWorkItem((x) => {
                DispatcherExt.SafeInvoke(Dispatcher, () => {
                    EstroApplication.Current.SetWaitCursor();
                }
                , CancellationToken);
                AnalizeInputAndReadEntityAsync((entity) => {
                    SetEntity(entity);
                    DispatcherExt.SafeInvoke(Dispatcher, () => {

                        CommandManager.InvalidateRequerySuggested();
                        EstroApplication.Current.UnsetWaitCursor();
                        OnDataLoaded();
                    }
                    , CancellationToken);
                });
            }
            , CancellationToken
            , null);
        }

        /// <summary>
        /// Reads with ServerParam; errors go to ShowExceptionWindow.
        /// </summary>
        private void ReadEntityAsync(Action<AbstractCodeWindowEntity> callback) {
            mServiceClient.ReadAsync(ServerParam, callback, ShowExceptionWindow);
        }


        /// <summary>
        /// Applies the CodeWindowBase style when no style is set. The brushes are required lookups,
        /// given opacities of 0.6 for the alternative panel, 0.7 for hover, 0.8 for pressed and 0.4
        /// for checked.
        /// </summary>
        private void InitResources() {
            if (WpfUtility.IsSystemDefaultOrNull(this, StyleProperty)) {
                Style = WpfUtility.SafeFindResource<Style>(this, DefaultStyleKey, false);
            }

            mPanelBackgroundAlternative = WpfUtility.SafeFindResource<Brush>(this, "Panel.Background.Alternative", true);
            mPanelBackgroundAlternative.Opacity = 0.6;

            mOverRibbonButtonBackground = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Focused", true);
            mOverRibbonButtonBackground.Opacity = 0.7;
            mPressedRibbonButtonBackground = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Alternative", true);
            mPressedRibbonButtonBackground.Opacity = 0.8;
            mCheckedRibbonButtonBackground = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Focused", true);
            mCheckedRibbonButtonBackground.Opacity = 0.4;

            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// The Maximized state gets the 6-pixel padding; every other state gets Border's default
        /// padding.
        /// </summary>
        protected override void OnStateChanged(EventArgs e) {
            base.OnStateChanged(e);
            EnsureWindowState();
            if (mPartWindowBorder != null) {
                if (WindowState == WindowState.Maximized) {
                    mPartWindowBorder.Padding = mMaximizedPadding;
                } else {
                    mPartWindowBorder.Padding = (Thickness)Border.PaddingProperty.DefaultMetadata.DefaultValue;
                }
            }
        }


        /// <summary>
        /// Runs on the dispatcher at Render priority. A given millisecond value overrides the
        /// display delay and saves the previous one. Only the first level (counter 0 to 1) shows
        /// the indicator, sets the wait cursor and blocks key presses; later calls only add to the
        /// count.
        /// </summary>
        protected virtual void SetBusyIndicator(double millisecond = -1) {
            DispatcherExt.SafeInvoke(Dispatcher, () => {
                if (mBusyIndicator != null) {
                    if (millisecond != -1) {
                        // Only one previous delay is kept, and UnsetBusyIndicator restores it.
                        mBackpupBusyIndicatorDelayTime = mBusyIndicator.DisplayAfter.TotalMilliseconds;
                        mBusyIndicator.DisplayAfter = TimeSpan.FromMilliseconds(millisecond);
                    }

                    if (mIsBusyCounter == 0) {

                        mBusyIndicator.IsBusy = true;
                        EstroApplication.Current.SetWaitCursor();
                        Keyboard.AddPreviewKeyDownHandler(this, DisableInput);

                    }
                    mIsBusyCounter++;
                }
            }
            , System.Windows.Threading.DispatcherPriority.Render
            , CancellationToken);
        }
        /// <summary>
        /// Floors for the window's minimum size, used in ApplySettings and the Ctrl+F4 reset.
        /// </summary>
        internal const double MIN_WINDOW_HEIGHT = 480d;
        internal const double MIN_WINDOW_WIDTH = 600d;
        /// <summary>
        /// -1 means no delay override is waiting to be restored.
        /// </summary>
        double mBackpupBusyIndicatorDelayTime = -1;

        /// <summary>
        /// Mirror of SetBusyIndicator. It restores any saved delay, and only the last level
        /// (counter 1 to 0) hides the indicator, clears the wait cursor and unblocks keys. Extra
        /// calls are clamped, so the counter stays at 0.
        /// </summary>
        protected virtual void UnsetBusyIndicator() {
            DispatcherExt.SafeInvoke(Dispatcher, () => {

                if (mBusyIndicator != null) {
                    if (mBackpupBusyIndicatorDelayTime != -1) {
                        mBusyIndicator.DisplayAfter = TimeSpan.FromMilliseconds(mBackpupBusyIndicatorDelayTime);
                        mBackpupBusyIndicatorDelayTime = -1;
                    }
                    if (mIsBusyCounter == 1) {

                        mBusyIndicator.IsBusy = false;
                        EstroApplication.Current.UnsetWaitCursor();
                        Keyboard.RemovePreviewKeyDownHandler(this, DisableInput);

                    }
                    mIsBusyCounter--;
                    mIsBusyCounter = Math.Max(0, mIsBusyCounter);
                }
            }
            , System.Windows.Threading.DispatcherPriority.Render
            , CancellationToken);
        }

        /// <summary>
        /// Reads the indicator state on the dispatcher and returns it to the calling thread; the
        /// result is false when there is no indicator.
        /// </summary>
        protected virtual Boolean IsBusy() {
            return DispatcherExt.SafeInvoke(Dispatcher, () => {
                return mBusyIndicator != null && mBusyIndicator.IsBusy;

            }, CancellationToken);
        }

        void DisableInput(object sender, KeyboardEventArgs e) {
            e.Handled = true;
        }

        /// <summary>
        /// Releases one busy level. Server errors whose original type is
        /// OnlineServiceParameterException show a fixed configuration message; other errors open
        /// the exception window. If opening that window throws, a plain message box shows the
        /// exception text.
        /// </summary>
        protected void ShowExceptionWindow(Exception exception) {
            DispatcherExt.SafeInvoke(this.Dispatcher, () => {
                try {
                    UnsetBusyIndicator();
                    if (exception is ServerException se && se.OriginalType == typeof(OnlineServiceParameterException)) {
                        MessageBox.Show("Non è stato possibile recuperare la configurazione necessaria. Controllare che la licenza utilizzata sia abilitata all'uso dei Servizi Online", "Configurazione", MessageBoxButton.OK);
                        return;
                    }
                    var win = new WindowHostMessage();
                    win.ShowException(exception);
                } catch {
                    MessageBox.Show(ExceptionHelper.ToString(exception));
                }
            }
            , CancellationToken);
        }


        /// <summary>
        /// Creates the modal by name on the dispatcher, hands it the parameters and this window's
        /// entity, and makes this window the owner only if it is visible. When the modal closes,
        /// the callback receives its Output, which is then cleared; focus is restored, and busy and
        /// the wait cursor are released. Creation errors release both and show the exception
        /// window.
        /// </summary>
        private void ShowModalAsync(String itemName, AbstractModalEntity inputEntity, Object clientParam, GenericParamEntity serverParam, System.Delegate callback) {
            DispatcherExt.SafeInvoke(Dispatcher, () => {
                Control lastFocusedControl = Keyboard.FocusedElement as Control;
                EstroApplication.Current.SetWaitCursor();
                EstroApplication.Current.CreateModalAsync(itemName, (item) => {
                    item.SourceEntity = mEntity;
                    item.LoadWindowAsync(win => {
                        EstroApplication.Current.UnsetWaitCursor();
                        win.InputEntity = inputEntity;
                        win.ServerParam = serverParam;
                        win.ClientParam = clientParam;
                        win.IsReadonly = false;
                        win.ShowInTaskbar = false;
                        if (this.IsVisible) {
                            win.Owner = this;
                        }
                        win.ShowItem(() => {

                            callback?.DynamicInvoke(win.Output);
                            win.Output = null;
                            RestoreFocusOnControl(lastFocusedControl);
                            this.UnsetBusyIndicator();
                            EstroApplication.Current.UnsetWaitCursor();
                        }, false);
                    });
                }, e => {
                    this.UnsetBusyIndicator();
                    EstroApplication.Current.UnsetWaitCursor();
                    ShowExceptionWindow(e);
                });
            }
            , CancellationToken);
        }
        /// <summary>
        /// When set before the window is shown, the entity is taken from it (through Clone) instead
        /// of being read from the server.
        /// </summary>
        internal AbstractCodeWindowEntity InputEntity {
            get;
            set;
        }

        /// <summary>
        /// Value supplied by the window that opens this one, set before it is shown.
        /// </summary>
        protected object ClientParam {
            get;
            set;
        }

        /// <summary>
        /// Parameter for the server read of the entity.
        /// </summary>
        internal GenericParamEntity ServerParam {
            get;
            set;
        }

        /// <summary>
        /// Result read by the opener when this window closes.
        /// </summary>
        protected object Output {
            get;
            set;
        }

        /// <summary>
        /// Holds the code window opened by OpenCodeModelAsync; while it is non-null, further calls
        /// are ignored.
        /// </summary>
        CodeWindowBase mCodeModalWindow = null;
        Action<object> mCodeModalCallback = null;

        /// <summary>
        /// Opens another code window as a non-resizable child centered on this one. Its minimum
        /// size is the larger of its declared Width/MinWidth and Height/MinHeight, ignoring NaN;
        /// for example, Width 500 with MinWidth NaN gives MinWidth 500. The busy level taken here
        /// stays held until CodeModalWin_Closed releases it.
        /// </summary>
        protected void OpenCodeModelAsync(string itemName, AbstractCodeWindowEntity inputEntity, Object clientParam, GenericParamEntity serverParam, Action<object> callback) {
            if (mCodeModalWindow != null) {
                return;
            }
            DispatcherExt.SafeInvoke(Dispatcher, () => {
                EstroApplication.Current.SetWaitCursor();
                SetBusyIndicator();
                EstroApplication.Current.CreateCodeWindowAsync(itemName, (item) => {
                    item.SourceEntity = mEntity;
                    item.LoadWindowAsync(win => {
                        EstroApplication.Current.UnsetWaitCursor();
                        win.InputEntity = inputEntity;
                        win.ServerParam = serverParam;
                        win.ClientParam = clientParam;
                        win.ShowInTaskbar = false;
                        if (this.IsVisible) {
                            win.Owner = this;
                        }
                        win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        win.ResizeMode = ResizeMode.NoResize;
                        if (!Double.IsNaN(win.Width) || !Double.IsNaN(win.MinWidth)) {
                            win.MinWidth = Math.Max(
                                Double.IsNaN(win.Width) ? Double.MinValue : win.Width,
                                Double.IsNaN(win.MinWidth) ? Double.MinValue : win.MinWidth);
                        }
                        if (!Double.IsNaN(win.Height) || !Double.IsNaN(win.MinHeight)) {
                            win.MinHeight = Math.Max(
                                Double.IsNaN(win.Height) ? Double.MinValue : win.Height,
                                Double.IsNaN(win.MinHeight) ? Double.MinValue : win.MinHeight);
                        }
                        mCodeModalCallback = callback;
                        mCodeModalWindow = win;
                        win.Closed += CodeModalWin_Closed;
                        win.Show();
                    });
                }, e => {
                    this.UnsetBusyIndicator();
                    EstroApplication.Current.UnsetWaitCursor();
                    ShowExceptionWindow(e);
                });
            }
            , CancellationToken);
        }

        /// <summary>
        /// Releases the busy level and passes the child's Output to the callback, sending errors to
        /// the exception window. It then clears this window's Output and the callback and disposes
        /// the child. The inner finally resets mCodeModalWindow even if Dispose throws, so
        /// OpenCodeModelAsync works again.
        /// </summary>
        private void CodeModalWin_Closed(object sender, EventArgs e) {
            ((CodeWindowBase)sender).Closed -= CodeModalWin_Closed;
            UnsetBusyIndicator();
            try {
                mCodeModalCallback?.Invoke(mCodeModalWindow.Output);
            } catch (Exception ex) {
                ShowExceptionWindow(ex);
            } finally {
                this.Output = null;
                this.mCodeModalCallback = null;
                try {
                    ((IDisposable)mCodeModalWindow)?.Dispose();
                } finally {
                    mCodeModalWindow = null;
                }
            }
        }

        /// <summary>
        /// A supplied InputEntity is passed on through Clone and not read from the server;
        /// otherwise the entity comes from ReadEntityAsync.
        /// </summary>
        void AnalizeInputAndReadEntityAsync(Action<AbstractCodeWindowEntity> callback) {
            if (this.InputEntity != null) {
                var ent = (AbstractCodeWindowEntity)((AbstractBindableEntity)InputEntity).Clone();
                callback(ent);
                return;
            }
            ReadEntityAsync(callback);
        }

        /// <summary>
        /// Gives hosted controls the window's token (when Init has run), the user's format list or
        /// an empty one, and the item name and customization flag. "not defined" marks a window
        /// without a menu configuration.
        /// </summary>
        private ContainerSettings OnCreateContainerSettings() {

            ContainerSettings settings = new ContainerSettings();
            if (mCTS != null) {
                settings.CancellationToken = mCTS.Token;
            }

            if (UserContext.Current != null) {
                settings.FormatInfoList = UserContext.Current.FormatInfoList;
            } else {
                settings.FormatInfoList = new FormatInfoList();
            }

            settings.IsCardOrActiveCard = false;
            if (mMenuItemConfig != null) {
                settings.ItemName = mMenuItemConfig.Name;
                settings.IsCustom = mMenuItemConfig.IsCustomized();
            } else {
                settings.ItemName = "not defined";
            }
            return settings;


        }

        /// <summary>
        /// False when there is no ribbon. Setting it before OnApplyTemplate has found the ribbon
        /// throws.
        /// </summary>
        protected bool IsRibbonVisible {
            get {
                return WindowRibbon?.Visibility == Visibility.Visible;
            }
            set {
                if (WindowRibbon == null)
                    throw new NotSupportedException("Il ribbon non è inzializzato, primo metodo adatto a questa chiamata : OnApplyTemplate.");

                WindowRibbon.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Defaults to true. It follows WindowSettingsEnabled only when UserContext.Current and
        /// UserContextCore.Current.UserSettings are both non-null.
        /// </summary>
        protected Boolean IsUserSettingsEnabled {
            get {
                bool isSettingsEnabled = true;
                if (UserContext.Current != null && UserContextCore.Current.UserSettings != null) {
                    return UserContextCore.Current.UserSettings.WindowSettingsEnabled;
                }
                return isSettingsEnabled;
            }
        }

        /// <summary>
        /// Invoked from the Closed handler before Dispose.
        /// </summary>
        internal Action CompleteClose { get; set; }




        #region IDisposable Support
        /// <summary>
        /// Set by Dispose so the cleanup runs only once.
        /// </summary>
        private bool disposedValue = false;


        #endregion
    }
}
