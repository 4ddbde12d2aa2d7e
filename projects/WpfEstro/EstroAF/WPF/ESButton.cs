/*
 * A toggle button that paints its template parts in code rather than through triggers. Brushes
 * given in XAML or code are cached in fields, both by the property-changed callbacks and once in
 * OnInitialized. EnsureVisualState then combines those caches with theme resources and the current
 * focus, checked, mouse-over and enabled state to set the border, checked overlay, opacity and
 * content foreground. Focus, keyboard focus, press, check, uncheck, mouse enter and leave, enabled
 * changes and brush changes each re-run it. The template parts are only found in OnApplyTemplate,
 * so until then the painting mostly does nothing. Coercions keep the button two-state with
 * press-mode clicks, and IsChecked stays false unless IsToggleable is set.
 */
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Border = System.Windows.Controls.Border;

namespace Pellarex.EstroAF.WPF
{
    public class ESButton :ToggleButton, IDisposable
    {
        #region Protected Elements

        /// <summary>
        /// Found by the name "PART_Border" in OnApplyTemplate. It stays null before that or if the
        /// template lacks it, and EnsureVisualState then skips all border and overlay painting.
        /// </summary>
        protected Border mPartBorder;

        /// <summary>
        /// Overlay shown when checked. EnsureVisualState sets its opacity to 0 to hide it and to
        /// 0.5 while checked, and paints nothing unless both this and the border part exist.
        /// </summary>
        protected System.Windows.Shapes.Rectangle mPartChecked;

        /// <summary>
        /// Target of the content foreground set by EnsureForeground through
        /// TextElement.SetForeground.
        /// </summary>
        protected ContentPresenter mPartContent;

        /// <summary>
        /// Receives ContentOrientation. It is null until the template supplies
        /// "PART_ContentStackPanel".
        /// </summary>
        protected StackPanel mPartContentStackPanel;

        /// <summary>
        /// Template element named "IconElement". EnsureIcon copies the icon source and sizes onto
        /// it.
        /// </summary>
        protected Pellarex.EstroAF.WPF.Core.Image mIcon;

        #endregion Protected Elements

        #region Protected Cache Field

        /// <summary>
        /// Last Foreground value seen. When it is null, EnsureForeground falls back to the theme
        /// FontColor.
        /// </summary>
        protected Brush mXamlForeground;

        /// <summary>
        /// Last Background value seen. When it is null, the theme ControlBackground is used.
        /// </summary>
        protected Brush mXamlBackground;

        /// <summary>
        /// Mouse-over background built in InitResources from the "Control.Background.Focused"
        /// resource at 0.2 opacity. It is only built when BackgroundOverBrush has no value of its
        /// own, and a set BackgroundOverBrush takes precedence over it.
        /// </summary>
        protected Brush mBackgroundOver;

        /// <summary>
        /// BorderBrush captured in OnInitialized. No change callback refreshes it, so later
        /// BorderBrush changes are not seen by EnsureVisualState.
        /// </summary>
        protected Brush mXamlBorderBrush;

        /// <summary>
        /// Mouse-over border: a clone of the themed focused border at 0.7 opacity, or LightGray in
        /// design mode.
        /// </summary>
        protected Brush mBorderOver;

        /// <summary>
        /// Foreground used while focused, while checked and toggleable, or on mouse over when
        /// ChangeForegroundOnMouseOver is set.
        /// </summary>
        protected Brush mXamlFocusedForeground;

        /// <summary>
        /// Background used while focused or checked. When it is null, the theme
        /// ControlBackgroundFocused is used.
        /// </summary>
        protected Brush mXamlFocusedBackground;

        protected Brush mXamlBackgroundOverBrush;

        #endregion Protected Cache Field

        /// <summary>
        /// Taken from the behaviour in OnApplyTemplate. It stays null before that and in design
        /// mode.
        /// </summary>
        protected Pellarex.EstroAF.Core.ContainerSettings mContainerSettings;

        private GenericBehaviour mBehaviour;

