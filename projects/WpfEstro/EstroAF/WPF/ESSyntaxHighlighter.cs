/*
 * Wraps an AvalonEdit editor in a templated WPF control that keeps the editor text and the two-way
 * DataValue dependency property in step, loads an SQL or XML highlighting definition from embedded
 * resources, and takes part in the framework's binding contract through IControlBinding.
 * OnApplyTemplate finds the named template parts, wires the editor and verify-button events, and
 * copies DataValue into the editor. EnsureVisualState then paints borders, backgrounds and
 * read-only state from theme resources, and it runs again on focus and read-only changes.
 * IsReadOnly, IsLocked and IsBrowsing set one another, and a ControlDescriptor drives IsLocked
 * once data binding is initialized. Most UI updates are queued on the dispatcher under the
 * container's cancellation token.
 */
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;

namespace Pellarex.EstroAF.WPF
{
    public partial class ESSyntaxHighlighter : System.Windows.Controls.Control, INotifyPropertyChanged, IControlBinding, IDisposable
    {
        /// <summary>
        /// Template parts found by name in OnApplyTemplate. Any of them is null when the template
        /// has no element with that name, so most uses check for null first.
        /// </summary>
        private TextBlock mPartDescription;
        private TextEditor mPartTextEditor;
        private Pellarex.EstroAF.WPF.Core.Border mPartBorder;
        private ToolTipPlaceholder mHelpElement;
        private ToggleButton mPartVerifyBtn;
        private System.Windows.Shapes.Shape mPartOuterBorder;
        /// <summary>
        /// These brushes are taken in OnInitialized from the values set in XAML. Theme brushes are
        /// used only where XAML left one of them null.
        /// </summary>
        protected Brush mXamlBackground;
        protected Brush mXamlBorderBrush;
        protected Brush mXamlForeground;
        protected Brush mXamlDescriptionForeground;
        protected IValueConverter mConverter;
        protected object mConverterParameter;
        /// <summary>
        /// Set on every editor text change and cleared when the editor gets focus. OnPreviewKeyDown
        /// moves focus on Tab only while it is false.
        /// </summary>
        protected bool mDataValueHasChanged;
        /// <summary>
        /// True when the behaviour returns no container settings. In that case, focusing does not
        /// select all the text and the focused border colours are not applied.
        /// </summary>
        private bool mHostInCodeWindow;
        /// <summary>
        /// Set only after Loaded, at Background priority. When the template is applied again after
        /// that, OnApplyTemplate uses it to make a collapsed editor visible.
        /// </summary>
        private bool mLoaded;
        /// <summary>
        /// Guards against a feedback loop. While the editor's own text is copied into DataValue,
        /// the DataValue callback must not write it back into the editor.
        /// </summary>
        private bool mFromTextChanged;

        /// <summary>
        /// Identifies the Type dependency property.
        /// </summary>
        public static readonly DependencyProperty SyntaxTypeProperty =
           DependencyProperty.Register("Type",
            typeof(SyntaxHighLighterType),
            typeof(ESSyntaxHighlighter),
            new FrameworkPropertyMetadata(SyntaxHighLighterType.SQL,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (ctrl, y) =>
                {
                    var d = ctrl as ESSyntaxHighlighter;
                    d.Type = (SyntaxHighLighterType)y.NewValue;
                }));

        /// <summary>
        /// Gets or sets the syntax highlighting type.
        /// </summary>
        public SyntaxHighLighterType Type
        {
            get { return (SyntaxHighLighterType)GetValue(SyntaxTypeProperty); }
            set { SetValue(SyntaxTypeProperty, value); }
        }


