/*
 * A WPF drop-down color picker that keeps the chosen color in two linked forms: SelectedColor, a
 * Color set by clicking swatches in three template list boxes, and DataValue, a string that data
 * binding reads and writes. DataValue flows into SelectedColor whenever it changes or data binding
 * is switched back on. SelectedColor is written back to DataValue only when keyboard focus leaves
 * the control. The read-only state is recomputed in one coercion callback from IsLocked,
 * IsBrowsing and the binding override, and an optional ControlDescriptor can drive the lock.
 * OnApplyTemplate must run before handlers, brushes, error text and tooltips can reach the
 * template parts; until then those updates do nothing and the tooltip is held back.
 */
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Select any standard or recently defined colors, or select from the spectrum.
    /// </summary>
    public class ESColorPicker : Control, IControlBinding, IDisposable
    {
        /// <summary>
        /// Template part names looked up in OnApplyTemplate. A template that lacks one of them
        /// leaves the matching field null, and the handler wiring there skips any missing part.
        /// </summary>
        private const string PART_AvailableColors = "PART_AvailableColors";
        private const string PART_StandardColors = "PART_StandardColors";
        private const string PART_RecentColors = "PART_RecentColors";
        private const string PART_ColorPickerToggleButton = "PART_ColorPickerToggleButton";
        private const string PART_ColorPickerPalettePopup = "PART_ColorPickerPalettePopup";

        /// <summary>
        /// References to named template elements, filled in OnApplyTemplate and null before then or
        /// when the template lacks them. EnsureVisualState, EnsureDescription and EnsureIsRequired
        /// check each one before use.
        /// </summary>
        private TextBlock mDescriptionElement;
        private TextBlock mPartColorName;
        private TextBlock mOnlyColorHeight;
        private Pellarex.EstroAF.WPF.Core.Border mPartBorder;
        private System.Windows.Controls.Border mPopupBorder;
        private System.Windows.Controls.Border mColorOnlyBorder;

        /// <summary>
        /// Brushes captured in OnInitialized from what was assigned on the control itself. A null
        /// here makes EnsureVisualState fall back to the themed resource, so the theme applies
        /// unless a brush was given explicitly. Later DescriptionForeground changes overwrite
        /// mXamlDescriptionForeground.
        /// </summary>
        private Brush mXamlBackground;
        private Brush mXamlBorderBrush;
        private Brush mXamlForeground;
        private Brush mXamlDescriptionForeground;
        private ToggleButton mColorModeButton;
        protected ToolTipPlaceholder mHelpElement;

        /// <summary>
        /// Created in OnApplyTemplate outside design mode only. mContainerSettings comes from it
        /// and supplies the CancellationToken that is passed along with queued UI work.
        /// </summary>
        private GenericBehaviour mBehaviour;
        private ContainerSettings mContainerSettings;
        private string mErrorMessage = string.Empty;
        /// <summary>
        /// Tooltip text that arrived through ToolTip coercion before the help element existed.
        /// OnApplyTemplate replays it and then empties it.
        /// </summary>
        private string mPendingTooltip = string.Empty;
        private bool mIsRequired;
        private bool mIsBrowsing;
        /// <summary>
        /// The lock that IsReadOnly coercion ORs with browsing and the override. It is set from the
        /// ControlDescriptor or, when there is none, from the requested IsReadOnly value.
        /// </summary>
        private bool mIsLocked;

        /// <summary>
        /// List boxes, toggle button and popup of the drop-down, fetched in OnApplyTemplate by the
        /// PART_ names and used to open and close the popup and to pick colors.
        /// </summary>
        private ListBox _availableColors;
        private ListBox _standardColors;
        private ListBox _recentColors;
        private ToggleButton _toggleButton;
        private Popup _popup;

        /// <summary>
        /// Gives ToolTip a coercion callback for this type, so any tooltip assigned to the picker
        /// is redirected to the help element instead of being shown on the control itself.
        /// </summary>
        static ESColorPicker()
        {
            FrameworkElement.ToolTipProperty.OverrideMetadata(typeof(ESColorPicker), new FrameworkPropertyMetadata(ToolTipProperty.DefaultMetadata.DefaultValue, null, OnToolTipPropertyCoerce));
        }

        public ESColorPicker()
        {
            DefaultStyleKey = typeof(ESColorPicker);
            mErrors = new List<MessageItem>();
            // RecentColors gets a new collection for each instance here. AvailableColors and
            // StandardColors instead take their defaults from the registered metadata.
            RecentColors = new ObservableCollection<ColorItem>();
            // Background, BorderBrush and Foreground start null so that OnInitialized can tell
            // whether they were assigned after construction. EnsureVisualState then uses themed
            // brushes for any that were left null.
            this.Background = null;
            this.BorderBrush = null;
            this.Foreground = null;
        }

        /// <summary>
        /// Token passed with every queued UI update. It is CancellationToken.None until
        /// OnApplyTemplate has fetched the container settings, and that fetch happens only outside
        /// design mode.
        /// </summary>
        private CancellationToken CancellationToken
        {
            get
            {
                if (mContainerSettings != null)
                {
                    return mContainerSettings.CancellationToken;
                }
                return CancellationToken.None;
            }
        }

        #region Public Properties
        /// <summary>
        /// Set IsReadOnly DependencyProperty 
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
           "IsReadOnly", typeof(bool), typeof(ESColorPicker),
           new FrameworkPropertyMetadata(false, OnIsReadOnlyPropertyChanged, OnIsReadOnlyPropertyCoerce));

        /// <summary>
        /// Control descriptor DependencyProperty 
        /// </summary>
        public static readonly DependencyProperty ControlDescriptorProperty = DependencyProperty.Register("ControlDescriptor", typeof(ControlDescriptor), typeof(ESColorPicker),
           new FrameworkPropertyMetadata(null, OnControlDescriptorPropertyChanged));

        /// <summary>
        /// String form of the color that data binding reads and writes. It defaults to opaque
        /// black, which ToColor also falls back to when a string cannot be parsed. Every change
        /// runs EnsureDataValue.
        /// </summary>
        public static readonly DependencyProperty DataValueProperty = DependencyProperty.Register("DataValue", typeof(string), typeof(ESColorPicker),
            new FrameworkPropertyMetadata("#FF000000", OnDataValuePropertyChanged));

        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ESColorPicker),
            new FrameworkPropertyMetadata(null, OnDescriptionPropertyChanged));

        public static readonly DependencyProperty DescriptionForegroundProperty = DependencyProperty.Register("DescriptionForeground", typeof(Brush), typeof(ESColorPicker),
           new FrameworkPropertyMetadata(null, OnDescriptionForegoundPropertyChanged));

        /// <summary>
        /// The default collection is built once, when the metadata is registered, so every picker
        /// that does not set AvailableColors shares that same instance.
        /// </summary>
        public static readonly DependencyProperty AvailableColorsProperty = DependencyProperty.Register("AvailableColors", typeof(ObservableCollection<ColorItem>), typeof(ESColorPicker),
            new UIPropertyMetadata(CreateAvailableColors()));

        /// <summary>
        /// Builds the available palette from ColorUtilities.KnownColors in its enumeration order.
        /// It leaves out the entry keyed Transparent, which the standard palette already offers.
        /// </summary>
        static ObservableCollection<ColorItem> CreateAvailableColors()
        {
            ObservableCollection<ColorItem> ac = new ObservableCollection<ColorItem>();

            foreach (KeyValuePair<string, Color> cvp in ColorUtilities.KnownColors)
            {
                if (!String.Equals(cvp.Key, "Transparent"))
                {
                    ColorItem ci = new ColorItem(cvp.Value, cvp.Key);
                    // Skips any item the collection already contains, as judged by ColorItem's
                    // equality.
                    if (!ac.Contains(ci))
                        ac.Add(ci);
                }
            }

            return ac;
        }

        public static readonly DependencyProperty AvailableColorsHeaderProperty = DependencyProperty.Register("AvailableColorsHeader", typeof(string), typeof(ESColorPicker),
            new UIPropertyMetadata("Available Colors"));

        public static readonly DependencyProperty DisplayColorAndNameProperty = DependencyProperty.Register("DisplayColorAndName", typeof(bool), typeof(ESColorPicker),
            new UIPropertyMetadata(true));

        /// <summary>
        /// The default is null; the constructor replaces it with a fresh list for each instance,
        /// and UpdateRecentColors appends to that list.
        /// </summary>
        public static readonly DependencyProperty RecentColorsProperty =
            DependencyProperty.Register("RecentColors",
                                        typeof(ObservableCollection<ColorItem>),
                                        typeof(ESColorPicker),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty RecentColorsHeaderProperty = DependencyProperty.Register("RecentColorsHeader", typeof(string), typeof(ESColorPicker),
            new UIPropertyMetadata("Recent Colors"));

        /// <summary>
        /// Binds two-way by default, so a binding to SelectedColor pushes picks back to its source
        /// without extra settings. The default is opaque black, matching the DataValue default.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor",
                                        typeof(Color),
                                        typeof(ESColorPicker),
                                        new FrameworkPropertyMetadata(Color.FromRgb(0x00, 0x00, 0x00),
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnSelectedColorPropertyChanged));



        /// <summary>
        /// Display text for the selected color, kept in step with SelectedColor and
        /// UsingAlphaChannel by GetFormatedColorString. The setter is protected, so outside code
        /// can only read it.
        /// </summary>
        public static readonly DependencyProperty SelectedColorTextProperty = DependencyProperty.Register("SelectedColorText", typeof(string), typeof(ESColorPicker),
            new UIPropertyMetadata("Black"));

        public static readonly DependencyProperty ShowAdvancedButtonProperty =
            DependencyProperty.Register("ShowAdvancedButton",
                                        typeof(bool),
                                        typeof(ESColorPicker),
                                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowAvailableColorsProperty =
            DependencyProperty.Register("ShowAvailableColors",
                                        typeof(bool),
                                        typeof(ESColorPicker),
                                        new UIPropertyMetadata(true));

        public static readonly DependencyProperty ShowRecentColorsProperty =
            DependencyProperty.Register("ShowRecentColors",
                                        typeof(bool),
                                        typeof(ESColorPicker),
                                        new UIPropertyMetadata(false));

        public static readonly DependencyProperty ShowStandardColorsProperty =
            DependencyProperty.Register("ShowStandardColors",
                                        typeof(bool),
                                        typeof(ESColorPicker),
                                        new UIPropertyMetadata(true));

        /// <summary>
        /// Ten fixed swatches, from Transparent to Purple, created once in metadata and shared by
        /// every instance that keeps the default.
        /// </summary>
        public static readonly DependencyProperty StandardColorsProperty =
            DependencyProperty.Register("StandardColors",
                                        typeof(ObservableCollection<ColorItem>),
                                        typeof(ESColorPicker),
                                        new UIPropertyMetadata(CreateStandardColors()));

        public static readonly DependencyProperty StandardColorsHeaderProperty =
            DependencyProperty.Register("StandardColorsHeader",
                                        typeof(string),
                                        typeof(ESColorPicker),
                                        new UIPropertyMetadata("Standard Colors"));

        /// <summary>
        /// Changing this only reformats SelectedColorText; it does not alter SelectedColor or
        /// DataValue.
        /// </summary>
        public static readonly DependencyProperty UsingAlphaChannelProperty =
            DependencyProperty.Register("UsingAlphaChannel",
                                        typeof(bool),
                                        typeof(ESColorPicker),
                                        new FrameworkPropertyMetadata(true,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      OnUsingAlphaChannelPropertyChanged));

        /// <summary>
        /// IsReadOnly property
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// The IsReadOnly value present at initialization. Coercion uses it to keep the control
        /// locked while no ControlDescriptor is set, whatever IsReadOnly is later set to.
        /// </summary>
        protected bool XAMLIsReadOnly { get; set; }

        /// <summary>
        /// Control descriptor associated with the control
        /// </summary>
        public ControlDescriptor ControlDescriptor
        {
            get { return (ControlDescriptor)GetValue(ControlDescriptorProperty); }
            set { SetValue(ControlDescriptorProperty, value); }
        }

        /// <summary>
        /// Bound data
        /// </summary>
        public string DataValue
        {
            get { return (string)GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the description text displayed on the underlying label.
        /// </summary>
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public Brush DescriptionForeground
        {
            get { return (Brush)GetValue(DescriptionForegroundProperty); }
            set { SetValue(DescriptionForegroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets a list of colors to use as available colors.
        /// </summary>
        public ObservableCollection<ColorItem> AvailableColors
        {
            get { return (ObservableCollection<ColorItem>)GetValue(AvailableColorsProperty); }
            set { SetValue(AvailableColorsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the header for the available colors section.
        /// </summary>
        public string AvailableColorsHeader
        {
            get { return (string)GetValue(AvailableColorsHeaderProperty); }
            set { SetValue(AvailableColorsHeaderProperty, value); }
        }

        /// <summary>
        /// Gets or sets if both the color and the name of the color should be displayed.
        /// </summary>
        public bool DisplayColorAndName
        {
            get { return (bool)GetValue(DisplayColorAndNameProperty); }
            set { SetValue(DisplayColorAndNameProperty, value); }
        }

        /// <summary>
        /// Gets whether the view to select a color is open.
        /// </summary>
        public bool IsOpen
        {
            // False both before the template supplies a popup and while the popup is closed.
            get { return _popup != null && _popup.IsOpen; }
        }

        public ObservableCollection<ColorItem> RecentColors
        {
            get { return (ObservableCollection<ColorItem>)GetValue(RecentColorsProperty); }
            set { SetValue(RecentColorsProperty, value); }
        }

        public string RecentColorsHeader
        {
            get { return (string)GetValue(RecentColorsHeaderProperty); }
            set { SetValue(RecentColorsHeaderProperty, value); }
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// Forwards the old and new colors to the instance method, which updates the text and
        /// raises SelectedColorChanged.
        /// </summary>
        private static void OnSelectedColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESColorPicker colorPicker = d as ESColorPicker;
            if (colorPicker != null)
                colorPicker.OnSelectedColorChanged((Color)e.OldValue, (Color)e.NewValue);
        }

        /// <summary>
        /// Runs after every SelectedColor change, whether it comes from a swatch click, from
        /// EnsureDataValue or from outside code. It does not touch DataValue, which is written back
        /// only when focus leaves the control.
        /// </summary>
        private void OnSelectedColorChanged(Color oldValue, Color newValue)
        {
            SelectedColorText = GetFormatedColorString(newValue);

            // The routed event bubbles, so containers can handle color changes of pickers nested
            // inside them.
            RoutedPropertyChangedEventArgs<Color> ev = new RoutedPropertyChangedEventArgs<Color>(oldValue, newValue);
            ev.RoutedEvent = SelectedColorChangedEvent;
            RaiseEvent(ev);
        }

        public string SelectedColorText
        {
            get { return (string)GetValue(SelectedColorTextProperty); }
            protected set { SetValue(SelectedColorTextProperty, value); }
        }

        public bool ShowAdvancedButton
        {
            get { return (bool)GetValue(ShowAdvancedButtonProperty); }
            set { SetValue(ShowAdvancedButtonProperty, value); }
        }

        public bool ShowAvailableColors
        {
            get { return (bool)GetValue(ShowAvailableColorsProperty); }
            set { SetValue(ShowAvailableColorsProperty, value); }
        }

        public bool ShowRecentColors
        {
            get { return (bool)GetValue(ShowRecentColorsProperty); }
            set { SetValue(ShowRecentColorsProperty, value); }
        }

        public bool ShowStandardColors
        {
            get { return (bool)GetValue(ShowStandardColorsProperty); }
            set { SetValue(ShowStandardColorsProperty, value); }
        }

        public ObservableCollection<ColorItem> StandardColors
        {
            get { return (ObservableCollection<ColorItem>)GetValue(StandardColorsProperty); }
            set { SetValue(StandardColorsProperty, value); }
        }

        public string StandardColorsHeader
        {
            get { return (string)GetValue(StandardColorsHeaderProperty); }
            set { SetValue(StandardColorsHeaderProperty, value); }
        }

        public bool UsingAlphaChannel
        {
            get { return (bool)GetValue(UsingAlphaChannelProperty); }
            set { SetValue(UsingAlphaChannelProperty, value); }
        }

        private static void OnUsingAlphaChannelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESColorPicker colorPicker = d as ESColorPicker;
            if (colorPicker != null)
                colorPicker.OnUsingAlphaChannelChanged();
        }

        /// <summary>
        /// Only the text needs redoing here, because the alpha flag affects how the color is shown,
        /// not which color is selected.
        /// </summary>
        private void OnUsingAlphaChannelChanged()
        {
            SelectedColorText = GetFormatedColorString(SelectedColor);
        }

        /// <summary>
        /// Standard palette in a fixed order; unlike the available list, it keeps Transparent.
        /// </summary>
        static ObservableCollection<ColorItem> CreateStandardColors()
        {
            return new ObservableCollection<ColorItem>
                    {
                        new ColorItem(Colors.Transparent, "Transparent"),
                        new ColorItem(Colors.White, "White"),
                        new ColorItem(Colors.Gray, "Gray"),
                        new ColorItem(Colors.Black, "Black"),
                        new ColorItem(Colors.Red, "Red"),
                        new ColorItem(Colors.Green, "Green"),
                        new ColorItem(Colors.Blue, "Blue"),
                        new ColorItem(Colors.Yellow, "Yellow"),
                        new ColorItem(Colors.Orange, "Orange"),
                        new ColorItem(Colors.Purple, "Purple")
                    };
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Runs after the initial property values have been applied, so the brushes and IsReadOnly
        /// read here are those assigned before initialization. They are saved before
        /// base.OnInitialized runs.
        /// </summary>
        protected override void OnInitialized(System.EventArgs e)
        {
            mXamlBackground = Background;
            mXamlBorderBrush = BorderBrush;
            mXamlForeground = Foreground;
            mXamlDescriptionForeground = DescriptionForeground;
            XAMLIsReadOnly = IsReadOnly;
            base.OnInitialized(e);

            // Keyboard and outside-click handlers are attached only at run time, and Dispose
            // removes the same two handlers.
            if (!WpfUtility.IsDesignMode(this))
            {
                Keyboard.AddKeyDownHandler(this, OnKeyDown);
                Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this, OnMouseDownOutsideCapturedElement);
            }
            // Unless debug alerts are muted, records warnings when both a ControlDescriptor
            // binding and an explicit IsReadOnly or IsRequired are present.
            if (!DebugSettings.IgnoreDebugAlert)
            {
                CheckBindingProperties();
            }
        }

        /// <summary>
        /// A plain property, not a dependency property. Assigning the same text does nothing, and a
        /// new text is passed to the border through EnsureErrorVisibility. Setting it does not
        /// display the error; ShowErrorMessage does that when focus arrives.
        /// </summary>
        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set
            {
                if (mErrorMessage != value)
                {
                    mErrorMessage = value;
                    EnsureErrorVisibility();
                }
            }
        }

        public bool IsRequired
        {
            get { return mIsRequired; }
            set
            {
                if (mIsRequired != value)
                {
                    mIsRequired = value;
                    EnsureIsRequired();
                }
            }
        }

        /// <summary>
        /// Shows the required state as bold description text, or normal weight when the field is
        /// not required. The label update is queued through Dispatcher.SafeBeginInvoke with the
        /// container's token, and it does nothing before the template supplies the label.
        /// </summary>
        private void EnsureIsRequired()
        {
            // Chiamata sicura UI
            Dispatcher.SafeBeginInvoke(() =>
            {
                if (mDescriptionElement != null)
                {
                    FontWeight newWeight = FontWeights.Normal;

                    if (IsRequired)
                    {
                        newWeight = FontWeights.Bold;
                    }
                    mDescriptionElement.FontWeight = newWeight;
                }
            }
            , CancellationToken
            );
        }

        /// <summary>
        /// Entering browsing mode makes the control read-only; leaving it sets IsReadOnly back to
        /// the binding override, and coercion then adds any lock. The visual refresh is queued
        /// rather than run inline.
        /// </summary>
        public bool IsBrowsing
        {
            get { return mIsBrowsing; }
            set
            {
                if (mIsBrowsing != value)
                {
                    mIsBrowsing = value;
                    // For example, turning browsing off with no override requests false, but
                    // coercion still returns true if IsLocked is set.
                    IsReadOnly = value || iThis.OverrideIsReadOnly;

                    // Chiamata sicura UI
                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        EnsureVisualState();
                    }
                    , CancellationToken
                    );
                }
            }
        }

        /// <summary>
        /// Hidden from editors. It is set by EnsureControlDescriptor, by the descriptor's
        /// PropertyChanged handler and by IsReadOnly coercion. Each change writes IsReadOnly, which
        /// coercion turns back into the OR of lock, browsing and override.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsLocked
        {
            get { return mIsLocked; }
            set
            {
                if (mIsLocked != value)
                {
                    mIsLocked = value;
                    IsReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Every change of the effective read-only value re-applies the brushes; it does not close
        /// an open popup.
        /// </summary>
        static void OnIsReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ESColorPicker)d).EnsureVisualState();
        }

        /// <summary>
        /// Decides the effective read-only value. With no ControlDescriptor, the requested value or
        /// the XAML value becomes the lock; for example, with XAMLIsReadOnly true, setting
        /// IsReadOnly to false still comes out true. With a descriptor, the requested value is
        /// ignored and the lock follows the descriptor. Either way the result is IsLocked OR
        /// IsBrowsing OR OverrideIsReadOnly.
        /// </summary>
        private static object OnIsReadOnlyPropertyCoerce(DependencyObject d, object baseValue)
        {
            ESColorPicker target = ((ESColorPicker)d);
            IControlBinding binding = (IControlBinding)target;
            bool value = (bool)baseValue;

            if (target.ControlDescriptor == null)
            {
                target.IsLocked = value || target.XAMLIsReadOnly;
            }

            value = target.IsLocked || target.IsBrowsing || binding.OverrideIsReadOnly;

            return value;
        }

        /// <summary>
        /// Unsubscribes from the old descriptor before EnsureControlDescriptor subscribes to the
        /// new one, so a replaced descriptor no longer changes IsLocked. A null new value leaves
        /// IsLocked as it was.
        /// </summary>
        static void OnControlDescriptorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ControlDescriptor oldDescriptor = e.OldValue as ControlDescriptor;
            if (oldDescriptor != null)
                oldDescriptor.PropertyChanged -= ((ESColorPicker)d).ControlDescriptor_PropertyChanged;
            ((ESColorPicker)d).EnsureControlDescriptor();
        }

        private static void OnDataValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ESColorPicker)d).EnsureDataValue();
        }

        private static void OnDescriptionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ESColorPicker)d).EnsureDescription();
        }

        /// <summary>
        /// An explicit DescriptionForeground replaces the brush captured at initialization. Null
        /// brings back the themed font color at the next EnsureVisualState.
        /// </summary>
        private static void OnDescriptionForegoundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESColorPicker target = (ESColorPicker)d;
            target.mXamlDescriptionForeground = e.NewValue as Brush;

            target.EnsureVisualState();
        }
        /// <summary>
        /// Fetches the template parts. Outside design mode only, it then creates the behaviour,
        /// reads the container settings and attaches the selection, popup and toggle handlers.
        /// Finally it replays any held-back tooltip and pushes the visual state, description, value
        /// and error into the new parts.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mDescriptionElement = GetTemplateChild("DescriptionElement") as TextBlock;
            mPartColorName = GetTemplateChild("PART_ColorName") as TextBlock;
            mPartBorder = GetTemplateChild("PART_Border") as Pellarex.EstroAF.WPF.Core.Border;
            mPopupBorder = GetTemplateChild("PART_ColorPickerPalettePopupBorder") as System.Windows.Controls.Border;
            mColorOnlyBorder = GetTemplateChild("ColorOnly") as System.Windows.Controls.Border;
            mOnlyColorHeight = GetTemplateChild("ColorOnlyHeight") as TextBlock;
            mColorModeButton = GetTemplateChild("_colorMode") as ToggleButton;
            // The help element is found through the template's FindName rather than
            // GetTemplateChild. Once it is set, OnToolTipPropertyCoerce writes tooltips into it.
            mHelpElement = Template.FindName("HelpElement", this) as ToolTipPlaceholder;

            _availableColors = GetTemplateChild(PART_AvailableColors) as ListBox;
            _standardColors = GetTemplateChild(PART_StandardColors) as ListBox;
            _recentColors = GetTemplateChild(PART_RecentColors) as ListBox;
            _popup = GetTemplateChild(PART_ColorPickerPalettePopup) as Popup;
            _toggleButton = GetTemplateChild(PART_ColorPickerToggleButton) as ToggleButton;

            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                mBehaviour = new GenericBehaviour();
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                // From here on, the CancellationToken property returns this container's token; UI
                // work queued before this point used CancellationToken.None.
                mContainerSettings = mBehaviour.GetContainerSettings();
                if (_availableColors != null)
                {
                    _availableColors.SelectionChanged += Color_SelectionChanged;
                }
                if (_standardColors != null)
                {
                    _standardColors.SelectionChanged += Color_SelectionChanged;
                }
                if (_recentColors != null)
                {
                    _recentColors.SelectionChanged += Color_SelectionChanged;
                }

                if (_popup != null)
                {
                    _popup.Opened += Popup_Opened;
                    _popup.Closed += _popup_Closed;
                }

                if (_toggleButton != null)
                {
                    _toggleButton.Checked += _toggleButton_CheckedOrUnchecked;
                    _toggleButton.Unchecked += _toggleButton_CheckedOrUnchecked;
                }

                if (mPartBorder != null)
                {
                    mPartBorder.CancellationToken = CancellationToken;
                }
            }

            // Assigning ToolTip again goes through OnToolTipPropertyCoerce, which now finds
            // mHelpElement and moves the text there.
            if (!String.IsNullOrEmpty(mPendingTooltip))
            {
                this.ToolTip = mPendingTooltip;
                mPendingTooltip = string.Empty;
            }

            // Applies brushes first, then the label text, then the color from DataValue, then the
            // error text, each to the parts fetched above.
            EnsureVisualState();
            EnsureDescription();
            EnsureDataValue();
            EnsureErrorVisibility();
        }

        /// <summary>
        /// Closing the popup by any route, including a click elsewhere, unchecks the toggle button
        /// and moves focus back to the picker.
        /// </summary>
        void _popup_Closed(object sender, System.EventArgs e)
        {
            _toggleButton.IsChecked = false;
            Focus();
        }

        /// <summary>
        /// Mirrors the toggle button into the popup. While the control is browsing, disabled or
        /// read-only, the popup is left as it is, so checking the button opens nothing.
        /// </summary>
        void _toggleButton_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            if (mIsBrowsing || !IsEnabled || IsReadOnly)
            {
                return;
            }

            _popup.IsOpen = _toggleButton.IsChecked.Value;
        }

        /// <summary>
        /// Listens for the non-alt modified down key combination for the popup and the escape key.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // With the popup open, the popup key combination or Escape closes it and focuses the
            // toggle button. With it closed, the same combination checks the toggle button, whose
            // Checked handler opens the popup if the control is editable.
            if (IsOpen)
            {
                if (KeyboardUtilities.IsKeyModifyingPopupState(e))
                {
                    CloseColorPicker(true);
                    e.Handled = true;
                }
                else if (e.Key == Key.Escape)
                {
                    CloseColorPicker(true);
                    e.Handled = true;
                }
            }
            else
            {
                if (KeyboardUtilities.IsKeyModifyingPopupState(e))
                {
                    _toggleButton.IsChecked = true;
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Acts only on keys that nothing earlier has already handled.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!e.Handled)
            {
                bool ControlKey = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
                bool AltKey = (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;

                // Ctrl+Alt+Enter is a diagnostic shortcut: it copies the binding's property path
                // to the clipboard and shows a message box with that path, the descriptor's
                // ManagerPropertyName and the bound data field. The key is marked handled even
                // when the path is empty, and in that case nothing is shown.
                if (ControlKey && AltKey && e.Key == Key.Enter)
                {
                    e.Handled = true;

                    string prop = iThis.PropertyPath;
                    if (!string.IsNullOrWhiteSpace(prop))
                    {
                        SafeClipboard.SetText(prop);

                        string control = "";
                        if (ControlDescriptor != null)
                            control = ControlDescriptor.ManagerPropertyName;

                        string field = WpfUtility.GetBoundDataField(this);

                        MessageBox.Show(String.Format("Proprietà: {0}\r\nControlDescriptor: {1}\r\nCampo DB: {2}\r\n\r\nIl nome della proprietà è stato copiato nella clipboard", prop, control, field), "Proprietà");
                    }
                    return;
                }

                // In read-only mode, keys outside the navigation and common-operation sets produce
                // a beep. The event still goes to the base class unhandled, so this code does not
                // block the key.
                if (IsReadOnly)
                {
                    if (!WpfUtility.ItemsNavigationKeys.Contains(e.Key) && WpfUtility.CommonOperationKeys.Contains(e.Key) == false)
                    {
                        ControlHelper.Beep();
                    }
                    base.OnPreviewKeyDown(e);
                    return;
                }
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// If the ESColorPicker is open, closes the dropdown when the user clicks outside the ESColorPicker.
        /// </summary>
        private void OnMouseDownOutsideCapturedElement(object sender, MouseButtonEventArgs e)
        {
            // Passes false so that a click elsewhere does not pull focus back to the toggle
            // button.
            CloseColorPicker(false);
        }

        /// <summary>
        /// Updates the selected color and the recent colors.
        /// </summary>
        private void Color_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shared by all three swatch lists, and it acts only on additions. The picked item
            // becomes SelectedColor and joins the recent list, and the popup closes with focus on
            // the toggle button.
            ListBox source = (ListBox)sender;
            if (e.AddedItems.Count > 0)
            {
                ColorItem item = (ColorItem)e.AddedItems[0];
                SelectedColor = item.Color;
                UpdateRecentColors(item);
                CloseColorPicker(true);
                // Clearing the selection lets the same swatch be picked again later, because
                // reselecting an already selected item raises no SelectionChanged. This reset
                // raises the event again with no added items, and the check above ignores it.
                source.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Moves keyboard focus into the first list that exists and is shown, in the order
        /// available, standard, recent. If none qualifies, focus stays where it was.
        /// </summary>
        private void Popup_Opened(object sender, EventArgs e)
        {
            if (_availableColors != null && ShowAvailableColors)
            {
                FocusOnListBoxItem(_availableColors);
            }
            else if (_standardColors != null && ShowStandardColors)
            {
                FocusOnListBoxItem(_standardColors);
            }
            else if (_recentColors != null && ShowRecentColors)
            {
                FocusOnListBoxItem(_recentColors);
            }
        }

        /// <summary>
        /// Focuses the container of the selected item, or of the first item when nothing is
        /// selected; after the reset in Color_SelectionChanged, nothing is usually selected. If the
        /// container has not been generated yet, no item gets focus.
        /// </summary>
        private void FocusOnListBoxItem(ListBox listBox)
        {
            ListBoxItem item = (ListBoxItem)(listBox.ItemContainerGenerator.ContainerFromItem(listBox.SelectedItem));
            if (item == null && listBox.Items.Count > 0)
            {
                item = (ListBoxItem)(listBox.ItemContainerGenerator.ContainerFromItem(listBox.Items[0]));
            }
            if (item != null)
            {
                item.Focus();
            }
        }

        /// <summary>
        /// Gaining focus switches to the focused brushes and, if an error text is set, shows it on
        /// the border.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            EnsureVisualState();

            ShowErrorMessage();
        }

        /// <summary>
        /// Losing focus is where the picked color is committed: EnsureSelectedColor writes
        /// SelectedColor into DataValue, matching the LostFocus update trigger that this control
        /// reports. The error display is hidden, but its text is kept.
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            EnsureVisualState();
            EnsureSelectedColor();

            HideErrorMessage();
        }

        #endregion

        #region RoutedEvent

        /// <summary>
        /// Occurs when the selected color changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        // Using a RoutedEvent
        public static readonly RoutedEvent SelectedColorChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ESColorPicker));

        #endregion


        #region IControlBinding Members

        /// <summary>
        /// Backing fields for the IControlBinding members further down. mErrors collects the
        /// warnings from CheckBindingProperties and is exposed as IControlBinding.Errors.
        /// </summary>
        private string mAutoProperty;
        private IValueConverter mConverter;
        private bool mOverrideIsReadOnly;
        private bool mOverrideIsRequired;
        private string mRealBindingName;
        protected List<MessageItem> mErrors;

        /// <summary>
        /// Applies only when ControlDescriptor is bound. Each conflicting explicit setting adds one
        /// warning that names the control by its Description.
        /// </summary>
        private void CheckBindingProperties()
        {
            if (BindingOperations.GetBinding(this, ControlDescriptorProperty) != null)
            {
                if (IsReadOnly)
                {
                    mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Warning, new string[] { Description }));
                }

                if (IsRequired)
                {
                    mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsRequired che ControlDescriptor assegnate", -1, MessageType.Warning, new string[] { Description }));
                }
            }
        }

        /// <summary>
        /// Color.ToString gives the hex #AARRGGBB form for byte-based colors; for example, opaque
        /// red becomes #FFFF0000. EnsureSelectedColor compares this text with DataValue.
        /// </summary>
        private String ToString(Color color)
        {
            return color.ToString();
        }

        /// <summary>
        /// Parses color names or hex strings with WPF's ColorConverter. Any failure, including a
        /// null string whose result cannot be cast to Color, sets ErrorMessage naming the bad value
        /// and returns opaque black, the DataValue default.
        /// </summary>
        private Color ToColor(string value)
        {
            try
            {
                return (Color)ColorConverter.ConvertFromString(value);
            }
            catch (Exception)
            {
                ErrorMessage = new TextItem("'{0}' non è un colore valido", -1, value).Text;
                // The default is a literal hex string, so this second parse does not throw.
                return (Color)ColorConverter.ConvertFromString((string)DataValueProperty.DefaultMetadata.DefaultValue);
            }
        }

        /// <summary>
        /// Queued through the dispatcher. When the text has been cleared and the border still shows
        /// an error, the error is hidden; in every case the border then receives the current text.
        /// A new non-empty text is only stored, and showing it waits for focus.
        /// </summary>
        private void EnsureErrorVisibility()
        {
            // Chiamata sicura UI
            Dispatcher.SafeBeginInvoke(() =>
            {
                if (mPartBorder != null)
                {
                    if (mPartBorder.IsErrorVisible && string.IsNullOrEmpty(ErrorMessage))
                    {
                        mPartBorder.HideError();
                    }
                    mPartBorder.ErrorMessage = ErrorMessage;
                }
            }
            , CancellationToken
            );
        }

        /// <summary>
        /// Shows the border's error only when there is text to show and the border exists.
        /// </summary>
        private void ShowErrorMessage()
        {
            if (!string.IsNullOrEmpty(ErrorMessage) && mPartBorder != null)
            {
                mPartBorder.ShowError();
            }
        }

        /// <summary>
        /// Hides the error whatever ErrorMessage holds; the text stays in place for the next time
        /// focus arrives.
        /// </summary>
        protected void HideErrorMessage()
        {
            if (mPartBorder != null)
            {
                mPartBorder.HideError();
            }
        }

        /// <summary>
        /// Sends tooltip text to the help element, which becomes visible for non-empty text, or
        /// stores it in mPendingTooltip until the template supplies the element. Returning null
        /// means the control's own ToolTip never holds a value, so the standard tooltip never
        /// appears on it. A tooltip that is not a string reaches both paths as null.
        /// </summary>
        private static object OnToolTipPropertyCoerce(DependencyObject d, object baseValue)
        {
            ESColorPicker control = (ESColorPicker)d;
            string tooltip = baseValue as string;

            if (control.mHelpElement == null)
            {
                control.mPendingTooltip = tooltip;
            }
            else
            {
                control.mHelpElement.ToolTip = tooltip;
                if (!String.IsNullOrEmpty(tooltip))
                {
                    control.mHelpElement.Visibility = System.Windows.Visibility.Visible;
                }
            }

            return null;
        }

        static void OnIsOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESColorPicker target = (ESColorPicker)d;

            // Hide error on opening
            if (!string.IsNullOrEmpty(target.ErrorMessage) && target.IsOpen == true)
            {
                target.HideErrorMessage();
            }
        }

        /// <summary>
        /// Runs only once data binding is initialized. The descriptor's IsReadOnly then becomes the
        /// lock, and later changes to it are followed through PropertyChanged.
        /// </summary>
        private void EnsureControlDescriptor()
        {
            if (ControlDescriptor != null && mIsDataBindingInitialized)
            {
                IsLocked = ControlDescriptor.IsReadOnly;
                ControlDescriptor.PropertyChanged += ControlDescriptor_PropertyChanged;
            }
        }

        /// <summary>
        /// Queued at Background priority, and it checks ControlDescriptor again when it runs, since
        /// the descriptor may have been cleared in between. Only the IsReadOnly property is acted
        /// on.
        /// </summary>
        private void ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Chiamata sicura UI
            Dispatcher.SafeBeginInvoke(() =>
            {
                if (ControlDescriptor != null)
                {
                    if (e.PropertyName == "IsReadOnly")
                    {
                        IsLocked = ControlDescriptor.IsReadOnly;
                    }
                }
            }
            , DispatcherPriority.Background
            , CancellationToken
            );
        }

        /// <summary>
        /// Pulls DataValue into SelectedColor while data binding is initialized. Only a difference
        /// in A, R, G or B triggers an assignment; for example, DataValue Red and SelectedColor
        /// #FFFF0000 match, so nothing happens. A value that cannot be parsed becomes black and
        /// sets the error text.
        /// </summary>
        private void EnsureDataValue()
        {
            if (mIsDataBindingInitialized)
            {
                Color clr = ToColor(DataValue);
                if (SelectedColor.A != clr.A || SelectedColor.R != clr.R || SelectedColor.G != clr.G || SelectedColor.B != clr.B)
                {
                    SelectedColor = clr;
                }
            }
        }

        /// <summary>
        /// Writes the color back as #AARRGGBB text when that text differs from DataValue, clearing
        /// any parse error first. For example, DataValue Red gives SelectedColor #FFFF0000; on
        /// losing focus the two strings differ, so DataValue becomes #FFFF0000 although the color
        /// itself did not change.
        /// </summary>
        private void EnsureSelectedColor()
        {
            string sel = ToString(SelectedColor);
            if (sel != DataValue)
            {
                ErrorMessage = String.Empty;
                DataValue = sel;
            }
        }

        /// <summary>
        /// Copies Description into the label, and does nothing until the template supplies it.
        /// </summary>
        private void EnsureDescription()
        {
            if (mDescriptionElement != null)
            {
                mDescriptionElement.Text = Description;
            }
        }

        /// <summary>
        /// Reapplies every brush and minimum height, using the captured XAML values or the current
        /// theme resources, which are read again on each call. It is called on focus changes, on
        /// read-only changes and after the template is applied.
        /// </summary>
        private void EnsureVisualState()
        {
            if (mPartBorder != null)
            {
                // The unfocused look is applied first. It is then replaced while the control or
                // any child has keyboard focus, so focus uses the themed focus brushes even where
                // XAML brushes were given.
                mPartBorder.Background = mXamlBackground ?? ThemedResources.ControlBackground;
                mPartBorder.BorderBrush = mXamlBorderBrush ?? ThemedResources.ControlBorder;

                if (IsFocused || IsKeyboardFocused || IsKeyboardFocusWithin)
                {
                    mPartBorder.Background = ThemedResources.ControlBackgroundFocused;
                    mPartBorder.BorderBrush = ThemedResources.ControlBorderFocused;
                }
            }

            if (_toggleButton != null)
            {
                // The toggle button's foreground follows the XAML border brush, not the control's
                // Foreground.
                _toggleButton.Foreground = mXamlBorderBrush ?? ThemedResources.FontColor;
            }

            if (mPopupBorder != null)
            {
                mPopupBorder.Background = ThemedResources.ControlBackground;
                mPopupBorder.BorderBrush = ThemedResources.ControlBorder;
            }

            if (mOnlyColorHeight != null)
            {
                mOnlyColorHeight.MinHeight = ThemedResources.ContentHeight;
            }

            if (mDescriptionElement != null)
            {
                mDescriptionElement.Foreground = mXamlDescriptionForeground ?? ThemedResources.FontColor;
            }

            if (mPartColorName != null)
            {
                mPartColorName.MinHeight = ThemedResources.ContentHeight;
                mPartColorName.Foreground = mXamlForeground ?? ThemedResources.FontColor;
            }

            if (mColorModeButton != null)
            {
                mColorModeButton.Background = ThemedResources.ControlBackground;
                mColorModeButton.BorderBrush = ThemedResources.ControlBorder;
            }

            if (mHelpElement != null)
            {
                mHelpElement.Foreground = ThemedResources.FontColorAlternative;
            }
        }
        /// <summary>
        /// Closes the Dropdown if it is open. 
        /// </summary>
        private void CloseColorPicker(bool isFocusOnColorPicker)
        {
            // Unchecking the toggle button closes the popup through its Unchecked handler, unless
            // the control is browsing, disabled or read-only. Mouse capture is released whether or
            // not the popup was open.
            if (IsOpen)
            {
                _toggleButton.IsChecked = false;
            }

            ReleaseMouseCapture();

            // Focus returns to the toggle button only when requested and only when the button
            // exists.
            if (isFocusOnColorPicker && _toggleButton != null)
            {
                _toggleButton.Focus();
            }

        }
        /// <summary>
        /// Adds the chosen color from the spectrum to the RecentColors. Removes the First entry in the List when the List count is greater than 10.
        /// </summary>
        private void UpdateRecentColors(ColorItem colorItem)
        {
            // For example, with ten recent colors, picking a new eleventh color appends it and
            // removes the oldest one at index 0, leaving ten. Picking a color already in the list
            // changes nothing, so its position is not moved.
            if (!RecentColors.Contains(colorItem))
                RecentColors.Add(colorItem);

            if (RecentColors.Count > 10)
                RecentColors.RemoveAt(0);
        }

        /// <summary>
        /// Looks up a name for the color and formats it according to UsingAlphaChannel. Used for
        /// SelectedColorText whenever the color or the alpha flag changes.
        /// </summary>
        private String GetFormatedColorString(Color colorToFormat)
        {
            return ColorUtilities.FormatColorString(ColorUtilities.GetColorName(colorToFormat), UsingAlphaChannel);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// An explicit implementation, so it runs only when called through IDisposable. It detaches
        /// the global keyboard and mouse handlers and every part handler, and disposes the
        /// descriptor, help element, border and behaviour. It then clears all bindings, removes the
        /// visual-tree handlers and drops the template.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (mErrors != null)
            {
                mErrors.Clear();
            }
            mErrors = null;

            Keyboard.RemoveKeyDownHandler(this, OnKeyDown);
            Mouse.RemovePreviewMouseDownOutsideCapturedElementHandler(this, OnMouseDownOutsideCapturedElement);

            if (_availableColors != null)
            {
                _availableColors.SelectionChanged -= Color_SelectionChanged;
            }
            if (_standardColors != null)
            {
                _standardColors.SelectionChanged -= Color_SelectionChanged;
            }
            if (_recentColors != null)
            {
                _recentColors.SelectionChanged -= Color_SelectionChanged;
            }
            if (_popup != null)
            {
                _popup.Opened -= Popup_Opened;
                _popup.Closed -= _popup_Closed;
            }

            if (_toggleButton != null)
            {
                _toggleButton.Checked -= _toggleButton_CheckedOrUnchecked;
                _toggleButton.Unchecked -= _toggleButton_CheckedOrUnchecked;
            }

            // The descriptor is disposed together with the picker, not only unsubscribed from.
            if (ControlDescriptor != null)
            {
                ControlDescriptor.PropertyChanged -= ControlDescriptor_PropertyChanged;
                ((IDisposable)ControlDescriptor).Dispose();
            }
            ControlDescriptor = null;

            if (mHelpElement != null)
            {
                mHelpElement.Dispose();
            }
            mHelpElement = null;

            if (mPartBorder != null)
            {
                mPartBorder.Dispose();
            }
            mPartBorder = null;

            if (mBehaviour != null)
            {
                ((IDisposable)mBehaviour).Dispose();
            }
            mBehaviour = null;

            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            Template = null;
        }

        #endregion

        #region IControlBinding Members

        /// <summary>
        /// Gives code inside the class access to the explicitly implemented IControlBinding
        /// members, such as OverrideIsReadOnly and PropertyPath.
        /// </summary>
        public IControlBinding iThis { get { return this; } }
        string IControlBinding.AutoProperty
        {
            get
            {
                return mAutoProperty;
            }
            set
            {
                mAutoProperty = value;
            }
        }

        /// <summary>
        /// Tells binding code that DataValue is the property carrying the bound value, which is why
        /// the color is exchanged as a string.
        /// </summary>
        DependencyProperty IControlBinding.DataPropertyName
        {
            get { return DataValueProperty; }
        }

        IValueConverter IControlBinding.Converter
        {
            get
            {
                return mConverter;
            }
            set
            {
                mConverter = value;
            }
        }

        object IControlBinding.ConverterParameter
        {
            get { return null; }
        }

        bool IControlBinding.IsBrowsing
        {
            get
            {
                return IsBrowsing;
            }
            set
            {
                IsBrowsing = value;
            }
        }

        bool IControlBinding.IsReadonly
        {
            get { return IsReadOnly; }
        }

        bool IControlBinding.OverrideIsReadOnly
        {
            get
            {
                return mOverrideIsReadOnly;
            }
            set
            {
                mOverrideIsReadOnly = value;
                // The coercion callback reads this flag, so IsReadOnly is recomputed here; then
                // the brushes are refreshed.
                CoerceValue(IsReadOnlyProperty);
                EnsureVisualState();
            }
        }

        bool IControlBinding.OverrideIsRequired
        {
            get
            {
                return mOverrideIsRequired;
            }
            set
            {
                mOverrideIsRequired = value;

                // Sets IsRequired directly to the override value; the interface setter of
                // IsRequired below ORs the override back in.
                if (IsRequired != value)
                    IsRequired = value;
            }
        }

        System.Windows.Data.UpdateSourceTrigger IControlBinding.UpdateSourceTrigger
        {
            // Reports LostFocus, matching OnLostKeyboardFocus as the point where DataValue is
            // written.
            get { return System.Windows.Data.UpdateSourceTrigger.LostFocus; }
        }

        string IControlBinding.ErrorMessage
        {
            get
            {
                return ErrorMessage;
            }
            set
            {
                ErrorMessage = value;
            }
        }

        bool IControlBinding.IsRequired
        {
            get
            {
                return IsRequired;
            }
            set
            {
                // For example, with OverrideIsRequired true, a request for false still yields
                // true.
                IsRequired = value || iThis.OverrideIsRequired;
            }
        }

        string IControlBinding.Description
        {
            get
            {
                return Description;
            }
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// Always reports success to the callback; a null callback is ignored.
        /// </summary>
        void IControlBinding.Validate(Action<bool> callback)
        {
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>
        /// Does nothing, so DataValue and SelectedColor keep their current values.
        /// </summary>
        void IControlBinding.RejectChanges()
        {
        }

        string IControlBinding.RealBindingName
        {
            get
            {
                return mRealBindingName;
            }
            set
            {
                mRealBindingName = value;
            }
        }

        /// <summary>
        /// No key is claimed as input by this control.
        /// </summary>
        bool IControlBinding.IsInputKey(Key key)
        {
            return false;
        }

        DependencyProperty IControlBinding.ControlDescriptorPropertyName
        {
            get { return ControlDescriptorProperty; }
        }

        string IControlBinding.ControlDescriptorName { get; set; }

        string IControlBinding.ToolTip
        {
            get { return ToolTip as string; }
            set { this.ToolTip = value; }
        }

        string IControlBinding.PropertyPath { get; set; }

        /// <summary>
        /// Starts true, so DataValue and the descriptor take effect at once unless binding code
        /// first sets it to false. While it is false, EnsureDataValue and EnsureControlDescriptor
        /// do nothing.
        /// </summary>
        protected bool mIsDataBindingInitialized = true;

        bool IControlBinding.IsDataBindingInitialized
        {
            get { return mIsDataBindingInitialized; }
            set
            {
                if (mIsDataBindingInitialized != value)
                {
                    mIsDataBindingInitialized = value;
                    OnIsDataBindingInitializedChanged();
                }
            }
        }

        /// <summary>
        /// When initialization is switched back on, this applies the descriptor's lock and then
        /// pulls DataValue into SelectedColor, catching up on changes skipped in the meantime.
        /// </summary>
        protected virtual void OnIsDataBindingInitializedChanged()
        {
            if (mIsDataBindingInitialized)
            {
                EnsureControlDescriptor();
                EnsureDataValue();
            }
        }

        /// <summary>
        /// Returns null after Dispose, which clears the list and drops it.
        /// </summary>
        List<MessageItem> IControlBinding.Errors { get { return mErrors; } }

        #endregion

    }
}