        /// <summary>
        /// Falls back to CancellationToken.None while no container settings exist, so callers never
        /// need a null check.
        /// </summary>
        protected System.Threading.CancellationToken CancellationToken
        {
            get
            {
                return mContainerSettings == null ? System.Threading.CancellationToken.None : mContainerSettings.CancellationToken;
            }
        }

        #region Constructor

        /// <summary>
        /// Registers the dependency properties and overrides inherited metadata. The IsDefault,
        /// IsCancel and HotkeyDescriptor fields use initializers instead, which run before this
        /// body.
        /// </summary>
        static ESButton()
        {
            ESButton.ContentOrientationProperty = DependencyProperty.Register("ContentOrientation",
                                                                                     typeof(Orientation),
                                                                                     typeof(ESButton),
                                                                                     new PropertyMetadata(Orientation.Horizontal, OnContentOrientationPropertyChanged));

            ESButton.FocusedForegroundProperty = DependencyProperty.Register("FocusedForeground",
                                                                                      typeof(System.Windows.Media.Brush),
                                                                                      typeof(ESButton),
                                                                                      new FrameworkPropertyMetadata(null, OnFocusedForegroundChanged));

            ESButton.FocusedBackgroundProperty = DependencyProperty.Register("FocusedBackground",
                                                                                    typeof(System.Windows.Media.Brush),
                                                                                    typeof(ESButton),
                                                                                    new FrameworkPropertyMetadata(null, OnFocusedBackgroundChanged));

            ESButton.BackgroundOverBrushProperty = DependencyProperty.Register("BackgroundOverBrush",
                                                                                    typeof(System.Windows.Media.Brush),
                                                                                    typeof(ESButton),
                                                                                    new FrameworkPropertyMetadata(null, OnBackgroundOverPropertyChanged));

            ESButton.IconVerticalAlignmentProperty = DependencyProperty.Register("IconVerticalAlignment",
                                                                                    typeof(VerticalAlignment),
                                                                                    typeof(ESButton),
                                                                                    new PropertyMetadata(VerticalAlignment.Top));

            // Makes WPF look up the default style keyed by ESButton rather than by ToggleButton.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ESButton), new FrameworkPropertyMetadata(typeof(ESButton)));
            // The next three overrides coerce unconditionally or per instance, so any value set by
            // XAML, style or binding is replaced by the coerced one.
            IsThreeStateProperty.OverrideMetadata(typeof(ESButton), new FrameworkPropertyMetadata(false, null, OnIsThreeStatePropertyCoerce));
            ClickModeProperty.OverrideMetadata(typeof(ESButton), new FrameworkPropertyMetadata(ClickMode.Press, null, OnClickModePropertyCoerce));
            IsCheckedProperty.OverrideMetadata(typeof(ESButton), new FrameworkPropertyMetadata(false, null, OnIsCheckedPropertyCoerce));
            IsEnabledProperty.OverrideMetadata(typeof(ESButton), new FrameworkPropertyMetadata(true, OnIsEnabledChanged, null));
            // Coercion lets OnMouseLeftButtonDown force Focusable to false temporarily.
            FocusableProperty.OverrideMetadata(typeof(ESButton), new FrameworkPropertyMetadata(null, OnCoerceFocusableProperty));
            // Brush changes from any source update the caches and repaint.
            ForegroundProperty.OverrideMetadata(typeof(ESButton), new FrameworkPropertyMetadata(null, OnForegroundPropertyChanged));
            BackgroundProperty.OverrideMetadata(typeof(ESButton), new FrameworkPropertyMetadata(null, OnBackgroundPropertyChanged));
        }

        #endregion Constructor

        #region Dependency Properties

        /// <summary>
        /// Local null values outrank style setters. So only brushes set directly on the element
        /// replace them, and otherwise EnsureVisualState uses theme brushes.
        /// </summary>
        public ESButton()
        {
            Background = null;
            BorderBrush = null;
            Foreground = null;
        }

        #region Orientation

        public static readonly DependencyProperty ContentOrientationProperty;

        public Orientation ContentOrientation
        {
            get
            {
                return (Orientation)GetValue(ContentOrientationProperty);
            }
            set
            {
                SetValue(ContentOrientationProperty, value);
            }
        }