        /// <summary>
        /// Two-way by default. A value set from outside the control is pushed into the editor text,
        /// while a change that comes from the editor is only stored.
        /// </summary>
        public static readonly DependencyProperty DataValueProperty =
          DependencyProperty.Register("DataValue",
           typeof(string),
           typeof(ESSyntaxHighlighter),
           new FrameworkPropertyMetadata(string.Empty,
               FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
               (ctrl, y) =>
               {
                   var d = ctrl as ESSyntaxHighlighter;
                   if (!d.mFromTextChanged)
                   {
                       // Before the template is applied there is no editor yet. The value is not
                       // lost, because OnApplyTemplate copies DataValue into the editor once the
                       // editor exists.
                       if (d.mPartTextEditor != null)
                           d.mPartTextEditor.Text = (string)y.NewValue;
                   }
               }));


        /// <summary>
        /// Every change to this brush applies the description styling again through
        /// EnsureForeground.
        /// </summary>
        public static readonly DependencyProperty DescriptionForegroundProperty =
          DependencyProperty.Register("DescriptionForeground",
                                      typeof(Brush),
                                      typeof(ESSyntaxHighlighter),
                                      new UIPropertyMetadata(null, (o, e) => { (o as ESSyntaxHighlighter).EnsureForeground(); }));

        /// <summary>
        /// Supplies the command receiver, the container settings, SQL verification and message
        /// display. Dispose disposes it and sets it to null.
        /// </summary>
        private TextBehaviour mBehaviour = new TextBehaviour();
        private string mDescription;
        private bool mIsReadOnly;
        private bool mIsLocked;
        protected ContainerSettings mContainerSettings;
        private bool mIsBrowsing;
        private bool mIsRequired;
        protected string mAutoProperty = "";
        /// <summary>
        /// Exposed as DataPropertyName. Validate uses it to find the binding whose value it pushes
        /// to the source.
        /// </summary>
        protected DependencyProperty mPropertyName = DataValueProperty;
        private string mRealBindingName;
        protected bool mIsDataBindingInitialized;
        private bool mOverrideIsReadOnly;
        private bool mOverrideIsRequired;

        /// <summary>
        /// The change callback subscribes to the new descriptor and unsubscribes from the old one,
        /// as OnControlDescriptorPropertyChanged describes.
        /// </summary>
        public static readonly DependencyProperty ControlDescriptorProperty =
          DependencyProperty.Register("ControlDescriptor",
              typeof(ControlDescriptor),
              typeof(ESSyntaxHighlighter),
              new FrameworkPropertyMetadata(null,
                  new PropertyChangedCallback(OnControlDescriptorPropertyChanged)));

        /// <summary>
        /// Snapshot of DataValue, taken shortly after the editor gets focus. RestoreLastValue
        /// writes it back.
        /// </summary>
        private string mLastValue = "";
        private string mErrorMessage = string.Empty;

        /// <summary>
        /// Outside design mode, hooks Loaded once so that the control can record when loading has
        /// finished.
        /// </summary>
        public ESSyntaxHighlighter()
        {
            VerticalAlignment = VerticalAlignment.Stretch;
            HorizontalAlignment = HorizontalAlignment.Stretch;
            if (!WpfUtility.IsDesignMode(this))
                Loaded += ESSyntaxHighlighter_Loaded;
        }

        private void ESSyntaxHighlighter_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes at once, so this handler runs at most once per instance even if Loaded
            // fires again.
            Loaded -= ESSyntaxHighlighter_Loaded;

            // Queued at Background priority, so mLoaded becomes true only after the pending
            // higher-priority dispatcher work has run.
            Dispatcher.SafeBeginInvoke(() =>
            {
                mLoaded = true;
                if (mPartTextEditor != null)
                    mPartTextEditor.Visibility = Visibility.Visible;
            }, System.Windows.Threading.DispatcherPriority.Background, CancellationToken.None, null);
        }

