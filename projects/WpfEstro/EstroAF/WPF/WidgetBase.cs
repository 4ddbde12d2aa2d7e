/*
 * Base WPF content control for widgets that sit inside a parent command receiver. Init must run
 * first. It sets the parent and creates the controller from the DataContext binding of the Panel
 * content. It then asks the parent for the UI manager and the container settings, and builds the
 * entity on a worker thread. When the template is applied, named parts are looked up and the
 * widget listens weakly to the controller's IsEnabled and IsSuspended changes. These changes drive
 * the suspended panel and a binding routine that first fires from LayoutUpdated. Commands are
 * handled in OnUICommandExecute or forwarded to the parent, and Dispose tears everything down
 * once.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF
{
    public class WidgetBase : ContentControl, IUICommandReceiver, IWidget, IDisposable, IWeakEventListener, IDialogControl
    {
        #region Properties
        /// <summary>
        /// Defaults to false; every change is pushed to the busy indicator part through
        /// EnsureIsLoading.
        /// </summary>
        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register("IsLoading", typeof(bool), typeof(WidgetBase), new FrameworkPropertyMetadata(false, IsLoadingPropertyChanged));
        /// <summary>
        /// Defaults to an empty string; the coerce callback truncates long values before the
        /// changed callback copies them into the title text block.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(WidgetBase), new FrameworkPropertyMetadata(string.Empty, TitlePropertyChanged, TitlePropertyCoerce));

        /// <summary>
        /// Set when layout completed while the controller was disabled; ReceiveWeakEvent runs the
        /// binding routine on the next IsEnabled change with the controller enabled, and
        /// RunBindingActionRoutine clears it again.
        /// </summary>
        private bool mRunBindingActionRoutine;

        /// <summary>
        /// Receiver of every command OnUICommandExecute does not handle; set by Init and cleared by
        /// Dispose.
        /// </summary>
        public IUICommandReceiver ParentWindow { get; set; }

        /// <summary>
        /// When it holds an AbstractWidgetEntity, CreateEntity returns that instance and stores a
        /// serialized copy here, so the next call gets a different object.
        /// </summary>
        public object Input { get; internal set; }

        protected IUIWidgetController mModelView;
        /// <summary>
        /// The widget's controller; null until the widget is bound.
        /// </summary>
        public IUIWidgetController ModelView { get { return mModelView; } }
        /// <summary>
        /// Created in Init and used by the ExecuteActionAsync command.
        /// </summary>
        protected WidgetServiceClient mWidgetItemServiceClient;

        /// <summary>
        /// Template parts; each stays null when the applied template has no element with the
        /// expected name.
        /// </summary>
        private BusyIndicator mPartBusyIndicator;
        private Shape mTitleBackground;
        private System.Windows.Controls.TextBlock mTitle;
        private InnerToggleButton mResumeButton;
        private Panel mSuspendedPanel;

        protected bool mDisposed;

        protected Pellarex.EstroAF.Core.ContainerSettings mContainerSettings;
        /// <summary>
        /// Falls back to CancellationToken.None while no container settings are held, that is
        /// before Init fetches them or after Dispose clears them.
        /// </summary>
        protected System.Threading.CancellationToken CancellationToken => mContainerSettings == null ? CancellationToken.None : mContainerSettings.CancellationToken;
        #endregion
        #region View overrides, and IsLoading/Title management
        public WidgetBase()
        {
            DefaultStyleKey = typeof(WidgetBase);

            // The layout hook is attached only at run time, because the designer never supplies a
            // controller.
            if (!WpfUtility.IsDesignMode(this))
            {
                LayoutUpdated += WidgetBase_LayoutUpdated;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Without an explicit style, the style keyed by this type is resolved from resources
            // and applied.
            if (WpfUtility.IsSystemDefaultOrNull(this, StyleProperty))
            {
                Style = WpfUtility.SafeFindResource<Style>(this, DefaultStyleKey, false);
            }
        }

        /// <summary>
        /// Runs on each layout pass until the widget is loaded and visible and the controller has
        /// an entity, which Init sets asynchronously. It then unsubscribes, so the check that
        /// follows happens only once. StandardAction widgets never run the binding routine.
        /// </summary>
        private void WidgetBase_LayoutUpdated(object sender, EventArgs e)
        {
            if (IsLoaded && IsVisible && mModelView != null && mModelView.Entity != null)
            {
                LayoutUpdated -= WidgetBase_LayoutUpdated;
                if (mModelView.Config.WidgetType != WidgetType.StandardAction)
                {
                    if (mModelView.IsEnabled)
                    {
                        RunBindingActionRoutine();
                    }
                    else
                    {
                        // Disabled now; the routine is deferred until the controller reports
                        // IsEnabled through the weak event.
                        mRunBindingActionRoutine = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the deferral flag, then on the dispatcher walks the child controls applying
        /// BindingActionRoutine. The walk receives the entity, a shared message list, the
        /// controller and the parent window. The collected messages are checked on a worker thread.
        /// Any errors or warnings are sent through this widget's own Execute with key
        /// ShowUserMessage6, which OnUICommandExecute does not handle and so forwards to the
        /// parent.
        /// </summary>
        private void RunBindingActionRoutine()
        {
            mRunBindingActionRoutine = false;

            //[REATTIVITÀ] Rimosso invio di messaggi da questo thread il quale setta le proprietà agendo sul binding della GUI
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                MessageList messages = new MessageList();
                //Eseguo l'aggiornamento recprococi dei valori sui controlli in base alla propertybinding
                WindowUtility.RecursiveActionOnChildren(this, WindowUtility.BindingActionRoutine, new object[] { mModelView.Entity, messages, mModelView, null, null, ParentWindow });
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    if (messages.HasErrors || messages.HasWarnings)
                    {
                        ((IUICommandReceiver)this).Execute(new UICommand { Key = "ShowUserMessage6", Params = new object[] { new TextItem("Errore in Widget", -1), messages } });
                    }
                }, CancellationToken);
            }, CancellationToken);
        }
        #endregion

        /// <summary>
        /// Reads and writes are marshalled through the dispatcher, so worker threads such as the
        /// weak-event path can use this property.
        /// </summary>
        public bool IsLoading
        {
            get => DispatcherExt.SafeInvoke(Dispatcher, () => (bool)GetValue(IsLoadingProperty), CancellationToken);
            set => DispatcherExt.SafeInvoke(Dispatcher, a => a.SetValue(IsLoadingProperty, value), this, CancellationToken);
        }

        private static void IsLoadingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WidgetBase)d).EnsureIsLoading();
        }

        private void EnsureIsLoading()
        {
            // The indicator is null until the template is applied; OnApplyTemplate calls this
            // again afterwards.
            if (mPartBusyIndicator != null)
            {
                mPartBusyIndicator.IsBusy = IsLoading;
            }
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Strings longer than 25 characters keep their first 25 characters plus "...". A
        /// 30-character title becomes 28 characters; null and shorter values pass unchanged.
        /// </summary>
        private static object TitlePropertyCoerce(DependencyObject d, object value)
        {
            string title = value as string;
            if (title != null && title.Length > 25)
            {
                return title.Substring(0, 25) + "...";
            }
            return value;
        }

        private static void TitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WidgetBase)d).EnsureTitle();
        }

        private void EnsureTitle()
        {
            if (mTitle != null)
            {
                mTitle.Text = Title;
            }
        }

        /// <summary>
        /// Outside design mode this dereferences mContainerSettings, mModelView and the
        /// PART_BusyIndicator part, so Init must already have run and the template must contain
        /// that part.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            mPartBusyIndicator = Template.FindName("PART_BusyIndicator", this) as BusyIndicator;
            mResumeButton = Template.FindName("ResumeButton", this) as InnerToggleButton;
            mSuspendedPanel = Template.FindName("SuspendedPanel", this) as Panel;
            mTitleBackground = Template.FindName("titleBackground", this) as Shape;
            mTitle = Template.FindName("tblTitle", this) as System.Windows.Controls.TextBlock;

            if (!WpfUtility.IsDesignMode(this))
            {
                mPartBusyIndicator.SetCancellationToken(mContainerSettings.CancellationToken);

                if (mResumeButton != null)
                {
                    mResumeButton.Click += btnResume_Click;
                }
                // Aligns the suspended panel with the controller's current state before listening
                // for later changes.
                EnsureIsSuspended();

                // Weak listeners let the controller notify this widget without holding a strong
                // reference to it.
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mModelView, this, "IsEnabled");
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mModelView, this, "IsSuspended");
            }

            // Runs after the part lookups so values set before the template existed reach the new
            // parts.
            EnsureIsLoading();
            EnsureTitle();
            EnsureVisualState();
        }
        /// <summary>
        /// Applies theme colors to the title parts and background; the title font is one unit
        /// larger than the theme font size.
        /// </summary>
        private void EnsureVisualState()
        {
            if (mTitleBackground != null)
            {
                mTitleBackground.Fill = ThemedResources.PanelBackground;
            }

            if (mTitle != null)
            {
                mTitle.FontSize = ThemedResources.FontSize + 1;
                mTitle.Foreground = ThemedResources.PanelForeground;
            }

            Background = ThemedResources.ApplicationBackground;
        }
        #region Init Manager
        /// <summary>
        /// Order matters: the controller must exist before it gets its config, formats and Init
        /// call. HostUIManager and container settings are requested from the parent, so the host
        /// must answer WidgetGetUIManager and CtrlGetContainerSettings.
        /// </summary>
        public virtual void Init<T>(WidgetConfig config, T hostContainer) where T : IUICommandReceiver
        {
            ParentWindow = hostContainer;
            mModelView = GetUIWidgetManagerInstance();
            mModelView.Config = config;
            // The controller gets a clone rather than the shared list from the user context.
            mModelView.SetFormatInfoList((FormatInfoList)UserContext.Current.FormatInfoList.Clone());
            mModelView.Init();
            mModelView.HostUIManager = ParentWindow.Execute(new UICommand { Key = "WidgetGetUIManager", Params = null }) as IUIManager;

            //[Aggiunta servizio di Widget]
            mWidgetItemServiceClient = new WidgetServiceClient(config.Name, CancellationToken, ServiceExceptionHandler);

            mContainerSettings = (Pellarex.EstroAF.Core.ContainerSettings)ParentWindow.Execute(new UICommand { Key = "CtrlGetContainerSettings", Params = new object[] { } });

            // The entity is built and set on a worker thread; WidgetBase_LayoutUpdated waits until
            // it is non-null.
            ThreadPoolHelper.QueueUserWorkItem(a => { mModelView.SetEntity(CreateEntity()); }, CancellationToken, null);
        }

        /// <summary>
        /// Posted to the UI async operation. An ItemWindowBase parent shows the exception to the
        /// user; any other parent gets the exception rethrown on that posted callback.
        /// </summary>
        protected void ServiceExceptionHandler(Exception ex)
        {
            ThreadPoolHelper.SafePost(EstroApplication.Current.UIAsyncOperation, s =>
            {
                ItemWindowBase itemWindow = ParentWindow as ItemWindowBase;
                if (itemWindow != null)
                {
                    itemWindow.ShowUserMessage(ex, () => { }, DialogWindowMode.NestedOrExternal);
                }
                else
                {
                    throw ex;
                }
            }, CancellationToken, null);
        }

        /// <summary>
        /// Content must be a Panel with no DataContext yet and a DataContext binding whose source
        /// property is still null. The property's declared type is instantiated and gets this
        /// widget as command receiver and the application's UI thread id. It is then set as the
        /// DataContext and returned. Every other case throws, except design mode, which returns
        /// null.
        /// </summary>
        protected virtual UIWidgetManagerBase GetUIWidgetManagerInstance()
        {
            Panel panel = Content as Panel;
            if (panel != null)
            {
                if (panel.DataContext != null)
                {
                    throw new Exception("Istanza del manager non valida");
                }

                Binding b = BindingOperations.GetBinding(panel, FrameworkElement.DataContextProperty);
                if (b != null && b.Source != null)
                {
                    PropertyInfo pi = ReflectionHelper.GetProperty(b.Source.GetType(), b.Path.Path, -1);
                    if (pi.GetValue(b.Source) != null)
                    {
                        throw new Exception("Istanza del manager non valida");
                    }

                    UIWidgetManagerBase uiWidgetManager = Activator.CreateInstance(pi.PropertyType) as UIWidgetManagerBase;
                    ((IUIManager)uiWidgetManager).CommandReceiver = this;
                    ((IUIManager)uiWidgetManager).UIThreadId = EstroApplication.Current.UIThreadId;
                    panel.DataContext = uiWidgetManager;
                    return uiWidgetManager;
                }
                throw new Exception("Impostare sul DataContext della Grid il manager tramite manager locator");
            }
            if (!WpfUtility.IsDesignMode(this))
            {
                throw new Exception("Contenuto principale del widget non definito");
            }

            //widget in designMode
            return null;
        }
        #endregion
        #region Suspended Handling
        /// <summary>
        /// Clearing IsSuspended hides the panel through the weak event; the data-loaded
        /// notification is raised afterwards on a worker thread.
        /// </summary>
        private void btnResume_Click(object sender, RoutedEventArgs e)
        {
            mModelView.IsSuspended = false;
            ThreadPoolHelper.QueueUserWorkItem(() => { mModelView.RaiseDataLoaded(); }, CancellationToken);
        }

        /// <summary>
        /// Without the SuspendedPanel part nothing happens, and OnSuspend is not called either.
        /// </summary>
        private void Suspend()
        {
            if (mSuspendedPanel != null)
            {
                DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
                {
                    mSuspendedPanel.Visibility = Visibility.Visible;
                    // Only the first WidgetRowView found in the visual tree is disabled.
                    WidgetRowView rv = WpfUtility.FindVisualChild<WidgetRowView>(this);
                    if (rv != null)
                    {
                        rv.IsEnabled = false;
                    }
                    OnSuspend();
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Hook run on the UI thread after the suspended panel is shown.
        /// </summary>
        protected virtual void OnSuspend()
        {
        }

        private void Resume()
        {
            if (mSuspendedPanel != null)
            {
                DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
                {
                    mSuspendedPanel.Visibility = Visibility.Collapsed;
                    WidgetRowView rv = WpfUtility.FindVisualChild<WidgetRowView>(this);
                    if (rv != null)
                    {
                        rv.IsEnabled = true;
                    }
                    OnResume();
                }, CancellationToken);
            }
        }

        protected virtual void OnResume()
        {
        }
        #endregion
        #region COMMAND PATTERN
        /// <summary>
        /// A result is returned only if the handler marked the command processed. An unprocessed
        /// command shows a not-supported message and yields null. StopCallingThreadException
        /// rethrows its inner exception with the original stack preserved; any other exception is
        /// shown to the user and null is returned.
        /// </summary>
        object IUICommandReceiver.Execute(IUICommand command)
        {
            try
            {
                object result = OnUICommandExecute(command);
                if (!command.Processed)
                {
                    ShowUserMessage(new NotSupportedException(new TextItem("Comando non supportato: '{0}'", -1, command.Key).Text));
                }
                else
                {
                    return result;
                }
            }
            catch (StopCallingThreadException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex);
            }
            return null;
        }

        /// <summary>
        /// Silently does nothing when there is no parent.
        /// </summary>
        private void ShowUserMessage(Exception exception)
        {
            if (ParentWindow != null)
            {
                ParentWindow.Execute(new UICommand { Key = "ShowUserMessage1", Params = new object[] { exception } });
            }
        }

        /// <summary>
        /// Each handled key sets Processed; any other key is forwarded unchanged to ParentWindow.
        /// </summary>
        protected virtual object OnUICommandExecute(IUICommand command)
        {
            switch (command.Key)
            {
                // Params holds the action name at [0], the entity at [1] and an optional
                // Action<ResultEntity> callback at [2]. The busy indicator stays on until the
                // result arrives. A result with errors suspends the widget, and the callback runs
                // after the indicator is cleared.
                case "ExecuteActionAsync":
                    SetBusyIndicator();
                    mWidgetItemServiceClient.ExecuteActionAsync(((object[])command.Params)[0] as string, ((object[])command.Params)[1] as AbstractWidgetEntity, result =>
                    {
                        if (result.MessageList.HasErrors)
                        {
                            mModelView.IsSuspended = true;
                        }

                        Action<ResultEntity> callback = ((object[])command.Params)[2] as Action<ResultEntity>;
                        UnsetBusyIndicator();
                        if (callback != null)
                        {
                            callback(result);
                        }
                    });
                    command.Processed = true;
                    return null;

                case "CtrlGetFormatInfo":
                    command.Processed = true;
                    // Looks up the format entry named by Params[0] in the controller's own cloned
                    // list.
                    return ((UIWidgetManagerBase)mModelView).FormatInfoList[((object[])command.Params)[0] as string];

                case "CtrlCanExecuteAction":
                    command.Processed = true;
                    return mModelView.RaiseAllowAction(((object[])command.Params)[0] as string);

                case "CtrlExecuteAction":
                // Both keys share the same handling and run the action named by Params[0] with the
                // widget's token.
                case "CtrlExecuteActionGrid":
                    command.Processed = true;
                    mModelView.RaiseAction(((object[])command.Params)[0] as string, CancellationToken);
                    return null;

                case "CtrlClear":
                    command.Processed = true;
                    ClearWidget();
                    return null;

                case "CtrlGetContainerSettings":
                    command.Processed = true;
                    return mContainerSettings;

                case "CtrlRegisterAction":
                    command.Processed = true;
                    // Builds a command binding for the action named in Params[0], routed to
                    // CommandExecuted and CommandCanExecute.
                    return WindowUtility.GetActionCommandBinding((string)((object[])command.Params)[0], GetType(), CommandBindings, CommandExecuted, CommandCanExecute);
            }
            return ParentWindow.Execute(command);
        }

        /// <summary>
        /// Reports false when the routed command maps to no action name or the controller is gone.
        /// </summary>
        private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            string actionString = RibbonHelper.GetActionFromCommand(e.Command);
            if (!string.IsNullOrEmpty(actionString) && mModelView != null)
            {
                e.CanExecute = mModelView.RaiseAllowAction(actionString);
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private void CommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            string actionString = RibbonHelper.GetActionFromCommand(e.Command);
            if (!string.IsNullOrEmpty(actionString) && mModelView != null)
            {
                mModelView.RaiseAction(actionString, CancellationToken);
            }
        }
        #endregion

        private void SetBusyIndicator()
        {
            if (mPartBusyIndicator != null)
            {
                mPartBusyIndicator.IsBusy = true;
            }
        }

        private void UnsetBusyIndicator()
        {
            if (mPartBusyIndicator != null)
            {
                mPartBusyIndicator.IsBusy = false;
            }
        }

        private void ClearWidget()
        {
            //[PERF]Avevo valutato di utilizzare InPlaceReload ma sarà l'utente a decidere quando ricaricare
            //[REATTIVITÀ] non posso più clonare l'entità controller per cui sarà necessario ricreare una nuova entity
            mModelView.SetEntity(CreateEntity());
            // The fresh entity leaves the widget suspended, so data reloads only after the user
            // presses resume.
            mModelView.IsSuspended = true;
        }

        /// <summary>
        /// Example: Input holds entity A; the call returns A and Input becomes a copy A2; the next
        /// call returns A2 and stores another copy. Without such an Input, an instance of the type
        /// named in the config is created.
        /// </summary>
        internal AbstractWidgetEntity CreateEntity()
        {
            AbstractWidgetEntity entity = null;
            if (Input != null && typeof(AbstractWidgetEntity).IsAssignableFrom(Input.GetType()))
            {
                entity = (AbstractWidgetEntity)Input;
                string xml = SerializeHelper.DataContractSerialize(Input, false);
                Input = SerializeHelper.DataContractDeserialize(xml);
            }
            else
            {
                entity = TypeHelper.Create(mModelView.Config.EntityQualifiedName) as AbstractWidgetEntity;
            }
            return entity;
        }
        #region Dispose
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Runs once thanks to mDisposed. OnDispose runs first, while the controller, parent and
        /// parts are still set. Handlers, resume button, service client and controller are released
        /// before children, busy indicator, content and template. The controller's Entity is
        /// dereferenced, so a controller must exist.
        /// </summary>
        protected void Dispose()
        {
            if (mDisposed)
            {
                return;
            }
            mDisposed = true;

            OnDispose();

            BindingOperations.ClearAllBindings(this);
            EventHelper.RemoveAllEventHandlers(this);
            EventHelper.RemoveAllEventHandlers(mModelView.Entity);

            LayoutUpdated -= WidgetBase_LayoutUpdated;

            if (mResumeButton != null)
            {
                mResumeButton.Click -= btnResume_Click;
                mResumeButton.Dispose();
            }
            mResumeButton = null;

            if (mWidgetItemServiceClient != null)
            {
                mWidgetItemServiceClient.Dispose();
            }
            mWidgetItemServiceClient = null;

            ((IDisposable)mModelView).Dispose();
            mModelView = null;
            ParentWindow = null;
            mContainerSettings = null;

            FrameworkElement fe = Content as FrameworkElement;
            if (fe != null)
            {
                WindowUtility.RecursiveActionOnChildren(fe, WindowUtility.DisposeActionRoutine, null);
            }

            if (mPartBusyIndicator != null)
            {
                mPartBusyIndicator.Dispose();
            }
            mPartBusyIndicator = null;

            Content = null;
            Template = null;
        }

        protected virtual void OnDispose()
        {
        }
        #endregion

        /// <summary>
        /// Acts only on PropertyChanged from the current controller, yet returns true for every
        /// event, handled or not.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(PropertyChangedEventManager))
            {
                PropertyChangedEventArgs args = e as PropertyChangedEventArgs;
                if (sender == mModelView)
                {
                    switch (args.PropertyName)
                    {
                        case "IsSuspended":
                            EnsureIsSuspended();
                            break;

                        case "IsEnabled":
                            // Runs the deferred binding routine only when layout previously found
                            // the controller disabled.
                            if (mModelView.IsEnabled && mRunBindingActionRoutine)
                            {
                                RunBindingActionRoutine();
                            }
                            break;

                        case "IsLoading":
                            // Copies the controller's flag; the IsLoading setter marshals it to
                            // the UI thread.
                            IsLoading = ((UIWidgetManagerBase)mModelView).IsLoading;
                            break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Dispatches on the controller's current state; Suspend and Resume both hop to the
        /// dispatcher.
        /// </summary>
        private void EnsureIsSuspended()
        {
            if (mModelView.IsSuspended)
            {
                Suspend();
            }
            else
            {
                Resume();
            }
        }
        #region IWidget e IDialogControl
        /// <summary>
        /// Explicit interface members read straight from the controller; IsExpanded reports the
        /// controller's IsEnabled.
        /// </summary>
        UIWidgetManagerBase IWidget.ModelView => (UIWidgetManagerBase)mModelView;

        bool IWidget.IsExpanded => mModelView.IsEnabled;

        bool IWidget.IsLoading => ((UIWidgetManagerBase)mModelView).IsLoading;

        bool IWidget.IsSuspended => mModelView.IsSuspended;

        IResult IDialogControl.ParentContainer { get; set; }

        /// <summary>
        /// The widget supplies no dialog caption.
        /// </summary>
        TextItem IDialogControl.Caption => null;
        #endregion
    }
}