        private static void OnContentOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ESButton).EnsureContentOrientation();
        }

        /// <summary>
        /// Does nothing before the template is applied; OnApplyTemplate calls it again afterwards.
        /// </summary>
        private void EnsureContentOrientation()
        {
            if (mPartContentStackPanel != null)
            {
                mPartContentStackPanel.Orientation = ContentOrientation;
            }
        }

        #endregion Orientation

        #region FocusedForeground

        public static readonly DependencyProperty FocusedForegroundProperty;

        public static readonly DependencyProperty FocusedBackgroundProperty;

        public System.Windows.Media.Brush FocusedForeground
        {
            get
            {
                return (System.Windows.Media.Brush)GetValue(FocusedForegroundProperty);
            }
            set
            {
                SetValue(FocusedForegroundProperty, value);
            }
        }

        public System.Windows.Media.Brush FocusedBackground
        {
            get
            {
                return (System.Windows.Media.Brush)GetValue(FocusedBackgroundProperty);
            }
            set
            {
                SetValue(FocusedBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Plain property with no change callback. A new value takes effect at the next
        /// EnsureVisualState, for example on the next mouse enter or leave.
        /// </summary>
        public bool ChangeForegroundOnMouseOver { get; set; }

        /// <summary>
        /// Updates the cache first, because EnsureVisualState reads only the cache and not the
        /// property.
        /// </summary>
        private static void OnFocusedBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ESButton).mXamlFocusedBackground = e.NewValue as Brush;
            (d as ESButton).EnsureVisualState();
        }

        private static void OnFocusedForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ESButton).mXamlFocusedForeground = e.NewValue as Brush;
            (d as ESButton).EnsureVisualState();
        }

        /// <summary>
        /// Same pattern as the focused brushes: cache the new brush, then repaint.
        /// </summary>
        private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESButton item = d as ESButton;
            System.Windows.Media.Brush brush = e.NewValue as System.Windows.Media.Brush;
            item.mXamlBackground = brush;
            item.EnsureVisualState();
        }

        private static void OnForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESButton item = d as ESButton;
            System.Windows.Media.Brush brush = e.NewValue as System.Windows.Media.Brush;
            item.mXamlForeground = brush;
            item.EnsureVisualState();
        }

        #endregion FocusedForeground

        #region Focusable

        /// <summary>
        /// Cleared only for the duration of OnMouseLeftButtonDown.
        /// </summary>
        private bool mCanGetFocus = true;

        /// <summary>
        /// Returns false while the flag is cleared. Otherwise it passes the requested value through
        /// unchanged.
        /// </summary>
        private static object OnCoerceFocusableProperty(DependencyObject d, object value)
        {
            if (!(d as ESButton).mCanGetFocus)
            {
                return false;
            }
            return value;
        }

        #endregion Focusable

        #region Background Over

        public static readonly DependencyProperty BackgroundOverBrushProperty;

        public System.Windows.Media.Brush BackgroundOverBrush
        {
            get
            {
                return (System.Windows.Media.Brush)GetValue(BackgroundOverBrushProperty);
            }
            set
            {
                SetValue(BackgroundOverBrushProperty, value);
            }
        }

        /// <summary>
        /// Stores the new brush so the mouse-over branch of EnsureVisualState prefers it over
        /// mBackgroundOver.
        /// </summary>
        private static void OnBackgroundOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESButton item = (ESButton)d;
            item.mXamlBackgroundOverBrush = e.NewValue as Brush;
            item.EnsureVisualState();
        }

        #endregion Background Over

        #region Icon Vertical Alignment

        public static readonly DependencyProperty IconVerticalAlignmentProperty;

        public VerticalAlignment IconVerticalAlignment
        {
            get
            {
                return (VerticalAlignment)GetValue(IconVerticalAlignmentProperty);
            }
            set
            {
                SetValue(IconVerticalAlignmentProperty, value);
            }
        }
        #endregion Icon Vertical Alignment

        #region Override

        /// <summary>
        /// Snapshots the effective brush values, including those from styles, before base raises
        /// Initialized. This means handlers of that event see the caches already filled.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            //keep XAML backgrounds
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            mXamlBorderBrush = BorderBrush;
            mXamlFocusedForeground = FocusedForeground;
            mXamlFocusedBackground = FocusedBackground;
            mXamlBackgroundOverBrush = BackgroundOverBrush;

            //call base
            base.OnInitialized(e);

            //remember cursor
            mDefaultCursor = Cursor;

            //initial resources
            InitResources();
        }

        /// <summary>
        /// In design mode only the border brush is set, and mBackgroundOver stays null. Outside
        /// design mode, the themed focused border is cloned with CloneCurrentValue so that changing
        /// its opacity does not alter the shared theme brush.
        /// </summary>
        private void InitResources()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                this.mBorderOver = Brushes.LightGray;
                return;
            }
            // The derived over brush is built only when no BackgroundOverBrush value was given.
            if (WpfUtility.IsSystemDefaultOrNull(this, ESButton.BackgroundOverBrushProperty))
            {
                var br = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Focused", true);
                br.Opacity = 0.2;
                this.mBackgroundOver = br;
            }
            this.mBorderOver = ControlTheme.ThemedResources.ControlBorderFocused.CloneCurrentValue();
            this.mBorderOver.Opacity = 0.7;
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// The cursor switches between Hand and the saved cursor, and opacity drops to 0.5 through
        /// EnsureVisualState.
        /// </summary>
        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESButton item = d as ESButton;
            item.EnsureCursor();
            item.EnsureVisualState();
        }

        /// <summary>
        /// Always false, so IsChecked can never become null through three-state cycling.
        /// </summary>
        private static object OnIsThreeStatePropertyCoerce(DependencyObject d, object value)
        {
            return false;
        }

        /// <summary>
        /// Always Press, so Click is raised on mouse-down rather than on release.
        /// </summary>
        private static object OnClickModePropertyCoerce(DependencyObject d, object value)
        {
            return ClickMode.Press;
        }

        /// <summary>
        /// Example: with IsToggleable false, setting IsChecked to true yields false. With
        /// IsToggleable true, true stays true, while null (indeterminate) or false yields false.
        /// </summary>
        private static object OnIsCheckedPropertyCoerce(DependencyObject d, object value)
        {
            ESButton item = d as ESButton;
            return value != null && (bool)value && item.IsToggleable;
        }

        #endregion Override

        #region Icon

        /// <summary>
        /// Pushes the new source to the icon element only when the reference differs. Before the
        /// template is applied, EnsureIcon does nothing and OnApplyTemplate applies the value
        /// later.
        /// </summary>
        public ImageSource ImageIcon
        {
            get
            {
                return mImageIcon;
            }
            set
            {
                if (mImageIcon != value)
                {
                    mImageIcon = value;
                    EnsureIcon();
                }
            }
        }

        private double mImageDesiredHeight = double.NaN;

        /// <summary>
        /// NaN by default. Setting it does not call EnsureIcon, so the icon picks it up at the next
        /// ImageIcon change or template application.
        /// </summary>
        public double ImageDesiredHeight
        {
            get { return mImageDesiredHeight; }
            set
            {
                if (mImageDesiredHeight != value)
                {
                    mImageDesiredHeight = value;
                }
            }
        }

        private double mImageDesiredWidth = double.NaN;
        /// <summary>
        /// Same as ImageDesiredHeight: NaN by default and only copied to the icon by EnsureIcon.
        /// </summary>
        public double ImageDesiredWidth
        {
            get { return mImageDesiredWidth; }
            set
            {
                if (mImageDesiredWidth != value)
                {
                    mImageDesiredWidth = value;
                }
            }
        }

        #endregion Icon

        #region IsToggleable

        /// <summary>
        /// Plain property read by the IsChecked coercion. Changing it does not re-coerce IsChecked,
        /// so a checked state already held is kept until the next set.
        /// </summary>
        public bool IsToggleable { get; set; }

        #endregion IsToggleable

        #region IsDefault / IsCancel

        /// <summary>
        /// As Button.IsDefault: while true, Enter presses the button (access key "\r").
        /// </summary>
        public static readonly DependencyProperty IsDefaultProperty = DependencyProperty.Register("IsDefault",
                                                                                    typeof(bool),
                                                                                    typeof(ESButton),
                                                                                    new PropertyMetadata(false, OnIsDefaultChanged));

        public bool IsDefault
        {
            get { return (bool)GetValue(IsDefaultProperty); }
            set { SetValue(IsDefaultProperty, value); }
        }

        /// <summary>
        /// Registers or unregisters this button for the Enter access key as the flag changes.
        /// Setting the same value again does not raise the callback.
        /// </summary>
        private static void OnIsDefaultChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                AccessKeyManager.Register("\r", (ESButton)d);
            else
                AccessKeyManager.Unregister("\r", (ESButton)d);
        }

        /// <summary>
        /// As Button.IsCancel: while true, Esc presses the button (access key "\x001B").
        /// </summary>
        public static readonly DependencyProperty IsCancelProperty = DependencyProperty.Register("IsCancel",
                                                                                    typeof(bool),
                                                                                    typeof(ESButton),
                                                                                    new PropertyMetadata(false, OnIsCancelChanged));

        public bool IsCancel
        {
            get { return (bool)GetValue(IsCancelProperty); }
            set { SetValue(IsCancelProperty, value); }
        }

        /// <summary>
        /// Same as IsDefault, but for the Escape access key.
        /// </summary>
        private static void OnIsCancelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                AccessKeyManager.Register("\x001B", (ESButton)d);
            else
                AccessKeyManager.Unregister("\x001B", (ESButton)d);
        }

        #endregion IsDefault / IsCancel

        #region HotkeyDescriptor

        /// <summary>
        /// Text of the key that presses the button ("F9", "ESC"), shown by the template beside
        /// the content.
        /// </summary>
        public static readonly DependencyProperty HotkeyDescriptorProperty = DependencyProperty.Register("HotkeyDescriptor",
                                                                                    typeof(string),
                                                                                    typeof(ESButton),
                                                                                    new PropertyMetadata(null));

        public string HotkeyDescriptor
        {
            get { return (string)GetValue(HotkeyDescriptorProperty); }
            set { SetValue(HotkeyDescriptorProperty, value); }
        }

        #endregion HotkeyDescriptor

        #region License Feature

        private string mLicenseGroup;
        /// <summary>
        /// The group is checked only when it changes to a non-empty value after initialization,
        /// outside design mode. A value set before initialization is stored but not checked here.
        /// </summary>
        public string LicenseGroup
        {
            get { return mLicenseGroup; }
            set {
                if (mLicenseGroup != value)
                {
                    mLicenseGroup = value;
                    if (IsInitialized &&
                        !string.IsNullOrEmpty(value) &&
                        !WpfUtility.IsDesignMode(this))
                    {
                        WpfUtility.CheckLicenseGroup(this, value);
                    }
                }
            }
        }

        #endregion 

        #endregion Dependency Properties

        #region Public Method

        /// <summary>
        /// Looks up the parts before calling base. A part that is missing or of another type leaves
        /// its field null, and the methods that use it skip it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartBorder = Template.FindName("PART_Border", this) as System.Windows.Controls.Border;
            mPartChecked = Template.FindName("PART_Checked", this) as System.Windows.Shapes.Rectangle;
            mPartContent = Template.FindName("PART_Content", this) as ContentPresenter;
            mPartContentStackPanel = Template.FindName("PART_ContentStackPanel", this) as StackPanel;
            mIcon = Template.FindName("IconElement", this) as Pellarex.EstroAF.WPF.Core.Image;

            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                #region Create Behaviour

                // Creates the behaviour and command wiring outside design mode only. Because of
                // this, mContainerSettings and CancellationToken stay at their defaults in the
                // designer.
                this.mBehaviour = new GenericBehaviour();
                WpfUtility.InitCommandReceiver(this, mBehaviour);

                if (mBehaviour != null)
                {
                    this.mContainerSettings = mBehaviour.GetContainerSettings();
                }

                #endregion Create Behaviour

                //ensure something
                EnsureIcon();
                EnsureCursor();
            }
            //ensure visual state
            EnsureContentOrientation();
            EnsureVisualState();
            EnsureIcon();
        }

        #endregion Public Method

        #region Ensure

        private Cursor mDefaultCursor;

        /// <summary>
        /// Copies the icon source and the desired width and height to the icon element. It does
        /// nothing until OnApplyTemplate has found "IconElement".
        /// </summary>
        private void EnsureIcon()
        {
            if (mIcon != null)
            {
                mIcon.Source = ImageIcon;
                mIcon.DesiredWidth = ImageDesiredWidth;
                mIcon.DesizedHeight = ImageDesiredHeight;
            }
        }

        /// <summary>
        /// Hand while enabled. Otherwise it restores the cursor captured in OnInitialized, which is
        /// null if this runs before initialization.
        /// </summary>
        private void EnsureCursor()
        {
            if (this.IsEnabled)
            {
                this.Cursor = Cursors.Hand;
            }
            else
            {
                this.Cursor = mDefaultCursor;
            }
        }

        /// <summary>
        /// Each step overrides the previous one. Normal brushes come first, then the focused
        /// brushes, and then either checked or mouse over; the checked state wins over mouse over.
        /// Example: focused, not checked, with the mouse over ends with the over background and
        /// mBorderOver. Focused and checked ends with the focused background and the overlay at
        /// 0.5.
        /// </summary>
        private void EnsureVisualState()
        {
            // Returns early until OnInitialized has filled the caches and resources.
            if (!IsInitialized)
            {
                return;
            }
            //
            // Design or VS
            //
            if (WpfUtility.IsDesignMode(this))
            {
                if (mPartBorder != null)
                {
                    mPartBorder.Background = System.Windows.Media.Brushes.White;
                    mPartBorder.BorderBrush = System.Windows.Media.Brushes.DarkGray;
                }
                if (mPartChecked != null)
                {
                    mPartChecked.Fill = System.Windows.Media.Brushes.WhiteSmoke;
                    mPartChecked.Stroke = System.Windows.Media.Brushes.LightGray;
                }
                if (mPartContent != null)
                {
                    TextElement.SetForeground(mPartContent, Brushes.Black);
                }
                return;
            }

            if (mPartBorder != null &&
                mPartChecked != null)
            {
                //restore background and borderbrushes
                mPartBorder.Background =
                    (mXamlBackground != null)
                    ? mXamlBackground
                    : (Brush)ControlTheme.ThemedResources.ControlBackground;
                // Theme border unless a BorderBrush was captured at initialization.
                mPartBorder.BorderBrush =
                    (mXamlBorderBrush != null)
                    ? mXamlBorderBrush
                    : (Brush)ControlTheme.ThemedResources.ControlBorder;
                mPartBorder.Opacity = 1;
                mPartChecked.Opacity = 0;

                //get focused for default visual state
                if (IsFocused || IsKeyboardFocused || IsKeyboardFocusWithin)
                {
                    mPartBorder.Background =
                        (mXamlFocusedBackground != null)
                        ? mXamlFocusedBackground
                        : (Brush)ControlTheme.ThemedResources.ControlBackgroundFocused;
                    mPartBorder.BorderBrush = (Brush)ControlTheme.ThemedResources.ControlBorderFocused;
                }
                if (IsChecked != null && (bool)IsChecked)
                {
                    mPartBorder.Background =
                        (mXamlFocusedBackground != null)
                        ? mXamlFocusedBackground
                        : (Brush)ControlTheme.ThemedResources.ControlBackgroundFocused;
                    mPartBorder.BorderBrush = (Brush)ControlTheme.ThemedResources.ControlBorderFocused;
                    mPartChecked.Opacity = 0.5;
                    mPartChecked.Fill = (Brush)ControlTheme.ThemedResources.ControlBackgroundAlternative;
                    mPartChecked.Stroke = (Brush)ControlTheme.ThemedResources.ControlBorderAlternative;
                }
                else if (IsMouseOver)
                {
                    // When BackgroundOverBrush is null, this falls back to the brush derived in
                    // InitResources.
                    mPartBorder.Background = (mXamlBackgroundOverBrush != null) ? mXamlBackgroundOverBrush : mBackgroundOver;
                    mPartBorder.BorderBrush = mBorderOver;
                }
            }

            // Applies to the whole control even when the template parts are missing.
            this.Opacity = (IsEnabled) ? 1 : 0.5;
            EnsureForeground();
            OnEnsureVisualState();
        }

        private System.Windows.Media.ImageSource mImageIcon;

        /// <summary>
        /// Precedence runs focus, then mouse over with ChangeForegroundOnMouseOver, then the normal
        /// foreground. A checked toggleable button then overrides the result with the focused
        /// foreground.
        /// </summary>
        private void EnsureForeground()
        {
            if (mPartContent != null)
            {
                if (IsFocused || IsKeyboardFocused || IsKeyboardFocusWithin)
                {
                    TextElement.SetForeground(
                        mPartContent,
                        (mXamlFocusedForeground != null) ? mXamlFocusedForeground : ControlTheme.ThemedResources.FontColorFocused);
                }
                else if (IsMouseOver && ChangeForegroundOnMouseOver)
                {
                    TextElement.SetForeground(
                        mPartContent,
                        (mXamlFocusedForeground != null) ? mXamlFocusedForeground : ControlTheme.ThemedResources.FontColorFocused);
                }
                else
                {
                    TextElement.SetForeground(mPartContent, (mXamlForeground != null) ? mXamlForeground : ControlTheme.ThemedResources.FontColor);
                }
                if (IsToggleable &&
                    IsChecked != null &&
                    (bool)IsChecked)
                {
                    TextElement.SetForeground(
                        mPartContent,
                        (mXamlFocusedForeground != null) ? mXamlFocusedForeground : ControlTheme.ThemedResources.FontColorFocused);
                }

                // Copies the chosen brush onto a FrameworkElement content as a local value, so it
                // replaces any foreground that element set for itself.
                if (mPartContent.Content != null &&
                    mPartContent.Content is FrameworkElement)
                {
                    TextElement.SetForeground((FrameworkElement)mPartContent.Content, TextElement.GetForeground(mPartContent));
                }
            }
            // The hooks run after the base painting, so overrides can adjust the final brushes.
            OnEnsureForeground();
        }

        /// <summary>
        /// Called at the end of EnsureForeground for subclasses to adjust the foreground.
        /// </summary>
        protected virtual void OnEnsureForeground()
        {
        }

        /// <summary>
        /// Called at the end of EnsureVisualState outside design mode.
        /// </summary>
        protected virtual void OnEnsureVisualState()
        {
        }

        /// <summary>
        /// Each state override calls base first, so the focus and check state it reads is already
        /// updated when it repaints.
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

        /// <summary>
        /// Pressed is not read by EnsureVisualState, but the repaint refreshes the focus and
        /// mouse-over state.
        /// </summary>
        protected override void OnIsPressedChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsPressedChanged(e);
            EnsureVisualState();
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            EnsureVisualState();
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            EnsureVisualState();
        }

        /// <summary>
        /// Focusable is coerced to false before the base handler runs, so a click does not move
        /// focus to the button. The flag is reset in finally, and Focusable is coerced again there.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                mCanGetFocus = false;
                // CoerceValue is needed because changing the field alone does not re-run the
                // coercion.
                CoerceValue(ESButton.FocusableProperty);
                base.OnMouseLeftButtonDown(e);
            }
            finally
            {
                mCanGetFocus = true;
                // Re-coercing with the flag set restores the Focusable value requested before the
                // click.
                CoerceValue(ESButton.FocusableProperty);
            }
        }

        /// <summary>
        /// The repaint on enter and leave drives the mouse-over branches of the border and
        /// foreground.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            EnsureVisualState();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            EnsureVisualState();
        }

        #endregion Ensure

        /// <summary>
        /// Disposes an owned context menu of the framework's type, then clears bindings and event
        /// handlers. Setting Template to null drops the visual tree, although the part fields still
        /// reference the old elements.
        /// </summary>
        public void Dispose()
        {
            var menu = ContextMenu as Pellarex.EstroAF.WPF.Core.ContextMenu;
            if (menu != null)
            {
                menu.Dispose();
            }
            menu = null;
            
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            Template = null;
        }
    }
}
