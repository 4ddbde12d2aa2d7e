/*
 * A content control that runs a named action when it is clicked with the left mouse button or
 * activated with Return or Space. OnApplyTemplate passes an ActionBehaviour to a command receiver
 * and registers the Action string to get an ICommand. It keeps IsEnabled in step with that
 * command's CanExecuteChanged, detaching on Unloaded and reattaching on Loaded. Inside an ESGrid
 * host, activation goes to the grid's current action column instead of the command. Content is an
 * image from ImageUri or else the Description text. Border, foreground and opacity follow focus
 * and enablement, using theme resources when no brush was captured at initialization.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core.Designer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ControlTheme = Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF
{
    public class ESAction : ContentControl, IDisposable, IControlDesign
    {
        protected CancellationToken mCancellationToken = CancellationToken.None;

        /// <summary>
        /// Owned by this control and disposed in Dispose. Every RegisterAction, CanExecuteAction
        /// and ExecuteAction call for Action goes through this one instance.
        /// </summary>
        private Pellarex.EstroAF.ControlBehaviours.ActionBehaviour mBehaviour =
           new Pellarex.EstroAF.ControlBehaviours.ActionBehaviour();

        protected Pellarex.EstroAF.WPF.Core.Border mPartBorder;

        protected ContentPresenter mPartContent;

        /// <summary>
        /// These three brushes are captured in OnInitialized, after XAML has set properties. A null
        /// value means none was assigned over the constructor's null, so the matching theme
        /// resource is used instead.
        /// </summary>
        protected Brush mXamlBackground;

        protected Brush mXamlBorderBrush;

        protected Brush mXamlForeground;

        /// <summary>
        /// Restored at the start of each EnsureVisualState, which undoes the hand cursor set on
        /// mouse enter whenever focus or enablement changes.
        /// </summary>
        protected Cursor mDefaultCursor;

        /// <summary>
        /// Set only by an enabled left-button press, and cleared on mouse leave or when a release
        /// acts on it. So a release runs the action only if the press started here and the pointer
        /// stayed over the control.
        /// </summary>
        private bool mMouseDownOccurred;

        /// <summary>
        /// Direct routed event, raised at the end of every ExecuteAction call, whether or not a
        /// command actually ran.
        /// </summary>
        public static RoutedEvent OnActionEvent;

        private Control mHostParent;

        /// <summary>
        /// Null when RegisterAction returned nothing or in design mode. In that case CanExecute
        /// tracking is off and non-hosted activation runs nothing.
        /// </summary>
        private ICommand mCommand;

        /// <summary>
        /// Obtained from the behaviour in OnApplyTemplate. Before that, the CancellationToken
        /// property below yields CancellationToken.None.
        /// </summary>
        private ContainerSettings mContainerSettings;

        public static readonly DependencyProperty ImageUriProperty;

        public static readonly DependencyProperty DescriptionProperty;

        static ESAction()
        {
            OnActionEvent = EventManager.RegisterRoutedEvent("OnAction", RoutingStrategy.Direct, typeof(EventHandler<RoutedEventArgs>), typeof(ESAction));
            // Changing either ImageUri or Description rebuilds Content through EnsureContent.
            ImageUriProperty = DependencyProperty.Register("ImageUri", typeof(Uri), typeof(ESAction), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnImageUriPropertyChanged), null));
            DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ESAction), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(OnDescriptionPropertyChanged), null));
            Type type = typeof(ESAction);
            DefaultStyleKeyProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(type));
            // Keeps the inherited default value but adds a callback, so opacity and colors are
            // recomputed whenever IsEnabled changes, including changes made by
            // command_CanExecuteChanged.
            IsEnabledProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(IsEnabledProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(OnIsEnabledPropertyChanged), null));
        }

        public ESAction()
        {
            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Left;
            // Clearing the brushes means the values captured in OnInitialized stay null unless
            // XAML assigns one, which selects the theme brushes in EnsureVisualState.
            Background = null;
            BorderBrush = null;
            Foreground = null;
        }

        /// <summary>
        /// Key registered with the behaviour. When null or empty, mouse and keyboard activation are
        /// ignored and CanExecute changes leave IsEnabled alone.
        /// </summary>
        public string Action { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            // Captured before InitResources runs, so font setup in WpfUtility cannot affect which
            // brushes count as set from XAML.
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            mXamlBorderBrush = BorderBrush;
            mDefaultCursor = Cursor;

            base.OnInitialized(e);
            InitResources();
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        public event EventHandler<RoutedEventArgs> OnAction
        {
            add { this.AddHandler(OnActionEvent, value); }
            remove { this.RemoveHandler(OnActionEvent, value); }
        }

        public bool Hosted { get => HostParent != null; }

        /// <summary>
        /// Assigned from other code in the assembly. A non-null value makes Hosted true, which
        /// changes both command-receiver setup and ExecuteAction.
        /// </summary>
        internal Control HostParent
        {
            get { return mHostParent; }
            set { mHostParent = value; }
        }

        private CancellationToken CancellationToken { get => mContainerSettings == null ? CancellationToken.None : mContainerSettings.CancellationToken; }

        public Uri ImageUri
        {
            get { return (Uri)GetValue(ImageUriProperty); }
            set { SetValue(ImageUriProperty, value); }
        }

        private static void OnImageUriPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ESAction).EnsureContent();
        }

        public String Description
        {
            get { return (String)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        private static void OnDescriptionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ESAction).EnsureContent();
        }

        /// <summary>
        /// An image takes precedence over Description. The Image is sized to the bitmap's pixel
        /// size, so a 32×32-pixel bitmap gives a 32×32 Image whatever its DPI. The result of
        /// ImageHelper.Convert is cast to BitmapImage.
        /// </summary>
        private void EnsureContent()
        {
            if (ImageUri != null)
            {
                var bitmapImage = (System.Windows.Media.Imaging.BitmapImage)Core.ImageHelper.Convert(ImageUri);

                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                image.Source = bitmapImage;

                image.Width = bitmapImage.PixelWidth;
                image.Height = bitmapImage.PixelHeight;

                Content = image;
            }
            else
            {
                Content = Description;
            }
        }

        public override void OnApplyTemplate()
        {
            // Parts are looked up by name. A missing or differently typed part leaves the field
            // null, and every later use checks for that.
            mPartBorder = this.Template.FindName("PART_Border", this) as Pellarex.EstroAF.WPF.Core.Border;
            mPartContent = this.Template.FindName("PART_ContentPresenter", this) as ContentPresenter;

            base.OnApplyTemplate();

            // In design mode no receiver, command or settings are set up, so mCommand stays null
            // and clicks run no command.
            if (!WpfUtility.IsDesignMode(this))
            {
                if (Hosted)
                {
                    // A hosted control registers on the base container found from HostParent
                    // rather than on itself.
                    WpfUtility.InitCommandReceiver(WpfUtility.FindBaseContainer(HostParent), mBehaviour);
                }
                else
                {
                    WpfUtility.InitCommandReceiver(this, mBehaviour);
                }

                mContainerSettings = mBehaviour.GetContainerSettings();
                // CanExecute changes are tracked only when a command was returned. Unloading
                // detaches the handler until the control is loaded again.
                mCommand = mBehaviour.RegisterAction(Action);
                if (mCommand != null)
                {
                    mCommand.CanExecuteChanged += command_CanExecuteChanged;

                    this.Unloaded += ESAction_Unloaded;
                }
                if (mPartBorder != null)
                {
                    mPartBorder.CancellationToken = mContainerSettings.CancellationToken;
                    mPartBorder.Hosted = Hosted;
                }
            }
            // Called after the command setup above, so the first render already reflects the
            // template parts and current enablement.
            EnsureVisualState();
            EnsureContent();
        }

        /// <summary>
        /// Detaches CanExecuteChanged while off the tree and arms a one-shot Loaded handler.
        /// Removing before adding keeps at most one Loaded subscription across repeated unloads.
        /// </summary>
        private void ESAction_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Unloaded -= ESAction_Unloaded;

            if (mCommand != null)
            {
                mCommand.CanExecuteChanged -= command_CanExecuteChanged;
            }

            this.Loaded -= ESAction_Loaded;
            this.Loaded += ESAction_Loaded;
        }

        /// <summary>
        /// Reattaches both handlers without duplicates, then calls the change handler once to catch
        /// up on CanExecute changes missed while unloaded.
        /// </summary>
        private void ESAction_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= ESAction_Loaded;

            if (mCommand != null)
            {
                mCommand.CanExecuteChanged -= command_CanExecuteChanged;
                mCommand.CanExecuteChanged += command_CanExecuteChanged;

                this.Unloaded -= ESAction_Unloaded;
                this.Unloaded += ESAction_Unloaded;
                command_CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        private void command_CanExecuteChanged(object sender, EventArgs e)
        {
            // Once the container's token is cancelled, IsEnabled is frozen at its last value.
            if (!CancellationToken.IsCancellationRequested && !string.IsNullOrEmpty(Action))
            {
                this.IsEnabled = mBehaviour.CanExecuteAction(Action);
            }
        }

        /// <summary>
        /// Does nothing until the control is initialized, since the captured brushes and cursor are
        /// not set before then.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!this.IsInitialized)
            {
                return;
            }
            this.Cursor = mDefaultCursor;

            if (mPartBorder != null)
            {
                // Any of the three focus flags selects the focused theme colors, so focus inside
                // child content also highlights the border.
                if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                {
                    mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
                    mPartBorder.Background = ControlTheme.ThemedResources.ControlBackgroundFocused;
                }
                else
                {
                    mPartBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                    mPartBorder.Background = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
                }
            }

            if (mPartContent != null)
            {
                // Setting the minimum and maximum to the same value fixes the presenter height to
                // the theme content height, whatever the content is.
                mPartContent.MinHeight = ControlTheme.ThemedResources.ContentHeight;
                mPartContent.MaxHeight = ControlTheme.ThemedResources.ContentHeight;
            }

            // For example, a disabled action is drawn at half opacity.
            Opacity = IsEnabled ? 1 : 0.5;

            EnsureForeground();

            OnEnsureVisualState();
        }

        private void EnsureForeground()
        {
            if (mPartContent != null)
            {
                // Foreground is set as the inherited TextElement value on the presenter, so string
                // content shown through it picks up the color.
                if (this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused)
                {
                    System.Windows.Documents.TextElement.SetForeground(mPartContent, ControlTheme.ThemedResources.FontColorFocused);
                }
                else
                {
                    System.Windows.Documents.TextElement.SetForeground(mPartContent, mXamlForeground ?? ControlTheme.ThemedResources.FontColor);
                }
            }

            OnEnsureForeground();
        }

        /// <summary>
        /// Extension points called last in EnsureVisualState and EnsureForeground, after the base
        /// colors are applied, so subclasses can override them.
        /// </summary>
        protected virtual void OnEnsureVisualState()
        {
        }

        protected virtual void OnEnsureForeground()
        {
        }

        /// <summary>
        /// All four focus overrides only refresh the visual state after the base handling.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            EnsureVisualState();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            EnsureVisualState();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            EnsureVisualState();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            EnsureVisualState();
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Leaving cancels a pending press, so releasing outside after dragging out does not run
        /// the action.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
    
            this.Cursor = Cursors.Arrow;
            mMouseDownOccurred = false;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsEnabled)
            {
                mMouseDownOccurred = true;
            }
            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// When true and the control lacks keyboard focus, a click first takes focus, and the
        /// action runs later from the GotKeyboardFocus handler.
        /// </summary>
        public bool CanGetFocus { get; set; }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (!string.IsNullOrEmpty(Action) && IsEnabled && mMouseDownOccurred)
            {
                mMouseDownOccurred = false;

                // On this path base.OnMouseLeftButtonUp is called before Focus and then the method
                // returns, so the base call happens once and the event is not marked handled.
                if (CanGetFocus && !IsKeyboardFocused && !IsKeyboardFocusWithin)
                {
                    // Remove-then-add keeps a single subscription if several clicks arrive before
                    // focus does.
                    this.GotKeyboardFocus -= ESAction_GotKeyboardFocus;
                    this.GotKeyboardFocus += ESAction_GotKeyboardFocus;
                    base.OnMouseLeftButtonUp(e);
                    this.Focus();
                    
                    return;
                }

                // Click işlemi ile LostFocus işlemi aynı anda olduğu için önce tıkla
                // sonra click işlemini gerçekleştir. Bu sıralamayı değiştirme.
                e.Handled = true;

                ExecuteAction();
            }
            base.OnMouseLeftButtonUp(e);
        }

        /// <summary>
        /// One-shot handler that unsubscribes itself before running, so later focus changes do not
        /// trigger the action.
        /// </summary>
        private void ESAction_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.GotKeyboardFocus -= ESAction_GotKeyboardFocus;
            ExecuteAction();
        }

        /// <summary>
        /// A control hosted in an ESGrid treats the grid's current cell column as an
        /// ActionDefinition and asks the grid to run its action. The callback, marshalled to the
        /// dispatcher with the container's token, opens the detail only if OpenDetail was set
        /// during the run, then refocuses the current cell. Otherwise the behaviour executes Action
        /// only when the command exists and CanExecute(null) is true.
        /// </summary>
        private void ExecuteAction()
        {
            var grid = HostParent as ESGrid;
            if (Hosted && grid != null)
            {
                ActionDefinition definition = null;

                definition = grid.CurrentCell.ColumnDefinition as ActionDefinition;
                // Reset before EnsureAction so that only a value set while the action runs makes
                // the callback open the detail.
                definition.OpenDetail = false;

                grid.EnsureAction(definition.Action, () =>
                {
                    DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                    {
                        if (definition != null && definition.OpenDetail)
                        {
                            grid.OpenDetail();
                        }
                        grid?.CurrentCell?.Focus();
                    }, CancellationToken);
                });
            }
            else
            {
                if (mCommand != null && mCommand.CanExecute(null))
                {
                    mBehaviour.ExecuteAction(Action, null);
                }
            }

            this.RaiseEvent(new RoutedEventArgs
            {
                RoutedEvent = ESAction.OnActionEvent,
                Source = this
            });
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!string.IsNullOrEmpty(Action) && IsEnabled)
            {
                // For example, Return or Space activates the action, while Shift+Space or
                // Ctrl+Return passes through untouched. Handled keys are marked during the preview
                // phase, so the key does not travel on after activation.
                if (e.Key == Key.Return || e.Key == Key.Space)
                {
                    if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) &&
                        !Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt) &&
                        !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
                    {
                        e.Handled = true;
                        ExecuteAction();
                    }
                }
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// The explicit interface member forwards to the protected virtual Dispose so subclasses
        /// can extend cleanup.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Unsubscribes every handler this class attaches and disposes the framework context menu
        /// if one is set. It then clears bindings and visual-tree handlers, disposes the behaviour
        /// and border, and drops the template.
        /// </summary>
        protected virtual void Dispose()
        {
            this.Unloaded -= ESAction_Unloaded;
            this.Loaded -= ESAction_Loaded;

            if (mCommand != null)
            {
                mCommand.CanExecuteChanged -= command_CanExecuteChanged;
            }

            this.GotKeyboardFocus -= ESAction_GotKeyboardFocus;

            var contextMenu = this.ContextMenu as Pellarex.EstroAF.WPF.Core.ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.Dispose();
            }
            contextMenu = null;

            BindingOperations.ClearAllBindings(this);

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            if (mBehaviour != null)
            {
                (mBehaviour as IDisposable)?.Dispose();
            }

            if (mPartBorder != null)
            {
                mPartBorder.Dispose();
            }
            mPartBorder = null;

            this.Template = null;
        }

        private static void OnIsEnabledPropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs arg)
        {
            ((ESAction)depObj).EnsureVisualState();
        }

        /// <summary>
        /// Property names offered to the designer for this control.
        /// </summary>
        List<string> IControlDesign.GetDesignProperties()
        {
            return new List<string>
            {
                "Action",
                "Height",
                "Width",
                "Description",
                "Margin",
                "HorizontalAlignment",
                "VerticalAlignment"
            };
        }
    }
}
