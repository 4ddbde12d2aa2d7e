/*
 * Implements a WPF radio-button list whose selection is an integer DataValue, kept in step with an
 * EnumCollection of RadioItem used as ItemsSource. Coercion turns XML node collections, or the
 * RadioList entries read in OnApplyTemplate, into that collection. Change callbacks push DataValue
 * into the collection's SelectedValue, and the collection's PropertyChanged events push
 * SelectedValue and SelectedItem back. Read-only state is combined from the XAML value, a
 * ControlDescriptor, browsing mode and an override, then applied to each item's IsReadOnly flag;
 * an EnumControlDescriptorBase also supplies hidden and read-only value lists that drive item
 * visibility and per-item locking. Descriptor wiring waits until the binding host sets
 * IsDataBindingInitialized, and most UI updates go through the dispatcher with the container's
 * cancellation token.
 */
using System;
using System.Xml;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Shapes;
using System.Windows.Data;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.DescriptorExt;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Items;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Derives from Selector, but selection is driven through the item collection rather than
    /// through item containers. IControlBinding lets a binding host set the data-binding
    /// initialization flag, the override flags and validation.
    /// </summary>
    public class ESRadioButtonList : System.Windows.Controls.Primitives.Selector, IControlBinding, IDisposable, IDeniedAspectHandle
    {
        /// <summary>
        /// Template parts looked up in OnApplyTemplate; each stays null until then, or if the
        /// template does not define it, so every use checks for null first.
        /// </summary>
        protected ContentPresenter mPartHeader;
        protected Shape mPartHeaderBackground;
        protected System.Windows.Controls.WrapPanel mPartPanel;
        private string mDescription = string.Empty;
        private Orientation mOrientation = Orientation.Vertical;
        protected string mAutoProperty = string.Empty;
        /// <summary>
        /// Created in OnInitialized and set to null in Dispose, so it is null before initialization
        /// and after disposal.
        /// </summary>
        private List<MessageItem> mErrors;
        private GenericBehaviour mBehaviour;
        private UpdateSourceTrigger mUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
        private string mErrorMessage = string.Empty;
        /// <summary>
        /// Taken from the behaviour in OnApplyTemplate outside design mode; while it is null,
        /// CancellationToken falls back to CancellationToken.None.
        /// </summary>
        private ContainerSettings mContainerSettings;
        /// <summary>
        /// Integer selection value, default 0, bound two-way by default. Coercion runs before the
        /// change callback that forwards the value to the collection.
        /// </summary>
        public static readonly DependencyProperty DataValueProperty = DependencyProperty.Register(nameof(DataValue), typeof(int), typeof(ESRadioButtonList), 
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDataValuePropertyChanged, OnDataValuePropertyCoerce));
        private bool mIsReadOnly;
        private bool mIsRequired;
        public static readonly DependencyProperty ControlDescriptorProperty = DependencyProperty.Register(nameof(ControlDescriptor), typeof(ControlDescriptor), typeof(ESRadioButtonList),
            new FrameworkPropertyMetadata(null, OnControlDescriptorChanged, null));
        private bool mIsLocked;
        private string mLicenseGroup;
        /// <summary>
        /// Set to DataValueProperty in the constructor; Validate uses it to find the binding
        /// expression to push to its source.
        /// </summary>
        protected DependencyProperty mPropertyName;
        protected IValueConverter mConverter;
        protected object mConverterParameter;
        private bool mIsBrowsing;
        private bool mOverrideIsReadOnly;
        private bool mOverrideIsRequired;
        /// <summary>
        /// Captured in OnInitialized after the constructor has set Foreground to null, so it is
        /// non-null only when markup or a style has assigned a foreground; when null, theme brushes
        /// are used instead.
        /// </summary>
        protected Brush mXamlForeground;
        private string mRealBindingName;
        /// <summary>
        /// Snapshot of IsReadOnly taken in OnInitialized; without a descriptor the IsReadOnly
        /// setter ORs it into IsLocked, so a read-only state set in markup cannot be cleared later.
        /// </summary>
        protected bool XAMLIsReadOnly { get; set; }
        /// <summary>
        /// Gate for descriptor wiring: hidden and read-only lists and collection registration do
        /// nothing until the binding host sets this flag through IControlBinding.
        /// </summary>
        protected bool mIsDataBindingInitialized = false;

        /// <summary>
        /// A new GUID string per instance, assigned in OnInitialized.
        /// </summary>
        internal string GroupName { get; private set; }
        internal System.Threading.CancellationToken CancellationToken
        {
            get
            {
                // Lets dispatcher calls be cancelled with the container; before the template is
                // applied, or in design mode, no cancellation is possible.
                return mContainerSettings?.CancellationToken ?? System.Threading.CancellationToken.None;
            }
        }

        /// <summary>
        /// Read in EnsureVisualState; when true the panel is faded and the control is put into
        /// browsing mode.
        /// </summary>
        bool IDeniedAspectHandle.IsDenied { get; set; }
        
        static ESRadioButtonList()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ESRadioButtonList), new FrameworkPropertyMetadata(typeof(ESRadioButtonList)));
            // Coercion ensures ItemsSource is only ever an EnumCollection<RadioItem> or null,
            // which is what the direct casts elsewhere in the class rely on.
            ItemsSourceProperty.OverrideMetadata(typeof(ESRadioButtonList), new FrameworkPropertyMetadata(null, OnItemsSourcePropertyChanged, OnItemSourcePropertyCoerce));
            // The default stays -1 (no selection); the coerce callback maps out-of-range indexes
            // back to -1.
            SelectedIndexProperty.OverrideMetadata(typeof(ESRadioButtonList), new FrameworkPropertyMetadata(-1, OnSelectedIndexPropertyChanged, OnSelectedIndexPropertyCoerce));
            // The coerce callback always returns null, so the control's effective ToolTip is null
            // whatever is assigned.
            ToolTipProperty.OverrideMetadata(typeof(ESRadioButtonList), new FrameworkPropertyMetadata(ToolTipProperty.DefaultMetadata.DefaultValue, null, OnToolTipPropertyCoerce));
        }

        private static object OnToolTipPropertyCoerce(DependencyObject d, object baseValue)
        {
            return null;
        }

        /// <summary>
        /// Runs after markup has been applied, so properties set in XAML (Foreground, IsReadOnly,
        /// LicenseGroup, ItemTemplate) can be read here.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            mErrors = new List<MessageItem>();
            // save foreground color as it can be changed by control theme resource in styles
            mXamlForeground = this.Foreground;

            GroupName = System.Guid.NewGuid().ToString();
            base.OnInitialized(e);
            InitResources();
            // Falls back to the shared item template only when markup did not provide one; the
            // lookup's result may be null if the resource is not found.
            if (this.ItemTemplate == null)
            {
                this.ItemTemplate = WpfUtility.SafeFindResource<DataTemplate>(this, "ESRadioButtonListItemDataTemplate", false);
            }
            XAMLIsReadOnly = IsReadOnly;
            // Checked here, not only in the LicenseGroup setter, because that setter skips the
            // check while the control is not yet initialized.
            if (!string.IsNullOrEmpty(LicenseGroup) && !WpfUtility.IsDesignMode(this))
            {
                WpfUtility.CheckLicenseGroup(this, LicenseGroup);
            }
            // In the designer, a control that has both a ControlDescriptor binding and IsReadOnly
            // set gets an error entry in Errors, since the two sources would compete for read-only
            // state.
            if (WpfUtility.IsDesignMode(this) && BindingOperations.GetBinding(this, ControlDescriptorProperty) != null && IsReadOnly)
            {
                mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Error, Description));
            }
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        public int DataValue
        {
            get { return (int)GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }

        /// <summary>
        /// The status handler is attached only at runtime, so hidden and read-only flags are not
        /// applied to generated containers in the designer.
        /// </summary>
        public ESRadioButtonList()
        {
            mPropertyName = DataValueProperty;
            mConverter = new ESCollectionListConverter();
            if (!WpfUtility.IsDesignMode(this))
            {
                this.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            }
            this.RadioList = new List<Radio>();
            // Clearing Foreground here means mXamlForeground in OnInitialized only picks up a
            // brush that markup or a style sets afterwards.
            this.Foreground = null;
        }

        /// <summary>
        /// Once containers exist, each item's visibility and read-only flag are re-applied by Id.
        /// This covers items whose containers were not yet generated when a list change arrived.
        /// Both lists are null without an enum descriptor, and empty lists leave the flags
        /// unchanged.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                foreach (RadioItem item in this.Items)
                {
                    if (HiddenValues != null && HiddenValues.Count > 0)
                    {
                        ((IEnumItem)item).Set("IsVisible", !HiddenValues.Contains(item.Id));
                    }
                    if (ReadonlyValues != null && ReadonlyValues.Count > 0)
                    {
                        ((IEnumItem)item).Set("IsReadOnly", ReadonlyValues.Contains(item.Id));
                    }
                }
            }
        }

        /// <summary>
        /// An EnumCollection passes through unchanged, a
        /// ReadOnlyObservableCollection&lt;XmlNode&gt; is converted, and any other value, such as a
        /// plain List&lt;RadioItem&gt;, becomes null.
        /// </summary>
        private static object OnItemSourcePropertyCoerce(DependencyObject d, object value)
        {
            if (value != null && value is EnumCollection<RadioItem>)
            {
                // do nothing
                return value;
            }
            if (value != null && value is ReadOnlyObservableCollection<XmlNode>)
            {
                EnumCollection<RadioItem> result = ((ReadOnlyObservableCollection<XmlNode>)value).ConvertToEnumCollection<RadioItem>(!WpfUtility.IsDesignMode(d));
                int iDValue = ((ESRadioButtonList)d).DataValue;
                if (!WpfUtility.IsDesignMode(d))
                {
                    ((ITrustedCollectionAccessor<RadioItem>)result).SelectedValue = Math.Max(0, iDValue);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the old collection to the new one so only
        /// the current ItemsSource drives DataValue and SelectedItem, then registers the new
        /// collection with the descriptor.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESRadioButtonList radioList = ((ESRadioButtonList)d);
            if (e.NewValue != null && e.NewValue is EnumCollection<RadioItem>)
            {
                (e.NewValue as INotifyPropertyChanged).PropertyChanged += radioList.ESRadioButtonList_PropertyChanged;
                radioList.EnsureCollectionOnControlDescriptor();
            }
            if (e.OldValue != null)
                (e.OldValue as INotifyPropertyChanged).PropertyChanged -= radioList.ESRadioButtonList_PropertyChanged;
        }

        /// <summary>
        /// Adds the current collection to the descriptor's collection, but only when the descriptor
        /// is an enum descriptor, a source exists and data binding is initialized; the three
        /// callers rely on this check to no-op early.
        /// </summary>
        private void EnsureCollectionOnControlDescriptor()
        {
            if (ControlDescriptor != null && ControlDescriptor is EnumControlDescriptorBase<RadioItem> && ItemsSource != null && mIsDataBindingInitialized)
            {
                ((ITrustedCollectionAccessor<RadioItem>)((EnumControlDescriptorBase<RadioItem>)ControlDescriptor).Collection).Add((EnumCollection<RadioItem>)ItemsSource);
            }
        }

        /// <summary>
        /// The lookup returns the matching item's Value, which equals the incoming value, so a
        /// DataValue with no matching item is kept as it is rather than replaced.
        /// </summary>
        private static object OnDataValuePropertyCoerce(DependencyObject d, object value)
        {
            var list = (ESRadioButtonList)d;
            if (list.ItemsSource != null)
            {
                var radio = (list.ItemsSource as EnumCollection<RadioItem>).FirstOrDefault(a => a.Value == (int)value);
                if (radio != null)
                    return radio.Value;
            }
            return value;
        }

        /// <summary>
        /// Keeps an index below the item count and otherwise returns -1. For example, with 3 items,
        /// 2 stays 2, 5 becomes -1, and any index becomes -1 while there is no ItemsSource.
        /// </summary>
        private static object OnSelectedIndexPropertyCoerce(DependencyObject d, object value)
        {
            var list = (ESRadioButtonList)d;
            if (list.ItemsSource != null)
            {
                int index = (int)value;
                var items = list.ItemsSource as EnumCollection<RadioItem>;
                if (index < items.Count)
                {
                    return index;
                }            
            }
            return -1;
        }

        /// <summary>
        /// Forwards the new value to the collection only when it differs, so the SelectedValue
        /// notification that comes back and sets DataValue does not write the same value into the
        /// collection again.
        /// </summary>
        private static void OnDataValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = (ESRadioButtonList)d;
            if (list.ItemsSource != null)
            {
                var items = (list.ItemsSource as ITrustedCollectionAccessor<RadioItem>);
                if (items.SelectedValue != (int)e.NewValue)
                    items.SelectedValue = (int)e.NewValue;
            }
        }

        /// <summary>
        /// Marks the item at the coerced index as selected; a negative index (no selection) leaves
        /// the items untouched.
        /// </summary>
        private static void OnSelectedIndexPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = (ESRadioButtonList)d;
            if (list.ItemsSource != null && (int)e.NewValue >= 0)
            {
                var collection = list.ItemsSource as EnumCollection<RadioItem>;
                collection[(int)e.NewValue].IsSelected = true;
            }
        }

        /// <summary>
        /// Reverse path of the synchronization: the collection's selection notifications are copied
        /// into SelectedItem and DataValue, and other property names are ignored.
        /// </summary>
        protected void ESRadioButtonList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SelectedItem":
                    SetValue(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, ((ITrustedCollectionAccessor<RadioItem>)ItemsSource).SelectedItem);
                    break;
                case "SelectedValue":
                    SetValue(DataValueProperty, ((ITrustedCollectionAccessor<RadioItem>)ItemsSource).SelectedValue);
                    break;
                default:
                    break;
            }
        }

        public string Description
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    mDescription = value;
                    EnsureDescription();
                }
            }
        }

        /// <summary>
        /// Deferred to the dispatcher so it also works when Description is set before the template
        /// parts exist. An empty description hides the header and its background and zeroes
        /// Padding; a non-empty one does not restore Padding.
        /// </summary>
        private void EnsureDescription()
        {
            DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
            {
                if (mPartHeader != null)
                {
                    mPartHeader.Content = Description;
                    mPartHeader.Visibility = string.IsNullOrEmpty(Description) ? Visibility.Collapsed : Visibility.Visible;
                }
                if (mPartHeaderBackground != null)
                {
                    mPartHeaderBackground.Visibility = string.IsNullOrEmpty(Description) ? Visibility.Collapsed : Visibility.Visible;
                }
                if (string.IsNullOrEmpty(Description))
                {
                    Padding = new Thickness(0);
                }
            });
        }

        public Orientation Orientation
        {
            get { return mOrientation; }
            set {
                if (mOrientation != value)
                {
                    mOrientation = value;
                    // Deferred to the dispatcher; EnsureOrientation is also called from
                    // OnApplyTemplate so a value set before the panel exists is still applied.
                    DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
                    {
                        EnsureOrientation();
                    });
                }
            }
        }

        private void EnsureOrientation()
        {
            if (mPartPanel != null)
            {
                mPartPanel.Orientation = Orientation;
            }
        }

        /// <summary>
        /// The stored value is recomputed, not copied: it is IsLocked OR IsBrowsing OR
        /// OverrideIsReadOnly. For example, with IsBrowsing true, setting false leaves the control
        /// read-only.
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
                    // Local that holds the requested value and hides the XAMLIsReadOnly property;
                    // the property is reached through this.XAMLIsReadOnly below.
                    bool XAMLIsReadOnly = value;
                    DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                    {
                        if (ControlDescriptor == null)
                            IsLocked = XAMLIsReadOnly || this.XAMLIsReadOnly;
                        mIsReadOnly = IsLocked || IsBrowsing || iThis.OverrideIsReadOnly;
                        // ensure readonly of readonlylist items
                        EnsureReadonlyValues();
                        EnsureVisualState();
                    },
                    CancellationToken);
                }
            }
        }

        /// <summary>
        /// Outside design mode, header font, size and colour come from the theme unless markup
        /// supplied a foreground; in the designer, fixed fallback values are used.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartHeader != null)
                {
                    TextElement.SetFontFamily(mPartHeader, this.FontFamily);
                    TextElement.SetForeground(mPartHeader, mXamlForeground ?? ControlTheme.ThemedResources.FontColorOpposite);
                    TextElement.SetFontSize(mPartHeader, ControlTheme.ThemedResources.HeaderFontSize);
                }
                if (mPartHeaderBackground != null)
                {
                    mPartHeaderBackground.Fill = mXamlForeground ?? ControlTheme.ThemedResources.IconColorControlButton;
                }
            }
            else
            {
                if (mPartHeader != null)
                {
                    TextElement.SetForeground(mPartHeader, mXamlForeground ?? Brushes.White);
                    TextElement.SetFontSize(mPartHeader, 18);
                }
                if (mPartHeaderBackground != null)
                {
                    mPartHeaderBackground.Fill = mXamlForeground ?? new SolidColorBrush(Color.FromRgb(53, 89, 126));
                }
            }
            if (((IDeniedAspectHandle)this).IsDenied)
            {
                // A denied control is faded and switched to browsing mode, which makes it
                // read-only through the IsBrowsing setter.
                mPartPanel.Opacity = 0.4;
                IsBrowsing = true;
            }
            OnEnsureForeground();
        }

        /// <summary>
        /// Hook for subclasses, called at the end of every visual-state refresh.
        /// </summary>
        protected virtual void OnEnsureForeground()
        {
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Navigation keys are never swallowed, so a read-only or disabled list can still be
            // moved through; all other keys are marked handled in that state.
            if (!WpfUtility.ListNavigationKeys.Contains(e.Key))
            {
                if (IsReadOnly || !this.IsEnabled)
                {
                    e.Handled = true;
                }
            }
            base.OnPreviewKeyDown(e);

            //manage nav down keys
            if (this.IsKeyboardFocusWithin && !IsReadOnly)
            {
                System.Windows.Controls.RadioButton fe = Keyboard.FocusedElement as System.Windows.Controls.RadioButton;
                // Space on a focused radio button selects its item directly, unless that item is
                // read-only or already selected. The item is found by going from the button to its
                // ContentPresenter container.
                if (e.Key == Key.Space && fe != null)
                {
                    ContentPresenter cp = fe.GetVisualParent<ContentPresenter>();
                    RadioItem item = this.ItemContainerGenerator.ItemFromContainer(cp) as RadioItem;
                    if (item != null && !item.IsReadOnly && !item.IsSelected)
                    {
                        item.IsSelected = true;
                        e.Handled = true;
                    }
                }
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // Blocks every mouse press while the whole control is read-only or disabled; the hit
            // test below also blocks presses on single read-only items.
            if (IsReadOnly || !this.IsEnabled)
            {
                e.Handled = true;
            }
            // manage click on singleitem readonly
            Point pt = e.GetPosition(this);
            // Hit-tests the press point and walks up to the enclosing radio button and its
            // container to find the RadioItem under the pointer.
            FrameworkElement hit = this.InputHitTest(pt) as FrameworkElement;
            if (hit != null)
            {
                System.Windows.Controls.RadioButton rb = hit.GetVisualParent<System.Windows.Controls.RadioButton>();
                if (rb != null)
                {
                    ContentPresenter cp = rb.GetVisualParent<ContentPresenter>();
                    RadioItem item = this.ItemContainerGenerator.ItemFromContainer(cp) as RadioItem;
                    if (item.IsReadOnly)
                    {
                        e.Handled = true;
                    }
                }
            }
            base.OnPreviewMouseDown(e);
        }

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
                    // While OverrideIsRequired is true, the stored value stays true even when
                    // false is assigned.
                    mIsRequired = value || iThis.OverrideIsRequired;
                }
            }
        }

        public ControlDescriptor ControlDescriptor
        {
            get { return (ControlDescriptor)GetValue(ControlDescriptorProperty); }
            set { SetValue(ControlDescriptorProperty, value); }
        }

        /// <summary>
        /// A new descriptor is wired at once only if data binding is already initialized; otherwise
        /// OnIsDataBindingInitializedChanged wires it later.
        /// </summary>
        private static void OnControlDescriptorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var combo = (ESRadioButtonList)d;
            if (e.NewValue != null && combo.mIsDataBindingInitialized)
            {
                combo.EnsureControlDescriptor();
            }
            // Handlers are detached when the descriptor is replaced or cleared; hooking a new one
            // waits for data binding initialization.
            if (e.OldValue != null)
            {
                (e.OldValue as ControlDescriptor).PropertyChanged -= combo.ESRadioButtonList_ControlDescriptor_PropertyChanged;
                // The list handlers exist only for enum descriptors outside the designer, matching
                // the condition under which EnsureControlDescriptor attached them.
                EnumControlDescriptorBase<RadioItem> cd = e.OldValue as EnumControlDescriptorBase<RadioItem>;
                if (cd != null && !WpfUtility.IsDesignMode(combo))
                {
                    cd.ReadonlyValues.ListChanged -= combo.ReadOnly_ListChanged;
                    cd.HiddenValues.ListChanged -= combo.Hidden_ListChanged;
                }
            }
        }

        /// <summary>
        /// Takes lock state from the descriptor, listens for its IsReadOnly changes and, for enum
        /// descriptors at runtime, subscribes to the hidden and read-only lists and applies them
        /// once immediately.
        /// </summary>
        private void EnsureControlDescriptor()
        {
            if (ControlDescriptor != null && mIsDataBindingInitialized)
            {
                IsLocked = ControlDescriptor.IsReadOnly;
                ControlDescriptor.PropertyChanged += ESRadioButtonList_ControlDescriptor_PropertyChanged;
                EnumControlDescriptorBase<RadioItem> cd = this.ControlDescriptor as EnumControlDescriptorBase<RadioItem>;
                if (cd != null && !WpfUtility.IsDesignMode(this))
                {
                    cd.ReadonlyValues.ListChanged += ReadOnly_ListChanged;
                    cd.HiddenValues.ListChanged += Hidden_ListChanged;
                    EnsureHiddenValues();
                    EnsureReadonlyValues();
                    EnsureCollectionOnControlDescriptor();
                }
            }
        }

        /// <summary>
        /// Descriptor notifications may come from another thread, so the lock update is posted at
        /// Background priority; only IsReadOnly is acted on.
        /// </summary>
        public void ESRadioButtonList_ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ensure ui thread
            DispatcherExt.SafeBeginInvoke(this.Dispatcher,
            () =>
            {
                if (e.PropertyName == "IsReadOnly")
                {
                    IsLocked = this.ControlDescriptor.IsReadOnly;
                }
            }, DispatcherPriority.Background, null);
        }

        /// <summary>
        /// Finds the item by Id and sets its IsVisible flag at once. The container's Visibility is
        /// then updated on the UI thread; if the container does not exist yet, only the item flag
        /// changes here.
        /// </summary>
        private void Hidden_ListChanged(object sender, ListChangedEventArg<string> e)
        {
            string id = e.Item;
            EnumCollection<RadioItem> collection = this.ItemsSource as EnumCollection<RadioItem>;
            if (collection == null)
                return;
            RadioItem item = collection.FirstOrDefault(a => a.Id == id);
            if (item != null)
            {
                switch (e.State)
                {
                    // A Deleted entry sets IsVisible to false and an Added entry sets it to true;
                    // any other state changes nothing.
                    case ItemState.Deleted:
                        ((IEnumItem)item).Set("IsVisible", false);
                        break;
                    case ItemState.Added:
                        ((IEnumItem)item).Set("IsVisible", true);
                        break;
                    default:
                        break;
                }
                DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                {
                    ContentPresenter cp = this.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;
                    switch (e.State)
                    {
                        case ItemState.Deleted:
                            if (cp != null) {
                                cp.Visibility = Visibility.Collapsed;
                            }
                            break;
                        case ItemState.Added:
                            if (cp != null) {
                                cp.Visibility = Visibility.Visible;
                            }
                            break;
                        default:
                            break;
                    }
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Looks the item up by Id and updates its IsReadOnly flag on the UI thread; ids not
        /// present in the collection are ignored.
        /// </summary>
        private void ReadOnly_ListChanged(object sender, ListChangedEventArg<string> e)
        {
            string id = e.Item;
            EnumCollection<RadioItem> collection = this.ItemsSource as EnumCollection<RadioItem>;
            if (collection == null)
                return;
            RadioItem item = collection.FirstOrDefault(a => a.Id == id);
            if (item != null)
            {
                DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                {
                    switch (e.State)
                    {
                        // A Deleted entry sets the item's IsReadOnly to true and an Added entry
                        // sets it to false.
                        case ItemState.Deleted:
                            ((IEnumItem)item).Set("IsReadOnly", true);
                            break;
                        case ItemState.Added:
                            ((IEnumItem)item).Set("IsReadOnly", false);
                            break;
                        default:
                            break;
                    }
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Setting this forwards to IsReadOnly, which recomputes the combined read-only state from
        /// lock, browsing and override.
        /// </summary>
        internal bool IsLocked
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
                }
            }
        }

        /// <summary>
        /// With a descriptor, the change is routed through it as a boolean: Visible maps to true,
        /// and Collapsed or Hidden map to false. Without one, Visibility is set directly. A value
        /// equal to the current one is ignored.
        /// </summary>
        public void SetVisibility(Visibility state)
        {
            if (Visibility != state)
            {
                if (ControlDescriptor != null)
                {
                    ControlDescriptor.SetIsVisible((bool)new BooleanToVisibilityConverter().ConvertBack(state, typeof(bool), null, null));
                }
                else
                {
                    this.SetValue(UIElement.VisibilityProperty, state);
                }
            }
        }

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
                    // Before initialization the check is left to OnInitialized, which reads the
                    // stored value.
                    if (this.IsInitialized && !string.IsNullOrEmpty(value) && !WpfUtility.IsDesignMode(this))
                    {
                        WpfUtility.CheckLicenseGroup(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// Null unless the descriptor is an EnumControlDescriptorBase&lt;RadioItem&gt;, so callers
        /// must treat null as "nothing hidden".
        /// </summary>
        public Items.ItemList<string> HiddenValues
        {
            get
            {
                var cd = this.ControlDescriptor as EnumControlDescriptorBase<RadioItem>;
                if (cd != null)
                    return cd.HiddenValues;
                return null;
            }
        }

        /// <summary>
        /// Matches by the string form of each item's Value, so an item with Value 3 is hidden when
        /// the list contains "3"; every other item is made visible.
        /// </summary>
        private void EnsureHiddenValues()
        {
            if (mIsDataBindingInitialized)
            {
                EnumCollection<RadioItem> collection = this.ItemsSource as EnumCollection<RadioItem>;
                if (collection != null && this.HiddenValues != null)
                {
                    foreach (RadioItem item in collection)
                    {
                        ((IEnumItem)item).Set("IsVisible", !this.HiddenValues.Contains(Convert.ToString(item.Value)));
                    }
                }
            }
        }

        public Items.ItemList<string> ReadonlyValues
        {
            get
            {
                var cd = this.ControlDescriptor as EnumControlDescriptorBase<RadioItem>;
                if (cd != null)
                    return cd.ReadonlyValues;
                return null;
            }
        }

        /// <summary>
        /// An item is locked when the whole control is read-only or its Value string is listed, so
        /// this also works without a descriptor; it runs only after data binding is initialized.
        /// </summary>
        private void EnsureReadonlyValues()
        {
            if (mIsDataBindingInitialized)
            {
                EnumCollection<RadioItem> collection = this.ItemsSource as EnumCollection<RadioItem>;
                if (collection != null)
                {
                    foreach (RadioItem item in collection)
                    {
                        ((IEnumItem)item).Set("IsReadOnly", (IsReadOnly || (this.ReadonlyValues != null && this.ReadonlyValues.Contains(Convert.ToString(item.Value)))));
                    }
                }
            }
        }

        #region NodeControl

        bool IControlBinding.IsReadonly
        {
            get { return IsReadOnly; }
        }

        public DependencyProperty DataPropertyName
        {
            get { return mPropertyName; }
        }

        public string AutoProperty
        {
            get { return mAutoProperty; }
            set { mAutoProperty = value; }
        }

        public IValueConverter Converter
        {
            get { return mConverter; }
            set { mConverter = value; }
        }

        public object ConverterParameter
        {
            get { return mConverterParameter; }
        }

        /// <summary>
        /// Setting this also writes IsReadOnly, so turning browsing off clears read-only only when
        /// neither lock nor override is set; item flags are then refreshed.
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
                    IsReadOnly = value;
                    DispatcherExt.SafeInvoke(this.Dispatcher,
                        () =>
                        {
                            EnsureReadonlyValues();
                        }, CancellationToken);
                }
            }
        }

        public UpdateSourceTrigger UpdateSourceTrigger
        {
            get { return mUpdateSourceTrigger; }
        }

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
                    // The colour change is deferred to the dispatcher so it can be set from any
                    // thread and before the template parts exist.
                    DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
                    {
                        EnsureErrorMessage();
                    });
                }
            }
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
                // Pushes the override into IsReadOnly, whose recomputation includes this flag, so
                // read-only cannot be cleared while the override is true.
                if (value != IsReadOnly) IsReadOnly = value;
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
                // Assigning IsRequired afterwards keeps it true while this override is true.
                if (IsRequired != value) IsRequired = value;
            }
        }

        /// <summary>
        /// Clearing the message restores the normal brushes through EnsureVisualState; a non-empty
        /// message only recolours the header background.
        /// </summary>
        private void EnsureErrorMessage()
        {
            if (string.IsNullOrEmpty(ErrorMessage))
            {
                EnsureVisualState();
            }
            else
            {
                // set error color
                if (mPartHeaderBackground != null)
                    mPartHeaderBackground.Fill = ControlTheme.ThemedResources.ControlErrorBrush;
            }
        }

        /// <summary>
        /// Writes the current DataValue to its binding source, if a binding exists, and then always
        /// reports success to the callback.
        /// </summary>
        public void Validate(Action<bool> callback)
        {
            // update source
            BindingExpressionBase exp = BindingOperations.GetBindingExpressionBase(this, DataPropertyName);
            if (exp != null)
                exp.UpdateSource();
            callback(true);
        }
    
        public void RejectChanges()
        {
        }

        public bool IsInputKey(System.Windows.Input.Key key)
        {
            // Reads as (Space with no modifiers) OR any navigation key, so Space with Ctrl or
            // Shift is not an input key.
            return key == System.Windows.Input.Key.Space && Keyboard.Modifiers == ModifierKeys.None || WpfUtility.ListNavigationKeys.Contains(key);
        }

        public List<MessageItem> Errors
        {
            get { return mErrors; }
        }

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

        #endregion

        #region NodeControl2

        public DependencyProperty ControlDescriptorPropertyName
        {
            get
            {
                return ControlDescriptorProperty;
            }
        }

        public string ControlDescriptorName
        {
            get;
            set;
        }

        /// <summary>
        /// Only a real change triggers OnIsDataBindingInitializedChanged, so setting the same value
        /// twice does not wire the descriptor twice.
        /// </summary>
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
        /// Runs the deferred wiring in order: lock state and subscriptions, collection
        /// registration, then hidden and read-only flags for the current items.
        /// </summary>
        protected virtual void OnIsDataBindingInitializedChanged()
        {
            if (mIsDataBindingInitialized)
            {
                EnsureControlDescriptor();
                EnsureCollectionOnControlDescriptor();
                EnsureHiddenValues();
                EnsureReadonlyValues();
            }
        }

        #endregion

        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Releases everything the control attached to: error list, context menu, event handlers on
        /// the visual tree, items and collection, per-item radio buttons, descriptor subscriptions
        /// and the behaviour. It then clears bindings, ItemsSource and the template.
        /// </summary>
        protected virtual void Dispose()
        {
            if (mErrors != null)
            {
                mErrors.Clear();
            }
            mErrors = null;
            var cm = this.ContextMenu as Core.ContextMenu;
            if (cm != null)
            {
                cm.Dispose();
            }
            cm = null;
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            var collection = this.ItemsSource as EnumCollection<RadioItem>;
            if (collection != null)
            {
                foreach (var item in collection)
                {
                    EventHelper.RemoveAllEventHandlers(item);
                }
                EventHelper.RemoveAllEventHandlers(collection);
            }
            // Disposes the radio button inside each generated container; items without a generated
            // container are skipped.
            foreach (var item in this.Items)
            {
                var tc = WpfUtility.FindVisualChild<Core.RadioButton>(this.ItemContainerGenerator.ContainerFromItem(item));
                if (tc != null)
                {
                    tc.Dispose();
                }
            }
            if (ControlDescriptor != null)
            {
                ControlDescriptor.PropertyChanged -= ESRadioButtonList_ControlDescriptor_PropertyChanged;
                EnumControlDescriptorBase<RadioItem> cd = this.ControlDescriptor as EnumControlDescriptorBase<RadioItem>;
                if (cd != null)
                {
                    cd.ReadonlyValues.ListChanged -= ReadOnly_ListChanged;
                    cd.HiddenValues.ListChanged -= ReadOnly_ListChanged;
                }
                // Clearing the descriptor runs OnControlDescriptorChanged, which detaches its
                // handlers again through the old-value path.
                this.ControlDescriptor = null;
            }
            IDisposable d = mBehaviour;
            if (d != null)
            {
                d.Dispose();
            }
            BindingOperations.ClearAllBindings(this);
            this.ClearValue(ItemsSourceProperty);
            this.Template = null;
        }

        string IControlBinding.PropertyPath { get; set; }

        /// <summary>
        /// Gives class code access to members that IControlBinding implements explicitly, such as
        /// OverrideIsReadOnly and OverrideIsRequired.
        /// </summary>
        protected IControlBinding iThis
        {
            get { return this; }
        }

        /// <summary>
        /// Passes focus on to the first item's container once containers exist, so keyboard input
        /// lands on a radio button rather than on the list itself.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated
                && this.Items.Count > 0)
            {
                UIElement focusElement = this.ItemContainerGenerator.ContainerFromIndex(0) as UIElement;
                if (focusElement != null)
                    focusElement.Focus();
            }
        }

        /// <summary>
        /// Resolves the template parts first so the Ensure calls that follow can apply description,
        /// colours and orientation to them.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartHeader = this.Template.FindName("PART_Header", this) as ContentPresenter;
            mPartHeaderBackground = this.Template.FindName("PART_HeaderBackground", this) as Shape;
            mPartPanel = this.Template.FindName("PART_Panel", this) as System.Windows.Controls.WrapPanel;
            base.OnApplyTemplate();
            EnsureDescription();
            EnsureVisualState();
            if (!WpfUtility.IsDesignMode(this))
            {
                mBehaviour = new GenericBehaviour();
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                // Container settings, and with them the cancellation token used by dispatcher
                // calls, are available only from this point at runtime.
                mContainerSettings = mBehaviour.GetContainerSettings();
            }
            // Builds the ItemsSource from RadioList entries, copying only Text and Value into new
            // items; at runtime entries whose license check fails are left out, and in the
            // designer all entries are shown.
            if (RadioList.Count > 0)
            {
                EnumCollection<RadioItem> collection = new EnumCollection<RadioItem>();
                if (WpfUtility.IsDesignMode(this))
                {
                    foreach (var item in RadioList)
                    {
                        collection.Add(new RadioItem() { Text = item.Text, Value = item.Value });
                    }
                }
                else
                {
                    foreach (var item in RadioList.Where(a => a.IsLicenseOk()))
                    {
                        collection.Add(new RadioItem() { Text = item.Text, Value = item.Value });
                    }
                }
                // Same clamped seeding as in ItemsSource coercion: a DataValue below zero selects
                // value 0.
                int iDValue = DataValue;
                if (!WpfUtility.IsDesignMode(this))
                {
                    ((ITrustedCollectionAccessor<RadioItem>)collection).SelectedValue = Math.Max(0, iDValue);
                }
                EnsureOrientation();
                // Assigning here runs the coercion (the collection passes through) and the change
                // callback, which subscribes to the collection and registers it with the
                // descriptor.
                this.ItemsSource = collection;
            }
        }

        public List<Radio> RadioList { get; set; }

        string IControlBinding.ToolTip
        {
            get
            {
                // Because ToolTip is always coerced to null, the getter yields null even after a
                // string has been assigned through the setter.
                return DispatcherExt.SafeInvoke<string>(this.Dispatcher, () => { return this.ToolTip as string; }, CancellationToken);
            }
            set
            {
                DispatcherExt.SafeInvoke(this.Dispatcher, () => { this.ToolTip = value; }, CancellationToken);
            }
        }

        /// <summary>
        /// Defaults to true and invalidates rendering when changed; this class does not read it
        /// itself.
        /// </summary>
        public static readonly DependencyProperty EnableWrappingProperty = DependencyProperty.Register("EnableWrapping", typeof(bool), typeof(ESRadioButtonList),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool EnableWrapping
        {
            get
            {
                return (bool)GetValue(EnableWrappingProperty);
            }
            set
            {
                SetValue(EnableWrappingProperty, value);
            }
        }
    }
}
