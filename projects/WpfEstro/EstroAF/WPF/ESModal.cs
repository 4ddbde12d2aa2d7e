/*
 * Hosts an inner editor for one value and opens a dialog through ModalBehaviour when the button is
 * pressed or F4 is used, then writes the dialog result back into DataValue. OnApplyTemplate
 * resolves the template parts and registers the command receiver. It then builds the inner editor
 * (numeric, text or multiple selection, chosen from EditType and UseMultiselection) and binds it
 * two-way to DataValue. Opening runs from the Open command through OnBeforeOpen, the optional
 * descriptor delegate and script, the BeforeOpen event and ShowModalWindow, whose callback
 * EndOpenModal stores the output and moves focus. Once data binding is initialized, a
 * ControlDescriptor drives lock state, description, enablement and colors through its Script@ keys
 * and PropertyChanged notifications. Error text raised by the inner editor reaches PART_Border
 * through a weak PropertyChanged listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.ControlBehaviours;
using System.Threading;
using ICSharpCode.AvalonEdit;
using System.Windows.Threading;
using System.Reflection;


namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Modal control.
    /// </summary>
    public class ESModal : Control, IControlBinding, IDisposable, INotifyPropertyChanged, IWeakEventListener, IControlDesign
    {
        /// <summary>
        /// Receives the routed commands, reports exceptions, supplies the container settings that
        /// carry the CancellationToken and shows the modal window. Dispose disposes it and sets the
        /// field to null.
        /// </summary>
        private ModalBehaviour mBehaviour = new ModalBehaviour();

        /// <summary>
        /// Only consulted when the editor is created while FormatInfo is still null, and only for
        /// numeric editors; an empty name is not passed on.
        /// </summary>
        private string mFormatInfoName = string.Empty;
        protected string mAutoProperty = "";


        /// <summary>
        /// Created once by DefineEditingControl and never replaced, so it stays null until
        /// OnApplyTemplate runs outside design mode. Most members check for null and do nothing
        /// without it.
        /// </summary>
        private System.Windows.Controls.Control mEditControl = null;
        /// <summary>
        /// Exposed as DataPropertyName. The static constructor runs before the first instance is
        /// built, so DataValueProperty is already registered when this initializer reads it.
        /// </summary>
        protected System.Windows.DependencyProperty mPropertyName = DataValueProperty;
        /// <summary>
        /// PART_Button from the template; OnApplyTemplate attaches the handler that starts the Open
        /// command.
        /// </summary>
        private System.Windows.Controls.Primitives.ToggleButton mPartButton;
        /// <summary>
        /// PART_Border from the template. It shows the error panel and the focus and read-only
        /// colors, and the inner editor's ErrorMessage listener is only registered when it exists.
        /// </summary>
        private Core.Border mPartBorder;

        /// <summary>
        /// Returned by UpdateSourceTrigger only when the control is not hosted; a hosted control
        /// reports Explicit instead.
        /// </summary>
        private UpdateSourceTrigger mUpdateSourceTrigger = UpdateSourceTrigger.LostFocus;


        /// <summary>
        /// The four brushes below are snapshots taken in OnInitialized. Because the constructor
        /// nulls Background, BorderBrush and Foreground, they stay null unless markup sets them,
        /// and then EnsureVisualState and EnsureForeground fall back to theme resources.
        /// </summary>
        protected Brush mXamlBackground;
        protected Brush mXamlBorderBrush;
        protected Brush mXamlForeground;
        protected Brush mXamlDescriptionForeground;


        // Having a ToolTip set without the ToolTipPlaceholder will bind all the ToolTip, so the control need to be ready to show a new one
        // and this property will ensure that operation.
        private string mPendingTooltip = string.Empty;  

        /// <summary>
        /// DescriptionElement from the template; it shows Description, is bold when IsRequired and
        /// is dimmed when read-only but not browsing.
        /// </summary>
        protected TextBlock mDescriptionElement;
        /// <summary>
        /// HelpElement from the template. The ToolTip coercion routes the tooltip text here, and
        /// while this is null the text waits in mPendingTooltip.
        /// </summary>
        protected Pellarex.EstroAF.WPF.Core.ToolTipPlaceholder mHelpElement;
        /// <summary>
        /// PART_Content; EnsureEditControl places the inner editor into it as content.
        /// </summary>
        protected ContentControl mPartContent;


        /// <summary>
        /// Taken from mBehaviour in OnApplyTemplate. Until then CancellationToken returns
        /// CancellationToken.None, so dispatcher work queued earlier runs with no cancellation.
        /// </summary>
        protected ContainerSettings mContainerSettings;

        /// <summary>
        /// Backing fields of the explicit IControlBinding overrides; the IsBrowsing and IsRequired
        /// setters OR them into their results.
        /// </summary>
        private bool mOverrideIsReadOnly;
        private bool mOverrideIsRequired;
        /// <summary>
        /// Set through IControlBinding.IsDataBindingInitialized. Until it is true a new
        /// ControlDescriptor is stored but not applied.
        /// </summary>
        protected bool mIsDataBindingInitialized;

        /// <summary>
        /// Raised on the UI thread just before the dialog opens. A handler that sets CancelMessage
        /// stops the opening, and its text becomes the error message with a beep.
        /// </summary>
        public event BeforeOpenHandler BeforeOpen;

        /// <summary>
        /// Raised once OpenModal has returned. Whether the dialog has already closed then depends
        /// on ShowModalWindow; EndOpenModal is the callback that receives the result.
        /// </summary>
        public event EventHandler Close;

        /// <summary>
        /// Set true by OpenModal and false by EndOpenModal.
        /// </summary>
        public bool IsOpen { get; set; }

        /// <summary>
        /// A control counts as hosted whenever HostParent is set, for example when it edits a cell
        /// inside a grid.
        /// </summary>
        internal bool Hosted
        {
            get { return HostParent != null; }
        }

        /// <summary>
        /// When this is an ESGrid, its current cell supplies the edited item and gets editing ended
        /// and focus moved after the dialog. Its DataContext supplies the IUIManager.
        /// </summary>
        internal System.Windows.Controls.Control HostParent { get; set; }

        /// <summary>
        /// Cleared at the start of each opening and set to the dialog result in EndOpenModal. Both
        /// times it is copied into the descriptor under "LastModalOutput", so scripts never see the
        /// output of an earlier opening.
        /// </summary>
        internal object LastModalOutput { get; private set; }

        /// <summary>
        /// Registers the dependency properties and overrides inherited metadata. DataValue binds
        /// two-way by default, so markup bindings write back without declaring Mode.
        /// DescriptionForeground changes re-run EnsureForeground, and DefaultStyleKey makes the
        /// theme style keyed on ESModal apply.
        /// </summary>
        static ESModal()
        {
            EditTypeProperty = DependencyProperty.Register("EditType", typeof(DataType),
            typeof(ESModal), new UIPropertyMetadata(DataType.String));

            DataValueProperty = DependencyProperty.Register("DataValue", typeof(object),
            typeof(ESModal), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

            ControlDescriptorProperty = DependencyProperty.Register("ControlDescriptor", typeof(ControlDescriptor), typeof(ESModal),
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnControlDescriptorPropertyChanged)));

            DescriptionForegroundProperty = DependencyProperty.Register("DescriptionForeground", typeof(Brush), typeof(ESModal), new UIPropertyMetadata(null,
                (DependencyObject o, DependencyPropertyChangedEventArgs e) =>
                {
                    (o as ESModal).EnsureForeground();
                }));

            Type iThisType = typeof(ESModal);
            DefaultStyleKeyProperty.OverrideMetadata(iThisType, new FrameworkPropertyMetadata(iThisType));

            // A new ContextMenu is forwarded to an existing editor; an editor created later copies
            // ContextMenu itself in DefineEditingControl.
            ContextMenuProperty.OverrideMetadata(iThisType,
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnContextMenuPropertyChanged)));


            // Any change of IsEnabled re-runs EnsureVisualState, which sets opacity and editor
            // visibility from it.
            IsEnabledProperty.OverrideMetadata(iThisType, new FrameworkPropertyMetadata(IsEnabledProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(OnIsEnabledPropertyChanged)));

            // The coercion moves the tooltip text onto the help element and stores null on this
            // control.
            ToolTipProperty.OverrideMetadata(iThisType,
                new FrameworkPropertyMetadata(ToolTipProperty.DefaultMetadata.DefaultValue, null, new CoerceValueCallback(OnToolTipPropertyCoerce)));


        }

        /// <summary>
        /// Focusable is false so keyboard focus lands on the inner editor. F4 is bound to
        /// ApplicationCommands.Open only at run time, so the designer never opens dialogs.
        /// </summary>
        public ESModal()
            : base()
        {
            // Created before OnInitialized, because CheckBindingProperties may add warnings to it
            // during initialization.
            mErrors = new List<MessageItem>();
            Focusable = false;

            ItemName = string.Empty;
            IsOpen = false;

            VerticalAlignment = VerticalAlignment.Top;
            HorizontalAlignment = HorizontalAlignment.Stretch;

            if (!WpfUtility.IsDesignMode(this))
            {
                CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, CommandExecuted, CommandCanExecute));
                InputBindings.Add(new InputBinding(ApplicationCommands.Open, new KeyGesture(Key.F4)));
            }
            // Cleared here, before markup attributes are applied, so OnInitialized records null
            // unless the XAML sets a brush.
            Background = null;
            BorderBrush = null;
            Foreground = null;
        }

        /// <summary>
        /// Names the dialog passed to ShowModalWindow. While it is empty, neither the button
        /// handler nor CommandCanExecute allows opening.
        /// </summary>
        public string ItemName
        {
            get;
            set;
        }

        /// <summary>
        /// Restituisce il testo selezionato se presente.
        /// </summary>
        public string SelectedText
        {
            // Only TextboxBase editors expose a selection. A multiple-selection editor, or no
            // editor yet, gives an empty string.
            get
            {
                if (mEditControl == null)
                {
                    return string.Empty;
                }
                if (mEditControl is TextboxBase)
                {
                    return ((TextboxBase)mEditControl).SelectedText;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Abilita la validazione del dato inserito direttamente.
        /// Non abilitata di default. Attivata dal controller.
        /// </summary>
        public bool ModalValidation
        {
            get;
            set;
        }

        public string FormatInfoName
        {
            get { return mFormatInfoName; }
            set { mFormatInfoName = value; }
        }

        private FormatInfo mFormatInfo;
        /// <summary>
        /// The setter is internal. It compares references, so assigning the same instance does
        /// nothing; a new instance is pushed into an existing numeric editor at once. An editor
        /// created later receives it in DefineEditingControl.
        /// </summary>
        public FormatInfo FormatInfo
        {
            get
            {
                return mFormatInfo;
            }
            internal set
            {
                if (mFormatInfo != value)
                {
                    mFormatInfo = value;
                    if (mEditControl != null)
                    {
                        NumericBase numeric = mEditControl as NumericBase;
                        if (numeric != null)
                        {
                            numeric.FormatInfo = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The IsReadOnly value captured at initialization. While no descriptor is set it is OR'ed
        /// into IsLocked, and hosted editors inherit it on Loaded.
        /// </summary>
        protected bool XAMLIsReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// The markup values are captured before base.OnInitialized and InitResources, so the
        /// snapshots only hold what was set before initialization.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            mXamlBorderBrush = BorderBrush;
            mXamlDescriptionForeground = DescriptionForeground;
            mXamlItemName = ItemName;
            
            base.OnInitialized(e);
            InitResources();

            // Snapshot read by the IsReadOnly setter and EditingControl_Loaded; later IsReadOnly
            // changes do not update it.
            XAMLIsReadOnly = IsReadOnly;

            // Runs only when a group is set and not in the designer. The LicenseGroup setter
            // covers groups assigned after initialization.
            if (!string.IsNullOrEmpty(LicenseGroup) && !WpfUtility.IsDesignMode(this))
            {
                WpfUtility.CheckLicenseGroup(this, LicenseGroup);
            }

            if (!DebugSettings.IgnoreDebugAlert)
            {
                // controllo coerenza uso controlli
                CheckBindingProperties();
            }
        }

        /// <summary>
        /// Runs only when ControlDescriptor comes from a binding; a locally assigned descriptor
        /// skips these checks. Each local IsReadOnly, IsRequired, ItemName or ModalValidation adds
        /// one Warning to mErrors with Description as the format argument, and then derived classes
        /// may add their own.
        /// </summary>
        private void CheckBindingProperties()
        {
            if (BindingOperations.GetBinding(this, ControlDescriptorProperty) != null)
            {
                if (XAMLIsReadOnly)
                {
                    mErrors.Add(new MessageItem(@"Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Warning, new string[] { Description }));
                }
                if (IsRequired)
                {
                    mErrors.Add(new MessageItem(@"Controllo '{0}' ha sia la proprietà IsRequired che ControlDescriptor assegnate", -1, MessageType.Warning, new string[] { Description }));
                }
                if (!String.IsNullOrEmpty(ItemName))
                {
                    mErrors.Add(new MessageItem(@"Controllo '{0}' ha sia la proprietà ItemName che ControlDescriptor assegnate", -1, MessageType.Warning, new string[] { Description }));
                }
                if (ModalValidation)
                {
                    mErrors.Add(new MessageItem(@"Controllo '{0}' ha sia la proprietà ModalValidation che ControlDescriptor assegnate", -1, MessageType.Warning, new string[] { Description }));
                }                
                OnCheckBindingProperties();
            }
        }

        /// <summary>
        /// Hook for derived classes. It is called only after the binding-based descriptor check
        /// above, so it can add warnings to mErrors for their own properties.
        /// </summary>
        protected virtual void OnCheckBindingProperties()
        {
            
        }


        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// Reads the new menu from the event args rather than the property, and does nothing until
        /// the editor exists.
        /// </summary>
        private static void OnContextMenuPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESModal textBox = (ESModal)d;

            if (textBox.mEditControl != null)
            {
                textBox.mEditControl.ContextMenu = (System.Windows.Controls.ContextMenu)e.NewValue;
            }

        }

        /// <summary>
        /// Only ApplicationCommands.Open is handled; it starts the opening sequence in
        /// OnBeforeOpen.
        /// </summary>
        private void CommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RoutedUICommand command = e.Command as RoutedUICommand;

            if (command != null)
            {
                if (command.Name == ApplicationCommands.Open.Name)
                {
                    OnBeforeOpen();
                }
            }
        }

        /// <summary>
        /// True only while OnBeforeOpen itself runs, which keeps CommandCanExecute from enabling a
        /// second opening at the same time. Work handed to CallControlDescriptorDelegate or to the
        /// dispatcher may outlive the reset in the finally block.
        /// </summary>
        private bool mIsOpening { get; set; }

        /// <summary>
        /// Builds a BeforeOpenArg from the current item, the current DataValue as ClientParam and
        /// RealBindingName as Property. The IUIManager comes from this DataContext, or from the
        /// host's when hosted. With a descriptor delegate or a Script@ModalBeforeOpen script, both
        /// run inside CallControlDescriptorDelegate, the delegate first; otherwise
        /// BeforeOpenModalCore runs directly. Exceptions are shown through mBehaviour on the UI
        /// thread.
        /// </summary>
        private void OnBeforeOpen()
        {
            mIsOpening = true;
            // Clears any earlier output both locally and in the descriptor before the callbacks
            // run.
            LastModalOutput = null;
            SetControlDescriptorModalOutput();

            object currentItem = GetCurrentItem();
            BeforeOpenArg arg = new BeforeOpenArg(WpfUtility.GetItemObject(currentItem));
            arg.ClientParam = DataValue;
            arg.Property = this.RealBindingName;

            IUIManager uiManager = DataContext as IUIManager;
            if (Hosted)
            {
                uiManager = HostParent.DataContext as IUIManager;
            }

            try
            {
                // Così va in esecuzione la VB  
                ModalControlDescriptor descriptor = GetControlDescriptor();

                // The descriptor path is taken when either a BeforeOpen delegate is set or the
                // Script@ModalBeforeOpen entry is a non-empty string.
                if (descriptor != null && (descriptor.BeforeOpen != null || !string.IsNullOrEmpty(((ITrustedSetterDescriptor)descriptor).Get("Script@ModalBeforeOpen") as string)))
                {
                    string vbBeforeOpen = ((ITrustedSetterDescriptor)descriptor).Get("Script@ModalBeforeOpen") as string;
                    uiManager.CallControlDescriptorDelegate(() =>
                    {
                        try
                        {
                            if (descriptor.BeforeOpen != null)
                            {
                                descriptor.BeforeOpen(arg);
                            }
                            // The script runs only if the delegate has not already set
                            // CancelMessage. A cancel from either one stops before
                            // BeforeOpenModalCore.
                            if (arg.CancelMessage == null && !string.IsNullOrEmpty(vbBeforeOpen))
                            {
                                uiManager.CallScriptModalBeforeOpen(vbBeforeOpen, arg);
                            }
                            if (arg.CancelMessage != null)
                            {
                                SetErrorMessage(arg.CancelMessage.Text);
                                ControlHelper.Beep();
                                return;
                            }
                            BeforeOpenModalCore(arg);
                        }
                        catch (Exception ex)
                        {
                            // Errors thrown by the delegate, the script or the opening itself are
                            // reported here on the UI thread. The outer catch handles failures
                            // that escape CallControlDescriptorDelegate.
                            Dispatcher.SafeInvoke(() =>
                            {
                                mBehaviour.ShowMessage(ex);
                            }, CancellationToken);                            
                        }
                    }, CancellationToken);
                }
                else
                {
                    BeforeOpenModalCore(arg);
                }
            }
            catch (Exception ex)
            {
                Dispatcher.SafeInvoke(() =>
                {
                    mBehaviour.ShowMessage(ex);
                }, CancellationToken);
            }
            finally
            {
                mIsOpening = false;
            }
        }


        /// <summary>
        /// Runs its body on the UI thread. It raises the control's BeforeOpen event, stops with an
        /// error and a beep when a handler sets CancelMessage, otherwise calls OpenModal and then
        /// raises Close. The same argument object carries any cancel set by earlier descriptor
        /// callbacks.
        /// </summary>
        private void BeforeOpenModalCore(BeforeOpenArg e)
        {
            Dispatcher.SafeInvoke((BeforeOpenArg x) =>
            {
                var arg = e;

                // OnBeforeOpen deve essere chiamato su thread UI, mentre OpenModal no
                if (this.BeforeOpen != null)
                {
                    Dispatcher.SafeInvoke(() =>
                    {
                        this.BeforeOpen(this, arg);
                    }, CancellationToken);

                    if (arg.CancelMessage != null)
                    {
                        SetErrorMessage(arg.CancelMessage.Text);
                        ControlHelper.Beep();
                        return;
                    }
                }

                OpenModal(arg);

                if (this.Close != null)
                {
                    Close(this, new EventArgs());
                }
            }, e, CancellationToken);

        }


        
        /// <summary>
        /// Starts from DataContext, or from the value EvaluatePropertyPath gives for a non-empty
        /// PropertyPath. When hosted in an ESGrid, the current cell's DataContext replaces both, so
        /// the dialog receives the row being edited.
        /// </summary>
        private object GetCurrentItem()
        {
            object currentItem = DataContext;
            if (!string.IsNullOrEmpty(iThis.PropertyPath))
            {
                currentItem = ReflectionHelper.EvaluatePropertyPath<IFieldAccessor>(DataContext, iThis.PropertyPath);
            }

            if (Hosted)
            {
                ESGrid owner = HostParent as ESGrid;
                if (owner != null)
                {
                    currentItem = owner.CurrentCell.DataContext;
                }
            }
            return currentItem;
        }

        /// <summary>
        /// Open is available only when no opening is running, ItemName is set, and at the time of
        /// the query the left mouse button or F4 is physically held down. The button's
        /// PreviewMouseDown handler meets this because the mouse is pressed while it executes.
        /// </summary>
        private void CommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !mIsOpening && !string.IsNullOrEmpty(ItemName) && (Mouse.LeftButton == MouseButtonState.Pressed || Keyboard.IsKeyDown(Key.F4));
        }

        /// <summary>
        /// Read only when the editor is created. Int, Decimal and Double get numeric editors, and
        /// every other value gets ESText; changes after creation have no effect.
        /// </summary>
        public DataType EditType
        {
            get { return (DataType)GetValue(EditTypeProperty); }
            set { SetValue(EditTypeProperty, value); }
        }
        public static readonly DependencyProperty EditTypeProperty;

        /// <summary>
        /// Creates the editor if needed and places it into PART_Content. Calls before the template
        /// is applied leave it out of the tree.
        /// </summary>
        private void EnsureEditControl()
        {
            DefineEditingControl();

            if (mEditControl != null && mPartContent != null)
            {
                mPartContent.Content = mEditControl;
            }
        }
        /// <summary>
        /// Returns at once when an editor exists, so every setting below is applied only once.
        /// UseMultiselection takes a separate path. The TextboxBase casts further down rely on all
        /// four types chosen in the switch deriving from TextboxBase.
        /// </summary>
        private void DefineEditingControl()
        {
            if (mEditControl != null)
            {
                return;
            }
            if (UseMultiselection)
            {
                DefineMultipleSelectionControl();
                return;
            }
            Type editControlType = null;
            ComponentResourceKey resourceKey = null;
            switch (EditType)
            {
                case DataType.Int:
                    editControlType = typeof(ESInteger);
                    resourceKey = WpfResources.TextboxBaseSimpleStyle;
                    break;
                case DataType.Decimal:
                    editControlType = typeof(ESDecimal);
                    resourceKey = WpfResources.TextboxBaseSimpleStyle;
                    break;
                case DataType.Double:
                    editControlType = typeof(ESDouble);
                    resourceKey = WpfResources.TextboxBaseSimpleStyle;
                    break;
                default:
                    editControlType = typeof(ESText);
                    resourceKey = WpfResources.TextboxBaseSimpleStyle;
                    break;
            }

            // Activator.CreateInstance needs a public parameterless constructor on the chosen
            // type.
            Control edit = (Control)Activator.CreateInstance(editControlType);
            edit.Focusable = true;
            edit.SetValue(Grid.ColumnProperty, 0);

            ((TextboxBase)edit).IsBrowsing = IsBrowsing;
            ((TextboxBase)edit).IsLocked = IsLocked;

            // Inside a list-binding host, the editor takes the simple textbox style and inherits
            // the XAML read-only flag once loaded; its thickness leaves the right and bottom edges
            // to the grid. Otherwise the editor's own error box is disabled because PART_Border
            // shows errors, and only the right edge is left without a border.
            if (Hosted && HostParent is IListBinding)
            {
                ((TextboxBase)edit).Loaded += EditingControl_Loaded;	
                edit.Style = WpfUtility.SafeFindResource<Style>(this, resourceKey, false);

                // siamo all'interno di una griglia, perciò il bordo è già gestito da essa 
                edit.SetValue(BorderThicknessProperty, new Thickness(1, 1, 0, 0));
            }
            else
            {
                ((TextboxBase)edit).DisableErrorBox();	
                edit.SetValue(BorderThicknessProperty, new Thickness(1, 1, 0, 1));
            }

            edit.HorizontalAlignment = HorizontalAlignment.Stretch;
            edit.VerticalAlignment = VerticalAlignment.Center;

            // Transparent border and background let the PART_Border colors set by
            // EnsureVisualState show through the editor.
            edit.SetValue(BorderBrushProperty, Brushes.Transparent);
            edit.Background = Brushes.Transparent;

            ((TextboxBase)edit).Description = null;

            // The editor's data property is bound two-way to this DataValue with the
            // PropertyChanged trigger, so each keystroke reaches DataValue. The outward binding of
            // DataValue then follows its own trigger.
            if (edit is IControlBinding)
            {
                // solo i controlli interni possono essere connessi qui
                var binding = new Binding("DataValue");
                binding.Source = this;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                binding.Mode = BindingMode.TwoWay;
                edit.SetBinding(((IControlBinding)edit).DataPropertyName, binding);
            }
            // A FormatInfo object wins over FormatInfoName. The name is passed only when
            // FormatInfo is null and the name is non-empty.
            if (edit is NumericBase)
            {
                NumericBase numericEdit = (NumericBase)edit;
                numericEdit.HostParent = HostParent;

                if (FormatInfo == null)
                {
                    if (!string.IsNullOrEmpty(FormatInfoName))
                    {
                        numericEdit.FormatInfoName = FormatInfoName;
                    }
                }
                else
                {
                    numericEdit.FormatInfo = FormatInfo;
                }
            }
            // ESText gets the host and the current MaxLength. Later MaxLength changes reach it
            // through the MaxLength setter.
            if (edit is ESText)
            {
                ((ESText)edit).HostParent = HostParent;
                edit.SetValue(TextBox.MaxLengthProperty, MaxLength);
            }

            edit.ContextMenu = ContextMenu;

            mEditControl = edit;

            // OnApplyTemplate assigns mPartBorder before calling EnsureEditControl, so this check
            // sees the template part. The listener goes through PropertyChangedEventManager, so
            // the editor's event does not hold this control strongly, and ReceiveWeakEvent gets
            // the editor's ErrorMessage changes.
            if (mPartBorder != null)
            {
                // Così ricevo notifica da chi dichiara errori di validazione
                PropertyChangedEventManager.AddListener((INotifyPropertyChanged)mEditControl, this, nameof(ErrorMessage));
            }
        }
        
        /// <summary>
        /// One-shot handler: it detaches itself first, then passes the markup read-only flag to the
        /// editor once the editor is in the tree.
        /// </summary>
        private void EditingControl_Loaded(object sender, RoutedEventArgs e)
        {
            mEditControl.Loaded -= EditingControl_Loaded;

            TextboxBase tb = mEditControl as TextboxBase;
            if (tb != null)
            {
                tb.InheritXAMLIsReadonly(XAMLIsReadOnly);
            }
        }

        private void propChangedControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IControlBinding editingIC = (IControlBinding)mEditControl;
            this.DataValue = mEditControl.GetValue(editingIC.DataPropertyName);
        }
        /// <summary>
        /// Opens the error panel only when there is text to show and the border part exists.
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
        /// Clicks on the frame move focus into the editor. A hosted control leaves focus handling
        /// to its host.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (!Hosted && mEditControl != null)
            {
                mEditControl.Focus();
            }
        }

        public object DataValue
        {
            get { return GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }
        public static readonly DependencyProperty DataValueProperty;



        private string mLicenseGroup;
        /// <summary>
        /// Checked when changed after initialization, outside the designer; a value set earlier is
        /// checked once in OnInitialized.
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
                    if (this.IsInitialized && !string.IsNullOrEmpty(value) && !WpfUtility.IsDesignMode(this))
                    {
                        WpfUtility.CheckLicenseGroup(this, value);
                    }
                }
            }
        }

        private string mDescription;
        /// <summary>
        /// Setting a different text schedules EnsureDescription, which updates and shows or
        /// collapses the description element later on the dispatcher.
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

        private bool mIsRequired;
        /// <summary>
        /// The stored value is OR'ed with OverrideIsRequired. For example, with the override true
        /// and mIsRequired true, assigning false passes the change check but stores true again.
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
        /// Deferred with BeginInvoke, so it works from any thread. It has an effect only if the
        /// template has supplied DescriptionElement by the time it runs.
        /// </summary>
        private void EnsureIsRequired()
        {
            Dispatcher.SafeBeginInvoke(() =>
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

        private bool mIsReadOnly;
        /// <summary>
        /// The passed value only feeds IsLocked, and only while no descriptor is set: IsLocked
        /// becomes value OR XAMLIsReadOnly. The stored result is always IsLocked OR IsBrowsing, so
        /// browsing keeps the control read-only even when false is assigned. IsLocked and this
        /// setter call each other, and the equality checks at the top of both stop the cycle.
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
                    bool oldValue = value;
                    Dispatcher.SafeInvoke(() =>
                    {
                        if (ControlDescriptor == null)
                        {
                            IsLocked = oldValue || XAMLIsReadOnly;
                        }

                        var res = IsLocked || IsBrowsing;
                        mIsReadOnly = res;
                        EnsureVisualState();
                    }, CancellationToken);
                }
            }
        }

        /// <summary>
        /// Hidden from editor browsing. Each change is mirrored into IsReadOnly at once and into
        /// the inner editor through a dispatcher call.
        /// </summary>
        private bool mIsLocked;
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

                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        EnsureIsLocked();
                    }, CancellationToken);
                }
            }
        }

        /// <summary>
        /// Copies the lock to a TextboxBase editor; a multiple-selection editor is not touched.
        /// </summary>
        private void EnsureIsLocked()
        {
            if (mEditControl is TextboxBase)
            {
                ((TextboxBase)mEditControl).IsLocked = IsLocked;
            }
        }

        public ControlDescriptor ControlDescriptor
        {
            get { return (ControlDescriptor)GetValue(ControlDescriptorProperty); }
            set { SetValue(ControlDescriptorProperty, value); }
        }
        public static readonly DependencyProperty ControlDescriptorProperty;



        /// <summary>
        /// A new descriptor is applied immediately only once data binding is initialized; otherwise
        /// OnIsDataBindingInitializedChanged applies it later. An old value that is a
        /// ModalControlDescriptor is detached from the change handler.
        /// </summary>
        private static void OnControlDescriptorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESModal iThis = (ESModal)d;
            if (e.NewValue != null)
            {
                if (iThis.mIsDataBindingInitialized)
                {
                    iThis.EnsureControlDescriptor();
                }
            }
            ModalControlDescriptor oldDescriptor = e.OldValue as ModalControlDescriptor;
            if (oldDescriptor != null)
            {
                oldDescriptor.PropertyChanged -= iThis.ESModal_ControlDescriptor_PropertyChanged;
            }
        }

        /// <summary>
        /// Applies the descriptor: its IsReadOnly becomes IsLocked, and a Script@Description string
        /// replaces Description. Script@IsVisible is applied here only when false, disabling the
        /// control and repeating the license check. The presence of Script@ForeColor or
        /// Script@BackColor strings triggers a color refresh. The method then subscribes to further
        /// changes and copies ItemName and ModalValidation from a ModalControlDescriptor.
        /// </summary>
        private void EnsureControlDescriptor()
        {
            if (ControlDescriptor != null && mIsDataBindingInitialized)
            {
                IsLocked = ControlDescriptor.IsReadOnly;

                ITrustedSetterDescriptor trustedSetter = ControlDescriptor;

                string prop = trustedSetter.Get("Script@Description") as string;
                if (prop != null)
                {
                    Description = prop;
                }

                bool? b = trustedSetter.Get("Script@IsVisible") as bool?;

                if (b.HasValue)
                {
                    if (b.Value == false)
                    {
                        this.IsEnabled = b.Value;
                        if (!string.IsNullOrEmpty(LicenseGroup))
                        {
                            WpfUtility.CheckLicenseGroup(this, LicenseGroup);
                        }
                    }
                }
                if (trustedSetter.Get("Script@ForeColor") is string)
                {
                    EnsureForeground();
                }
                
                if (trustedSetter.Get("Script@BackColor") is string)
                {
                    EnsureVisualState();
                }

                ControlDescriptor.PropertyChanged += ESModal_ControlDescriptor_PropertyChanged;

                ModalControlDescriptor cd = ControlDescriptor as ModalControlDescriptor;
                if (cd != null)
                {
                    if (string.IsNullOrEmpty(cd.ItemName))
                    {
                        // The descriptor takes the markup ItemName only when it has none. For
                        // example, markup "X" and an empty descriptor name leave both the
                        // descriptor and the control on "X".
                        if (!string.IsNullOrEmpty(mXamlItemName))
                        {
                            cd.ItemName = mXamlItemName;
                        }
                    }

                    ItemName = cd.ItemName;
                    ModalValidation = cd.ModalValidation;
                }
            }
        }

        /// <summary>
        /// Queued at Background priority on the UI thread, so descriptor changes raised from any
        /// thread are applied there. Unlike the initial pass, Script@IsVisible is applied both ways
        /// here, and its value is cast directly to bool.
        /// </summary>
        void ESModal_ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.SafeBeginInvoke(() =>
            {
                ModalControlDescriptor modalControlDescriptor = ControlDescriptor as ModalControlDescriptor;
                switch (e.PropertyName)
                {
                    case nameof(ControlDescriptor.IsReadOnly):
                        this.IsLocked = ControlDescriptor.IsReadOnly;
                        break;
                    case nameof(ModalControlDescriptor.ItemName):
                        if (modalControlDescriptor == null)
                        {
                            return;
                        }
                        ItemName = modalControlDescriptor.ItemName;
                        break;
                    case nameof(ModalControlDescriptor.ModalValidation):
                        if (modalControlDescriptor == null)
                        {
                            return;
                        }
                        ModalValidation = modalControlDescriptor.ModalValidation;
                        break;
                    case "Script@Description":
                        this.Description = (string)((ITrustedSetterDescriptor)ControlDescriptor).Get("Script@Description");
                        break;
                    case "Script@IsVisible":
                        this.IsEnabled = (bool)((ITrustedSetterDescriptor)ControlDescriptor).Get("Script@IsVisible");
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
                        break;
                }
            }, DispatcherPriority.Background, CancellationToken);
        }



        private int mMaxLength;
        /// <summary>
        /// Stored immediately and pushed to an existing TextboxBase editor through the dispatcher.
        /// A newly created editor receives it only when it is ESText.
        /// </summary>
        public int MaxLength
        {
            get { return mMaxLength; }
            set
            {
                if (mMaxLength != value)
                {
                    mMaxLength = value;
                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        if (mEditControl != null && mEditControl is TextboxBase)
                        {
                            mEditControl.SetValue(TextBox.MaxLengthProperty, mMaxLength);
                        }


                    }, CancellationToken);
                }
            }
        }

        private bool mMultiline;
        /// <summary>
        /// Mapped to TextWrapping on a TextboxBase editor: Wrap when true, NoWrap when false.
        /// </summary>
        public bool Multiline
        {
            get
            {
                return mMultiline;
            }
            set
            {
                if (mMultiline != value)
                {
                    mMultiline = value;
                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        EnsureMultiline();
                    }, CancellationToken);
                }
            }
        }
        private void EnsureMultiline()
        {
            if (mEditControl is TextboxBase)
            {
                ((TextboxBase)mEditControl).TextWrapping = Multiline ? TextWrapping.Wrap : TextWrapping.NoWrap;
            }
        }

       

        /// <summary>
        /// The parts are looked up before base.OnApplyTemplate and the Ensure calls so those calls
        /// find them. At run time the command receiver is registered on the host's base container
        /// when hosted, otherwise on this control. Container settings are read before the editor is
        /// built, so later dispatcher calls carry the container's cancellation token. In the
        /// designer only the border padding is set.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mHelpElement = this.Template.FindName("HelpElement", this) as Pellarex.EstroAF.WPF.Core.ToolTipPlaceholder;
            mPartButton = this.Template.FindName("PART_Button", this) as System.Windows.Controls.Primitives.ToggleButton;
            mPartBorder = this.Template.FindName("PART_Border", this) as Core.Border;
            mDescriptionElement = this.Template.FindName("DescriptionElement", this) as TextBlock;
            mPartContent = this.Template.FindName("PART_Content", this) as ContentControl;
            base.OnApplyTemplate();

            EnsureDescription();
            EnsureVisualState();



            if (!WpfUtility.IsDesignMode(this))
            {
                if (Hosted)
                {
                    WpfUtility.InitCommandReceiver((Control)(WpfUtility.FindBaseContainer(HostParent)), mBehaviour);
                }
                else
                {
                    WpfUtility.InitCommandReceiver(this, mBehaviour);
                }

                // From here on CancellationToken returns the container's token instead of
                // CancellationToken.None.
                mContainerSettings = mBehaviour.GetContainerSettings();

                EnsureEditControl();
                EnsureMultiline();
                EnsureIsLocked();

                mPartButton.PreviewMouseDown += mPART_Button_PreviewMouseDown;

                // A hosted editor's PART_ExternalBorder is made transparent, leaving the cell
                // border to the grid.
                if (Hosted)
                {
                    System.Windows.Controls.Border border = WpfUtility.FindVisualChild<System.Windows.Controls.Border>(mEditControl, a => a.Name == "PART_ExternalBorder");
                    if (border != null)
                    {
                        border.BorderBrush = Brushes.Transparent;
                    }
                }

                EnsureErrorVisibility();

                if (mPartBorder != null)
                {
                    mPartBorder.CancellationToken = CancellationToken;

                    // L'errore è di Border
                    if (mIsErrorBoxEnabled)
                    {
                        mPartBorder.EnsureVisualState();
                    }
                    mPartBorder.Hosted = Hosted;
                    mPartBorder.IsEnabled = mIsErrorBoxEnabled;
                }


                // Assigning ToolTip again runs the coercion, which now finds the help element and
                // moves the pending text onto it.
                if (!string.IsNullOrEmpty(mPendingTooltip))
                {
                    ToolTip = mPendingTooltip;
                    mPendingTooltip = string.Empty;
                }
            }
            else
            {
                mPartBorder.Padding = new Thickness(0, 2, 0, 1);
            }
        }

        /// <summary>
        /// Queued on the dispatcher, so it can be called before the template exists and still apply
        /// once DescriptionElement has been found; an empty description collapses the element.
        /// </summary>
        private void EnsureDescription()
        {

            Dispatcher.SafeBeginInvoke(() =>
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
        /// Toggles the error panel and marks the event handled so the press goes no further.
        /// </summary>
        private void mErrorPath_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            if (mPartBorder.IsErrorVisible)
            {
                mPartBorder.HideError();
            }
            else
            {
                mPartBorder.ShowError();
            }
        }


        /// <summary>
        /// Marking the event handled keeps the ToggleButton from processing the press; the Open
        /// command is then raised on this control, the same target the F4 binding uses.
        /// </summary>
        private void mPART_Button_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!string.IsNullOrEmpty(ItemName) && !IsReadOnly && IsEnabled)
            {
                e.Handled = true;
                ApplicationCommands.Open.Execute(null, this);
            }
        }

        /// <summary>
        /// Refreshes Property, then passes ItemName, the input entity, ClientParam and the current
        /// read-only state to ShowModalWindow. EndOpenModal is the completion callback.
        /// </summary>
        private void OpenModal(BeforeOpenArg arg)
        {

            IsOpen = true;
            arg.Property = this.RealBindingName;
            mBehaviour.ShowModalWindow(ItemName, arg.InputEntity, arg.ClientParam, null, IsReadOnly, EndOpenModal);
        }

        /// <summary>
        /// Records the result and mirrors it into the descriptor. A null result leaves DataValue
        /// and ErrorMessage as they are, but the focus handling at the end still runs. Value types,
        /// strings and DateTime are assigned directly and pushed to the binding source. For other
        /// objects, the first property carrying exactly one ESModaBoundValueAttribute supplies the
        /// value, and no property means no change.
        /// </summary>
        private void EndOpenModal(object result)
        {
            LastModalOutput = result;
            SetControlDescriptorModalOutput();
            IsOpen = false;
            if (result != null)
            {
                Dispatcher.SafeInvoke(() =>
                {
                    if (result is ValueType || result is string || result is DateTime)
                    {
                        this.SetValue(DataValueProperty, result);
                        ForceBinding();
                    }
                    else
                    {
                        PropertyInfo property = result.GetType().GetProperties().Where(a => a.GetCustomAttributes(typeof(ESModaBoundValueAttribute), true).Count() == 1).FirstOrDefault();
                        if (property != null)
                        {
                            this.SetValue(DataValueProperty, property.GetValue(result, null));
                        }
                    }
                }, CancellationToken);
                // Clears the error shown before the dialog opened once a non-null result has
                // arrived.
                this.ErrorMessage = null;
            }

            // In an ESGrid, editing of the cell ends synchronously and focus moves to the next
            // cell at Background priority, after the value update has been processed; outside a
            // grid the editor regains focus.
            if (Hosted)
            {
                ESGrid owner = HostParent as ESGrid;
                if (owner != null)
                {
                    Dispatcher.SafeInvoke(() =>
                    {
                        owner.CurrentCell.IsEditing = false;
                    }, CancellationToken);

                    Dispatcher.SafeBeginInvoke(owner.GoToNextCell, DispatcherPriority.Background, CancellationToken);
                }

            }
            else
            {
                SetFocusOnEditingControl();
            }
        }


        /// <summary>
        /// Pushes DataValue to its source at once, so a binding declared with LostFocus or Explicit
        /// still receives the dialog value.
        /// </summary>
        private void ForceBinding()
        {
            BindingExpression exp = BindingOperations.GetBindingExpression(this, DataValueProperty);
            if (exp != null)
            {
                exp.UpdateSource();
            }
        }


        /// <summary>
        /// Writes LastModalOutput into the descriptor under the "LastModalOutput" key; with no
        /// ModalControlDescriptor nothing is written.
        /// </summary>
        private void SetControlDescriptorModalOutput()
        {
            ModalControlDescriptor descriptor = GetControlDescriptor();

            if (descriptor != null)
            {
                ((ITrustedSetterDescriptor)descriptor).Set("LastModalOutput", this.LastModalOutput);
            }
        }

        /// <summary>
        /// Reads ControlDescriptor on the UI thread, because dependency properties belong to the
        /// dispatcher thread; this lets dialog callbacks on other threads use it.
        /// </summary>
        private ModalControlDescriptor GetControlDescriptor()
        {
            return Dispatcher.SafeInvoke(() =>
            {
                return ControlDescriptor as ModalControlDescriptor;
            }, CancellationToken);
        }

        #region ESIBinding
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
        /// Implementa IControlBinding
        /// </summary>
        public DependencyProperty DataPropertyName
        {
            get
            {
                return mPropertyName;
            }
        }

        protected IValueConverter mConverter;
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

        protected object mConverterParameter;
        /// <summary>
        /// Read-only here; derived classes set the protected field.
        /// </summary>
        public object ConverterParameter
        {
            get { return mConverterParameter; }
        }

        private bool mIsBrowsing;
        /// <summary>
        /// Read-only follows browsing OR OverrideIsReadOnly. The editor and the description colors
        /// are refreshed only if the editor already exists; a later editor copies IsBrowsing when
        /// it is created.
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
                    if (mEditControl != null)
                    {
                        ((TextboxBase)mEditControl).IsBrowsing = IsBrowsing;
                        EnsureForeground();
                    }
                }
            }
        }

        /// <summary>
        /// The flag is stored first, and then IsReadOnly is assigned the same value when they
        /// differ. Setting false can therefore clear a read-only state that came from elsewhere,
        /// subject to the IsReadOnly setter's own rules.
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
                if (value != IsReadOnly)
                    IsReadOnly = value;
            }
        }
        /// <summary>
        /// Stored before IsRequired is assigned, so the IsRequired setter already ORs in the new
        /// flag.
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
                    IsRequired = value;
            }
        }

        /// <summary>
        /// The designer gets fixed colors. At run time the description uses the markup brush or the
        /// theme color, and is dimmed to 0.5 when read-only but not browsing. A non-empty
        /// Script@ForeColor is parsed by BrushConverter, for example "Red", and set on this control
        /// and the editor; null or empty keeps the current Foreground, and a string BrushConverter
        /// cannot parse makes ConvertFromString throw.
        /// </summary>
        private void EnsureForeground()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                if (mDescriptionElement != null)
                {
                    mDescriptionElement.Foreground = Brushes.Black;
                }
                if (mHelpElement != null)
                {
                    mHelpElement.Foreground = Brushes.Navy;
                }
                return;
            }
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

            if (mHelpElement != null)
            {
                mHelpElement.Foreground = ControlTheme.ThemedResources.FontColorAlternative;
            }
            
            ITrustedSetterDescriptor des = ControlDescriptor as ITrustedSetterDescriptor;
            if (des != null)
            {
                string color = des.Get("Script@ForeColor") as string;
                if (color != null)
                {
                    if (color != string.Empty)
                    {
                        BrushConverter converter = new BrushConverter();
                        Foreground = (Brush)converter.ConvertFromString(color);
                        if (mEditControl != null)
                        {
                            mEditControl.SetValue(Control.ForegroundProperty, Foreground);
                        }
                    }
                }
            }

            OnEnsureForeground();
        }

        /// <summary>
        /// Hook called at the end of every EnsureForeground run, after the descriptor color has
        /// been applied.
        /// </summary>
        protected virtual void OnEnsureForeground()
        {
            
        }

        /// <summary>
        /// Hook called at the end of every EnsureVisualState run that gets past the initialization
        /// and designer checks.
        /// </summary>
        protected virtual void OnEnsureVisualState()
        {
            
        }

        /// <summary>
        /// Determina come verifica gli aggiornamenti dai contenuti
        /// </summary>
        public UpdateSourceTrigger UpdateSourceTrigger
        {
            get
            {
                if (Hosted)
                {
                    return UpdateSourceTrigger.Explicit;
                }
                return mUpdateSourceTrigger;
            }
        }

        private string mErrorMessage = string.Empty;

        /// <summary>
        /// PropertyChanged is raised on the caller's thread, while the border update is queued on
        /// the dispatcher.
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
                    RaiseNotifyPropertyChanged(nameof(ErrorMessage));
                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        EnsureErrorVisibility();
                    }, CancellationToken);
                }
            }
        }

        /// <summary>
        /// Does nothing while the error box is disabled. An empty message hides a visible panel
        /// before the empty text is copied.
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


        /// <summary>
        /// Starts true; only DisableErrorBox turns it off, and nothing here turns it back on.
        /// </summary>
        private bool mIsErrorBoxEnabled = true;

        /// <summary>
        /// Disabilita la visualizzazione dell'errore (per esempio lo fa ESData rendendo più compatto il controllo)
        /// </summary>
        internal void DisableErrorBox()
        {
            // Works before or after the template is applied: an existing border is disabled now,
            // and OnApplyTemplate applies the flag to a border found later.
            mIsErrorBoxEnabled = false;
            if (mPartBorder != null)
            {
                mPartBorder.IsEnabled = mIsErrorBoxEnabled;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (this.ModalValidation)
            {
                // With ModalValidation, typed keys are rejected so the value can only come from
                // the dialog. F4, Shift itself, any key pressed with modifiers other than Shift,
                // navigation keys, and keys on a read-only or disabled control still pass.
                if (e.Key != Key.F4 && e.Key != Key.LeftShift && e.Key != Key.RightShift && (Keyboard.Modifiers & ~ModifierKeys.Shift) == 0)
                {
                    if (IsReadOnly || !IsEnabled || WpfUtility.ListNavigationKeys.Contains(e.Key))
                    {
                        //Consento lo spostamento tra i campi...
                    }
                    else
                    {
                        e.Handled = true;
                        SetErrorMessage(new TextItem("Impostare il valore tramite la modale associata al controllo").Text);                        
                        return;
                    }
                }
            }

            // With ModalValidation, the check above lets Ctrl+V through because Control is a
            // modifier other than Shift, so paste is blocked separately here, as well as on
            // read-only or disabled controls.
            if (e.Key == Key.V && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                if (IsReadOnly || !IsEnabled || ModalValidation)
                {
                    e.Handled = true;
                    SetErrorMessage(new TextItem("Impostare il valore tramite la modale associata al controllo").Text);
                    return;
                }
            }

            base.OnPreviewKeyDown(e);

            // Any key that is not a navigation key clears the current error, even if a later
            // handler ignores the key.
            if (!WpfUtility.ListNavigationKeys.Contains(e.Key))
            {
                ErrorMessage = string.Empty;
            }
        }

        /// <summary>
        /// Delegates to the editor's own validation. On success it pushes the DataPropertyName
        /// binding to its source, which matters when the trigger is Explicit as in hosted controls.
        /// Without an editor the callback gets false at once; otherwise its timing follows the
        /// editor's Validate.
        /// </summary>
        public void Validate(Action<bool> callback)
        {
            if (mEditControl != null)
            {
                ((IControlBinding)mEditControl).Validate(isValid =>
                {
                    if (isValid)
                    {
                        var expression = BindingOperations.GetBindingExpressionBase(this, DataPropertyName);
                        if (expression != null)
                        {
                            expression.UpdateSource();
                        }
                    }

                    callback(isValid);
                });
            }
            else
            {
                callback(false);
            }
        }

        /// <summary>
        /// Lets the editor decide which keys it consumes; with no editor no key counts as an input
        /// key.
        /// </summary>
        public bool IsInputKey(Key key)
        {
            IControlBinding ee = mEditControl as IControlBinding;

            if (ee != null)
            {
                return ee.IsInputKey(key);
            }
            return false;
        }

        protected List<MessageItem> mErrors;

        /// <summary>
        /// Only a real change calls OnIsDataBindingInitializedChanged, so assigning the same value
        /// twice applies nothing.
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
        /// Applies the descriptor on the switch to true; switching back to false does not detach
        /// it.
        /// </summary>
        protected virtual void OnIsDataBindingInitializedChanged()
        {
            if (mIsDataBindingInitialized)
            {
                EnsureControlDescriptor();
            }
        }

        List<MessageItem> IControlBinding.Errors
        {
            get { return mErrors; }
        }

        /// <summary>
        /// Queued on the dispatcher so focus is set after the work in progress, such as a closing
        /// dialog, has finished.
        /// </summary>
        internal void SetFocusOnEditingControl()
        {
            Dispatcher.SafeBeginInvoke(() =>
            {
                if (mEditControl != null)
                {
                    mEditControl.Focus();
                }
            }, CancellationToken);
        }

        bool IControlBinding.IsReadonly
        {
            get { return IsReadOnly; }
        }

        public void RejectChanges()
        {
        }

        private string mRealBindingName;
        /// <summary>
        /// Copied into BeforeOpenArg.Property both when the argument is built and again just before
        /// the dialog opens.
        /// </summary>
        public string RealBindingName
        {
            get { return mRealBindingName; }
            set { mRealBindingName = value; }
        }

        #endregion
        #region IESFormField implement
        public DependencyProperty ControlDescriptorPropertyName
        {
            get { return ControlDescriptorProperty; }
        }
        public string ControlDescriptorName
        {
            get;
            set;
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// The explicit interface member forwards to the protected virtual Dispose, so derived
        /// classes extend teardown by overriding that one method.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }
        /// <summary>
        /// The descriptor is unhooked before ClearAllBindings, which may reset a bound
        /// ControlDescriptor. The editor is detached from the Loaded handler and the weak listener
        /// only if it is IDisposable, then disposed. Finally the parts and mBehaviour are released
        /// and the template removed, so members that use mBehaviour or the parts cannot be used
        /// afterwards.
        /// </summary>
        protected virtual void Dispose()
        {
            if (mErrors != null)
            {
                mErrors.Clear();
            }
            mErrors = null;

            if (ControlDescriptor != null)
            {
                ControlDescriptor.PropertyChanged -= ESModal_ControlDescriptor_PropertyChanged;
            }

            Core.ContextMenu contextMenu = ContextMenu as Core.ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.Dispose();
            }
            contextMenu = null;

            if (mHelpElement != null)
            {
                mHelpElement.Dispose();
            }
            mHelpElement = null;

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            BindingOperations.ClearAllBindings(this);

            IDisposable disposableEditControl = mEditControl as IDisposable;
            if (disposableEditControl != null)
            {

                mEditControl.Loaded -= EditingControl_Loaded;	

                INotifyPropertyChanged editingPC = mEditControl as INotifyPropertyChanged;
                if (editingPC != null)
                {
                    PropertyChangedEventManager.RemoveListener(editingPC, this, nameof(ErrorMessage));
                }
                disposableEditControl.Dispose();
            }

            if (mPartBorder != null)
            {
                mPartBorder.Dispose();
            }
            mPartBorder = null;

            if (mPartButton != null)
            {
                mPartButton.DisposeIfPossible();
            }
            mPartButton = null;

            if (mBehaviour != null)
            {
                ((IDisposable)mBehaviour).Dispose();
            }
            mBehaviour = null;

            mHelpElement = null;
            this.Template = null;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event on the caller's thread; the ErrorMessage setter calls it.
        /// </summary>
        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The listener is removed before the editor's message is cleared, so the change raised by
        /// that clear is not handled, and then added back. The editor's text becomes this control's
        /// error through SetErrorMessage. Events from other managers are ignored, and true is
        /// returned for all of them.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Il nell'intercepting invia il warning, non devo preoccuparmi di ogni singolo controllo
            if (managerType == typeof(PropertyChangedEventManager))
            {
                PropertyChangedEventArgs arg = (PropertyChangedEventArgs)e;
                IControlBinding control = sender as IControlBinding;

                if (arg.PropertyName == nameof(ErrorMessage) && control != null)
                {
                    PropertyChangedEventManager.RemoveListener((INotifyPropertyChanged)control, this, nameof(ErrorMessage));

                    SetErrorMessage(control.ErrorMessage);
                    control.ErrorMessage = string.Empty; // Pulisco il messaggio di errore, non serve oltre

                    PropertyChangedEventManager.AddListener((INotifyPropertyChanged)control, this, nameof(ErrorMessage));
                }
            }
            return true;
        }

        #endregion
        /// <summary>
        /// Always returns null, so this control never shows its own tooltip. The text goes to the
        /// help element, which becomes visible for non-empty text; an empty text does not hide it
        /// here. Before the template exists the text is kept in mPendingTooltip.
        /// </summary>
        private static object OnToolTipPropertyCoerce(DependencyObject d, object baseValue)
        {
            ESModal control = (ESModal)d;
            string tooltip = baseValue as string;
            if (control.mHelpElement != null)
            {
                control.mHelpElement.ToolTip = tooltip;
                if (!string.IsNullOrEmpty(tooltip))
                {
                    control.mHelpElement.Visibility = Visibility.Visible;
                }
            }
            else
            {
                control.mPendingTooltip = tooltip;
            }
            return null;
        }

        /// <summary>
        /// Focus entering the control switches to focused colors and opens any pending error;
        /// losing keyboard or logical focus restores colors and hides the panel.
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
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            EnsureVisualState();
            HideErrorMessage();
        }
        /// <summary>
        /// Returns before initialization; the designer gets fixed gray and white. The border uses
        /// focused colors when focus is inside, with a separate background when read-only, and
        /// otherwise the markup brushes or theme defaults. A non-empty Script@BackColor is applied
        /// last and overrides both. A disabled control drops to opacity 0.4 and hides its editor,
        /// which still keeps its layout space.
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
                    mPartBorder.BorderBrush = Brushes.LightGray;
                    mPartBorder.Background = Brushes.White;
                }
                return;
            }
            if (mPartBorder != null)
            {
                mPartBorder.MinHeight = ControlTheme.ThemedResources.ContentHeight;

                if (this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused)
                {
                    if (this.IsReadOnly)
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
                else
                {
                    mPartBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                    mPartBorder.Background = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
                }

                ITrustedSetterDescriptor des = ControlDescriptor as ITrustedSetterDescriptor;
                if (des != null)
                {
                    string color = des.Get("Script@BackColor") as string;
                    if (color != null)
                    {
                        if (color != string.Empty)
                        {
                            BrushConverter converter = new BrushConverter();
                            mPartBorder.Background = (Brush)converter.ConvertFromString(color);
                        }
                    }
                }
            }            
            Opacity = IsEnabled ? 1 : 0.4;

            if (mEditControl != null)
            {
                mEditControl.Visibility = IsEnabled ? Visibility.Visible : Visibility.Hidden;
            }
            
            ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorControlButton);

            EnsureForeground();
            OnEnsureVisualState();
        }

        /// <summary>
        /// Used by GetCurrentItem to reach the edited item from DataContext.
        /// </summary>
        string IControlBinding.PropertyPath
        {
            get;
            set;
        }
        /// <summary>
        /// Gives code inside the class access to the explicit IControlBinding members, such as
        /// OverrideIsReadOnly and PropertyPath, without casting each time.
        /// </summary>
        protected IControlBinding iThis
        {
            get { return this; }
        }

        /// <summary>
        /// Captured into mXamlDescriptionForeground in OnInitialized. Its change callback re-runs
        /// EnsureForeground, which reads that captured field.
        /// </summary>
        public Brush DescriptionForeground
        {
            get { return (Brush)GetValue(DescriptionForegroundProperty); }
            set { SetValue(DescriptionForegroundProperty, value); }
        }
        public static readonly DependencyProperty DescriptionForegroundProperty;

        /// <summary>
        /// Refreshes colors, opacity and editor visibility whenever IsEnabled changes, including
        /// changes made by descriptor scripts.
        /// </summary>
        private static void OnIsEnabledPropertyChanged(DependencyObject control, DependencyPropertyChangedEventArgs arg)
        {
            ((ESModal)control).EnsureVisualState();
        }

        /// <summary>
        /// Hands the text to WpfUtility.SetErrorMessage with the control's cancellation token;
        /// autoHideErrorPanel defaults to true.
        /// </summary>
        protected void SetErrorMessage(string errorText, bool autoHideErrorPanel = true)
        {
            WpfUtility.SetErrorMessage(iThis, errorText, autoHideErrorPanel, CancellationToken);
        }

        /// <summary>
        /// Both accessors run on the UI thread, so callers on other threads can use them; assigning
        /// goes through the ToolTip coercion to the help element.
        /// </summary>
        string IControlBinding.ToolTip
        {
            get
            {
                return Dispatcher.SafeInvoke(() =>
                {
                    return ToolTip as string;
                }, CancellationToken);
            }
            set
            {
                Dispatcher.SafeInvoke(() =>
                {
                    ToolTip = value;
                }, CancellationToken);
            }
        }

        /// <summary>
        /// CancellationToken.None until OnApplyTemplate has loaded the container settings.
        /// </summary>
        protected CancellationToken CancellationToken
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
        /// A simpler setup than DefineEditingControl: no style, border thickness, format,
        /// MaxLength, Loaded handler or error listener. Only browsing, alignment, the two-way
        /// DataValue binding and the context menu are applied.
        /// </summary>
        private void DefineMultipleSelectionControl()
        {
            MultipleSelection edit = new MultipleSelection();
            IControlBinding editForBinding = edit;

            editForBinding.IsBrowsing = IsBrowsing;

            edit.HorizontalAlignment = HorizontalAlignment.Stretch;
            edit.VerticalAlignment = VerticalAlignment.Center;

            var binding = new Binding("DataValue");
            binding.Source = this;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.Mode = BindingMode.TwoWay;
            edit.SetBinding(editForBinding.DataPropertyName, binding);

            edit.ContextMenu = ContextMenu;

            mEditControl = edit;
        }

        /// <summary>
        /// Read only when the editor is created, so it must be set before the template is applied.
        /// </summary>
        public bool UseMultiselection { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Field { get; set; }

        private string mProperty;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Property
        {
            get
            {
                return this.mProperty;
            }
            set
            {
                if (this.mProperty != value)
                {
                    this.mProperty = value;
                    if (!WpfUtility.IsDesignMode(this))
                    {
                        if (string.IsNullOrEmpty(this.Slave))
                        {
                            this.SetBinding(iThis.DataPropertyName, new Binding("Entity." + this.mProperty));
                        }
                        else
                        {
                            this.SetBinding(iThis.DataPropertyName, new Binding("Entity." + this.mSlave + "." + this.mProperty));
                        }
                    }
                }
            }
        }
        private string mSlave { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Slave
        {
            get
            {
                return this.mSlave;
            }
            // Rebinds only once Property is known; before that, the Property setter builds the
            // path including the stored Slave.
            set
            {
                if (this.mSlave != value)
                {
                    this.mSlave = value;
                    if (!WpfUtility.IsDesignMode(this))
                    {
                        if (!string.IsNullOrEmpty(this.mProperty))
                        {
                            this.SetBinding(iThis.DataPropertyName, new Binding("Entity." + this.mSlave + "." + this.mProperty));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The ItemName captured in OnInitialized; EnsureControlDescriptor gives it to a descriptor
        /// that has no ItemName of its own.
        /// </summary>
        string mXamlItemName { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Core.Designer.IsExtensionDesignEnum IsExtension { get; set; }

        /// <summary>
        /// The designer property lists differ by context: inside the editor SDK, Property replaces
        /// Field and IsExtension and the alignments are left out.
        /// </summary>
        List<string> IControlDesign.GetDesignProperties()
        {
            if (Pellarex.EstroAF.Designer.EstroAFDesignerContext.Current.IsEditorSDK)
            {
                return new List<string> { "Property", "Height", "Width", "Description", "ControlDescriptorName", "ItemName", "Margin", "Slave" };
            }
            else
            {
                return new List<string> { "Field", "Height", "Width", "Description", "ControlDescriptorName", "IsExtension", "ItemName", "Margin", "HorizontalAlignment", "VerticalAlignment", "Slave" };
            }
        }

    }
}
