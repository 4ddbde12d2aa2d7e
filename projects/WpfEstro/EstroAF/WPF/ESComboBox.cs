using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Combo box ESTR
    /// </summary>
    public class ESComboBox : ComboBox, IControlBinding, IDisposable, System.ComponentModel.INotifyPropertyChanged, IWeakEventListener, IControlDesign
    {
        #region Members
        /// <summary>
        /// Element di testo per la descrizione
        /// </summary>
        private System.Windows.Controls.TextBlock mDescriptionElement;

        /// <summary>
        /// Pannello che contiene ItemsControl
        /// </summary>
        private System.Windows.Controls.Panel mPartItemsPresenter;

        /// <summary>
        /// Pannello popup
        /// </summary>
        private System.Windows.Controls.Primitives.Popup mPartPopup;

        /// <summary>
        /// Converter di conversione
        /// </summary>
        protected IValueConverter mConverter;

        /// <summary>
        /// SmallToolTip per l'aiuto del controllo
        /// </summary>
        protected ToolTipPlaceholder mHelpElement;

        /// <summary>
        /// Contenitore dei comandi
        /// </summary>
        protected Pellarex.EstroAF.ControlBehaviours.ComboBoxBehaviour mBehaviour;

        /// <summary>
        /// Riferimento all'host grid
        /// </summary>
        protected Pellarex.EstroAF.Core.ContainerSettings mContainerSettings;

        /// <summary>
        /// Host parent
        /// </summary>
        private Control mHostParent;

        /// <summary>
        /// Border con gestione per errori
        /// </summary>
        protected global::Pellarex.EstroAF.WPF.Core.Border mPartBorder;

        /// <summary>
        /// Per scrollare col carrello
        /// </summary>
        protected Pellarex.EstroAF.WPF.Core.ScrollViewer mPopupScrollViewer;

        /// <summary>
        /// Errore
        /// </summary>
        protected System.Windows.Shapes.Path mErrorPath;

        /// <summary>
        /// Sfondo preimpostato XAML.
        /// </summary>
        protected Brush mXamlBackground;

        /// <summary>
        /// BorderBrush preimpostato XAML.
        /// </summary>
        protected Brush mXamlBorderBrush;

        /// <summary>
        /// Foreground preimpostato XAML.
        /// </summary>
        protected Brush mXamlForeground;

        /// <summary>
        /// Descrizione impostata da codice.
        /// </summary>
        protected Brush mXamlDescriptionForeground;

        /// <summary>
        /// Border per il dropdown della combobox.
        /// </summary>
        protected System.Windows.Controls.Border mPartPopupBorder;

        /// <summary>
        /// Pulsante per la visualizzazione della combo.
        /// </summary>
        private Pellarex.EstroAF.WPF.Core.InnerToggleButton mPartDropDownButton;

        /// <summary>
        /// Errori di binding...
        /// </summary>
        protected List<MessageItem> mErrors;

        /// <summary>
        /// ContentPresenter
        /// </summary>
        private System.Windows.Controls.ContentPresenter mContentPresenter;

        /// <summary>
        /// Dependency property for DataValue
        /// </summary>
        public static readonly DependencyProperty DataValueProperty;

        /// <summary>
        /// Obbligatorio o meno
        /// </summary>
        private bool mIsRequired;

        /// <summary>
        /// Dependency property for control descriptor
        /// </summary>
        public static readonly DependencyProperty ControlDescriptorProperty;

        /// <summary>
        /// Indica se il controllo è in modalità browsing
        /// </summary>
        private bool mIsBrowsing;

        /// <summary>
        /// Indica se il controllo è in modalità Locked
        /// </summary>
        private bool mIsLocked;

        /// <summary>
        /// Gruppo per controlli licenza
        /// </summary>
        private string mLicenseGroup;

        /// <summary>
        /// Parametro extra per il converter di default.
        /// </summary>
        protected object mConverterParameter;

        /// <summary>
        /// Il vero nome del binding.
        /// </summary>
        private string mRealBindingName;

        /// <summary>
        /// Indica che una proprietà readonly è stata sovrascritta
        /// </summary>
        private bool mOverrideIsReadOnly;

        /// <summary>
        /// Indica che una proprietà Obbligatorio è stata sovrascritta
        /// </summary>
        private bool mOverrideIsRequired;

        /// <summary>
        /// Modalità di aggiornamento della sorgente
        /// </summary>
        private System.Windows.Data.UpdateSourceTrigger mUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.LostFocus;

        /// <summary>
        /// Nome della proprietà automatica
        /// </summary>
        protected string mAutoProperty = "";

        /// <summary>
        /// Proprietà usata per il binding dei dati
        /// </summary>
        protected DependencyProperty mPropertyName = DataValueProperty;

        /// <summary>
        /// Indica se la errorbox è abilitata
        /// </summary>
        private bool mIsErrorBoxEnabled = true;

        /// <summary>
        /// Tooltip in attesa dell'applicazione del template
        /// </summary>
        private string mPendingTooltip = string.Empty;

        /// <summary>
        /// Gets the cancellation token
        /// </summary>
        protected System.Threading.CancellationToken CancellationToken
        {
            get
            {
                // This is None until OnApplyTemplate obtains the container settings, so dispatcher
                // work queued before then cannot be cancelled.
                if (mContainerSettings != null)
                {
                    return mContainerSettings.CancellationToken;
                }
                return System.Threading.CancellationToken.None;
            }
        }

        /// <summary>
        /// Indico se il controllo è “Hosted”, dovrà localizzare il suo container ricorsivamente fino a trovare una griglia.
        /// </summary>
        internal bool Hosted
        {
            get
            {
                return HostParent != null;
            }
        }

        /// <summary>
        /// Gets or sets the host parent
        /// </summary>
        internal Control HostParent
        {
            get
            {
                return mHostParent;
            }

            set
            {
                mHostParent = value;
                if (value != null)
                {
                    // Being hosted clears the markup read-only flag, so the coerce no longer locks
                    // a grid editor because of markup.
                    XAMLIsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets XAMLIsReadOnly
        /// </summary>
        protected bool XAMLIsReadOnly { get; set; }

        internal bool InsideFilterBar { get; set; }
        #endregion

        #region Dependency properties
        /// <summary>
        /// Registro la proprietà DataValue visto che voglio accedere direttamente al Binding
        /// </summary>
        static ESComboBox()
        {
            // DataValue is a ValueType with default 0 and binds two-way by default. Its callback
            // mirrors it into SelectedValue.
            DataValueProperty = DependencyProperty.Register("DataValue", typeof(ValueType), typeof(ESComboBox), new FrameworkPropertyMetadata(0, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnDataValuePropertyChanged), null));
            ControlDescriptorProperty = DependencyProperty.Register("ControlDescriptor", typeof(ControlDescriptor), typeof(ESComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnControlDescriptorChanged)));

            System.Type t = typeof(ESComboBox);

            DefaultStyleKeyProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(t));
            SelectedItemProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(SelectedItemChanged)));
            // IsEditable is coerced to false whatever value is set, so typing only moves the
            // selection.
            IsEditableProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, null, new CoerceValueCallback(IsEditablePropertyCoerce)));
            IsEnabledProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(UIElement.IsEnabledProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnIsEnabledPropertyChanged), null));
            ItemsSourceProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourcePropertyChangedCb), new CoerceValueCallback(OnItemsSourcePropertyCoerceCb)));
            // SelectedValue defaults to 0, the same as DataValue, so a fresh control sees no
            // mismatch between the two.
            SelectedValueProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(0, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(SelectedValuePropertyChanged), null));
            SelectedIndexProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(-1, System.Windows.FrameworkPropertyMetadataOptions.AffectsRender, null, null));
            IsDropDownOpenProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(System.Windows.Controls.ComboBox.IsDropDownOpenProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(OnIsDropDownOpenPropertyChanged), new CoerceValueCallback(OnIsDropDownOpenPropertyCoerce)));
            IsReadOnlyProperty.OverrideMetadata(t, new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsReadOnlyPropertyChanged), new CoerceValueCallback(OnIsReadOnlyPropertyCoerce)));
            // Items show ComboItem.Text, and SelectedValue reads ComboItem.Value.
            System.Windows.Controls.ItemsControl.DisplayMemberPathProperty.OverrideMetadata(t, new FrameworkPropertyMetadata("Text"));
            System.Windows.Controls.Primitives.Selector.SelectedValuePathProperty.OverrideMetadata(t, new FrameworkPropertyMetadata("Value"));

            // The tooltip is coerced so its text goes to the help element instead of the control.
            System.Windows.FrameworkElement.ToolTipProperty.OverrideMetadata(typeof(ESComboBox), new FrameworkPropertyMetadata(System.Windows.FrameworkElement.ToolTipProperty.DefaultMetadata.DefaultValue, null, new CoerceValueCallback(ESComboBox.OnToolTipPropertyCoerce)));
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        public ESComboBox()
        {
            mErrors = new List<MessageItem>();
            IsEditable = false;
            mPropertyName = DataValueProperty;
            mConverter = new ESCollectionListConverter();
            // This weak listener watches container generation. Once containers exist,
            // ReceiveWeakEvent collapses the hidden items, and the generator does not keep the
            // control alive.
            StatusChangedEventManager.AddListener(this.ItemContainerGenerator, this);
            if (WpfUtility.IsDesignMode(this))
            {
                this.Padding = new Thickness(6, 1, 25, 1);
            }

            mBehaviour = new Pellarex.EstroAF.ControlBehaviours.ComboBoxBehaviour();
            // These brushes start null so OnInitialized captures only values set in markup. A
            // captured null later means "use the theme" in EnsureVisualState and EnsureForeground.
            this.Background = null;
            this.BorderBrush = null;
            this.Foreground = null;
            this.VerticalAlignment = VerticalAlignment.Top;
        }

        /// <summary>
        /// Gets or sets the data value
        /// </summary>
        public ValueType DataValue
        {
            get { return (ValueType)this.GetValue(DataValueProperty); }
            set { this.SetValue(DataValueProperty, value); }
        }

        /// <summary>
        /// Called when [data value property changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnDataValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Both values are compared as text, so boxed numbers of different types, such as int 2
            // and long 2, count as equal. A null value becomes an empty string.
            string newValue = Convert.ToString(e.NewValue);
            string oldValue = Convert.ToString(e.OldValue);

            //Prima di impostare il SelectedValue verifico prima che il newValue
            //corrisponda con il selectedValue, in questo modo mi sarei evitato di chiamare il codice
            //nel SelectedValueChanged, purtroppo invece se faccio passare il newValue e il selecteValue è diverso
            //prima lo imposta e poi torna indietro sostituendolo con quello precedente
            //poichè è un combobox e non può avere alti valori che selectedValue
            //se non verifico il contenuto, Database valorizza il dataValue prima con il valore giusto (nel database) e poi torna con 
            //un valore non valido che viene sostituito con il vecchio valore di selected value non ancora cambiato.
            if (newValue != oldValue)
            {
                if (newValue != Convert.ToString(d.GetValue(SelectedValueProperty)))
                {
                    d.SetValue(SelectedValueProperty, e.NewValue);
                }

                (d as ESComboBox).ErrorMessage = string.Empty;
            }
        }

        /// <summary>
        /// Mappo ESComboBoxDescription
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

        /// <summary>
        /// Gets or sets IsRequired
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
                    // The override keeps the control required, so assigning false while the
                    // override is set stores true.
                    mIsRequired = value || iThis.OverrideIsRequired;
                    EnsureIsRequired();
                }
            }
        }

        /// <summary>
        /// Assicuro l'impostazione del flag mIsRequired
        /// </summary>
        private void EnsureIsRequired()
        {
            DispatcherExt.SafeBeginInvoke(
                     this.Dispatcher,
                     delegate ()
                     {
                         if (mDescriptionElement != null)
                         {
                             // A bold label marks a required field. The change is queued on the
                             // dispatcher, so it runs after the current property work.
                             FontWeight mode = FontWeights.Normal;
                             if (IsRequired)
                             {
                                 mode = FontWeights.Bold;
                             }

                             mDescriptionElement.FontWeight = mode;
                         }
                     },
                     CancellationToken);
        }

        /// <summary>
        /// Gets or sets the control descriptor
        /// </summary>
        public ControlDescriptor ControlDescriptor
        {
            get
            {
                return (ControlDescriptor)this.GetValue(ControlDescriptorProperty);
            }

            set
            {
                this.SetValue(ControlDescriptorProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsBrowsing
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
                    // IsReadOnly follows browsing, and the coerce also ORs in the lock and the
                    // override.
                    IsReadOnly = value || iThis.OverrideIsReadOnly;
                    // Il problema veniva quando i controlli erano IsRowVisible = false che dopo grid.IniDetailGrid venivano mostrati ma i loro comportamenti e grafica falliva clamorosamente, ora mettendo lo SafeBeginInvoke attendo che il metodo sia stato eseguito completamente e poi opero sui controlli.
                    DispatcherExt.SafeBeginInvoke(
                     this.Dispatcher,
                     delegate ()
                     {
                         EnsureVisualState();
                         EnsureForeground();
                     },
                     CancellationToken);
                }
            }
        }

        /// <summary>
        /// Gestisco IsEnabled su tutti i componenti impostando l'acqua Opacity
        /// </summary>
        private void EnsureForeground()
        {
            // In design mode fixed brushes replace the theme lookups.
            bool isDesignMode = WpfUtility.IsDesignMode(this);

            if (!isDesignMode)
            {
                if (mDescriptionElement != null)
                {
                    mDescriptionElement.Foreground = mXamlDescriptionForeground ?? ControlTheme.ThemedResources.FontColor;
                    
                    mDescriptionElement.Opacity = 1;
                    // Read-only dims the label to half opacity. A browsing combo keeps a full
                    // label even though browsing also makes it read-only.
                    if (IsReadOnly && !IsBrowsing)
                    {
                        mDescriptionElement.Opacity = 0.5;
                    }
                }

                if (mHelpElement != null)
                {
                    mHelpElement.Foreground = mXamlDescriptionForeground ?? ControlTheme.ThemedResources.FontColorAlternative;
                }

                if (mPartBorder != null)
                {
                    // The focused colour applies while focus is anywhere inside the control,
                    // including an open item.
                    if(IsFocused || IsKeyboardFocusWithin || IsKeyboardFocused)
                        TextElement.SetForeground(mPartBorder, ControlTheme.ThemedResources.FontColorFocused);
                    else
                        TextElement.SetForeground(mPartBorder, mXamlForeground ?? ControlTheme.ThemedResources.FontColorFocused);

                    ITrustedSetterDescriptor descriptor = this.ControlDescriptor;
                    if (descriptor != null)
                    {
                        // The descriptor's fore colour is set after the focus choice, so it wins
                        // whenever present and non-empty.
                        var color = descriptor.Get("Script@ForeColor") as string;
                        if (color != null && color != String.Empty)
                        {
                            var converter = new System.Windows.Media.BrushConverter();
                            TextElement.SetForeground(mPartBorder, (Brush)converter.ConvertFromString(color));
                        }
                    }
                }

                if (mPartItemsPresenter != null)
                {
                    foreach (Control child in mPartItemsPresenter.Children)
                    {
                        if (child != null)
                        {
                            child.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.FontColor;
                        }
                    }
                }
            }
            else
            {
                if (mDescriptionElement != null)
                {
                    mDescriptionElement.Foreground = mXamlDescriptionForeground ?? Brushes.Black;
                    mDescriptionElement.Opacity = 1;
                }

                if (mHelpElement != null)
                {
                    mHelpElement.Foreground = mXamlDescriptionForeground ?? new SolidColorBrush(Color.FromRgb(53, 89, 126));
                }

                if (mPartBorder != null)
                {
                    TextElement.SetForeground(mPartBorder, mXamlForeground ?? Brushes.Black);
                }

                if (mPartItemsPresenter != null)
                {
                    foreach (Control child in mPartItemsPresenter.Children)
                    {
                        if (child != null)
                        {
                            child.Foreground = mXamlForeground ?? Brushes.Black;
                        }
                    }
                }
            }

            OnEnsureForeground();
        }

        /// <summary>
        /// Called when [ensure foreground].
        /// </summary>
        protected virtual void OnEnsureForeground()
        {
        }

        /// <summary>
        /// Called when [ensure visual state].
        /// </summary>
        protected virtual void OnEnsureVisualState()
        {
        }

        /// <summary>
        /// Gets or sets Valido
        /// </summary>
        public void Validate(Action<bool> callback)
        {
            // A hosted combo always reports valid. It only ends editing of the grid's current
            // cell.
            if (Hosted)
            {
                var grid = HostParent as ESGrid;
                if (grid != null && grid.CurrentCell != null)
                {
                    grid.CurrentCell.IsEditing = false;
                }

                callback(true);
                return;
            }

            // Outside a grid the value is valid only with a selection. The list is closed and the
            // binding pushed explicitly, because the trigger is LostFocus or Explicit. The
            // callback runs exactly once, synchronously.
            if (this.SelectedIndex >= 0)
            {
                var be = BindingOperations.GetBindingExpressionBase(this, DataPropertyName);
                if (be != null)
                {
                    IsDropDownOpen = false;
                    be.UpdateSource();
                }

                callback(true);
                return;
            }

            callback(false);
        }

        /// <summary>
        /// Indica di mostrare la ad essere locked, lo facciamo in maniera non ufficiale per poter gestire l'aggiornamento dei dati lock di recordi appena visualizzati nel caso di grid con bersaglio puntato.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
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
                    // Unlocking does not make the control editable while browsing or overridden,
                    // because the coerce still ORs those in.
                    IsReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets LicenseGroup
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
                    // Before initialization the check is left to OnInitialized, which runs it once
                    // with the markup value.
                    if (this.IsInitialized && (!string.IsNullOrEmpty(value) && !WpfUtility.IsDesignMode(this)))
                    {
                        WpfUtility.CheckLicenseGroup(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets HiddenValues
        /// </summary>
        public Items.ItemList<string> HiddenValues
        {
            get
            {
                // Null unless the descriptor is an EnumControlDescriptorBase<ComboItem>. Callers
                // treat null as nothing hidden.
                var ecd = this.ControlDescriptor as EnumControlDescriptorBase<ComboItem>;
                if (ecd != null)
                {
                    return ecd.HiddenValues;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the hidden items
        /// </summary>
        private void EnsureHiddenValues()
        {
            if (mIsDataBindingInitialized)
            {
                var items = this.ItemsSource as EnumCollection<ComboItem>;
                if (items != null && HiddenValues != null)
                {
                    // Each item's IsVisible is the inverse of membership. For example, a hidden
                    // list of ["2"] hides id "2" and shows every other item again.
                    foreach (ComboItem item in items)
                    {
                        ((IEnumItem)item).Set("IsVisible", !HiddenValues.Contains(item.Id));
                    }
                }
            }
        }

        /// <summary>
        /// Gets ReadonlyValues
        /// </summary>
        public Items.ItemList<string> ReadonlyValues
        {
            get
            {
                var ecd = this.ControlDescriptor as EnumControlDescriptorBase<ComboItem>;
                if (ecd != null)
                {
                    return ecd.ReadonlyValues;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the Readonly items
        /// </summary>
        private void EnsureReadonlyValues()
        {
            if (mIsDataBindingInitialized)
            {
                var items = this.ItemsSource as EnumCollection<ComboItem>;
                if (items != null && ReadonlyValues != null)
                {
                    foreach (ComboItem item in items)
                    {
                        ((IEnumItem)item).Set("IsReadOnly", ReadonlyValues.Contains(item.Id));
                    }
                }
            }
        }

        /// <summary>
        /// Per accedere al binding del DataValue
        /// </summary>
        public DependencyProperty DataPropertyName
        {
            get
            {
                return mPropertyName;
            }
        }

        /// <summary>
        /// Nome della proprietà da usare come estrema.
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
        /// Converter di conversione
        /// </summary>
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
        /// Gets the converter parameter.
        /// </summary>
        public object ConverterParameter
        {
            get { return mConverterParameter; }
        }

        /// <summary>
        /// Update source aggiunta a partire dal control 1.0.0.7
        /// </summary>
        public UpdateSourceTrigger UpdateSourceTrigger
        {
            get
            {
                // Hosted combos bind with Explicit so the grid decides when a value is written.
                // Others write when focus is lost.
                if (Hosted)
                {
                    return UpdateSourceTrigger.Explicit;
                }

                return mUpdateSourceTrigger;
            }
        }

        /// <summary>
        /// Ricupero o imposto l'errore indotto da validazioni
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
                    // PropertyChanged is raised at once, and the visuals follow later through the
                    // dispatcher.
                    DispatcherExt.SafeBeginInvoke(
                      this.Dispatcher,
                      delegate ()
                      {
                          EnsureErrorVisibility();
                      },
                      CancellationToken);
                }
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Assicuro la visualizzazione degli errori
        /// </summary>
        private void EnsureErrorVisibility()
        {
            if (mIsErrorBoxEnabled)
            {
                if (mErrorPath != null)
                {
                    // Opacity 0 hides the error mark but keeps its space reserved.
                    mErrorPath.Opacity = string.IsNullOrEmpty(ErrorMessage) ? 0 : 1;
                }

                if (mPartBorder != null)
                {
                    // An open error popup is closed before the message is cleared.
                    if (mPartBorder.IsErrorVisible && string.IsNullOrEmpty(ErrorMessage))
                    {
                        mPartBorder.HideError();
                    }

                    mPartBorder.ErrorMessage = ErrorMessage;
                }
            }
        }

        /// <summary>
        /// Assicuro la coerenza nella descrizione
        /// </summary>
        private void EnsureDescription()
        {
            DispatcherExt.SafeBeginInvoke(
                this.Dispatcher,
                delegate ()
                {
                    if (mDescriptionElement != null)
                    {
                        mDescriptionElement.Text = Description;
                        if (string.IsNullOrEmpty(Description))
                        {
                            // Hidden keeps the label's space, so an empty description still lines
                            // up with labelled controls.
                            mDescriptionElement.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            mDescriptionElement.Visibility = Visibility.Visible;
                        }
                    }
                },
                CancellationToken);
        }

        /// <summary>
        /// Sovrascrivo l'impostazione di Am.ope dal behavior e forzo il valore false
        /// </summary>
        /// <param name="dep">DependencyObject.</param>
        /// <param name="value">Value.</param>
        /// <returns>False.</returns>
        private static object IsEditablePropertyCoerce(DependencyObject dep, object value)
        {
            return false;
        }

        /// <summary>
        /// Selected value property changed.
        /// </summary>
        /// <param name="dep">DependencyObject.</param>
        /// <param name="e">DependencyProperty Changed EventArgs.</param>
        private static void SelectedValuePropertyChanged(DependencyObject dep, DependencyPropertyChangedEventArgs e)
        {
			// Prima di impostare il SelectedValue verifico prima che il newValue
			// corrisponda con il selectedValue, in questo modo mi sarei evitato di chiamare il codice
			// nel SelectedValueChanged, purtroppo invece se faccio passare il newValue e il selecteValue è diverso
			// prima lo imposta e poi torna indietro sostituendolo con quello precedente
			// poichè è un combobox e non può avere alti valori che selectedValue
			// se non verifico il contenuto, Database valorizza il dataValue prima con il valore giusto (nel database) e poi torna con 
			// un valore non valido che viene sostituito con il vecchio valore di selected value non ancora cambiato.
			if (e.NewValue != null && Convert.ToString(e.NewValue) != Convert.ToString(e.OldValue))
			{
				// SelectedValue must convert to Int32 here, and Convert.ToInt32 throws on text
				// that is not a number. The guard above already skips a null new value.
				int newValue = Convert.ToInt32(e.NewValue);
				if (Convert.ToInt32(dep.GetValue(ESComboBox.DataValueProperty)) != newValue)
				{
					// SetCurrentValue changes DataValue without replacing its binding or local
					// value, so a two-way binding keeps writing to the source. DataValue's
					// callback then finds the same text on both sides and does not write
					// SelectedValue back. For example, SelectedValue 3 gives DataValue 3, and "3"
					// equals "3", so the loop stops.
					dep.SetCurrentValue(ESComboBox.DataValueProperty, Convert.ToInt32(e.NewValue));
					(dep as ESComboBox).ErrorMessage = string.Empty;
				}
			}
		}

        /// <summary>
        /// Fires when the value of IsDropDownOpen changes.
        /// </summary>
        /// <param name="d">DependencyObject.</param>
        /// <param name="e">DependencyProperty Changed EventArgs.</param>
        private static void OnIsDropDownOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESComboBox combo = (ESComboBox)d;
            {
                combo.EnsureIsDropDownOpened();
                combo.RaiseNotifyPropertyChanged("IsDropDownOpen");
            }
        }

        /// <summary>
        /// Gestico la chiusura del dropdown in caso di errore grave.
        /// </summary>
        /// <param name="d">DependencyObject.</param>
        /// <param name="value">Value.</param>
        /// <returns>True o False.</returns>
        private static object OnIsDropDownOpenPropertyCoerce(DependencyObject d, object value)
        {
            ESComboBox combo = (ESComboBox)d;
            if ((bool)value)
            {
                // Opening is refused while read-only, locked or browsing, and closing is always
                // allowed. IsLocked and IsBrowsing both set IsReadOnly, which normally covers them
                // already.
                if (combo.IsReadOnly || combo.IsLocked || combo.IsBrowsing)
                {
                    return false;
                }
            }

            return value;
        }

        /// <summary>
        /// Chiamato dal combobox qunado si apre la dropdown.
        /// </summary>
        /// <param name="e">EventArgs.</param>
        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);
            EnsureIsDropDownOpened();
        }

        /// <summary>
        /// Chiamato dal combobox quando si chluode la dropdown.
        /// </summary>
        /// <param name="e">EventArgs.</param>
        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            EnsureIsDropDownOpened();
        }

        /// <summary>
        /// Assicuro la visualizzazione dello stato del pulsante.
        /// </summary>
        private void EnsureIsDropDownOpened()
        {
            if (mPartDropDownButton != null)
            {
                if (IsDropDownOpen)
                {
                    mPartDropDownButton.IsChecked = true;
                }
                else
                {
                    mPartDropDownButton.IsChecked = false;
                }
            }

            mPartPopup.IsOpen = IsDropDownOpen;
            if (IsDropDownOpen)
            {
                // The popup is at least as wide as the combo, so a width of 140 gives a MinWidth
                // of 140. Its height is capped at MaxDropDownHeight.
                mPartPopupBorder.MinWidth = this.ActualWidth;
                mPartPopupBorder.MaxHeight = this.MaxDropDownHeight;
            }
        }

        /// <summary>
        /// Gestisco il fuoco relativo nel caso della dropdownlist.
        /// </summary>
        private void EnsureKeyboardFocus()
        {
            if (System.Windows.Input.Keyboard.FocusedElement is System.Windows.Controls.ComboBoxItem && !IsFocused)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Ho evitato in reflector questa specializzzione nel comboBox base.
        /// </summary>
        /// <param name="d">DependencyObject.</param>
        /// <param name="value">Value.</param>
        /// <returns>La coercizzazione.</returns>
        private static object OnIsReadOnlyPropertyCoerce(DependencyObject d, object value)
        {
            ESComboBox combo = (ESComboBox)d;
            IControlBinding ibinding = combo;
            bool v = (bool)value;
            if (combo.ControlDescriptor == null)
            {
                // Assigning IsLocked sets IsReadOnly again, which re-enters this coerce. On that
                // second pass IsLocked does not change, so the setter's guard ends the recursion
                // after one level.
                combo.IsLocked = v || combo.XAMLIsReadOnly;
            }

            // Without a descriptor, the requested value becomes the lock state, and the lock also
            // stays on when markup set read-only. With a descriptor, the requested value is
            // ignored and only the descriptor's lock counts. The result is always locked OR
            // browsing OR the override, so assigning false while browsing still gives true.
            return combo.IsLocked || combo.IsBrowsing || ibinding.OverrideIsReadOnly;
        }

        /// <summary>
        /// Fires when IsReadonly property changes.
        /// </summary>
        /// <param name="d">DependencyObject.</param>
        /// <param name="e">DependencyProperty Changed EventArgs.</param>
        private static void OnIsReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESComboBox combo = (ESComboBox)d;
            combo.EnsureVisualState(); //Assicura aggiorno altri componenti
        }

        /// <summary>
        /// Gestisce il cambio di d'ItemSource mi permette di intercettare la visualizzazioni di una nuova selezione.
        /// </summary>
        /// <param name="depObject">DependencyObject.</param>
        /// <param name="e">DependencyProperty Changed EventArgs.</param>
        private static void OnItemsSourcePropertyChangedCb(DependencyObject depObject, DependencyPropertyChangedEventArgs e)
        {
            ESComboBox comboBox = (ESComboBox)depObject;
            try
            {
                int value = int.MinValue;
                if (e.NewValue != null && e.NewValue is EnumCollection<ComboItem>)
                {
                    var collection = e.NewValue as EnumCollection<ComboItem>;
                    foreach (ComboItem item in collection)
                    {
                        // Weak listeners mean the items do not keep the combo alive.
                        // ReceiveWeakEvent turns IsVisible into container visibility and
                        // IsSelected into SelectedItem. The old collection's listeners are removed
                        // below, so only the current source drives the control.
                        System.ComponentModel.PropertyChangedEventManager.AddListener(item, comboBox, "IsVisible");
                        System.ComponentModel.PropertyChangedEventManager.AddListener(item, comboBox, "IsSelected");
                    }

                    if (comboBox.ControlDescriptor != null && comboBox.ControlDescriptor is EnumControlDescriptorBase<ComboItem>)
                    {
                        // 3.2.0.8 - In questo caso dovevo farlo prima di chiamare l'impostazione del dependency property selectedValue.
                        ((ITrustedCollectionAccessor<ComboItem>)((EnumControlDescriptorBase<ComboItem>)comboBox.ControlDescriptor).Collection).Add(e.NewValue as EnumCollection<ComboItem>);
                    }

                    // The current DataValue goes to both the collection and SelectedValue, so a
                    // value bound before the items arrived is still shown. The default DataValue
                    // of 0 selects the entry with value 0. A DataValue whose text is not an
                    // integer leaves the selection as it is.
                    if (collection.Count > 0)
                    {
                        // Soprattutto durante la visualizzazione con il DesignMode Attivo la gestione delle hashtable potrebbe fallire
                        if (!WpfUtility.IsDesignMode(depObject) && int.TryParse(comboBox.DataValue.ToString(), out value))
                        {
                            ((ITrustedCollectionAccessor<ComboItem>)e.NewValue).SelectedValue = value;
                            depObject.SetValue(ComboBox.SelectedValueProperty, value);
                        }
                    }
                }

                if (e.OldValue != null)
                {
                    var items = e.OldValue as EnumCollection<ComboItem>;
                    if (items != null)
                    {
                        foreach (ComboItem item in items)
                        {
                            System.ComponentModel.PropertyChangedEventManager.RemoveListener(item, comboBox, "IsVisible");
                            System.ComponentModel.PropertyChangedEventManager.RemoveListener(item, comboBox, "IsSelected");
                        }
                    }
                }

                // The foreground is reapplied so the new item containers pick up the current
                // colours.
                comboBox.EnsureForeground();
            }
            catch (Exception err)
            {
                err.AddInfo("EnumName", comboBox.EnumName ?? "Non definito");
                err.AddInfo("Hosted", comboBox.Hosted);
                if (comboBox.Hosted && comboBox.HostParent != null)
                {
                    err.AddInfo("Hosted", comboBox.HostParent.GetType().Name);
                }

                // throw; rethrows the same exception with its original stack, now carrying the
                // enum name and host details.
                throw;
            }
        }

        /// <summary>
        /// Coerizione del valore dell'itemsource per ottimizzare il comportamento.
        /// </summary>
        /// <param name="d">DependencyObject.</param>
        /// <param name="value">Value.</param>
        /// <returns>Null in caso di errore.</returns>
        private static object OnItemsSourcePropertyCoerceCb(DependencyObject d, object value)
        {
            if (value != null && value is EnumCollection<ComboItem>)
            {
                return value;
            }

            if (value != null && value is System.Collections.ObjectModel.ReadOnlyObservableCollection<System.Xml.XmlNode>)
            {
                return WpfUtility.ConvertToEnumCollection<ComboItem>((System.Collections.ObjectModel.ReadOnlyObservableCollection<System.Xml.XmlNode>)value, !WpfUtility.IsDesignMode(d));
            }

            // Only EnumCollection<ComboItem> passes unchanged, and an XML node collection is
            // converted into one. Any other source, a plain list included, is coerced to null and
            // the combo shows no items. Because of this rule the rest of the class can treat
            // ItemsSource as EnumCollection<ComboItem> or null.
            return null;
        }

        /// <summary>
        /// Selected item changed.
        /// </summary>
        /// <param name="dp">DependencyObject.</param>
        /// <param name="e">DependencyProperty Changed EventArgs.</param>
        private static void SelectedItemChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            ESComboBox comboBox = (ESComboBox)dp;
            var item = e.NewValue as ComboItem;

            // Per permettere alla grid di reagire in modo da leggere il click avvenuto per abilitare il click sulla griglia anche se le combobox sono visualizzate.
            if (item != null)
            {
                // Marking the item selected raises its IsSelected change, which ReceiveWeakEvent
                // maps back to SelectedItem. The value is already equal at that point, so the
                // round trip ends there.
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// Called when [preview key down].
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
			if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control &&
					(System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) == System.Windows.Input.ModifierKeys.Alt &&
					e.Key == Key.Return)
			{
				// Ctrl+Alt+Enter is always consumed, even when no property path is known, and in
				// that case nothing is shown.
				e.Handled = true;
				var prop = this.iThis.PropertyPath;
				if (!string.IsNullOrEmpty(prop))
				{
					SafeClipboard.SetText(prop);
					var descriptorName = "";
					if (ControlDescriptor != null)
						descriptorName = ControlDescriptor.ManagerPropertyName;
					var dbField = WpfUtility.GetBoundDataField(this);

					MessageBox.Show($"Proprietà: {prop}\r\nControlDescriptor: {descriptorName}\r\nCampo DB: {dbField}\r\nEnumName: {EnumName}\r\n\r\nIl nome della proprietà è stato copiato nella clipboard", "Proprietà");
				}
				return;
			}

			if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			{
				if (e.Key == Key.C || e.Key == Key.Insert)
				{
					ComboItem comboItem = SelectedItem as ComboItem;
					if (comboItem != null)
					{
						// This copies the shown text, not the value. Without a ComboItem selected,
						// Ctrl+C falls through to the checks below.
						SafeClipboard.SetText(comboItem.Text);
						e.Handled = true;
						return;
					}
				}
			}

			// The copy shortcuts above run before this check, so copying works on a read-only
			// value. Keys in CommonOperationKeys still pass, and any other key beeps and is
			// swallowed.
			if (IsReadOnly && !WpfUtility.CommonOperationKeys.Contains(e.Key))
            {
                ControlHelper.Beep();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // Marking Left and Right handled in the tunnelling phase also marks the bubbling
                // KeyDown handled, so these keys never change the selection.
                e.Handled = true;
                base.OnPreviewKeyDown(e);
                return;
            }

            if (Hosted)
            {
                // Hosted navigation is taken over only while the list is open and something is
                // selected. Otherwise keys go to the base class.
                if (IsDropDownOpen && this.SelectedItem != null)
                {
                    if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Return || e.Key == Key.Space)
                    {
                        ComboBoxItem item = Keyboard.FocusedElement as ComboBoxItem;
                        int index = 0;
                        int step = 0;
                        if (item != null)
                        {
                            // The highlighted entry is the focused container, so its index, not
                            // SelectedIndex, is where the move starts.
                            index = this.ItemContainerGenerator.IndexFromContainer(item);
                            switch (e.Key)
                            {
                                case Key.Up:
                                    if (index > 0)
                                    {
                                        --index;
                                        step = -1;
                                    }

                                    break;
                                case Key.Down:
                                    if (index < this.Items.Count - 1)
                                    {
                                        ++index;
                                        step = 1;
                                    }

                                    break;
                                case Key.Return:
                                case Key.Space:
                                    if (item != null)
                                    {
                                        IsDropDownOpen = false;
                                    }

                                    break;
                            }

                            item = (ComboBoxItem)this.ItemContainerGenerator.ContainerFromIndex(index);
                            if (item != null)
                            {
                                if (item.IsVisible)
                                {
                                    ((ComboItem)item.DataContext).IsSelected = true;
                                }
                                else
                                {
                                    // This walks in the key's direction past collapsed containers
                                    // until it finds a visible one or leaves the list. For
                                    // example, Down from index 2 with index 3 collapsed selects
                                    // index 4.
                                    while (index >= 0 && index < this.Items.Count)
                                    {
                                        item = (ComboBoxItem)this.ItemContainerGenerator.ContainerFromIndex(index);
                                        if (item != null && item.IsVisible)
                                        {
                                            ((ComboItem)item.DataContext).IsSelected = true;
                                            break;
                                        }

                                        index += step;
                                    }
                                }
                            }

                            e.Handled = true;
                            base.OnPreviewKeyDown(e);
                            return;
                        }
                    }
                }

                // Hosted combos skip the error clearing and Delete handling below, and every other
                // key goes to the base class.
                base.OnPreviewKeyDown(e);
                return;
            }

            // On an editable, enabled combo, any key other than item navigation clears a shown
            // error.
            if (!string.IsNullOrEmpty(ErrorMessage) && !IsReadOnly && this.IsEnabled)
            {
                if (!WpfUtility.ItemsNavigationKeys.Contains(e.Key))
                {
                    ErrorMessage = string.Empty;
                }
            }

            if (e.Key == Key.Delete)
            {
                // The lookup uses DataContext when it is itself an item collection, otherwise
                // ItemsSource. ContainsValue gives -1 when no item holds the value 0.
                int index = -1;

                if (this.DataContext is EnumCollection<ComboItem>)
                {
                    index = (this.DataContext as EnumCollection<ComboItem>).ContainsValue(0);
                }
                else if (this.ItemsSource is EnumCollection<ComboItem>)
                {
                    index = (this.ItemsSource as EnumCollection<ComboItem>).ContainsValue(0);
                }

                // Delete selects the entry whose value is 0 when one exists. Otherwise the
                // selection is cleared and SelectedValue falls back to its default of 0, which
                // SelectedValuePropertyChanged then passes on to DataValue.
                if (index == -1)
                {
                    this.ClearValue(ComboBox.SelectedIndexProperty);
                    this.ClearValue(ComboBox.SelectedValueProperty);
                    this.ClearValue(ComboBox.SelectedItemProperty);
                }
                else
                {
                    this.SetValue(ComboBox.SelectedIndexProperty, index);
                }
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// On Before host Data Edit
        /// </summary>
        /// <param name="callback">A delegate</param>
        private void HostBeforeDataEdit(Action<bool> callback)
        {
            var parentGrid = HostParent as ESGrid;
            if (parentGrid != null && parentGrid.CurrentCell != null && !InsideFilterBar)
            {
                parentGrid.CurrentCell.BeforeDataEdit((proceed) =>
                {
                    // The edit goes ahead only when the grid cell allows it and still has no error
                    // afterwards. Outside a grid, or inside a filter bar, it always goes ahead.
                    if (!proceed || parentGrid.CurrentCell.HasError)
                    {
                        callback(false);
                        return;
                    }

                    callback(proceed);
                });
            }
            else
            {
                callback(true);
            }
        }

        /// <summary>
        /// This flag stays true except while a re-raised keystroke passes through
        /// OnPreviewTextInput.
        /// </summary>
        bool doCheckOnPreviewTextInputForHosted = true;

        /// <summary>
        /// Gestisce gli eventi di input.
        /// </summary>
        /// <param name="e">TextCompositionEventArgs.</param>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Alt keys are excluded so access-key and menu input is not swallowed while the grid
            // is asked.
            if (doCheckOnPreviewTextInputForHosted &&  Hosted && HostParent is ESGrid &&
                !Keyboard.IsKeyDown(Key.LeftAlt) && !Keyboard.IsKeyDown(Key.RightAlt))
            {
                HostBeforeDataEdit((proceed) =>
                {
                    if (proceed)
                    {
                        // The flag is cleared just before the text is raised again. The re-raised
                        // input therefore goes straight to the base class instead of asking the
                        // grid a second time, and the reset below restores the flag on every pass.
                        doCheckOnPreviewTextInputForHosted = false;
                        DispatcherExt.SafeInvoke(
                          this.Dispatcher,
                        () =>
                        {
                            // The typed text is raised again as a new composition once the grid
                            // allows editing, so the first key both starts the edit and reaches
                            // the control.
                            TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, this, e.Text));
                        }, CancellationToken);
                    }
                });

                // The original input is always swallowed here. If the grid refuses the edit, the
                // keystroke does not reach the control.
                e.Handled = true;
            }

            doCheckOnPreviewTextInputForHosted = true;
            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// Gestisce gli eventi di input.
        /// </summary>
        /// <param name="e">TextCompositionEventArgs.</param>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // A disabled or read-only combo swallows typed text.
            if (!IsEnabled || IsReadOnly)
            {
                e.Handled = true;
                return;
            }

            int index = this.SelectedIndex;
            if (this.SelectedIndex >= 0 && this.SelectedIndex == index)
            {
                if (this.ItemsSource is EnumCollection<ComboItem> && !string.IsNullOrEmpty(e.Text))
                {
                    var coll = this.ItemsSource as EnumCollection<ComboItem>;
                    int matchIndex = -1;
                    // Typing jumps to the next item after the current one whose text starts with
                    // the typed character. With a selection, typed text never reaches the base
                    // class, even when nothing matches.
                    matchIndex = coll.StartWith(this.SelectedIndex + 1, e.Text[0]);
                    if (matchIndex >= 0)
                    {
                        this.SetValue(ComboBox.SelectedIndexProperty, matchIndex);
                        return;
                    }
                    else
                    {
                        matchIndex = coll.StartWith(this.SelectedIndex + 1, e.Text[0]);
                        if (matchIndex >= 0)
                        {
                            this.SetValue(ComboBox.SelectedIndexProperty, matchIndex);
                            return;
                        }
                    }
                }
            }
            else
            {
                // With no selection, typed text goes to the base ComboBox.
                base.OnTextInput(e);
            }
        }

        /// <summary>
        /// Override evento sul click del mouse.
        /// </summary>
        /// <param name="e">MouseButtonEventArgs.</param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (IsReadOnly || !IsEnabled)
            {
                e.Handled = true;
                // A read-only combo still takes focus on click, so the copy shortcuts in
                // OnPreviewKeyDown can reach it. The press itself never opens the list.
                this.Focus();
                return;
            }

            if (Hosted && !IsDropDownOpen && this.HostParent is ESGrid)
            {
                // The button state is copied first because the callback may run after this event
                // has finished.
                MouseButtonState leftButtonState = e.LeftButton;
                HostBeforeDataEdit((proceed) =>
                {
                    if (proceed && leftButtonState == MouseButtonState.Pressed)
                    {
                        DispatcherExt.SafeInvoke(
                           this.Dispatcher,
                         () =>
                         {
                             this.IsDropDownOpen = !this.IsDropDownOpen;
                         }, CancellationToken);
                    }
                });

                // Marking the event handled stops the base ComboBox from toggling as well. The
                // toggle happens only in the callback, after the grid has agreed.
                e.Handled = true;
            }

            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// Gestione evento quando l'oggetto di base si inizializza.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            // These are the markup values, since the constructor cleared all three to null.
            mXamlBackground = this.Background;
            mXamlForeground = this.Foreground;
            mXamlBorderBrush = this.BorderBrush;
            mXamlDescriptionForeground = this.DescriptionForeground;

            base.OnInitialized(e);

            // Recorded after base initialization so it reflects IsReadOnly as set in markup. The
            // coerce keeps a combo without a descriptor locked while this is true.
            XAMLIsReadOnly = IsReadOnly;

            if (!string.IsNullOrEmpty(LicenseGroup) && !WpfUtility.IsDesignMode(this))
            {
                WpfUtility.CheckLicenseGroup(this, LicenseGroup);
            }

            if (!DebugSettings.IgnoreDebugAlert)
            {
                // The markup checks run unless debug alerts are ignored.
                CheckBindingProperties();
            }

            InitResources();

            if (this.ItemContainerStyle == null)
            {
                // When no container style is set, the one from resources is used. The false
                // argument is passed as it stands.
                this.ItemContainerStyle = WpfUtility.SafeFindResource<Style>(this, "ESComboBox.ItemContainerStyle", false);
            }
        }

        /// <summary>
        /// Gestisce i vari controlli per gli errori di collegamento
        /// </summary>
        private void CheckBindingProperties()
        {
            // Only a bound descriptor is checked. The descriptor owns read-only and required, so
            // markup values for them conflict and are recorded as errors.
            if (BindingOperations.GetBinding(this, ESComboBox.ControlDescriptorProperty) != null)
            {
                if (XAMLIsReadOnly)
                {
                    mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Error, this.Description));
                }

                if (IsRequired)
                {
                    mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsRequired che ControlDescriptor assegnate", -1, MessageType.Error, this.Description));
                }

                OnCheckBindingProperties();
            }
        }

        /// <summary>
        /// Called when [check binding properties].
        /// </summary>
        protected virtual void OnCheckBindingProperties()
        {
        }

        /// <summary>
        /// Inizializzo le proprietà di default
        /// </summary>
        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        /// <summary>
        /// Chiamato ad ogni applicazione del template associato ai nostri componenti
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Parts missing from a template leave these fields null.
            mDescriptionElement = this.Template.FindName("DescriptionElement", this) as System.Windows.Controls.TextBlock;
            mPartItemsPresenter = this.Template.FindName("PART_ItemsPresenter", this) as System.Windows.Controls.Panel;
            mPartPopup = this.Template.FindName("PART_Popup", this) as System.Windows.Controls.Primitives.Popup;
            mHelpElement = this.Template.FindName("HelpElement", this) as ToolTipPlaceholder;
            mPartBorder = this.Template.FindName("PART_Border", this) as Core.Border;
            mErrorPath = this.Template.FindName("ErrorElement", this) as System.Windows.Shapes.Path;
            mPartPopupBorder = this.Template.FindName("PART_PopupBorder", this) as System.Windows.Controls.Border;
            mPartDropDownButton = this.Template.FindName("PART_DropDownButton", this) as Pellarex.EstroAF.WPF.Core.InnerToggleButton;
            mPopupScrollViewer = Template.FindName("PART_ScrollViewer", this) as Pellarex.EstroAF.WPF.Core.ScrollViewer;
            mContentPresenter = this.Template.FindName("ContentPresenter", this) as System.Windows.Controls.ContentPresenter;

            base.OnApplyTemplate();

            EnsureDescription();

            EnsureVisualState();

            if (!WpfUtility.IsDesignMode(this))
            {
                // When hosted, the host grid receives the commands instead of the combo.
                if (!this.Hosted)
                {
                    WpfUtility.InitCommandReceiver(this, mBehaviour);
                }
                else
                {
                    WpfUtility.InitCommandReceiver(HostParent, mBehaviour);
                }

                // From here on CancellationToken comes from the container settings, so the border
                // and later dispatcher calls share it.
                mContainerSettings = mBehaviour.GetContainerSettings();

                if (mErrorPath != null)
                {
                    mErrorPath.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(mErrorPath_PreviewMouseDown);
                    EnsureErrorVisibility();
                }

                if (mPartBorder != null)
                {
                    mPartBorder.CancellationToken = CancellationToken;
                    mPartBorder.EnsureVisualState();
                    mPartBorder.Hosted = this.Hosted;
                    mPartBorder.IsEnabled = mIsErrorBoxEnabled;
                }

                if (mPartDropDownButton != null)
                {
                    mPartDropDownButton.Checked += new RoutedEventHandler(mPartDropDownButton_CheckedOrUnchecked);
                    mPartDropDownButton.Unchecked += new RoutedEventHandler(mPartDropDownButton_CheckedOrUnchecked);
                    mPartDropDownButton.ParentFocusableElement = this;
                }

                if (mPartPopup != null)
                {
                    mPartPopup.Closed += new EventHandler(mPopup_Closed);
                }

				// Per risolvere il problema dell'aggiornamento del tooltip
				if (!string.IsNullOrEmpty(mPendingTooltip))
				{
					// Assigning ToolTip again reruns the coerce now that the help element exists.
					ToolTip = mPendingTooltip;
					mPendingTooltip = string.Empty;
				}
            }

            if (!string.IsNullOrEmpty(EnumName) && !WpfUtility.IsDesignMode(this))
            {
                // EnumName replaces any ItemsSource with entries built from the named enum.
                List<EnumEntry> enums = EnumHelper.GetEnums(EnumName);
                EnumCollection<ComboItem> collection = new EnumCollection<ComboItem>();
                foreach (var item in enums)
                {
                    collection.Add(new ComboItem() { Text = item.Text, Value = item.Value });
                }

                this.ItemsSource = collection;

                if (IsEnabled)
                {
                    // A combo with no entries is disabled. An already disabled combo stays
                    // disabled, and a non-empty list never re-enables it.
                    this.IsEnabled = collection.Count > 0;
                }
            }
		}

        /// <summary>
        /// Gestisce l'evento di cambiamento di selezione sul pulsante dropdown.
        /// </summary>
        /// <param name="sender">Mittente.</param>
        /// <param name="e">Dati.</param>
        private void mPartDropDownButton_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            DropDownToggle_IsCheckedChanged();
        }

        /// <summary>
        /// Sincronizzo gli eventi.
        /// </summary>
        private void DropDownToggle_IsCheckedChanged()
        {
            mPartDropDownButton.IsEnabled = false;
            // EnsureIsDropDownOpened runs as part of the IsDropDownOpen change and sets IsChecked
            // to the value it already has, so no second Checked or Unchecked follows. A null
            // IsChecked counts as closed.
            if (mPartDropDownButton.IsChecked.HasValue)
            {
                if (mPartDropDownButton.IsChecked.Value)
                {
                    this.IsDropDownOpen = true;
                }
                else
                {
                    this.IsDropDownOpen = false;
                }
            }
            else
            {
                this.IsDropDownOpen = false;
            }

            mPartDropDownButton.IsEnabled = true;
        }

        /// <summary>
        /// Permette di mostrare l'errore relativo al valore inserito.
        /// </summary>
        /// <param name="sender">Oggetto Mittente.</param>
        /// <param name="e">Dati allegati all'evento.</param>
        private void mErrorPath_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (mIsErrorBoxEnabled)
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
        }

        /// <summary>
        /// Gestisco la chiusura del Popup.
        /// </summary>
        /// <param name="sender">Oggetto Mittente.</param>
        /// <param name="e">Dati allegati all'evento.</param>
        private void mPopup_Closed(object sender, EventArgs e)
        {
            if (Hosted)
            {
                var grid = HostParent as ESGrid;
                if (grid != null && grid.CurrentCell != null)
                {
                    if (!grid.IsDesignModeActive)
                    {
                        grid.CurrentCell.IsEditing = false;
                        // Background priority lets the popup finish closing and the selection
                        // settle before the grid moves to the next cell. Editing ends only outside
                        // the grid's design mode.
                        DispatcherExt.SafeBeginInvoke(this.Dispatcher, new Action(grid.GoToNextCell), System.Windows.Threading.DispatcherPriority.Background, CancellationToken);
                    }
                }
            }
        }

        /// <summary>
        /// Chiamato per cambiare lo stile.
        /// </summary>
        private void EnsureVisualState()
        {
            // Before initialization the markup brushes have not been captured, so the theme
            // fallbacks cannot be chosen yet. Later focus, enable and template events repaint.
            if (!this.IsInitialized)
            {
                return;
            }

            bool isDesignMode = WpfUtility.IsDesignMode(this);

            if (!isDesignMode)
            {
                if (mPartBorder != null)
                {
                    // The border's minimum height follows the theme's content height, and the
                    // content presenter below gets the same value.
                    mPartBorder.MinHeight = ControlTheme.ThemedResources.ContentHeight;

                    if (this.IsKeyboardFocusWithin)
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
                    else
                    {
                        if (IsReadOnly)
                        {
                            mPartBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                            mPartBorder.Background = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
                        }
                        else
                        {
                            mPartBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                            mPartBorder.Background = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
                        }
                    }

                    ITrustedSetterDescriptor descriptor = this.ControlDescriptor;
                    if (descriptor != null)
                    {
                        // The descriptor's back colour is applied last, so it wins over both the
                        // theme and the markup brush. The string must be one BrushConverter
                        // accepts, such as a colour name or "#FF336699".
                        var color = descriptor.Get("Script@BackColor") as string;
                        if (color != null && color != String.Empty)
                        {
                            var converter = new System.Windows.Media.BrushConverter();
                            mPartBorder.Background = (Brush)converter.ConvertFromString(color);
                        }
                    }
                }

                if (mPartPopupBorder != null)
                {
                    mPartPopupBorder.Background = ControlTheme.ThemedResources.ControlBackground;
                    mPartPopupBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                }

                if (mErrorPath != null)
                {
                    mErrorPath.Fill = ControlTheme.ThemedResources.ControlErrorBrush;
                }
            }
            else
            {
                if (mPartBorder != null)
                {
                    mPartBorder.MinHeight = 18;
                    mPartBorder.BorderBrush = mXamlBorderBrush ?? Brushes.Gray;
                    mPartBorder.Background = mXamlBackground ?? Brushes.White;
                }
            }

            // A disabled combo drops to 40% opacity and hides its content and button. Hidden,
            // unlike Collapsed, keeps their space, so the layout does not shift.
            this.Opacity = this.IsEnabled ? 1 : 0.4;

            if (mContentPresenter != null)
            {
                mContentPresenter.MinHeight = ControlTheme.ThemedResources.ContentHeight;
                mContentPresenter.Visibility = this.IsEnabled ? Visibility.Visible : Visibility.Hidden;
            }

            if (mPartDropDownButton != null)
            {
                mPartDropDownButton.Visibility = this.IsEnabled ? Visibility.Visible : Visibility.Hidden;
            }

            EnsureForeground();

            OnEnsureVisualState();
        }

        /// <summary>
        /// Called when [control descriptor changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnControlDescriptorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var combo = (ESComboBox)d;
            // A new descriptor is applied only once data binding is initialized. That flag
            // defaults to true, so this happens at once unless the host clears it.
            if (e.NewValue != null && combo.mIsDataBindingInitialized)
            {
                combo.EnsureControlDescriptor();
            }

            if (e.OldValue != null)
            {
                // When the descriptor is replaced or removed, the handlers attached to the old one
                // in EnsureControlDescriptor are detached. The design-mode guard matches the one
                // used when attaching.
                var dec = e.OldValue as ControlDescriptor;
                dec.PropertyChanged -= combo.ESComboBox_ControlDescriptor_PropertyChanged;
                var ecd = e.OldValue as EnumControlDescriptorBase<ComboItem>;
                if (ecd != null && !WpfUtility.IsDesignMode(combo))
                {
                    ecd.ReadonlyValues.ListChanged -= combo.Hidden_Readonly_ListChanged;
                    ecd.HiddenValues.ListChanged -= combo.Hidden_Readonly_ListChanged;
                }
            }
        }

        /// <summary>
        /// Gets or sets the control descriptor
        /// </summary>
        private void EnsureControlDescriptor()
        {
            if (this.ControlDescriptor != null && mIsDataBindingInitialized)
            {
                // The descriptor drives IsLocked, which sets IsReadOnly. While a descriptor is
                // set, the coerce ignores any other IsReadOnly request.
                this.IsLocked = this.ControlDescriptor.IsReadOnly;

                ITrustedSetterDescriptor cd = this.ControlDescriptor;
                {
                    var description = cd.Get("Script@Description") as string;
                    if (description != null)
                    {
                        this.Description = description;
                    }

                    var value = cd.Get("Script@IsVisible");
                    if (value is bool)
                    {
                        bool bValue = (bool)value;
                        // Only a false Script@IsVisible is applied, and it disables the control. A
                        // true value leaves IsEnabled as it is. After disabling, the license group
                        // is checked again.
                        if (!bValue)
                        {
                            this.IsEnabled = bValue;
                            if (!string.IsNullOrEmpty(LicenseGroup))
                            {
                                WpfUtility.CheckLicenseGroup(this, LicenseGroup);
                            }
                        }
                    }

                    // A colour string being present triggers a repaint. The colour itself is read
                    // inside EnsureForeground and EnsureVisualState.
                    if (cd.Get("Script@ForeColor") as string != null)
                    {
                        EnsureForeground();
                    }

                    if (cd.Get("Script@BackColor") as string != null)
                    {
                        EnsureVisualState();
                    }
                }

                // These handlers are detached in OnControlDescriptorChanged when the descriptor is
                // replaced or removed, and again in Dispose.
                this.ControlDescriptor.PropertyChanged -= ESComboBox_ControlDescriptor_PropertyChanged;
                this.ControlDescriptor.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ESComboBox_ControlDescriptor_PropertyChanged);
                var ecd = this.ControlDescriptor as EnumControlDescriptorBase<ComboItem>;
                if (ecd != null && !WpfUtility.IsDesignMode(this))
                {
                    ecd.ReadonlyValues.ListChanged -= Hidden_Readonly_ListChanged;
                    ecd.HiddenValues.ListChanged -= Hidden_Readonly_ListChanged;
                    ecd.ReadonlyValues.ListChanged += new EventHandler<ListChangedEventArg<string>>(Hidden_Readonly_ListChanged);
                    ecd.HiddenValues.ListChanged += new EventHandler<ListChangedEventArg<string>>(Hidden_Readonly_ListChanged);
                    EnsureHiddenValues();
                    EnsureReadonlyValues();
                }
            }
        }

        /// <summary>
        /// Gestisce l'evento util per l'aggiornamento dei controlli che hanno proprietà che possono cambiare direttamente nel controldescriptor collegato
        /// </summary>
        /// <param name="sender">Mittente.</param>
        /// <param name="e">Dati evento.</param>
        private void ESComboBox_ControlDescriptor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is ControlDescriptor)
            {
                // Descriptor changes are applied at Background priority on the UI thread. The
                // descriptor is read again at that point and may have been removed in between,
                // hence the null check.
                DispatcherExt.SafeBeginInvoke(
                  this.Dispatcher,
                delegate ()
                {
                    if (this.ControlDescriptor != null)
                    {
                        switch (e.PropertyName)
                        {
                            case "IsReadOnly":
                                this.IsLocked = this.ControlDescriptor.IsReadOnly;
                                break;

                            case "Script@Description":
                                this.Description = (string)((ITrustedSetterDescriptor)this.ControlDescriptor).Get("Script@Description");
                                break;

                            case "Script@IsVisible":
                                // Unlike the first apply, a true value re-enables the control
                                // here. The stored value must be a bool.
                                this.IsEnabled = (bool)((ITrustedSetterDescriptor)this.ControlDescriptor).Get("Script@IsVisible");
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
                        }
                    }
                },
                     System.Windows.Threading.DispatcherPriority.Background, CancellationToken);
            }
        }

        /// <summary>
        /// Gestisco l'aggiornamento degli stati di Visualizzazione e RO
        /// </summary>
        /// <param name="sender">Mittente.</param>
        /// <param name="e">Dati evento.</param>
        private void Hidden_Readonly_ListChanged(object sender, ListChangedEventArg<string> e)
        {
            string id = e.Item;
            var coll = this.ItemsSource as EnumCollection<ComboItem>;
            if (coll == null)
            {
                return;
            }

            // Ids are matched exactly, and an id with no matching item does nothing.
            ComboItem ci = coll.FirstOrDefault(a => a.Id == id);
            if (ci != null)
            {
                switch (e.State)
                {
                    case ItemState.Deleted:
                        ((IEnumItem)ci).Set("IsVisible", false);
                        break;
                    case ItemState.Added:
                        ((IEnumItem)ci).Set("IsVisible", true);
                        break;
                }

                DispatcherExt.SafeInvoke(this.Dispatcher, delegate ()
                {
                    Action<ComboItem> innerHiddenChanged = (cboItem) =>
                    {
                        {
                            ComboBoxItem container = this.ItemContainerGenerator.ContainerFromItem(cboItem) as ComboBoxItem;
                            switch (e.State)
                            {
                                case ItemState.Deleted:
                                    if (container != null)
                                    {
                                        container.Visibility = System.Windows.Visibility.Collapsed;
                                    }

                                    break;

                                case ItemState.Added:
                                    if (container != null)
                                    {
                                        container.Visibility = Visibility.Visible;
                                    }

                                    break;
                            }
                        }
                    };

                    // If containers do not exist yet, a one-shot handler waits for
                    // ContainersGenerated, detaches itself and then applies the visibility.
                    // Otherwise the visibility is applied at once. A container that was not
                    // realised (null) is left alone.
                    if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.NotStarted)
                    {
                        EventHandler innerItemContainerGenerator_StatusChanged = null;
                        innerItemContainerGenerator_StatusChanged = delegate(object obj, EventArgs ev)
                        {
                            if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                            {
                                this.ItemContainerGenerator.StatusChanged -= innerItemContainerGenerator_StatusChanged;
                                innerHiddenChanged(ci);
                            }
                        };
                        this.ItemContainerGenerator.StatusChanged += innerItemContainerGenerator_StatusChanged;
                    }
                    else
                    {
                        innerHiddenChanged(ci);
                    }
                },
                  CancellationToken);
            }
        }

        /// <summary>
        /// Eventi che indicano la modifica dei valori di binding all'interno del controllo.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Routine interna per la generazione dell'evento di cambio proprietà
        /// </summary>
        /// <param name="propertyName">Nome della proprietà il cui valore è cambiato.</param>
        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Rimappo evento got
        /// </summary>
        /// <param name="e">Dati evento relativi alla routed dell'evento.</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            EnsureVisualState();
            ShowErrorMessage();
        }

        /// <summary>
        /// Mostro il messaggio di errore
        /// </summary>
        private void ShowErrorMessage()
        {
            if (!string.IsNullOrEmpty(ErrorMessage) && mPartBorder != null)
            {
                mPartBorder.ShowError();
            }
        }

        /// <summary>
        /// Nascondo il messaggio di errore
        /// </summary>
        private void HideErrorMessage()
        {
            if (mPartBorder != null)
            {
                mPartBorder.HideError();
            }
        }

        /// <summary>
        /// Override del comportamento quando l'utente perde il fuoco.
        /// </summary>
        /// <param name="e">Parametri dell'evento.</param>
        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // With the list closed, when focus would leave a ComboBoxItem for anything other than
            // this combo, handling the preview event cancels the move.
            if (!IsDropDownOpen && e.OldFocus is ComboBoxItem)
            {
                var ctrl = e.NewFocus as ESComboBox;
                if (ctrl == null || this != ctrl)
                {
                    e.Handled = true;
                }
            }

            base.OnPreviewLostKeyboardFocus(e);
            // The error popup is hidden on every attempt to leave, including cancelled ones.
            HideErrorMessage();
        }

        /// <summary>
        /// Impostazioni di default al gotfocus
        /// </summary>
        /// <param name="e">Dati evento.</param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            EnsureVisualState();
        }

        /// <summary>
        /// Push down sul componente.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (Hosted)
            {
                // Hosted combos leave Left and Right to the grid and skip base handling.
                if (e.Key == Key.Left || e.Key == Key.Right)
                {
                    return;
                }
            }

            EnumCollection<ComboItem> collection = this.ItemsSource as EnumCollection<ComboItem>;
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                int currentIndex = this.SelectedIndex;
                int nextIndex = -1;

                e.Handled = true;

                // The edge test uses the full-collection index, so Up on the first item and Down
                // on the last do nothing. Without an EnumCollection, Up and Down are swallowed and
                // the selection does not move.
                if ((currentIndex <= 0 && e.Key == Key.Up) || (currentIndex == this.Items.Count - 1 && e.Key == Key.Down))
                {
                    return;
                }

                if (collection != null)
                {
                    List<ComboItem> visibleColl = collection.GetVisibleList();
                    currentIndex = visibleColl.IndexOf(this.SelectedItem as ComboItem);
                    if (e.Key == Key.Up)
                    {
                        nextIndex = currentIndex - 1;
                    }

                    if (e.Key == Key.Down)
                    {
                        nextIndex = currentIndex + 1;
                    }

                    if (nextIndex >= 0 && nextIndex < visibleColl.Count)
                    {
                        // The step is taken in the visible list and then mapped back to the full
                        // collection. For example, with items A, B (hidden) and C and A selected,
                        // the visible list is A, C, so Down picks C at full index 2.
                        nextIndex = collection.ToList().IndexOf(visibleColl[nextIndex]);
                        // Selection is made through IsSelected, and ReceiveWeakEvent turns it into
                        // SelectedItem.
                        collection.ElementAt(nextIndex).IsSelected = true;
                        return;
                    }
                }

                return;
            }
            else if (collection != null && (Keyboard.Modifiers == ModifierKeys.None) && ((e.Key >= Key.A && e.Key <= Key.Z) || (e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)))
            {
                // Only visible items take part in first-character matching.
                var items = collection.Where(a => (a.IsVisible)).Select(b => new { FirstChar = string.IsNullOrEmpty(b.Text) ? string.Empty : Convert.ToString(b.Text[0]), Item = b }).ToList();
                KeyConverter converter = new KeyConverter();
                string keyChar = (string)converter.ConvertTo(e.Key, typeof(string));
                // Number-pad keys convert to names such as NumPad7, so dropping the prefix leaves
                // the digit to compare with an item's first character.
                keyChar = keyChar.Replace("NumPad", "");
                int startIndex = 0;
                if (this.SelectedItem != null)
                {
                    startIndex = collection.ToList().IndexOf((ComboItem)this.SelectedItem) + 1;
                }

                var current = items.Skip(startIndex).FirstOrDefault(a => a.FirstChar == keyChar);
                if (current != null)
                {
                    this.SelectedItem = current.Item;
                    e.Handled = true;
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Gestisce l'evento PreviewMouseWheel sul controllo.
        /// </summary>
        /// <param name="e">Dati per l'evento.</param>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // The wheel changes the value only while the control holds keyboard focus. Otherwise
            // the event is swallowed, and being handled it also does not reach an enclosing scroll
            // viewer.
            if (IsReadOnly || !IsEnabled || !IsKeyboardFocusWithin)
            {
                e.Handled = true;
            }
            else if (Hosted && !IsDropDownOpen)
            {
                // Inside a grid the wheel does nothing until the list is open, so scrolling over
                // cells leaves their values alone.
                e.Handled = true;
            }
            else
            {
                EnumCollection<ComboItem> collection = this.ItemsSource as EnumCollection<ComboItem>;
                ComboItem currentItem = this.SelectedItem as ComboItem;
                if (collection != null && currentItem != null)
                {
                    List<ComboItem> visibleColl = collection.GetVisibleList();
                    // Wheel up (positive Delta, for example 120) moves to the previous visible
                    // item and wheel down to the next. At either end the value stays, with no
                    // wrap-around.
                    int selectedIndex = visibleColl.IndexOf(currentItem) + (Math.Sign(e.Delta) > 0 ? -1 : 1);
                    if (selectedIndex >= 0 && selectedIndex < visibleColl.Count)
                    {
                        this.SelectedItem = visibleColl[selectedIndex];
                    }

                    e.Handled = true;
                }
            }

            base.OnPreviewMouseWheel(e);
        }
        #endregion

        #region Interface Implementations
        /// <summary>
        /// Method to trust set values.
        /// </summary>
        public void RejectChanges()
        {
        }

        /// <summary>
        /// Verifica che combaci il tipo di tasto premuto per visualizzare un popup su un controllo.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>True o False.</returns>
        public bool IsInputKey(Key key)
        {
            // Space and Return count only without modifiers, while list navigation keys always
            // count.
            return ((key == Key.Space || key == Key.Return) && (Keyboard.Modifiers == ModifierKeys.None)) || WpfUtility.ListNavigationKeys.Contains(key);
        }

        /// <summary>
        /// Gets or sets Real Long Name
        /// <remarks>Il vero percorso della proprietà.</remarks>
        /// </summary>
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

        /// <summary>
        /// Gets the control descriptor dependency property
        /// </summary>
        public DependencyProperty ControlDescriptorPropertyName
        {
            get
            {
                return ControlDescriptorProperty;
            }
        }

        /// <summary>
        /// Gets or sets ControlDescriptorName
        /// </summary>
        public string ControlDescriptorName
        {
            get;
            set;
        }

        /// <summary>
        /// Gestisco il ReadOnly visuale
        /// </summary>
        bool IControlBinding.IsReadonly
        {
            get
            {
                return this.IsReadOnly;
            }
        }

        /// <summary>
        /// Impostato dal control host
        /// </summary>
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
        /// Called when [data binding initialized]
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

        /// <summary>
        /// Gets or sets Lista degli errori di binding...
        /// </summary>
        List<MessageItem> IControlBinding.Errors
        {
            get
            {
                return mErrors;
            }
        }

        /// <summary>
        /// Gestisce la violazione del flag isReadOnly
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
                // CoerceValue reruns the IsReadOnly coerce, which ORs in the new override, and the
                // look is then refreshed.
                this.CoerceValue(ComboBox.IsReadOnlyProperty);
                EnsureVisualState();
            }
        }

        /// <summary>
        /// Gestico i controlli che vengono evidenziati in base alla colonna di AdvanceFind_VS che richiede che un campo sia obbligatorio
        /// </summary>
        bool IControlBinding.OverrideIsRequired
        {
            get
            {
                return mOverrideIsRequired;
            }

            set
            {
                // The field is set before IsRequired so that IsRequired's setter ORs in the new
                // override. Clearing the override then lets IsRequired fall back to false.
                mOverrideIsRequired = value;
                if (this.IsRequired != value)
                {
                    this.IsRequired = value;
                }
            }
        }

        /// <summary>
        /// Receives events from the centralized event manager.
        /// </summary>
        /// <param name="managerType">The type of the System.Windows.WeakEventManager calling this method.</param>
        /// <param name="sender">Object that originated the event.</param>
        /// <param name="e">Event data.</param>
        /// <returns>true if the listener handled the event. It is considered an error by the System.Windows.WeakEventManager handling in WPF to register a listener for an event that the listener does not handle. Regardless, the method should return false if it receives an event that it does not recognize or handle.</returns>
        bool System.Windows.IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(System.ComponentModel.PropertyChangedEventManager))
            {
                System.ComponentModel.PropertyChangedEventArgs args = e as System.ComponentModel.PropertyChangedEventArgs;
                if (sender is ComboItem)
                {
                    ComboItem item = sender as ComboItem;
                    ComboBoxItem boxItem = null;
                    // Container lookup and SelectedItem are UI-thread work, so the handler runs
                    // through the dispatcher whichever thread raised the item change.
                    DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                        {
                            if (item != null)
                            {
                                boxItem = this.ItemContainerGenerator.ContainerFromItem(item) as ComboBoxItem;
                            }

                            switch (args.PropertyName)
                            {
                                case "IsVisible":
                                    if (boxItem != null)
                                    {
                                        boxItem.Visibility = item.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                                    }
                                    break;

                                case "IsSelected":
                                    if (item.IsSelected)
                                    {
                                        // Keyboard and wheel navigation select by setting
                                        // IsSelected on an item, and this line turns that into the
                                        // real selection. Assigning the SelectedItem it already
                                        // has raises no further change.
                                        this.SelectedItem = item;
                                    }

                                    break;
                            }
                        }, CancellationToken);
                }
            }

            if (managerType == typeof(StatusChangedEventManager))
            {
                if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    // The ItemsSource coercion admits only EnumCollection<ComboItem>, so the bound
                    // items are ComboItem. This runs each time generation completes, so the
                    // collapsed state is applied again to newly generated containers, which start
                    // visible.
                    foreach (ComboItem item in this.Items)
                    {
                        ComboBoxItem boxItem = this.ItemContainerGenerator.ContainerFromItem(item) as ComboBoxItem;
                        if (boxItem != null)
                        {
                            if (HiddenValues != null && HiddenValues.Contains(item.Id))
                            {
                                ((IEnumItem)item).Set("IsVisible", false);
                            }

                            if (ReadonlyValues != null && ReadonlyValues.Contains(item.Id))
                            {
                                ((IEnumItem)item).Set("IsReadOnly", true);
                            }

                            if (!item.IsVisible)
                            {
                                boxItem.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
            }

            // True is returned for every manager type, including ones not handled above.
            return true;
        }
        #region IDisposable Members

        /// <summary>
        /// Richiesta di dipsose, eseguo tutta una serie di operazioni per permettere di rimuovere
        /// tutti gli elementi presenti nella mia interfaccia.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }
        #endregion
        #endregion

        #region Other Methods
        /// <summary>
        /// distruggo quello che che rimane dell'oggetto
        /// </summary>
        protected virtual void Dispose()
        {
            if (mErrors != null)
            {
                mErrors.Clear();
            }
            // After disposal mErrors is null.
            mErrors = null;

            if (mPartPopup != null)
            {
                mPartPopup.Closed -= mPopup_Closed;
            }
            mPartPopup = null;

            var cm = this.ContextMenu as Pellarex.EstroAF.WPF.Core.ContextMenu;
            if (cm != null)
            {
                cm.Dispose();
            }
            cm = null;

            if (mHelpElement != null)
            {
                mHelpElement.Dispose();
            }
            mHelpElement = null;

            if (mPartDropDownButton != null)
            {
                mPartDropDownButton.Checked -= mPartDropDownButton_CheckedOrUnchecked;
                mPartDropDownButton.Unchecked -= mPartDropDownButton_CheckedOrUnchecked;
            }

            var items = this.ItemsSource as EnumCollection<ComboItem>;
            if (items != null)
            {
                foreach (var entry in items)
                {
                    // This removes every handler on the items and the collection, including those
                    // added by other subscribers.
                    EventHelper.RemoveAllEventHandlers(entry);
                }

                EventHelper.RemoveAllEventHandlers(items);
            }

            if (mBehaviour != null)
            {
                var disposable = (IDisposable)mBehaviour;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            if (this.ControlDescriptor != null)
            {
                this.ControlDescriptor.PropertyChanged -= this.ESComboBox_ControlDescriptor_PropertyChanged;
                var ecd = this.ControlDescriptor as EnumControlDescriptorBase<CheckItem>;
                if (ecd != null)
                {
                    ecd.ReadonlyValues.ListChanged -= this.Hidden_Readonly_ListChanged;
                    ecd.HiddenValues.ListChanged -= this.Hidden_Readonly_ListChanged;
                }

                // Setting the descriptor to null also runs OnControlDescriptorChanged with the old
                // value.
                this.ControlDescriptor = null;
            }

            if (mPartBorder != null)
            {
                mPartBorder.Dispose();
            }
            mPartBorder = null;

            if (mPopupScrollViewer != null)
            {
                mPopupScrollViewer.Dispose();
            }
            mPopupScrollViewer = null;

            // OnDispose runs before bindings are cleared and the template is removed, so overrides
            // still see both.
            OnDispose();

            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            // The template is removed last, after all handlers on its parts have been detached.
            this.Template = null;
        }

        /// <summary>
        /// Called when [dispose].
        /// </summary>
        protected virtual void OnDispose()
        {
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// Property Changed Callback
        /// </summary>
        /// <param name="d">Depndency object tye daa esecutore.</param>
        /// <param name="baseValue">Value.</param>
        /// <returns>Se ok o meno.</returns>
        private static object OnToolTipPropertyCoerce(DependencyObject d, object baseValue)
        {
            ESComboBox control = (ESComboBox)d;
            string newValue = baseValue as string;

			// Per risolvere il problema dell'aggiornamento del tooltip
			if (control.mHelpElement == null)
			{
				// Before the template is applied there is no help element, so the text waits here.
				// OnApplyTemplate assigns ToolTip again, which reruns this coerce with the element
				// present.
				control.mPendingTooltip = newValue;
			}
			else
			{
				control.mHelpElement.ToolTip = newValue;
				if (!string.IsNullOrEmpty(newValue))
				{
					control.mHelpElement.Visibility = Visibility.Visible;
				}
			}

			// Returning null keeps the control's own ToolTip empty, so WPF never shows a standard
			// tooltip on it and the text lives only on the help element. An empty value does not
			// hide a help element that was made visible earlier.
			return null;
        }
        #endregion

        #region IControlBinding
        /// <summary>
        /// Gets or sets the property path
        /// </summary>
        string IControlBinding.PropertyPath { get; set; }

        /// <summary>
        /// Gets the current object
        /// </summary>
        protected IControlBinding iThis { get { return this; } }

        /// <summary>
        /// The EnumName property
        /// </summary>
        public static readonly DependencyProperty EnumNameProperty = DependencyProperty.Register("EnumName", typeof(string), typeof(ESComboBox), new PropertyMetadata(null));

        /// <summary>
        /// Private backing field for Description property
        /// </summary>
        private string mDescription = string.Empty;

        /// <summary>
        /// Error message to show on the control
        /// </summary>
        private string mErrorMessage = string.Empty;

        /// <summary>
        /// Gets or sets the Enum Cross Reference name
        /// </summary>
        public string EnumName
        {
            get { return (string)GetValue(EnumNameProperty); }
            set { SetValue(EnumNameProperty, value); }
        }

        /// <summary>
        /// Indicates whether the Data Binding was initialized
        /// </summary>
        protected bool mIsDataBindingInitialized = true;

        /// <summary>
        /// The DescriptionForeground property.
        /// </summary>
        public static readonly DependencyProperty DescriptionForegroundProperty = DependencyProperty.Register
        (
            "DescriptionForeground",
            typeof(Brush),
            typeof(ESComboBox),
            new UIPropertyMetadata(
                null,
                (o, e) =>
                {
                    (o as ESComboBox).mXamlDescriptionForeground = e.NewValue as Brush;
                    (o as ESComboBox).EnsureForeground();
                })
        );

        /// <summary>
        /// The DescriptionForeground property.
        /// </summary>
        public Brush DescriptionForeground
        {
            get { return (Brush)GetValue(DescriptionForegroundProperty); }
            set { SetValue(DescriptionForegroundProperty, value); }
        }

        /// <summary>
        /// Creates or identifies the element that is used to display the given item.
        /// </summary>
        /// <returns>The element that is used to display the given item.</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Item containers take the focused theme colours as their background and border.
            var containerForItemOverride = base.GetContainerForItemOverride();
            Object itemX = containerForItemOverride as System.Windows.Controls.ComboBoxItem;
            if (itemX != null)
            {
                (itemX as System.Windows.Controls.ComboBoxItem).Background = ControlTheme.ThemedResources.ControlBackgroundFocused;
                (itemX as System.Windows.Controls.ComboBoxItem).BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
            }

            return containerForItemOverride;
        }

        /// <summary>
        /// Called when [is enabled property changed].
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="args">The args.</param>
        private static void OnIsEnabledPropertyChanged(DependencyObject control, DependencyPropertyChangedEventArgs args)
        {
            ((ESComboBox)control).EnsureVisualState();
        }

        /// <summary>
        /// indica che non bisogna mostrare la errorbox.
        /// <remarks>Questo viene usato per esempio nel free search.</remarks>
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
        /// Called when the mouse enters the element.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs mouseEventArgs)
        {
            base.OnMouseEnter(mouseEventArgs);
            this.EnsureVisualState();
        }

        /// <summary>
        /// Tooltip associato a questo controllo
        /// </summary>
        string IControlBinding.ToolTip
        {
            get
            {
                // The call is marshalled synchronously, so other threads can read and write the
                // tooltip. Writes still go through the tooltip coerce.
                return DispatcherExt.SafeInvoke(
                    this.Dispatcher,
                  () =>
                  {
                      return this.ToolTip as string;
                  }, CancellationToken);
            }

            set
            {
                DispatcherExt.SafeInvoke(
                   this.Dispatcher,
                  () =>
                  {
                      this.ToolTip = value;
                  }, CancellationToken);
            }
        }

        /// <summary>
        /// Called to update the source when the user invokes the command.
        /// </summary>
        /// <param name="element">The element container.</param>
        /// <param name="item">The item.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The foreground is set after base preparation so the base step does not overwrite it.
            base.PrepareContainerForItemOverride(element, item);

            Object itemX = element as System.Windows.Controls.ComboBoxItem;
            if (itemX != null)
            {
                (itemX as System.Windows.Controls.ComboBoxItem).Foreground = ControlTheme.ThemedResources.FontColor;
            }
        }
        #endregion

        #region Properties for Design Mode
        /// <summary>
        /// Serve in modalità struttura per visualizzare il campo associato a questa combo, il valore preservato di if.is_extension in modalità Struttura
        /// <remarks>Property Viewer nel caso di modalità struttura.</remarks>
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Field { get; set; }

        /// <summary>
        /// Field binding —
        /// <remarks>Imposta la proprietà (come binding) da usare al posto del DataValue.</remarks>
        /// </summary>
        private string mProperty;

        /// <summary>
        /// Gets or sets the property name, not used when entity name contains aliases.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Property
        {
            get
            {
                return mProperty;
            }

            set
            {
                if (mProperty != value)
                {
                    mProperty = value;
                    if (!WpfUtility.IsDesignMode(this))
                    {
                        // Paths are relative to the DataContext. Property "Status" alone binds
                        // "Entity.Status", and with Slave "Header" it binds
                        // "Entity.Header.Status".
                        if (string.IsNullOrEmpty(Slave))
                        {
							// Erroneamente usavo il this.DataContext del controllo
							// invece non funzionava in caso di Routeableview, perchè ha un DataCOntext null
							// la soluzione, meno funzionale, è di usare il "Path" del DataValue.
                            this.SetBinding(((IControlBinding)this).DataPropertyName, new Binding("Entity." + mProperty));
                        }
                        else
                        {
                            this.SetBinding(((IControlBinding)this).DataPropertyName, new Binding("Entity." + mSlave + "." + mProperty));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the slave node.
        /// </summary>
        private string mSlave { get; set; }

        /// <summary>
        /// Serve in modalità struttura per visualizzare il master associato a questo controllo
        /// <remarks>Property Viewer nel caso di modalità struttura.</remarks>
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string Slave
        {
            get
            {
                return mSlave;
            }

            set
            {
                if (mSlave != value)
                {
                    mSlave = value;
                    if (!WpfUtility.IsDesignMode(this))
                    {
                        if (!string.IsNullOrEmpty(mProperty))
                        {
                            // Setting Slave after Property rebinds to the same combined path, so
                            // the order in which the two are set does not matter.
                            this.SetBinding(((IControlBinding)this).DataPropertyName, new Binding("Entity." + mSlave + "." + mProperty));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Indica il tipo di esigenza per la rappresentazione grafica del db in modalità struttura.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Pellarex.EstroAF.WPF.Core.Designer.IsExtensionDesignEnum IsExtension { get; set; }

        /// <summary>
        /// Permette di ottenere le proprietà design disponibili in modalità struttura.
        /// </summary>
        /// <returns>Proprietà modalità struttura.</returns>
        List<string> IControlDesign.GetDesignProperties()
        {
            if (Pellarex.EstroAF.Designer.EstroAFDesignerContext.Current.IsEditorSDK)
            {
                // The list of editable properties depends on whether the designer runs as the SDK
                // editor.
                return new List<string>(new string[] { "Property", "Height", "Width", "Description", "ControlDescriptorName", "EnumName", "Margin", "HorizontalAlignment", "VerticalAlignment", "Slave" });
            }

            return new List<string>(new string[] { "Field", "Height", "Width", "Description", "ControlDescriptorName", "EnumName", "IsExtension", "Margin", "HorizontalAlignment", "VerticalAlignment", "Slave" });
        }
        #endregion
    }
}