        public override void OnApplyTemplate()
        {
            mPartDescription = this.Template.FindName("PART_Description", this) as TextBlock;
            mPartBorder = this.Template.FindName("PART_Border", this) as Pellarex.EstroAF.WPF.Core.Border;
            // Keeps the editor found the first time. A template applied later does not replace the
            // editor instance the control already holds.
            if (mPartTextEditor == null)
                mPartTextEditor = this.Template.FindName("PART_TextEditor", this) as TextEditor;
            mHelpElement = this.Template.FindName("HelpElement", this) as ToolTipPlaceholder;
            mPartVerifyBtn = this.Template.FindName("PART_VerifySqlBtn", this) as ToggleButton;
            mPartOuterBorder = this.Template.FindName("PART_OuterBorder", this) as System.Windows.Shapes.Shape;

            // Reads Type as it is at this moment and sets the highlighting directly on the editor,
            // so the template must supply PART_TextEditor.
            LoadSqlSchema();

            if (!WpfUtility.IsDesignMode(this))
            {
                WpfUtility.InitCommandReceiver(this, mBehaviour);

                mContainerSettings = mBehaviour.GetContainerSettings();
                // A null container settings object marks the control as hosted in a code window.
                // That also leaves CancellationToken as CancellationToken.None.
                mHostInCodeWindow = mContainerSettings == null;
                mPartTextEditor.TextChanged += mPartTextEditor_TextChanged;
                mPartTextEditor.GotFocus += mPartTextEditor_GotFocus;
                if (mPartBorder != null)
                    mPartBorder.CancellationToken = this.CancellationToken;
                if (mPartVerifyBtn != null)
                {
                    mPartVerifyBtn.ToolTip = new TextItem("Verifica SQL", -1).Text;
                    mPartVerifyBtn.Click += PartVerifyBtn_Click;
                }
            }
            // Covers a template applied after loading has finished, when the deferred step in the
            // Loaded handler has already run.
            if (mLoaded && mPartTextEditor.Visibility == Visibility.Collapsed)
                mPartTextEditor.Visibility = Visibility.Visible;

            base.OnApplyTemplate();
            EnsureDescription();
            // Copies the bound value into the editor. The DataValue callback had nothing to write
            // into while mPartTextEditor was still null.
            mPartTextEditor.Text = DataValue;
            
            EnsureVisualState();
        }

        /// <summary>
        /// Does nothing for empty text. If VerifySql returns null, no message is shown. A result
        /// that has errors is shown as returned. Otherwise an info message is added to it first, so
        /// the user always sees either the errors or a confirmation.
        /// </summary>
        private void PartVerifyBtn_Click(object sender, RoutedEventArgs e)
        {
            var sql = mPartTextEditor.Text;
            if (string.IsNullOrEmpty(sql))
                return;

            var result = this.mBehaviour.VerifySql(sql);
            if (result != null)
            {
                var title = new TextItem("Validazione SQL", -1);

                if (result.HasErrors)
                    mBehaviour.ShowMessage(title, result);
                else
                {
                    result.Add(new MessageItem("SQL sintatticamente corretto", -1, MessageType.Info));
                    mBehaviour.ShowMessage(title, result);
                }
            }
        }

        /// <summary>
        /// Stops when the container has been cancelled, and does nothing at all while the control
        /// is disabled.
        /// </summary>
        private void mPartTextEditor_GotFocus(object sender, RoutedEventArgs e)
        {
            if (CancellationToken.IsCancellationRequested)
                return;
            if (this.IsEnabled)
            {
                ShowErrorMessage();
                // Select-all is queued at Input priority instead of running inside the focus
                // handler. It is skipped when the control is read-only or hosted in a code window.
                Dispatcher.SafeBeginInvoke(() =>
                {
                    if (!this.IsReadOnly && !mHostInCodeWindow)
                        mPartTextEditor.SelectAll();
                },
                System.Windows.Threading.DispatcherPriority.Input,
                CancellationToken);
                // Clears the change flag so that Tab navigation becomes active again, and queues a
                // snapshot of the current value for RestoreLastValue.
                mDataValueHasChanged = false;
                Dispatcher.SafeBeginInvoke(SetLastDataValue, System.Windows.Threading.DispatcherPriority.Background, CancellationToken);
                EnsureVisualState();
            }
        }

