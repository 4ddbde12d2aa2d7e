/*
 * Abstract base for the management application's item windows: it loads the window's entity, binds
 * it once rendering and initialisation are done, controls closing, and maps keyboard input to
 * actions. The constructor hooks the window lifecycle events. On the first visibility change a
 * thread-pool job gets the entity, either a clone of InputEntity or one read through
 * ReadEntityAsync. It waits until both wait handles are signalled, then runs the render hooks and
 * ReBind on the dispatcher. Closing is always cancelled first and only re-issued once pending data
 * changes and the entity-state check allow it. The UI manager comes either from an auto-created
 * UIManagerBase or from the binding on the main container's DataContext.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Text;
using System.Threading;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using Ribbon = System.Windows.Controls.Ribbon.Ribbon;
using RibbonTab = System.Windows.Controls.Ribbon.RibbonTab;
using Pellarex.EstroAF.WPF.Windows;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Implementa la Window base del gestionale
    /// </summary>
    public abstract partial class ItemWindowBase : WindowBase, IWeakEventListener, IScriptEditorHost
    {
        #region define

        #region field

        /// <summary>
        /// Manager whose Entity is compared with the loaded entity before rebinding, and whose
        /// data-change completion gates closing; the UIManager property returns null when it is not
        /// a UIManagerBase.
        /// </summary>
        protected Pellarex.EstroAF.Core.IUIManager  mUIManager;

        protected BoxDecorator mPartBoxUserDefinedContent;
        protected BoxDecorator mPartBoxDynamicContent;
        protected BoxDecorator mPartBoxFixedContent;

        protected Panel mPartDMSPanelHost;

        protected System.Windows.Controls.Grid mDynamicContent;
        protected System.Windows.Controls.Grid mHeaderContent;
        protected System.Windows.Controls.StackPanel mFixedContent;

        /// <summary>
        /// When its row detail is open, ESC with a mapped action stores that action in
        /// mActionToSkip instead of closing the window.
        /// </summary>
        internal RowDetailInfo mRowDetailInfo;

        private ScriptConsoleControl mScriptConsole;
        private TemplatePopup mTemplatePopup;

        protected bool mReadFromTemplateOnFirstRender;
        private bool mWidgetPanelGrownUp;
        /// <summary>
        /// Set by the preview key handler when a gesture action is held back, because the focused
        /// control takes the key or a row detail is open.
        /// </summary>
        protected string mActionToSkip;

        /// <summary>
        /// Bit flags, each a distinct power of two, meant to be OR-ed into
        /// mRibbonApplicationMenuItems; for example Templates with Info gives 2 | 8 = 10, and each
        /// flag is tested with a bitwise AND.
        /// </summary>
        protected const int RibbonApplicationMenuItems_Templates = 2;
        protected const int RibbonApplicationMenuItems_AlternativeReports = 4;
        protected const int RibbonApplicationMenuItems_Info = 8;
        protected const int RibbonApplicationMenuItems_Recents = 16;
        protected const int RibbonApplicationMenuItems_Export = 32;
        protected const int RibbonApplicationMenuItems_Share = 64;
        protected const int RibbonApplicationMenuItems_Repository = 128;
        protected const int RibbonApplicationMenuItems_Memo = 256;
        protected const int RibbonApplicationMenuItems_ReportScheduler = 512;
        protected const int RibbonApplicationMenuItems_CardXmlExport = 1024;
        protected int mRibbonApplicationMenuItems;

        private IScriptEditorWindow mScriptEditorWindow;

        protected List<ESAccordionItem> mAccordionItemList = new List<ESAccordionItem>();
        protected string mSelectTemplateName = string.Empty;

        #endregion field

        #region mMainContainer management
        /// <summary>
        /// Manual-reset handles stay signalled once set, so the waits in the visibility callback
        /// pass whatever order rendering and initialisation finish in; ContentRendered sets the
        /// first one.
        /// </summary>
        private EventWaitHandle mContentRenderedWaitHanlde = new EventWaitHandle(false, EventResetMode.ManualReset);
        private EventWaitHandle mInitCompletedWaitHanlde = new EventWaitHandle(false, EventResetMode.ManualReset); 
        #endregion

        /// <summary>
        /// Identifica il gestore user interface della window
        /// </summary>
        public UIManagerBase UIManager
        {
            get { return mUIManager as UIManagerBase; }
        }

        internal Dictionary<string, FrameworkElement> ControlList { get; set; } = new Dictionary<string, FrameworkElement>();

        internal Pellarex.EstroAF.MessageList LastMessages { get { return mLastMessages; } }

        internal bool IsBindingInitialized
        {
            get { return mIsBindingInitialized; }
            set { mIsBindingInitialized = value; }
        }

        internal ESCodeDecodeQueue CodeQueueManager
        {
            get { return mCodeQueueManager; }
        }

        protected bool CanRemoveErrorMessage { get; set; }

        protected DynamicContainerList mDynamicContainerList;
        protected WidgetList mWidgetList;
        protected SystemButton mButtonCloseWidgetDetail;

        protected AbstractServiceClient ajf;
        protected List<CommandDescriptor> mCommands;

        /// <summary>
        /// Identifica la struttura parallela al ribbon necessaria per la gestione delle scorciatoie da tastiera
        /// </summary>
        private List<ShortcutDescriptor> mWindowShortcutList;

        /// <summary>
        /// Descrive se l'inizializzazione della binding della window sono state inizializzate
        /// </summary>
        protected bool mIsBindingInitialized = false;

        /// <summary>
        /// Memorizza il delegato da passare all'enum dei controlli della window per gestire il data binding
        /// </summary>
        protected Action<FrameworkElement, FrameworkElement, Object> mBindingActionDelegate;

        /// <summary>
        /// Memorizza il delegato da passare all'enum dei controlli per controllare i campi obbligatori
        /// </summary>
        protected Action<FrameworkElement, FrameworkElement, Object> mRequiredActionDelegate;

        /// <summary>
        /// Memorizza il delegato da passare all'enum dei controlli della window per gestire i messaggi dell'entity
        /// </summary>
        protected Action<FrameworkElement, FrameworkElement, Object> mMessageActionDelegate;

        /// <summary>
        /// Memorizza il delegato da passare all'enum dei controlli della window per resettare i messaggi dell'entity
        /// </summary>
        protected Action<FrameworkElement, FrameworkElement, Object> mResetMessageActionDelegate;


        /// <summary>
        /// Indica che la gestione della window ha rilevato un errore in parsing xml
        /// </summary>
        protected bool mErrorOccured = false;

        /// <summary>
        /// Identificativo del nome del template inserito nell'apposito figlio nel config
        /// </summary>
        protected string mSelectedTemplateName;

        /// <summary>
        /// Memorizza la coda per la gestione delle esecuzioni es in contesto di window
        /// </summary>
        protected ESCodeDecodeQueue mCodeQueueManager;


        /// <summary>
        /// Recorded on each handled preview key down, so the focus handler can move focus up for
        /// Shift+Tab and down otherwise.
        /// </summary>
        private bool mShiftTab = false;
        protected bool mBindingErrorOccured = false;

        #region dynamic container

        internal DynamicContainerBase HeaderUserDynamicControl { get; set; }
        protected Dictionary<string, DynamicContainerBase> mDynamicUserControls = new Dictionary<string, DynamicContainerBase>();
        protected Dictionary<string, DynamicContainerBase> mFixedUserControls = new Dictionary<string, DynamicContainerBase>();

        internal Dictionary<string, DynamicContainerBase> DynamicUserControls
        {
            get => this.mDynamicUserControls;
        }

        internal Dictionary<string, DynamicContainerBase> FixedUserControls
        {
            get => this.mFixedUserControls;
        }

        protected bool mIsClosing;

        protected DynamicContainerHelper mDynamicContainerHelper;

        protected HelpWindow mHelpWindow;
        /// <summary>
        /// Gesture-to-action map searched on every preview key down; the first matching entry
        /// supplies the action name.
        /// </summary>
        protected IDictionary<KeyGesture, string> mKeyGestures = new Dictionary<KeyGesture, string>();
        protected IList<string> mValidationCommands = new List<string>();
        private MessageList mLastMessages = new MessageList();

        #endregion dynamic container
        #endregion define
        #region abstract

        /// <summary>
        /// Identifica l'entity di input da passare nella window senza leggerla dal db
        /// </summary>
        public AbstractBindableEntity InputEntity { get; set; }

        /// <summary>
        /// Identifica il parametro generico di server da passare nella window
        /// </summary>
        public GenericParamEntity ServerParam { get; set; }

        /// <summary>
        /// Identifica il parametro generico di client da passare nella window
        /// </summary>
        public object ClientParam { get; set; }

        /// <summary>
        /// Identifica il parametro generico di SDK da passare nella window 
        /// </summary>
        public object SDKParam { get; set; }

        /// <summary>
        /// Identifica l'istanza di formattazione da associare alla window
        /// </summary>
        public FormatInfoList FormatInfoList { get; private set; }


        protected abstract List<WidgetConfig> GetWidgetConfig();
        protected abstract void SetWidgetConfig(List<WidgetConfig> list);
        protected abstract void GetWidgetCatalog(Action<List<WidgetConfig>> callback);
        protected abstract void SaveWidgetSelections(List<string> selectedWidget, Action<bool> callback);

        protected abstract bool HaveWidgetsAvailable();

        protected abstract void GetWidgetConfig(string widgetName, Action<WidgetConfig> uiCallback);

        internal abstract AbstractServiceClient GetAbstractServiceClient();
        internal abstract UserGridDefinitions GetUserGridDefinitions();

        internal abstract void DiscardUserGridDefinitions();

        internal abstract void UpdateConfig(UserGridDefinitions extensions);

        /// <summary>
        /// Called by AnalizeInputAndReadEntityAsync when no usable InputEntity exists; the entity
        /// passed to the callback is the one bound to the window.
        /// </summary>
        protected abstract void ReadEntityAsync(Action<AbstractBindableEntity> callback);

        #endregion abstract
        #region costruttore/inizializzazione

        public ItemWindowBase()
            : base()
        {
            // Error messages are removable by default.
            this.CanRemoveErrorMessage = true;
            // Lifecycle, keyboard and timer hooks are attached only at run time, so the designer
            // never loads entities or handles keys.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.IsVisibleChanged += WindowBase_IsVisibleChanged;
                this.Initialized += WindowBase_Initialized;
                this.Closing += WindowBase_Closing;
                this.ContentRendered += WindowBase_ContentRendered;
                this.Unloaded += WindowBase_Unloaded;

                // Inizializza i delegati per gestire il binding nella window
                this.mBindingActionDelegate = WindowUtility.BindingActionRoutine;
                this.mRequiredActionDelegate = WindowUtility.CheckIsRequiredFields;
                this.mMessageActionDelegate = WindowUtility.MessageActionRoutine;
                this.mResetMessageActionDelegate = WindowUtility.ResetMessageActionRoutine;

                // Gestione switch fra i controlli interni alle tab e alla window
                Keyboard.AddLostKeyboardFocusHandler(this, WindowBaseKeyboardFocusChangedEventHandler);

                // Gestione della chiusura della window alla pressione del tasto ESC
                Keyboard.AddPreviewKeyDownHandler(this, WindowBasePreviewKeyDownEventHandler);

                // The timer stops itself on elapse and clears mFilterCommand, so each start gives
                // one 500 ms window.
                mFilterCommandTimer.Elapsed += mFilterCommandTimer_Elapsed;
            }

            // Inizializza le strutture utilizzati per le istanze a runtime del ribbon
            this.RibbonActions = new List<RibbonActionMenu>();
            this.DynamicContainers = new List<Container>();
            this.Shortcuts = new List<Shortcut>();
        }

        /// <summary>
        /// Runs once, because it unsubscribes itself first. The entity work goes to the thread pool
        /// so that waiting for rendering never blocks the UI thread.
        /// </summary>
        private void WindowBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.IsVisibleChanged -= WindowBase_IsVisibleChanged;
            ThreadPoolHelper.QueueUserWorkItem(delegate
            {
                try
                {
                    // A cancelled token skips loading entirely.
                    if (!this.mCTS.IsCancellationRequested)
                    {
                        AnalizeInputAndReadEntityAsync(delegate (AbstractBindableEntity entity)
                        {
                            try
                            {
                                // Blocks the callback's thread until the content has been rendered
                                // and initialisation has completed; binding before then would
                                // touch controls that are not ready.
                                this.mContentRenderedWaitHanlde.WaitOne();
                                this.mInitCompletedWaitHanlde.WaitOne();
                                if (!this.mCTS.IsCancellationRequested)
                                {
                                    this.Dispatcher.SafeInvoke(delegate ()
                                    {
                                        OnBeforeWindowRendered();
                                        // Rebinding happens only when a manager exists and the
                                        // loaded entity is a different reference from the one it
                                        // already holds.
                                        if (this.mUIManager != null && entity != this.mUIManager.Entity)
                                        {
                                            ReBind(entity);
                                        }
                                        OnWindowRendered();

                                        // The busy indicator and wait cursor are cleared only
                                        // after OnWindowRendered, and LoadOperationCompeted is
                                        // raised last.
                                        UnsetBusyIndicator();
                                        EstroApplication.Current.UnsetWaitCursor();
                                        LoadOperationCompeted?.Invoke();
                                    }, this.mCTS.Token);
                                    CommandManager.InvalidateRequerySuggested();
                                    this.DeveloperCheckWindowSize();
                                }
                            }
                            catch (Exception ex)
                            {
                                // Adds the cancellation state, the entity type and the manager
                                // type with its IsCustomized flag to the exception, then rethrows
                                // with its original stack trace.
                                StringBuilder sb = new StringBuilder();
                                if (this.mCTS != null)
                                    sb.AppendLine($"CTS.IsCancellationRequested: {this.mCTS.IsCancellationRequested}");
                                else
                                    sb.AppendLine($"mCTS nullo");
                                if (entity == null)
                                    sb.AppendLine($"entity: null");
                                else
                                    sb.AppendLine($"entity: {entity.GetType().FullName}");
                                if (this.mUIManager == null)
                                    sb.AppendLine($"mUIManager: null");
                                else
                                    sb.AppendLine($"mUIManager: {this.mUIManager.GetType().FullName} Personalizzato:{this.mUIManager.IsCustomized}");
                                ex.AddDebugData(sb.ToString());
                                throw;
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    // The outer handler records only the cancellation state before rethrowing.
                    StringBuilder sb = new StringBuilder();
                    if (this.mCTS != null)
                        sb.AppendLine($"CTS.IsCancellationRequested: {this.mCTS.IsCancellationRequested}");
                    else
                        sb.AppendLine($"mCTS nullo");
                    ex.AddDebugData(sb.ToString());
                    throw;
                }
            }, this.mCTS.Token);
        }

        /// <summary>
        /// Empty hook run on the dispatcher before ReBind; overrides can prepare the UI for the
        /// incoming entity.
        /// </summary>
        protected virtual void OnBeforeWindowRendered()
        {
        }

        private void WindowBase_ContentRendered(object sender, EventArgs e)
        {
            // Signals the first handle waited on by the visibility callback.
            this.mContentRenderedWaitHanlde.Set();
        }

        /// <summary>
        /// Determina se si deve leggere l'entity oppure utilizzare l'input
        /// In ogni caso se l'entity non è stata inizializzata la inizializza con l'input altrimenti la clona sull'input
        /// </summary>
        private void AnalizeInputAndReadEntityAsync(Action<AbstractBindableEntity> callback)
        {

            // InputEntity is used only when it is non-null and its runtime type is assignable to
            // EntityType. A clone is passed, not the InputEntity itself, and the ribbon is never
            // disabled on this path.
            if ((this.InputEntity is AbstractBindableEntity) && this.InputEntity != null && this.EntityType.IsAssignableFrom(this.InputEntity.GetType()))
            {
                AbstractBindableEntity cloned = (AbstractBindableEntity)this.InputEntity.Clone();
                callback(cloned);
                return;
            }
            // The ribbon stays disabled while the entity is read, so no command can run against an
            // unloaded entity.
            this.Dispatcher.SafeInvoke(delegate ()
            {
                if (mMainRibbon != null)
                {
                    mMainRibbon.IsEnabled = false;
                }
            }, this.CancellationToken);
            ReadEntityAsync(delegate (AbstractBindableEntity ent)
            {
                try
                {
                    callback(ent);
                }
                finally
                {
                    // Re-enabled in finally, so the ribbon comes back even if the callback throws.
                    this.Dispatcher.SafeInvoke(delegate ()
                    {
                        if (mMainRibbon != null)
                        {
                            mMainRibbon.IsEnabled = true;
                        }
                    }, this.CancellationToken);
                }
            });
        }

        /// <summary>
        /// Crea l'entity a partire dall'input da intercettare negli override
        /// </summary>
        protected void CloneEntityOnInput(AbstractBindableEntity entity)
        {
            // Only the first call has an effect; a later call never replaces an existing
            // InputEntity.
            if (this.InputEntity == null)
                this.InputEntity = (AbstractBindableEntity)entity.Clone();
        }

        System.Timers.Timer mFilterCommandTimer = new System.Timers.Timer(500);
        bool mFilterCommand = false;
        /// <summary>
        /// mFilterCommand is reset to false on every elapse.
        /// </summary>
        private void mFilterCommandTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mFilterCommandTimer.Stop();
            mFilterCommand = false;
        }
        private void WindowBase_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches itself, so the memory reduction runs only on the first unload.
            this.Unloaded -= WindowBase_Unloaded;
            MemoryHelper.ReduceMemoryFootprint();
        }

        private void WindowBase_Closing(object sender, CancelEventArgs e)
        {
            // An inactive window closes without any of these checks.
            if (this.IsActive)
            {
                if (this.IsBusy())
                {
                    // Closing is refused while the window is busy or a child window is shown.
                    e.Cancel = true;
                    return;
                }
                if (IsChildWindowVisible)
                {
                    e.Cancel = true;
                    return;
                }

                // The close is always cancelled here; the window actually closes later through a
                // fresh Close call once the checks allow it.
                e.Cancel = true;
                // Clears any completion callback left from an earlier close attempt, so it cannot
                // fire twice.
                mUIManager.AllDataChangedCompeted = null;
                if (!mUIManager.IsDataChangedCompleted)
                {
                    // With data changes still pending, a callback is registered that removes the
                    // busy indicator and calls Close again when the changes complete; the -1
                    // indicator then shows until that happens.
                    mUIManager.AllDataChangedCompeted = delegate ()
                    {
                        this.Dispatcher.Invoke(delegate
                        {
                            UnsetBusyIndicator();
                            this.Close();
                        });
                    };
                    SetBusyIndicator(-1);
                    return;
                }
                CheckEntityState(e, delegate (bool b)
                {
                    // False from CheckEntityState means the window may close.
                    if (!b)
                    {
                        // Pending edits on the focused control are rejected, except in
                        // WindowModalBase windows.
                        if (!(typeof(WindowModalBase).IsAssignableFrom(this.GetType())))
                        {
                            WindowUtility.RejectChangesOnCurrentControl(true);
                        }
                        // The handler is detached first, so the queued Close passes straight
                        // through instead of entering these checks again.
                        this.Closing -= WindowBase_Closing;

                        this.Dispatcher.SafeBeginInvoke(delegate ()
                        {
                            if (!this.mIsClosing)
                                this.Close();
                        }, this.mCTS.Token);
                    }
                }, this.ServiceExceptionHandler);
            }
        }

        /// <summary>
        /// The callback gets true to keep the window open and false to let it close. While a
        /// confirmation is pending (mIsClosing) it answers true, and before binding is initialised
        /// it answers false. A Deleted IUpdatableEntity asks Yes/No: Yes closes, No keeps the
        /// window open.
        /// </summary>
        protected virtual void CheckEntityState(CancelEventArgs e, Action<bool> callback, Action<Exception> exceptionCallback)
        {
            if (mIsClosing)
            {
                callback(true);
                return;
            }
            if (!this.mIsBindingInitialized)
            {
                callback(false);
                return;
            }
            IUpdatableEntity entity = this.mUIManager.Entity as IUpdatableEntity;
            if (entity != null)
            {
                if (entity.State == EntityState.Deleted)
                {
                    CloseApplicationMenu();
                    HideNotificationMessages();
                    // mIsClosing stays true while the question is shown, so repeated close
                    // requests are refused until the user answers.
                    this.mIsClosing = true;
                    this.ShowUserMessage(new TextItem("Sei sicuro di abbandonare la registrazione?", -1), UserMessageButton.YesNo, delegate (UserMessageResult result)
                    {
                        this.mIsClosing = false;
                        callback(result != UserMessageResult.Yes);
                    }, exceptionCallback);
                    return;
                }
            }
            callback(false);
        }
        #endregion costruttore/inizializzazione

        #region handle conpound key

        /// <summary>
        /// Gestisce l'event da tastiera con key vote per i tasti F1 ( apri documentazione ), ESC ( esci dalla window )
        /// </summary>
        private void WindowBasePreviewKeyDownEventHandler(object sender, KeyEventArgs e)
        {
            // F1 opens the help window and consumes the key.
            if (e.Key == Key.F1 && (Keyboard.Modifiers & ModifierKeys.None) == 0)
            {
                e.Handled = true;
                this.OpenHelpWindow();
                return;
            }
            // Ctrl+F9 shows the window's actual size, unless debug alerts are ignored.
            if (!DebugSettings.IgnoreDebugAlert && e.Key == Key.F9 && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                MessageList lst = new MessageList();
                lst.Add(new MessageItem("Dimensione finestra: {0}x{1}", -1, MessageType.Info, this.ActualWidth.ToString(), this.ActualHeight.ToString()));
                ShowUserMessage(new TextItem("Informazione: ", -1), lst);
                e.Handled = true;
                return;
            }
            // Shortcuts are ignored while a child window, the attachment preview, the application
            // menu or the grid designer is shown.
            if(!this.IsChildWindowVisible && !this.IsAttachmentPreviewVisible && !this.IsApplicationMenuVisible && !mIsGridDesignerVisibile)
            {
                // With an open find menu, template popup or window popup, the key is left
                // unhandled so the popup receives it.
                if (mTitleBar != null && mTitleBar.IsFindMenuOrLinkOpened)
                    return;

                if (mTemplatePopup != null && mTemplatePopup.IsOpen == true)
                    return;

                if (IsWindowPopupOpened())
                    return;

                // Ctrl+Space toggles the pinning of the dynamic container list; the event is not
                // marked handled.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.Space && mDynamicContainerList != null)
                {
                    mDynamicContainerList.ToggleIsPinned();
                    return;
                }
                mShiftTab = (e.Key == Key.Tab && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift);

                // Ricerca dell'istanza della sequenza di tasti premuta
                var action = (from a in this.mKeyGestures where ((a.Key.Key == e.Key || e.Key == Key.System && a.Key.Key == e.SystemKey) && (a.Key.Modifiers == ModifierKeys.None && Keyboard.Modifiers == ModifierKeys.None || (a.Key.Modifiers != ModifierKeys.None && a.Key.Modifiers == Keyboard.Modifiers))) select a).Select(a => a.Value).FirstOrDefault();

                // The preceding lookup matches the key, or the SystemKey for Alt combinations. A
                // gesture without modifiers matches only when none are pressed; any other gesture
                // needs the exact same modifiers, so Ctrl+S does not match Ctrl+Shift+S. The
                // focused binding control then decides whether it consumes the key itself.
                IControlBinding controlBinding = WindowUtility.GetFocusedIControlBinding();
                bool escape = (e.Key == Key.Escape && (Keyboard.Modifiers & ModifierKeys.None) == 0);
                // ESC with no mapped action closes the window, unless the focused control is
                // editing and treats ESC as input.
                if (escape && string.IsNullOrEmpty(action))
                {
                    if (controlBinding == null || (controlBinding.IsBrowsing || !controlBinding.IsInputKey(e.Key)))
                    {
                        e.Handled = true;
                        Close();
                        return;
                    }
                }

                // With a row detail open, the ESC action is only recorded as skipped, and the
                // event is left unhandled.
                if (escape && mRowDetailInfo != null && mRowDetailInfo.IsRowDetailOpened)
                {
                    if (controlBinding == null || (controlBinding.IsBrowsing || !controlBinding.IsInputKey(e.Key)))
                    {
                        mActionToSkip = action;
                        return;
                    }
                }

                // A mapped action that cannot run ends handling; ESC still closes the window in
                // that case.
                if (action != null && !OnCanExecuteAction(action))
                {
                    if (escape)
                    {
                        e.Handled = true;
                        this.Close();
                    }
                    return;
                }
                // A control in edit mode that takes this key keeps it; any mapped action is
                // recorded as skipped instead of run.
                if (controlBinding != null && !controlBinding.IsBrowsing && controlBinding.IsInputKey(e.Key))
                {
                    if (!string.IsNullOrEmpty(action))
                    {
                        mActionToSkip = action;
                    }
                    return;
                }
                // Only actions missing from mWindowShortcutList run here, and only with the first
                // ribbon tab selected or in a WindowReportBase.
                if (action != null && mWindowShortcutList.FirstOrDefault(a => a.Action == action) == null)
                {
                    // Verifica se l'elemento identificativo del comando da eseguire è stato definito
                    // nell'applicationmenu
                    if (this.mMainRibbon != null && (this.mMainRibbon.SelectedIndex == 0 || typeof(WindowReportBase).IsAssignableFrom(this.GetType())))
                    {
                        e.Handled = true;
                        this.ExecuteActionAsync(action, delegate { });
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Overrides return true to stop shortcut handling while one of their own popups is open.
        /// </summary>
        protected virtual bool IsWindowPopupOpened()
        {
            return false;
        }

        /// <summary>
        /// Apre la window per gestire la documentazione
        /// </summary>
        private void OpenHelpWindow()
        {
            // Inizializza l'istanza della window per la documentazione
            if (this.mHelpWindow == null)
            {
                // The help window is created once and reused.
                this.mHelpWindow = new HelpWindow();
                this.mHelpWindow.Closing += mHelpWindow_Closing;
            }

            // Name and title are updated only when no child window is visible.
            if (!this.IsChildWindowVisible)
            {
                this.mHelpWindow.ItemName = this.mMenuItemConfig.Name;
                this.mHelpWindow.Title = this.mMenuItemConfig.Description;
            }
            // With no help found, an info message is shown instead of the window.
            var res = this.mHelpWindow.HelpIsFound;
            if (res == true)
            {
                if (this.mHelpWindow.IsVisible)
                {
                    this.mHelpWindow.Activate();
                }
                else
                {
                    this.mHelpWindow.Show();
                }
            }
            else
            {
                // Informa che la documentazione richiesta non esiste per quel comando
                List<MessageItem> messages = new List<MessageItem>();
                messages.Add(new MessageItem("Help non disponibile", -1, "", MessageType.Info));
                TextItem title = new TextItem("Attenzione", -1);
                this.ShowUserMessage(title, messages);
            }
        }

        /// <summary>
        /// Closing is cancelled and the window hidden, so the same instance can be shown again.
        /// </summary>
        private void mHelpWindow_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            this.mHelpWindow.Hide();
        }

        #endregion handle conpound key

        #region keyboard focus event handler

        private void WindowBaseKeyboardFocusChangedEventHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus reaching the ribbon moves to the first element of its first tab when that tab
            // has items. An empty ribbon passes focus on up or down, following mShiftTab.
            var ribbon = e.NewFocus as Ribbon;
            if (ribbon != null)
            {
                if (ribbon.Items.Count >= 1)
                {
                    RibbonTab rt = (RibbonTab)ribbon.Items[0];
                    if (rt != null && rt.Items.Count > 0)
                    {
                        rt.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    }
                }
                else
                {
                    TraversalRequest tReq;
                    if (this.mShiftTab)
                        tReq = new TraversalRequest(FocusNavigationDirection.Up);
                    else
                        tReq = new TraversalRequest(FocusNavigationDirection.Down);
                    ribbon.MoveFocus(tReq);
                }
            }

            // Focus entering a ribbon button or tab from outside those controls moves on in the
            // same direction, so Tab passes over them; moving between ribbon controls is left
            // alone.
            if (e.NewFocus is RibbonButton || e.NewFocus is RibbonTab)
            {
                var tr = this.mShiftTab
                    ? new TraversalRequest(FocusNavigationDirection.Up)
                    : new TraversalRequest(FocusNavigationDirection.Down);
                var element = e.NewFocus as UIElement;
                if (element != null && !(e.OldFocus is RibbonButton) && !(e.OldFocus is RibbonTab))
                {
                    element.MoveFocus(tr);
                }
            }
        }

        #endregion keyboard focus event handler

        #region create ui manager

        private void WindowBase_Initialized(object sender, EventArgs e)
        {
            // Any asynchronous XmlDataProvider in the window's resources makes initialisation
            // throw.
            foreach (DictionaryEntry de in this.Resources)
            {
                if (de.Value is XmlDataProvider && ((XmlDataProvider)de.Value).IsAsynchronous)
                {
                    throw new Exception(new TextItem("Definire IsAsynchronous=False nel XmlDataProvider con Key <{0}>", -1, (string)de.Key).Text);
                }
            }

            // Verifica che almeno una delle dimensioni sia definita
            if (!double.IsNaN(this.Width))
            {
                // A set Width becomes the minimum width when MinWidth is unset or 0; for example
                // Width 800 gives MinWidth 800. Without a Width the minimum defaults to 400, and
                // the height follows the same rule with 250.
                if (double.IsNaN(this.MinWidth) || this.MinWidth == 0)
                    this.MinWidth = this.Width;
            }
            else if (double.IsNaN(this.MinWidth) || this.MinWidth == 0)
                this.MinWidth = 400;
            if (!double.IsNaN(this.Height))
            {
                if (double.IsNaN(this.MinHeight) || this.MinHeight == 0)
                    this.MinHeight = this.Height;
            }
            else if (double.IsNaN(this.MinHeight) || this.MinHeight == 0)
                this.MinHeight = 250;
            this.SizeToContent = SizeToContent.WidthAndHeight;

            // Impostta la posizione in cui apprare la window
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            if (!WpfUtility.IsDesignMode(this))
            {
                // Each window gets its own copy of the user's format settings.
                this.FormatInfoList = (FormatInfoList)UserContext.Current.FormatInfoList.Clone();
            }
        }

        /// <summary>
        /// Crea/Costruisce solo l'usermanager utilizzando quello di base
        /// </summary>
        private UIManagerBase CreateAutoUIManager()
        {
            // Plain manager with this window as its command receiver.
            UIManagerBase uimanager = new UIManagerBase();
            uimanager.CommandReceiver = this;
            return uimanager;
        }

        /// <summary>
        /// IAutoWindow windows get an auto-created manager, set as the main container's
        /// DataContext. Otherwise the DataContext must be empty and bound to a source property that
        /// exists and is still null. An instance of that property's declared type is then created
        /// and returned. Design mode returns null, and anything else throws.
        /// </summary>
        private UIManagerBase GetUIManagerInstance()
        {
            if (typeof(IAutoWindow).IsAssignableFrom(this.GetType()))
            {
                if (mMainContainer != null)
                {
                    UIManagerBase um = CreateAutoUIManager();
                    mMainContainer.DataContext = um;
                    return um;
                }
            }
            else if (mMainContainer != null)
            {
                if (mMainContainer.DataContext != null)
                {
                    throw new Exception("Istanza del manager non valida");
                }
                else
                {
                    Binding binding = BindingOperations.GetBinding(mMainContainer, Control.DataContextProperty);
                    if (binding != null && binding.Source != null)
                    {
                        PropertyInfo pi = ReflectionHelper.GetProperty(binding.Source.GetType(), binding.Path.Path);
                        if (pi == null)
                        {
                            throw new Exception("Istanza del manager non valida");
                        }
                        else
                        {
                            var pv = pi.GetValue(binding.Source);
                            if (pv != null)
                            {
                                throw new Exception("Istanza del manager non valida");
                            }
                        }

                        // Activator.CreateInstance needs a public parameterless constructor on the
                        // property's type.
                        UIManagerBase um = Activator.CreateInstance(pi.PropertyType) as UIManagerBase;
                        um.CommandReceiver = this;
                        return um;
                    }
                    else
                    {
                        throw new Exception("Impostare sul DataContext della Grid il manager tramite manager locator");
                    }
                }
            }
            if (WpfUtility.IsDesignMode(this))
                return null;
            throw new Exception("Contenuto principale della window non definito");
        }

        #endregion create ui manager
        /// <summary>
        /// Scripting is off unless an override returns true.
        /// </summary>
        protected virtual bool GetScriptEnabled()
        {
            return false;
        }
        /// <summary>
        /// While true, the preview key handler skips all shortcut handling.
        /// </summary>
        protected bool mIsGridDesignerVisibile = false;
        /// <summary>
        /// Raised on the UI thread after the window has rendered and the busy indicator is removed.
        /// </summary>
        internal Action LoadOperationCompeted { get; set; }
    }
}
