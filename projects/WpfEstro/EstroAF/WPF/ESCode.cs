/*
 * A WPF text box for entering a code that a CodeBehaviour, configured by a view name, looks up. It
 * decodes the bound DataValue into a label, validates typed text asynchronously, shows debounced
 * autocomplete rows in a popup list and opens a search browser. Keystrokes and typed characters go
 * to the behaviour. The behaviour reports back through weak PropertyChanged events, and
 * ReceiveWeakEvent copies Text, DataValue, EditValue and LabelValue onto the control. A Text write
 * only sticks while mCanAcceptText is true, so every internal text update raises that flag around
 * SetValue and lowers it afterwards. Focus loss runs validation according to LostFocusPolicy;
 * inside an ESGrid, edits first need HostBeforeDataEdit approval, and success moves the grid to
 * its next cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.DescriptorExt;
using System.Windows.Controls.Primitives;
using System.Threading;
using System.Windows.Media;
using System.Windows.Input;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Builder;
using System.Text.RegularExpressions;
using System.Linq;
using System.Windows.Controls;
using Pellarex.EstroAF.ControlBehaviours;
using System.Windows.Shapes;
using ScrollViewer = System.Windows.Controls.ScrollViewer;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Border = System.Windows.Controls.Border;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Implements IWeakEventListener so it can listen to the behaviour's PropertyChanged through
    /// PropertyChangedEventManager without the behaviour holding a strong reference to the control;
    /// InitBehaviour subscribes and Dispose unsubscribes the same property names.
    /// </summary>
    public class ESCode : TextboxBase, IWeakEventListener
    {
        #region Controls References

        /// <summary>
        /// Template parts found by name in OnApplyTemplate. Each stays null when the template has
        /// no element of that name, so most later uses test for null first.
        /// </summary>
        ToggleButton mPartSearchButton;
        ToggleButton mPartOptionsButton;
        ContextMenu mPartOptionsMenu;
        Popup mShowLabelPopup;
        TextBlock mShowLabelPopupText;
        /// <summary>
        /// Menu items for the search keys, inserted at the top of the options menu by
        /// GenerateKeyOptionsMenuItems. They are kept here so their Checked handlers can be
        /// detached and the items removed when the list is rebuilt and on Dispose.
        /// </summary>
        private List<Core.MenuItem> mKeyMenuOptionsList;


        /// <summary>
        /// PART_Edit is the grid that hosts the autocomplete popup; PartPopup creates no popup
        /// until it exists.
        /// </summary>
        Grid mPartEdit;
        ESListView mPartList;

        /// <summary>
        /// Link button and label elements used for the card hyperlink and for the decoded label's
        /// visibility, colours and text.
        /// </summary>
        InnerToggleButton mLinkElement;
        Grid mDecodedLabelPanel;
        TextBlock mDecodedLabel;
        Border mDecodedLabelBorder;

        #endregion

        /// <summary>
        /// True while an asynchronous validation or browser search is running. OnPreviewKeyDown
        /// swallows every key while it is set, and ValidateData reports success at once instead of
        /// starting a second validation.
        /// </summary>
        protected bool mIsValidationInProgress;
        /// <summary>
        /// Set by RejectActualText so RequireValidation stays true after a rejected value.
        /// RestoreLastValue then keeps DataValueHasChanged, and a completed validation or browser
        /// clears it.
        /// </summary>
        protected bool mRequireValidation;
        /// <summary>
        /// Gate read by OnTextPropertyCoerce: any value written to the Text property while this is
        /// false is coerced to an empty string. Writers set it to true just before SetValue and
        /// back to false just after.
        /// </summary>
        private bool mCanAcceptText;
        /// <summary>
        /// ViewName as it stood after OnInitialized. OnEnsureControlDescriptor uses it to fill a
        /// control descriptor whose own ViewName is empty.
        /// </summary>
        private string mXamlViewName;

        /// <summary>
        /// The bound code value, two-way by default. The constructor makes it the property the base
        /// class binds, with an Explicit update trigger, so the source changes only where
        /// UpdateSource is called. A change re-runs the decode through OnDataValuePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty DataValueProperty = DependencyProperty.Register("DataValue",
            typeof(object),
            typeof(ESCode), new FrameworkPropertyMetadata((object)null
            , FrameworkPropertyMetadataOptions.BindsTwoWayByDefault
            , OnDataValuePropertyChanged));

        /// <summary>
        /// Decoded description of the current code, written from the behaviour's LabelValue in
        /// ReceiveWeakEvent; its setter is internal.
        /// </summary>
        public static readonly DependencyProperty LabelValueProperty = DependencyProperty.Register("LabelValue",
          typeof(string),
          typeof(ESCode), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Backing field for ViewNameDescriptions; the items are cast to ESCodeViewCaption when a
        /// description is picked.
        /// </summary>
        private IList mViewNameDescriptions;

        #region ViewName
        /// <summary>
        /// Created lazily by PartPopup and reused; HidePopup and the focus handlers test this field
        /// directly so that reading state does not create the popup.
        /// </summary>
        private Popup mPartPopup;
        /// <summary>
        /// Builds the autocomplete list on first use as a bare list: no description, sorting,
        /// filter bar, caption or pager, with a hidden horizontal scroll bar. Every access also
        /// places the list inside the popup's Border when the popup exists, so a popup created
        /// after the list still receives it.
        /// </summary>
        private ESListView PartList
        {
            get
            {
                if (mPartList == null)
                {
                    mPartList = new ESListView();
                    mPartList.Description = null;
                    mPartList.CanSort = false;
                    mPartList.HostParent = this;
                    mPartList.EnabledFilterBar = false;
                    mPartList.IsColumnSizeFixed = false;
                    mPartList.IsCaptionAreaVisible = false;
                    mPartList.PagerVisibility = Visibility.Collapsed;

                    // Keeps the selected row highlighted with the focused background colour while
                    // keyboard focus stays in the text box rather than in the list.
                    mPartList.Resources["ListItem.SelectionInactiveBackground"] = ControlTheme.ThemedResources.ControlBackgroundFocused;
                    ScrollViewer.SetHorizontalScrollBarVisibility(mPartList, ScrollBarVisibility.Hidden);

                    // Lets a mouse click pick a row even while the list holds mouse capture; see
                    // mPartList_PreviewMouseDown.
                    mPartList.PreviewMouseDown += new MouseButtonEventHandler(mPartList_PreviewMouseDown);
                }

                if (mPartPopup != null && mPartList != null)
                {
                    Border border = mPartPopup.Child as Border;
                    if (border != null)
                        border.Child = mPartList;
                 }


                return mPartList;
            }
        }

        /// <summary>
        /// Creates the popup only once PART_Edit exists and returns null before that. It opens
        /// below the edit area, closes by itself on outside clicks (StaysOpen false) and holds a
        /// Border that PartList fills.
        /// </summary>
        private Popup PartPopup
        {
            get
            {
                if (mPartPopup == null && mPartEdit != null)
                {
                    mPartPopup = new Popup();
                    mPartPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                    mPartPopup.Name = "PART_Popup";
                    // The popup is added to PART_Edit and spans two columns, so it is placed under
                    // the edit part of the control.
                    Grid.SetColumnSpan(mPartPopup, 2);
                    mPartPopup.StaysOpen = false;
                    mPartPopup.AllowsTransparency = true;
                    mPartEdit.Children.Add(mPartPopup);


                    Border highliter = new Border();
                    highliter.Background = this.Background;
                    mPartPopup.Child = highliter;
                    highliter.BorderThickness = new Thickness(0);
                    highliter.Padding = new Thickness(0);
                    highliter.Margin = new Thickness(0, 0, 0, 0);
                    highliter.MinHeight = 100;

                    // Minimum width is the larger of the control width and 350. A 200-wide control
                    // gets a 350-wide list; a 500-wide control gets 500.
                    highliter.MinWidth = Math.Max(this.ActualWidth, 350d);

                }

                // Inside an ESGrid the minimum width is recomputed on every access from the
                // current cell, with the same 350 floor, so the list follows the cell being
                // edited.
                if (Hosted)
                {
                    ESGrid owner = HostParent as ESGrid;
                    if (owner != null && owner != null && owner.CurrentCell != null)
                    {
                        Border highliter = mPartPopup.Child as Border;
                        if (highliter != null)
                            highliter.MinWidth = Math.Max(owner.CurrentCell.ActualWidth, 350);
                    }
                }


                return mPartPopup;
            }
        }
        #endregion


        #region temp flag to indicate a second validation sequence
        /// <summary>
        /// Exposes mIsValidationInProgress to other framework code.
        /// </summary>
        internal bool IsValidationInProgress
        {
            get
            {
                return mIsValidationInProgress;
            }
        }
        #endregion


        #region temp flag to indicate that a validation must be rerun
        /// <summary>
        /// True when a rejected value still waits for validation or when the text changed since the
        /// last accepted value.
        /// </summary>
        internal bool RequireValidation
        {
            get
            {
                return mRequireValidation || mDataValueHasChanged;
            }
        }

        #endregion


        /// <summary>
        /// Only checks that ViewName is non-empty. DataType, EditType and OnPreviewKeyDown refuse
        /// to work while it is false.
        /// </summary>
        public bool IsDefinitionValid
        {
            get
            {
                return !string.IsNullOrEmpty(ViewName);
            }
        }

        #region Events

        public event BrowserHandler<BrowserFilterArg> BrowserFilter;

        public event BrowserHandler<BrowserStartArg> BrowserStart;

        public event BrowserHandler<BrowserResultArg> BrowserResult;

        public event BrowserHandler<BrowserCancelArg> BrowserCancel;

        #endregion


        /// <summary>
        /// Once the base marks binding as initialized, the current DataValue is decoded and the
        /// descriptor settings are applied by EnsureBindingSequence.
        /// </summary>
        protected override void OnIsDataBindingInitializedChanged()
        {
            base.OnIsDataBindingInitializedChanged();

            if (mIsDataBindingInitialized)
                EnsureBindingSequence();
        }


        /// <summary>
        /// Registers the default style, forces single-line text without wrapping, attaches the Text
        /// coercion gate and re-evaluates the search button, the key menu items and quick insert
        /// whenever IsReadOnly changes.
        /// </summary>
        static ESCode()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ESCode),
                        new FrameworkPropertyMetadata(typeof(ESCode)));

            TextBox.TextWrappingProperty.OverrideMetadata(typeof(ESCode),
                new FrameworkPropertyMetadata(TextWrapping.NoWrap));

            TextProperty.AddOwner(typeof(ESCode),
                new FrameworkPropertyMetadata(string.Empty, null, OnTextPropertyCoerce));

            TextBoxBase.IsReadOnlyProperty.AddOwner(typeof(ESCode),
                new FrameworkPropertyMetadata(false, OnIsReadOnlyChanged));
        }

        /// <summary>
        /// Returns the new text only when it is a string, the control is not in design mode and
        /// mCanAcceptText is true; in every other case Text becomes empty. Typing only reaches the
        /// box because OnTextInput opens the gate around base.OnTextInput.
        /// </summary>
        private static object OnTextPropertyCoerce(DependencyObject d, object value)
        {
            ESCode owner = (ESCode)d;
            if (value is string && !WpfUtility.IsDesignMode(d) && owner.mCanAcceptText )
                return value;

            return string.Empty;
        }

        /// <summary>
        /// A read-only change disables the search button, the key menu items and quick insert
        /// together.
        /// </summary>
        private static void OnIsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESCode ncDecimal = d as ESCode;
            ncDecimal.EnsureSearchButton();
            ncDecimal.SetReadonlyOnKeyOptions();
            ncDecimal.EnsureIsQuickInsertEnabled();
        }

        /// <summary>
        /// Snapshot of the behaviour's values after the last browser result, or null when the
        /// browser returned no value; also copied to the control descriptor.
        /// </summary>
        internal LastBrowserResult LastBrowserResult { get; set; }

        /// <summary>
        /// Prompt character handed to the behaviour when a Config arrives and a user mask is set.
        /// </summary>
        char mPromptChar = ' ';

        /// <summary>
        /// Key requested before the behaviour had a Config; -1 means none is pending. The Config
        /// case in ReceiveWeakEvent applies it and resets it to -1.
        /// </summary>
        short mUserRequestedKeyDeffered = -1;

        string mViewName = string.Empty;
        /// <summary>
        /// mMask is the current Mask property; mUserMask is what CheckEditMask and the Config
        /// handler reapply to the behaviour. The Mask setter always sets both.
        /// </summary>
        string mUserMask = string.Empty;
        string mMask = string.Empty;


        #region ctor
        /// <summary>
        /// Sets up a one-line box bound through DataValue with an explicit update trigger and a
        /// code converter that receives the control as parameter. It also sets up the autocomplete
        /// timer and list filler, the paste and cut commands and an empty DynamicDescriptions list.
        /// </summary>
        public ESCode()
        {
            MinLines = 1;
            MaxLines = 1;

            mPropertyName = DataValueProperty;
            mUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.Explicit;
            mConverter = new Pellarex.EstroAF.WPF.Core.ESCodeConverter();
            mConverterParameter = this;

            // Debounce for autocomplete: 400 ms after the last restart the timer fires. Each Start
            // gets a new StartId that is recorded in mLastTimerId, so results from an earlier
            // start are dropped in both mTimer_Elapsed and DefineAutocompleteList.
            mTimer = new ESCodeTimer();
            mTimer.Interval = TimeSpan.FromMilliseconds(400d);
            mTimer.Elapsed += new EventHandler<EventArgs>(mTimer_Elapsed);



            // An empty id means no autocomplete request is pending; focus loss resets it to empty
            // as well.
            mLastTimerId = string.Empty;

            // Runs on the dispatcher at DataBind priority after an autocomplete query. It first
            // closes the popup, then reopens it with the rows only when there is at least one row,
            // the timer id is still the current one and the box still has keyboard focus;
            // otherwise it clears the list.
            DefineAutocompleteList = new Action<System.Data.DataTable>((System.Data.DataTable table) =>
                {
                    #region Lists reference
                    PartPopup.IsOpen = false;
                    if (table.Rows.Count >= 1 && mTimer.StartId == mLastTimerId && this.IsKeyboardFocused)
                    {
                        // Column definitions are built from the returned table's columns every
                        // time; whether the list takes them is decided below.
                        Pellarex.EstroAF.Core.ColumnDefinitions definitions = ColumnDefinitionBuilder.CreateDefinitions(table.Columns, null);

                        //
                        // Assegna le colonne al ListView; se le nuove colonne hanno lo stesso aspetto delle precedenti
                        // non le riassegna, per evitare il fastidioso movimento della lista.
                        if (PartList.ColumnDefinitions != null)
                        {
                            PartList.HoldFields = true;

                            // Names are compared in lower case. The columns are reassigned only
                            // when the counts differ or either side has a name the other lacks.
                            // Old {code, name} against new {CODE, Name} keeps the columns and
                            // HoldFields stays true; new {code, descr} reassigns them.
                            List<string> uretdfields = PartList.ColumnDefinitions.Select(a => a.RealBindingName.ToLower()).ToList<string>();
                            IEnumerable<string> inputcolumns = definitions.Select(a => a.RealBindingName.ToLower()).Except(uretdfields);
                            IEnumerable<string> ddfields = uretdfields.Except(definitions.Select(a => a.RealBindingName.ToLower()));

                            if (uretdfields.Count != definitions.Count || inputcolumns.Count() > 0 || ddfields.Count() > 0)
                            {
                                // reimposta le colonne
                                ((IListBinding)PartList).SetColumnDefinitions(definitions);
                                PartList.HoldFields = false;
                            }
                        }
                        else
                            ((IListBinding)PartList).SetColumnDefinitions(definitions);

                        // The selection handler is detached while the first row is selected in
                        // code, so the automatic selection does not validate that row.
                        PartList.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(mPartList_SelectionChanged);

                        // Waits until the rows' containers exist, then unsubscribes itself,
                        // selects row 0 and reattaches the selection handler. It also captures the
                        // mouse to the list so a click anywhere reaches
                        // mPartList_PreviewMouseDown. With no items the handler stays detached
                        // until the next fill.
                        EventHandler selectFirst = null;
                        selectFirst = delegate(object o, EventArgs e)
                        {
                            #region Select first
                            if (PartList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                PartList.ItemContainerGenerator.StatusChanged -= selectFirst;

                                if (PartList.Items.Count > 0)
                                {
                                    (PartList.ItemContainerGenerator.ContainerFromIndex(0) as System.Windows.Controls.ListViewItem).IsSelected = true;
                                    PartList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(mPartList_SelectionChanged);
                                }

                                System.Windows.Input.Mouse.Capture(PartList);
                            }
                            #endregion
                        };

                        // ItemsSource is set before StatusChanged is subscribed; the generator
                        // raises StatusChanged after the new source is applied, which then runs
                        // selectFirst.
                        PartList.ItemsSource = table.DefaultView;
                        PartList.IsDataBindingInitialized = true;
         
                        PartList.ItemContainerGenerator.StatusChanged += selectFirst;

                        PartPopup.IsOpen = true;
                    }
                    else
                        PartList.ItemsSource = null;

                    #endregion

                });

            // Text used for autocomplete: with the input mask shown it is the behaviour's assigned
            // text, otherwise the raw Text property. mTimer_Elapsed calls it through the
            // dispatcher.
            GetCurrentText = new Func<string>(() =>
                {
                    if (ShowInputMask)
                        return (mBehaviour as CodeBehaviour).GetAssignedText();

                    return (string)GetValue(TextProperty);
                }
            );

            // Paste and Cut are routed to HandlePaste and HandleCut so the text passes through the
            // behaviour instead of the text box's default editing; both are disabled while
            // read-only.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste,
                new ExecutedRoutedEventHandler((object o, ExecutedRoutedEventArgs e) =>
                {
                    HandlePaste(e);
                }),
                new CanExecuteRoutedEventHandler((object o, CanExecuteRoutedEventArgs e) =>
                {
                    e.CanExecute = !IsReadOnly;
                })));

            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut,
                new ExecutedRoutedEventHandler((object o, ExecutedRoutedEventArgs e) =>
                {
                    HandleCut(e);
                }),
                new CanExecuteRoutedEventHandler((object o, CanExecuteRoutedEventArgs e) =>
                {
                    e.CanExecute = !IsReadOnly;
                })));

            // Ctrl+V and Shift+Insert are bound to Paste so both gestures take the same path.
            this.InputBindings.Add(new InputBinding(ApplicationCommands.Paste, new KeyGesture(Key.V, ModifierKeys.Control)));
            this.InputBindings.Add(new InputBinding(ApplicationCommands.Paste, new KeyGesture(Key.Insert, ModifierKeys.Shift)));

            DynamicDescriptions = new List<DynamicDescription>();
        }

        private Action<System.Data.DataTable> DefineAutocompleteList;
        Func<string> GetCurrentText;

        #endregion

        #region OnDataValuePropertyChanged
        /// <summary>
        /// While the control has keyboard focus, the base's last value is updated before the new
        /// value is decoded; the decode runs only after data binding has been initialized.
        /// </summary>
        private static void OnDataValuePropertyChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs e)
        {
            ESCode owner = (ESCode)depObject;
            if (WpfUtility.HasKeyboardFocus(owner))
                owner.SetLastDataValue();

            if (owner.iThis.IsDataBindingInitialized)
                owner.EnsureBindingSequence();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Outside design mode it throws when ViewName is empty and otherwise returns the
        /// behaviour's data type. In design mode, or if the behaviour is not a CodeBehaviour, it
        /// returns string.
        /// </summary>
        internal Type DataType
        {
            get
            {
                if (!WpfUtility.IsDesignMode(this))
                {
                    if (!IsDefinitionValid)
                        throw new Exception(new TextItem("Configurazione non valida per il controllo con descrizione '{0}'", -1, new string[] { Description }).Text);

                    if (mBehaviour is CodeBehaviour)
                        return ((CodeBehaviour)mBehaviour).DataType;
                }

                return typeof(string);
            }
        }

        /// <summary>
        /// Throws for an empty ViewName even in design mode; returns null in design mode or when
        /// there is no CodeBehaviour.
        /// </summary>
        internal Type EditType
        {
            get
            {
                if (!IsDefinitionValid)
                    throw new Exception(new TextItem("Configurazione non valida per il controllo con descrizione '{0}'", -1, new string[] { Description }).Text);

                if (!WpfUtility.IsDesignMode(this) && mBehaviour is CodeBehaviour)
                    return ((CodeBehaviour)mBehaviour).EditType;

                return null;
            }
        }

        /// <summary>
        /// Hides the base Text so it can be read from any thread: the value is fetched through the
        /// dispatcher. Setting it always throws, because values must go in through DataValue and
        /// the behaviour.
        /// </summary>
        public new string Text
        {
            get
            {
                return Dispatcher.SafeInvoke<string>(delegate()
                {
                    return (string)GetValue(TextProperty);
                }, CancellationToken);
            }
            set
            {
                throw new Exception(new TextItem("Utilizzare la proprietà <DataValue> per impostare un valore", -1).Text);
            }
        }

        /// <summary>
        /// True while the behaviour is about to show its browser; focus loss is then allowed
        /// without validation.
        /// </summary>
        public bool IsOpeningBrowser
        {
            get
            {
                return CodeBehaviour != null && CodeBehaviour.IsShowBrowserRequired;
            }
        }

        /// <summary>
        /// Reading this creates the popup lazily when PART_Edit exists.
        /// </summary>
        public bool IsDropDownOpen
        {
            get
            {
                return PartPopup != null && PartPopup.IsOpen;
            }
        }

        /// <summary>
        /// True while the options context menu is open; OnPreviewLostKeyboardFocus keeps focus here
        /// so choosing a key does not trigger validation.
        /// </summary>
        public bool UserIsSelectingKey
        {
            get
            {
                return mPartOptionsMenu != null && mPartOptionsMenu.IsOpen;
            }
        }

        public object DataValue
        {
            get
            {
                return GetValue(DataValueProperty);
            }
            set
            {
                SetValue(DataValueProperty, value);
            }
        }

        public string LabelValue
        {
            get
            {
                return (string)GetValue(LabelValueProperty);
            }
            internal set
            {
                SetValue(LabelValueProperty, value);
            }
        }
        #endregion

        #region Overrides

        #region OnInitialized
        /// <summary>
        /// Saves the ViewName set in XAML before descriptor binding can replace it, for
        /// OnEnsureControlDescriptor.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            mXamlViewName = ViewName;

        }
        #endregion

        #region OnGotFocus
        /// <summary>
        /// The base handler may touch Text and thereby recompute DataValueHasChanged, so the flag
        /// is saved and restored around it. The current DataValue becomes mLastValue, the value
        /// restored later and compared in IsInputKey.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
           // Impediamo ai setter della DependencyProperty <Text> di scatenare una ricalcolo della proprietà DataValueHasChanged
            // perchè sta per finire il cambiamento di fcous e non vogliamo che il dato venga validato
            bool lastValue = DataValueHasChanged;

            base.OnGotFocus(e);

            DataValueHasChanged = lastValue;

            mLastValue = DataValue;
        }
        #endregion


        /// <summary>
        /// Set when the parent window's Closing is not cancelled. Focus loss then skips validation,
        /// and OnApplyTemplate resets it.
        /// </summary>
        bool mIsClosing = false;

        #region OnPreviewLostKeyboardFocus
        /// <summary>
        /// Decides whether focus may leave and whether the text must be validated first. It stops
        /// autocomplete, hides errors and the popup, lets focus go freely into the list, the key
        /// menu or a browser, and otherwise applies LostFocusPolicy. Marking the event handled
        /// keeps focus here.
        /// </summary>
        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            mTimer.Stop();
            mLastTimerId = string.Empty;

            HideErrorMessage();

            // Focus moving into the autocomplete list is cancelled so the popup stays open and the
            // click becomes a row selection.
            if (mPartPopup != null && mPartPopup.IsOpen && e.NewFocus is DependencyObject && mPartList != null)
            {
                ESListView listView = WpfUtility.GetVisualParent<ESListView>((DependencyObject)e.NewFocus);
                if (listView != null && listView == mPartList)
                {
                    e.Handled = true;
                    return;
                }
            }

            HidePopup();

            // While the key options menu is open, focus stays here and nothing is validated.
            if (UserIsSelectingKey)
            {
                e.Handled = true;
                return;
            }

            // A browser about to open supplies the value itself, so focus leaves without
            // validation.
            if (IsOpeningBrowser)
                return;

            //
            // in caso di modalità Continuous Loop che abbia restituito un codice non valido
            if (mIsValidationInProgress == true && e.NewFocus is ESListView && CodeBehaviour.IsShowBrowserRequired)
                return;

            // Focus moving into the list, or a control without a ViewName, needs no validation.
            DependencyObject newFocus = e.NewFocus as DependencyObject;
            if (WpfUtility.IsVisualChild(PartList, newFocus) || string.IsNullOrEmpty(ViewName))
                return;

            // Imposta il flag che mi dice al behaviour che è disponibile il nuovo testo da validare per il blocco OnChildeventTextPropertyChanged
            mCanAcceptText = true;

            string currentText = (string)GetValue(TextProperty);

            // Validation only runs for an editable, enabled control whose window is not closing
            // and whose binding is initialized, and only when the list does not hold mouse
            // capture, because a captured click on a row is validated by SelectCurrentItemOnList
            // instead.
            if (!IsReadOnly && IsEnabled && ! mIsClosing && mIsDataBindingInitialized )
            {
                if (PartList != null && !PartList.IsMouseCaptured)
                {
                    // Validation is needed when the behaviour reports its current value invalid or
                    // the user changed the text.
                    if (!(mBehaviour as CodeBehaviour).IsDataValueValid || DataValueHasChanged)
                    {
                        ErrorMessage = string.Empty;

                        // With policy NotEmpty and empty text, focus is kept. The error is posted
                        // to the dispatcher and shown only if the window is active.
                        if (LostFocusPolicy == LostFocusPolicy.NotEmpty && !CanLostFocusAccordingPolicy(currentText))
                        {
                            //
                            //  Impedisce che l'utente lasci il controllo se vuoto
                            e.Handled = true;
                            Dispatcher.SafeBeginInvoke(new Action(delegate()
                            {
                                if (CodeBehaviour.IsWindowActive())
                                {
                                    TextItem ti = new TextItem("E' necessario inserire un valore per proseguire");

                                    SetErrorMessage(ti.Text, true);
                                }

                            }), CancellationToken);
                        }
                        else if (DataValueHasChanged || LostFocusPolicy == LostFocusPolicy.NotEmpty)
                        {
                            // Text that is only the empty masked template, with a user mask shown,
                            // is not validated: the change flag is cleared and focus leaves
                            // normally.
                            if (ShowInputMask && HasUserMask && (CodeBehaviour as CodeBehaviour).EmptyMaskedText.Equals(currentText))
                            {
                                DataValueHasChanged = false;
                            }
                            else if (LostFocusPolicy == LostFocusPolicy.Always )
                            {
                                SetDataValueWithFocusPolicyAlways(currentText);
                                base.OnPreviewLostKeyboardFocus(e);
                            }
                            else
                            {
                                //
                                // Il controllo non può andare in focus fino a che non ha fatto la validazione
                                e.Handled = true;
                                // Focus goes back to the old element while the validation runs.
                                // Nothing is validated if the behaviour has no Config yet.
                                e.OldFocus.Focus();

                                if (CodeBehaviour.Config != null)
                                {
                                    // On failure focus stays back here. On success focus is moved
                                    // explicitly to the intended target, unless it is already
                                    // there, because the handled event did not move it.
                                    ValidateAsync(CodeBehaviour.Config.UniqueKey.KeyNumber, currentText, new Action<bool>(delegate(bool validated)
                                    {
                                        if (!validated && LostFocusPolicy != LostFocusPolicy.Always)
                                        {
                                            e.OldFocus.Focus();
                                        }
                                        else
                                        {
                                            //
                                            // Il controllo non va in focus anche se Handled=false: lo sposta esplicitamente
                                            if (Keyboard.FocusedElement != null && e.NewFocus != null && !Keyboard.FocusedElement.Equals(e.NewFocus))
                                            {
                                                e.NewFocus.Focus();
                                            }
                                        }
                                    }));
                                }

                            }
                        }
                        else
                        {
                            // Nothing changed, so the flag is cleared and the base handles focus
                            // loss as usual.
                            DataValueHasChanged = false;
                            base.OnPreviewLostKeyboardFocus(e);
                        }
                    }

                }

            }

            //
            // Reimposta il flag che indica il disponibilità del dato da validare
            mCanAcceptText = false;

        }
        #endregion



        /// <summary>
        /// Used for policy Always: the raw text becomes DataValue without validation. Because the
        /// binding trigger is Explicit, the source is updated only when the text was changed, and
        /// the change flag is cleared afterwards.
        /// </summary>
        private void SetDataValueWithFocusPolicyAlways(string currentText)
        {
              DataValue = currentText;
                
              if (DataValueHasChanged)
              {
                  BindingExpression bu = GetBindingExpression(DataValueProperty);
                   if (bu != null)
                     bu.UpdateSource();
              }

              DataValueHasChanged = false;
        }

        #region RejectActualText

        /// <summary>
        /// Puts the given value back into the box through the text gate and selects it all, so the
        /// user's next keystroke replaces it. Both change flags are set so the next focus loss
        /// validates again.
        /// </summary>
        private void RejectActualText(object value)
        {
            mCanAcceptText = true;
            SetValue(TextProperty, System.Convert.ToString(value));
            SelectAll();
            mCanAcceptText = false;

            SetErrorMessage((new TextItem("Dato non valido")).Text, true);

            mRequireValidation = true;
            DataValueHasChanged = true;
        }

        #endregion

        #region EndValidateAlternativeKey
        /// <summary>
        /// Ends a validation with an alternative key: either the last text is restored on the
        /// dispatcher, or an unvalidated value is rejected and left for revalidation.
        /// mRequireValidation is cleared at the start and the in-progress flag is cleared in every
        /// case.
        /// </summary>
        private void EndValidateAlternativeKey(bool validated, bool restoreLastValue, object value)
        {
            mRequireValidation = false;

            if (restoreLastValue)
            {
                Dispatcher.SafeInvoke(new Action(delegate()
                {
                    RestoreText(System.Convert.ToString(value), false);
                }), CancellationToken);
            }
            else
            {
                if (!validated)
                {
                    RejectActualText(value);
                }
            }

            mIsValidationInProgress = false;
        }

        #endregion


        #region CanLostFocusAccordingPolicy
        /// <summary>
        /// Standard never allows leaving unvalidated text, Always always does, and NotEmpty does
        /// when the text is not empty; any other enum value is treated like Standard.
        /// </summary>
        private bool CanLostFocusAccordingPolicy(string text)
        {
            bool res = false;

            switch (LostFocusPolicy)
            {
                case LostFocusPolicy.Standard:
                    res = false;
                    break;
                case LostFocusPolicy.Always:
                    res = true;
                    break;
                case LostFocusPolicy.NotEmpty:
                    res = text.Length != 0;
                    break;
            }

            return res;
        }

        #endregion


        #region RestoreText
        /// <summary>
        /// If the policy refuses the text, focus goes to the inner content host and the value saved
        /// at focus time comes back, with an optional note appended to the current error. Otherwise
        /// the given text is written through the gate. With policy Standard the first path is
        /// always taken.
        /// </summary>
        protected void RestoreText(string textToRestore, bool showError)
        {
            try
            {
                if (!CanLostFocusAccordingPolicy(textToRestore))
                {
                    //
                    // Su forza validazione assegna 
                    mPartContentHost.Focus();

                    RestoreLastValue();
                    if (showError)
                        SetErrorMessage(string.Format("{0} ({1})", ErrorMessage, (new TextItem("Ripristinato il vecchio valore."))), true);

                }
                else
                {
                    mCanAcceptText = true;
                    SetValue(TextProperty, textToRestore);
                    mCanAcceptText = false;

                    if (showError)
                        SetErrorMessage(string.Format("{0} ({1})", ErrorMessage, (new TextItem("Dato non valido"))), true);
                }
            }
            catch (Exception ex)
            {
                // Records whether the inner content host was null on the exception, then rethrows
                // it with its original stack.
                StringBuilder sb = new StringBuilder();
                //
                // Aggiungi informazioni di debug che rappresentano lo scopo di tutto ciò
                sb.Append("mPartContentHost: " + (mPartContentHost == null ? "null" : "!= null"));

                ex.AddDebugData(sb.ToString());

                throw;
            }
        }

        #endregion


        /// <summary>
        /// Base validation hook: it succeeds at once when a validation is already running or
        /// nothing changed. Otherwise it closes the popup and validates the current text with the
        /// Config's unique key, passing the result to the callback.
        /// </summary>
        protected override void ValidateData(Action<bool> callback)
        {
            if (IsValidationInProgress || !DataValueHasChanged)
            {
                callback.Invoke(true);

            }
            else
            {
                HidePopup();

                var currentText = (string)GetValue(TextProperty);
                ValidateAsync(CodeBehaviour.Config.UniqueKey.KeyNumber, currentText, new Action<bool>(delegate(bool validated)
                {
                    callback.Invoke(validated);
                }));
            }
        }


        #region mPartSearchButton
        /// <summary>
        /// The search button clears errors and the popup and takes focus back, so later focus
        /// handling and browser results act on this control. The browser opens only for an editable
        /// control with a ViewName, through the grid when hosted.
        /// </summary>
        private void mPartSearchButton_Click(object sender, RoutedEventArgs e)
        {
            HideErrorMessage();
            HidePopup();

            if (!IsKeyboardFocused)
                Focus();


            if (IsEnabled && !IsReadOnly && !string.IsNullOrEmpty(ViewName))
            {

                if (Hosted)
                    ESGridShowBrowser();
                else
                    ShowBrowser(true);
            }

        }
        #endregion

        #region OnPreviewKeyDown
        /// <summary>
        /// Keyboard handling in a fixed order: diagnostic shortcut, ViewName check, card and
        /// quick-insert shortcuts, the read-only exit, then validation blocking, popup handling,
        /// alternative-key validation, browser, list navigation and the edit keys that go to the
        /// behaviour.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
           // Ctrl+Alt+Enter copies the bound property path to the clipboard and shows the
           // property, the descriptor's manager property, the data field and the ViewName. The key
           // is consumed even when the path is empty.
           if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
                (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt && e.Key == Key.Return)
            {
                e.Handled = true;
                string sourcename = this.iThis.PropertyPath;
                if( ! string.IsNullOrEmpty(sourcename ))
                {
                    Pellarex.EstroAF.WPF.Core.SafeClipboard.SetText(sourcename);
                    
                    string xx = "";
                    if (this.ControlDescriptor != null)
                    {
                     xx = ControlDescriptor.ManagerPropertyName;
                    }
                    
                    string cc = WpfUtility.GetBoundDataField(this);

                    System.Windows.MessageBox.Show(string.Format("Proprietà: {0}\r\nControlDescriptor: {1}\r\nCampo DB: {2}\r\nViewName: {3}\r\n\r\nIl nome della proprietà è stato copiato nella clipboard", sourcename,xx,cc,this.ViewName), "Proprietà");
                }

                return;
            }

            // Without a ViewName only navigation keys pass; every other key is consumed and shows
            // an error.
            if(!IsDefinitionValid && ! WpfUtility.ItemsNavigationKeys.Contains(e.Key) )
            {
                SetErrorMessage((new TextItem("ViewName non impostata")).Text, true);
                e.Handled = true;
                return;
            }

            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

            // Shift+F4 opens the card and Ctrl+Shift+F4 starts quick insert. Both are checked
            // before the read-only test, so they also work on a read-only control.
            if (e.Key == Key.F4 & shift && !ctrl)
            {
                e.Handled = true;
                (mBehaviour as CodeBehaviour).ShowCardOrActiveCard();
                return;
            }

            if (e.Key == Key.F4 & shift & ctrl)
            {
                e.Handled = true;
                QuickInsertValue();
                return;
            }

            // A disabled or read-only control only gets the base key handling.
            if (!IsEnabled || IsReadOnly)
            {
                base.OnPreviewKeyDown(e);
                return;
            }

            // Tab leaves any error message visible, so that moving between controls is not
            // blocked; any other key clears it.
            if (e.Key != Key.Tab)
            {// non devo ignorare il tasto tab altrimenti non mi faccio spostare nessuno dai controlli
                HideErrorMessage();
                ErrorMessage = string.Empty;
            }

            // Every key stops the autocomplete timer. OnTextInput or the edit-key path below
            // restarts it when the text really changed.
            mTimer.Stop();

            // Input is blocked while an asynchronous validation or browser is running, so the text
            // cannot change under it.
            if (mIsValidationInProgress)
            {
                e.Handled = true;
                return;
            }

            // Escape with the popup open only closes the list and keeps the text.
            if (e.Key == Key.Escape && Keyboard.Modifiers == ModifierKeys.None && PartPopup.IsOpen)
            {
                HidePopup();
                e.Handled = true;
                base.OnPreviewKeyDown(e);
                return;
            }

            mSkipLastChar = true;
            base.OnPreviewKeyDown(e);
            mSkipLastChar = false;

            // The key name loses its NumPad prefix so keypad digits give one character, for
            // example "NumPad3" becomes "3".
            KeyConverter c = new KeyConverter();
            string charKey = c.ConvertToString(e.Key);
            if (Regex.Match(charKey, "^NumPad").Length != 0)
            {
                charKey = Regex.Replace(charKey, "^NumPad", "");
            }

            // Ctrl plus a digit after a change validates the text against the search key with that
            // number, for example Ctrl+2 uses key 2. An unknown key shows an error instead; the
            // key is consumed either way.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && charKey.Length == 1 &&
                char.IsDigit(charKey[0]) && DataValueHasChanged)
            {
                CodeBehaviour cb = (CodeBehaviour)mBehaviour;
                short newAlternativeKey = System.Convert.ToInt16(charKey);
                string value = (string)GetValue(TextProperty);

                if (cb.ExistsSearchKey(newAlternativeKey))
                {
                    HidePopup();

                    ValidateAsync(newAlternativeKey, value, new Action<bool>(delegate(bool validated)
                    {
                    }));
                }
                else
                {
                    SetErrorMessage((new TextItem("Chiave di ricerca non definita")).Text, true);
                }
                e.Handled = true;
            }

            // F4 alone opens the browser, through the grid when hosted.
            if (e.Key == Key.F4 && !shift && (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
            {
                HidePopup();

                e.Handled = true;
                if (Hosted)
                    ESGridShowBrowser();
                else
                    ShowBrowser(true);
            }

            // Up, Down and Return are always consumed. With the popup open, Return on a selected
            // row validates it and puts the caret at the end.
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Return)
            {
                if (PartPopup.IsOpen)
                {
                    int currentIndex = PartList.SelectedIndex;

                    if (currentIndex != -1 && e.Key == Key.Return && PartList.SelectedItem != null)
                    {
                        SelectCurrentItemOnList();

                        CaretIndex = Math.Max(0, Text.Length);
                    }

                    // Up and Down move the selection within 0 to Count-1: Up from 0 stays 0, Down
                    // on the last of 3 rows stays 2, Down with nothing selected (-1) goes to 0.
                    switch (e.Key)
                    {
                        case Key.Up:
                            {
                                if (currentIndex > 0)
                                    currentIndex--;
                                break;
                            }
                        case Key.Down:
                             if (currentIndex < PartList.Items.Count - 1)
                                    currentIndex++;
                            break;
                    }

                    // The selection is changed with the handler detached so moving through the
                    // rows does not validate each of them.
                    PartList.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(mPartList_SelectionChanged);
                    PartList.SelectedIndex = currentIndex;
                    PartList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(mPartList_SelectionChanged);
                }

                e.Handled = true;
            }

            // Closes the text gate again; base.OnPreviewKeyDown ran while it was closed.
            mCanAcceptText = false;

            // Non permette di aggiungere caratteri al controllo di testo se la chiave non è una chiave di controllo

            if (!e.Handled && !WpfUtility.ItemsNavigationKeys.Contains(e.Key))
            {
                //
                // se l'utente sta inserendo un carattere di controllo i dati non vengono cambiati preventivamente
                if (e.KeyboardDevice.Modifiers != ModifierKeys.Control || e.Key != Key.C && e.Key != Key.Insert && e.Key != Key.V)
                {
                    // Backspace, Delete, Escape and Space are applied by the behaviour instead of
                    // the text box, and the autocomplete timer restarts when the behaviour
                    // accepted the key. The outer test leaves out Ctrl+C, Ctrl+Insert and Ctrl+V.
                    if (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Escape || e.Key == Key.Space)
                    {
                        PutOffKeyToBehaviour(e.Key, new Action<bool>(delegate(bool proceed)
                        {
                            if (proceed)
                                RestartTipTimer();

                        }));

                        e.Handled = true;
                    }

                }
            }
        }
        #endregion

        #region PutOffKeyToBehaviour
        /// <summary>
        /// Passes an edit key to the behaviour together with the caret, selection and text, and
        /// reports through callback whether the key was applied. Inside a grid the cell must first
        /// approve the edit and have no error; otherwise the callback gets false and nothing
        /// changes.
        /// </summary>
        private void PutOffKeyToBehaviour(Key aKey, Action<bool> callback)
        {
            var elaborateKey = new Action(delegate()
            {
                int selection = SelectionLength;
                int caret = CaretIndex;
                string actualText = (string)GetValue(TextProperty);

                if (aKey == Key.Back || aKey == Key.Delete || aKey == Key.Escape || aKey == Key.Space)
                {
                    // With no selection, Backspace targets the character before the caret and
                    // Delete the one at the caret. "AB12" with caret 2 and Backspace gives caret
                    // 1, length 1, so "B" goes; caret 0 stays 0.
                    if (selection == 0)
                    {
                        if (aKey == Key.Back)
                        {
                            caret--;
                            if (caret < 0)
                                caret = 0;

                            if (actualText.Length > 0)
                                selection = 1;
                        }

                        if (aKey == Key.Delete)
                            selection = 1;
                    }

                    Pellarex.EstroAF.ControlBehaviours.SpecialKey skey = default(Pellarex.EstroAF.ControlBehaviours.SpecialKey);
                    switch (aKey)
                    {
                        case Key.Back:
                            skey = Pellarex.EstroAF.ControlBehaviours.SpecialKey.BACKSPACE;

                            mBehaviour.ReactToSpecialKey(skey, caret, selection, actualText);

                            // When the behaviour leaves the text length unchanged, as a mask that
                            // keeps placeholders does, the caret is moved back one by hand so
                            // Backspace still moves left.
                            if (CaretIndex > 0 && actualText.Length == ((string)GetValue(TextProperty)).Length)
                                CaretIndex = CaretIndex - 1;

                            // After a deletion that covered the whole text the user mask is
                            // switched back on; see CheckEditMask.
                            CheckEditMask(selection, actualText);

                            DataValueHasChanged = true;
                            break;
                        case Key.Delete:
                            skey = Pellarex.EstroAF.ControlBehaviours.SpecialKey.DEL;

                            mBehaviour.ReactToSpecialKey(skey, caret, selection, actualText);

                            CheckEditMask(selection, actualText);

                            DataValueHasChanged = true;
                            break;
                        // Space is passed to the behaviour as a typed character, not as a special
                        // key; Escape reaches the callback without changing anything.
                        case Key.Space:
                            mBehaviour.ReactToKey(' ', caret, selection, actualText);
                            break;
                    }

                    if (callback != null)
                        callback(true);
                }
                else
                    if (callback != null)
                        callback(true);
            });

            // In a filter bar, or with no current cell, the key is not processed and the callback
            // gets false.
            if (Hosted)
            {
                ESGrid owner = HostParent as ESGrid;
                if (owner != null && owner.CurrentCell != null && !InsideFilterBar)
                {
                    HostBeforeDataEdit(new Action<bool>((bool proceed) =>
                    {
                        if (proceed && !owner.CurrentCell.HasError)
                            Dispatcher.SafeInvoke(delegate()
                            {
                                elaborateKey();
                            }, CancellationToken);
                        else if (callback != null)
                            callback(false);
                    }));
                }
                else
                {
                    if (callback != null)
                        callback(false);
                }
            }
            else
                elaborateKey();
        }
        #endregion

        #region Copy & Paste & Cut Management
        /// <summary>
        /// Waits 300 ms on the dispatcher, then reads the clipboard. Only non-empty text that
        /// differs from the behaviour's text is used, and a grid must approve the edit first.
        /// </summary>
        private void HandlePaste(RoutedEventArgs e)
        {
            Dispatcher.SafeSleep(300, new Action(delegate()
            {
                string clipboardText = SafeClipboard.GetText();

                if (!string.IsNullOrEmpty(clipboardText) && mBehaviour.Text != clipboardText)
                {
                    e.Handled = true;

                    if (Hosted)
                    {
                        HostBeforeDataEdit(new Action<bool>((bool proceed) =>
                        {
                            if (proceed)
                                HandlePasteCore(clipboardText);
                        }));
                    }
                    else
                        HandlePasteCore(clipboardText);
                }
            }), CancellationToken);
        }

        /// <summary>
        /// May run off the UI thread, so LostFocusPolicy is read through the dispatcher. Policy
        /// Always commits the pasted text directly; otherwise it is validated with key 1, and in a
        /// grid a success moves to the next cell at Background priority.
        /// </summary>
        private void HandlePasteCore(string clipboardText)
        {
            DataValueHasChanged = true;

            if (Dispatcher.SafeInvoke<LostFocusPolicy>(delegate
            {
                return this.LostFocusPolicy;

            }, CancellationToken) == LostFocusPolicy.Always)
            {
                Dispatcher.SafeInvoke(delegate()
                {
                    SetDataValueWithFocusPolicyAlways(clipboardText);

                }, CancellationToken);
            }
            else
            {
                ValidateAsync(1, clipboardText, new Action<bool>(delegate(bool validated)
                {
                    if (Hosted & validated)
                    {
                        ESGrid owner = HostParent as ESGrid;
                        if (owner != null)
                            Dispatcher.SafeBeginInvoke(owner.GoToNextCell, System.Windows.Threading.DispatcherPriority.Background, CancellationToken);
                    }

                }));
            }
        }

        /// <summary>
        /// Cut is handled at once and, after the same 300 ms wait and grid approval, done by
        /// HandleCutCore.
        /// </summary>
        private void HandleCut(RoutedEventArgs e)
        {
            e.Handled = true;
            Dispatcher.SafeSleep(300, new Action(delegate()
            {
                if (Hosted)
                {
                    HostBeforeDataEdit(new Action<bool>((bool proceed) =>
                    {
                        if (proceed)
                            HandleCutCore();
                    }));
                }
                else
                    HandleCutCore();

            }), CancellationToken);
        }

        /// <summary>
        /// Selects the whole text and sends Delete through the behaviour, so cut always empties the
        /// whole box whatever was selected.
        /// </summary>
        private void HandleCutCore()
        {
            Dispatcher.SafeInvoke(delegate()
            {
                SelectAll();
                PutOffKeyToBehaviour(Key.Delete, null);

            }, CancellationToken);
        }
        #endregion


        #region ESGridShowBrowser
        /// <summary>
        /// In a grid cell, outside the filter bar, the browser opens only after the cell approves
        /// the edit and has no error; otherwise it opens directly.
        /// </summary>
        private void ESGridShowBrowser()
        {
            ESGrid owner = HostParent as ESGrid;
            if (owner != null && owner.CurrentCell != null && !InsideFilterBar)
            {
                HostBeforeDataEdit(new Action<bool>((bool precede) =>
                {
                    if (precede && !owner.CurrentCell.HasError)
                        Dispatcher.SafeBeginInvoke(delegate()
                        {
                            ShowBrowser(true);
                        }, CancellationToken);
                }));
            }
            else
            {
                ShowBrowser(true);
            }
        }
        #endregion

        #region ValidateAsync
        /// <summary>
        /// Sets the in-progress flag before anything else, so keys are blocked at once, and shows
        /// the window busy indicator while the behaviour validates. On success a grid cell leaves
        /// edit mode, or DataValue is pushed to its source. The change flag becomes the negation of
        /// the result, and both validation flags are cleared before the callback runs.
        /// </summary>
        private void ValidateAsync(short searchKey, string controlText, Action<bool> callback)
        {
            CodeBehaviour behaviour = mBehaviour as CodeBehaviour;

            mIsValidationInProgress = true;

            Dispatcher.SafeInvoke(delegate()
            {
                behaviour.ShowWindowBusyIndicator();

                behaviour.ValidateAsync(controlText, searchKey, Description, new Action<bool, bool>(delegate(bool validated, bool escPressed)
                {
                    
                    behaviour.HideWindowBusyIndicator();

                    if (validated)
                    {
                        if (Hosted)
                        {
                            ESGrid owner = HostParent as ESGrid;
                            if (owner != null)
                                owner.CurrentCell.IsEditing = false;
                        }
                        else
                        {
                            BindingExpression bu = GetBindingExpression(DataValueProperty);
                            if (bu != null)
                                bu.UpdateSource();
                        }
                    }

                    DataValueHasChanged = !validated;

                    mRequireValidation = false;
                    mIsValidationInProgress = false;

                    callback(validated);

                }), new Action<Exception>(delegate(Exception ex)
                {
                    behaviour.HideWindowBusyIndicator();
                    mIsValidationInProgress = false;

                    ExceptionHandler(ex);

                }));

            }, CancellationToken);
        }
        #endregion

        #region CheckEditMask
        /// <summary>
        /// When a deletion covered the whole text (selection equals length, as in "ABC" with 3
        /// selected) and a user mask exists but is switched off, the mask is switched on again with
        /// the stored user mask.
        /// </summary>
        private void CheckEditMask(int selection, string actualText)
        {
            if (actualText.Length == selection && HasUserMask && ! ((CodeBehaviour)mBehaviour).EnableInputMask)
            {
                ((CodeBehaviour)mBehaviour).EnableInputMask = HasUserMask;
                ((CodeBehaviour)mBehaviour).EditMask = mUserMask;
            }
        }
        #endregion

        #region GetDataValue
        protected override object GetDataValue()
        {
            return DataValue;
        }
        #endregion

        #region RestoreLastValue
        /// <summary>
        /// Puts back the value saved when focus arrived. IsRestoringValue is set for the whole
        /// operation, and nothing happens when no value was saved. A value that DBHelper counts as
        /// a default also empties the text, and the change flag survives when a rejected value
        /// still needs validation.
        /// </summary>
        protected override void RestoreLastValue()
        {
            IsRestoringValue = true;
            if (mLastValue != null)
            {
                DataValue = mLastValue;

                if (DBHelper.IsDefaultValues(mLastValue))
                {
                    SetValue(System.Windows.Controls.TextBox.TextProperty, string.Empty);
                }

                CaretIndex = 0;

                if (!mRequireValidation)
                    DataValueHasChanged = false;
            }

            IsRestoringValue = false;
        }

        #endregion

        #endregion


        #region Validazione e Codifica
        #region TIMER events
        /// <summary>
        /// Debounce timer for autocomplete. mLastTimerId holds the StartId of the latest start; an
        /// empty string means none is pending.
        /// </summary>
        ESCodeTimer mTimer;
        string mLastTimerId;
        /// <summary>
        /// Acts only when the firing timer's id is still the latest start, so earlier restarts are
        /// ignored. The text is read through the dispatcher and an empty text starts no query. A
        /// failed query clears the change flag and the behaviour's text.
        /// </summary>
        private void mTimer_Elapsed(object sender, EventArgs e)
        {
            mTimer.Stop();
            if (((ESCodeTimer)sender).StartId == mLastTimerId)
            {
                string t = Dispatcher.SafeInvoke<string>(GetCurrentText, CancellationToken);

                if(!string.IsNullOrEmpty(t))
                    ((CodeBehaviour)mBehaviour).AutoCompleteAsync(t, AutoCompleteCompletedCallback, new Action<Exception>(delegate(Exception ex)
                    {
                        //
                        // Necessario al behaviour per poter sapere se, da questo punto di vista, la valutazione del campo è valida
                        DataValueHasChanged = false;
                        mBehaviour.Text = string.Empty;
                    }));
            }
        }
        #endregion

        #region AutoCompleteCompletedCallback
        /// <summary>
        /// Passes the rows to DefineAutocompleteList on the dispatcher at DataBind priority.
        /// </summary>
        private void AutoCompleteCompletedCallback(System.Data.DataTable table)
        {
            Dispatcher.SafeBeginInvoke(new Action(delegate()
            {
                DefineAutocompleteList(table);
            }), System.Windows.Threading.DispatcherPriority.DataBind, CancellationToken);
        }

        #endregion

        #region ShowBrowser
        /// <summary>
        /// Does nothing without a CodeBehaviour or a Config. Changed text, or the behaviour's
        /// assigned text when the mask is shown, is searched with ShowBrowserAsync; unchanged input
        /// goes to FindAndShowBrowserAsync with the behaviour's DataValue. Both use the unique key
        /// and end in EndShowBrowser, and the in-progress flag is set before either starts.
        /// </summary>
        private void ShowBrowser(bool openAlways)
        {
            CodeBehaviour behaviour = mBehaviour as CodeBehaviour;
            if (behaviour == null)
                return;

            if (behaviour.Config == null)
            {
                return;
            }

            string value;

            value = (string)GetValue(TextProperty);
            if (ShowInputMask && behaviour.EnableInputMask)
            {
                value = behaviour.GetAssignedText();
            }

            mIsValidationInProgress = true;
       

            if (DataValueHasChanged)
                behaviour.ShowBrowserAsync(value, behaviour.Config.UniqueKey.KeyNumber, Description, new Action<bool, bool>(EndShowBrowser), true, new Action<Exception>(ExceptionHandler));
            else
            {
                behaviour.FindAndShowBrowserAsync(behaviour.DataValue, behaviour.Config.UniqueKey.KeyNumber, Description, new Action<bool, bool>(EndShowBrowser), true, new Action<Exception>(ExceptionHandler)); 
            }

        }

        /// <summary>
        /// Clears the in-progress flag. Unless Escape closed the browser, the validation
        /// requirement is dropped. A found row in a grid ends cell editing and moves to the next
        /// cell without refocusing; otherwise DataValue is pushed to its source and focus comes
        /// back here.
        /// </summary>
        private void EndShowBrowser(bool rowFound, bool escPressed)
        {
            try
            {
                mIsValidationInProgress = false;

                if (!escPressed)
                {
                    mRequireValidation = false;

                    if (Hosted & rowFound)
                    {
                        ESGrid owner = HostParent as ESGrid;
                        if (owner != null && owner.CurrentCell != null)
                        {
                            owner.CurrentCell.IsEditing = false;
                            Dispatcher.SafeBeginInvoke(owner.GoToNextCell, System.Windows.Threading.DispatcherPriority.Background, CancellationToken);
                        }

                        return;
                    }
                    else
                    {
                        BindingExpression bu = GetBindingExpression(DataValueProperty);
                        if (bu != null)
                            bu.UpdateSource();
                    }
                }

                //
                // In caso di trovato anche il browser deve essere nuovamente attivato.
                if (!IsKeyboardFocused)
                        Focus();
            }
            catch (Exception ex)
            {
                // Adds the ViewName, Description, hosting state and current-cell state to the
                // exception before rethrowing it with its original stack.
                ex.AddInfo("ViewName", ViewName);
                ex.AddInfo("Description", Description);

                //
                // Aggiungi informazioni di debug che rappresentano lo scopo di tutto ciò
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Hosted: " + Hosted.ToString());
                sb.AppendLine("HostParent: " + (HostParent == null ? "nullo" : HostParent.GetType().Name));

                ESGrid owner = HostParent as ESGrid;
                if (owner != null)
                    sb.AppendLine("owner.CurrentCell: " + (owner.CurrentCell == null ? "nullo" : "non nullo"));

                ex.AddDebugData(sb.ToString());
                sb.Clear();

                throw;
            }
        }
        #endregion
        #endregion


        #region OnTextInput
        /// <summary>
        /// Typed characters are ignored when the control is disabled, read-only, has no ViewName or
        /// CanAcceptKey refuses them.
        /// </summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            if (!IsEnabled || IsReadOnly || string.IsNullOrEmpty(ViewName) || !CanAcceptKey())
                return;

            // Alt plus a digit (read from SystemText) opens the browser with that search key, for
            // example Alt+3 uses key 3. Changed or empty text starts a new search; otherwise the
            // current text is looked up and shown. An unknown key shows an error.
            if ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt && e.SystemText.Length == 1 && char.IsDigit(e.SystemText[0]))
            {
                CodeBehaviour cb = (CodeBehaviour)mBehaviour;

                short searchKey = -32768;
                if (short.TryParse(e.SystemText, out searchKey))
                {
                    string value = (string)GetValue(TextProperty);

                    if (! cb.ExistsSearchKey(searchKey) )
                    {
                        SetErrorMessage((new TextItem("Chiave di ricerca non definita")).Text, true);
                    }
                    else
                    {
                        mTimer.Stop();
                        HidePopup();

                        if ( DataValueHasChanged || string.IsNullOrEmpty(Text) )
                        {
                            mIsValidationInProgress = true;
                            cb.ShowBrowserAsync(value, searchKey, Description, new Action<bool, bool>(EndShowBrowser), false, new Action<Exception>(ExceptionHandler));

                        }
                        else
                        {
                            cb.FindAndShowBrowserAsync(value, searchKey, Description, new Action<bool, bool>(EndShowBrowser), false, new Action<Exception>(ExceptionHandler));
                        }
                    }
                }

                e.Handled = true;
            }

            // Impostato nella OnEnter per consentire di bloccare l'input dell'utente durante la Validazione assincrona
            mCanAcceptText = true;


            // With an input mask the first character goes to the behaviour, which places it in the
            // mask, and default insertion is suppressed. The change flag is set only if the text
            // actually changed.
            if( ((CodeBehaviour)mBehaviour).EnableInputMask  )
              {
                  string oldText = this.Text;
                  if (e.Text.Length > 0)
                  {
                      PutOffInputCharToBehaviour(e.Text[0]);
                  }
                  //
                  //  Evita che venga presa in considerazione la pressione dei tasti di movimentazione
                  //  che causerebbero l'inserimento dello spazio invece di muovere la sezione del codice su cui si vuole operare
                  e.Handled = true;

                  if (oldText != Text)
                      DataValueHasChanged = true;
              }


            // The base runs with the gate open so unmasked typing reaches Text; the gate closes
            // right after.
            base.OnTextInput(e);

            mCanAcceptText = false;

            // Tabs and whitespace-only input do not restart the autocomplete timer.
            if (e.Text != "\t" && !string.IsNullOrEmpty(e.Text.Trim()))
            {
                //
                // Rifa partire il Timer
                RestartTipTimer();
            }
        }

        #region RestartTipTimer
        /// <summary>
        /// Restarts the debounce only when the behaviour has text: it stops the timer, hides the
        /// popup, starts again and records the new StartId as the current one.
        /// </summary>
        private void RestartTipTimer()
        {
            if (!string.IsNullOrEmpty(CodeBehaviour.Text))
            {
                mTimer.Stop();
                HidePopup();
                this.mTimer.Start();
                mLastTimerId = this.mTimer.StartId;
            }
        }
        #endregion

        #region PutOffInputCharToBehaviour
        /// <summary>
        /// Passes the character to the behaviour with the caret, the selection length and the raw
        /// text read from the base TextBox property.
        /// </summary>
        private void PutOffInputCharToBehaviour(char inputChar)
        {
            string bufText = (string)base.GetValue(TextBox.TextProperty);
            CodeBehaviour.ReactToKey(inputChar, CaretIndex, base.SelectionLength, bufText);
        }

        #endregion
        #endregion


        #region inizializzazione BEHAVIOURS
        /// <summary>
        /// Creates the CodeBehaviour. Outside design mode it subscribes weakly to the behaviour
        /// properties handled in ReceiveWeakEvent and wires the browser callbacks and FormatText.
        /// Dispose removes the same subscriptions.
        /// </summary>
        protected override void InitBehaviour()
        {
            mBehaviour = new CodeBehaviour();

            if (!WpfUtility.IsDesignMode(this))
            {
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mBehaviour, this, "EditValue");
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mBehaviour, this, "DataValue");
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mBehaviour, this, "LabelValue");
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mBehaviour, this, "Text");
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mBehaviour, this, "DecodeInvalid");
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mBehaviour, this, "ErrorMessage");
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mBehaviour, this, "CurrentKey");
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mBehaviour, this, "Config");
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mBehaviour, this, "UserRequestedKey");

                CodeBehaviour.BrowserResult = new Action<Pellarex.EstroAF.ControlBehaviours.BrowserResult>(ESCode_BrowserResult);
                CodeBehaviour.BrowserFilter = new Action<Pellarex.EstroAF.ControlBehaviours.BrowserFilter>(ESCode_BrowserFilter);
                CodeBehaviour.BrowserStart = new Action<Pellarex.EstroAF.ControlBehaviours.BrowserStart>(ESCode_BrowserStart);
                CodeBehaviour.BrowserCancel = new Action<Pellarex.EstroAF.ControlBehaviours.BrowserCancel>(ESCode_BrowserCancel);

                mBehaviour.FormatText += new FormatTextHandler(mBehaviour_FormatText);
            }

        }
        #endregion

        #region Dispose

        /// <summary>
        /// Binding is switched off first so later value changes do not decode again. Then every
        /// handler that OnApplyTemplate, InitBehaviour and GenerateKeyOptionsMenuItems attached is
        /// detached, the behaviour and list are released and the template is cleared last.
        /// </summary>
        protected override void Dispose()
        {
            this.iThis.IsDataBindingInitialized = false;
            if (mPartList != null)
                mPartList.PreviewMouseDown -= mPartList_PreviewMouseDown;

            base.Dispose();

            Window parentWin = Window.GetWindow(this);
            if (parentWin != null)
            {
               parentWin.LocationChanged -= parentWin_LocationChanged;
                parentWin.Closing -= parentWin_Closing;
            }


            if (mPartSearchButton != null)
            {
                IDisposable id = mPartSearchButton as IDisposable;
                if (id != null)
                    id.Dispose();
            }

            if (mPartOptionsButton != null)
            {
                mPartOptionsButton.Click -= PartOptionsButton_Click;

                if (mPartOptionsButton.ContextMenu != null)
                {
                    mPartOptionsButton.ContextMenu.RemoveHandler(System.Windows.Controls.MenuItem.ClickEvent, new RoutedEventHandler(OptionsButton_ContextMenu_Click));
                }

                IDisposable id = mPartOptionsButton as IDisposable;
                if (id != null)
                    id.Dispose();
            }

            if (mKeyMenuOptionsList!=null)
            {
                mKeyMenuOptionsList.ForEach(delegate(Core.MenuItem a) 
                {
                    a.Checked -= OptionsSearchKey_Checked;
                });
                mKeyMenuOptionsList.Clear();
            }

            if (mBehaviour != null)
            {
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)mBehaviour, this, "EditValue");
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)mBehaviour, this, "DataValue");
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)mBehaviour, this, "LabelValue");
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)mBehaviour, this, "Text");
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)mBehaviour, this, "DecodeInvalid");
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)mBehaviour, this, "ErrorMessage");
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)mBehaviour, this, "CurrentKey");
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)mBehaviour, this, "Config");
                PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)mBehaviour, this, "UserRequestedKey");

                CodeBehaviour.BrowserResult = null;
                CodeBehaviour.BrowserFilter = null;
                CodeBehaviour.BrowserStart = null;
                CodeBehaviour.BrowserCancel = null;
                                
                CodeBehaviour.CommandReceiver = null;

                mBehaviour = null;
            }

            this.CommandBindings.Clear();
           
            if( mPartList != null )
            {
                ((IDisposable)PartList).Dispose();
                mPartList = null;
            }

            if (mLinkElement != null)
            {
                mLinkElement.Click -= CardLink_Open;
                mLinkElement.Dispose();
            }
            if (mDescriptionElement != null)
            {
                mDescriptionElement.PreviewMouseLeftButtonDown -= CardLink_PreviewOpen;
                mDescriptionElement.MouseLeftButtonUp -= CardLink_Open;
            }

            this.Template = null;
        }

        #endregion


        /// <summary>
        /// The command receiver is set before ViewName, so the ViewName setter's early exit for an
        /// unloaded control without a receiver is not taken and the behaviour is reset.
        /// </summary>
        internal void AssignViewName(Pellarex.EstroAF.CommandPattern.IUICommandReceiver commmandReceiver, string viewName)
        {
            CodeBehaviour.CommandReceiver = commmandReceiver;
            ViewName = viewName;
        }

        /// <summary>
        /// Finds the template parts before calling the base, then outside design mode syncs the
        /// behaviour's ViewName and wires the card link, options menu, search button and window
        /// events. It shows any pending error, or otherwise sets up the card link and quick insert,
        /// and builds the key menu. Visual setup runs in every mode at the end.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartSearchButton = Template.FindName("PART_SearchButton", this) as ToggleButton;
            mLinkElement = Template.FindName("LinkButtonElement", this) as InnerToggleButton;
            mPartEdit = Template.FindName("PART_Edit", this) as Grid;
            mDecodedLabelPanel = Template.FindName("DecodedLabelPanel", this) as Grid;
            mDecodedLabel = Template.FindName("DecodedLabelElement", this) as TextBlock;
            mDecodedLabelBorder = Template.FindName("DecodedLabelElementBorder", this) as Border;
            mPartOptionsButton = Template.FindName("PART_OptionsButton", this) as ToggleButton;
            mPartOptionsMenu = Template.FindName("PART_OptionsContextMenu", this) as ContextMenu;

            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                ResetControlBehaviour();

               
                // Card links are wired only outside a grid.
                if (!Hosted)
                {
                    mLinkElement.Click += CardLink_Open;
                    mDescriptionElement.PreviewMouseLeftButtonDown += CardLink_PreviewOpen;
                    mDescriptionElement.MouseLeftButtonUp += CardLink_Open;
                }

                if (mPartOptionsMenu != null)
                {
                    mPartOptionsButton.Click += new RoutedEventHandler(PartOptionsButton_Click);
                    mPartOptionsButton.ContextMenu.AddHandler(System.Windows.Controls.MenuItem.ClickEvent, new RoutedEventHandler(OptionsButton_ContextMenu_Click));

                    // In a grid the "show label" item of the options menu is made visible.
                    if(Hosted)
                        SetValue(ShowLabelOptionMenuItemVisibilityPropertyKey, Visibility.Visible);
                }

                mPartSearchButton.Click += mPartSearchButton_Click;
                mPartSearchButton.PreviewMouseDown += new MouseButtonEventHandler(mPartSearchButton_PreviewMouseDown);

                // The popup does not follow window moves and closing must skip validation, so both
                // window events are watched.
                Window parentWin = Window.GetWindow(this);
                if (parentWin != null)
                {
                    parentWin.LocationChanged += parentWin_LocationChanged;
                    parentWin.Closing += parentWin_Closing;
                }

                if (string.IsNullOrEmpty(this.ViewName) && IsDefinitionValid )
                { 
                    SetErrorMessage(new TextItem("ViewName non impostata").Text, true);
                }
                else if (!string.IsNullOrEmpty(CodeBehaviour.ErrorMessage))
                {
                    SetErrorMessage(CodeBehaviour.ErrorMessage, true);
                }
                else
                {
                    EnsureCardHyperlink(false);
                    EnsureIsQuickInsertEnabled();
                }

                EnsureKeysOptionsMenuItems();
                EnsureUserRequestedKey();
                EnsureDecodeAlways();

                // DynamicDescriptions are turned into view captions; assigning them picks the
                // description for the current ViewName.
                if (this.DynamicDescriptions.Count > 0)
                {
                    List<ESCodeViewCaption> newRes = new List<ESCodeViewCaption>();
                    foreach (DynamicDescription d in this.DynamicDescriptions)
                    {
                        newRes.Add( new ESCodeViewCaption()
                        {
                            ViewName = d.ViewName,
                            Description = d.Description
                        });
                    }
                    
                    this.ViewNameDescriptions = newRes;
                }
            }
            else
                SetValue(LabelValueProperty, "Label");

            mIsClosing = false;
            
            RevealDescription();
            EnsureEditPercWidth();
            EnsureSearchButton();
        }

        /// <summary>
        /// Set on mouse down over the description, so a mouse-up only opens the card when the press
        /// also started there.
        /// </summary>
        private bool mPreviewCardOpen;

        private void CardLink_PreviewOpen(object sender, MouseButtonEventArgs e)
        {
            mPreviewCardOpen = true;
        }

        /// <summary>
        /// mFilterShowCard blocks re-entry while a card is opening; a mouse event opens the card
        /// only after a matching press.
        /// </summary>
        private void CardLink_Open(object sender, RoutedEventArgs e)
        {
            if (!e.Handled && !mFilterShowCard)
            {
                if (e is MouseButtonEventArgs && !mPreviewCardOpen)
                    return;

                mPreviewCardOpen = false;


                mFilterShowCard = true;


                if (!WpfUtility.IsDesignMode(this) && !string.IsNullOrEmpty(ViewName))
                    (CodeBehaviour).ShowCardOrActiveCard();

                mFilterShowCard = false;

            }
        }

        /// <summary>
        /// On a read-only control the search button's mouse press is swallowed so the button does
        /// nothing.
        /// </summary>
        void mPartSearchButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsReadOnly)
            {
                e.Handled = true;
                return;
            }

            if (string.IsNullOrEmpty(ViewName))
            {
                SetErrorMessage((new TextItem("ViewName non impostata")).Text, true);
            }
        }

        #region event

        /// <summary>
        /// A non-cancelled close marks the control closing, so the focus loss that follows skips
        /// validation.
        /// </summary>
        private void parentWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!e.Cancel)
            {
                mIsClosing = true;
            }
        }

        /// <summary>
        /// Closes the popup when the window moves, because the popup does not move with it.
        /// </summary>
        void parentWin_LocationChanged(object sender, EventArgs e)
        {
            if (mPartPopup != null && PartPopup.IsOpen)
                HidePopup();
        }

        #region ListView management

        /// <summary>
        /// Captures the mouse to the list subtree so later clicks still arrive here. For a click
        /// inside the list's bounds it finds the row under the pointer. Clicking the already
        /// selected first row validates it directly, because setting SelectedIndex to its current
        /// value raises no SelectionChanged; any other row is selected and validated by the
        /// selection handler.
        /// </summary>
        void mPartList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!PartList.IsMouseCaptured)
                Mouse.Capture(PartList, CaptureMode.SubTree);

            Point point = e.GetPosition(PartList);

            if (point.X > 0 && point.X < PartList.ActualWidth && point.Y > 0 && point.Y < PartList.ActualHeight)
            {
                DependencyObject o = PartList.InputHitTest(point) as DependencyObject;
                if (o != null)
                {
                    ListViewItem lvitem = WpfUtility.GetVisualParent<ListViewItem>(o);
                    if (lvitem != null)
                    {
                        int k = PartList.ItemContainerGenerator.IndexFromContainer(lvitem);

                        if (k == 0 && PartList.SelectedIndex == 0)
                        {
                            SelectCurrentItemOnList();
                        }
                        else
                        {
                            PartList.SelectedIndex = k;
                        }

                        e.Handled = true;
                    }
                }
            }
        }

        void mPartList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectCurrentItemOnList();
        }

        /// <summary>
        /// Reads the value from the selected row's search field of the Config's unique key: integer
        /// keys as short or int according to the column's type, other keys as string. It then marks
        /// the data changed and validates with that key. Afterwards it closes the popup and moves
        /// to the next grid cell or the next control.
        /// </summary>
        private void SelectCurrentItemOnList()
        {
            if (PartList.SelectedItem is System.Data.DataRowView)
            {
                System.Data.DataRowView drv = (System.Data.DataRowView)PartList.SelectedItem;
             
                string searchField = null;
                SearchKeyInfo ki = CodeBehaviour.Config.SearchKeys.FirstOrDefault(a => a.KeyNumber == CurrentKey);
                
                if (ki != CodeBehaviour.Config.UniqueKey)
                {
                    ki = CodeBehaviour.Config.UniqueKey;
                }
                
                if (ki.DataType == Pellarex.EstroAF.DataType.Int)
                {
                    if (drv.Row.Table.Columns[ki.SearchField].DataType == typeof(short))
                        searchField = DataTableHelper.GetField<short>(drv, ki.SearchField).ToString();
                    else
                        searchField = DataTableHelper.GetField<int>(drv, ki.SearchField).ToString();
                }
                else
                {
                    searchField = DataTableHelper.GetField<string>(drv, ki.SearchField);
                }

                mDataValueHasChanged = true;

                ValidateAsync(ki.KeyNumber, searchField, new Action<bool>(delegate(bool validate)
                {
                    HidePopup();

        
                    if (Hosted)
                    {
                        ESGrid owner = HostParent as ESGrid;
                        if (owner != null)
                        {
                            owner.CurrentCell.IsEditing = false;
                            Dispatcher.SafeBeginInvoke(owner.GoToNextCell, System.Windows.Threading.DispatcherPriority.Background, CancellationToken);
                        }
                    }
                    else
                    {
                        Dispatcher.SafeBeginInvoke(delegate()
                        {
                            GoToNextControl();
                        }, CancellationToken);
                    }

                }));
            }
        }


        /// <summary>
        /// Focus moves to the control on the right, else the one below, else back to this control.
        /// </summary>
        private void GoToNextControl()
        {
            UIElement predicate = WpfUtility.MoveNextControl(this, FocusNavigationDirection.Right);
            if (predicate != null)
                predicate.Focus();
            else
            {
                predicate = WpfUtility.MoveNextControl(this, FocusNavigationDirection.Down);
                if (predicate != null)
                    predicate.Focus();
                else
                    this.Focus();
            }
        }

        /// <summary>
        /// Acts only when the popup exists and is open: it closes it, drops the rows, releases the
        /// mouse capture taken by selectFirst or the list click and clears the selection.
        /// </summary>
        private void HidePopup()
        {
            if (mPartPopup != null && PartPopup.IsOpen)
            {
                PartPopup.IsOpen = false;
                mPartList.ItemsSource = null;
            }
            else
                return;

            Mouse.Capture(null);
            PartList.SelectedIndex = -1;
        }

        #endregion
        #endregion

        #region CardLink

        /// <summary>
        /// Enables the link button except in design mode and gives the description a hand cursor.
        /// </summary>
        private void DefineLinkCard()
        {

            if (mLinkElement != null)
            {
                mLinkElement.IsEnabled = true;

                if (WpfUtility.IsDesignMode(this))
                    mLinkElement.IsEnabled = false;
            }

            if (mDescriptionElement != null)
            {
                mDescriptionElement.Cursor = System.Windows.Input.Cursors.Hand;
                mDescriptionElement.IsEnabled = false;
            }

            
        }
        #endregion



        #region proprietà editWidthPerc

        /// <summary>
        /// Splits the main container's two columns in star units from EditWidthPerc: 70 gives 0.7*
        /// and 0.3*; 100 gives 1* and 0*, with MaxWidth 0 so the label column is fully collapsed.
        /// </summary>
        private void EnsureEditPercWidth()
        {
            double perc = Convert.ToDouble(EditWidthPerc) / 100;

            if (mPartMainContainer != null && mPartMainContainer.ColumnDefinitions.Count > 0)
            {
                mPartMainContainer.ColumnDefinitions[0].Width = new GridLength(perc, GridUnitType.Star);
                mPartMainContainer.ColumnDefinitions[1].Width = new GridLength(1 - perc, GridUnitType.Star);
                if (1 - perc == 0)
                    mPartMainContainer.ColumnDefinitions[1].MaxWidth = 0;
                else
                    mPartMainContainer.ColumnDefinitions[1].ClearValue(ColumnDefinition.MaxWidthProperty);
            }
        }

        /// <summary>
        /// Share of the width given to the edit part, default 50. Values outside 0..100 are coerced
        /// to 50 with a message box, and every change re-splits the columns.
        /// </summary>
        public static readonly DependencyProperty EditWidthPercProperty = DependencyProperty.Register("EditWidthPerc",
             typeof(int),
            typeof(ESCode), new FrameworkPropertyMetadata(50
            , FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender
            , new PropertyChangedCallback(EditWidthPercPropertyValueChanged)
            , new CoerceValueCallback(EditWidthPercPropertyCoerce)));

        /// <summary>
        /// Restituisce o imposta la percentuale in intero della parte di controllo riservata alla parte EDIT
        /// </summary>
        public int EditWidthPerc
        {
            get
            {
                return (int)GetValue(EditWidthPercProperty);
            }
            set
            {
                SetValue(EditWidthPercProperty, value);
            }
        }

        private static void EditWidthPercPropertyValueChanged(DependencyObject dep, DependencyPropertyChangedEventArgs e)
        {
            var c = dep as ESCode;
            c.EnsureEditPercWidth();
        }

        private static object EditWidthPercPropertyCoerce(DependencyObject dep, object value)
        {
            int nextValue = (int)value;

            if (nextValue < 0 || nextValue > 100)
            {
                nextValue = 50;
                MessageBox.Show("EditWidthPercProperty deve essere compreso tra 0 e 100", "EditWidthPercProperty", MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            return nextValue;
        }

        #endregion

        #region proprietà IsLabelVisible
        /// <summary>
        /// Hiding the label sets EditWidthPerc to 100 so the edit part fills the control; showing
        /// it clears that local value back to the default or styled width.
        /// </summary>
        public static readonly DependencyProperty IsLabelVisibleProperty = DependencyProperty.Register("IsLabelVisible",
             typeof(bool),
            typeof(ESCode), new FrameworkPropertyMetadata(true
            , FrameworkPropertyMetadataOptions.AffectsMeasure
            , new PropertyChangedCallback(OnIsLabelVisibileChanged)
            , null));

        public bool IsLabelVisible
        {
            get
            {
                return (bool)GetValue(IsLabelVisibleProperty);
            }
            set
            {
                SetValue(IsLabelVisibleProperty, value);
            }
        }

        private static void OnIsLabelVisibileChanged(DependencyObject dep, DependencyPropertyChangedEventArgs e)
        {
            var c = dep as ESCode;
            if (!c.IsLabelVisible)
                c.SetValue(EditWidthPercProperty, 100);
            else
                c.ClearValue(EditWidthPercProperty);

            c.EnsureLabelVisibility();
        }


        /// <summary>
        /// Applied later on the dispatcher. The label panel collapses when the label is hidden; the
        /// label text is hidden, keeping its space, while the control is disabled.
        /// </summary>
        private void EnsureLabelVisibility()
        {
            Dispatcher.SafeBeginInvoke(new Action(delegate()
            {
                if (mDecodedLabelPanel != null)
                    mDecodedLabelPanel.Visibility = IsLabelVisible ? Visibility.Visible : Visibility.Collapsed;

                if (mDecodedLabel != null)
                    mDecodedLabel.Visibility = IsEnabled ? Visibility.Visible : Visibility.Hidden;

            }), CancellationToken);
        }

        /// <summary>
        /// Internal mirror of the behaviour's EditValue. A change pushes into the behaviour only
        /// when it differs from the behaviour's text, which stops a loop with the EditValue case in
        /// ReceiveWeakEvent.
        /// </summary>
        internal static readonly DependencyProperty EditValueProperty = DependencyProperty.Register("EditValue",
         typeof(string),
        typeof(ESCode), new FrameworkPropertyMetadata(string.Empty, OnEditValuePropertyChanged));

        private static void OnEditValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESCode esCode = d as ESCode;

            string nextValue = e.NewValue as string;
            if (esCode.CodeBehaviour != null && nextValue != esCode.CodeBehaviour.Text)
            {
                esCode.CodeBehaviour.Text = (string)e.NewValue;
                esCode.CodeBehaviour.EditValue = (string)e.NewValue;
            }
        }

        internal string EditValue
        {
            get
            {
                return (string)GetValue(EditValueProperty);
            }
            set
            {
                SetValue(EditValueProperty, value);
            }
        }

        /// <summary>
        /// How focus loss treats unvalidated text; Standard by default. See
        /// CanLostFocusAccordingPolicy.
        /// </summary>
        public static readonly DependencyProperty LostFocusPolicyProperty = DependencyProperty.Register("LostFocusPolicy",
        typeof(LostFocusPolicy),
        typeof(ESCode), new UIPropertyMetadata(LostFocusPolicy.Standard));


        public LostFocusPolicy LostFocusPolicy
        {
            get
            {
                return (LostFocusPolicy)GetValue(LostFocusPolicyProperty);
            }
            set
            {
                SetValue(LostFocusPolicyProperty, value);
            }
        }


        /// <summary>
        /// Quick insert is available when the behaviour allows it and the control is not read-only.
        /// </summary>
        private void EnsureIsQuickInsertEnabled()
        {
            if (this.CodeBehaviour != null)
            {
                var value = this.CodeBehaviour.IsQuickInsertEnabled && !IsReadOnly;
                SetValue(IsQuickInsertEnabledPropertyKey, value);
            }
        }
        #endregion

        #region EnsureCardHyperlink
        /// <summary>
        /// Outside a grid only. The link is enabled through DefineLinkCard when the behaviour
        /// defines a link card; in every other case the method calls itself with true and disables
        /// both link elements.
        /// </summary>
        private void EnsureCardHyperlink(bool disableHyperlink)
        {

            // Su Grid non gestito perchè il behaviour viene generato runtime
            if (Hosted)
                return;

            if (disableHyperlink)
            {
                if (mLinkElement != null)
                    mLinkElement.IsEnabled = false;

                if (mDescriptionElement != null)
                {
                    mDescriptionElement.Cursor = Cursors.Arrow;
                    mDescriptionElement.IsEnabled = false;
                }
            }
            else
            {
                if (mBehaviour != null && mBehaviour is CodeBehaviour && ((CodeBehaviour)(mBehaviour)).IsLinkCardDefined )
                {
                    DefineLinkCard();
                }
                else
                {
                    EnsureCardHyperlink(true);
                }
            }
        }
        #endregion

        #region EnsureSearchButton
        /// <summary>
        /// Outside a grid the search button follows IsReadOnly.
        /// </summary>
        private void EnsureSearchButton()
        {

            if (mPartSearchButton != null && !Hosted)
                mPartSearchButton.IsEnabled = !IsReadOnly;


        }
        #endregion


        #region ViewName property
        /// <summary>
        /// In design mode the value is stored as given. Otherwise a CodeControlDescriptor's
        /// ViewName takes precedence over the assigned value. The rest runs on the dispatcher,
        /// updating the description and the behaviour's ViewName.
        /// </summary>
        public string ViewName
        {
            get
            {
                return mViewName;
            }
            set
            {
                if (mViewName != value)
                {
                    string finalValue = null;
                    if (WpfUtility.IsDesignMode(this))
                    {
                        mViewName = value;
                        return;
                    }

                    CodeControlDescriptor ccd = GetControlDescriptor() as CodeControlDescriptor;

                    if (ccd == null)
                        finalValue = value;
                    else
                        finalValue = ccd.ViewName;

                    mViewName = finalValue;

                    Dispatcher.SafeInvoke(delegate()
                    {
                        if (!Hosted)
                        {
                            RevealDescription();

                            // An unloaded control without a command receiver keeps its behaviour
                            // unchanged until later; AssignViewName and OnApplyTemplate sync it.
                            if (this.IsLoaded == false && CodeBehaviour.CommandReceiver == null)
                                return;

                            if (!string.IsNullOrEmpty(mViewName))
                                ResetControlBehaviour();
                        }
                        else
                        {
                            //
                            // Viene assegnato anche il CommandReceiver che sarà poi usato dalle CardtableDefinition
                            if (!string.IsNullOrEmpty(mViewName) && CodeBehaviour.CommandReceiver == null)
                            {
                                // In a grid the command receiver is taken from the grid on the
                                // first non-empty ViewName, and a search key the grid stored for
                                // this ViewName is restored.
                                WpfUtility.InitCommandReceiver(HostParent, CodeBehaviour);

                                IGridBinding gb = HostParent as IGridBinding;
                                if (gb != null && gb.ViewNamesUserKeys.ContainsKey(ViewName))
                                {
                                    UserRequestedKey = gb.ViewNamesUserKeys[ViewName];
                                }
                            }

                            ResetControlBehaviour();
                        }
                    }, CancellationToken);

                }
            }
        }


        /// <summary>
        /// Applies the descriptor settings and decodes DataValue through the behaviour. It is
        /// skipped in design mode, before binding is initialized and without a Config.
        /// criticalBindingSequence blocks re-entry, since setting Mask, ViewName or the behaviour's
        /// value raises changes that lead back here.
        /// </summary>
        private void EnsureBindingSequence()
        {
            #region Sanity checks
            if (WpfUtility.IsDesignMode(this))
                return;

            if (!mIsDataBindingInitialized)
                return;

            if (criticalBindingSequence)
                return;

            // La decode fallirebbe se il config non è stato ancora assegnato
            if (CodeBehaviour.Config == null)
                return;
            
            #endregion

            criticalBindingSequence = true;

            BindingExpression controlProperty = base.GetBindingExpression(TextboxBase.ControlDescriptorProperty);
            BindingExpression dataProperty = base.GetBindingExpression(ESCode.DataValueProperty);

            // Quando si determina il ControlBinding (proprietà ControlDescriptor) isLoaded == false
            if (controlProperty != null)
            {
                // Se in GRID è un controllo nella griglia non aperta in scrittura ma solo lettura
                // non esegue la DecodeBindingValue
                if (dataProperty == null && !Hosted)
                {
                    // With a descriptor binding but no DataValue binding outside a grid, only the
                    // descriptor settings are applied and nothing is decoded.
                    DefineCodeControlDescriptorBinding();
                }
                else
                {
                    object data = DataValue;

                        if (!IsLoaded)
                        {
                            DefineCodeControlDescriptorBinding();
                            DecodeBindingValue(data);
                        }
                        else
                        {
                            DefineCodeControlDescriptorBinding();
                            DecodeBindingValue(data);
                        }
                }
            }
            else
            {
                // Without a descriptor binding the value is decoded directly.
                DecodeBindingValue(DataValue);
            }


            criticalBindingSequence = false;
        }

        #region DecodeBindingValue
        /// <summary>
        /// Hands the value to the behaviour for decoding, without a ViewName nothing happens. In a
        /// grid the behaviour's label decode is switched off first, and the error message is
        /// cleared.
        /// </summary>
        private void DecodeBindingValue(object dataValue)
        {
            // Se la ViewName è nulla non ha senso effettuare la decode
            if (!string.IsNullOrEmpty(ViewName))
            {
                CodeBehaviour behav = ((CodeBehaviour)mBehaviour);

                // Se i dati stanno derivando dal grid deve essere disabilitata la decodifica sulla GRIGLIA (CODE_LABEL)
                if (Hosted)
                    behav.DisableDecodeLabel = true;

                behav.DataValue = dataValue;
                ErrorMessage = string.Empty;
            }
        }
        #endregion

        #region DefineCodeControlDescriptorBinding
        private void DefineCodeControlDescriptorBinding()
        {
            OnEnsureControlDescriptor();
        }
        #endregion

        /// <summary>
        /// Copies the descriptor's Mask and ViewName onto the control once binding is initialized.
        /// An empty descriptor ViewName is first filled from the XAML value.
        /// </summary>
        protected override void OnEnsureControlDescriptor()
        {
            if (mIsDataBindingInitialized)
            {
                CodeControlDescriptor ccd = this.ControlDescriptor as CodeControlDescriptor;
                if (ccd != null)
                {
                    Mask = ccd.Mask;
                    if (string.IsNullOrEmpty(ccd.ViewName) && ! string.IsNullOrEmpty(mXamlViewName))
                    {
                        ccd.ViewName = mXamlViewName;
                    }
                    ViewName = ccd.ViewName;
                }
            }
        }




        /// <summary>
        /// Later descriptor changes to Mask or ViewName are copied onto the control on the
        /// dispatcher.
        /// </summary>
        protected override void OnControlDescriptorValueChangedCore(PropertyChangedEventArgs e)
        {
            Dispatcher.SafeInvoke(delegate()
            {
                CodeControlDescriptor ccd = this.ControlDescriptor as CodeControlDescriptor;
                if (ccd != null)
                {

                    switch (e.PropertyName)
                    {
                        case "Mask":
                            Mask = ccd.Mask;
                            break;
                        case "ViewName":
                            ViewName = ccd.ViewName;
                            break;
                    }
                }
            }, CancellationToken);
        }





        /// <summary>
        /// The behaviour's ViewName is assigned only when it differs. A failure is tagged with the
        /// ViewName and rethrown.
        /// </summary>
        private void ResetControlBehaviour()
        {
            if (mBehaviour != null && !string.IsNullOrEmpty(ViewName))
            {
                if (CodeBehaviour.ViewName != ViewName)
                {
                    try
                    {
                        CodeBehaviour.ViewName = ViewName;
                    }
                    catch (Exception ex)
                    {
                        ex.AddInfo("ViewName", ViewName);
                        throw;
                    }
                }
            }
        }

        #region RevealDescription
        /// <summary>
        /// Picks the caption whose ViewName matches, else the one marked IsDefault; with neither
        /// the Description stays as it is.
        /// </summary>
        private void RevealDescription()
        {
            // Si occupa di individuare la Description associata a questo ViewName in base 
            // all'elenco delle DescriptionViewName.
            if (ViewNameDescriptions != null && !string.IsNullOrEmpty(ViewName))
            {
                ESCodeViewCaption viewCaption = (from ESCodeViewCaption a in ViewNameDescriptions where a.ViewName == ViewName  select a).FirstOrDefault();
                if (viewCaption != null)
                {
                    Description = viewCaption.Description;
                }
                else
                {
                    viewCaption = (from ESCodeViewCaption a in ViewNameDescriptions where a.IsDefault select a).FirstOrDefault();
                    if (viewCaption != null)
                    {
                        Description = viewCaption.Description;
                    }
                }
            }
        }

        #endregion


        #region mBehaviour_FormatText
        /// <summary>
        /// An accepted character moves the caret to the behaviour's position, posted to the
        /// dispatcher so it lands after the text update. A warning stops autocomplete and shows the
        /// message.
        /// </summary>
        void mBehaviour_FormatText(object sender, FormatTextHandlerArgs e)
        {
            if (e.AcceptedValue && e.CharPosition >= 0)
            {
                Dispatcher.SafeBeginInvoke(new Action(delegate()
                {
                    CaretIndex = e.CharPosition;
                }), CancellationToken);
            }
            else if (e.ErrorType == eErrorType.Warning)
            {
                mTimer.Stop();
                SetErrorMessage(e.Message.Text, true);
            }
        }
        #endregion

        #region mCodeBehaviour_BrowserResult   (read result)
        /// <summary>
        /// Keeps a snapshot of the behaviour's data, edit, label and key values, or null when the
        /// browser returned nothing. It stores the snapshot on the descriptor and raises
        /// BrowserResult. The change flag is cleared because the browser supplied the value.
        /// </summary>
        void ESCode_BrowserResult(Pellarex.EstroAF.ControlBehaviours.BrowserResult e)
        {
            CodeControlDescriptor ccd = this.GetControlDescriptor() as CodeControlDescriptor;

            Pellarex.EstroAF.ControlBehaviours.CodeBehaviour service =
                    this.mBehaviour as Pellarex.EstroAF.ControlBehaviours.CodeBehaviour;
            
            if (e.Value == null)
            {
                LastBrowserResult = null;
            }
            else
            {
                LastBrowserResult = new LastBrowserResult(service.DataValue, service.EditValue, service.LabelValue, service.KeyValues);
            }
             

            if (ccd != null)
           {
                ccd.SetLastBrowserResult(LastBrowserResult);
           }

            if (this.BrowserResult != null)
            {
                BrowserResultArg bre = new BrowserResultArg(RealBindingName, ((CodeBehaviour)mBehaviour).DataValue, ((CodeBehaviour)mBehaviour).LabelValue);
                BrowserResult(this, bre);
            }

            DataValueHasChanged = false;
        }


        #endregion

        void ESCode_BrowserCancel(Pellarex.EstroAF.ControlBehaviours.BrowserCancel e)
        {
            if (this.BrowserCancel != null)
            {
                this.BrowserCancel(this, new BrowserCancelArg());
            }
        }

        /// <summary>
        /// When the descriptor has a BrowserStart delegate or a start script, both run through the
        /// manager's CallControlDescriptorDelegate, delegate first and then the script. The calling
        /// thread waits on the handle until that work ends, and the finally block sets it even on
        /// failure. Any key they changed is copied back before the control's own event.
        /// </summary>
        void ESCode_BrowserStart(Pellarex.EstroAF.ControlBehaviours.BrowserStart e)
        {

            CodeControlDescriptor ccd = this.GetControlDescriptor() as CodeControlDescriptor;

            ITrustedSetterDescriptor tssd = ccd;
            if (ccd != null)
            {
                string script = (string)tssd.Get("Script@CodeBrowserStart");

                if (ccd.BrowserStart != null || !string.IsNullOrEmpty(script))
                {
                    object objRowItem = null;
                    Pellarex.EstroAF.Core.IUIManager ui = this.GetManagerInstance();

                    BrowserStartArg bse = new BrowserStartArg(RealBindingName, ((Pellarex.EstroAF.ControlBehaviours.BrowserResult)e).Value);
                    bse.Key = e.Key;

                    EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                    ui.CallControlDescriptorDelegate(delegate()
                    {
                        try
                        {

                            if (ccd.BrowserStart != null)
                            {
                                ccd.BrowserStart(bse);
                            }

                            string currentScript = tssd.Get("Script@CodeBrowserStart") as string;
                             if (currentScript != null)
                             {
                                 if (Hosted)
                                 {
                                     Dispatcher.SafeInvoke(delegate()
                                     {
                                         ESGrid owner = HostParent as ESGrid;
                                         if (owner != null && owner.CurrentCell != null)
                                         {
                                             objRowItem = owner.CurrentCell.DataContext;
                                         }

                                     }, CancellationToken);
                                 }

                                 ui.CallScriptCodeBrowserStart(currentScript, bse, objRowItem);
                             }

                            e.Key = bse.Key;

                            RaiseBrowserStart(e);
                        }
                        finally
                        {
                            ewh.Set();
                        }
                    }, CancellationToken);

                    ewh.WaitOne();
                }
                else
                {
                    RaiseBrowserStart(e);
                }
            }
            else
            {
                RaiseBrowserStart(e);
            }
        }

        /// <summary>
        /// Raises BrowserStart on the UI thread and copies a key changed by the handler back into
        /// the behaviour's argument.
        /// </summary>
        private void RaiseBrowserStart(Pellarex.EstroAF.ControlBehaviours.BrowserStart e)
        {
            if (this.BrowserStart != null)
            {
                BrowserStartArg bse = new BrowserStartArg(RealBindingName, e.Value);
                bse.Key = e.Key;

                Dispatcher.SafeInvoke(delegate()
                {
                    BrowserStart(this, bse);
                }, CancellationToken);
                e.Key = bse.Key;
            }
        }


        /// <summary>
        /// Same pattern as browser start for filters: descriptor delegate, then script with the
        /// grid row as context, then the control's event, with the filters and the forced where
        /// pattern copied back at each step.
        /// </summary>
        void ESCode_BrowserFilter(Pellarex.EstroAF.ControlBehaviours.BrowserFilter e)
        {
            CodeControlDescriptor ccd = this.GetControlDescriptor() as CodeControlDescriptor;

            ITrustedSetterDescriptor tssd = ccd;

            if (ccd != null)
            {
                string script = (string)tssd.Get("Script@CodeBrowserFilter");

                if (ccd.BrowserFilter != null || !string.IsNullOrEmpty(script))
                {
                    Pellarex.EstroAF.Core.IUIManager ui = this.GetManagerInstance();

                    BrowserFilterArg bfe = new BrowserFilterArg(RealBindingName, e.CurrentKey);
                    bfe.Filters = e.Filters;
                    bfe.Filters.ForceWherePattern = e.Filters.ForceWherePattern;

                    EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                    ui.CallControlDescriptorDelegate(delegate()
                    {
                        try
                        {
                            if (ccd.BrowserFilter != null)
                            {
                                ccd.BrowserFilter(bfe);
                            }

                            string currentScript = tssd.Get("Script@CodeBrowserFilter") as string;
                            if (currentScript != null)
                            {
                                object objRowItem = null;
                                if (Hosted)
                                {
                                    Dispatcher.SafeInvoke(delegate()
                                    {
                                        ESGrid owner = HostParent as ESGrid;
                                        if (owner != null && owner.CurrentCell != null)
                                        {
                                            objRowItem = owner.CurrentCell.DataContext;
                                        }

                                    }, CancellationToken);
                                }

                                ui.CallScriptCodeBrowserFilter(currentScript, bfe, objRowItem);
                            }

                            e.Filters = bfe.Filters;
                            e.Filters.ForceWherePattern = bfe.Filters.ForceWherePattern;

                            RaiseBrowserFilter(e);
                        }
                        finally
                        {
                            ewh.Set();
                        }
                    }, CancellationToken);

                    ewh.WaitOne();
                }
                else
                {
                    RaiseBrowserFilter(e);
                }
            }
            else
            {
                RaiseBrowserFilter(e);
            }
        }

        /// <summary>
        /// The UI manager comes from the container settings; without settings it is null.
        /// </summary>
        private Pellarex.EstroAF.Core.IUIManager GetManagerInstance()
        {
            if (mContainerSettings != null)
            {
              return mContainerSettings.Manager;
            }

            return null;
        }

        /// <summary>
        /// Raises BrowserFilter on the UI thread and copies the handler's filters and where pattern
        /// back into the behaviour's argument.
        /// </summary>
        private void RaiseBrowserFilter(Pellarex.EstroAF.ControlBehaviours.BrowserFilter e)
        {
            if (this.BrowserFilter != null)
            {
                BrowserFilterArg bfe = new BrowserFilterArg(RealBindingName, e.CurrentKey);
                bfe.Filters = e.Filters;
                bfe.Filters.ForceWherePattern = e.Filters.ForceWherePattern;

                Dispatcher.SafeInvoke(delegate()
                {
                    BrowserFilter(this, bfe);
                }, CancellationToken);

                e.Filters = bfe.Filters;
                e.Filters.ForceWherePattern = bfe.Filters.ForceWherePattern;
            }
        }

        /// <summary>
        /// Reads ControlDescriptor directly on the UI thread and through the dispatcher from any
        /// other thread.
        /// </summary>
        private ControlDescriptor GetControlDescriptor()
        {
            if (System.Threading.Thread.CurrentThread.ManagedThreadId == this.Dispatcher.Thread.ManagedThreadId)
            {
                return this.ControlDescriptor;
            }

            Func<ESCode, ControlDescriptor> RetControlDescriptor = delegate(ESCode a) { return a.ControlDescriptor; };
            return Dispatcher.SafeInvoke<ControlDescriptor>(delegate()
            {
                return RetControlDescriptor(this);
            }, CancellationToken);
        }

        #endregion

        #region Proprietà
        /// <summary>
        /// An empty mask switches the behaviour's input mask off and resets it; any other mask
        /// switches it on and sets EditMask when it differs. Without a behaviour only the fields
        /// are stored, and the Config handler applies mUserMask later.
        /// </summary>
        public string Mask
        {
            get
            {
                return mMask;
            }
            set
            {
                if (mMask != value)
                {
                    mMask = value;

                    if (CodeBehaviour != null)
                    {
                        if (string.IsNullOrEmpty(value))
                        {
                            CodeBehaviour.EnableInputMask = false;
                            CodeBehaviour.ResetMask();
                        }
                        else
                        {
                            CodeBehaviour.EnableInputMask = true;

                            if (CodeBehaviour.EditMask != value)
                            {
                                CodeBehaviour.EditMask = value;

                            }
                        }
                    }

                    mUserMask = value;
                }
            }
        }

        public bool HasUserMask
        {
            get
            {
                return !string.IsNullOrEmpty(mUserMask);
            }
        }

        /// <summary>
        /// False in design mode or without a behaviour. Setting it also copies the behaviour's
        /// resulting text into the box through the gate.
        /// </summary>
        public bool ShowInputMask
        {
            get
            {
                if (WpfUtility.IsDesignMode(this) || mBehaviour == null)
                    return false;


                return ((CodeBehaviour)mBehaviour).ShowInputMask;
            }

            set
            {
                if (!WpfUtility.IsDesignMode(this) && mBehaviour != null)
                {
                    ((CodeBehaviour)mBehaviour).ShowInputMask = value;

                    if (Text != ((CodeBehaviour)mBehaviour).Text)
                    {
                        mCanAcceptText = true;
                        SetValue(TextProperty, ((CodeBehaviour)mBehaviour).Text);
                        mCanAcceptText = false;
                    }
                }
            }
        }

        public bool mDecodeAlways = false;
        /// <summary>
        /// Forwarded to the behaviour on change and again from OnApplyTemplate.
        /// </summary>
        public bool DecodeAlways
        {
            get
            {
                return mDecodeAlways;
            }
            
            set
            {
                if ( mDecodeAlways != value )
                {
                    mDecodeAlways = value;
                    EnsureDecodeAlways();
                }
            }
        }

        private void EnsureDecodeAlways()
        {
            if (CodeBehaviour != null)
                CodeBehaviour.DecodeAlways = DecodeAlways;
        }

        #endregion

        #region IsInputKey
        /// <summary>
        /// Escape counts as an input key here when the popup is open or DataValue differs from the
        /// value saved at focus time, so the control gets the key when there is something to close
        /// or undo.
        /// </summary>
        public override bool IsInputKey(Key key)
        {
            bool res = base.IsInputKey(key);

            if (key == Key.Escape)
            {
                if (PartPopup.IsOpen)
                    return true;

                if (mLastValue != null && DataValue != null && !mLastValue.Equals(DataValue))
                    return true;
            }

            return res;
        }
        #endregion


        #region IWeakEventListener Members

        /// <summary>
        /// Handles only PropertyChangedEventManager events sent by the current behaviour. The text
        /// gate is open for the whole switch, and each case copies one behaviour property onto the
        /// control, mostly on the dispatcher. The method always returns true.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(PropertyChangedEventManager))
            {
                PropertyChangedEventArgs pa = e as PropertyChangedEventArgs;
                if (sender == (CodeBehaviour))
                {
                    mCanAcceptText = true;

                    switch (pa.PropertyName)
                    {

                        case "EditValue":
                            Dispatcher.SafeInvoke(delegate()
                            {
                                string nextValue = Convert.ToString(CodeBehaviour.EditValue);
                                    if (EditValue != nextValue)
                                      this.SetValue(EditValueProperty, nextValue);
                            }, CancellationToken);
                            break;
                        // The old DataValue becomes mLastValue before the behaviour's value
                        // replaces it.
                        case "DataValue":
                            Dispatcher.SafeInvoke(delegate()
                            {
                                if (CodeBehaviour.DataValue != this.DataValue)
                                {
                                    mLastValue = DataValue;
                                    SetValue(DataValueProperty, CodeBehaviour.DataValue);
                                }
                            }, CancellationToken);

                            break;
                        case "LabelValue":
                            Dispatcher.SafeInvoke(delegate()
                            {
                                    this.SetValue(LabelValueProperty, CodeBehaviour.LabelValue);
                                    if (mDecodedLabel != null)
                                        mDecodedLabel.Text = LabelValue;
                            }, CancellationToken);
                            break;
                        // The caret is captured before the write and put back afterwards, so
                        // replacing the whole text does not move it. The gate's previous state is
                        // restored rather than forced closed.
                        case "Text":
                            int caretPosition = CaretIndex;
                            Dispatcher.SafeInvoke(delegate()
                            {
                                bool oldState = mCanAcceptText;
                                mCanAcceptText = true;
                                SetValue(TextProperty, ((CodeBehaviour)mBehaviour).Text);
                                CaretIndex = caretPosition;
                                mCanAcceptText = oldState;
                            }, CancellationToken);
                            break;
                        case "DecodeInvalid":
                            if (((CodeBehaviour)mBehaviour).DecodeInvalid)
                                SetErrorMessage((new TextItem("Impossibile decodificare il valore impostato (DataValue={0})", -1, Convert.ToString(DataValue))).Text, true);
                            else
                                ErrorMessage = string.Empty;

                            break;
                        case "ErrorMessage":
                            SetErrorMessage(CodeBehaviour.ErrorMessage, true);
                            break;
                        // A new Config clears errors and reapplies the card link, quick insert,
                        // the prompt character and user mask, the description and the key menu.
                        // Policy Always also disables decode-label errors. A key requested before
                        // the Config is applied, and the value is decoded again, since
                        // EnsureBindingSequence skips when no Config exists.
                        case "Config":
                            Dispatcher.SafeInvoke(delegate()
                            {
                                ErrorMessage = string.Empty;
                                EnsureCardHyperlink(false);
                                EnsureIsQuickInsertEnabled();

                                if (HasUserMask)
                                {
                                    ((TextBehaviour)CodeBehaviour).PromptChar = mPromptChar;
                                    CodeBehaviour.EnableInputMask = !string.IsNullOrEmpty(mUserMask);
                                    CodeBehaviour.EditMask = mUserMask;
                                }

                                RevealDescription();

                                if (LostFocusPolicy == LostFocusPolicy.Always)
                                    this.CodeBehaviour.DisableErrorOnDecodeLabel = true;

                                EnsureKeysOptionsMenuItems();
                            }, CancellationToken);

                            if (mUserRequestedKeyDeffered != -1)
                            {
                                UserRequestedKey = mUserRequestedKeyDeffered;
                                mUserRequestedKeyDeffered = -1;
                            }


                            if (mIsDataBindingInitialized)
                                EnsureBindingSequence();
                            break;
                        case "UserRequestedKey":
                            UserRequestedKey = CodeBehaviour.UserRequestedKey;
                            break;
                        case "DecodeAlways":
                            {
                                if (CodeBehaviour != null)
                                {
                                    Dispatcher.SafeInvoke(delegate()
                                    {
                                        DecodeAlways = CodeBehaviour.DecodeAlways;
                                    }, CancellationToken);
                                }
                            }
                            break;

                    }

                    mCanAcceptText = false;
                }
            }

            return true;
        }
        #endregion

        #region SyncControlCode
        /// <summary>
        /// 0 means automatic key choice. Before the behaviour has a Config the value is only held
        /// as pending. Otherwise it goes to the behaviour asynchronously and the grid host records
        /// it per ViewName, with 0 removing the entry. The equality check stops the loop with the
        /// behaviour's own UserRequestedKey change.
        /// </summary>
        short mUserRequestedKey = 0;
        public short UserRequestedKey
        {
            get
            {
                return mUserRequestedKey;
            }
            set
            {
                if( mUserRequestedKey != value )
                {
                    if (CodeBehaviour != null && CodeBehaviour.Config == null)
                    {
                        mUserRequestedKeyDeffered = value;
                    }
                    else
                    {
                        mUserRequestedKey = value;

                        Dispatcher.SafeBeginInvoke(delegate()
                        {
                            EnsureUserRequestedKey();

                            IGridBinding gb = HostParent as IGridBinding;
                            if (gb != null)
                            {
                                if (mUserRequestedKey == 0)
                                    gb.ViewNamesUserKeys.Remove(ViewName);
                                else
                                    gb.ViewNamesUserKeys[ViewName] = mUserRequestedKey;
                            }

                        }, CancellationToken);
                    }
                }
            }
        }

        private void EnsureUserRequestedKey()
        {
            ShowRequestedUserKey(Convert.ToInt16(UserRequestedKey));
        }

        /// <summary>
        /// Automatic choice (0) maps to key 1.
        /// </summary>
        private short CurrentKey
        {
            get
            {
                if (UserRequestedKey != 0)
                {
                    return UserRequestedKey;
                }
                
                return 1;
            }
        }

        /// <summary>
        /// Re-entry guards for EnsureBindingSequence and CardLink_Open.
        /// </summary>
        bool criticalBindingSequence = false;
        bool mFilterShowCard = false;

        private void ShowRequestedUserKey(short key)
        {
            CodeBehaviour.UserRequestedKey = key;
        }
        #endregion

        #region ViewNameDescriptions
        /// <summary>
        /// Items must be ESCodeViewCaption, since both selection paths cast them. A new list
        /// re-picks the description asynchronously.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IList ViewNameDescriptions
        {
            get
            {
                return mViewNameDescriptions;
            }

            set
            {
                if (mViewNameDescriptions != value)
                {
                    mViewNameDescriptions = value;
                    OnViewNameDescriptionsChanged();
                }
            }
        }

        private void OnViewNameDescriptionsChanged()
        {
            Dispatcher.SafeBeginInvoke(new Action(delegate()
            {
                if (!string.IsNullOrEmpty(ViewName) && ViewNameDescriptions != null)
                {
                    IEnumerable<ESCodeViewCaption> captions = ViewNameDescriptions.Cast<ESCodeViewCaption>();
                    ESCodeViewCaption caption = captions.FirstOrDefault(a => a.ViewName == ViewName);
                    if (caption == null)
                    {
                        caption = captions.FirstOrDefault(a => a.IsDefault);
                    }

                    if (caption != null)
                    {
                        Description = caption.Description;
                    }
                }
            }), CancellationToken);
        }
        #endregion


        /// <summary>
        /// Filled from XAML; OnApplyTemplate turns the entries into ViewNameDescriptions.
        /// </summary>
        public List<DynamicDescription> DynamicDescriptions { get; set; }


        public CodeBehaviour CodeBehaviour
        {
            get
            {
               
                return mBehaviour as CodeBehaviour;
            }
        }

        /// <summary>
        /// Exposes the base cancellation token to other framework code.
        /// </summary>
        internal CancellationToken GetCancellationToken()
        {
            return CancellationToken;
        }


        /// <summary>
        /// Adds ViewName and EditWidthPerc to the base list of design properties.
        /// </summary>
        protected override List<string> OnGetDesignProperties()
        {
            List <string> res = base.OnGetDesignProperties();
            res.Add("ViewName");
            res.Add("EditWidthPerc");

            return res;
        }

        #region ShowLabelOptionMenuItemVisibilityProperty

        /// <summary>
        /// Read-only property: only this class holds the key, and OnApplyTemplate makes the item
        /// visible inside a grid.
        /// </summary>
        private static readonly DependencyPropertyKey ShowLabelOptionMenuItemVisibilityPropertyKey =
            DependencyProperty.RegisterReadOnly("ShowLabelOptionMenuItemVisibility", typeof(Visibility), typeof(ESCode), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// Per impedire il Bind alla proprietà nel template
        /// </summary>
        public static readonly DependencyProperty ShowLabelOptionMenuItemVisibilityProperty = ShowLabelOptionMenuItemVisibilityPropertyKey.DependencyProperty;

        #endregion

        #region IsQuickInsertEnabled 

        /// <summary>
        /// Read-only property set only through EnsureIsQuickInsertEnabled.
        /// </summary>
        private static readonly DependencyPropertyKey IsQuickInsertEnabledPropertyKey =
       DependencyProperty.RegisterReadOnly("IsQuickInsertEnabled", typeof(bool), typeof(ESCode), new PropertyMetadata(false));

        /// <summary>
        /// Per impedire il Bind alla proprietà nel template
        /// </summary>
        public static readonly DependencyProperty IsQuickInsertEnabledProperty = IsQuickInsertEnabledPropertyKey.DependencyProperty;
        #endregion


        public Visibility ShowLabelOptionMenuItemVisibility
        {
            get
            {
                return (Visibility)GetValue(ShowLabelOptionMenuItemVisibilityProperty);
            }
        }

        public bool IsQuickInsertEnabled
        {
            get
            {
                return (bool)GetValue(IsQuickInsertEnabledProperty);
            }
        }

        #region EVENT HANDLERS

        /// <summary>
        /// Opens the options menu on a click and marks the click handled.
        /// </summary>
        void PartOptionsButton_Click(object sender, RoutedEventArgs e)
        {
            if (mPartOptionsMenu != null)
            {
                mPartOptionsMenu.IsOpen = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// One handler on the context menu catches clicks from every item. Only "SHOWLABEL" and
        /// "NEWVALUE" parameters act here; the key items carry short numbers and work through their
        /// Checked handler.
        /// </summary>
        void OptionsButton_ContextMenu_Click(object sender, RoutedEventArgs e)
        {
            if (sender == mPartOptionsButton?.ContextMenu)
            {
                System.Windows.Controls.MenuItem mi = e.OriginalSource as System.Windows.Controls.MenuItem;
                if (mi != null)
                {
                    string strOptionType = mi.CommandParameter as string;
                    if (strOptionType != null)
                    {
                        switch (strOptionType)
                        {
                            case "SHOWLABEL":
                                ShowLabel(DataValue);
                                break;
                            case "NEWVALUE":
                                QuickInsertValue();
                                break;
                        }
                    }
                }
            }
        }

        public bool IsQuickInsertRunning { get; private set; }

        /// <summary>
        /// IsQuickInsertRunning is true until the behaviour reports back. When a new record with a
        /// key was created, focus returns here and the data is marked changed so the next
        /// validation runs.
        /// </summary>
        private void QuickInsertValue()
        {
            IsQuickInsertRunning = true;
            CodeBehaviour.QuickInsertValueAsync(delegate(QuickInsertResult x)
            {
                if (x != null && x.PkValue != null)
                {
                    Dispatcher.SafeInvoke(delegate()
                    {
                        Focus();
                        mDataValueHasChanged = true;
                     }, CancellationToken);
                }
                IsQuickInsertRunning = false;
            });
        }

        /// <summary>
        /// Shows a placeholder popup, decodes the value asynchronously and writes the label into
        /// the popup when done; a null value shows nothing.
        /// </summary>
        private void ShowLabel(object value)
        {
            if (value != null)
            {
                ShowLabelPanel();
                CodeBehaviour.ForceDecodeLabelAsync(value, delegate()
                {
                    Dispatcher.SafeInvoke(delegate()
                    {
                        mShowLabelPopupText.Text = CodeBehaviour.LabelValue;
                    }, CancellationToken);
                });
            }
        }

        /// <summary>
        /// The popup is built once, with its minimum width taken from the control width at that
        /// moment, and is placed below the control.
        /// </summary>
        private void ShowLabelPanel()
        {
            if (mShowLabelPopup == null)
            {
                mShowLabelPopup = new Popup()
                {
                    StaysOpen = false,
                    Placement = PlacementMode.Bottom,
                    PlacementTarget = this,
                    AllowsTransparency = true,
                };

                mShowLabelPopupText = new TextBlock();
                Grid grid = new Grid();

                grid.Children.Add(new Rectangle { Fill = ControlTheme.ThemedResources.ApplicationBackground });

                grid.Children.Add(new Border()
                {
                    Focusable = false,
                    BorderThickness = new Thickness(1),
                    BorderBrush = ControlTheme.ThemedResources.PanelBackground,
                    Background = ControlTheme.ThemedResources.ControlBackground,
                    Padding = new Thickness(10, 4, 10, 4),
                    Child = mShowLabelPopupText,
                    MinWidth = this.ActualWidth,
                    MinHeight = ControlTheme.ThemedResources.ContentHeight + 8,
                });
                mShowLabelPopup.Child = grid;
            }

            mShowLabelPopupText.Text = new TextItem("...").Text;
            mShowLabelPopup.IsOpen = true;
        }

        /// <summary>
        /// Builds one checkable item per search key, ordered by key number, plus an automatic item
        /// with 0 in first place, and checks the behaviour's current key. Old items are detached
        /// and removed first; new ones are inserted from index 0. Keys 2 and 1 give automatic, key
        /// 1, key 2.
        /// </summary>
        private void GenerateKeyOptionsMenuItems()
        {
            List<Core.MenuItem> miList = (from _miList in CodeBehaviour.Config.SearchKeys orderby _miList.KeyNumber select new Core.MenuItem() { IsCheckable = true, IsChecked = _miList.KeyNumber == CodeBehaviour.UserRequestedKey, Header = _miList.KeyDescription, CommandParameter = _miList.KeyNumber, Focusable = false }).ToList();
            Core.MenuItem miAutomatico = new Core.MenuItem() { IsCheckable = true, IsChecked = CodeBehaviour.UserRequestedKey == 0, Header = new TextItem("Chiave automatica"), CommandParameter = (short)0, Focusable = false };
            miList.Insert(0, miAutomatico);

            if (mKeyMenuOptionsList != null && mKeyMenuOptionsList.Count > 0)
            {
                foreach (Core.MenuItem mi in mKeyMenuOptionsList)
                {
                    mi.Checked -= OptionsSearchKey_Checked;
                    mPartOptionsMenu.Items.Remove(mi);
                }
                mKeyMenuOptionsList.Clear();
            }

            foreach (int i in Enumerable.Range(0, miList.Count))
            {
                Core.MenuItem mi = miList[i];
                mi.Checked += new RoutedEventHandler(OptionsSearchKey_Checked);
                mPartOptionsMenu.Items.Insert(i, mi);
            }

            mKeyMenuOptionsList = miList;

            SetReadonlyOnKeyOptions();
        }

     

        /// <summary>
        /// Unchecks every other key item and applies the checked item's key when its parameter is a
        /// short. Unchecking others does not raise Checked, so only one key is applied.
        /// </summary>
        private void OptionsSearchKey_Checked(object sender, RoutedEventArgs e)
        {
            if (mKeyMenuOptionsList != null)
            {
                System.Windows.Controls.MenuItem checkedItem = sender as System.Windows.Controls.MenuItem;
                if (checkedItem != null)
                {
                    foreach (Core.MenuItem mi in from _miList in mKeyMenuOptionsList where _miList != checkedItem select _miList)
                    {
                        mi.IsChecked = false;
                    }

                    if (checkedItem.CommandParameter != null)
                    {
                        if (checkedItem.CommandParameter.GetType() == typeof(System.Int16))
                        {
                            ShowRequestedUserKey(Convert.ToInt16(checkedItem.CommandParameter));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Key items are enabled only when the control is editable and enabled.
        /// </summary>
        private void SetReadonlyOnKeyOptions()
        {
            if (mKeyMenuOptionsList != null)
            {
                mKeyMenuOptionsList.ForEach(a => a.IsEnabled = !IsReadOnly && IsEnabled);
            }
        }

        #endregion

        /// <summary>
        /// Key items are built only when the options menu exists and the behaviour has a Config.
        /// </summary>
        private void EnsureKeysOptionsMenuItems()
        {
            if (mPartOptionsMenu != null)
            {
                if (CodeBehaviour != null && CodeBehaviour.Config != null)
                {
                    GenerateKeyOptionsMenuItems();
                }
            }
        }

        /// <summary>
        /// Adds one error when ViewName is non-empty and another when Mask is non-empty.
        /// </summary>
        protected override void OnCheckBindingProperties()
        {
            base.OnCheckBindingProperties();

            if (!string.IsNullOrEmpty(ViewName))
            {
                mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà ViewName che ControlDescriptor assegnate", -1, MessageType.Error, new string[] { Description }));
            }

            if (!string.IsNullOrEmpty(Mask))
            {
                mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà Mask che ControlDescriptor assegnate", -1, MessageType.Error, new string[] { Description }));
            }
        }


        /// <summary>
        /// In design mode the label border gets fixed ARGB colours. At run time it uses themed
        /// colours, with the focused border while the control or anything inside it has focus.
        /// </summary>
        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();

            EnsureLabelVisibility();

            if (WpfUtility.IsDesignMode(this))
            {
                if (mDecodedLabelBorder != null)
                {
                    mDecodedLabelBorder.Background = new SolidColorBrush(Color.FromArgb(50, 255, 255, 255));
                    mDecodedLabelBorder.BorderBrush = new SolidColorBrush(Color.FromArgb(204, 171, 174, 179));
                }
            }
            else
            {
                if (mDecodedLabelBorder != null)
                {
                    mDecodedLabelBorder.Background = ControlTheme.ThemedResources.ControlBackgroundAlternative;

                    if (IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                    {
                        mDecodedLabelBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
                    }
                    else
                        mDecodedLabelBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorderAlternative;
                }
                
            }

        }


        /// <summary>
        /// Applied later on the dispatcher. At run time the label uses the XAML foreground when one
        /// is set, else the theme font colour; the link uses DescriptionForeground.
        /// </summary>
        protected override void OnEnsureForeground()
        {
            base.OnEnsureForeground();

            Dispatcher.SafeBeginInvoke(new Action(delegate()
            {
                if (WpfUtility.IsDesignMode(this))
                {
                    if (mDecodedLabel != null)
                        mDecodedLabel.Foreground = System.Windows.Media.Brushes.Black;

                    if (mLinkElement != null)
                        mLinkElement.Foreground = System.Windows.Media.Brushes.Navy;
                }
                else
                {
                    if (mDecodedLabel != null)
                        mDecodedLabel.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;

                    if (mLinkElement != null)
                        mLinkElement.Foreground = this.DescriptionForeground;
                }

            }), CancellationToken);
        }
    }
}