        /// <summary>
        /// The order matters. The guard is raised before DataValue is written so the DataValue
        /// callback leaves the editor alone, and it is lowered right after. The edit is then
        /// recorded in mDataValueHasChanged.
        /// </summary>
        private void mPartTextEditor_TextChanged(object sender, EventArgs e)
        {
            mFromTextChanged = true;
            DataValue = mPartTextEditor.Text;
            mFromTextChanged = false;
            mDataValueHasChanged = true;
        }

        /// <summary>
        /// Loads the embedded highlighting definition that matches Type. Any Type other than SQL or
        /// XML leaves the editor's highlighting as it is.
        /// </summary>
        private void LoadSqlSchema()
        {
            switch (this.Type)
            {
                case SyntaxHighLighterType.SQL:
                    using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Pellarex.EstroAF.WPF.Syntax.Sql.xshd"))
                    {
                        using (XmlTextReader reader = new XmlTextReader(s))
                        {
                            this.mPartTextEditor.SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
                        }
                    }
                    break;
                case SyntaxHighLighterType.XML:
                    using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Pellarex.EstroAF.WPF.Syntax.Xml.xshd"))
                    {
                        using (XmlTextReader reader = new XmlTextReader(s))
                        {
                            this.mPartTextEditor.SyntaxHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
                        }
                    }
                    break;
            }
        }


        public string DataValue
        {
            get { return (string)GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }

        public Brush DescriptionForeground
        {
            get { return (Brush)GetValue(DescriptionForegroundProperty); }
            set { SetValue(DescriptionForegroundProperty, value); }
        }

        /// <summary>
        /// Only a real change schedules a description update.
        /// </summary>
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
        /// The IsReadOnly value as it stood after initialization, taken in OnInitialized.
        /// IsReadOnly keeps it in force whenever no ControlDescriptor is set.
        /// </summary>
        protected bool XAMLIsReadOnly { get; set; }

        /// <summary>
        /// Ottiene o imposta se il contenuto della casella di testo può essere modificato.
        /// </summary>
        public bool IsReadOnly
        {
            get { return mIsReadOnly; }
            // The stored value is worked out on the dispatcher rather than taken as given. Without
            // a ControlDescriptor, IsLocked becomes readOnly OR XAMLIsReadOnly. The result is then
            // IsLocked OR IsBrowsing. For example, when XAMLIsReadOnly is true and IsReadOnly is
            // set to false, IsLocked is true, so mIsReadOnly ends up true.
            set
            {
                if (mIsReadOnly != value)
                {
                    var readOnly = value;
                    Dispatcher.SafeInvoke(() =>
                    {
                        // With a ControlDescriptor set, IsLocked is left to the descriptor's
                        // IsReadOnly.
                        if (this.ControlDescriptor == null)
                            IsLocked = readOnly || XAMLIsReadOnly;
                        readOnly = IsLocked || IsBrowsing;
                        mIsReadOnly = readOnly;
                        EnsureVisualState();
                    }, this.CancellationToken);
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsLocked
        {
            get { return mIsLocked; }
            // Locking also sets IsReadOnly, and that call runs its own calculation. The editor's
            // read-only flag is then updated in a queued step.
            set
            {
                if (mIsLocked != value)
                {
                    mIsLocked = value;
                    IsReadOnly = value;
                    Dispatcher.SafeBeginInvoke(
                        () =>
                        {
                            EnsureIsLocked();
                        }, this.CancellationToken);
                }
            }
        }

        private void EnsureIsLocked()
        {
            if (mPartTextEditor != null)
                mPartTextEditor.IsReadOnly = IsLocked;
        }

        /// <summary>
        /// An empty or null description hides the text block with Hidden rather than Collapsed, so
        /// the space it takes in the layout is kept.
        /// </summary>
        private void EnsureDescription()
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                if (mPartDescription != null)
                {
                    mPartDescription.Text = Description;
                    if (string.IsNullOrEmpty(Description))
                        mPartDescription.Visibility = Visibility.Hidden;
                    else
                        mPartDescription.Visibility = Visibility.Visible;
                }
            }, this.CancellationToken);
        }

        /// <summary>
        /// Uses the container's token when there are container settings. Otherwise, in a code
        /// window or before the template is applied, it is CancellationToken.None and can never be
        /// cancelled.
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

        /// <summary>
        /// Design mode uses fixed sizes and colours. At run time the theme supplies them, and the
        /// description is dimmed to 0.5 opacity while it is read-only but not browsing.
        /// </summary>
        private void EnsureForeground()
        {
            if (WpfUtility.IsDesignMode(this))
            {
                if (mPartDescription != null)
                {
                    mPartDescription.FontSize = 16;
                    mPartDescription.Foreground = Brushes.DarkBlue;
                }
                if (mHelpElement != null)
                    mHelpElement.Foreground = Brushes.DarkBlue;
            }
            else
            {
                if (mPartDescription != null)
                {
                    mPartDescription.FontSize = ThemedResources.HeaderFontSize;
                    mPartDescription.Foreground = mXamlDescriptionForeground ?? ThemedResources.FontColorSelected;
                    if (IsReadOnly && !IsBrowsing)
                        mPartDescription.Opacity = 0.5;
                    else
                        mPartDescription.Opacity = 1;
                }
                if (mHelpElement != null)
                    mHelpElement.Foreground = ThemedResources.FontColorAlternative;
            }
        }

        /// <summary>
        /// Saves the brushes set in XAML before any theming, so EnsureVisualState can prefer them
        /// over theme brushes. XAMLIsReadOnly is read after base initialization.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            mXamlBackground = this.Background;
            mXamlForeground = this.Foreground;
            mXamlBorderBrush = this.BorderBrush;
            mXamlDescriptionForeground = this.DescriptionForeground;
            base.OnInitialized(e);
            InitResources();

            this.XAMLIsReadOnly = this.IsReadOnly;
        }

