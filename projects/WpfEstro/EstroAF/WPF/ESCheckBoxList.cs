/*
 * A check-box list control that turns its items source into an EnumCollection<CheckItem> and
 * mirrors that collection's selection into the read-only SelectedValues and SelectedIndexes
 * properties, raising SelectionChanged whenever SelectedValues is replaced. The source comes
 * either from an assigned collection, with an XML node collection converted on coercion, or from
 * the CheckList entries turned into items in OnApplyTemplate. Effective read-only state combines a
 * lock from the ControlDescriptor or XAML, browsing mode and the binding host's override, and is
 * pushed down to every item. An EnumControlDescriptorBase<CheckItem> descriptor supplies hidden
 * and read-only name lists whose changes update single items. Most descriptor wiring waits until
 * the host sets IControlBinding.IsDataBindingInitialized, and Dispose detaches what was wired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;
using System.Threading;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Implements IControlBinding so a binding host can drive it through DataPropertyName,
    /// IsDataBindingInitialized and the override flags. It implements IWeakEventListener to hear
    /// SelectedItems changes from the collection, and IDisposable to detach descriptor, item and
    /// collection handlers.
    /// </summary>
    public class ESCheckBoxList : ItemsControl, IControlBinding, IDisposable, IWeakEventListener, IDeniedAspectHandle
    {
        /// <summary>
        /// Shares Selector's routed event through AddOwner, so ancestors listening for
        /// Selector.SelectionChanged also receive the events raised here.
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent;
        /// <summary>
        /// Set to SelectedValuesProperty in the constructor and returned as DataPropertyName;
        /// Validate uses it to find the binding expression to push.
        /// </summary>
        protected DependencyProperty mPropertyName = null;
        protected IValueConverter mConverter = null;
        protected object mConverterParameter = null;
        private bool mIsReadOnly = false;
        private bool mIsRequired = false;

        /// <summary>
        /// Registered with a coerce callback that accepts only null or an
        /// EnumControlDescriptorBase&lt;CheckItem&gt;, so any non-null descriptor can be treated as
        /// that type.
        /// </summary>
        public static readonly DependencyProperty ControlDescriptorProperty;

        /// <summary>
        /// Lock from the ControlDescriptor or from XAML; together with mIsBrowsing and the override
        /// flag it makes up the stored read-only state.
        /// </summary>
        private bool mIsLocked = false;
        private bool mIsBrowsing = false;

        /// <summary>
        /// Only this class can write the value through the key; it is recomputed from the
        /// collection's SelectedItems on every source change and every SelectedItems notification.
        /// </summary>
        private static readonly DependencyPropertyKey SelectedIndexesPropertyKey;
        public static readonly DependencyProperty SelectedIndexesProperty;

        /// <summary>
        /// Each write stores a freshly built array, so the changed callback and SelectionChanged
        /// fire on every recompute, even when the same items stay selected.
        /// </summary>
        private static readonly DependencyPropertyKey SelectedValuesPropertyKey;
        public static readonly DependencyProperty SelectedValuesProperty;

        /// <summary>
        /// Created in OnApplyTemplate only outside design mode; Dispose disposes it.
        /// </summary>
        private GenericBehaviour mBehaviour;
        /// <summary>
        /// Supplies the cancellation token handed to dispatcher calls; while it is null, as before
        /// the template is applied or in the designer, CancellationToken.None is used.
        /// </summary>
        private ContainerSettings mContainerSettings;

        static ESCheckBoxList()
        {
            SelectionChangedEvent = System.Windows.Controls.Primitives.Selector.SelectionChangedEvent.AddOwner(typeof(ESCheckBoxList));
            // The changed callback wires the descriptor only after data binding is initialized,
            // and the coerce callback rejects unsupported descriptor types.
            ControlDescriptorProperty = DependencyProperty.Register("ControlDescriptor", typeof(ControlDescriptor), typeof(ESCheckBoxList), new FrameworkPropertyMetadata(default(ControlDescriptor), OnControlDescriptorChanged, OnControlDescriptorCoerce));

            // Defaults to null until an EnumCollection source is assigned.
            SelectedIndexesPropertyKey = DependencyProperty.RegisterReadOnly("SelectedIndexes", typeof(int[]), typeof(ESCheckBoxList), new UIPropertyMetadata(default(PropertyChangedCallback)));
            SelectedIndexesProperty = SelectedIndexesPropertyKey.DependencyProperty;

            // Defaults to null; the changed callback replaces a null old or new value with an
            // empty list before raising SelectionChanged.
            SelectedValuesPropertyKey = DependencyProperty.RegisterReadOnly("SelectedValues", typeof(CheckItem[]), typeof(ESCheckBoxList), new UIPropertyMetadata(default(CheckItem[]), OnSelectedValuesPropertyKeyChanged));
            SelectedValuesProperty = SelectedValuesPropertyKey.DependencyProperty;

            // Makes the theme style keyed on this type apply, which is where the PART_Header,
            // PART_HeaderBackground and PART_Panel template parts come from.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ESCheckBoxList), new FrameworkPropertyMetadata(typeof(ESCheckBoxList)));
            // Every value assigned to ItemsSource first passes OnItemSourcePropertyCoerce, so the
            // effective source is always an EnumCollection<CheckItem> or null.
            ItemsControl.ItemsSourceProperty.OverrideMetadata(typeof(ESCheckBoxList), new FrameworkPropertyMetadata(default(object), OnItemsSourcePropertyChanged, OnItemSourcePropertyCoerce));

            ToolTipProperty.OverrideMetadata(typeof(ESCheckBoxList), new FrameworkPropertyMetadata(ToolTipProperty.DefaultMetadata.DefaultValue, null, OnToolTipPropertyCoerce));
        }

        /// <summary>
        /// Discards every assigned value, so the control's own effective ToolTip stays null
        /// whatever XAML, a binding or IControlBinding.ToolTip assigns.
        /// </summary>
        private static object OnToolTipPropertyCoerce(DependencyObject d, object baseValue)
        {
            return null;
        }

        /// <summary>
        /// The constructor creates an empty CheckList so XAML can add Check entries before
        /// OnApplyTemplate reads them. Container status is watched only at run time.
        /// </summary>
        public ESCheckBoxList()
        {
            _errors = new List<MessageItem>();
            mPropertyName = SelectedValuesProperty;
            CheckList = new List<Check>();

            if (!WpfUtility.IsDesignMode(this))
            {
                ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
            }

            // A local null set here is overwritten only by an explicit XAML Foreground, so
            // OnInitialized captures null unless XAML gave one, and the header then takes theme
            // brushes.
            Foreground = null;
        }

        private bool mVerifyBinding = true;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool VerifyBinding
        {
            get { return mVerifyBinding; }
            set { mVerifyBinding = value; }
        }

        /// <summary>
        /// Returns CancellationToken.None until OnApplyTemplate has obtained container settings.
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

        /// <summary>
        /// When true, EnsureVisualState dims the panel and forces browsing mode, which in turn
        /// makes the control read-only.
        /// </summary>
        bool IDeniedAspectHandle.IsDenied { get; set; }

        protected Brush mXamlForeground;
        /// <summary>
        /// The XAML foreground is captured before base initialization. A default ItemTemplate is
        /// looked up by resource key only when none was set. The read-only value present after XAML
        /// loading is kept as XAMLIsReadOnly.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            mXamlForeground = Foreground;

            base.OnInitialized(e);

            InitResources();

            if (ItemTemplate == null)
            {
                ItemTemplate = WpfUtility.SafeFindResource<DataTemplate>(this, "ESCheckboxListItemDataTemplate");
            }

            // Records read-only set in XAML; while there is no descriptor, the IsReadOnly setter
            // ORs this into IsLocked, so later assignments of false cannot clear it.
            XAMLIsReadOnly = IsReadOnly;

            // Checks a licence group assigned before initialization; the LicenseGroup setter
            // checks later changes only once IsInitialized is true.
            if (!string.IsNullOrEmpty(LicenseGroup) && !WpfUtility.IsDesignMode(this))
            {
                WpfUtility.CheckLicenseGroup(this, LicenseGroup);
            }

            // Design-time warning collected in the errors list exposed through
            // IControlBinding.Errors, raised when both a ControlDescriptor binding and XAML
            // read-only are present.
            if (WpfUtility.IsDesignMode(this) && BindingOperations.GetBinding(this, ControlDescriptorProperty) != null && XAMLIsReadOnly)
            {
                _errors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Warning, Description));
            }
        }

        #region Resources

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        #endregion

        /// <summary>
        /// Once containers are generated, applies the descriptor's hidden and read-only name lists
        /// to every item, matching on RealBindingName. An empty or missing list leaves the item
        /// flags unchanged. Each item must be a CheckItem, which the coerced source guarantees.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                foreach (CheckItem row in Items)
                {
                    // Example: with HiddenValues containing "A", the item whose RealBindingName is
                    // "A" gets IsVisible false and every other item gets IsVisible true.
                    if (HiddenValues != null && HiddenValues.Count > 0)
                    {
                        ((IEnumItem)row).Set("IsVisible", !HiddenValues.Contains(row.RealBindingName));
                    }

                    if (ReadonlyValues != null && ReadonlyValues.Count > 0)
                    {
                        ((IEnumItem)row).Set("IsReadOnly", ReadonlyValues.Contains(row.RealBindingName));
                    }
                }
            }
        }

        #region IControlBinding

        public DependencyProperty DataPropertyName
        {
            get { return mPropertyName; }
        }

        /// <summary>
        /// Only null or empty is accepted; any other value throws NotSupportedException, and the
        /// getter always returns the empty string.
        /// </summary>
        protected string mAutoProperty = String.Empty;
        public string AutoProperty
        {
            get { return mAutoProperty; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    throw new NotSupportedException();
                }
            }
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
        /// Fixed at PropertyChanged; there is no setter.
        /// </summary>
        UpdateSourceTrigger mUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
        public UpdateSourceTrigger UpdateSourceTrigger
        {
            get { return mUpdateSourceTrigger; }
        }

        string mErrorMessage = String.Empty;
        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set
            {
                if (mErrorMessage != value)
                {
                    mErrorMessage = value;
                }
            }
        }

        /// <summary>
        /// A changed value is applied to the header asynchronously through EnsureDescription.
        /// </summary>
        string mDescription = String.Empty;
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
        /// Queued on the dispatcher, and also called from OnApplyTemplate, so a description
        /// assigned before the template parts are found is shown later. An empty description
        /// collapses header and background and zeroes Padding; a non-empty one does not restore any
        /// padding.
        /// </summary>
        private void EnsureDescription()
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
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

        /// <summary>
        /// A plain field, not a dependency property. Besides the panel layout, it controls whether
        /// OnPreviewKeyDown restricts arrow-key focus movement, which it does only for Vertical.
        /// </summary>
        Orientation mOrientation = Orientation.Vertical;
        public Orientation Orientation
        {
            get { return mOrientation; }
            set
            {
                if (mOrientation != value)
                {
                    mOrientation = value;
                    DispatcherExt.SafeBeginInvoke(Dispatcher, () => { EnsureOrientation(); });
                }
            }
        }

        /// <summary>
        /// Does nothing when the template has no WrapPanel named PART_Panel.
        /// </summary>
        private void EnsureOrientation()
        {
            if (mPartPanel != null)
            {
                mPartPanel.Orientation = Orientation;
            }
        }

        /// <summary>
        /// Effective read-only state. The assigned value itself is not stored: without a descriptor
        /// it only feeds IsLocked, and the stored value is IsLocked OR IsBrowsing OR the override.
        /// With a descriptor, assigning true while the descriptor is not read-only and browsing and
        /// override are off leaves it false.
        /// </summary>
        public bool IsReadOnly
        {
            get { return mIsReadOnly; }
            set
            {
                if (mIsReadOnly != value)
                {
                    // Copied so the lambda can overwrite it with the combined value.
                    var newValue = value;
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        if (ControlDescriptor == null)
                        {
                            // Setting IsLocked re-enters this setter. Example from XAML true with
                            // no descriptor: IsLocked becomes true and calls IsReadOnly = true,
                            // and the inner pass stores true. The outer pass then finds
                            // mIsReadOnly already true, which ends the recursion.
                            IsLocked = newValue || XAMLIsReadOnly;
                        }

                        newValue = IsLocked || IsBrowsing || iThis.OverrideIsReadOnly;

                        mIsReadOnly = newValue;

                        // After storing, the new state is pushed to every item and the header
                        // visuals are refreshed.
                        EnsureReadonlyValues();
                        EnsureVisualState();
                    }, CancellationToken);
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
                    // The override forces required: with OverrideIsRequired true, assigning false
                    // still stores true.
                    mIsRequired = (value || iThis.OverrideIsRequired);
                }
            }
        }

        protected bool XAMLIsReadOnly { get; set; } //dal xaml in realtà arriva un param booleano, non uno stringa da poter bindare

        public ControlDescriptor ControlDescriptor
        {
            get { return (ControlDescriptor)GetValue(ControlDescriptorProperty); }
            set { SetValue(ControlDescriptorProperty, value); }
        }

        /// <summary>
        /// Set from ControlDescriptor.IsReadOnly when the descriptor is wired and whenever it
        /// reports an IsReadOnly change; each change re-runs the IsReadOnly setter.
        /// </summary>
        internal bool IsLocked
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
        /// Entering or leaving browsing mode re-evaluates IsReadOnly and then pushes the browsing
        /// flag to the items asynchronously.
        /// </summary>
        public bool IsBrowsing
        {
            get { return mIsBrowsing; }
            set
            {
                if (mIsBrowsing != value)
                {
                    mIsBrowsing = value;
                    IsReadOnly = value || iThis.OverrideIsReadOnly;
                    EnsureIsBrowsing();
                    EnsureVisualState();
                }
            }
        }

        /// <summary>
        /// Queued on the dispatcher. It gives each item IsReadOnly equal to the control's read-only
        /// state OR membership in ReadonlyValues, and copies IsBrowsing. Unlike
        /// EnsureReadonlyValues, it does not wait for data binding to be initialized.
        /// </summary>
        private void EnsureIsBrowsing()
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                var myEnumCollection = ItemsSource as EnumCollection<CheckItem>;
                if (myEnumCollection != null)
                {
                    myEnumCollection.ToList().ForEach(a =>
                    {
                        ((IEnumItem)a).Set("IsReadOnly", IsReadOnly || (ReadonlyValues != null && ReadonlyValues.Contains(a.RealBindingName)));
                        a.IsBrowsing = IsBrowsing;
                    });
                }
                EnsureVisualState();
            });
        }

        /// <summary>
        /// At run time, header font colour and size come from the theme; in the designer they use
        /// fixed values. An explicit XAML foreground wins in both cases.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartHeader != null)
                {
                    TextElement.SetFontFamily(mPartHeader, this.FontFamily);
                    TextElement.SetForeground(mPartHeader, (mXamlForeground ?? ControlTheme.ThemedResources.FontColorOpposite));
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
                    TextElement.SetFontFamily(mPartHeader, this.FontFamily);
                    TextElement.SetForeground(mPartHeader, Brushes.White);
                    TextElement.SetFontSize(mPartHeader, 18);
                }

                if (mPartHeaderBackground != null)
                {
                    mPartHeaderBackground.Fill = mXamlForeground ?? new SolidColorBrush(Color.FromRgb(53, 89, 126));
                }
            }

            if (((IDeniedAspectHandle)this).IsDenied)
            {
                if (mPartPanel != null)
                {
                    mPartPanel.Opacity = 0.4;
                }
                // Setting IsBrowsing calls EnsureVisualState again, but the IsBrowsing setter acts
                // only on a change, so the nested pass does not recurse further.
                IsBrowsing = true;
            }

            OnEnsureForeground();
        }

        /// <summary>
        /// Hook for derived classes, called at the end of every EnsureVisualState; it does nothing
        /// here.
        /// </summary>
        protected virtual void OnEnsureForeground()
        { }

        #region SelectionMode

        static object OnSelectionModePropertyCoerce(DependencyObject d, object value)
        {
            return SelectionMode.Single;
        }

        /// <summary>
        /// Holds, in the same order as SelectedValues, the position in Items of each selected item;
        /// a selected item not found in Items yields -1.
        /// </summary>
        public int[] SelectedIndexes
        {
            get { return (int[])GetValue(SelectedIndexesProperty); }
        }

        public CheckItem[] SelectedValues
        {
            get { return (CheckItem[])GetValue(SelectedValuesProperty); }
        }

        /// <summary>
        /// Removed and added are the whole old and new selections, not a difference. For example,
        /// going from {A} to {A, B} reports removed [A] and added [A, B]. Null values become empty
        /// lists, so handlers never get null.
        /// </summary>
        static void OnSelectedValuesPropertyKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IList oldItems = e.OldValue as IList ?? new List<CheckItem>();
            IList newItems = e.NewValue as IList ?? new List<CheckItem>();
            ((ESCheckBoxList)d).RaiseSelectionChanged(oldItems, newItems);
        }

        public event SelectionChangedEventHandler SelectionChanged
        {
            add { this.AddHandler(SelectionChangedEvent, value); }
            remove { this.RemoveHandler(SelectionChangedEvent, value); }
        }

        private void RaiseSelectionChanged(IList removedItems, IList addedItems)
        {
            var e = new SelectionChangedEventArgs(ESCheckBoxList.SelectionChangedEvent, removedItems, addedItems) { Source = this };
            OnSelectionChanged(e);
        }

        /// <summary>
        /// Derived classes can override this to inspect or intercept the arguments before the
        /// routed event is raised.
        /// </summary>
        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            RaiseEvent(e);
        }
              
        #endregion

        /// <summary>
        /// A changed non-empty group is checked immediately only after initialization and outside
        /// the designer; earlier values are checked in OnInitialized.
        /// </summary>
        string mLicenseGroup = null;
        public string LicenseGroup
        {
            get { return mLicenseGroup; }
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

        /// <summary>
        /// Because coercion allows only null or an EnumControlDescriptorBase&lt;CheckItem&gt;, this
        /// returns null exactly when no descriptor is set.
        /// </summary>
        public Items.ItemList<string> HiddenValues
        {
            get
            {
                EnumControlDescriptorBase<CheckItem> myValue = ControlDescriptor as EnumControlDescriptorBase<CheckItem>;
                if (myValue != null)
                {
                    return myValue.HiddenValues;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs synchronously and only after data binding is initialized. Unlike the
        /// container-status handler, it also runs with an empty list, which makes every item
        /// visible.
        /// </summary>
        private void EnsureHiddenValues()
        {
            if (mIsDataBindingInitialized)
            {
                var myEnumCollection = ItemsSource as EnumCollection<CheckItem>;
                if ((myEnumCollection != null) && (HiddenValues != null))
                {
                    foreach (CheckItem item in myEnumCollection)
                    {
                        ((IEnumItem)item).Set("IsVisible", !HiddenValues.Contains(item.RealBindingName));
                    }
                }
            }
        }

        public Items.ItemList<string> ReadonlyValues
        {
            get
            {
                EnumControlDescriptorBase<CheckItem> myValue = ControlDescriptor as EnumControlDescriptorBase<CheckItem>;
                if (myValue != null)
                {
                    return myValue.ReadonlyValues;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs synchronously on the dispatcher once data binding is initialized. Example with a
        /// descriptor whose ReadonlyValues holds "B": if the control is not read-only, only item B
        /// becomes read-only; if it is, every item does. Without a descriptor, items simply follow
        /// the control.
        /// </summary>
        private void EnsureReadonlyValues()
        {
            if (mIsDataBindingInitialized)
            {
                DispatcherExt.SafeInvoke(Dispatcher, () =>
                {
                    var myEnumCollection = ItemsSource as EnumCollection<CheckItem>;
                    if (myEnumCollection != null)
                    {
                        EnumControlDescriptorBase<CheckItem> cd = ControlDescriptor as EnumControlDescriptorBase<CheckItem>;
                        foreach (CheckItem item in myEnumCollection)
                        {
                            if (cd != null)
                            {
                                ((IEnumItem)item).Set("IsReadOnly", IsReadOnly || (ReadonlyValues != null && ReadonlyValues.Contains(item.RealBindingName)));
                            }
                            else
                            {
                                ((IEnumItem)item).Set("IsReadOnly", IsReadOnly);
                            }
                        }
                    }
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Il tipo di valore a cui viene eseguito l'assegnamento viene valutato dopo che questo valore è stato esaminato da qualsiasi coercizione di proprietà di dipendenza o qualsiasi restituzione di callback di convalida.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        static object OnItemSourcePropertyCoerce(DependencyObject d, object value)
        {
            // An EnumCollection<CheckItem> passes through unchanged.
            if ((value != null) && value is EnumCollection<CheckItem>)
            {
                return value;
            }
            else if ((value != null) && value is ReadOnlyObservableCollection<XmlNode>)
            {
                // An XML node collection is converted into an EnumCollection<CheckItem>; the
                // second argument is true only outside design mode.
                EnumCollection<CheckItem> enumCollection = WpfUtility.ConvertToEnumCollection<CheckItem>((ReadOnlyObservableCollection<XmlNode>)value, !WpfUtility.IsDesignMode(d));
                // Converted collections allow several items to be checked at once.
                enumCollection.AllowMultipleSelection = true;
                return enumCollection;
            }
            else
            {
                // Any other source type, including ordinary lists of CheckItem, becomes null, so
                // the control then shows no items.
                return null;
            }
        }

        /// <summary>
        /// Receives the already coerced value, so a non-null new value is an
        /// EnumCollection&lt;CheckItem&gt;. It subscribes to SelectedItems, takes an initial
        /// selection snapshot, links the collection to the descriptor, and then unsubscribes from
        /// the old source.
        /// </summary>
        static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESCheckBoxList ctrl = (d as ESCheckBoxList);

            if (e.NewValue != null && e.NewValue is EnumCollection<CheckItem>)
            {
                INotifyPropertyChanged myEnumCollection = e.NewValue as INotifyPropertyChanged;
                if (myEnumCollection != null)
                {
                    // A weak listener, so the collection does not keep the control alive;
                    // notifications arrive in ReceiveWeakEvent.
                    PropertyChangedEventManager.AddListener(myEnumCollection, ctrl, "SelectedItems");
                }

                ITrustedCollectionAccessor<CheckItem> myNewEnumCollection = e.NewValue as ITrustedCollectionAccessor<CheckItem>;
                if (myNewEnumCollection != null)
                {
                    // Initial snapshot, needed because the listener reports only later
                    // SelectedItems changes.
                    ctrl.SetValue(SelectedValuesPropertyKey, myNewEnumCollection.SelectedItems.ToArray());
                    ctrl.SetValue(SelectedIndexesPropertyKey, myNewEnumCollection.SelectedItems.Select(a => ctrl.Items.IndexOf(a)).ToArray());
                }
                else
                {
                    // A collection that does not expose ITrustedCollectionAccessor starts with an
                    // empty selection.
                    ctrl.SetValue(SelectedValuesPropertyKey, new CheckItem[0]);
                    ctrl.SetValue(SelectedIndexesPropertyKey, new int[0]);
                }

                ctrl.EnsureCollectionOnControlDescriptor();
            }

            if (e.OldValue != null)
            {
                PropertyChangedEventManager.RemoveListener(e.OldValue as INotifyPropertyChanged, ctrl, "SelectedItems");
            }
        }

        /// <summary>
        /// Copies the source's multiple-selection setting to the descriptor's own collection and
        /// passes the source to it. It is called on source changes, from EnsureControlDescriptor
        /// and when binding initializes, so whichever of source, descriptor and initialization
        /// arrives last makes the link.
        /// </summary>
        private void EnsureCollectionOnControlDescriptor()
        {
            if ((ControlDescriptor != null) && (ControlDescriptor is EnumControlDescriptorBase<CheckItem>) && ItemsSource != null && mIsDataBindingInitialized)
            {
                EnumCollection<CheckItem> myCollection = ItemsSource as EnumCollection<CheckItem >;
                EnumControlDescriptorBase<CheckItem> myControlDescriptor = ControlDescriptor as EnumControlDescriptorBase<CheckItem>;
                myControlDescriptor.Collection.AllowMultipleSelection = myCollection.AllowMultipleSelection;
                ((ITrustedCollectionAccessor<CheckItem>)myControlDescriptor.Collection).Add(myCollection);
            }
        }

        /// <summary>
        /// Clicks are swallowed while read-only or disabled. Otherwise the hit element is walked up
        /// to its ESCheckBox and that check box's ContentPresenter container, and the click is
        /// swallowed if the item behind that container is read-only.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if ((IsReadOnly) || (!IsEnabled)) e.Handled = true;

            var myPoint = e.GetPosition(this);
            var element = InputHitTest(myPoint) as FrameworkElement;

            if (element != null)
            {
                var checkBox = element.GetVisualParent<ESCheckBox>();
                if (checkBox != null)
                {
                    ContentPresenter px = checkBox.GetVisualParent<ContentPresenter>();
                    if ((ItemContainerGenerator.ItemFromContainer(px) as CheckItem).IsReadOnly)
                    {
                        e.Handled = true;
                    }
                }
            }

            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// Null is allowed; assigning a descriptor of any type other than
        /// EnumControlDescriptorBase&lt;CheckItem&gt; throws NotSupportedException.
        /// </summary>
        private static object OnControlDescriptorCoerce(DependencyObject d, object value)
        {
            if (value != null)
            {
                if (value is EnumControlDescriptorBase<CheckItem>)
                {
                    return value;
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// A new descriptor is wired only once data binding is initialized; otherwise
        /// OnIsDataBindingInitializedChanged wires it later. The old descriptor's handlers are
        /// detached, and list handlers are detached only outside design mode, matching where they
        /// are attached.
        /// </summary>
        static void OnControlDescriptorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESCheckBoxList ctrl = (ESCheckBoxList)d;

            if ((e.NewValue != null) && (ctrl.mIsDataBindingInitialized))
            {
                ctrl.EnsureControlDescriptor();
            }

            if (e.OldValue != null)
            {
                (e.OldValue as ControlDescriptor).PropertyChanged -= ctrl.ESCheckBoxList_ControlDescriptor_PropertyChanged;

                EnumControlDescriptorBase<CheckItem> cd = e.OldValue as EnumControlDescriptorBase<CheckItem>;
                if ((cd != null) && !WpfUtility.IsDesignMode(ctrl))
                {
                    cd.ReadonlyValues.ListChanged -= ctrl.ReadOnly_ListChanged;
                    cd.HiddenValues.ListChanged -= ctrl.Hidden_ListChanged;
                }
            }
        }

        /// <summary>
        /// Order matters: the lock is taken first, then change handlers are attached, then the
        /// current hidden and read-only lists are applied and the source is linked. List handlers
        /// and the list application are skipped in the designer.
        /// </summary>
        private void EnsureControlDescriptor()
        {
            if ((ControlDescriptor != null) && mIsDataBindingInitialized)
            {
                IsLocked = ControlDescriptor.IsReadOnly;
                ControlDescriptor.PropertyChanged += ESCheckBoxList_ControlDescriptor_PropertyChanged;

                EnumControlDescriptorBase<CheckItem> cd = ControlDescriptor as EnumControlDescriptorBase<CheckItem>;
                if ((cd != null) && !WpfUtility.IsDesignMode(this))
                {
                    cd.ReadonlyValues.ListChanged += ReadOnly_ListChanged;
                    cd.HiddenValues.ListChanged += Hidden_ListChanged;

                    EnsureHiddenValues();
                    EnsureReadonlyValues();
                    EnsureCollectionOnControlDescriptor();
                }
            }
        }

        private void ESCheckBoxList_ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Deferred at Background priority; only the IsReadOnly property is acted on, by
            // re-deriving the lock.
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                if (e.PropertyName == "IsReadOnly")
                {
                    IsLocked = ControlDescriptor.IsReadOnly;
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Finds the item whose RealBindingName equals the changed name and ignores names with no
        /// match. Per the switch, Deleted hides the item and Added shows it. Its container is also
        /// collapsed to zero height, or restored to visible with automatic height; an item without
        /// a generated container only gets its flag set.
        /// </summary>
        private void Hidden_ListChanged(object sender, ListChangedEventArg<string> e)
        {
            string autoProperty = e.Item;
            EnumCollection<CheckItem> myEnumCollection = ItemsSource as EnumCollection<CheckItem>;
            if (myEnumCollection == null) { return; }
            CheckItem item = myEnumCollection.FirstOrDefault(a => a.RealBindingName == autoProperty);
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

                DispatcherExt.SafeInvoke(Dispatcher, () =>
                {
                    ContentPresenter myRowP = ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;

                    switch (e.State)
                    {
                        case ItemState.Deleted:
                            if (myRowP != null)
                            {
                                myRowP.Visibility = Visibility.Collapsed;
                                myRowP.Height = 0;
                            }
                            return;

                        case ItemState.Added:
                            if (myRowP != null)
                            {
                                myRowP.Visibility = Visibility.Visible;
                                myRowP.Height = Double.NaN;
                            }
                            break;
                    }
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Finds the item by RealBindingName and ignores unmatched names. Per the switch, Deleted
        /// makes the item read-only and Added makes it editable.
        /// </summary>
        private void ReadOnly_ListChanged(object sender, ListChangedEventArg<string> e)
        {
            string bindingName = e.Item;
            EnumCollection<CheckItem> checkCol = ItemsSource as EnumCollection<CheckItem>;
            if (checkCol == null) { return; }
            CheckItem item = checkCol.FirstOrDefault(a => a.RealBindingName == bindingName);
            if (item != null)
            {
                DispatcherExt.SafeInvoke(Dispatcher, () =>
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
                }, CancellationToken);
            }
        }

        #region Gestione messaggi di errore
        /// <summary>
        /// Exposed through IControlBinding.Errors; Dispose clears it and sets it to null.
        /// </summary>
        private List<MessageItem> _errors = null;

        /// <summary>
        /// Il modo con cui viene settato l'errore viene deciso dal client
        /// </summary>
        /// <param name="msgList"></param>
        public void SetErroMessageOnItem(IEnumerable<MessageItem> msgList)
        {
            // A null list is ignored; items without a matching message keep their current error
            // text.
            if (msgList == null) return;

            // Walks the items by index, and only those with generated containers are updated.
            for (int i = 0; i < Items.Count; i++)
            {
                ContentPresenter px = ItemContainerGenerator.ContainerFromIndex(i) as ContentPresenter;
                if (px != null)
                {
                    ESCheckBox chk = px.FindVisualChild<ESCheckBox>();
                    if (chk != null)
                    {
                        // Takes the first message whose Property equals the check box's non-empty
                        // RealBindingName.
                        var item = msgList.Cast<MessageItem>().Where(msg => msg.Property == chk.RealBindingName && !String.IsNullOrEmpty(chk.RealBindingName)).FirstOrDefault();
                        // Messages with a LinkedSource are skipped. A matched message must be a
                        // TextItem, because the cast throws otherwise.
                        if (item != null && String.IsNullOrEmpty(item.LinkedSource))
                        {
                            chk.ErrorMessage = ((TextItem)item).Text;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Ctrl+Alt+Enter goes straight to the base handler even when read-only. Other
        /// non-navigation keys, such as Space, are swallowed while read-only or disabled. In
        /// Vertical orientation, arrow keys are swallowed when the predicted focus target is not an
        /// ESCheckBox, which keeps arrow navigation inside the list.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) && ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt) && (e.Key == Key.Return))
            {
                base.OnPreviewKeyDown(e);
                return;
            }

            if (!WpfUtility.ListNavigationKeys.Contains(e.Key))
            {
                if (IsReadOnly || !IsEnabled)
                {
                    e.Handled = true;
                }
            }

            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                    if (!e.Handled && (Orientation == Orientation.Vertical))
                    {
                        if (!CanMoveFocus(e.Key == Key.Up ? FocusNavigationDirection.Up : FocusNavigationDirection.Down))
                        {
                            e.Handled = true;
                        }
                    }
                    break;

                case Key.Left:
                case Key.Right:
                    if (!e.Handled && (Orientation == Orientation.Vertical))
                    {
                        if (!CanMoveFocus(e.Key == Key.Right ? FocusNavigationDirection.Right : FocusNavigationDirection.Left))
                        {
                            e.Handled = true;
                        }
                    }
                    break;
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Predicts from the currently focused element; it returns false when nothing is focused or
        /// when the target is not an ESCheckBox.
        /// </summary>
        private bool CanMoveFocus(FocusNavigationDirection direction)
        {
            UIElement focused = Keyboard.FocusedElement as UIElement;
            DependencyObject predictFocus = focused != null ? focused.PredictFocus(direction) : null;
            return (predictFocus is ESCheckBox);
        }

        /// <summary>
        /// Returns 0 when the source does not expose ITrustedCollectionAccessor.
        /// </summary>
        public int NumberOfSelectedItems
        {
            get
            {
                ITrustedCollectionAccessor<CheckItem> collection = ItemsSource as ITrustedCollectionAccessor<CheckItem>;
                if (collection != null)
                {
                    return collection.SelectedItems.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Pushes SelectedValues to the bound source when a binding exists and then always reports
        /// success; callback must not be null.
        /// </summary>
        public void Validate(Action<bool> callback)
        {
            var bindingExp = BindingOperations.GetBindingExpressionBase(this, DataPropertyName);
            if (bindingExp != null)
            {
                bindingExp.UpdateSource();
            }
            callback.Invoke(true);
        }

        public void RejectChanges()
        {
        }

        /// <summary>
        /// Space counts as an input key only without modifiers, so Shift+Space falls back to the
        /// navigation-key list.
        /// </summary>
        public bool IsInputKey(Key key)
        {
            if ((key == Key.Space) && (Keyboard.Modifiers == ModifierKeys.None))
            {
                return true;
            }
            else
            {
                return WpfUtility.ListNavigationKeys.Contains(key); 
            }
        }
        #endregion

        public DependencyProperty ControlDescriptorPropertyName
        {
            get { return ControlDescriptorProperty; }
        }

        public string ControlDescriptorName { get; set; }

        string mRealBindingName = null;
        public string RealBindingName
        {
            get { return mRealBindingName; }
            set { mRealBindingName = value; }
        }

        bool IControlBinding.IsReadonly
        {
            get
            {
                return IsReadOnly;
            }
        }

        /// <summary>
        /// Gate for the descriptor, hidden-list, read-only-list and collection-link work; the
        /// binding host sets it through IControlBinding.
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
                // Acts only on a change; a change to true runs the deferred setup, and a change to
                // false does nothing.
                if (mIsDataBindingInitialized != value)
                {
                    mIsDataBindingInitialized = value;
                    OnIsDataBindingInitializedChanged();
                }
            }
        }

        /// <summary>
        /// EnsureControlDescriptor already applies the lists and the link for an enum descriptor at
        /// run time. The calls that follow repeat them and also cover the designer and the case
        /// with no descriptor.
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

        List<MessageItem> IControlBinding.Errors
        {
            get { return _errors; }
        }

        /// <summary>
        /// The IsReadOnly setter ORs this flag in. Turning it off while the control is locked or
        /// browsing leaves the control read-only.
        /// </summary>
        bool mOverrideIsReadOnly = false;
        bool IControlBinding.OverrideIsReadOnly
        {
            get
            {
                return mOverrideIsReadOnly;
            }
            set
            {
                mOverrideIsReadOnly = value;
                if (value != IsReadOnly) { IsReadOnly = value; }
            }
        }

        bool mOverrideIsRequired = false;
        bool IControlBinding.OverrideIsRequired
        {
            get
            {
                return mOverrideIsRequired;
            }
            set
            {
                // The field is set before IsRequired so that the setter's OR with the override
                // already sees the new value.
                mOverrideIsRequired = value;
                if (IsRequired != value) { IsRequired = value; }
            }
        }

        /// <summary>
        /// Reacts only to PropertyChangedEventManager notifications for SelectedItems from an
        /// accessor collection, rebuilding both selection arrays synchronously on the dispatcher.
        /// It returns true for every event.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(PropertyChangedEventManager))
            {
                var collection = sender as ITrustedCollectionAccessor<CheckItem>;
                PropertyChangedEventArgs args = e as PropertyChangedEventArgs;
                if (collection != null && args != null && args.PropertyName == "SelectedItems")
                {
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        SetValue(SelectedValuesPropertyKey, collection.SelectedItems.ToArray());
                        SetValue(SelectedIndexesPropertyKey, collection.SelectedItems.Select(a => Items.IndexOf(a)).ToArray());
                    }, CancellationToken);
                }
            }

            return true;
        }

        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        /// <summary>
        /// Tears down in order: errors, context menu, descriptor handlers, item check boxes,
        /// handlers on items and collection, behaviour, bindings, visual-tree handlers, source and
        /// template.
        /// </summary>
        protected virtual void Dispose()
        {
            if (_errors != null)
            {
                _errors.Clear();
            }
            _errors = null;

            Core.ContextMenu myContextMenu = this.ContextMenu as Core.ContextMenu;
            if (myContextMenu != null)
            {
                myContextMenu.Dispose();
            }
            myContextMenu = null;

            if (ControlDescriptor != null)
            {
                ControlDescriptor.PropertyChanged -= ESCheckBoxList_ControlDescriptor_PropertyChanged;

                EnumControlDescriptorBase<CheckItem> cd = ControlDescriptor as EnumControlDescriptorBase<CheckItem>;
                if (cd != null)
                {
                    cd.ReadonlyValues.ListChanged -= ReadOnly_ListChanged;
                    cd.HiddenValues.ListChanged -= Hidden_ListChanged;
                }

                // Clearing the descriptor runs OnControlDescriptorChanged with the old value,
                // which removes the same handlers again; removing a handler that is not attached
                // has no effect.
                ControlDescriptor = null;
            }

            foreach (var item in this.Items)
            {
                ESCheckBox oChk = ItemContainerGenerator.ContainerFromItem(item).FindVisualChild<ESCheckBox>();
                if (oChk != null)
                {
                    ((IDisposable)oChk).Dispose();
                }
            }

            if (ItemsSource != null)
            {
                // Any non-null ItemsSource has passed coercion, so this cast holds.
                var checkCol = (EnumCollection<CheckItem>)ItemsSource;

                foreach (var a in checkCol)
                {
                    EventHelper.RemoveAllEventHandlers(a);
                }

                EventHelper.RemoveAllEventHandlers(checkCol);
            }

            IDisposable myBehaviour;
            myBehaviour = mBehaviour;
            if (myBehaviour != null) { myBehaviour.Dispose(); }

            BindingOperations.ClearAllBindings(this);

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            // Clearing the source runs OnItemsSourcePropertyChanged with the old collection, which
            // removes the SelectedItems weak listener.
            ClearValue(ItemsSourceProperty);
            Template = null;
        }

        /// <summary>
        /// Passes focus to the first item's container; it does nothing for an empty list or while
        /// containers are still being generated.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            if ((ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated) && Items.Count > 0)
            {
                var px = ItemContainerGenerator.ContainerFromIndex(0) as UIElement;
                if (px != null)
                {
                    px.Focus();
                }
            }
        }

        #region New Code

        /// <summary>
        /// Template parts found in OnApplyTemplate; each is null when the template lacks it, and
        /// every user checks for null.
        /// </summary>
        protected ContentPresenter mPartHeader = null;
        protected Shape mPartHeaderBackground = null;
        protected WrapPanel mPartPanel = null;

        /// <summary>
        /// Template parts must be found before EnsureDescription and EnsureVisualState use them.
        /// When CheckList has entries, it replaces the items source with items built from them: at
        /// run time only entries whose licence check passes, in the designer all of them.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartHeader = Template.FindName("PART_Header", this) as ContentPresenter;
            mPartHeaderBackground = Template.FindName("PART_HeaderBackground", this) as Shape;
            mPartPanel = Template.FindName("PART_Panel", this) as WrapPanel;


            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                mBehaviour = new GenericBehaviour();
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                mContainerSettings = mBehaviour.GetContainerSettings();
            }

            EnsureDescription();
            EnsureVisualState();

            if (CheckList.Count > 0)
            {
                EnumCollection<CheckItem> myItems = new EnumCollection<CheckItem>();
                myItems.AllowMultipleSelection = true;

                if (WpfUtility.IsDesignMode(this))
                {
                    foreach (Check check in CheckList)
                    {
                        myItems.Add(new CheckItem { Text = check.Text, Property = check.Property });
                    }

                    // Designer only: check-box descriptions are filled in once containers exist.
                    ItemContainerGenerator.StatusChanged += DesignerItemContainerGenerator_StatusChanged;
                }
                else
                {
                    foreach (Check check in CheckList.Where(a => a.IsLicenseOk()))
                    {
                        myItems.Add(new CheckItem { Text = check.Text, Property = check.Property });
                    }
                }

                EnsureOrientation();
                // Goes through coercion unchanged and then through OnItemsSourcePropertyChanged,
                // which takes the selection snapshot and links the descriptor.
                ItemsSource = myItems;
            }
        }

        /// <summary>
        /// Unsubscribes on the first generated status, so it runs once. The description copy is
        /// queued at Background priority, after the generation pass.
        /// </summary>
        private void DesignerItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= DesignerItemContainerGenerator_StatusChanged;

                DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
                {
                    foreach (var item in this.Items.OfType<CheckItem>())
                    {
                        ContentPresenter px = ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;
                        ESCheckBox chk = px.FindVisualChild<ESCheckBox>();
                        if (chk != null)
                        {
                            chk.Description = item.Text;
                        }
                    }
                }, DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Read only in OnApplyTemplate, so entries added after the template is applied produce no
        /// items.
        /// </summary>
        public List<Check> CheckList { get; set; }

        #endregion

        /// <summary>
        /// Gives access to the explicitly implemented IControlBinding members, such as the override
        /// flags, from inside the class.
        /// </summary>
        protected IControlBinding iThis
        {
            get { return this; }
        }

        string IControlBinding.PropertyPath { get; set; }

        /// <summary>
        /// Both directions run synchronously on the dispatcher so the host can call them from
        /// another thread.
        /// </summary>
        string IControlBinding.ToolTip
        {
            get
            {
                return DispatcherExt.SafeInvoke(Dispatcher, () =>
                {
                    return ToolTip as string;
                }, CancellationToken);
            }
            set
            {
                DispatcherExt.SafeInvoke(Dispatcher, () =>
                {
                    ToolTip = value;
                }, CancellationToken);
            }
        }

        /// <summary>
        /// The containers stay the ItemsControl default ContentPresenter, which is why the rest of
        /// the class casts containers to ContentPresenter.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return base.GetContainerForItemOverride();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
        }

        #region EnableWrapping

        public bool EnableWrapping
        {
            get { return (bool)GetValue(EnableWrappingProperty); }
            set { SetValue(EnableWrappingProperty, value); }
        }
        public static readonly DependencyProperty EnableWrappingProperty =
            DependencyProperty.Register("EnableWrapping", typeof(bool), typeof(ESCheckBoxList),
                new FrameworkPropertyMetadata(defaultValue: true, FrameworkPropertyMetadataOptions.AffectsRender));

        #endregion
    }
}
