/*
 * A WPF TextBox base that sends every typed character and edit key to a behaviour object, which
 * owns the masked text and writes it back into Text. Read-only state is coerced from several flags
 * and an optional descriptor. Edits are validated when keyboard focus leaves, and the value
 * captured on focus is restored when validation fails. Template parts are painted from themed
 * resources or script values. InitBehaviour runs in the constructor, brushes are captured in
 * OnInitialized, and OnApplyTemplate resolves the parts and the container settings that supply the
 * cancellation token for the later dispatcher calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.Core.Designer;
using System.ComponentModel;
using Pellarex.EstroAF.Designer;
using System.Threading;
using ScrollViewer = System.Windows.Controls.ScrollViewer;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// The constructor is internal, so only types in the same assembly can create or derive from
    /// this control. The IControlBinding members, some of them explicit, are reached internally
    /// through iThis.
    /// </summary>
    public class TextboxBase : TextBox, IControlBinding, IDisposable, INotifyPropertyChanged, IControlDesign
    {
        protected string mAutoProperty = "";
        protected IValueConverter mConverter;
        /// <summary>
        /// The dependency property that data bindings target, exposed as DataPropertyName; the
        /// Property and Slave setters bind it, and Validate pushes its binding expression to the
        /// source.
        /// </summary>
        protected DependencyProperty mPropertyName = TextProperty;
        protected object mConverterParameter;
        protected ControlBehaviours.BehaviourBase mBehaviour;
        protected Color mLastBackColor;
        /// <summary>
        /// Starts true and is only cleared by DisableErrorBox; while false, EnsureErrorVisibility
        /// leaves the border alone and the border is kept disabled.
        /// </summary>
        private bool mIsErrorBoxEnabled = true;
        /// <summary>
        /// Snapshot taken by SetLastDataValue on focus and written back by RestoreLastValue, which
        /// casts it to string, so a subclass whose GetDataValue returns another type must also
        /// override RestoreLastValue.
        /// </summary>
        protected object mLastValue;
        /// <summary>
        /// True only while RestoreLastValue assigns Text, so that OnTextPropertyChanged keeps the
        /// current error and the ErrorMessage setter skips notification and repaint.
        /// </summary>
        protected bool IsRestoringValue { get; set; }
        /// <summary>
        /// True only while TextWrapping is Wrap, set by EnsureTextWrapping.
        /// </summary>
        protected bool mCanResize;
        private bool mUseMask = true;
        /// <summary>
        /// When false, OnTextInput and OnPreviewKeyDown stop routing keys to the behaviour, and
        /// Text changes are no longer copied into the behaviour's DataText.
        /// </summary>
        protected bool UseMask
        {
            get
            {
                return mUseMask;
            }
            set
            {
                if (mUseMask != value)
                {
                    mUseMask = value;
                    NotifyPropertyChanged("UseMask");
                }
            }
        }

        /// <summary>
        /// Template parts resolved by name in OnApplyTemplate; they stay null before that, when a
        /// part is missing or of another type, and after Dispose, so every use checks for null.
        /// </summary>
        protected Grid mPartMainContainer;
        protected TextBlock mDescriptionElement;
        protected ScrollViewer mPartContentHost;
        protected Pellarex.EstroAF.WPF.Core.Border mPartBorder;
        /// <summary>
        /// LostFocus by default; OnHostedParentChanged switches it to Explicit once a host parent
        /// is set.
        /// </summary>
        protected UpdateSourceTrigger mUpdateSourceTrigger = UpdateSourceTrigger.LostFocus;

        /// <summary>
        /// IsReadOnly as it stood right after initialization, or as pushed by
        /// InheritXAMLIsReadonly; the IsReadOnly coercion folds it into IsLocked.
        /// </summary>
        protected bool XAMLIsReadOnly { get; set; }

        protected bool mRestrictToAscii;
        /// <summary>
        /// Set when the behaviour rejects a key in FormatText and cleared when it accepts one;
        /// while set, OnPreviewKeyDown ignores every key except Escape.
        /// </summary>
        protected bool mSkipLastChar;
        /// <summary>
        /// Set by typing and by Back or Delete, cleared on focus, after validation and by
        /// RejectChanges; ValidateData and OnPreviewLostKeyboardFocus only act while it is true.
        /// </summary>
        protected bool mDataValueHasChanged;
        protected Pellarex.EstroAF.WPF.Core.ToolTipPlaceholder mHelpElement;
        /// <summary>
        /// Brushes read in OnInitialized; the constructor nulls the originals first, so these are
        /// null unless XAML set them, and null means fall back to the themed resource.
        /// </summary>
        protected Brush mXamlBackground;
        protected Brush mXamlForeground;
        protected Brush mXamlBorderBrush;
        protected Brush mXamlSelectionBrush;
        protected Brush mXamlDescriptionForeground;

        /// <summary>
        /// Obtained from the behaviour in OnApplyTemplate; until then CancellationToken yields
        /// None.
        /// </summary>
        protected ContainerSettings mContainerSettings = null;

        /// <summary>
        /// Configuration problems collected by CheckBindingProperties and exposed through
        /// IControlBinding.Errors; Dispose clears it and sets it to null.
        /// </summary>
        protected List<MessageItem> mErrors;
        protected System.Windows.VerticalAlignment mXamlVerticalAlignment;
        /// <summary>
        /// Tooltip text that arrived before HelpElement existed; OnApplyTemplate reapplies it if it
        /// is not empty.
        /// </summary>
        private string mPendingTooltip = string.Empty;

        /// <summary>
        /// Returns None until OnApplyTemplate has loaded container settings, so dispatcher work
        /// queued earlier cannot be cancelled through it.
        /// </summary>
        protected System.Threading.CancellationToken CancellationToken
        {
            get
            {
                if (mContainerSettings != null)
                {
                    return mContainerSettings.CancellationToken;
                }
                else
                {
                    return System.Threading.CancellationToken.None;
                }
            }
        }


        /// <summary>
        /// Registers this type's dependency properties and hooks Text, IsReadOnly, IsEnabled,
        /// TextWrapping and ToolTip so their changes pass through this class's callbacks.
        /// </summary>
        static TextboxBase()
        {
            // The callback copies the brush into mXamlDescriptionForeground, so later theme
            // repaints in EnsureForeground keep the value set here instead of the themed colour.
            DescriptionForegroundProperty = System.Windows.DependencyProperty.Register("DescriptionForeground", typeof(Brush), typeof(TextboxBase), new UIPropertyMetadata(null, (o, e) =>
            {
                (o as TextboxBase).mXamlDescriptionForeground = e.NewValue as Brush;
                (o as TextboxBase).EnsureDescriptionForeground();
            }, null));

            // Descriptor changes go to OnControlDescriptorChanged, which applies the new
            // descriptor only once data binding is initialized.
            ControlDescriptorProperty = DependencyProperty.Register("ControlDescriptor", typeof(ControlDescriptor), typeof(TextboxBase), new FrameworkPropertyMetadata(null, OnControlDescriptorChanged, null));

            Type classType = typeof(TextboxBase);

            // Makes the theme look up a style keyed on this type, which is where the PART_ names
            // used in OnApplyTemplate come from.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(classType, new FrameworkPropertyMetadata(classType));

            // NoWrap stays the default, and every wrapping change reruns EnsureTextWrapping; the
            // flags make layout and rendering refresh when it changes.
            FrameworkPropertyMetadata f = new FrameworkPropertyMetadata(TextWrapping.NoWrap, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange | FrameworkPropertyMetadataOptions.AffectsRender, TextWrappingPropertyChanged, null);
            TextWrappingProperty.OverrideMetadata(classType, f);

            // Every Text change, including those written back from the behaviour, reaches
            // OnTextPropertyChanged.
            TextProperty.AddOwner(classType, new FrameworkPropertyMetadata(string.Empty, OnTextPropertyChanged, null));
            // The coerce callback decides the effective read-only value from lock, browsing and
            // override flags, so a value set directly may not be the one that sticks.
            IsReadOnlyProperty.AddOwner(classType, new FrameworkPropertyMetadata(false, OnIsReadOnlyPropertyChanged, OnIsReadOnlyPropertyCoerce));

            //Begin EstroAF 4.17.0 08/03/2019 Modificato per inserire messagio di abilitazione e visualizzazionel; Prima era impostato il valore a false per entrambe le proprietà 
            IsEnabledProperty.AddOwner(classType, new FrameworkPropertyMetadata(IsEnabledProperty.DefaultMetadata.DefaultValue, OnIsEnabledPropertyChanged));
            //End EstroAF 4.17.0 08/03/2019 

            ToolTipProperty.OverrideMetadata(classType, new FrameworkPropertyMetadata(FrameworkElement.ToolTipProperty.DefaultMetadata.DefaultValue, null, new CoerceValueCallback(OnToolTipPropertyCoerce)));
        }
        //Begin EstroAF 4.4.0 31/08/2018 Aggiunto flag per evitare loop con il valore char da immettere
        private bool doCheckOnPreviewTextInputForHosted = true;
        //End EstroAF 4.4.0 31/08/2018

        internal TextboxBase()
        {
            // Created before InitBehaviour and everything else, because CheckBindingProperties and
            // IControlBinding.Errors expect the list to exist.
            mErrors = new List<MessageItem>();
            // Prima era impostato a Stretch
            VerticalAlignment = System.Windows.VerticalAlignment.Top;
            HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

            // Virtual call from the constructor: a subclass override runs before that subclass's
            // constructor body, so it cannot rely on state that body would set.
            InitBehaviour();

            mCanResize = false;
            TextWrapping = System.Windows.TextWrapping.NoWrap;
            // No line limit by default; with wrapping on, the height comes from MinHeight and
            // stretching instead.
            MaxLines = int.MaxValue;
            UseMask = true;
            IsSelectAllEnabled = true;

            // Nulling these lets OnInitialized tell markup-set brushes from defaults; anything
            // still null is painted from the theme.
            Background = null;
            BorderBrush = null;
            Foreground = null;
            SelectionBrush = null;
        }

        /// <summary>
        /// Brushes and alignment are captured before base.OnInitialized raises Initialized, and
        /// IsReadOnly after it; the license check, binding checks and font setup follow in that
        /// order.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            mXamlVerticalAlignment = VerticalAlignment;
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            mXamlBorderBrush = BorderBrush;
            mXamlSelectionBrush = SelectionBrush;
            mXamlDescriptionForeground = DescriptionForeground;

            base.OnInitialized(e);

            XAMLIsReadOnly = IsReadOnly;

            // The license group is checked here when markup set it before initialization; the
            // LicenseGroup setter only checks once IsInitialized is true, so each value is checked
            // once.
            if (!string.IsNullOrEmpty(LicenseGroup) && !WpfUtility.IsDesignMode(this))
            {
                WpfUtility.CheckLicenseGroup(this, LicenseGroup);
            }

            if (!DebugSettings.IgnoreDebugAlert)
            {
                CheckBindingProperties();
            }

            InitResources();
        }

        /// <summary>
        /// Only runs when ControlDescriptor is data bound, because the descriptor then drives
        /// read-only state and description, and a markup IsReadOnly or IsRequired on the same
        /// control is recorded as a conflict in mErrors.
        /// </summary>
        private void CheckBindingProperties()
        {
            if (BindingOperations.GetBinding(this, TextboxBase.ControlDescriptorProperty) != null)
            {
                if (XAMLIsReadOnly)
                {
                    mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Error, Description));
                }

                if (IsRequired)
                {
                    mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsRequired che ControlDescriptor assegnate", -1, MessageType.Error, Description));
                }

                OnCheckBindingProperties();
            }
        }

        /// <summary>
        /// Extension point for subclasses to add their own conflict checks; it only runs when a
        /// descriptor binding exists.
        /// </summary>
        protected virtual void OnCheckBindingProperties()
        {
        }


        /// <summary>
        /// Applies font settings first, then lets subclasses load their own resources.
        /// </summary>
        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);

            OnInitResources();
        }


        protected virtual void OnInitResources()
        {
        }

        string mDescription = string.Empty;
        /// <summary>
        /// Changing it queues EnsureDescription, which shows the text or collapses the description
        /// element when the value is empty or null.
        /// </summary>
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                if (mDescription != value)
                {
                    mDescription = value;
                    EnsureDescription();
                }
            }
        }

        string mErrorMessage = string.Empty;
        /// <summary>
        /// While IsRestoringValue is true the new message is stored but neither notified nor shown;
        /// otherwise the border is updated later on the dispatcher, under the current cancellation
        /// token.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return mErrorMessage;
            }
            set
            {
                if (mErrorMessage != value)
                {
                    mErrorMessage = value;
                    if (!IsRestoringValue)
                    {
                        NotifyPropertyChanged("ErrorMessage");
                        DispatcherExt.SafeBeginInvoke(Dispatcher, () => EnsureErrorVisibility(), CancellationToken);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing before the template is applied or after DisableErrorBox. When the message
        /// is cleared while the error is visible it hides the error first, then copies the message,
        /// so an empty message both hides and clears.
        /// </summary>
        private void EnsureErrorVisibility()
        {
            if (mIsErrorBoxEnabled && mPartBorder != null)
            {
                if (mPartBorder.IsErrorVisible && string.IsNullOrEmpty(ErrorMessage))
                {
                    mPartBorder.HideError();
                }
                mPartBorder.ErrorMessage = ErrorMessage;
            }
        }

        bool mIsRequired = false;
        /// <summary>
        /// The override flag is ORed in, so the stored value can differ from the one assigned.
        /// Example: with OverrideIsRequired true, setting false while the field is true stores true
        /// again but still reruns EnsureIsRequired.
        /// </summary>
        public bool IsRequired
        {
            get
            {
                return mIsRequired;
            }
            set
            {
                // Impedisco che IsRequired sia false se OverrideIsRequired è true ... 
                if (mIsRequired != value)
                {
                    mIsRequired = value || iThis.OverrideIsRequired;
                    EnsureIsRequired();
                }
            }
        }

        /// <summary>
        /// Required fields show their description in bold, others in normal weight; the change is
        /// queued on the dispatcher, so it applies once the description element exists.
        /// </summary>
        private void EnsureIsRequired()
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                if (mDescriptionElement != null)
                {
                    FontWeight fontWeight = FontWeights.Normal;
                    if (IsRequired)
                    {
                        fontWeight = FontWeights.Bold;
                    }

                    mDescriptionElement.FontWeight = fontWeight;
                }
            }, CancellationToken);
        }

        bool mIsBrowsing = false;
        /// <summary>
        /// Assigning IsReadOnly here goes through OnIsReadOnlyPropertyCoerce, which includes
        /// IsBrowsing itself, so browsing always ends up read-only whatever value is passed; the
        /// foreground is repainted afterwards because browsing keeps full opacity.
        /// </summary>
        public bool IsBrowsing
        {
            get
            {
                return mIsBrowsing;
            }
            set
            {
                if (mIsBrowsing != value)
                {
                    mIsBrowsing = value;
                    IsReadOnly = value || iThis.OverrideIsReadOnly;
                    OnIsBrowsingChanged();
                    DispatcherExt.SafeBeginInvoke(Dispatcher, () => EnsureForeground(), CancellationToken);
                }
            }
        }

        protected virtual void OnIsBrowsingChanged()
        {
        }

        public static readonly DependencyProperty DescriptionForegroundProperty;

        public Brush DescriptionForeground
        {
            set
            {
                SetValue(DescriptionForegroundProperty, value);
            }

            get
            {
                return (Brush)GetValue(DescriptionForegroundProperty);
            }
        }

        /// <summary>
        /// Only repaints when the template has already supplied a description element; before that,
        /// OnApplyTemplate and EnsureVisualState pick up the stored brush.
        /// </summary>
        private void EnsureDescriptionForeground()
        {
            if (mDescriptionElement != null)
            {
                EnsureForeground();
            }
        }

        public static readonly DependencyProperty ControlDescriptorProperty;
        public ControlDescriptor ControlDescriptor
        {
            set
            {
                SetValue(ControlDescriptorProperty, value);
            }

            get
            {
                return (ControlDescriptor)GetValue(ControlDescriptorProperty);
            }
        }

        /// <summary>
        /// Only this class and its subclasses can change it, and OnHostedParentChanged does so for
        /// hosted controls.
        /// </summary>
        public System.Windows.Data.UpdateSourceTrigger UpdateSourceTrigger
        {
            get
            {
                return mUpdateSourceTrigger;
            }
            protected set
            {
                mUpdateSourceTrigger = value;
            }
        }

        public DependencyProperty DataPropertyName
        {
            get
            {
                return mPropertyName;
            }
        }

        //begin EstroAF 4.12.0 02/04/2019 Per personalizzare manualmente le proprietà autodescritte         
        public string AutoProperty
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
        //end EstroAF 4.12.0 02/04/2019

        public IValueConverter Converter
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

        /// <summary>
        /// There is no public setter; subclasses assign the protected field.
        /// </summary>
        public object ConverterParameter
        {
            get
            {
                return mConverterParameter;
            }
        }

        bool mIsLocked = false;
        /// <summary>
        /// Ersatz Attribute
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsLocked
        {
            get
            {
                return mIsLocked;
            }
            set
            {
                if (mIsLocked != value)
                {
                    mIsLocked = value;
                    IsReadOnly = value;
                    OnIsLockedChanged();
                }
            }
        }

        protected virtual void OnIsLockedChanged()
        {
        }


        /// <summary>
        /// On focus, true selects all text and false puts the caret on the behaviour's first
        /// editable position; read-only controls get neither.
        /// </summary>
        public bool IsSelectAllEnabled { get; set; }

        string mLicenseGroup;
        /// <summary>
        /// Re-checks the license only when the value changes, after initialization and outside
        /// design mode; earlier values are checked by OnInitialized.
        /// </summary>
        public string LicenseGroup
        {
            get
            {
                return mLicenseGroup;
            }
            set
            {
                if (mLicenseGroup != value)
                {
                    mLicenseGroup = value;

                    if (IsInitialized && !string.IsNullOrEmpty(value) && !WpfUtility.IsDesignMode(this))
                    {
                        WpfUtility.CheckLicenseGroup(this, value);
                    }
                }
            }
        }

        internal bool DataValueHasChanged
        {
            get
            {
                return mDataValueHasChanged;
            }
            set
            {
                mDataValueHasChanged = value;
            }
        }

        /// <summary>
        /// Stored by the behaviour, not by this control.
        /// </summary>
        protected bool MaskLocked
        {
            get
            {
                return mBehaviour.MaskIsLocked;
            }
            set
            {
                mBehaviour.MaskIsLocked = value;
            }
        }


        /// <summary>
        /// This property and the three below cast the behaviour to TextBehaviour, so they throw
        /// InvalidCastException if an InitBehaviour override installs another behaviour type.
        /// </summary>
        internal char PromptChar
        {
            get
            {
                return ((TextBehaviour)mBehaviour).PromptChar;
            }
            set
            {
                if (((TextBehaviour)mBehaviour).PromptChar != value)
                    ((TextBehaviour)mBehaviour).PromptChar = value;
            }
        }

        internal char PasswordChar
        {
            get
            {
                return ((TextBehaviour)mBehaviour).PasswordChar;
            }
            set
            {
                if (((TextBehaviour)mBehaviour).PasswordChar != value)
                    ((TextBehaviour)mBehaviour).PasswordChar = value;
            }
        }

        internal bool AllowPromptAsInput
        {
            get
            {
                return ((TextBehaviour)mBehaviour).AllowPromptAsInput;
            }
            set
            {
                if (((TextBehaviour)mBehaviour).AllowPromptAsInput != value)
                    ((TextBehaviour)mBehaviour).AllowPromptAsInput = value;
            }
        }

        internal bool RestrictToAscii
        {
            get
            {
                return ((TextBehaviour)mBehaviour).RestrictToAscii;
            }
            set
            {
                if (((TextBehaviour)mBehaviour).RestrictToAscii != value)
                {
                    ((TextBehaviour)mBehaviour).RestrictToAscii = value;
                }
            }
        }

        //Begin EstroAF 4.16.4 30/01/2019
        public bool Hosted
        {
            get
            {
                return HostParent != null;
            }
        }

        private Control mHostParent = null;
        internal Control HostParent
        {
            get
            {
                return mHostParent;
            }
            // The hook runs on every assignment, even of the same value or null.
            set
            {
                mHostParent = value;
                OnHostedParentChanged();
            }
        }

        /// <summary>
        /// When true, HostBeforeDataEdit proceeds at once without asking the grid cell.
        /// </summary>
        internal bool InsideFilterBar { get; set; }

        /// <summary>
        /// Setting a host switches source updates to Explicit and stretches the control; clearing
        /// the host back to null does not undo either change.
        /// </summary>
        protected virtual void OnHostedParentChanged()
	    {
            if (Hosted)
            {
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
                VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            }
        }
        //End EstroAF 4.16.4 30/01/2019

        private static object OnIsReadOnlyPropertyCoerce(DependencyObject d, object value)
        {
            TextboxBase tbBase = (TextboxBase)d;
            IControlBinding iTbBase = tbBase;

            bool r = (bool)value;
            if (tbBase.ControlDescriptor == null)
            {
                tbBase.IsLocked = r || tbBase.XAMLIsReadOnly || iTbBase.OverrideIsReadOnly;
            }
            r = tbBase.IsLocked || tbBase.IsBrowsing || iTbBase.OverrideIsReadOnly;
            return r;
        }

        /// <summary>
        /// Runs after coercion has settled, so the subclass hook and the repaint both see the
        /// effective value.
        /// </summary>
        private static void OnIsReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textboxBase = d as TextboxBase;

            textboxBase.OnIsReadOnlyChanged();
            textboxBase.EnsureVisualState();
        }

        private static void TextWrappingPropertyChanged(DependencyObject dep, DependencyPropertyChangedEventArgs e)
        {
            TextboxBase tbBase = (TextboxBase)dep;

            tbBase.EnsureTextWrapping();
        }

        /// <summary>
        /// Default wrapping hook stretches the control itself; overrides replace this.
        /// </summary>
        protected virtual void OnEnsureTextWrapping()
        {
            VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
        }

        /// <summary>
        /// With Wrap, the control accepts Return, stretches its parts and gets a minimum height of
        /// five themed content heights, e.g. 5 × 22 = 110, or 90 in the designer, unless MinHeight
        /// is already set or it is hosted. Any other wrapping value, WrapWithOverflow included,
        /// turns multi-line input off, restores the XAML alignment unless hosted, and hides the
        /// vertical scroll bar.
        /// </summary>
        private void EnsureTextWrapping()
        {
            if (TextWrapping == TextWrapping.Wrap)
            {
                mCanResize = true;
                AcceptsReturn = true;

                if (mPartBorder != null)
                {
                    mPartBorder.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                }

                if (mPartContentHost != null)
                {
                    mPartContentHost.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                }

                OnEnsureTextWrapping();

                if (MinHeight == 0 && !Hosted)
                {
                    // NOTE - Creo problemi con il monitor di prenotazioni ....
                    double mw;

                    if (!WpfUtility.IsDesignMode(this))
                    {
                        mw = 5 * ControlTheme.ThemedResources.ContentHeight;
                    }
                    else
                    {
                        mw = 90;
                    }
                    
                    MinHeight = mw;
                }
            }
            else
            {
                mCanResize = false;
                AcceptsReturn = false;

                if (!Hosted)
                {
                    if (mPartContentHost != null)
                    {
                        mPartContentHost.VerticalAlignment = mXamlVerticalAlignment;
                    }

                    this.VerticalAlignment = mXamlVerticalAlignment;
                }

                ScrollViewer.SetVerticalScrollBarVisibility(this, ScrollBarVisibility.Hidden);
            }
        }
        
        /// <summary>
        /// Any change not made by RestoreLastValue clears the error. The new text is pushed into
        /// the behaviour's DataText only when it differs from the behaviour's Text, which stops a
        /// text that came from the behaviour being sent back in a loop.
        /// </summary>
        private static void OnTextPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var textboxBase = (TextboxBase)o;
            if (!textboxBase.IsRestoringValue)
            {
                textboxBase.ErrorMessage = string.Empty;
            }

            if (Convert.ToString(e.NewValue) != textboxBase.mBehaviour.Text && textboxBase.UseMask)
            {
                ((TextBehaviour)textboxBase.mBehaviour).DataText = Convert.ToString(e.NewValue);
            }
        }

        /// <summary>
        /// Parts are resolved before base.OnApplyTemplate and the description refreshed after it.
        /// Outside the designer, the command receiver is attached to the host's base container when
        /// hosted, otherwise to this control. Container settings are read next, so the border gets
        /// a real cancellation token and a deferred tooltip can be applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartMainContainer = Template.FindName("PART_MainContainer", this) as Grid;
            mDescriptionElement = Template.FindName("DescriptionElement", this) as TextBlock;
            mPartContentHost = Template.FindName("PART_ContentHost", this) as ScrollViewer;
            mPartBorder = Template.FindName("PART_Border", this) as Core.Border;
            mHelpElement = Template.FindName("HelpElement", this) as Pellarex.EstroAF.WPF.Core.ToolTipPlaceholder;

            base.OnApplyTemplate();

            EnsureDescription();
            EnsureIsRequired();

            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                if (Hosted)
                {
                    // We need the command receiver on the highest control to receive commands correctly on the nearest base container
                    WpfUtility.InitCommandReceiver(WpfUtility.FindBaseContainer(HostParent), mBehaviour);
                }
                else
                {
                    WpfUtility.InitCommandReceiver(this, mBehaviour);
                }

                mContainerSettings = mBehaviour.GetContainerSettings();

                // Non da errore se null
                if (mPartBorder != null)
                {
                    mPartBorder.CancellationToken = CancellationToken;

                    if (mIsErrorBoxEnabled)
                    {
                        mPartBorder.EnsureVisualState();
                    }

                    mPartBorder.IsEnabled = mIsErrorBoxEnabled;
                }

                // Reassigning ToolTip sends the stored text through OnToolTipPropertyCoerce again,
                // which now finds HelpElement and attaches it there.
                if (!string.IsNullOrEmpty(mPendingTooltip))
                {
                    ToolTip = mPendingTooltip;
                    mPendingTooltip = string.Empty;
                }
            }

            // These run last so they see the parts, the token and the error box state set above.
            EnsureVisualState();
            EnsureTextWrapping();
            EnsureErrorVisibility();
        }

        /// <summary>
        /// Queued on the dispatcher, so it uses whatever Description holds when it runs and does
        /// nothing until the template has supplied the element.
        /// </summary>
        private void EnsureDescription()
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                if (mDescriptionElement != null)
                {
                    mDescriptionElement.Text = Description;
                    if (string.IsNullOrEmpty(Description))
                    {
                        mDescriptionElement.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        mDescriptionElement.Visibility = Visibility.Visible;
                    }
                }
            }, CancellationToken);
        }

        /// <summary>
        /// In the designer no events are wired, so the behaviour never drives Text or errors there.
        /// Subclasses that override this must create mBehaviour themselves, since most members use
        /// it without a null check.
        /// </summary>
        protected virtual void InitBehaviour()
        {
            mBehaviour = new TextBehaviour();

            if (!WpfUtility.IsDesignMode(this))
            {
                mBehaviour.FormatText += FormatText;
                mBehaviour.PropertyChanged += mBehaviour_PropertyChanged;
            }

            mBehaviour.Text = string.Empty;
        }

        /// <summary>
        /// Copies the behaviour's Text into the control synchronously on the UI thread, and only
        /// when it differs; the resulting OnTextPropertyChanged then sees equal texts and does not
        /// push it back.
        /// </summary>
        protected void mBehaviour_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Text")
            {
                var tb = mBehaviour as TextBehaviour;
                DispatcherExt.SafeInvoke(Dispatcher, () =>
                {
                    if (tb != null && tb.Text != Text)
                    {
                        SetValue(TextBox.TextProperty, tb.Text);
                    }
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Takes effect at once if the border exists, otherwise when OnApplyTemplate reads the
        /// flag.
        /// </summary>
        internal void DisableErrorBox()
        {
            mIsErrorBoxEnabled = false;
            if (mPartBorder != null)
            {
                mPartBorder.IsEnabled = mIsErrorBoxEnabled;
            }
        }

        /// <summary>
        /// Only shows an error that already has a message.
        /// </summary>
        private void ShowErrorMessage()
        {
            if (!string.IsNullOrEmpty(ErrorMessage) && mPartBorder != null)
            {
                mPartBorder.ShowError();
            }
        }

        protected void HideErrorMessage()
        {
            if (mPartBorder != null)
            {
                mPartBorder.HideError();
            }
        }
        
        /// <summary>
        /// A new descriptor is applied only once data binding is initialized, after unsubscribing
        /// the old one. If binding is not ready, or the new value is null, only the old descriptor
        /// is unsubscribed, and OnIsDataBindingInitializedChanged applies the new one later.
        /// </summary>
        private static void OnControlDescriptorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var controlDescriptor = e.NewValue as ControlDescriptor;
            var ctl = (TextboxBase)d;
            if (controlDescriptor != null && ctl.mIsDataBindingInitialized)
            {
                var oldDescriptor = e.OldValue as ControlDescriptor;
                if (oldDescriptor != null)
                {
                    oldDescriptor.PropertyChanged -= ctl.TextboxBase_ControlDescriptor_PropertyChanged;
                }
                ctl.EnsureControlDescriptor();
            }
            else
            {
                controlDescriptor = e.OldValue as ControlDescriptor;
                if (controlDescriptor != null)
                {
                    controlDescriptor.PropertyChanged -= ctl.TextboxBase_ControlDescriptor_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Reads the descriptor's script values through its trusted-setter interface. A false
        /// Script@IsVisible disables the control and rechecks the license, but true does not
        /// re-enable it here. Colour keys only trigger a repaint, because the paint methods read
        /// the values themselves. The handler is attached last, so later changes arrive through
        /// TextboxBase_ControlDescriptor_PropertyChanged.
        /// </summary>
        private void EnsureControlDescriptor()
        {
            if (ControlDescriptor != null && mIsDataBindingInitialized)
            {
                IsLocked = ControlDescriptor.IsReadOnly;

                var itrustedDescriptor = ControlDescriptor as ITrustedSetterDescriptor;

                string newValue = itrustedDescriptor.Get("Script@Description") as string;
                if (newValue != null)
                {
                    Description = newValue;
                }

                object objValue = itrustedDescriptor.Get("Script@IsVisible");
                if (objValue is bool)
                {
                    var visible = (bool)objValue;

                    if (!visible)
                    {
                        IsEnabled = visible;
                        if (!string.IsNullOrEmpty(LicenseGroup))
                        {
                            WpfUtility.CheckLicenseGroup(this, LicenseGroup);
                        }
                    }
                }

                if (itrustedDescriptor.Get("Script@ForeColor") is string)
                {
                    EnsureForeground();
                }

                if (itrustedDescriptor.Get("Script@BackColor") is string)
                {
                    EnsureVisualState();
                }

                ControlDescriptor.PropertyChanged += TextboxBase_ControlDescriptor_PropertyChanged;

                OnEnsureControlDescriptor();
            }
        }

        /// <summary>
        /// Runs on the dispatcher at Background priority and re-reads the descriptor at that time,
        /// so a descriptor removed in between is ignored. Unlike the initial pass, Script@IsVisible
        /// is applied both ways here. Unknown property names go to the subclass hook.
        /// </summary>
        private void TextboxBase_ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                if (ControlDescriptor != null)
                {
                    switch (e.PropertyName)
                    {
                        case "IsReadOnly":
                            IsLocked = ControlDescriptor.IsReadOnly;
                            break;
                        case "Script@Description":
                            Description = (string)((ITrustedSetterDescriptor)ControlDescriptor).Get("Script@Description");
                            break;
                        case "Script@IsVisible":
                            IsEnabled = (bool)((ITrustedSetterDescriptor)ControlDescriptor).Get("Script@IsVisible");
                            if (!string.IsNullOrEmpty(LicenseGroup))
                            {
                                WpfUtility.CheckLicenseGroup(this, LicenseGroup);
                            }
                            break;
                        case "Script@ForeColor":
                            EnsureForeground();
                            break;
                        case "Script@BackColor":
                            EnsureVisualState();
                            break;
                        default:
                            OnControlDescriptorValueChangedCore(e);
                            break;
                    }
                }
            }, DispatcherPriority.Background, CancellationToken);
        }

        protected virtual void OnControlDescriptorValueChangedCore(PropertyChangedEventArgs e)
        {
        }
        
        protected virtual void OnEnsureControlDescriptor()
        {

        }

        /// <summary>
        /// No-op before initialization. The designer uses fixed colours. At runtime, focus selects
        /// the focused brushes, and read-only chooses the read-only selection brush. Otherwise
        /// markup brushes win over theme ones, and a non-empty Script@BackColor parsed by
        /// BrushConverter (e.g. "Red" or "#FF0000") overrides the background. Disabled controls
        /// drop to 0.4 opacity and hide their content while keeping its layout space.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!IsInitialized)
            {
                return;
            }

            if (WpfUtility.IsDesignMode(this))
            {
                if (mPartBorder != null)
                {
                    mPartBorder.MinHeight = 18;
                    mPartBorder.BorderThickness = BorderThickness;
                    mPartBorder.BorderBrush = Brushes.DarkGray;
                    mPartBorder.Background = Brushes.White;
                }

                ImageIconElement.SetIconBrush(this, Brushes.Navy);

                Foreground = Brushes.Black;

                OnEnsureVisualState();
                EnsureForeground();
            }
            else
            {
                var itrustedDescriptor = ControlDescriptor as ITrustedSetterDescriptor;

                if (mPartBorder != null)
                {
                    mPartBorder.MinHeight = ControlTheme.ThemedResources.ContentHeight;
                    mPartBorder.BorderThickness = BorderThickness;

                    if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                    {
                        if (this.IsReadOnly)
                        {
                            mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
                            mPartBorder.Background = ControlTheme.ThemedResources.ControlBackgroundFocusedReadonly;
                            SelectionBrush = ControlTheme.ThemedResources.ControlSelectionReadonly;
                        }
                        else
                        {
                            mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
                            mPartBorder.Background = ControlTheme.ThemedResources.ControlBackgroundFocused;
                            SelectionBrush = mXamlSelectionBrush ?? ControlTheme.ThemedResources.ControlSelection;
                        }
                    }
                    else
                    {
                        mPartBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                        mPartBorder.Background = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;

                        if (this.IsReadOnly)
                        {
                            SelectionBrush = ControlTheme.ThemedResources.ControlSelectionReadonly;
                        }
                        else
                        {
                            SelectionBrush = mXamlSelectionBrush ?? ControlTheme.ThemedResources.ControlSelection;
                        }
                    }

                    if (itrustedDescriptor != null)
                    {
                        string bckColor = itrustedDescriptor.Get("Script@BackColor") as string;
                        if (bckColor != null && bckColor != string.Empty)
                        {
                            var converterColor = new BrushConverter();
                            mPartBorder.Background = (Brush)converterColor.ConvertFromString(bckColor);
                        }
                    }
                }

                Opacity = IsEnabled ? 1 : 0.4;

                if (mPartContentHost != null)
                {
                    mPartContentHost.Visibility = IsEnabled ? Visibility.Visible : Visibility.Hidden;
                }

                if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                {
                    ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorControlButtonFocused);
                }
                else
                {
                    ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorControlButton);
                }

                OnEnsureVisualState();
                EnsureForeground();
            }
        }

        /// <summary>
        /// The description and content are dimmed to 0.5 when read-only, except while browsing. The
        /// focused foreground comes from the theme, otherwise from markup or the theme, and a
        /// non-empty Script@ForeColor wins over both. Hosted controls get their text element
        /// foreground cleared and set again to a fixed brush. In the designer the subclass hook
        /// runs twice per call, so overrides should be repeatable.
        /// </summary>
        protected void EnsureForeground()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                if (mDescriptionElement != null)
                {
                    mDescriptionElement.Foreground = mXamlDescriptionForeground ?? Brushes.Black;

                    if (IsReadOnly && !IsBrowsing)
                    {
                        mDescriptionElement.Opacity = 0.5;
                    }
                    else
                    {
                        mDescriptionElement.Opacity = 1;
                    }
                }

                if (mPartContentHost != null)
                {
                    // do not change the value of foreground -> is used to display ForeColor property 
                    if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                    {
                        Foreground = Brushes.Black;
                    }
                    else
                    {
                        Foreground = mXamlForeground ?? Brushes.Black;
                    }

                    mPartContentHost.Opacity = (IsReadOnly && !IsBrowsing) ? 0.5 : 1;
                    if (Hosted)
                    {
                        TextElement.SetForeground(mPartContentHost, null);
                        TextElement.SetForeground(mPartContentHost, Brushes.Black);
                    }
                }

                if (mHelpElement != null)
                {
                    mHelpElement.Foreground = mXamlDescriptionForeground ?? Brushes.Black;
                }

                OnEnsureForeground();
            }
            else
            {
                if (mDescriptionElement != null)
                {
                    mDescriptionElement.Foreground = mXamlDescriptionForeground ?? ControlTheme.ThemedResources.FontColor;

                    if (IsReadOnly && !IsBrowsing)
                    {
                        mDescriptionElement.Opacity = 0.5;
                    }
                    else
                    {
                        mDescriptionElement.Opacity = 1;
                    }
                }

                if (mPartContentHost != null)
                {
                    // do not change the value of foreground -> is used to display ForeColor property 
                    if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                    {
                        Foreground = ControlTheme.ThemedResources.FontColorSelected;
                    }
                    else
                    {
                        Foreground = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                    }

                    mPartContentHost.Opacity = (IsReadOnly && !IsBrowsing) ? 0.5 : 1;

                    var itrustedDescriptor = ControlDescriptor as ITrustedSetterDescriptor;

                    if (itrustedDescriptor != null)
                    {
                        string foreColor = itrustedDescriptor.Get("Script@ForeColor") as string;
                        if (foreColor != null && foreColor != string.Empty)
                        {
                            var converterColor = new BrushConverter();
                            Foreground = (Brush)converterColor.ConvertFromString(foreColor);
                        }
                    }

                    if (Hosted)
                    {
                        TextElement.SetForeground(mPartContentHost, null);
                        TextElement.SetForeground(mPartContentHost, ControlTheme.ThemedResources.FontColor);
                    }
                }

                if (mHelpElement != null)
                {
                    mHelpElement.Foreground = mXamlDescriptionForeground ?? ControlTheme.ThemedResources.FontColorAlternative;
                }
            }

            OnEnsureForeground();
        }

        /// <summary>
        /// Usato solo nel ESGridTextboxBase per risolvere l'errore da risolvere
        /// </summary>
        internal void ForceEnsureVisualStateAfterLoaded()
        {
            Loaded += new RoutedEventHandler(ForceEnsureForegroundOnLoaded);
        }

        /// <summary>
        /// Detaches itself first, so it runs for the first Loaded only.
        /// </summary>
        void ForceEnsureForegroundOnLoaded(object sender, RoutedEventArgs e)
        {
            Loaded -= ForceEnsureForegroundOnLoaded;
            EnsureForeground();
        }

        protected virtual void OnEnsureForeground()
        {

        }

        protected virtual void OnEnsureVisualState()
        {
        }


        /// <summary>
        /// Called by the behaviour after each key. When accepted, it moves the caret to the
        /// reported position (0 if negative), clears the selection, the skip flag and the error.
        /// When rejected, it shows the message only for Error-type results that carry one, and sets
        /// the skip flag. A disabled control ignores the callback.
        /// </summary>
        protected void FormatText(object sender, FormatTextHandlerArgs e)
        {
            // Devo controllare se il controllo è abilitato perché altrimenti l'errore mi viene segnalato nonostante il controllo sia non abilitato quindi non editabile
            if (IsEnabled)
            {
                if (e.AcceptedValue)
                {
                    if (e.CharPosition >= 0)
                    {
                        CaretIndex = e.CharPosition;
                    }
                    else
                    {
                        CaretIndex = 0;
                    }
                    SelectionLength = 0;
                    mSkipLastChar = false;

                    ErrorMessage = "";
                }
                else
                {
                    if (e.ErrorType == ControlBehaviours.eErrorType.Error && e.Message != null)
                    {
                        SetErrorMessage(e.Message.Text);
                    }
                    mSkipLastChar = true;
                }
            }
        }

        /// <summary>
        /// By default the error panel hides itself again; the helper works on the IControlBinding
        /// view of this control.
        /// </summary>
        protected void SetErrorMessage(string errorText, bool autoHideErrorPanel = true)
        {
            WpfUtility.SetErrorMessage(iThis, errorText, autoHideErrorPanel, CancellationToken);
        }

        /// <summary>
        /// Disabled controls skip the base handling as well. Selection is queued at Input priority
        /// and the value snapshot at Background, so both run after the current focus handling;
        /// DataValueHasChanged is reset at once so earlier edits do not count against the new
        /// snapshot.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            if (CancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (IsEnabled)
            {
                ShowErrorMessage();

                base.OnGotFocus(e);

                DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
                {
                    if (!IsReadOnly)
                    {
                        if (IsSelectAllEnabled)
                        {
                            SelectAll();
                        }
                        else
                        {
                            SetCursorToFirstPosition();
                        }
                    }
                }, DispatcherPriority.Input, CancellationToken);

                DataValueHasChanged = false;
                DispatcherExt.SafeBeginInvoke(Dispatcher, SetLastDataValue, DispatcherPriority.Background, CancellationToken);

                // Begin 28/12/2014 mi merito la doppia invocazione perché così mi risolvo problemi di selezione dei checkbox in gruppo
                EnsureVisualState();
                // End 28/12/2014
            }
        }

        protected void SetLastDataValue()
        {
            mLastValue = GetDataValue();
        }

        /// <summary>
        /// Repaints into the unfocused look; hiding the error is left to OnLostKeyboardFocus.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            EnsureVisualState();
        }

        // Implementato in TextBoxBase come override nella classe figlia
        protected virtual void SetCursorToFirstPosition()
        {
            CaretIndex = mBehaviour.GetFirstEditingPosition();
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (CancellationToken.IsCancellationRequested)
            {
                return;
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            EnsureVisualState();
        }


        /// <summary>
        /// Subclasses return their typed value here; the result becomes mLastValue.
        /// </summary>
        protected virtual object GetDataValue()
        {
            return Text;
        }

        /// <summary>
        /// With unsaved edits, leaving is cancelled by marking the event handled, and validation
        /// decides. When valid, focus is moved on explicitly to NewFocus; when there is none, it
        /// stays here. When invalid, AskForFocus keeps focus without setting the message again.
        /// Because ValidateData clears the change flag, the next attempt to leave goes through.
        /// </summary>
        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // PreviewLostKeyboardFocus
            if (CancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (!e.Handled && IsEnabled && DataValueHasChanged)
            {
                ValidateData(isValid =>
                {
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        if (isValid)
                        {
                            if (e.NewFocus != null) // Solo per ESGRID...altrimenti NKP
                            {
                                e.NewFocus.Focus();
                            }
                        }
                        else
                        {
                            AskForFocus(ErrorMessage, false);
                        }
                    }, CancellationToken);
                });

                e.Handled = true;
            }

            base.OnPreviewLostKeyboardFocus(e);
        }

        /// <summary>
        /// Repaints into the focused look and re-shows any pending error text on the border.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            EnsureVisualState();
            EnsureErrorVisibility();
        }

        /// <summary>
        /// The error is hidden only when focus has left the whole control, not when it moved to an
        /// inner element.
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (CancellationToken.IsCancellationRequested)
            {
                return;
            }
            base.OnLostKeyboardFocus(e);

            EnsureVisualState();
            if (!IsKeyboardFocusWithin)
            {
                HideErrorMessage();
            }
        }

        /// <summary>
        /// Does nothing when focus is already inside. The message is set only when it is non-empty,
        /// Focus succeeded and b is true.
        /// </summary>
        protected void AskForFocus(string error, bool b)
        {
            if (!IsKeyboardFocusWithin)
            {
                bool ok = Focus();
                if (!string.IsNullOrEmpty(error) & ok & b)
                {
                    SetErrorMessage(error);
                }
            }
        }

        /// <summary>
        /// Public entry point for validation. Inside an ESGrid a successful check ends cell editing
        /// and leaves the source update to the grid. Elsewhere a successful check pushes the
        /// DataPropertyName binding to its source, which is needed when the trigger is Explicit.
        /// The callback runs in both cases.
        /// </summary>
        public void Validate(Action<bool> callback)
        {
            ValidateData(isValid =>
            {
                if (Hosted && HostParent is ESGrid)
                {
                    var grid = (ESGrid)HostParent;

                    if (grid != null && grid.CurrentCell != null && isValid)
                    {
                        grid.CurrentCell.IsEditing = false;
                    }

                    callback(isValid);
                }
                else
                {
                    if (isValid)
                    {
                        BindingExpressionBase beb = BindingOperations.GetBindingExpressionBase(this, DataPropertyName);
                        if (beb != null)
                        {
                            beb.UpdateSource();
                        }
                    }
                    callback(isValid);
                }
            });
        }

        /// <summary>
        /// Without a behaviour it reports false, and without edits true, with no call to the
        /// behaviour. On failure it keeps any message FormatText already set, otherwise uses the
        /// behaviour's default, then restores the snapshot. Both outcomes clear the change flag
        /// before the callback runs.
        /// </summary>
        protected virtual void ValidateData(Action<bool> callback)
        {
            if (mBehaviour == null)
            {
                callback(false);
                return;
            }

            if (!DataValueHasChanged)
            {
                callback(true);
                return;
            }

            string value = (string)GetValue(TextBox.TextProperty);
            mBehaviour.Validate(value, isValid =>
            {
                if (!isValid)
                {
                    if (string.IsNullOrEmpty(ErrorMessage))
                    {
                        if (mBehaviour is TextBehaviour)
                        {
                            SetErrorMessage(((TextBehaviour)mBehaviour).DefaultErrorMessage);
                        }
                    }

                    RestoreLastValue();

                    DataValueHasChanged = false;
                }
                else
                {
                    DataValueHasChanged = false;
                }
                callback(isValid);
            });
        }

        /// <summary>
        /// Ctrl+Alt+Enter is checked before the read-only test, so it also works on read-only
        /// controls. It copies the property path to the clipboard and shows the path, descriptor
        /// property and bound data field in a message box. The key is consumed even when no path is
        /// set.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Abbiamo bisogno di poter fare il tasto rilascio link anche sui controlli in ReadOnly
            if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt)) == (ModifierKeys.Control | ModifierKeys.Alt) && e.Key == Key.Return)
            {
                e.Handled = true;
                string prop = iThis.PropertyPath;

                if (!string.IsNullOrWhiteSpace(prop))
                {
                    SafeClipboard.SetText(prop);
                    string contrDescr = "";
                    if (this.ControlDescriptor != null)
                    {
                        contrDescr = this.ControlDescriptor.ManagerPropertyName;
                    }

                    string dbField = WpfUtility.GetBoundDataField(this);
                    MessageBox.Show(string.Format("Proprietà: {0}\r\nControlDescriptor: {1}\r\nCampo DB: {2}\r\n\r\nIl nome della proprietà è stato copiato nella clipboard", prop, contrDescr, dbField), "Proprietà");
                }
                return;
            }

            if (!e.Handled)
            {
                // On read-only controls any key outside the navigation and common-operation sets
                // beeps, and base handling still runs.
                if (this.IsReadOnly)
                {
                    if (!WpfUtility.ItemsNavigationKeys.Contains(e.Key) && !WpfUtility.CommonOperationKeys.Contains(e.Key))
                    {
                        ControlHelper.Beep();
                    }
                    base.OnPreviewKeyDown(e);
                }
                else
                {

                    // After a rejected key only Escape gets through, until FormatText accepts a
                    // value.
                    if (!mSkipLastChar || (mSkipLastChar && e.Key == Key.Escape))
                    {
                        // When any of these conditions fails, the key is neither handled here nor
                        // passed to base.OnPreviewKeyDown.
                        if (!this.IsReadOnly && !IsLocked && !IsBrowsing && IsEnabled && !e.Handled && UseMask)
                        {
                            switch (e.Key)
                            {
                                // Escape restores the snapshot only when there are edits and a
                                // snapshot exists; it always sets the skip flag, which blocks
                                // Back, Delete and Insert until typed input is accepted again.
                                case Key.Escape:
                                    if (DataValueHasChanged && mLastValue != null)
                                    {
                                        RestoreLastValue();
                                        e.Handled = true;
                                    }
                                    mSkipLastChar = true;
                                    break;
                                case Key.Back:
                                case Key.Insert:
                                case Key.Delete:
                                    // Inside an ESGrid the cell must allow editing first, so the
                                    // key is applied later through the callback. The event is
                                    // marked handled at once either way, so the TextBox never
                                    // edits the text itself; the behaviour does.
                                    if (Hosted && HostParent is ESGrid)
                                    {
                                        HostBeforeDataEdit(proceed =>
                                        {
                                            if (proceed)
                                            {
                                                DispatcherExt.SafeInvoke(Dispatcher, () =>
                                                {
                                                    HandleSpecialKey(e);
                                                }, CancellationToken);
                                            }
                                        });
                                    }
                                    else
                                    {
                                        HandleSpecialKey(e);
                                    }
                                    e.Handled = true;
                                    break;
                                default:
                                    base.OnPreviewKeyDown(e);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        // Begin EstroAF 4.4.0 31/08/2018 In if-else è stata aggiunta una variabile booleana di controllo doCheckOnPreviewTextInput
        //                                Per evitare endless loop se l'utente inserisce un carattere errato; il bug era in 
        //                                caso di input di testo on the fly
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Inside an ESGrid, typed text other than Alt shortcuts is swallowed until the grid
            // cell allows editing, then replayed as a new composition with the flag off, so the
            // replay passes straight to the base handler. The flag is reset on every pass.
            if (doCheckOnPreviewTextInputForHosted && Hosted && HostParent is ESGrid && !IsAltBasedShortcut(e))
            {
                HostBeforeDataEdit(proceed =>
                {
                    if (proceed)
                    {
                        doCheckOnPreviewTextInputForHosted = false;
                        DispatcherExt.SafeInvoke(Dispatcher, (() =>
                        {
                            TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, this, e.Text));
                        }), CancellationToken);
                    }
                });
                e.Handled = true;
            }

            doCheckOnPreviewTextInputForHosted = true;
            base.OnPreviewTextInput(e); // QUESTO C'ERA GIA'
        }
        // End EstroAF 4.4.0 31/08/2018

        private static bool IsAltBasedShortcut(TextCompositionEventArgs e)
        {
            return (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt)) && !string.IsNullOrWhiteSpace(e.SystemText);
        }

        /// <summary>
        /// Back and Delete both map to DEL and are the only keys that mark the value as changed.
        /// The behaviour gets the caret, selection length and current text, and reports back
        /// through FormatText and its Text change.
        /// </summary>
        private void HandleSpecialKey(KeyEventArgs e)
        {
            ControlBehaviours.SpecialKey specialKey = ControlBehaviours.SpecialKey.NONE;

            switch (e.Key)
            {
                case Key.Escape:
                    specialKey = ControlBehaviours.SpecialKey.ESCAPE;
                    break;
                case Key.Back:
                    specialKey = ControlBehaviours.SpecialKey.DEL;
                    DataValueHasChanged = true;
                    break;
                case Key.Insert:
                    specialKey = ControlBehaviours.SpecialKey.INSERT;
                    break;
                case Key.Delete:
                    specialKey = ControlBehaviours.SpecialKey.DEL;
                    DataValueHasChanged = true;
                    break;
            }

            mBehaviour.ReactToSpecialKey(specialKey, CaretIndex, SelectionLength, GetTextValue());
        }

        /// <summary>
        /// With no grid, no current cell or inside the filter bar, the callback runs at once with
        /// true; otherwise the current cell answers, possibly later.
        /// </summary>
        protected void HostBeforeDataEdit(Action<bool> callback)
        {
            var grid = HostParent as ESGrid;
            if (grid != null && grid.CurrentCell != null && !InsideFilterBar)
            {
                grid.CurrentCell.BeforeDataEdit(callback);
            }
            else
            {
                callback(true);
            }
        }

        /// <summary>
        /// Reads Text synchronously on the UI thread, so it can be called from other threads.
        /// </summary>
        protected virtual string GetTextValue()
        {
            return DispatcherExt.SafeInvoke(Dispatcher, () => { return this.Text; }, CancellationToken);
        }

        /// <summary>
        /// A MaxLength of 0 means no limit. Otherwise a key is accepted when the text is shorter
        /// than the limit, or exactly at it with a selection to replace. Example: with MaxLength 5,
        /// "abcd" accepts, and "abcde" accepts only if some text is selected.
        /// </summary>
        protected bool CanAcceptKey()
        {
            return (MaxLength == 0 || (MaxLength > 0 && (Text.Length < MaxLength || (SelectedText.Length != 0 && MaxLength == Text.Length))));
        }

        /// <summary>
        /// The flag keeps the current error message while Text changes, and the caret moves to the
        /// end of the restored text.
        /// </summary>
        protected virtual void RestoreLastValue()
        {
            // Posso utilizzarlo perché sto ripristinando un valore e non ho bisogno di impostare il messaggio di errore
            IsRestoringValue = true;
            Text = (string)mLastValue;
            CaretIndex = Text.Length;
            IsRestoringValue = false;
        }

        /// <summary>
        /// Only the first character of the input goes to the behaviour. The event is marked handled
        /// so the base TextBox does not insert it, and the visible change comes back through
        /// mBehaviour_PropertyChanged. When CanAcceptKey fails, the input is dropped without
        /// calling the base handler.
        /// </summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            string currText = Text;

            if (!e.Handled && CanAcceptKey())
            {
                if (!this.IsReadOnly && IsEnabled && e.Text.Length > 0 && UseMask)
                {
                    mBehaviour.ReactToKey(e.Text.ToCharArray()[0], CaretIndex, SelectionLength, currText);

                    DataValueHasChanged = true;

                    e.Handled = true;
                }

                base.OnTextInput(e);
            }
        }


        /// <summary>
        /// Backs the explicitly implemented PropertyChanged event; only UseMask and ErrorMessage
        /// raise it.
        /// </summary>
        private PropertyChangedEventHandler mPropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                mPropertyChanged += value;
            }
            remove
            {
                mPropertyChanged -= value;
            }
        }

        private void NotifyPropertyChanged(string property)
        {
            if (mPropertyChanged != null)
            {
                mPropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }


        /// <summary>
        /// Reports the coerced effective value, not the value last requested.
        /// </summary>
        bool IControlBinding.IsReadonly
        {
            get
            {
                return this.IsReadOnly;
            }
        }
        
        /// <summary>
        /// Writes the focus-time snapshot back and clears the change flag, so a later validation
        /// passes without calling the behaviour.
        /// </summary>
        public virtual void RejectChanges()
        {
            RestoreLastValue();
            DataValueHasChanged = false;
        }

        /// <summary>
        /// Tells callers which keys this control consumes: Back and Delete always, Escape only when
        /// there is an edit to undo.
        /// </summary>
        public virtual bool IsInputKey(Key key)
        {
            return ((key == Key.Escape && DataValueHasChanged) || key == Key.Back || key == Key.Delete);
        }

        string mRealBindingName = null;
        public string RealBindingName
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

        public DependencyProperty ControlDescriptorPropertyName
        {
            get
            {
                return TextboxBase.ControlDescriptorProperty;
            }
        }

        public string ControlDescriptorName
        {
            get;
            set;
        }

        string IControlBinding.PropertyPath
        {
            get;
            set;
        }

        /// <summary>
        /// Gate for applying the descriptor; both OnControlDescriptorChanged and
        /// EnsureControlDescriptor wait for it.
        /// </summary>
        protected bool mIsDataBindingInitialized = false;
        bool IControlBinding.IsDataBindingInitialized
        {
            get
            {
                return mIsDataBindingInitialized;
            }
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
        /// Applies a descriptor that arrived before binding was ready; turning the flag off does
        /// nothing.
        /// </summary>
        protected virtual void OnIsDataBindingInitializedChanged()
        {
            if (mIsDataBindingInitialized)
            {
                EnsureControlDescriptor();
            }
        }

        /// <summary>
        /// Always returns null, so the TextBox itself never shows a tooltip. The text goes to
        /// HelpElement, which becomes visible for non-empty text and is not hidden again here for
        /// empty text. Before the template is applied the text is kept as pending, and non-string
        /// tooltips become null through the as-cast.
        /// </summary>
        private static object OnToolTipPropertyCoerce(DependencyObject d, object baseValue)
        {
            TextboxBase o = (TextboxBase)d;
            string newTooltip = baseValue as string;

            if (o.mHelpElement == null)
            {
                o.mPendingTooltip = newTooltip;
            }
            else
            {
                o.mHelpElement.ToolTip = newTooltip;
                if (!string.IsNullOrEmpty(newTooltip))
                {
                    o.mHelpElement.Visibility = Visibility.Visible;
                }
            }

            // Quando AssociatedDefaultControl = true, il valore del ToolTip risulta passato sia in ToolTipChanged che in OnToolTipPropertyCoerce
            // Poiché in ToolTipChanged, il valore viene impostato ma verrà rifiutato (output con null) in favore di questa "istanza" qui sotto,
            // viene richiamato il Coerce. In questo modo, utlizzando la coppia DP ToolTipPropertyKey/ToolTipProperty, evito il blocco del "solo set", che
            // accadrebbe se associassi il nuovo ToolTip a HelpElement.ToolTip senza restituirlo. 
            // In pratica, altrimenti il proprio ToolTip impostato, non verrebbe rilasciato nel momento in cui viene sostituito nello stesso controllo 
            // "TextBox" da HelpElement.ToolTip con "base.ToolTip = help". Il Binding qui passato, risulterà comunque sempre corretto, così come il "get" su ToolTip.
            return null;
        }

        List<MessageItem> IControlBinding.Errors
        {
            get
            {
                return mErrors;
            }
        }


        bool mOverrideIsReadOnly = false;
        /// <summary>
        /// Ersatz Attribute
        /// </summary>
        bool IControlBinding.OverrideIsReadOnly
        {
            get
            {
                return mOverrideIsReadOnly;
            }
            set
            {
                mOverrideIsReadOnly = value;
                CoerceValue(TextBoxBase.IsReadOnlyProperty);
                EnsureVisualState();
            }
        }

        bool mOverrideIsRequired = false;
        /// <summary>
        /// Ersatz Attribute
        /// </summary>
        bool IControlBinding.OverrideIsRequired
        {
            get
            {
                return mOverrideIsRequired;
            }
            set
            {
                mOverrideIsRequired = value;

                if (IsRequired != value)
                {
                    IsRequired = value;
                }
            }
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// The descriptor is unsubscribed before the property is cleared, and the resulting change
        /// callback only repeats that unsubscription. Handlers and bindings are removed, parts and
        /// behaviour released and fields nulled. Clearing Template drops the visual tree, so
        /// members that need template parts become no-ops, and Errors returns null afterwards.
        /// </summary>
        protected virtual void Dispose()
        {
            mScrollChangedExternalCallback = null;
            if (mErrors != null)
            {
                mErrors.Clear();
            }
            mErrors = null;

            if (ControlDescriptor != null)
            {
                ControlDescriptor.PropertyChanged -= TextboxBase_ControlDescriptor_PropertyChanged;
            }
            ControlDescriptor = null;

            Pellarex.EstroAF.WPF.Core.ContextMenu cm = this.ContextMenu as Core.ContextMenu;
            if (cm != null)
            {
                cm.Dispose();
            }

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);

            if (mPartBorder != null)
            {
                mPartBorder.Dispose();
            }

            if (mBehaviour != null)
            {
                mBehaviour.FormatText -= FormatText;
                mBehaviour.PropertyChanged -= mBehaviour_PropertyChanged;

                IDisposable id = mBehaviour as IDisposable;
                if (id != null)
                {
                    id.Dispose();
                }
            }

            if (mHelpElement != null)
            {
                mHelpElement.Dispose();
            }
            mHelpElement = null;

            mPartMainContainer = null;
            mDescriptionElement =  null;
            mPartContentHost =  null;
            mPartBorder =  null;
            mHelpElement =  null;
            mHostParent = null;

            Template = null;
        }

        /// <summary>
        /// Gives access to the explicitly implemented IControlBinding members from inside the
        /// class.
        /// </summary>
        protected IControlBinding iThis
        {
            get
            {
                return this;
            }
        }

        private static void OnIsEnabledPropertyChanged(DependencyObject control, DependencyPropertyChangedEventArgs arg)
        {
            ((TextboxBase)control).EnsureVisualState();
        }

        // Serve per la ToolTipPlaceHolder...
        string IControlBinding.ToolTip
        {
            // Both accessors run synchronously on the UI thread. Setting goes through
            // OnToolTipPropertyCoerce, and because the coerced value is null, reading back usually
            // yields null rather than the text set.
            get
            {
                return DispatcherExt.SafeInvoke(Dispatcher, () => { return ToolTip as string; }, CancellationToken);
            }
            set
            {
                DispatcherExt.SafeInvoke(Dispatcher, () => { this.ToolTip = value; }, CancellationToken);
            }
        }

        /// <summary>
        /// Passes the exception to the behaviour's message display and shows its message as the
        /// control's error, on the UI thread.
        /// </summary>
        protected void ExceptionHandler(Exception ex)
        {
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                mBehaviour.ShowMessage(ex);
                this.ErrorMessage = ex.Message;
            }, CancellationToken);
        }

        /// <summary>
        /// Replaces the markup value with the parent's and re-coerces IsReadOnly, so the inherited
        /// state takes effect at once.
        /// </summary>
        internal void InheritXAMLIsReadonly(bool parentXAMLIsReadonly)
        {
            XAMLIsReadOnly = parentXAMLIsReadonly;
            CoerceValue(TextBoxBase.IsReadOnlyProperty);
            EnsureVisualState();
        }

        protected virtual void OnIsReadOnlyChanged()
        {

        }

        private Action<double> mScrollChangedExternalCallback = null;

        /// <summary>
        /// Only works after the template is applied; before that the call is ignored. Any earlier
        /// listener is always detached first, so at most one callback is active, and passing null
        /// just unsubscribes.
        /// </summary>
        internal void ListenScrollChanged(Action<double> callback)
        {
            if (mPartContentHost != null)
            {
                mScrollChangedExternalCallback = null;
                mPartContentHost.ScrollChanged -= ExternalCallback_ScrollChanged;
                if (callback != null)
                {
                    mPartContentHost.ScrollChanged += ExternalCallback_ScrollChanged;
                    mScrollChangedExternalCallback = callback;
                }
            }
        }

        /// <summary>
        /// Passes only the change in content height, e.g. 16 when wrapped text grows by one
        /// 16-pixel line.
        /// </summary>
        private void ExternalCallback_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (mScrollChangedExternalCallback != null)
            {
                mScrollChangedExternalCallback(e.ExtentHeightChange);
            }
        }

        #region Proprietà e Metodi per Designer XAML
        /// <summary>
        /// The designer asks through the interface, and subclasses extend the list through
        /// OnGetDesignProperties.
        /// </summary>
        List<string> IControlDesign.GetDesignProperties()
        {
            return OnGetDesignProperties();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Field { get; set; }

        private string mProperty;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Property
        {
            get { return mProperty; }
            // Outside the designer, each change rebinds DataPropertyName to "Entity." plus the
            // property, or "Entity.<Slave>.<Property>" when Slave is set. Example: Property "Code"
            // with Slave "Owner" binds "Entity.Owner.Code".
            set
            {
                if (mProperty != value)
                {
                    mProperty = value;
                    if (!WpfUtility.IsDesignMode(this))
                    {
                        if (string.IsNullOrEmpty(Slave))
                        {
                            SetBinding(iThis.DataPropertyName, new Binding("Entity." + mProperty));
                        }
                        else
                        {
                            SetBinding(iThis.DataPropertyName, new Binding("Entity." + mSlave + "." + mProperty));
                        }
                    }
                }
            }
        }

        private string mSlave { get; set; }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Slave
        {
            get { return mSlave; }
            // Rebinds only when Property is already set; otherwise the Property setter builds the
            // path later.
            set
            {
                if (mSlave != value)
                {
                    mSlave = value;
                    if (!WpfUtility.IsDesignMode(this))
                    {
                        if (!string.IsNullOrEmpty(mProperty))
                        {
                            SetBinding(iThis.DataPropertyName, new Binding("Entity." + mSlave + "." + mProperty));
                        }
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IsExtensionDesignEnum IsExtension { get; set; }

        /// <summary>
        /// The SDK editor offers Property, while other designers offer Field and IsExtension
        /// instead; the other entries are shared.
        /// </summary>
        protected virtual List<string> OnGetDesignProperties()
        {
            if (EstroAFDesignerContext.Current.IsEditorSDK)
            {
                return new List<string>(new string[] { "Property", "Height", "Width", "Description", "ControlDescriptorName", "Margin", "HorizontalAlignment", "VerticalAlignment", "Slave" });
            }
            else
            {
                return new List<string>(new string[] { "Field", "Height", "Width", "Description", "ControlDescriptorName", "IsExtension", "Margin", "HorizontalAlignment", "VerticalAlignment", "Slave" });
            }
        }
        #endregion

        /// <summary>
        ///   Ersatz lineare di componente PreviewKeyDown. 
        ///   Simula la pressione, il rilascio e la relativa gestione degli eventi di un determinato tasto.
        /// </summary>
        /// <param name = "keyboard">Device keyboard cow uses (es. Keyboard.PrimaryDevice)</param>
        /// <param name = "inputSource">Current window (es.this) as PresentationSource</param>
        /// <param name = "key">Key pressed</param>
        protected void SimulateKeyPress(KeyboardDevice keyboard, PresentationSource inputSource, Key key)
        {
            RaiseKeyboardEvent(Keyboard.PreviewKeyDownEvent);
            RaiseKeyboardEvent(Keyboard.KeyDownEvent);

            RaiseKeyboardEvent(Keyboard.PreviewKeyUpEvent);
            RaiseKeyboardEvent(Keyboard.KeyUpEvent);

            void RaiseKeyboardEvent(RoutedEvent routedEvent)
            {
                KeyEventArgs args = new KeyEventArgs(keyboard, inputSource, 0, key);
                args.RoutedEvent = routedEvent;
                RaiseEvent(args);
            }
        }
    }
}