        private void InitResources()
        {
            this.InitFontProperties();
        }

        /// <summary>
        /// Returns early until the control is initialized. Focus inside the control, outside a code
        /// window, gives the focused border, with a separate background for read-only. Without that
        /// focus, the XAML brushes are used, or the theme brushes when those are null. The method
        /// also pushes IsReadOnly to the editor, dims a disabled control to 0.5, and ends by
        /// restyling the description.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!this.IsInitialized)
                return;
            if (WpfUtility.IsDesignMode(this))
            {
                if (mPartBorder != null)
                {
                    mPartBorder.MinHeight = 18;
                    mPartBorder.BorderBrush = Brushes.LightGray;
                    mPartBorder.Background = Brushes.White;
                }
                if (mPartOuterBorder != null)
                    mPartOuterBorder.Stroke = Brushes.LightGray;

            }
            else
            {
                if (mPartBorder != null)
                {
                    mPartBorder.MinHeight = ThemedResources.ContentHeight;
                    if ((this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused) && !mHostInCodeWindow)
                        if (IsReadOnly)
                        {
                            mPartBorder.BorderBrush = ThemedResources.ControlBorderFocused;
                            mPartBorder.Background = ThemedResources.ControlBackgroundFocusedReadonly;
                        }
                        else
                        {
                            mPartBorder.BorderBrush = ThemedResources.ControlBorderFocused;
                            mPartBorder.Background = ThemedResources.ControlBackgroundFocused;
                        }
                    else
                    {
                        mPartBorder.BorderBrush = mXamlBorderBrush ?? ThemedResources.ControlBorder;
                        mPartBorder.Background = mXamlBackground ?? ThemedResources.ControlBackground;
                    }
                }
                if (mPartTextEditor != null)
                {
                    mPartTextEditor.IsReadOnly = this.IsReadOnly;
                }
                if (mPartOuterBorder != null)
                    mPartOuterBorder.Stroke = ThemedResources.ControlBorder;

                ImageIconElement.SetIconBrush(this.mPartVerifyBtn, ControlTheme.ThemedResources.IconColorControlButton);
                this.Opacity = (this.IsEnabled ? 1 : 0.5);
                EnsureForeground();
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// In this class only the ErrorMessage setter raises it.
        /// </summary>
        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Gaining keyboard focus shows any pending error. Losing it clears the editor selection
        /// and hides the error.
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
            if (mPartTextEditor != null) mPartTextEditor.SelectionLength = 0;
            EnsureVisualState();
            HideErrorMessage();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            EnsureVisualState();
            HideErrorMessage();
        }

