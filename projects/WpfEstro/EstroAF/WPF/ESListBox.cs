/*
 * Extends the WPF ListBox so that a list bound to a ListBoxControlDescriptor keeps the
 * descriptor's current item, read-only state and add/delete permissions in step with the on-screen
 * selection. OnInitialized first records the brushes set in XAML and checks bindings;
 * OnApplyTemplate then looks up the optional template parts and, at runtime only, wires the add
 * and delete commands from ListBoxBehaviour, the selection timer and the mass check box. Selection
 * changes restart a 200 ms timer whose Elapsed handler pushes the selection to the descriptor
 * through the dispatcher. Assigning ItemsSource finds IsSelected/IsVisible/IsChecked properties on
 * the row type by reflection, and Dispose detaches every handler wired here.
 */
namespace Pellarex.EstroAF.WPF
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.ControlBehaviours;
    using Pellarex.EstroAF.WPF.Core;
    using static Pellarex.EstroAF.WPF.Core.ControlTheme;
    using System.Timers;
    using System.Threading;
    using System.ComponentModel;
    using Border = System.Windows.Controls.Border;

    /// <summary>
    /// The template may also supply PART_ButtonAdd and PART_MassiveCheckBox, which OnApplyTemplate
    /// looks up by name as well. Every part is optional, because every lookup result is
    /// null-checked before use.
    /// </summary>
    [TemplatePart(Name = "PART_Description", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_Border", Type = typeof(Border))]
    [TemplatePart(Name = "PART_HeaderBackground", Type = typeof(System.Windows.Shapes.Shape))]
    [TemplatePart(Name = "PART_ItemsPresenter", Type = typeof(ItemsPresenter))]
    public class ESListBox : ListBox, IDisposable, IListBinding, IControlDesign
    {
        /// <summary>
        /// Obtained from the behaviour in OnApplyTemplate at runtime; until then it stays null and
        /// the CancellationToken property falls back to CancellationToken.None.
        /// </summary>
        protected ContainerSettings mContainerSettings = null;
        /// <summary>
        /// Resolved by EnsureDataContext from the row type of ItemsSource; null when ItemsSource is
        /// not an IList, the row type is not a class, or no property has the configured name.
        /// </summary>
        private PropertyInfo mIsSelectedPropertyInfo = null;
        private PropertyInfo mIsVisiblePropertyInfo = null;
        private PropertyInfo mIsCheckedPropertyInfo = null;
        /// <summary>
        /// Template parts stay null until OnApplyTemplate runs or when the template lacks them, so
        /// every method that uses them checks for null first.
        /// </summary>
        private TextBlock mPartDescription = null;
        private InnerToggleButton mPartAddButton = null;
        private Border mPartBorder = null;
        private ItemsPresenter mPartItemsPresenter = null;
        private TristateCheckBox mPartMassiveCheckBox = null;
        private Shape mPartHeaderBackground = null;
        /// <summary>
        /// Created in the constructor; supplies the container settings, registers the add/delete
        /// actions, is notified of current-item changes and closes the hosting container after a
        /// user select.
        /// </summary>
        private ListBoxBehaviour mBehaviour = null;
        /// <summary>
        /// Restarted on every selection change and stopped in its own Elapsed handler, so a burst
        /// of changes yields a single EnsureCurrentItem call.
        /// </summary>
        private System.Timers.Timer mSelectionTimer = null;

        // XAML properties (proprietà impostate in XAML)
        private Brush mXamlBackground = null;
        /// <summary>
        /// Captured in OnInitialized; null means no XAML value was given and
        /// EnsureVisualState/EnsureForeground fall back to the themed brush.
        /// </summary>
        private Brush mXamlBorderBrush = null;
        private Brush mXamlForeground = null;
        private Brush mXamlDescriptionForeground = null;

        // Events
        public static readonly RoutedEvent UserSelectEvent = EventManager.RegisterRoutedEvent("UserSelect", RoutingStrategy.Direct, typeof(EventHandler), typeof(ESListBox));

        /// <summary>
        /// Filled with binding warnings by CheckBindingProperties and exposed through
        /// IListBinding.Errors; Dispose clears it and sets it to null.
        /// </summary>
        protected List<MessageItem> mErrors = new List<MessageItem>();

        // Dependency properties
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ESListBox), new FrameworkPropertyMetadata(string.Empty, OnDescriptionPropertyChanged));
        /// <summary>
        /// Storing the new brush in the field lets a value set after OnInitialized replace the one
        /// captured there; EnsureForeground then reapplies it at once.
        /// </summary>
        public static readonly DependencyProperty DescriptionForegroundProperty = DependencyProperty.Register("DescriptionForeground", typeof(Brush), typeof(ESListBox), new FrameworkPropertyMetadata(null, (o, e) =>
        {
            (o as ESListBox).mXamlDescriptionForeground = e.NewValue as Brush;
            (o as ESListBox).EnsureForeground();
        }, null));

        // Fields
        private string mLicenseGroup = default(string);
        /// <summary>
        /// Changes only toggle the add button's visibility through EnsureAllowAddNew; the
        /// descriptor can overwrite the value later.
        /// </summary>
        public static readonly DependencyProperty AllowAddNewProperty = DependencyProperty.Register("AllowAddNew", typeof(bool), typeof(ESListBox), new FrameworkPropertyMetadata(true, OnAllowAddNewPropertyChanged));
        /// <summary>
        /// Read by EnsureAllowDelete, by the delete CanExecuteChanged handler and by RemoveItem.
        /// </summary>
        public static readonly DependencyProperty AllowDeleteProperty = DependencyProperty.Register("AllowDelete", typeof(bool), typeof(ESListBox), new PropertyMetadata(true, OnAllowDeletePropertyChanged));
        /// <summary>
        /// The change callback detaches the old descriptor and subscribes to the new one through
        /// EnsureControlDescriptor.
        /// </summary>
        public static readonly DependencyProperty ControlDescriptorProperty = DependencyProperty.Register("ControlDescriptor", typeof(ControlDescriptor), typeof(ESListBox), new FrameworkPropertyMetadata(null, OnControlDescriptorPropertyChanged));

        /// <summary>
        /// Lock state coming from the descriptor, or from IsReadonly when no descriptor is set; see
        /// the IsLocked property for how it propagates.
        /// </summary>
        private bool mIsLocked = false;
        private ICommand mAddNewCommand = null;
        private ICommand mDeleteCommand = null;
        /// <summary>
        /// Until this becomes true EnsureCurrentItem does nothing, so no selection is pushed to the
        /// descriptor before the data binding is complete.
        /// </summary>
        private bool mIsDataBindingInitialized = default(bool);
        private ColumnDefinitions mColumnDefinitions = default(ColumnDefinitions);
        private List<string> mHiddenColumns = null;
        private bool mIsReadonly = false;
        private bool mIsBrowsing = false;
        private bool mOverrideIsReadOnly = false;

        // Static constructor
        static ESListBox()
        {
            // Registers the per-type metadata once for all instances of ESListBox.
            Type lType = typeof(ESListBox);
            DefaultStyleKeyProperty.AddOwner(lType, new FrameworkPropertyMetadata(lType));
            // Every new ItemsSource triggers EnsureDataContext, which resolves the reflected
            // properties again for the new row type.
            ItemsSourceProperty.AddOwner(lType, new FrameworkPropertyMetadata(null, OnItemsSourcePropertyChanged));
            // The coerce callback always returns false, so the list itself never becomes focusable
            // whatever value is set.
            FocusableProperty.AddOwner(lType, new FrameworkPropertyMetadata(false, null, FocusablePropertyCorce));
            // Keeps the base default value and adds a callback so the visual state is redrawn when
            // IsEnabled changes.
            IsEnabledProperty.AddOwner(lType, new FrameworkPropertyMetadata(IsEnabledProperty.DefaultMetadata.DefaultValue, OnIsEnabledPropertyChanged));
        }

        /// <summary>
        /// .ctro
        /// </summary>
        public ESListBox()
        {
            // Default property and action names; they must be changed before ItemsSource is
            // assigned or the template is applied, because those steps read them.
            IsSelectedPropertyName = "IsSelected";
            IsVisiblePropertyName = "IsVisible";
            IsCheckedPropertyName = "IsChecked";
            AddNewAction = "AddNewItem";
            DeleteAction = "DeleteItem";
            mBehaviour = new ListBoxBehaviour();
            // The Elapsed handler is attached only in OnApplyTemplate at runtime, so in design
            // mode the timer starts but calls nothing.
            mSelectionTimer = new System.Timers.Timer(200d);
            // Clearing the brushes here means OnInitialized captures null unless XAML set a value,
            // and null makes the themed defaults apply.
            Background = null;
            BorderBrush = null;
            Foreground = null;
        }


        #region Pubblic properties

        /// <summary>
        /// Passed to each dispatcher call so that queued UI work can be cancelled through the
        /// container settings.
        /// </summary>
        internal CancellationToken CancellationToken { get { return mContainerSettings != null ? mContainerSettings.CancellationToken : CancellationToken.None; } }

        /// <summary>
        /// Nome della proprietà che contiene lo IsSelected
        /// </summary>
        public string IsSelectedPropertyName { get; set; }

        /// <summary>
        /// Nome della proprietà che contiene lo IsVisble
        /// </summary>
        public string IsVisiblePropertyName { get; set; }

        /// <summary>
        /// Nome della proprietà che contiene lo IsChecked
        /// </summary>
        public string IsCheckedPropertyName { get; set; }

        /// <summary>
        /// PropertyInfo della proprietà IsSelected
        /// </summary>
        internal PropertyInfo IsSelectedPropertyInfo { get { return mIsSelectedPropertyInfo; } }

        /// <summary>
        /// PropertyInfo della proprietà IsVisible
        /// </summary>
        internal PropertyInfo IsVisiblePropertyInfo { get { return mIsVisiblePropertyInfo; } }

        internal PropertyInfo IsCheckedPropertyInfo { get { return mIsCheckedPropertyInfo; } }

        /// <summary>
        /// La proprietà è impostata in XAML
        /// </summary>
        protected bool XAMLIsReadOnly { get; set; }


        // evento UserSelect
        public event EventHandler UserSelect
        {
            // Backs the CLR event with the routed UserSelectEvent, which uses Direct routing and
            // is raised only on this control.
            add { AddHandler(UserSelectEvent, value); }
            remove { RemoveHandler(UserSelectEvent, value); }
        }

        /// <summary>
        /// Name of the behaviour action bound to the add button; an empty value leaves the add
        /// button without a command.
        /// </summary>
        public string AddNewAction { get; set; }

        /// <summary>
        /// Name of the behaviour action run by RemoveItem; an empty value leaves mDeleteCommand
        /// null and deletion disabled.
        /// </summary>
        public string DeleteAction { get; set; }

        /// <summary>
        /// Indica se è attiva un operazione massiva di impostazione dello IsChecked
        /// </summary>
        internal bool RunningMassiveIsCheckedOperation { get; set; }

        #endregion

        #region dependency proeprties binders

        /// <summary>
        /// testo da visualizzare come titolo
        /// </summary>
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        /// <summary>
        /// Keeps the header text and its visibility in step with Description.
        /// </summary>
        private static void OnDescriptionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ESListBox).EnsureDescription();
        }

        public Brush DescriptionForeground
        {
            get { return (Brush)GetValue(DescriptionForegroundProperty); }
            set { SetValue(DescriptionForegroundProperty, value); }
        }

        /// <summary>
        /// Test di licenza
        /// </summary>
        public string LicenseGroup
        {
            // The license check runs in the setter only once the control is initialized and not in
            // design mode; for values set earlier OnInitialized performs the check.
            get
            {
                return mLicenseGroup;
            }
            set
            {
                if (mLicenseGroup != value)
                {
                    mLicenseGroup = value;
                    // solo se l'oggetto è già inizilizzato (perchè da design Source è corretto)
                    if (IsInitialized && !string.IsNullOrEmpty(value))
                    {
                        // verifica che siano dichiarare le librerie richiesta
                        // per il licensegroup
                        if (!WpfUtility.IsDesignMode(this))
                            WpfUtility.CheckLicenseGroup(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// permette l'aggiunta di un nuovo elemento all'elenco attraverso 
        /// il tasto '+' che viene visualizzato in alto a destra
        /// </summary>
        public bool AllowAddNew
        {
            get { return (bool)GetValue(AllowAddNewProperty); }
            set { SetValue(AllowAddNewProperty, value); }
        }

        private static void OnAllowAddNewPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ESListBox)d).EnsureAllowAddNew();
        }

        /// <summary>
        /// Only controls visibility; whether the button is enabled is handled by its command and by
        /// EnsureReadonlyOnItems.
        /// </summary>
        private void EnsureAllowAddNew()
        {
            if (mPartAddButton != null)
                mPartAddButton.Visibility = AllowAddNew ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Consente di disabilitare la cancellazione di un elemento 
        /// </summary>
        /// <remarks>
        /// Valore preso da opzione DescriptorPropertyName per maggiore coerenza applicativa</remarks>
        public bool AllowDelete
        {
            get { return (bool)GetValue(AllowDeleteProperty); }
            set { SetValue(AllowDeleteProperty, value); }
        }

        private static void OnAllowDeletePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ESListBox)d).EnsureAllowDelete();
        }

        /// <summary>
        /// Refreshes only the container of the selected item; the other rows get their delete
        /// button state from mDeleteCommand_CanExecuteChanged.
        /// </summary>
        private void EnsureAllowDelete()
        {
            if (SelectedItem != null)
            {
                ESListBoxItem item = ItemContainerGenerator.ContainerFromItem(SelectedItem) as ESListBoxItem;
                if (item != null)
                    item.EnsureAllowRemove();
            }
        }

        /// <summary>
        /// Control Descriptor
        /// </summary>
        public ControlDescriptor ControlDescriptor
        {
            get { return (ControlDescriptor)GetValue(ControlDescriptorProperty); }
            set { SetValue(ControlDescriptorProperty, value); }
        }

        /// <summary>
        /// Unsubscribing the old descriptor before EnsureControlDescriptor subscribes the new one
        /// keeps a replaced descriptor from still driving this control.
        /// </summary>
        private static void OnControlDescriptorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ControlDescriptor oldDescriptor = e.OldValue as ControlDescriptor;
            if (oldDescriptor != null)
                oldDescriptor.PropertyChanged -= ((ESListBox)d).ControlDescriptor_PropertyChanged;
            ((ESListBox)d).EnsureControlDescriptor();
        }

        /// <summary>
        /// Assicura la correttezza delle proprietà rilevate ad esempio dal  ControlDescriptor
        /// </summary>
        protected void EnsureControlDescriptor()
        {
            // Runs through the dispatcher because the method is also reached from the timer thread
            // and from descriptor change notifications.
            this.Dispatcher.SafeInvoke(() =>
            {
                if (ControlDescriptor != null)
                {
                    // Utilizza queste proprietà perchè il il contatto con il descrittore "veloce" è avvenuto dal ContainerControl
                    IsLocked = ControlDescriptor.IsReadOnly;
                    ControlDescriptor.PropertyChanged += ControlDescriptor_PropertyChanged;
                    if (ControlDescriptor is ListBoxControlDescriptor)
                    {
                        ListBoxControlDescriptor cd = ControlDescriptor as ListBoxControlDescriptor;
                        AllowAddNew = cd.AllowAddNew;
                        AllowDelete = cd.AllowDelete;
                        // With the new descriptor in place, the current selection is pushed to it
                        // right away.
                        EnsureCurrentItem();
                    }
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Read through the dispatcher so the dependency property can be reached from non-UI
        /// threads as well.
        /// </summary>
        private ListBoxControlDescriptor GetControlDescriptor()
        {
            return this.Dispatcher.SafeInvoke(() =>
            {
                return ControlDescriptor as ListBoxControlDescriptor;
            }, CancellationToken);
        }

        /// <summary>
        /// Assicura il corretto allineamento della proprietà CurrentItem di Slave
        /// </summary>
        protected void EnsureCurrentItem()
        {
            // Pushes SelectedItem to the descriptor only when a ListBoxControlDescriptor and
            // ItemsSource are set, the control is not in design mode, binding is initialized and
            // the descriptor's CurrentItem differs from the selection.
            this.Dispatcher.SafeInvoke(() =>
            {
                ListBoxControlDescriptor cd = GetControlDescriptor();
                if (cd != null && ItemsSource != null && !WpfUtility.IsDesignMode(this))
                {
                    if (cd.CurrentItem != SelectedItem && iThis.IsDataBindingInitialized)
                    {
                        // The behaviour is notified before the descriptor's UICurrentItem is set
                        // through the trusted setter, and QueryAllowAction is called after it.
                        mBehaviour.CurrentChanged(SelectedItem, iThis.PropertyPath);
                        object entity = WpfUtility.GetItemObject(this.SelectedItem);
                        (ControlDescriptor as ITrustedSetterDescriptor).Set(nameof(IControlDescriptorStore.UICurrentItem), entity);
                        mBehaviour.QueryAllowAction();
                        // informa il descrittore che si è cambiato il valore
                        if (cd.CurrentPositionChanged != null)
                        {
                            // The CurrentPositionChanged delegate runs through the IUIManager
                            // taken from DataContext, with the cancellation token of this control.
                            var uimng = this.Dispatcher.SafeInvoke<IUIManager>(() => { return this.DataContext as IUIManager; });
                            // DataSlave strips every "Entity." from the property path, e.g.
                            // "Entity.Order.Lines" becomes "Order.Lines".
                            var arg = new CurrentPositionArg()
                            {
                                DataSlave = iThis.PropertyPath.Replace("Entity.", ""),
                                CurrentItem = WpfUtility.GetItemObject(entity),
                            };
                            uimng.CallControlDescriptorDelegate(() => cd.CurrentPositionChanged(arg), CancellationToken);
                        }
                    }
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Reacts to only three descriptor properties (IsReadOnly, AllowAddNew, AllowDelete); every
        /// other property name is ignored.
        /// </summary>
        private void ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                ListBoxControlDescriptor cd = ControlDescriptor as ListBoxControlDescriptor;
                switch (e.PropertyName)
                {
                    // Setting IsLocked writes IsReadOnly back to the descriptor, but the equality
                    // check in IsLocked stops that echo from looping.
                    case nameof(ControlDescriptor.IsReadOnly):
                        {
                            if (ControlDescriptor != null)
                                IsLocked = ControlDescriptor.IsReadOnly;
                        }
                        break;
                    case nameof(ListBoxControlDescriptor.AllowAddNew):
                        {
                            if (cd != null)
                                AllowAddNew = cd.AllowAddNew;
                        }
                        break;
                    case nameof(ListBoxControlDescriptor.AllowDelete):
                        {
                            if (cd != null)
                                AllowDelete = cd.AllowDelete;
                        }
                        break;
                }
            }, CancellationToken);
        }

        #endregion

        #region iThis

        /// <summary>
        /// Reads and writes the runtime read-only state kept by the explicit
        /// IListBinding.IsReadonly implementation.
        /// </summary>
        public bool IsReadOnly { get { return iThis.IsReadonly; } set { iThis.IsReadonly = value; } }

        public bool IsBrowsing { get { return iThis.IsBrowsing; } set { iThis.IsBrowsing = value; } }

        /// <summary>
        /// On a real change, writes the value to the descriptor's IsReadOnly and then to
        /// IListBinding.IsReadonly, where it is combined with IsBrowsing and OverrideIsReadOnly.
        /// </summary>
        internal bool IsLocked
        {
            get
            {
                return mIsLocked;
            }
            set
            {
                // The equality check ends the round trip through the descriptor's PropertyChanged
                // and the IsReadonly setter, both of which assign IsLocked again.
                if (mIsLocked != value)
                {
                    mIsLocked = value;
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        if (ControlDescriptor != null)
                            ControlDescriptor.IsReadOnly = value;
                        iThis.IsReadonly = value;
                    }, CancellationToken);
                }
            }
        }


        /// <summary>
        /// Indica se visualizzare gli elementi che permettono la seleziona multipla (CheckBox)
        /// </summary>
        public bool ShowCheckbox { get; set; }

        /// <summary>
        /// Indica se visualizzare la CheckBox per la selezione massiva (CheckBox)
        /// </summary>
        public bool HideMassiveSelectionCheckbox { get; set; }

        #endregion

        #region

        private static void OnIsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ESListBox).EnsureVisualState();
        }

        /// <summary>
        /// Always returns false; per the existing note this stops the list from taking focus when
        /// focus is set on it.
        /// </summary>
        private static object FocusablePropertyCorce(DependencyObject d, object baseValue)
        {
            // impedisce al controllo di prendere il FocusCorrente (cosa che succederebbe quando qualcuno
            // imposta il focus sul listview)
            return false;
        }

        /// <summary>
        /// Only recomputes reflection data; the new source also selects index 0 inside
        /// EnsureDataContext.
        /// </summary>
        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESListBox lList = d as ESListBox;
            lList.EnsureDataContext();
        }

        /// <summary>
        /// Brushes are captured before base.OnInitialized so the values set in XAML are kept apart
        /// from the theme fallbacks applied later.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            mXamlBackground = Background;
            mXamlBorderBrush = BorderBrush;
            mXamlForeground = Foreground;
            mXamlDescriptionForeground = DescriptionForeground;

            base.OnInitialized(e);
            // salva il valore impostato dall'utente per il readonly
            XAMLIsReadOnly = IsReadOnly;



            // verifica che siano dichiarare le librerie richiesta
            // per il licensegroup
            if (!string.IsNullOrEmpty(LicenseGroup) && !WpfUtility.IsDesignMode(this))
                WpfUtility.CheckLicenseGroup(this, LicenseGroup);

            // Binding consistency checks are skipped when DebugSettings.IgnoreDebugAlert is set.
            if (!DebugSettings.IgnoreDebugAlert)
                CheckBindingProperties();

            InitResources();
        }

        /// <summary>
        /// Warns only when ControlDescriptor is bound and IsReadOnly is already true, because the
        /// descriptor then drives read-only state; Description fills the '{0}' of the message.
        /// </summary>
        private void CheckBindingProperties()
        {
            if (System.Windows.Data.BindingOperations.GetBinding(this, ESListBox.ControlDescriptorProperty) != null)
            {
                // controlli su controldescriptor settato
                if (IsReadOnly)
                    mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Warning, Description));
                OnCheckBindingProperties();
            }
        }

        /// <summary>
        /// Override point for subclasses to add their own checks; runs only when ControlDescriptor
        /// is bound.
        /// </summary>
        protected virtual void OnCheckBindingProperties() { }

        /// <summary>
        /// Inizializzazione delle risorse comuni
        /// </summary>
        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        #endregion

        #region Ereditati da FrameworkElement

        /// <summary>
        /// Parts are looked up before base.OnApplyTemplate; the Ensure calls at the end run in
        /// design mode too and apply the current property values to the parts just found.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartDescription = Template.FindName("PART_Description", this) as TextBlock;
            mPartAddButton = Template.FindName("PART_ButtonAdd", this) as InnerToggleButton;
            mPartBorder = Template.FindName("PART_Border", this) as Border;
            mPartItemsPresenter = Template.FindName("PART_ItemsPresenter", this) as ItemsPresenter;
            mPartMassiveCheckBox = Template.FindName("PART_MassiveCheckBox", this) as TristateCheckBox;
            mPartHeaderBackground = Template.FindName("PART_HeaderBackground", this) as Shape;


            base.OnApplyTemplate();

            // runtime
            if (!WpfUtility.IsDesignMode(this))
            {
                // comandi eseguibili attraverso la collection definita dall'utente
                // nel designer
                WpfUtility.InitCommandReceiver(this, mBehaviour);
                // impostazioni di comportamento container (dialog)
                mContainerSettings = mBehaviour.GetContainerSettings();
                // Attached here rather than in the constructor, so design-time selection never
                // reaches the descriptor.
                mSelectionTimer.Elapsed += mSelectionTimer_Elapsed;
                // gestione bottone per azione aggiunta
                if (mPartAddButton != null)
                {
                    if (!string.IsNullOrEmpty(AddNewAction))
                    {
                        // viene inizializzato AddNew prima di EnsureAllowAddNew al fine
                        // di evitare l'abilitazione/disabilitazione del comando                        
                        mAddNewCommand = mBehaviour.RegisterAction(AddNewAction);
                        mPartAddButton.Command = mAddNewCommand;
                        // The click only arms a one-shot generator watcher that selects the last
                        // row once the containers are generated.
                        mPartAddButton.Click += mPartAddButton_Click;
                    }
                }
                // gestione azioni delete
                if (!string.IsNullOrEmpty(DeleteAction))
                {
                    // A null result leaves deletion disabled, because RemoveItem requires
                    // mDeleteCommand.
                    mDeleteCommand = mBehaviour.RegisterAction(DeleteAction);
                    // non è utilizzato il binding perchè le azioni vengono create in fase
                    // di inizializzazione e non in modo dinamico quando questo viene 
                    // inserito nel visual tree. Per questa ragione l'evento CanExecuteChanged
                    // non riceverebbe informazioni sullo stato
                    // Un'altra ragione è che il PART_DeleteButton potrebbe non essere stato ancora creato da WPF
                    if (mDeleteCommand != null)
                        mDeleteCommand.CanExecuteChanged += mDeleteCommand_CanExecuteChanged;
                }
                // gestione massive selection
                if (mPartMassiveCheckBox != null)
                {
                    // imposta lo stato di modifica massiva a false, in modo da evitare 
                    // rincorsioni nel codice
                    RunningMassiveIsCheckedOperation = false;
                    // The box is set and its visibility and value computed before the
                    // Checked/Unchecked handlers are attached, so this initial setup does not
                    // write IsChecked to every item.
                    mPartMassiveCheckBox.IsChecked = false;
                    mPartMassiveCheckBox.IsThreeState = false;
                    SetMassiveCheckBoxVisibility();
                    SetMassiveCheckBoxValue();
                    mPartMassiveCheckBox.Checked += MassiveCheckBox_CheckedOrUnchecked;
                    mPartMassiveCheckBox.Unchecked += MassiveCheckBox_CheckedOrUnchecked;
                }
            }
            EnsureVisualState();
            EnsureDescription();
            EnsureAllowAddNew();
            EnsureAllowDelete();
        }


        /// <summary>
        /// Imposta a tutti gli elementi il valore dello IsChecked della massiva
        /// </summary>
        private void MassiveCheckBox_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            // Writes the box state to the IsChecked property of every item;
            // RunningMassiveIsCheckedOperation is true for the whole loop so other code can tell
            // the mass update apart from single edits.
            if (Items.Count > 0 && IsCheckedPropertyInfo != null)
            {
                RunningMassiveIsCheckedOperation = true;
                foreach (var item in Items)
                    IsCheckedPropertyInfo.SetValue(item, mPartMassiveCheckBox.IsChecked);
                RunningMassiveIsCheckedOperation = false;
            }
        }

        /// <summary>
        /// Impostaqzione dello IsChecked
        /// </summary>
        internal void SetMassiveCheckBoxValue()
        {
            // Derives the header box from the items: with 5 items, 0 checked gives false, 5
            // checked gives true and 2 checked gives null (indeterminate); an empty list gives
            // false.
            if (mPartMassiveCheckBox != null && IsCheckedPropertyInfo != null)
            {
                if (Items.Count == 0)
                {
                    mPartMassiveCheckBox.IsChecked = false;
                    return;
                }
                // Convert.ToBoolean treats a null property value as false, so such rows count as
                // unchecked.
                var count = Items.OfType<object>().Count(a => Convert.ToBoolean(IsCheckedPropertyInfo.GetValue(a)));
                if (count == 0)
                {
                    mPartMassiveCheckBox.IsChecked = false;
                    return;
                }
                if (count == Items.Count)
                {
                    mPartMassiveCheckBox.IsChecked = true;
                    return;
                }
                mPartMassiveCheckBox.IsChecked = null;
            }
        }

        /// <summary>
        /// Visible only when ShowCheckbox is true, HideMassiveSelectionCheckbox is false and the
        /// row type has an IsChecked property.
        /// </summary>
        private void SetMassiveCheckBoxVisibility()
        {
            if (mPartMassiveCheckBox != null)
            {
                mPartMassiveCheckBox.Visibility = !HideMassiveSelectionCheckbox && ShowCheckbox && IsCheckedPropertyInfo != null ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Subscribes on every click; the handler removes itself once generation finishes.
        /// </summary>
        private void mPartAddButton_Click(object sender, RoutedEventArgs e)
        {
            ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        /// <summary>
        /// After generation completes, selects the container at the last index, so a row added at
        /// the end becomes the selection and, through the timer, the descriptor's current item.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                // al termine della generazione di tutti i sottocontenitori mette il focus sull'ultimo
                var lLastContainer = ItemContainerGenerator.ContainerFromIndex(Items.Count - 1) as ListBoxItem;
                if (lLastContainer != null)
                    lLastContainer.IsSelected = true;
            }
        }

        /// <summary>
        /// Combines AllowDelete with the command's CanExecute(null) and pushes the result to every
        /// generated row; items with no container yet are skipped.
        /// </summary>
        private void mDeleteCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            if (mDeleteCommand != null)
            {
                // imposta lo stato per tutti gli elementi
                var lCanExecute = AllowDelete && mDeleteCommand.CanExecute(null);
                foreach (var item in Items)
                {
                    ESListBoxItem lItem = (ESListBoxItem)ItemContainerGenerator.ContainerFromItem(item);
                    if (lItem != null)
                        lItem.ToggleDeleteButtonState(lCanExecute);
                }
            }
        }

        /// <summary>
        /// Restarting the timer debounces selection: moving through rows every 100 ms syncs the
        /// descriptor only once, 200 ms after the last move.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (mSelectionTimer != null)
            {
                mSelectionTimer.Stop();
                mSelectionTimer.Start();
            }
        }

        /// <summary>
        /// Raised on a thread-pool thread; Stop keeps the timer from repeating, and
        /// EnsureCurrentItem moves the work onto the dispatcher.
        /// </summary>
        private void mSelectionTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            mSelectionTimer.Stop();
            EnsureCurrentItem();
        }

        /// <summary>
        /// Hit-tests the click point and walks up to the enclosing ESListBoxItem, so double clicks
        /// on the header or empty space raise no UserSelect.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                var lPoint = e.GetPosition(this);
                DependencyObject clickedItem = this.InputHitTest(lPoint) as DependencyObject;
                if (clickedItem != null)
                {
                    // controlla se è stato cliccato sulla riga 
                    ESListBoxItem clickedRow = clickedItem.GetVisualParent<ESListBoxItem>();
                    if (clickedRow != null)
                        RaiseUserSelect(clickedRow.DataContext, null);
                }
                // The base handler is called only at runtime, inside the design-mode check.
                base.OnMouseDoubleClick(e);
            }
        }

        /// <param name="rowDataContext"></param>
        /// <param name="callback">Indica se la sorgente dell'evento è il descrittore veloce</param>
        private void RaiseUserSelect(object rowDataContext, System.Action<bool> callback)
        {
            ListBoxControlDescriptor cd = GetControlDescriptor();
            if (cd != null && cd.UserSelect != null && rowDataContext != null)
            {
                EnsureCurrentItem();
                var arg = new UserSelectArg()
                {
                    DataSlave = iThis.PropertyPath.Replace("Entity.", ""),
                    CurrentItem = WpfUtility.GetItemObject(rowDataContext),
                    CloseWindow = true
                };
                // When DataContext is not an IUIManager, neither the delegate nor the callback
                // runs on this path.
                var uimng = this.DataContext as IUIManager;
                if (uimng != null)
                {
                    uimng.CallControlDescriptorDelegate(state =>
                    {
                        // The delegate receives the arg passed as state and may clear CloseWindow,
                        // which is then read back on the dispatcher.
                        cd.UserSelect((UserSelectArg)state);
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            if (arg.CloseWindow)
                            {
                                if (mBehaviour != null)
                                    mBehaviour.CloseContainer();
                            }
                            else
                                RaiseEvent(new RoutedEventArgs(UserSelectEvent));
                            // The callback receives the final CloseWindow flag.
                            if (callback != null)
                                callback(arg.CloseWindow);
                        }, CancellationToken);
                    }, arg, true, CancellationToken);
                }
            }
            else
            {
                // sovrascrive i parametri lliberi con l'item selezionato
                RaiseEvent(new RoutedEventArgs(UserSelectEvent, WpfUtility.GetItemObject(rowDataContext)));
                // With no delegate the routed event carries the row's item object as its source,
                // and the callback is told true.
                if (callback != null)
                    callback(true);
            }
        }

        /// <summary>
        /// Ensures the description.
        /// </summary>
        private void EnsureDescription()
        {
            // An empty or null Description collapses the header text block.
            if (mPartDescription != null)
            {
                mPartDescription.Text = Description;
                mPartDescription.Visibility = string.IsNullOrEmpty(Description) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// impostazione visual state basato sul'opzione IsEnabled
        /// </summary>
        private void EnsureVisualState()
        {
            // Does nothing before initialization because the XAML brushes are captured only in
            // OnInitialized.
            if (!IsInitialized)
                return;
            if (WpfUtility.IsDesignMode(this))
            {
                // designtime
                if (mPartHeaderBackground != null)
                    mPartHeaderBackground.Fill = new SolidColorBrush(Color.FromRgb(0x35, 0x59, 0x7E));
                if (mPartBorder != null)
                {
                    mPartBorder.Background = Brushes.White;
                    mPartBorder.BorderBrush = Brushes.Gray;
                }
                if (mPartAddButton != null)
                {
                    var lPath = mPartAddButton.Content as Path;
                    if (lPath != null)
                        lPath.Fill = Brushes.White;
                }
            }
            else
            {
                // runtime
                if (mPartHeaderBackground != null)
                    mPartHeaderBackground.Fill = ThemedResources.IconColorControlButton;
                if (mPartBorder != null)
                {
                    // A brush set in XAML wins over the themed one; with nothing set in XAML,
                    // ControlBackground and ControlBorder apply.
                    mPartBorder.Background = mXamlBackground ?? ThemedResources.ControlBackground;
                    mPartBorder.BorderBrush = mXamlBorderBrush ?? ThemedResources.ControlBorder;
                }
                if (mPartAddButton != null)
                {
                    var lPath = mPartAddButton.Content as Path;
                    if (lPath != null)
                        lPath.Fill = ThemedResources.PanelForeground;
                }
            }
            // Called at the end so that every visual-state refresh also reapplies text colours and
            // sizes.
            EnsureForeground();

        }

        /// <summary>
        /// At runtime uses the XAML brushes or themed colours and header font size; in design mode
        /// uses fixed black text at sizes 16 and 14.
        /// </summary>
        private void EnsureForeground()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartDescription != null)
                {
                    mPartDescription.Foreground = mXamlDescriptionForeground ?? ThemedResources.FontColorOpposite;
                    TextElement.SetFontSize(mPartDescription, ThemedResources.HeaderFontSize);
                }
                if (mPartItemsPresenter != null)
                {
                    // Set as inherited TextElement values on the presenter so every row's text
                    // picks up colour, size and weight from the list.
                    TextElement.SetForeground(mPartItemsPresenter, mXamlForeground ?? ThemedResources.FontColor);
                    TextElement.SetFontSize(mPartItemsPresenter, FontSize);
                    TextElement.SetFontWeight(mPartItemsPresenter, FontWeight);
                }
            }
            else
            {
                if (mPartDescription != null)
                {
                    mPartDescription.Foreground = Brushes.Black;
                    TextElement.SetFontSize(mPartDescription, 16);
                }
                if (mPartItemsPresenter != null)
                {
                    TextElement.SetForeground(mPartItemsPresenter, Brushes.Black);
                    TextElement.SetFontSize(mPartItemsPresenter, 14);
                }
            }
        }

        /// <summary>
        /// protected
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Each container gets a back-reference to this list through Owner.
            return new ESListBoxItem { Owner = this };
        }

        /// <summary>
        /// Containers that implement IDisposable are disposed when the generator clears them.
        /// </summary>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            // distrugge eventuali risorse utilizzate nel container precedente (non viene
            // passata in automatico nessuna property)
            if (element is IDisposable)
                (element as IDisposable).Dispose();
        }

        /// <summary>
        /// Clears all three reflected properties first, so a non-IList source leaves them null and
        /// hides the mass check box.
        /// </summary>
        private void EnsureDataContext()
        {
            // cerca le proprietà di IsSelected e IsVisible nel tipo di dato
            // contenuto dall'elenco e permette la selezione dell'elemento o la sua visibilità
            mIsSelectedPropertyInfo = null;
            mIsVisiblePropertyInfo = null;
            mIsCheckedPropertyInfo = null;
            var ds = ItemsSource as IList;
            if (ds != null)
            {
                var lType = TypeHelper.GetRowType(ds);
                if (lType != null && lType.IsClass)
                {
                    mIsSelectedPropertyInfo = ReflectionHelper.GetProperty(lType, IsSelectedPropertyName);
                    mIsVisiblePropertyInfo = ReflectionHelper.GetProperty(lType, IsVisiblePropertyName);
                    mIsCheckedPropertyInfo = ReflectionHelper.GetProperty(lType, IsCheckedPropertyName);
                }
                // Selecting the first row goes through OnSelectionChanged and the timer, so the
                // descriptor later receives the new first item.
                SelectedIndex = 0;
                SetMassiveCheckBoxVisibility();
                SetMassiveCheckBoxValue();
            }
        }

        #endregion

        #region IDispose

        /// <summary>
        /// Stops and releases the timer, unhooks the command, button and check box handlers, then
        /// clears bindings, event handlers, ItemsSource and Template.
        /// </summary>
        public void Dispose()
        {
            if (mErrors != null)
                mErrors.Clear();
            mErrors = null;

            ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
            if (mSelectionTimer != null)
            {
                mSelectionTimer.Stop();
                mSelectionTimer.Elapsed -= mSelectionTimer_Elapsed;
                mSelectionTimer.Dispose();
            }
            mSelectionTimer = null;

            mAddNewCommand = null;
            if (mPartAddButton != null)
            {
                mPartAddButton.Click -= mPartAddButton_Click;
                mPartAddButton.Command = null;
            }
            mPartAddButton = null;

            if (mDeleteCommand != null)
                mDeleteCommand.CanExecuteChanged -= mDeleteCommand_CanExecuteChanged;
            mDeleteCommand = null;

            if (mPartMassiveCheckBox != null)
            {
                mPartMassiveCheckBox.Checked -= MassiveCheckBox_CheckedOrUnchecked;
                mPartMassiveCheckBox.Unchecked -= MassiveCheckBox_CheckedOrUnchecked;
                ((IDisposable)mPartMassiveCheckBox).Dispose();
            }
            mPartMassiveCheckBox = null;

            BindingOperations.ClearAllBindings(this);
            this.VisualTreeRemoveAllEventHandlers();
            ItemsSource = null;
            this.Template = null;
        }

        #endregion IDispose

        #region IListBinding

        /// <summary>
        /// Gives access to the explicit IListBinding members from inside the class.
        /// </summary>
        private IListBinding iThis { get { return this; } }


        string IListBinding.AutoProperty { get; set; }

        /// <summary>
        /// indica che la binding dati è stata completata 
        /// </summary>
        bool IListBinding.IsDataBindingInitialized
        {
            // Setting true after false triggers EnsureCurrentItem, so the selection skipped while
            // binding was incomplete is pushed once.
            get { return mIsDataBindingInitialized; }
            set
            {
                if (mIsDataBindingInitialized != value)
                {
                    mIsDataBindingInitialized = value;
                    if (mIsDataBindingInitialized)
                        EnsureCurrentItem();
                }
            }
        }

        /// <summary>
        /// preleva le definizioni correnti
        /// </summary>
        ColumnDefinitions IListBinding.GetCurrentColumnDefinitions()
        {
            // Created lazily; GetOriginalColumnDefinitions returns this same instance.
            if (mColumnDefinitions == null)
                mColumnDefinitions = new ColumnDefinitions();
            return mColumnDefinitions;
        }

        // IListBinding
        ColumnDefinitions IListBinding.GetOriginalColumnDefinitions()
        {
            return iThis.GetCurrentColumnDefinitions();
        }

        // IListBinding
        List<string> IListBinding.GetHiddenDefinitions()
        {
            // Created lazily and returned by reference, so callers add to the stored list
            // directly.
            if (mHiddenColumns == null)
                mHiddenColumns = new List<string>();
            return mHiddenColumns;
        }

        // IListBinding
        void IListBinding.SetColumnDefinitions(ColumnDefinitions definitions)
        { }

        // IListBinding
        ColumnDefinitions IListBinding.OverrideColumnDefinitions { get; set; }

        // IListBinding
        DependencyProperty IListBinding.ControlDescriptorPropertyName { get { return ControlDescriptorProperty; } }

        // IListBinding
        void IListBinding.AddListener(System.Windows.IWeakEventListener listener)
        {
        }

        /// <summary>
        /// Determina lo stato di ReadOnly come proprietà di runtime. 
        /// Non fa riferimento allo stato iniziale del controllo (viene utilizzato IsDesignReadOnly)
        /// </summary>
        bool IListBinding.IsReadonly
        {
            // Without a descriptor the passed value (ORed with XAMLIsReadOnly) becomes IsLocked;
            // the stored result is always IsLocked || IsBrowsing, forced true by
            // OverrideIsReadOnly.
            get { return mIsReadonly; }
            set
            {
                if (mIsReadonly != value)
                {
                    bool lNewValue = value;
                    // With a descriptor set, the passed value does not change IsLocked: setting
                    // true while unlocked and not browsing still stores false.
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        if (ControlDescriptor == null)
                            IsLocked = lNewValue || XAMLIsReadOnly;
                        lNewValue = IsLocked || IsBrowsing;
                        // aggiorna il valore in memoria (la proprietà)
                        // se è forzata l'impostazione, il flag di readonly viene forzato in YES
                        mIsReadonly = lNewValue;
                        if (iThis.OverrideIsReadOnly)
                            mIsReadonly = true;
                        // Pushes the resulting state to the mass check box, the add button and the
                        // generated rows.
                        EnsureReadonlyOnItems();
                    }, CancellationToken);
                }
            }
        }

        /// <summary>
        /// Metodo per l'impostazione della modalità di scrittura per la finestra del sottodettaglio
        /// </summary>
        bool IListBinding.IsBrowsing
        {
            // Browsing is applied through the IsReadonly setter, which ORs it into the stored
            // read-only value.
            get { return mIsBrowsing; }
            set
            {
                if (mIsBrowsing != value)
                {
                    mIsBrowsing = value;
                    // sfrutta la funzione di readonly per effettuare le operazioni relative all'impostazione
                    iThis.IsReadonly = value || iThis.OverrideIsReadOnly;
                }
            }
        }

        /// <summary>
        /// Determina lo stato dell'eventuale forzatura del ReadOnly
        /// </summary>
        bool IListBinding.OverrideIsReadOnly
        {
            // Turning the override on forces read-only; turning it off leaves the current
            // read-only value as it is.
            get { return mOverrideIsReadOnly; }
            set
            {
                mOverrideIsReadOnly = value;
                if (value && !iThis.IsReadonly)
                    iThis.IsReadonly = value;
                EnsureVisualState();
            }
        }

        /// <summary>
        /// proprietà utilizzata per il tracciamento di errori
        /// </summary>
        string IListBinding.PropertyPath { get; set; }


        /// <summary>
        /// gestore della paginazione lato Server
        /// </summary>
        IPagerSource IListBinding.PagerSource { get { return null; } set { } }

        // IListBinding
        ComplexBindingObjectEnum IListBinding.ComplexBindingObjectEnum { get { return ComplexBindingObjectEnum.Undefined; } set { } }

        bool IListBinding.IsDetailPanelOpen { get { return false; } set { } }

        // IListBinding
        bool IListBinding.IsFilterOperatorPanelVisibile { get { return true; } set { } }

        // IListBinding
        void IListBinding.CloseOpenedRowDetails(Action callback, Action<Exception> errorCallback)
        {
            // There are no row details to close, so the callback runs at once and errorCallback is
            // never called.
            callback();
        }

        /// <summary>
        /// Indica se aprire la finestra di dettalgio di dettaglio in modo modale.<br />
        /// Default value = false.
        /// </summary>
        bool IListBinding.OpenDetailInModalWindow { get; set; }

        #endregion IListBinding

        #region IDisposable Members

        /// <summary>
        /// Forwards to the public Dispose.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        // IListBinding
        System.Collections.Generic.List<MessageItem> IListBinding.Errors { get { return mErrors; } }

        void IListBinding.SetOverrideFormatConditions(List<UserFormatCondition> userConditions)
        { }

        List<AbstractEvaluateCondition> IListBinding.CurrentFormatConditions { get; }

        #endregion

        /// <summary>
        /// Syncs the current item first, then deletes only if AllowDelete is true, a delete command
        /// exists, the list is not read-only and the item has a container.
        /// </summary>
        internal void RemoveItem(object item)
        {
            EnsureCurrentItem();
            ESListBoxItem itm = ItemContainerGenerator.ContainerFromItem(item) as ESListBoxItem;
            if (AllowDelete && mDeleteCommand != null && !IsReadOnly && itm != null)
            {
                // risolve alcune problematiche su todo (il selecteditem viene nascosto ma non eliminato: viene svuotato il valore della colonna
                // per la quale è definito il filtro)
                int lIndex = ItemContainerGenerator.IndexFromContainer(itm);
                mDeleteCommand.Execute(null);
                if (lIndex > 0)
                    lIndex--;
                if(lIndex >= 0)
                    SelectedIndex = lIndex;
            }
        }

        /// <summary>
        /// Ensure Readonlt on items.
        /// </summary>
        private void EnsureReadonlyOnItems()
        {
            // elenco allegati non ha il parent (non ha un controldescriptor di tipo OL
            if (mPartMassiveCheckBox != null)
                mPartMassiveCheckBox.IsReadOnly = IsReadOnly;
            if (mPartAddButton != null)
                mPartAddButton.IsEnabled = !this.IsReadOnly;
            foreach (var item in Items)
            {
                var lListBoxItem = ItemContainerGenerator.ContainerFromItem(item) as ESListBoxItem;
                if (lListBoxItem != null)
                    lListBoxItem.IsReadOnly = IsReadOnly;
            }
        }

        /// <summary>
        /// Script actions
        /// </summary>
        List<ScriptAction> IListBinding.ScriptGridActions { get; set; }

        /// <summary>
        /// Script actions
        /// </summary>
        List<ScriptAction> IListBinding.ScriptRowActions { get; set; }

        /// <summary>
        /// Hidden from editor browsing, yet listed among the design properties below.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Source { get; set; }


        public string ControlDescriptorName { get; set; }

        /// <summary>
        /// A null list from the override is replaced by an empty one.
        /// </summary>
        List<string> IControlDesign.GetDesignProperties()
        {
            return OnGetDesignProperties() ?? new List<string>();
        }

        /// <summary>
        /// Subclasses override this to extend or replace the five default designer property names.
        /// </summary>
        protected virtual List<string> OnGetDesignProperties()
        {
            return new List<string>(new[] { nameof(Description), nameof(ControlDescriptorName), nameof(Source), nameof(HorizontalAlignment), nameof(VerticalAlignment) });
        }
    }
}
