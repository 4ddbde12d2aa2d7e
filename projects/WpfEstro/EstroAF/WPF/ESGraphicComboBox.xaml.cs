/*
 * Turns a WPF ListBox into an image drop-down: the selected GraphicComboItem's picture is shown in
 * the closed control, and the items open in a templated popup driven by a toggle button, keys and
 * mouse handlers. The selection is mirrored in both directions between DataValue, SelectedValue,
 * SelectedItem and the EnumCollection's own selection, through dependency-property callbacks and
 * weak property-change events. A ControlDescriptor is applied only after IControlBinding flags
 * data binding as initialized. It then drives the lock state, the description, enabled state,
 * colors, and per-item hidden and read-only lists. Visual state is rebuilt from XAML brushes or
 * theme resources on focus, enabled and template changes, mostly posted to the dispatcher with the
 * container's cancellation token. When hosted in an ESGrid, typing and clicking first ask the
 * grid's current cell for permission to edit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;

using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;
using Pellarex.EstroAF.WPF.Core;
using Image = System.Windows.Controls.Image;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Derives from ListBox rather than ComboBox, so popup, toggle, keyboard and mouse drop-down
    /// behaviour is implemented by hand in this class, with SelectionMode coerced to Single.
    /// </summary>
    public class ESGraphicComboBox
        : ListBox, IControlBinding
        , IDisposable, INotifyPropertyChanged, IWeakEventListener
    {
        #region Fields

        /// <summary>
        /// Template parts are looked up by name in OnApplyTemplate and stay null until a template
        /// is applied.
        /// </summary>
        private Popup mPartPopup;
        private Panel mPartItemsPresenter;
        protected InnerToggleButton mPartDropDownButton;
        protected Image mPartSelectedImage;
        protected Core.Border mPartBorder;
        protected TextBlock mDescriptionElement;
        protected System.Windows.Controls.Border mPartPopupBorder;
        protected string mAutoProperty;
        protected ToolTipPlaceholder mHelpElement;
        /// <summary>
        /// Created in the constructor; after the template is applied it supplies the container
        /// settings that feed CancellationToken, and it is used to show caught exceptions as
        /// messages.
        /// </summary>
        protected ControlBehaviours.ComboBoxBehaviour mBehaviour;

        /// <summary>
        /// Brushes captured in OnInitialized after XAML has set them; the constructor nulls the
        /// control's own brushes first, so each is either an explicit XAML value or null, and null
        /// means the theme resource is used.
        /// </summary>
        protected Brush mXamlBackground;
        protected Brush mXamlBorderBrush;
        protected Brush mXamlForeground;
        protected Brush mBorderBackground;
        protected Brush mXamlDescriptionForeground;
        /// <summary>
        /// Obtained from mBehaviour in OnApplyTemplate; until then CancellationToken falls back to
        /// CancellationToken.None.
        /// </summary>
        protected Pellarex.EstroAF.Core.ContainerSettings mContainerSettings;
        /// <summary>
        /// Zero until OnInitialized, which replaces zero with ComboBox's default MaxDropDownHeight;
        /// EnsureIsDropDownOpened applies it as the popup border's MaxHeight on every opening.
        /// </summary>
        private double mMaxDropDownHeight;
        /// <summary>
        /// Warnings gathered by CheckBindingProperties and exposed through IControlBinding.Errors;
        /// Dispose clears the list and sets the field to null.
        /// </summary>
        protected List<MessageItem> mErrors;
        /// <summary>
        /// Refers to the same PART_SelectedItem element as mPartSelectedImage; EnsureVisualState
        /// uses this reference only to hide the image while the control is disabled.
        /// </summary>
        protected Image mPartSelectedItem;
        protected object mConverterParameter;
        /// <summary>
        /// Non-null when the control is hosted; Hosted is derived from it, and a host that is an
        /// ESGrid changes validation, popup closing and input handling.
        /// </summary>
        private Control mHostParent;
        #endregion

        #region Constructors
        /// <summary>
        /// Registers the control's own dependency properties and overrides ListBox and Selector
        /// metadata, so that selection, items source, enabled state and tooltip all pass through
        /// this class's callbacks.
        /// </summary>
        static ESGraphicComboBox()
        {
            // The default is a boxed int 0 and the binding is two-way by default. The change
            // callback pushes the value into SelectedValue, whose own callback writes an integer
            // back only when it differs, so the two properties converge.
            DataValueProperty = 
                DependencyProperty.Register("DataValue", typeof(ValueType), typeof(ESGraphicComboBox),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDataValuePropertyChanged));

            // The coercion returns the value unchanged; the change callback attaches to a new
            // descriptor only once data binding is initialized, and otherwise
            // OnIsDataBindingInitializedChanged attaches later.
            ControlDescriptorProperty =
                DependencyProperty.Register("ControlDescriptor", typeof(ControlDescriptor),
                typeof(ESGraphicComboBox), new FrameworkPropertyMetadata(null, OnControlDescriptorChanged, OnControlDescriptorCoerce));

            IsDropDownOpenProperty =
                DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(ESGraphicComboBox), new FrameworkPropertyMetadata(false, OnIsDropDownOpenPropertyChanged));

            // The callback stores the brush and reapplies foregrounds, so clearing the property
            // makes the description fall back to the theme's FontColor.
            DescriptionForegroundProperty =
                DependencyProperty.Register("DescriptionForeground", typeof(Brush), typeof(ESGraphicComboBox), new UIPropertyMetadata(null,
                (DependencyObject o, DependencyPropertyChangedEventArgs e) => 
                {
                    (o as ESGraphicComboBox).mXamlDescriptionForeground = e.NewValue as Brush;
                    (o as ESGraphicComboBox).EnsureForeground();
                }
                ));

            EnumNameProperty =
                DependencyProperty.Register("EnumName", typeof(string),
                typeof(ESGraphicComboBox), new PropertyMetadata(null));

            Type t = typeof(ESGraphicComboBox);
            DefaultStyleKeyProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(t));
            // Coercion keeps an EnumCollection<GraphicComboItem> as is, converts a
            // ReadOnlyObservableCollection<XmlNode> into one, and turns any other value into null.
            ItemsControl.ItemsSourceProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(null, OnItemsSourcePropertyChanged, OnItemSourcePropertyCoerce));
            // SelectedValue defaults to 0, and its coercion turns null into 0, so
            // OnItemsSourcePropertyChanged can always convert it to an int.
            Selector.SelectedValueProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(0, OnSelectedValuePropertyChanged, OnSelectedValuePropertyCoerce));
            // The coercion ignores the requested value and always returns Single.
            ListBox.SelectionModeProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(SelectionMode.Single, null, OnSelectionModePropertyCoerce));
            // With this path, SelectedValue is the Value property of the selected
            // GraphicComboItem.
            Selector.SelectedValuePathProperty.OverrideMetadata(t, new FrameworkPropertyMetadata("Value"));
            Selector.SelectedItemProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(null, OnSelecteItemPropertyChanged));
            UIElement.IsEnabledProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(UIElement.IsEnabledProperty.DefaultMetadata.DefaultValue, OnIsEnabledPropertyChanged));
            // The ToolTip coercion always returns null, so the ListBox shows no tooltip of its
            // own; the text goes to the help element instead.
            FrameworkElement.ToolTipProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(FrameworkElement.ToolTipProperty.DefaultMetadata.DefaultValue, null, OnToolTipPropertyCoerce));
        }

        /// <summary>
        /// Outside design mode, wires Alt+Down and Alt+Up to a private command, blocks focus from
        /// leaving item containers, and listens weakly to the container generator's status.
        /// </summary>
        public ESGraphicComboBox()
        {
            mErrors = new List<MessageItem>();

            // In design mode the right padding leaves room for the drop-down button, and no
            // command or listener is attached.
            if (WpfUtility.IsDesignMode(this))
            {
                this.Padding = new Thickness(6, 1, 25, 1);
            }
            else
            {
                // One command carries both gestures; comBind_Executed tells them apart by reading
                // which arrow key is currently down.
                RoutedUICommand rrc = new RoutedUICommand();
                rrc.InputGestures.Add(new KeyGesture(Key.Down, ModifierKeys.Alt));
                rrc.InputGestures.Add(new KeyGesture(Key.Up, ModifierKeys.Alt));

                CommandBinding comBind = new CommandBinding();
                comBind.Command = rrc;
                comBind.CanExecute += comBind_CanExecute;
                comBind.Executed += comBind_Executed;

                CommandBindings.Add(comBind);

                this.PreviewLostKeyboardFocus += new KeyboardFocusChangedEventHandler(ESGraphicComboBox_PreviewLostKeyboardFocus);

                // The weak listener lands in ReceiveWeakEvent, which reapplies the hidden and
                // read-only item states each time the containers finish generating.
                StatusChangedEventManager.AddListener(ItemContainerGenerator, this);
            }

            mBehaviour = new ControlBehaviours.ComboBoxBehaviour();
            // Nulled so that OnInitialized captures only brushes set explicitly in XAML; null
            // brushes later fall back to theme resources.
            this.Background = null;
            this.BorderBrush = null;
            this.Foreground = null;
        }

        #endregion

        #region Properties
        /// <summary>
        /// LostFocus by default, but the UpdateSourceTrigger property reports Explicit while
        /// hosted, so the host decides when the source updates.
        /// </summary>
        private UpdateSourceTrigger mUpdateSourceTrigger = UpdateSourceTrigger.LostFocus;

        /// <summary>
        /// The property the auto binding targets; Validate looks up the binding expression on it
        /// and calls UpdateSource.
        /// </summary>
        protected DependencyProperty mDataPropertyName = DataValueProperty;

        protected IValueConverter mConverter = new ESCollectionListConverter();
        private bool mIsErrorBoxEnabled = true;

        /// <summary>
        /// Holds IsReadOnly as it stood at OnInitialized, that is, the XAML value. Without a
        /// descriptor the IsReadOnly setter ORs it into IsLocked, so a XAML read-only flag keeps
        /// the control locked.
        /// </summary>
        protected bool XAMLIsReadOnly { get; set; }

        /// <summary>
        /// Passed to every dispatcher call so that queued UI work can be cancelled through the
        /// container settings.
        /// </summary>
        protected CancellationToken CancellationToken
        {
            get
            {
                if (mContainerSettings != null)
                    return mContainerSettings.CancellationToken;

                return CancellationToken.None;
            }
        }

        public double MaxDropDownHeight
        {
            get { return mMaxDropDownHeight; }
            set
            {
                // Raises PropertyChanged only on an actual change; OnInitialized writes the field
                // directly and raises nothing.
                if (mMaxDropDownHeight != value)
                {
                    mMaxDropDownHeight = value;
                    RaiseNotifyPropertyChanged("MaxDropDownHeight");
                }
            }
        }

        #endregion

        #region Protected methods
        /// <summary>
        /// Inizializza la combo
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitialized(EventArgs e)
        {
            // Read after XAML has assigned its values; theme brushes are later applied to template
            // parts, never to these properties, so the captured values stay the XAML ones.
            mXamlBackground = Background;
            mXamlBorderBrush = BorderBrush;
            mXamlForeground = Foreground;
            mXamlDescriptionForeground = DescriptionForeground;

            base.OnInitialized(e);

            InitResources();

            // Must come after XAML parsing and before CheckBindingProperties, which compares it
            // against a bound ControlDescriptor.
            XAMLIsReadOnly = IsReadOnly;

            if (!string.IsNullOrEmpty(LicenseGroup) && !WpfUtility.IsDesignMode(this))
                WpfUtility.CheckLicenseGroup(this, LicenseGroup);

            // Binding conflicts are checked when debug alerts are not ignored, and always in
            // design mode.
            if (!DebugSettings.IgnoreDebugAlert)
                CheckBindingProperties();

            if (WpfUtility.IsDesignMode(this))
                CheckBindingProperties();

            // Zero means no value was set, so the popup takes ComboBox's standard maximum height.
            if (MaxDropDownHeight == 0)
                mMaxDropDownHeight = (double)ComboBox.MaxDropDownHeightProperty.DefaultMetadata.DefaultValue;

            if (ItemContainerStyle == null)
                ItemContainerStyle = WpfUtility.SafeFindResource<Style>(this, "ESGraphicComboBox.ItemContainerStyle", false);
        }

        /// <summary>
        /// Acts only when ControlDescriptor is data-bound. The descriptor then also controls
        /// read-only and required state, so XAML values for those are recorded as warnings, with
        /// Description as the format argument. Subclasses add their own checks through
        /// OnCheckBindingProperties.
        /// </summary>
        private void CheckBindingProperties()
        {
            if (BindingOperations.GetBinding(this, ControlDescriptorProperty) != null)
            {
                if (XAMLIsReadOnly)
                    mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Warning, Description));

                if (IsRequired)
                    mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsRequired che ControlDescriptor assegnate", -1, MessageType.Warning, Description));

                OnCheckBindingProperties();
            }
        }

        protected virtual void OnCheckBindingProperties()
        {
        }

        /// <summary>
        /// Replaces the item container style only when it is unset or still the system default, so
        /// a style given by the user is kept.
        /// </summary>
        private void InitResources()
        {
            if (WpfUtility.IsSystemDefaultOrNull(this, ItemsControl.ItemContainerStyleProperty))
                ItemContainerStyle = WpfUtility.SafeFindResource<Style>(this, "ESGraphicComboBox.ItemContainerStyle", false);
        }

        /// <summary>
        /// Posted to the dispatcher: reloads the container style, recomputes the visual state and
        /// rebuilds every item's image URI for the new theme name.
        /// </summary>
        private void WpfThemeManager_ThemeChanged(object sender, EventArgs e)
        {
            this.Dispatcher.SafeBeginInvoke(() =>
                {
                    InitResources();

                    EnsureVisualState();
                    EnsureGraphicComboItems();
                }, CancellationToken);
        }

        /// <summary>
        /// For an EnumCollection source, rebuilds each item's ImageUri from its assembly, image
        /// name and current theme name; other sources skip straight to the selected-image refresh.
        /// </summary>
        private void EnsureGraphicComboItems()
        {
            EnumCollection<GraphicComboItem> cd = ItemsSource as EnumCollection<GraphicComboItem>;
            if (cd != null)
            {
                foreach (GraphicComboItem item in cd)
                {
                    item.ImageUri = BuilderUtil.GetUri(item.ImageAssembly, item.ImageName, ControlTheme.Instance.ThemeName); ;
                }
            }
            EnsureSelectedItem();
        }

        /// <summary>
        /// When focus is about to leave a ListBoxItem whose data item belongs to the current
        /// collection, the event is marked handled, which keeps keyboard focus on that item.
        /// </summary>
        private void ESGraphicComboBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.OriginalSource != null && (e.OriginalSource is System.Windows.Controls.ListBoxItem))
            {
                GraphicComboItem item = (e.OriginalSource as System.Windows.Controls.ListBoxItem).DataContext as GraphicComboItem;
                EnumCollection<GraphicComboItem> cd = ItemsSource as EnumCollection<GraphicComboItem>;
                if (cd.Count > 0)
                {
                    if (cd.Contains(item))
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        #endregion

        #region Public methods

        #region Auto Binding
        /// <summary>
        /// Proprietà automatica del documento corrente a cui questo controllo è bindato.
        /// Set a livello interno dal designer
        /// </summary>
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

        /// <summary>
        /// Proprietà dipendency property a cui improntare il binding
        /// </summary>
        public DependencyProperty DataPropertyName
        {
            get
            {
                return mDataPropertyName;
            }
        }

        public IValueConverter Converter
        {
            get
            {
                return this.mConverter;
            }
            set
            {
                this.mConverter = value;
            }
        }

        public object ConverterParameter { get { return mConverterParameter; } }

        public UpdateSourceTrigger UpdateSourceTrigger
        {
            get
            {
                // Hosted controls report Explicit; Validate then pushes the value itself.
                if (Hosted)
                    return UpdateSourceTrigger.Explicit;

                return mUpdateSourceTrigger;
            }
        }
        #endregion

        #region Error

        private string mErrorMessage = string.Empty;
        /// <summary>
        /// On a change, raises PropertyChanged and posts EnsureErrorVisibility, so the border
        /// updates after the current work. Each DataValue change resets the message to empty.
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
                    RaiseNotifyPropertyChanged("ErrorMessage");
                    this.Dispatcher.SafeBeginInvoke(() =>
                    {
                        EnsureErrorVisibility();
                    }, CancellationToken);
                }
            }
        }

        /// <summary>
        /// Does nothing once the error box is disabled or before the template supplies the border.
        /// An empty message first hides an open error, then the text is copied to the border.
        /// </summary>
        private void EnsureErrorVisibility()
        {
            if (mIsErrorBoxEnabled && mPartBorder != null)
            {
                if (mPartBorder.IsErrorVisible && string.IsNullOrEmpty(ErrorMessage))
                    mPartBorder.HideError();

                mPartBorder.ErrorMessage = ErrorMessage;
            }
        }
        #endregion

        #region Hosted
        /// <summary>
        /// Indica se il renderer è hostato
        /// </summary>
        public bool Hosted { get { return HostParent != null; } }

        /// <summary>
        /// Il parent del controllo in caso di hosting
        /// </summary>
        internal Control HostParent
        {
            get { return mHostParent; }
            set { mHostParent = value; }
        }

        /// <summary>
        /// When true, HostBeforeDataEdit skips the grid cell's edit check and proceeds at once.
        /// </summary>
        internal bool InsideFilterBar { get; set; }
        #endregion

        #region DataValue
        /// <summary>
        /// Typed as ValueType and stored boxed; the default is int 0.
        /// </summary>
        public ValueType DataValue
        {
            get { return (ValueType)GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }

        public static readonly DependencyProperty DataValueProperty;

        /// <summary>
        /// Mirrors into SelectedValue and clears the error. For example, DataValue 3 sets
        /// SelectedValue 3; SelectedValue's callback then finds DataValue already 3 and does not
        /// set it again, which ends the round trip.
        /// </summary>
        private static void OnDataValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.SetValue(Selector.SelectedValueProperty, e.NewValue);
            (d as ESGraphicComboBox).ErrorMessage = string.Empty;
        }
        #endregion

        #region Description
        private string mDescription = string.Empty;
        /// <summary>
        /// Setting the text refreshes the description element, which is collapsed while the text is
        /// empty.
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
        #endregion

        #region IsReadOnly
        private bool mIsReadOnly;
        /// <summary>
        /// Without a descriptor, the value, ORed with the XAML flag, becomes IsLocked first. The
        /// effective state is then IsLocked or IsBrowsing, so with a descriptor the value passed in
        /// is not used. Example: XAML read-only, later set to false: IsLocked stays true, so
        /// IsReadOnly stays true.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return mIsReadOnly;
            }
            set
            {
                if (mIsReadOnly != value)
                {
                    bool readOnly = value;

                    // Runs synchronously on the dispatcher. IsLocked's setter calls back into this
                    // setter when the lock changes, and that inner call settles the field before
                    // this outer call recomputes it.
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        if (ControlDescriptor == null)
                            IsLocked = readOnly || XAMLIsReadOnly;

                        readOnly = IsLocked || IsBrowsing;
                        mIsReadOnly = readOnly;

                        this.EnsureForeground();
                    }, CancellationToken);
                }

            }
        }
        #endregion

        #region ControDescriptor
        public ControlDescriptor ControlDescriptor
        {
            get { return (ControlDescriptor)GetValue(ControlDescriptorProperty); }
            set { SetValue(ControlDescriptorProperty, value); }
        }

        public static readonly DependencyProperty ControlDescriptorProperty;

        /// <summary>
        /// Leaves the value unchanged whether or not it is null.
        /// </summary>
        private static object OnControlDescriptorCoerce(DependencyObject d, object value)
        {
            if (value != null)
                return value;

            return value;
        }
        /// <summary>
        /// A new descriptor is applied here only if data binding is already initialized; otherwise
        /// OnIsDataBindingInitializedChanged applies it later.
        /// </summary>
        private static void OnControlDescriptorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESGraphicComboBox combo = d as ESGraphicComboBox;

            if (e.NewValue != null && combo.mIsDataBindingInitialized)
            {
                combo.EnsureControlDescriptor();
            }

            // Detaches from the old descriptor when the property is replaced or cleared.
            if (e.OldValue != null)
            {
                EnumControlDescriptorBase<GraphicComboItem> cd = e.OldValue as EnumControlDescriptorBase<GraphicComboItem>;

                if (cd != null && !WpfUtility.IsDesignMode(combo))
                {
                    ((ControlDescriptor)cd).PropertyChanged -= combo.ESGraphicComboBox_ControlDescriptor_PropertyChanged;
                    cd.ReadonlyValues.ListChanged -= combo.ReadOnly_ListChanged;
                    cd.HiddenValues.ListChanged -= combo.Hidden_ListChanged;
                }
            }
        }

        /// <summary>
        /// Applies descriptor state in order: the lock from its IsReadOnly, then the script values
        /// for description, visibility, fore color and back color. It then subscribes to the
        /// descriptor's changes and, for a GraphicComboItem descriptor outside design mode, to its
        /// item lists. It also brings the items' visibility and read-only flags up to date.
        /// </summary>
        private void EnsureControlDescriptor()
        {
            if (ControlDescriptor != null && mIsDataBindingInitialized)
            {
                // The IsLocked setter also writes this value back to the descriptor's IsReadOnly,
                // with the same value.
                this.IsLocked = ControlDescriptor.IsReadOnly;
                ITrustedSetterDescriptor cd = ControlDescriptor;

                string s = cd.Get("Script@Description") as string;
                if (s != null)
                    Description = s;

                // Only a bool false is applied here: it disables the control and rechecks the
                // license group. A true value leaves IsEnabled as it is.
                object oRes = cd.Get("Script@IsVisible");
                if (oRes is bool)
                {
                    bool bRes = (bool)oRes;
                    if (bRes == false)
                    {
                        this.IsEnabled = bRes;
                        if (!string.IsNullOrEmpty(LicenseGroup))
                            WpfUtility.CheckLicenseGroup(this, LicenseGroup);
                    }
                }
                // The color strings are only tested for presence here; EnsureForeground and
                // EnsureVisualState read and convert them.
                if (cd.Get("Script@ForeColor") is string)
                    this.EnsureForeground();

                if (cd.Get("Script@BackColor") is string)
                    this.EnsureVisualState();

                ControlDescriptor.PropertyChanged += ESGraphicComboBox_ControlDescriptor_PropertyChanged;

                EnumControlDescriptorBase<GraphicComboItem> cdb = ControlDescriptor as EnumControlDescriptorBase<GraphicComboItem>;

                if (cdb != null && !WpfUtility.IsDesignMode(this))
                {
                    cdb.ReadonlyValues.ListChanged += ReadOnly_ListChanged;
                    cdb.HiddenValues.ListChanged += Hidden_ListChanged;
                    EnsureHiddenValues();
                    EnsureReadonlyValues();
                }
            }
        }

        /// <summary>
        /// Posted at Background priority, so it runs after pending higher-priority dispatcher work.
        /// Each case re-reads the current value from the descriptor instead of trusting the event.
        /// Unlike EnsureControlDescriptor, Script@IsVisible applies both true and false here.
        /// </summary>
        private void ESGraphicComboBox_ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                switch (e.PropertyName)
                {
                    case "IsReadOnly":
                        this.IsLocked = ControlDescriptor.IsReadOnly;
                        return;
                    case "Script@Description":
                        Description = (string)((ITrustedSetterDescriptor)ControlDescriptor).Get("Script@Description");
                        return;
                    case "Script@IsVisible":
                        this.IsEnabled = (bool)((ITrustedSetterDescriptor)ControlDescriptor).Get("Script@IsVisible");
                        if (!string.IsNullOrEmpty(LicenseGroup))
                            WpfUtility.CheckLicenseGroup(this, LicenseGroup);
                        return;
                    case "Script@ForeColor":
                        this.EnsureForeground();
                        break;
                    case "Script@BackColor":
                        this.EnsureVisualState();
                        return;
                }

            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Finds the item whose Id matches the changed entry. A Deleted state sets the item's
        /// IsVisible to false and collapses its container; an Added state sets it to true and makes
        /// the container visible. Nothing happens when the source is not an EnumCollection or no Id
        /// matches.
        /// </summary>
        private void Hidden_ListChanged(object sender, ListChangedEventArg<string> e)
        {
            string id = e.Item;
            EnumCollection<GraphicComboItem> ecs = ItemsSource as EnumCollection<GraphicComboItem>;

            if (ecs == null)
                return;

            GraphicComboItem item = ecs.FirstOrDefault(a => a.Id == id);

            if (item != null)
            {
                switch (e.State)
                {
                    case ItemState.Deleted:
                        ((IEnumItem)item).Set("IsVisible", false);
                        break;
                    case ItemState.Added:
                        ((IEnumItem)item).Set("IsVisible", true);
                        break;
                }

                // Container changes run synchronously on the dispatcher. If generation has not
                // started, containers do not exist yet, so a one-shot StatusChanged handler waits
                // for ContainersGenerated, unsubscribes itself and then applies the change.
                this.Dispatcher.SafeInvoke(() =>
                {
                    Action<GraphicComboItem> innerHiddenChanged = delegate (GraphicComboItem cboItem)
                    {
                        ListBoxItem lbItem = ItemContainerGenerator.ContainerFromItem(cboItem) as ListBoxItem;

                        switch (e.State)
                        {
                            case ItemState.Deleted:
                                {
                                    if (lbItem != null)
                                    {
                                        lbItem.Visibility = Visibility.Collapsed;
                                    }
                                }
                                break;
                            case ItemState.Added:
                                {
                                    if (lbItem != null)
                                        lbItem.Visibility = Visibility.Visible;
                                }
                                break;
                        }
                    };


                    if (ItemContainerGenerator.Status == GeneratorStatus.NotStarted)
                    {
                        EventHandler innerItemContainerGenerator_StatusChanged = null;

                        innerItemContainerGenerator_StatusChanged = (object obj, EventArgs ev) =>
                        {
                            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                ItemContainerGenerator.StatusChanged -= innerItemContainerGenerator_StatusChanged;

                                innerHiddenChanged(item);
                            }
                        };

                        ItemContainerGenerator.StatusChanged += innerItemContainerGenerator_StatusChanged;
                    }
                    else
                        innerHiddenChanged(item);
                }, CancellationToken);
            }
        }

        /// <summary>
        /// A Deleted state sets the matching item's IsReadOnly to true, and an Added state sets it
        /// to false. No container is touched; read-only items are filtered in the mouse handlers.
        /// </summary>
        private void ReadOnly_ListChanged(object sender, ListChangedEventArg<string> e)
        {
            string id = e.Item;
            EnumCollection<GraphicComboItem> ecs = ItemsSource as EnumCollection<GraphicComboItem>;

            if (ecs == null)
                return;

            var item = ecs.FirstOrDefault(a => a.Id == id);

            if (item != null)
            {
                switch (e.State)
                {
                    case ItemState.Deleted:
                        ((IEnumItem)item).Set("IsReadOnly", true);
                        break;
                    case ItemState.Added:
                        ((IEnumItem)item).Set("IsReadOnly", false);
                        break;
                }
            }
        }
        #endregion

        #region IsRequired
        private bool mIsRequired;
        /// <summary>
        /// The stored value is ORed with IControlBinding.OverrideIsRequired, so while the override
        /// is on the field stays true. The change test compares against the raw value passed in.
        /// </summary>
        public bool IsRequired
        {
            get
            {
                return mIsRequired;
            }
            set
            {
                if (mIsRequired != value)
                {
                    mIsRequired = value || iThis.OverrideIsRequired;
                    EnsureIsRequired();
                }
            }
        }

        /// <summary>
        /// Posted to the dispatcher: a required control shows its description in bold, otherwise in
        /// normal weight.
        /// </summary>
        private void EnsureIsRequired()
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                if (mDescriptionElement != null)
                {
                    FontWeight weight = FontWeights.Normal;
                    if (IsRequired)
                        weight = FontWeights.Bold;

                    mDescriptionElement.FontWeight = weight;
                }
            }, CancellationToken);
        }
        #endregion

        #region IsDropDownOpen
        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public static readonly DependencyProperty IsDropDownOpenProperty;

        /// <summary>
        /// Raises PropertyChanged, then, when opening with nothing selected, selects the first item
        /// of an EnumCollection source. Example: SelectedIndex -1 with three items sets
        /// items[0].IsSelected before the popup is synchronised.
        /// </summary>
        private static void OnIsDropDownOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESGraphicComboBox combo = (ESGraphicComboBox)d;

            combo.RaiseNotifyPropertyChanged("IsDropDownOpen");

            if ((bool)e.NewValue == true && combo.SelectedIndex == -1)
            {
                EnumCollection<GraphicComboItem> items = combo.ItemsSource as EnumCollection<GraphicComboItem>;

                if (items != null && items.Count > 0)
                {
                    items[0].IsSelected = true;
                }
            }

            combo.EnsureIsDropDownOpened();
        }
        #endregion

        #region IsBrowsing
        /// <summary>
        /// A change recomputes IsReadOnly as browsing ORed with the read-only override, then posts
        /// a foreground refresh.
        /// </summary>
        private bool mIsBrowsing = false;
        /// <summary>
        /// Indica se il controllo è in stato di browsing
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

                    this.Dispatcher.SafeBeginInvoke(() =>
                    {
                        this.EnsureForeground();
                    }, CancellationToken);
                }
            }
        }

        /// <summary>
        /// Posted to the dispatcher. The description uses the XAML brush or the theme's FontColor,
        /// at half opacity when read-only and not browsing. The border's inherited text color
        /// follows focus, and a non-empty Script@ForeColor string, such as a color name or #RRGGBB,
        /// overrides it through BrushConverter. Item containers and the subclass hook follow.
        /// </summary>
        private void EnsureForeground()
        {
            this.Dispatcher.SafeBeginInvoke(() =>
                {
                    if (mDescriptionElement != null)
                    {
                        mDescriptionElement.Foreground = mXamlDescriptionForeground ?? ControlTheme.ThemedResources.FontColor;
                        mDescriptionElement.Opacity = 1;
                        if (IsReadOnly && !IsBrowsing)
                            mDescriptionElement.Opacity = 0.5;
                    }

                    if (mPartBorder != null)
                    {
                        if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                            TextElement.SetForeground(mPartBorder, ControlTheme.ThemedResources.FontColorFocused);
                        else
                            TextElement.SetForeground(mPartBorder, ControlTheme.ThemedResources.FontColor);

                        ITrustedSetterDescriptor itsd = this.ControlDescriptor;
                        if (itsd != null)
                        {
                            string color = itsd.Get("Script@ForeColor") as string;
                            if (color != null && color != string.Empty)
                            {
                                BrushConverter bc = new BrushConverter();
                                TextElement.SetForeground(mPartBorder, (Brush)bc.ConvertFromString(color));
                            }
                        }
                    }

                    this.EnsureItemsForeground();
                    this.OnEnsureForeground();
                }, CancellationToken);
        }

        /// <summary>
        /// Each child of the items panel gets the XAML foreground or the theme's FontColor; every
        /// child is cast to Control.
        /// </summary>
        private void EnsureItemsForeground()
        {
            if (this.mPartItemsPresenter != null)
            {
                foreach (Control item in this.mPartItemsPresenter.Children)
                {
                    item.Foreground = this.mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                }
            }
        }

        /// <summary>
        /// Hooks called at the end of EnsureForeground and EnsureVisualState so that subclasses can
        /// restyle extra parts.
        /// </summary>
        protected virtual void OnEnsureForeground()
        {
        }

        protected virtual void OnEnsureVisualState()
        {
        }
        #endregion

        #region IsLocked
        private bool mIsLocked;
        /// <summary>
        /// Every set writes the value to the descriptor's IsReadOnly, synchronously on the
        /// dispatcher, even when it has not changed. Only an actual change updates the field and
        /// goes through IsReadOnly, whose setter combines the lock with IsBrowsing.
        /// </summary>
        internal bool IsLocked
        {
            get
            {
                return mIsLocked;
            }
            set
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    if (ControlDescriptor != null)
                        ControlDescriptor.IsReadOnly = value;
                }, CancellationToken);

                if (mIsLocked != value)
                {
                    mIsLocked = value;

                    IsReadOnly = value;
                }
            }
        }
        #endregion

        #region Validate
        /// <summary>
        /// Esegue la validazione del controllo. Se il controllo necessita di validazione deve inplementare la funzione
        /// e chiamare il parametro di callback con true se la validazione è passata, con false se fallita
        /// </summary>
        /// <param name="callback"></param>
        public void Validate(Action<bool> callback)
        {
            // Inside a grid cell, validation ends the cell's edit and reports success without
            // checking the selection.
            if (Hosted && HostParent is ESGrid)
            {
                ESGrid eg = (ESGrid)HostParent;
                if (eg != null && eg.CurrentCell != null)
                {
                    eg.CurrentCell.IsEditing = false;
                    callback(true);
                    return;
                }
            }

            // Elsewhere, a selection is required: the popup closes and the DataValue binding is
            // pushed to its source before success is reported. Example: SelectedIndex -1 gives
            // callback(false) and no source update.
            if (SelectedIndex >= 0)
            {
                BindingExpressionBase exp = BindingOperations.GetBindingExpressionBase(this, DataPropertyName);
                if (exp != null)
                {
                    this.IsDropDownOpen = false;
                    exp.UpdateSource();
                }

                callback(true);
            }
            else
                callback(false);
        }
        #endregion

        #region LicenseGroup
        /// <summary>
        /// Checked at once only after initialization; before that, OnInitialized performs the
        /// check.
        /// </summary>
        private string mLicenseGroup;

        /// <summary>
        /// Imposta il gruppo licenza a cui appartiene il controllo. Visibile solo
        /// se il gruppo è disponibile nella licenza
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
                    if (IsInitialized == true &&
                        !string.IsNullOrEmpty(value) &&
                        !WpfUtility.IsDesignMode(this))
                        WpfUtility.CheckLicenseGroup(this, value);
                }
            }
        }
        #endregion

        #region Hidden and Readonly Values
        /// <summary>
        /// Taken from the descriptor when it is an enum descriptor for GraphicComboItem or
        /// ComboItem; null otherwise, and the Ensure methods and ReceiveWeakEvent then skip their
        /// work.
        /// </summary>
        public Items.ItemList<string> HiddenValues
        {
            get
            {
                EnumControlDescriptorBase<GraphicComboItem> graphicDescriptor = ControlDescriptor as EnumControlDescriptorBase<GraphicComboItem>;
                if (graphicDescriptor != null)
                    return graphicDescriptor.HiddenValues;

                EnumControlDescriptorBase<ComboItem> comboDescriptor = ControlDescriptor as EnumControlDescriptorBase<ComboItem>;
                if (comboDescriptor != null)
                    return comboDescriptor.HiddenValues;

                return null;
            }
        }

        /// <summary>
        /// Only after data binding is initialized: each item's IsVisible becomes false when its Id
        /// is in HiddenValues and true otherwise.
        /// </summary>
        private void EnsureHiddenValues()
        {
            if (mIsDataBindingInitialized)
            {
                EnumCollection<GraphicComboItem> ecs = ItemsSource as EnumCollection<GraphicComboItem>;

                if (ecs != null && HiddenValues != null)
                {
                    foreach (GraphicComboItem item in ecs)
                    {
                        ((IEnumItem)item).Set("IsVisible", !HiddenValues.Contains(item.Id));
                    }
                }
            }
        }

        public Items.ItemList<string> ReadonlyValues
        {
            get
            {
                EnumControlDescriptorBase<GraphicComboItem> graphicDescriptor = ControlDescriptor as EnumControlDescriptorBase<GraphicComboItem>;
                if (graphicDescriptor != null)
                    return graphicDescriptor.ReadonlyValues;

                EnumControlDescriptorBase<ComboItem> comboDescriptor = ControlDescriptor as EnumControlDescriptorBase<ComboItem>;
                if (comboDescriptor != null)
                    return comboDescriptor.ReadonlyValues;

                return null;
            }
        }

        /// <summary>
        /// Only after data binding is initialized: each item's IsReadOnly becomes true exactly when
        /// its Id is in ReadonlyValues.
        /// </summary>
        private void EnsureReadonlyValues()
        {
            if (mIsDataBindingInitialized)
            {
                EnumCollection<GraphicComboItem> ecs = ItemsSource as EnumCollection<GraphicComboItem>;

                if (ecs != null && ReadonlyValues != null)
                {
                    foreach (GraphicComboItem item in ecs)
                    {
                        ((IEnumItem)item).Set("IsReadOnly", ReadonlyValues.Contains(item.Id));
                    }
                }
            }
        }
        #endregion

        #region DescriptionForeground
        public Brush DescriptionForeground
        {
            get { return (Brush)GetValue(DescriptionForegroundProperty); }
            set { SetValue(DescriptionForegroundProperty, value); }
        }

        public static readonly DependencyProperty DescriptionForegroundProperty;
        #endregion

        /// <summary>
        /// Both gestures share one command, so the handler reads the keyboard: Down held opens the
        /// drop-down and Up held closes it.
        /// </summary>
        void comBind_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.Down))
                this.IsDropDownOpen = true;
            if (Keyboard.IsKeyDown(Key.Up))
                this.IsDropDownOpen = false;
        }

        /// <summary>
        /// Disables both Alt gestures while the control is read-only.
        /// </summary>
        void comBind_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsReadOnly == false;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Parts are looked up before base.OnApplyTemplate, then the description, visual state and
        /// selected image are refreshed. Outside design mode, the command receiver is set on this
        /// control or on its host. The container settings, and with them the cancellation token,
        /// are fetched before any handler is attached.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartSelectedImage = Template.FindName("PART_SelectedItem", this) as Image;
            mPartDropDownButton = Template.FindName("PART_DropDownButton", this) as InnerToggleButton;
            mPartPopup = Template.FindName("PART_Popup", this) as Popup;
            mPartItemsPresenter = Template.FindName("PART_ItemsPresenter", this) as Panel;
            mHelpElement = Template.FindName("HelpElement", this) as ToolTipPlaceholder;
            mPartBorder = Template.FindName("PART_Border", this) as Core.Border;
            mDescriptionElement = Template.FindName("DescriptionElement", this) as TextBlock;
            mPartPopupBorder = Template.FindName("PART_PopupBorder", this) as System.Windows.Controls.Border;
            mPartSelectedItem = Template.FindName("PART_SelectedItem", this) as Image;

            base.OnApplyTemplate();

            EnsureDescription();
            EnsureVisualState();
            EnsureSelectedItem();

            if (!WpfUtility.IsDesignMode(this))
            {
                if (!Hosted)
                    WpfUtility.InitCommandReceiver(this, mBehaviour);
                else
                    WpfUtility.InitCommandReceiver(HostParent, mBehaviour);

                mContainerSettings = mBehaviour.GetContainerSettings();

                mPartPopup.LostKeyboardFocus += mPopup_LostKeyboardFocus;
                mPartPopup.LostFocus += mPopup_LostFocus;
                mPartPopup.PreviewMouseDown += new MouseButtonEventHandler(mPopup_PreviewMouseDown);
                mPartPopup.Opened += mPopup_Opened;
                mPartPopup.Closed += mPopup_Closed;

                // The toggle starts in step with IsDropDownOpen, and its Checked and Unchecked
                // events write back into that property.
                mPartDropDownButton.IsChecked = IsDropDownOpen;
                mPartDropDownButton.Checked += new RoutedEventHandler(mPartDropDownButton_CheckedOrUnchecked);
                mPartDropDownButton.Unchecked += new RoutedEventHandler(mPartDropDownButton_CheckedOrUnchecked);
                mPartDropDownButton.ParentFocusableElement = this;

                // Moving the window closes the drop-down, and clicks elsewhere in the window can
                // close it too. No window handler is attached when the control is not yet in a
                // window.
                Window win = Window.GetWindow(this);
                if (win != null)
                {
                    win.LocationChanged += root_LocationChanged;
                    win.PreviewMouseDown += new MouseButtonEventHandler(root_PreviewMouseDown);
                }

                EnsureErrorVisibility();
                if (mPartBorder != null)
                {
                    mPartBorder.CancellationToken = CancellationToken;
                    if (mIsErrorBoxEnabled)
                    {
                        mPartBorder.EnsureVisualState();
                    }
                    mPartBorder.Hosted = this.Hosted;
                    mPartBorder.IsEnabled = mIsErrorBoxEnabled;

                    // A tooltip coerced before the help element existed is assigned again now,
                    // which lets the coercion reach the help element.
                    if (!string.IsNullOrEmpty(mPendingTooltip))
                    {
                        ToolTip = mPendingTooltip;
                        mPendingTooltip = string.Empty;
                    }
                }

                // Builds the items from the named enum. Each ImageQualifiedName is split on commas
                // into an image name and an assembly; for example "Icon.png, Images" gives
                // ImageName "Icon.png" and ImageAssembly "Images". Assigning ItemsSource runs the
                // coercion and change callbacks.
                if (!string.IsNullOrEmpty(this.EnumName) && !WpfUtility.IsDesignMode(this))
                {
                    List<EnumEntry> enums = EnumHelper.GetEnums(this.EnumName);
                    EnumCollection<GraphicComboItem> items = new EnumCollection<GraphicComboItem>();
                    foreach (var item in enums)
                    {
                        string[] res = item.ImageQualifiedName.Split(new[] { ',' });
                        items.Add(new GraphicComboItem() { Text = item.Text, Value = item.Value, ImageName = res[0].Trim(), ImageAssembly = res[1].Trim() });
                    }
                    ItemsSource = items;
                }
            }

            // Runs on every template application, so image URIs follow the current theme name.
            EnsureGraphicComboItems();
        }

        /// <summary>
        /// Copies the toggle state into IsDropDownOpen and then resynchronises popup and toggle.
        /// </summary>
        void mPartDropDownButton_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            this.IsDropDownOpen = mPartDropDownButton.IsChecked.Value;
            EnsureIsDropDownOpened();
        }

        /// <summary>
        /// Posted to the dispatcher because it can run before the template; it shows the text, or
        /// collapses the element when the text is empty.
        /// </summary>
        private void EnsureDescription()
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                if (mDescriptionElement != null)
                {
                    mDescriptionElement.Text = Description;

                    if (string.IsNullOrEmpty(Description))
                        mDescriptionElement.Visibility = Visibility.Collapsed;
                    else
                        mDescriptionElement.Visibility = Visibility.Visible;
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Swallows the click and toggles the border's error bubble.
        /// </summary>
        void mErrorPath_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (mPartBorder.IsErrorVisible)
                mPartBorder.HideError();
            else
                mPartBorder.ShowError();
        }

        /// <summary>
        /// From now on EnsureErrorVisibility does nothing; if the border does not exist yet,
        /// OnApplyTemplate applies the disabled state when it finds it.
        /// </summary>
        internal void DisableErrorBox()
        {
            mIsErrorBoxEnabled = false;
            if (mPartBorder != null)
                mPartBorder.IsEnabled = mIsErrorBoxEnabled;
        }

        /// <summary>
        /// Hit-tests the items panel at the click point and walks up to the containing ListBoxItem.
        /// A click on a read-only item is swallowed; any other item's container is selected
        /// directly.
        /// </summary>
        void mPopup_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(mPartItemsPresenter);
            FrameworkElement hit = mPartItemsPresenter.InputHitTest(position) as FrameworkElement;

            if (hit != null)
            {
                ListBoxItem lbi = WpfUtility.GetVisualParent<ListBoxItem>(hit);
                if (lbi != null)
                {
                    GraphicComboItem item = ItemContainerGenerator.ItemFromContainer(lbi) as GraphicComboItem;

                    if (item.IsReadOnly)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        lbi.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// A window click that misses this control closes the drop-down of an unhosted control and
        /// moves focus back to it.
        /// </summary>
        void root_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!Hosted && IsDropDownOpen && InputHitTest(e.GetPosition(this)) == null)
            {
                IsDropDownOpen = false;
                if (!IsFocused)
                    Focus();
            }
        }

        void root_LocationChanged(object sender, EventArgs e)
        {
            if (IsDropDownOpen)
                IsDropDownOpen = false;
        }

        /// <summary>
        /// Closes only when keyboard focus has left the whole control, popup content included.
        /// </summary>
        void mPopup_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!IsKeyboardFocusWithin)
                IsDropDownOpen = false;
        }

        void mPopup_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!IsKeyboardFocusWithin && IsDropDownOpen == true)
                IsDropDownOpen = false;
        }

        /// <summary>
        /// In a grid cell, closing ends the edit and moves to the next cell at Background priority,
        /// after the close has completed. Elsewhere, a visible and enabled control takes focus back
        /// if it does not already hold it.
        /// </summary>
        void mPopup_Closed(object sender, EventArgs e)
        {
            if (Hosted && HostParent is ESGrid)
            {
                ESGrid eg = (ESGrid)HostParent;
                if (eg != null && eg.CurrentCell != null)
                {
                    eg.CurrentCell.IsEditing = false;
                    this.Dispatcher.SafeBeginInvoke(eg.GoToNextCell, DispatcherPriority.Background);
                }
            }
            else if (IsVisible && IsEnabled)
            {
                if (!IsKeyboardFocusWithin)
                {
                    Focus();
                }
            }
        }

        void mPopup_Opened(object sender, EventArgs e)
        {
            // With nothing selected, Math.Max turns index -1 into 0; the container is null if it
            // has not been generated.
            int i = Math.Max(SelectedIndex, 0);
            ListBoxItem item = ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem; ;
            if (item != null)
            {
                bool b = item.IsSelected;
                item.IsSelected = b;
            }
        }

        /// <summary>
        /// Keeps an EnumCollection as is, and converts an XML node list into one. Outside design
        /// mode, the current SelectedValue is pushed into the new collection's selection when it
        /// parses as an int. Anything else coerces to null.
        /// </summary>
        private static object OnItemSourcePropertyCoerce(DependencyObject d, object value)
        {
            if (value != null)
            {
                if (value is EnumCollection<GraphicComboItem>)
                {
                    return value;
                }
                else
                {
                    if (value is ReadOnlyObservableCollection<XmlNode>)
                    {
                        EnumCollection<GraphicComboItem> res = WpfUtility.ConvertToEnumCollection<GraphicComboItem>(value as ReadOnlyObservableCollection<XmlNode>, !WpfUtility.IsDesignMode(d));
                        // Placeholder only; the value is used only after TryParse has succeeded
                        // and overwritten it.
                        int index = Int32.MinValue;
                        if (!WpfUtility.IsDesignMode(d) && (d as ESGraphicComboBox).SelectedValue != null && Int32.TryParse((d as ESGraphicComboBox).SelectedValue.ToString(), out index))
                        {
                            ((ITrustedCollectionAccessor<GraphicComboItem>)res).SelectedValue = index;
                        }
                        return res;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Weakly subscribes to the new collection's SelectedItem and SelectedValue changes, which
        /// ReceiveWeakEvent handles, and unsubscribes from the old one. It also selects whatever
        /// FindByValue returns for the current SelectedValue. Example: SelectedValue 2 selects the
        /// item whose Value is 2.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESGraphicComboBox combo = d as ESGraphicComboBox;

            if (e.NewValue != null && e.NewValue is EnumCollection<GraphicComboItem>)
            {
                INotifyPropertyChanged inpc = e.NewValue as INotifyPropertyChanged;
                if (inpc != null)
                {
                    PropertyChangedEventManager.AddListener(inpc, combo, "SelectedItem");
                    PropertyChangedEventManager.AddListener(inpc, combo, "SelectedValue");
                }

                EnumCollection<GraphicComboItem> items = (EnumCollection<GraphicComboItem>)e.NewValue;
                int index = Convert.ToInt32(combo.SelectedValue);
                GraphicComboItem item = items.FindByValue(index);
                if (combo.SelectedItem != item)
                {
                    combo.SetValue(ListBox.SelectedItemProperty, item);
                }
            }

            if (e.OldValue != null)
            {
                INotifyPropertyChanged inpc = e.OldValue as INotifyPropertyChanged;
                if (inpc != null)
                {
                    PropertyChangedEventManager.RemoveListener(inpc, combo, "SelectedItem");
                    PropertyChangedEventManager.RemoveListener(inpc, combo, "SelectedValue");
                }
            }

            // Removing before adding keeps at most one subscription however often ItemsSource
            // changes; the handler removes itself once the containers exist.
            combo.ItemContainerGenerator.StatusChanged -= combo.ItemContainerGenerator_StatusChanged;
            combo.ItemContainerGenerator.StatusChanged += combo.ItemContainerGenerator_StatusChanged;
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Waits for generated containers, because only then does the items panel have children
            // whose foreground can be set.
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                EnsureItemsForeground();
            }
        }

        private static object OnSelectionModePropertyCoerce(DependencyObject d, object value)
        {
            return SelectionMode.Single;
        }

        private static object OnSelectedValuePropertyCoerce(DependencyObject d, object value)
        {
            if (value == null)
                return 0;

            return value;
        }

        private static void OnSelectedValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Acts only on new values that differ from the old ones and parse as integers.
            // DataValue is updated when its integer form differs, and the collection's
            // SelectedValue is set only when some item carries that Value. Example: SelectedValue
            // 5 with items valued 1 to 3 updates DataValue but leaves the collection's selection
            // alone. Exceptions are shown as messages.
            if (e.NewValue != null && !e.NewValue.Equals(e.OldValue))
            {
                int res = 0;
                if (e.NewValue != null && int.TryParse(e.NewValue.ToString(), out res))
                {
                    if (Convert.ToInt32(d.GetValue(ESGraphicComboBox.DataValueProperty)) != res)
                        d.SetValue(ESGraphicComboBox.DataValueProperty, res);

                    ESGraphicComboBox eg = (ESGraphicComboBox)d;
                    ITrustedCollectionAccessor<GraphicComboItem> ecs = eg.ItemsSource as ITrustedCollectionAccessor<GraphicComboItem>;
                    if (ecs != null)
                    {
                        try 
                        {
                            if ((eg.ItemsSource as EnumCollection<GraphicComboItem>).Count(a => a.Value == res) > 0)
                            {
                                ecs.SelectedValue = res;
                            }
                        }
                        catch (Exception ex)
                        {
                            eg.mBehaviour.ShowMessage(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Notifies listeners, refreshes the selected image and then calls UpdateLayout, which
        /// forces a layout pass so the new image size takes effect at once.
        /// </summary>
        private static void OnSelecteItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ESGraphicComboBox).RaiseNotifyPropertyChanged("SelectedItem");

            ESGraphicComboBox cbo = d as ESGraphicComboBox;
            cbo.EnsureSelectedItem();
            cbo.UpdateLayout();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Ctrl+Space opens a closed drop-down on an enabled, editable control.
            if (IsDropDownOpen == false && IsReadOnly == false && IsEnabled == true && e.Key == Key.Space && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                IsDropDownOpen = true;
                e.Handled = true;
                base.OnPreviewKeyDown(e);
                return;
            }

            if (IsDropDownOpen == true)
            {
                // Return or Space closes the open list; the event is handled, but the later checks
                // still run.
                if (e.Key == Key.Return || e.Key == Key.Space)
                {
                    IsDropDownOpen = false;
                    e.Handled = true;
                }
            }

            // Up and Down move through visible items only. Example: items A, hidden B and C, with
            // A selected: the visible list is A, C; Down moves from index 0 to 1, C sits at index
            // 2 in the full list, so C is selected and B is skipped.
            if (IsDropDownOpen == true)
            {
                if (e.Key == Key.Up || e.Key == Key.Down)
                {
                    int visibleIndex = this.SelectedIndex;
                    int targetIndex = -1;

                    e.Handled = true;
                    // These early exits use the full item count and the full SelectedIndex, before
                    // hidden items are taken into account.
                    if ((visibleIndex <= 0 && e.Key == Key.Up) ||
                        (visibleIndex == Items.Count - 1 && e.Key == Key.Down))
                        return;

                    EnumCollection<GraphicComboItem> items = ItemsSource as EnumCollection<GraphicComboItem>;

                    if (items != null)
                    {
                        List<GraphicComboItem> subItems = items.GetVisibleList();

                        visibleIndex = subItems.IndexOf(this.SelectedItem as GraphicComboItem);

                        if (e.Key == Key.Up)
                        {
                            targetIndex = visibleIndex - 1;
                        }
                        if (e.Key == Key.Down)
                        {
                            targetIndex = visibleIndex + 1;
                        }

                        if (targetIndex < 0 || targetIndex >= subItems.Count)
                            return;

                        targetIndex = items.ToList().IndexOf(subItems[targetIndex]);

                        items.ElementAt(targetIndex).IsSelected = true;

                        return;
                    }
                }
            }

            if (e.Key == Key.Escape && IsDropDownOpen == true)
            {
                IsDropDownOpen = false;
                e.Handled = true;
            }

            // A read-only control beeps and swallows any key outside the common operation keys.
            if (IsReadOnly == true && !WpfUtility.CommonOperationKeys.Contains(e.Key))
            {
                ControlHelper.Beep();
                e.Handled = true;
                return;
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// In a grid cell, and not in the filter bar, asks the cell for permission; the callback
        /// receives false if the cell refuses or reports errors afterwards. Otherwise it proceeds
        /// at once with true.
        /// </summary>
        private void HostBeforeDataEdit(Action<bool> callback)
        {
            ESGrid parentGrid = HostParent as ESGrid;
            if (parentGrid != null && parentGrid.CurrentCell != null && !InsideFilterBar)
                parentGrid.CurrentCell.BeforeDataEdit(delegate(bool proceed)
                {
                    if (!proceed || parentGrid.CurrentCell.HasError)
                    {
                        callback(false);
                        return;
                    }

                    callback(proceed);
                });
            else
                callback(true);
        }

        /// <summary>
        /// Turned off before the replayed composition is sent, so that replay reaches normal
        /// handling instead of starting another edit check; it is turned back on after each pass.
        /// </summary>
        bool doCheckOnPreviewTextInputForHosted = true;

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // In a grid, typed text is swallowed and edit permission is requested. On approval the
            // same text is sent again as a new composition. Alt combinations skip this path.
            if (doCheckOnPreviewTextInputForHosted &&
                (Hosted && HostParent is ESGrid) &&
                !Keyboard.IsKeyDown(Key.LeftAlt) &&
                !Keyboard.IsKeyDown(Key.RightAlt))
            {
                HostBeforeDataEdit(delegate(bool proceed)
                {
                    if (proceed)
                    {
                        doCheckOnPreviewTextInputForHosted = false;
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, this, e.Text));
                        }, CancellationToken);
                    }
                });
                e.Handled = true;
            }

            doCheckOnPreviewTextInputForHosted = true;

            base.OnPreviewTextInput(e);
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // Typing a character looks for an item starting with it through
            // EnumCollection.StartWith, beginning after the current index; a non-negative result
            // becomes SelectedIndex. Without a selection, the base ListBox handling runs instead.
            if (!IsEnabled || IsReadOnly) return;

            int selIdx = SelectedIndex;

            if (SelectedIndex >= 0 && SelectedIndex == selIdx)
            {
                if (ItemsSource is EnumCollection<GraphicComboItem> && !string.IsNullOrEmpty(e.Text))
                {
                    EnumCollection<GraphicComboItem> items = ItemsSource as EnumCollection<GraphicComboItem>;
                    int i = -1;

                    i = items.StartWith(SelectedIndex + 1, e.Text[0]);

                    if (i >= 0)
                    {
                        SetValue(Selector.SelectedIndexProperty, i);
                        return;
                    }

                    i = items.StartWith(SelectedIndex + 1, e.Text[0]);

                    if (i >= 0)
                    {
                        SetValue(Selector.SelectedIndexProperty, i);
                    }
                }
            }
            else
                base.OnTextInput(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // A read-only or disabled control marks the event handled but still runs the code
            // below.
            if (IsReadOnly || IsEnabled == false)
            {
                e.Handled = true;
            }

            // With the list open, a click on an item selects it unless it is read-only; in both
            // cases the click is swallowed and the list closes.
            if (IsDropDownOpen == true)
            {
                Point position = e.GetPosition(mPartItemsPresenter);
                FrameworkElement hit = mPartItemsPresenter.InputHitTest(position) as FrameworkElement;

                if (hit != null)
                {
                    ListBoxItem item = WpfUtility.GetVisualParent<ListBoxItem>(hit);
                    if (item != null)
                    {
                        GraphicComboItem cItem = ItemContainerGenerator.ItemFromContainer(item) as GraphicComboItem;
                        if (cItem != null)
                        {
                            if (!cItem.IsReadOnly)
                            {
                                cItem.IsSelected = true;
                            }

                            e.Handled = true;
                            IsDropDownOpen = false;
                        }
                    }
                }
            }
            else
            {
                // Closed and hosted in a grid: the click is swallowed, and the drop-down toggles
                // only if the cell grants editing and the left button was pressed. The button
                // state is captured at the click and read later inside the callback.
                if (e.Handled == false && Hosted && HostParent is ESGrid)
                {
                    MouseButtonState state = e.LeftButton;
                    Point position = e.GetPosition(this);
                    IInputElement inputElement = InputHitTest(position);

                    HostBeforeDataEdit(delegate(bool proceed)
                    {
                        if (proceed && state == MouseButtonState.Pressed)
                        {
                            this.Dispatcher.SafeInvoke(() =>
                            {
                                IsDropDownOpen = !IsDropDownOpen;
                            }, CancellationToken);
                        }
                    });


                    e.Handled = true;
                }
            }

            base.OnPreviewMouseDown(e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Recomputes the border colors from the current focus and read-only state.
            EnsureVisualState();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (!IsFocused)
                Focus();
        }

        /// <summary>
        /// Only an editable, enabled control with keyboard focus reacts. A positive delta moves to
        /// the previous visible item and a negative one to the next, stopping at the ends. Example:
        /// selection at visible index 2 with Delta 120 selects index 1.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (IsReadOnly || IsEnabled == false || IsKeyboardFocusWithin == false)
            {
                e.Handled = true;
            }
            else
            {
                EnumCollection<GraphicComboItem> items = ItemsSource as EnumCollection<GraphicComboItem>;
                GraphicComboItem item = SelectedItem as GraphicComboItem;

                if (items != null && item != null)
                {
                    List<GraphicComboItem> subItems = items.GetVisibleList();
                    int i = subItems.IndexOf(item) + (Math.Sign(e.Delta) > 0 ? -1 : 1);
                    if (i >= 0 && i < subItems.Count)
                        SelectedItem = subItems[i];
                    e.Handled = true;
                }
            }

            base.OnPreviewMouseWheel(e);
        }

        /// <summary>
        /// Focus changes refresh the colors and show a pending error bubble; losing focus hides the
        /// bubble.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            EnsureVisualState();
            ShowErrorMessage();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            EnsureVisualState();
            HideErrorMessage();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            EnsureVisualState();
            ShowErrorMessage();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            EnsureVisualState();
            HideErrorMessage();
        }

        /// <summary>
        /// Skipped before initialization. The border colors follow focus, and a focused read-only
        /// control gets its own background; an unfocused one uses the XAML brushes with theme
        /// fallback. A non-empty Script@BackColor string overrides the background. A disabled
        /// control drops to 0.4 opacity and hides its button and image while keeping their space.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!IsInitialized)
                return;

            if (mPartBorder != null)
            {
                mPartBorder.MinHeight = ControlTheme.ThemedResources.ContentHeight;
                if (IsFocused || IsKeyboardFocused || IsKeyboardFocusWithin)
                {
                    if (IsReadOnly)
                    {
                        mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
                        mPartBorder.Background = ControlTheme.ThemedResources.ControlBackgroundFocusedReadonly;
                    }
                    else
                    {
                        mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
                        mPartBorder.Background = ControlTheme.ThemedResources.ControlBackgroundFocused;
                    }
                }
                else if (IsReadOnly)
                {
                    mPartBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                    mPartBorder.Background = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
                }
                else
                {
                    mPartBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                    mPartBorder.Background = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
                }

                ITrustedSetterDescriptor itsd = this.ControlDescriptor;
                if (itsd != null)
                {
                    string color = itsd.Get("Script@BackColor") as string;
                    if (color != null && color != string.Empty)
                    {
                        BrushConverter bc = new BrushConverter();
                        mPartBorder.Background = (Brush)bc.ConvertFromString(color);
                    }
                }
            }

            if (mPartPopupBorder != null)
            {
                mPartPopupBorder.Background = ControlTheme.ThemedResources.ControlBackground;
                mPartPopupBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
            }

            if (mHelpElement != null)
            {
                mHelpElement.Foreground = ControlTheme.ThemedResources.FontColorAlternative;
            }

            Opacity = IsEnabled ? 1 : 0.4;


            if (mPartDropDownButton != null)
                mPartDropDownButton.Visibility = (IsEnabled) ? Visibility.Visible : Visibility.Hidden;

            if (mPartSelectedItem != null)
                mPartSelectedItem.Visibility = (IsEnabled) ? Visibility.Visible : Visibility.Hidden;

            EnsureForeground();

            OnEnsureVisualState();
        }

        /// <summary>
        /// Called both from the property callback and from the toggle handler, so it only copies
        /// state. When the list opens, the popup is made at least as wide as the control and no
        /// taller than MaxDropDownHeight.
        /// </summary>
        private void EnsureIsDropDownOpened()
        {
            if (mPartDropDownButton != null)
                mPartDropDownButton.IsChecked = IsDropDownOpen;

            mPartPopup.IsOpen = IsDropDownOpen;

            if (IsDropDownOpen)
            {
                mPartPopupBorder.MinWidth = ActualWidth;
                mPartPopupBorder.MaxHeight = MaxDropDownHeight;
            }
        }

        /// <summary>
        /// Nothing happens without an image part. For an item whose Value is not Int16.MinValue,
        /// the themed image is loaded and sized to its pixel width, with the height capped at the
        /// theme's content height; a failure is shown as a message. Example: a 16x24 image with
        /// content height 20 shows as 16 by 20. Otherwise the image collapses to zero size.
        /// </summary>
        private void EnsureSelectedItem()
        {
            if (mPartSelectedImage == null) return;

            GraphicComboItem item = SelectedItem as GraphicComboItem;
            if (item != null && item.Value != Int16.MinValue)
            {
                try
                {
                    BitmapImage img = (BitmapImage)Core.ImageHelper.Convert(BuilderUtil.GetUri(item.ImageAssembly, item.ImageName, ControlTheme.Instance.ThemeName));
                    mPartSelectedImage.Visibility = Visibility.Visible;

                    mPartSelectedImage.Source = img;
                    mPartSelectedImage.Width = img.PixelWidth;
                    mPartSelectedImage.Height = Math.Min(ControlTheme.ThemedResources.ContentHeight, img.PixelHeight);
                }
                catch (Exception ex)
                {
                    mBehaviour.ShowMessage(new Exception(string.Format("Selezione immagine {0} fallita", item.ImageUri.OriginalString), ex));
                }
            }
            else
            {
                mPartSelectedImage.Visibility = Visibility.Collapsed;
                mPartSelectedImage.Source = null;
                mPartSelectedImage.Width = 0;
                mPartSelectedImage.Height = 0;
            }
        }

        private void ShowErrorMessage()
        {
            if (!string.IsNullOrEmpty(ErrorMessage) && mPartBorder != null)
                mPartBorder.ShowError();
        }

        private void HideErrorMessage()
        {
            if (mPartBorder != null)
                mPartBorder.HideError();
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Reads the event once per call; handlers receive this control as sender.
        /// </summary>
        private void RaiseNotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        #endregion

        #region IDataBindingControl Members

        public void RejectChanges()
        {
        }

        /// <summary>
        /// The &amp;&amp; binds before the ||, so the no-modifier rule applies only to Space and
        /// Return, while list navigation keys count with any modifiers.
        /// </summary>
        public bool IsInputKey(Key key)
        {
            return (key == Key.Space || key == Key.Return) && Keyboard.Modifiers == 0 || WpfUtility.ListNavigationKeys.Contains(key);
        }

        private string mRealBindingName;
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

        public DependencyProperty ControlDescriptorPropertyName { get { return ControlDescriptorProperty; } }
        public string ControlDescriptorName { get; set; }

        bool IControlBinding.IsReadonly { get { return IsReadOnly; } }

        /// <summary>
        /// Gate for descriptor application and for the hidden and read-only values; only
        /// IControlBinding sets it.
        /// </summary>
        protected bool mIsDataBindingInitialized = false;
        bool IControlBinding.IsDataBindingInitialized { get { return mIsDataBindingInitialized; }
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
        /// Becoming true applies the descriptor and the item states; becoming false does nothing.
        /// </summary>
        protected virtual void OnIsDataBindingInitializedChanged()
        {
            if (mIsDataBindingInitialized)
            {
                EnsureControlDescriptor();
                EnsureHiddenValues();
                EnsureReadonlyValues();
            }
        }

        List<MessageItem> IControlBinding.Errors { get { return mErrors; } }

        private bool mOverrideIsReadOnly = false;
        /// <summary>
        /// Stored, then copied into IsReadOnly when it differs; IsBrowsing also ORs this value in
        /// when browsing changes.
        /// </summary>
        bool IControlBinding.OverrideIsReadOnly
        {
            get { return mOverrideIsReadOnly; }
            set
            {
                mOverrideIsReadOnly = value;
                if (value != IsReadOnly)
                {
                    IsReadOnly = value;
                }
            }
        }

        private bool mOverrideIsRequired = false;
        /// <summary>
        /// Stored first, so that the IsRequired setter, which ORs the override in, sees the new
        /// value. Example: setting the override to true makes IsRequired true and the description
        /// bold.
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

        #endregion

        #region Preview Focus events

        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Focus leaving an item container is blocked while the list is closed. When hosted,
            // moving focus onto an item with the list open closes the list and blocks the move.
            ListBoxItem lb = e.OldFocus as ListBoxItem;
            if (lb != null)
            {
                if (!IsDropDownOpen)
                    e.Handled = true;
            }

            if (Hosted && (e.NewFocus is ListBoxItem) && this.IsDropDownOpen)
            {
                IsDropDownOpen = false;
                e.Handled = true;
            }

            base.OnPreviewLostKeyboardFocus(e);
        }


        #endregion

        #region IWeakEventListener Members

        /// <summary>
        /// Two event sources arrive here. Property changes from the items collection copy its
        /// SelectedItem or SelectedValue into the Selector properties. Generator status changes,
        /// once the containers exist, reapply the hidden and read-only lists to every item and
        /// collapse the containers of invisible items. The method returns true for every event.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(PropertyChangedEventManager))
            {
                ITrustedCollectionAccessor<GraphicComboItem> ecs = sender as ITrustedCollectionAccessor<GraphicComboItem>;
                PropertyChangedEventArgs pe = e as PropertyChangedEventArgs;

                if (pe != null && ecs != null)
                {
                    switch (pe.PropertyName)
                    {
                        case "SelectedItem":
                            SetValue(ListBox.SelectedItemProperty, ecs.SelectedItem);
                            break;
                        case "SelectedValue":
                            SetValue(ListBox.SelectedValueProperty, ecs.SelectedValue);
                            break;
                    }
                }
            }


            if (managerType == typeof(StatusChangedEventManager) && ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                // Every item in Items is cast to GraphicComboItem.
                foreach (GraphicComboItem item in Items)
                {
                    ListBoxItem lbItem = ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;
                    if (lbItem != null)
                    {
                        if (HiddenValues != null && HiddenValues.Contains(item.Id))
                        {
                            ((IEnumItem)item).Set("IsVisible", false);
                        }
                        if (ReadonlyValues != null && ReadonlyValues.Contains(item.Id))
                        {
                            ((IEnumItem)item).Set("IsReadOnly", true);
                        }
                        if (item.IsVisible == false)
                        {
                            lbItem.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }

            return true;
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Unhooks handlers, disposes owned helpers (context menu, help element, behaviour, border,
        /// toggle), clears the bindings, items source and selection, and then drops the part
        /// references and the template.
        /// </summary>
        protected virtual void Dispose()
        {
            this.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;

            if (mErrors != null)
                mErrors.Clear();
            mErrors = null;

            Core.ContextMenu cxm = this.ContextMenu as Core.ContextMenu;
            if (cxm != null)
                cxm.Dispose();
            cxm = null;

            if (mHelpElement != null)
                mHelpElement.Dispose();
            mHelpElement = null;

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            EnumCollection<GraphicComboItem> ec = this.ItemsSource as EnumCollection<GraphicComboItem>;
            if (ec != null)
            {
                foreach (var item in ec)
                    item.RemoveAllEventHandlers();

                ec.RemoveAllEventHandlers();
            }

            if (mBehaviour != null) { IDisposable a = mBehaviour; if (a != null) a.Dispose(); }

            if (ControlDescriptor != null)
            {
                ControlDescriptor.PropertyChanged -= ESGraphicComboBox_ControlDescriptor_PropertyChanged;

                EnumControlDescriptorBase<CheckItem> cd = ControlDescriptor as EnumControlDescriptorBase<CheckItem>;

                if (cd != null)
                {
                    cd.ReadonlyValues.ListChanged -= this.ReadOnly_ListChanged;
                    cd.HiddenValues.ListChanged -= this.ReadOnly_ListChanged;
                }
                // Clearing the property also runs OnControlDescriptorChanged with the old
                // descriptor, whose detach logic then runs.
                ControlDescriptor = null;
            }

            if (mPartBorder != null) mPartBorder.Dispose();
            mPartBorder = null;

            if (mPartDropDownButton != null)
            {
                mPartDropDownButton.Checked -= mPartDropDownButton_CheckedOrUnchecked;
                mPartDropDownButton.Unchecked -= mPartDropDownButton_CheckedOrUnchecked;
                mPartDropDownButton.Dispose();
            }

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);

            // Clearing ItemsSource runs its change callback, which removes the weak listeners from
            // the old collection.
            ClearValue(ItemsControl.ItemsSourceProperty);
            ClearValue(Selector.SelectedItemProperty);

            mPartPopup = null;
            mPartItemsPresenter = null;
            mPartDropDownButton = null;
            mConverter = null;
            mHelpElement = null;
            mBehaviour = null;
            mHostParent = null;

            Template = null;
        }
        #endregion

        #region Tooltip
        /// <summary>
        /// Holds tooltip text coerced before the template supplied the help element;
        /// OnApplyTemplate assigns it again and then empties it.
        /// </summary>
        private string mPendingTooltip = string.Empty;
        /// <summary>
        /// Before the template, the text is kept as pending; a non-string value becomes null. After
        /// that it goes onto the help element, which is shown for non-empty text; empty text leaves
        /// the element's visibility as it was.
        /// </summary>
        private static object OnToolTipPropertyCoerce(DependencyObject d, object baseValue)
        {
            var control = (ESGraphicComboBox)d;
            var tooltip = baseValue as string;

			if (control.mHelpElement == null)
			{
				control.mPendingTooltip = tooltip;
			}
			else
			{
				control.mHelpElement.ToolTip = tooltip;
                
                if (!string.IsNullOrEmpty(tooltip))
                    control.mHelpElement.Visibility = Visibility.Visible;
            }

            return null;
        }

        string IControlBinding.PropertyPath { get; set; }
        #endregion

        #region EnumName

        /// <summary>
        /// The control viewed through its explicit IControlBinding members, so the setters can read
        /// the override flags.
        /// </summary>
        protected IControlBinding iThis
        {
            get
            {
                return this as IControlBinding;
            }
        }

        public string EnumName
        {
            get { return (string)GetValue(EnumNameProperty); }
            set { SetValue(EnumNameProperty, value); }
        }

        public static readonly DependencyProperty EnumNameProperty;
        #endregion

        #region IsEnabled

        /// <summary>
        /// Enabling or disabling recomputes the visual state: opacity, button and image visibility.
        /// </summary>
        private static void OnIsEnabledPropertyChanged(DependencyObject control, DependencyPropertyChangedEventArgs arg)
        {
            (control as ESGraphicComboBox).EnsureVisualState();
        }
        #endregion

        #region Container Style
        /// <summary>
        /// Each generated item container gets the theme's focused background and border brushes.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            DependencyObject item = base.GetContainerForItemOverride();
            ListBoxItem lbi = item as ListBoxItem;
            if (lbi != null)
            {
                lbi.Background = ControlTheme.ThemedResources.ControlBackgroundFocused;
                lbi.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
            }
            return item;
        }
        #endregion

        #region IControlBinding ToolTip

        /// <summary>
        /// Both reading and writing go through Dispatcher.SafeInvoke with the container's
        /// cancellation token.
        /// </summary>
        string IControlBinding.ToolTip
        {
            get
            {
                return this.Dispatcher.SafeInvoke<string>(() => { return this.ToolTip as string; }, CancellationToken);
            }
            set
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    this.ToolTip = value;
                }, CancellationToken);
            }
        }
        #endregion

        #region OnRenderSizeChanged
        /// <summary>
        /// While hosted, the toggle button is kept as tall as the border's rendered height.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (Hosted && mPartDropDownButton != null && mPartBorder != null)
                mPartDropDownButton.Height = mPartBorder.ActualHeight;
        }
        #endregion
    }
}