        #region IControlBinding Members

        /// <summary>
        /// Pushes the DataValue binding to its source if one exists, then reports success in every
        /// case.
        /// </summary>
        void IControlBinding.Validate(Action<bool> callback)
        {
            var exp = System.Windows.Data.BindingOperations.GetBindingExpressionBase(this, DataPropertyName);
            if (exp != null)
                exp.UpdateSource();
            callback(true);
        }

        public void RejectChanges()
        {
        }

        /// <summary>
        /// Escape, Backspace and Delete are claimed as input keys for the control. Every other key
        /// returns false.
        /// </summary>
        public bool IsInputKey(Key key)
        {
            if (key == Key.Escape)
                return true;
            return (key == Key.Back || key == Key.Delete);
        }

        /// <summary>
        /// Unhooks the descriptor and editor handlers first, then disposes the context menu, help
        /// element, verify button, border and behaviour. Bindings are cleared and the template is
        /// dropped. After this call, mBehaviour and the template parts that were released are null.
        /// </summary>
        public void Dispose()
        {
            if (this.ControlDescriptor != null)
                this.ControlDescriptor.PropertyChanged -= ESSyntaxHighlighter_ControlDescriptor_PropertyChanged;

            var ctxMenu = this.ContextMenu as Pellarex.EstroAF.WPF.Core.ContextMenu;
            if (ctxMenu != null)
                ctxMenu.Dispose();
            ctxMenu = null;

            if (this.mPartTextEditor != null)
            {
                this.mPartTextEditor.TextChanged -= mPartTextEditor_TextChanged;
                this.mPartTextEditor.GotFocus -= mPartTextEditor_GotFocus;
            }
            if (this.mHelpElement != null)
                this.mHelpElement.Dispose();
            this.mHelpElement = null;
            if (this.mPartVerifyBtn != null)
            {
                this.mPartVerifyBtn.Click -= PartVerifyBtn_Click;
                this.mPartVerifyBtn.DisposeIfPossible();
            }
            this.mPartVerifyBtn = null;

            this.VisualTreeRemoveAllEventHandlers();
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            if (mPartBorder != null)
                mPartBorder.Dispose();
            mPartBorder = null;

            if (mBehaviour != null)
                ((IDisposable)mBehaviour).Dispose();
            mBehaviour = null;

            this.Template = null;
        }

        string IControlBinding.PropertyPath { get; set; }

        /// <summary>
        /// Gives access to the members that are implemented explicitly, such as OverrideIsRequired.
        /// </summary>
        protected IControlBinding iThis
        {
            get { return this; }
        }

        public string AutoProperty
        {
            get { return mAutoProperty; }
            set { mAutoProperty = value; }
        }

        public DependencyProperty DataPropertyName
        {
            get { return mPropertyName; }
        }

        public IValueConverter Converter
        {
            get { return mConverter; }
            set { mConverter = value; }
        }

        public object ConverterParameter
        {
            get { return this.mConverterParameter; }
        }

        /// <summary>
        /// Indica se il controllo è in modalità di navigazione.
        /// </summary>
        public bool IsBrowsing
        {
            get { return mIsBrowsing; }
            set
            {
                if (mIsBrowsing != value)
                {
                    mIsBrowsing = value;
                    IsReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Fixed to LostFocus, so bindings built from this control update their source when focus
        /// leaves.
        /// </summary>
        public UpdateSourceTrigger UpdateSourceTrigger
        {
            get { return UpdateSourceTrigger.LostFocus; }
        }

        /// <summary>
        /// Raises PropertyChanged at once, but updates the border on the dispatcher.
        /// </summary>
        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set
            {
                if (mErrorMessage != value)
                {
                    mErrorMessage = value;
                    RaiseNotifyPropertyChanged("ErrorMessage");
                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        EnsureErrorVisibility();
                    }, this.CancellationToken);
                }
            }
        }

        /// <summary>
        /// Hides an error panel that is showing when the message is cleared, then copies the
        /// message to the border.
        /// </summary>
        private void EnsureErrorVisibility()
        {
            if (mPartBorder != null)
            {
                if (mPartBorder.IsErrorVisible && string.IsNullOrEmpty(ErrorMessage))
                    mPartBorder.HideError();
                mPartBorder.ErrorMessage = ErrorMessage;
            }
        }

        /// <summary>
        /// Ottiene o imposta se la proprietà del controllo non può essere null.
        /// </summary>
        public bool IsRequired
        {
            get { return this.mIsRequired; }
            set
            {
                // OverrideIsRequired wins over the value being set. For example, setting false
                // while the override is true still stores true.
                if (mIsRequired != value)
                {
                    mIsRequired = value || this.iThis.OverrideIsRequired;
                    EnsureIsRequired();
                }
            }
        }

        /// <summary>
        /// A required field shows its description in bold, and an optional one in normal weight.
        /// </summary>
        private void EnsureIsRequired()
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                if (mPartDescription != null)
                {
                    FontWeight fw = FontWeights.Normal;
                    if (IsRequired)
                        fw = FontWeights.Bold;
                    mPartDescription.FontWeight = fw;
                }
            },
                this.CancellationToken);
        }

        public string RealBindingName
        {
            get { return mRealBindingName; }
            set { mRealBindingName = value; }
        }

        public DependencyProperty ControlDescriptorPropertyName
        {
            get { return ControlDescriptorProperty; }
        }

        public string ControlDescriptorName { get; set; }

        string IControlBinding.ToolTip { get; set; }

        bool IControlBinding.IsDataBindingInitialized
        {
            get { return mIsDataBindingInitialized; }
            // Subscribes to the descriptor only when the value changes to true. Setting it to
            // false does not unsubscribe.
            set
            {
                if (mIsDataBindingInitialized != value)
                {
                    mIsDataBindingInitialized = value;
                    OnIsDataBindingInitializedChanged();
                }
            }
        }

        protected virtual void OnIsDataBindingInitializedChanged()
        {
            if (mIsDataBindingInitialized)
                this.EnsureControlDescriptor();
        }

        public List<MessageItem> Errors
        {
            // Returns a new empty list on every call.
            get { return new List<MessageItem>(); }
        }

        public bool IsReadonly
        {
            get { return IsReadOnly; }
        }

        bool IControlBinding.OverrideIsReadOnly
        {
            get { return mOverrideIsReadOnly; }
            // Stores the override, then pushes it into IsReadOnly when the two differ. The result
            // still goes through the IsReadOnly calculation.
            set
            {
                mOverrideIsReadOnly = value;
                if (value != this.IsReadOnly)
                    this.IsReadOnly = value;
            }
        }

        bool IControlBinding.OverrideIsRequired
        {
            get { return mOverrideIsRequired; }
            // The flag is stored before IsRequired is set, so the OR in the IsRequired setter sees
            // the new value. Clearing the override while IsRequired is true gives false OR false,
            // which is false.
            set
            {
                mOverrideIsRequired = value;
                if (this.IsRequired != value)
                    this.IsRequired = value;
            }
        }

        #endregion

        public ControlDescriptor ControlDescriptor
        {
            get { return (ControlDescriptor)GetValue(ControlDescriptorProperty); }
            set { SetValue(ControlDescriptorProperty, value); }
        }

        /// <summary>
        /// Hooks a new descriptor only after data binding is initialized. Otherwise
        /// EnsureControlDescriptor does it later. The old descriptor is unhooked in either case.
        /// </summary>
        private static void OnControlDescriptorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESSyntaxHighlighter owner = (ESSyntaxHighlighter)d;
            if (e.NewValue != null && owner.mIsDataBindingInitialized)
                owner.EnsureControlDescriptor();

            ControlDescriptor cd = e.OldValue as ControlDescriptor;
            if (cd != null)
                cd.PropertyChanged -= owner.ESSyntaxHighlighter_ControlDescriptor_PropertyChanged;
        }

        /// <summary>
        /// Subscribes to the descriptor and copies its IsReadOnly into IsLocked right away.
        /// </summary>
        private void EnsureControlDescriptor()
        {
            if (this.ControlDescriptor != null && mIsDataBindingInitialized)
            {
                this.ControlDescriptor.PropertyChanged += ESSyntaxHighlighter_ControlDescriptor_PropertyChanged;
                this.IsLocked = this.ControlDescriptor.IsReadOnly;
            }
        }

        /// <summary>
        /// Reacts only to IsReadOnly changes on the descriptor, and applies them at Background
        /// priority.
        /// </summary>
        private void ESSyntaxHighlighter_ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.SafeBeginInvoke(() =>
            {
                if (e.PropertyName == nameof(this.ControlDescriptor.IsReadOnly))
                    this.IsLocked = this.ControlDescriptor.IsReadOnly;
            },
            System.Windows.Threading.DispatcherPriority.Background, this.CancellationToken);
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        #endregion

        /// <summary>
        /// The error panel opens only when there is a message to show.
        /// </summary>
        private void ShowErrorMessage()
        {
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                if (mPartBorder != null)
                    mPartBorder.ShowError();
            }
        }

        protected void HideErrorMessage()
        {
            if (mPartBorder != null)
                mPartBorder.HideError();
        }

        /// <summary>
        /// Before any edit has been made since focus, Tab moves focus to the next control.
        /// Direction is right, or left with Shift. If nothing is found there, it tries down, or up
        /// with Shift. Only IControlBinding or IListBinding targets count. The editor is disabled
        /// while focus is predicted and enabled again afterwards. When there is no target, the key
        /// falls through to the default handling.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!mDataValueHasChanged && e.Key == Key.Tab)
            {
                mPartTextEditor.IsEnabled = false;
                bool back = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;
                var element = this.PredictFocus(back ? FocusNavigationDirection.Left : FocusNavigationDirection.Right);
                if (!(element is IControlBinding || element is IListBinding))
                {
                    element = this.PredictFocus(back ? FocusNavigationDirection.Up : FocusNavigationDirection.Down);
                    if (!(element is IControlBinding || element is IListBinding))
                        element = null;
                }

                mPartTextEditor.IsEnabled = true;
                if (element != null)
                {
                    e.Handled = true;
                    ((IInputElement)element).Focus();
                    return;
                }
            }
            base.OnPreviewKeyDown(e);

            // Any key that is not a navigation key clears the error message.
            if (!WpfUtility.ListNavigationKeys.Contains(e.Key))
            {
                ErrorMessage = string.Empty;
            }
        }

        #region Attached Properties

        /// <summary>
        /// Focus given to the control is handed to the editor. When the control is cancelled or
        /// disabled, the base handler is not called either.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            if (CancellationToken.IsCancellationRequested)
                return;
            if (this.IsEnabled)
            {
                base.OnGotFocus(e);
                this.mPartTextEditor.Focus();
            }
        }

        #endregion

        protected void SetLastDataValue()
        {
            mLastValue = DataValue;
        }

        protected virtual void RestoreLastValue()
        {
            DataValue = mLastValue;
        }

        /// <summary>
        /// Passes the message, the auto-hide option and this control's cancellation token to the
        /// shared helper.
        /// </summary>
        protected void SetErrorMessage(string errorText, bool autoHideErrorPanel = true)
        {
            WpfUtility.SetErrorMessage(this.iThis, errorText, autoHideErrorPanel, this.CancellationToken);
        }
    }
}
