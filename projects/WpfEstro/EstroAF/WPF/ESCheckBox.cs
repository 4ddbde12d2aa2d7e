/*
 * Provides a WPF check box whose boolean DataValue stays in step with IsChecked, with read-only,
 * required, error and themed visual state added on top. Values arrive through the two-way
 * DataValue property or a CheckItem DataContext. OnChecked and OnUnchecked write user changes back
 * to DataValue. Once data binding is marked initialized, a ControlDescriptor pushes lock,
 * description, enabled and colour settings and is then watched for changes. Template parts are
 * cached in OnApplyTemplate, and the Ensure* methods that use them do nothing while those parts
 * are null, so OnApplyTemplate repeats those methods. Inside an ESGrid, keyboard and mouse toggles
 * first go through the current cell's BeforeDataEdit callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using System.Windows.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.Core.Designer;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF
{
	/// <summary>
	/// Check box that also serves as a binding target, a disposable, a property-change source and a
	/// design-time control; the overridden dependency metadata in the static constructor changes
	/// how the inherited CheckBox properties behave.
	/// </summary>
	public class ESCheckBox : CheckBox, IControlBinding, IDisposable, INotifyPropertyChanged, IControlDesign
	{
		#region Variables
		/// <summary>
		/// Reported to binding code through the read-only UpdateSourceTrigger property; nothing in
		/// this class changes it.
		/// </summary>
		UpdateSourceTrigger mUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
		/// <summary>
		/// Set to a TempTableIsSelectedConverter in the constructor; it can be replaced through the
		/// Converter property.
		/// </summary>
		protected IValueConverter mConverter;
		Pellarex.EstroAF.WPF.Core.Border mPartBd;
		/// <summary>
		/// Brushes taken in OnInitialized, before InitResources overwrites DescriptionForeground.
		/// Each is used as an explicit override with a fallback to the themed resource through ??.
		/// </summary>
		Brush mXamlForeground;
		Brush mXamlBackground;
		Brush mXamlBorderBrush;
		/// <summary>
		/// Template parts found by name in OnApplyTemplate; any of them may stay null if the
		/// template lacks that name.
		/// </summary>
		System.Windows.Shapes.Path mCheckedIcon;
		Rectangle mUndeterminatedElement;
		Rectangle mBackgroundElement;
		/// <summary>
		/// Filled from the behaviour in OnApplyTemplate; until then the CancellationToken property
		/// returns CancellationToken.None.
		/// </summary>
		protected ContainerSettings mContainerSettings;
		protected List<MessageItem> mErrors;

		/// <summary>
		/// Holds the IsReadOnly value present at OnInitialized, that is the markup setting. It
		/// stays ORed into the lock while no ControlDescriptor is assigned.
		/// </summary>
		protected bool XAMLIsReadOnly { get; set; }

		protected CancellationToken CancellationToken
		{
			get
			{
				if (mContainerSettings != null) return mContainerSettings.CancellationToken;
				return CancellationToken.None;
			}
		}

		private Control mHostParent;
		protected string mDataField = "";
		private bool mIsReadOnly;
		private bool mIsRequired;
		/// <summary>
		/// Identifica la proprietà che contiene il ControlDescriptor associato al controllo.
		/// </summary>
		public static readonly DependencyProperty ControlDescriptorProperty;

		/// <summary>
		/// Lock state driven by data binding (descriptor or CheckItem). It is one of the inputs
		/// that IsReadOnly combines.
		/// </summary>
		private bool mIsLocked;

		private bool mIsBrowsing;

		/// <summary>
		/// Target property for bindings built by Property and Slave and for UpdateSource in
		/// Validate; it defaults to DataValueProperty.
		/// </summary>
		protected DependencyProperty mPropertyName = DataValueProperty;
		#endregion
		public static readonly DependencyProperty DataValueProperty;
		public static readonly DependencyProperty DescriptionForegroundProperty;

		/// <summary>
		/// Command receiver registered in OnApplyTemplate and the source of mContainerSettings.
		/// </summary>
		private BooleanBehaviour mBehaviour = new BooleanBehaviour();
		private string mLicenseGroup;
		protected object mConverterParameter;
		private string mRealBindingName;
		protected bool mIsDataBindingInitialized;
		/// <summary>
		/// Override flags set through the explicit IControlBinding members and ORed into the
		/// effective read-only and required values.
		/// </summary>
		private bool mOverrideIsReadOnly;
		private bool mOverrideIsRequired;
		private string mErrorMessage = string.Empty;
		private string mDescription = string.Empty;
		protected ToolTipPlaceholder mHelpElement;
		protected System.Windows.Controls.ContentPresenter mPartContent;
        private string mProperty;
        /// <summary>
        /// Tooltip text held by the ToolTip coercion when HelpElement does not exist yet;
        /// OnApplyTemplate applies it and then clears it.
        /// </summary>
        private string mPendingTooltip = string.Empty;

		static ESCheckBox()
		{
			ControlDescriptorProperty = DependencyProperty.Register("ControlDescriptor", typeof(ControlDescriptor), typeof(ESCheckBox), new FrameworkPropertyMetadata(null, OnControlDescriptorChanged));
			// DataValue binds two-way by default, so a plain Binding in markup writes user toggles
			// back to the source.
			DataValueProperty = DependencyProperty.Register("DataValue", typeof(bool), typeof(ESCheckBox), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDataValuePropertyChanged));

			DescriptionForegroundProperty = DependencyProperty.Register("DescriptionForeground", typeof(Brush), typeof(ESCheckBox), new FrameworkPropertyMetadata(null, OnDescriptionForegroundPropertyChanged));
			Type ownerType = typeof(ESCheckBox);
			DefaultStyleKeyProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(ownerType));
			// The coercion callback always returns false, so IsThreeState is kept false through
			// the property system.
			IsThreeStateProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(false, null, OnThreeStatePropertyCoerce));
			// Content is redirected into Description by OnContentPropertyChanged, so the text ends
			// up on PART_Content.
			ContentProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnContentPropertyChanged));
			IsEnabledProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(IsEnabledProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.None, OnIsEnabledPropertyChanged));
			// ToolTip values are coerced away from the control itself and shown on the help
			// element instead; see OnToolTipPropertyCoerce.
			ToolTipProperty.OverrideMetadata(ownerType, new FrameworkPropertyMetadata(ToolTipProperty.DefaultMetadata.DefaultValue, null, OnToolTipPropertyCoerce));
		}
		#region Constructors
		public ESCheckBox() 
		{
			mErrors = new List<MessageItem>();
			mBehaviour.DataBool = false;
			mConverter = new TempTableIsSelectedConverter();
			//Inizializzo a null per recuperare i Resources.
			this.Background = null;
			this.BorderBrush = null;
			this.Foreground = null;
		}
		#endregion
		#region Proprietà di dipendenza
		/// <summary>
		/// È impostato a true se il controllo è ospitato un contenitore (grid, filterBar o Crosstab)
		/// </summary>
		public bool Hosted { get { return HostParent != null; } }
		/// <summary>
		/// È impostato con il riferimento al contenitore di riferimento (grid, filterBar o Crosstab).
		/// </summary>
		internal Control HostParent
		{
			get { return mHostParent; }
			set { mHostParent = value; }
		}
		/// <summary>
		/// Se true il controllo è supportato anche all'interno della filterdi una griglia
		/// </summary>
		internal bool InsideFilterBar { get; set; }
		/// <summary>
		/// Indica se la casella di controllo è a sola lettura
		/// </summary>
		public bool IsReadOnly
		{
			get { return mIsReadOnly; }
			set
			{
				// Copied into a local because the dispatched lambda reassigns it with the combined
				// value.
				bool readonlyValue = value;
				this.Dispatcher.SafeInvoke(() =>
				{
					//pScript has priority over XAML Settings insert at 06/2019
					if (this.ControlDescriptor == null) IsLocked = readonlyValue || XAMLIsReadOnly;
					// The effective value ORs lock, browsing and the override. Setting false while
					// IsBrowsing is true still leaves the control read-only.
					readonlyValue = IsLocked || IsBrowsing || iThis.OverrideIsReadOnly;
					mIsReadOnly = readonlyValue;
					EnsureForeground();
				}, CancellationToken);

			}
		}
		/// <summary>
		/// Indica se l'utente DEVE inserire un valore
		/// </summary>
		public bool IsRequired
		{
			get { return mIsRequired; }
			set
			{
				if (mIsRequired != value)
				{
					// The required flag also ORs in the override, so the override keeps the field
					// required even when false is assigned.
					mIsRequired = value || iThis.OverrideIsRequired;
					EnsureIsRequired();
				}
			}
		}
        private void EnsureIsRequired()
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                // Required fields are shown by making the label bold; nothing else in this class
                // enforces that a value is entered.
                FontWeight fontWeight = FontWeights.Normal;
                if (IsRequired)
                    fontWeight = FontWeights.Bold;
                FontWeight = fontWeight;
            }, CancellationToken);
        }
		/// <summary>
		/// Copia informazioni sul controllo.
		/// </summary>
		public ControlDescriptor ControlDescriptor
		{
			get { return (ControlDescriptor)GetValue(ControlDescriptorProperty); }
			set { SetValue(ControlDescriptorProperty, value); }
		}
		public string AutoProperty { get; set; }
		/// <summary>
		/// Indica se il controllo è bloccato. Questa proprietà ha un significato diverso da
		/// IsReadOnly perché in IsReadOnly può rimanere permanentemente bloccato, mentre IsLocked
		/// rappresenta lo stato controllato da un controllo dataBinding.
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
		/// Indica se la casella di controllo è in fase di navigazione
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
					EnsureForeground();
				}
			}
		}

		private void EnsureForeground()
		{
			this.Dispatcher.SafeInvoke(() =>
			{
				// Returns early until the template has supplied PART_Content; OnApplyTemplate
				// calls EnsureVisualState, which reaches this method again.
				if (mPartContent == null) return;
				if (WpfUtility.IsDesignMode(this))
				{
					System.Windows.Documents.TextElement.SetForeground(mPartContent, Brushes.Black);
					return;
				}
				// Precedence is: the markup foreground if one was captured, otherwise
				// DescriptionForeground, and a non-empty script colour below replaces either.
				System.Windows.Documents.TextElement.SetForeground(mPartContent, mXamlForeground ?? DescriptionForeground);
				ITrustedSetterDescriptor descr = this.ControlDescriptor;
				if (descr != null)
				{
					// The script colour is a string parsed by BrushConverter (such as a named
					// colour or "#RRGGBB"). An unparsable string makes ConvertFromString throw.
					string foreColor = descr.Get("Script@ForeColor") as string;
					if ((foreColor != null) && (foreColor != string.Empty))
					{
						BrushConverter converter = new BrushConverter();
						System.Windows.Documents.TextElement.SetForeground(mPartContent, (Brush)converter.ConvertFromString(foreColor));
					}
				}
				// Opacity is reset on every call and then dimmed to 0.4 only when the control is
				// read-only but not browsing, so browsing mode keeps the label at full strength.
				mPartContent.Opacity = 1.0;
				if (IsReadOnly && !IsBrowsing)
					mPartContent.Opacity = 0.4;

				Brush checkIconBrush = null;
				if (!WpfUtility.IsDesignMode(this))
				{
					// The check and indeterminate glyphs switch to the focused font colour while
					// the control or any child holds focus.
					checkIconBrush = ControlTheme.ThemedResources.FontColor;
					if (this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused) checkIconBrush = ControlTheme.ThemedResources.FontColorFocused;
				}
				else
					checkIconBrush = Brushes.Black;

				if (mCheckedIcon != null)
				{
					mCheckedIcon.SetValue(Shape.FillProperty, checkIconBrush);
				}
				if (mUndeterminatedElement != null)
				{
					mUndeterminatedElement.SetValue(Shape.FillProperty, checkIconBrush);
				}
				// Subclass hook that runs after the base foreground is applied, so overrides can
				// replace anything set above.
				OnEnsureForeground();

			}, CancellationToken);

		}

		protected virtual void OnEnsureForeground() { }
		protected virtual void OnEnsureVisualState() { }

		public string ErrorMessage {
			get { return mErrorMessage; }
			set {
				if (mErrorMessage != value)
				{
					mErrorMessage = value;
					NotifyPropertyChanged("ErrorMessage");
					// The border's error display is refreshed asynchronously after listeners have
					// been notified.
					this.Dispatcher.SafeBeginInvoke(() => { EnsureErrorVisibility(); }, CancellationToken);
				}
			}
		}

		public bool DataValue
		{
			get { return (bool)GetValue(DataValueProperty); }
			set { SetValue(DataValueProperty, value); }
		}
		private static void OnDataValuePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			ESCheckBox checkBox = o as ESCheckBox;
			if (checkBox != null)
			{
				// A null new value is treated as unchecked.
				bool value = false;
				if (e.NewValue != null) value = (bool)e.NewValue;
				if (checkBox.mBehaviour != null)
				{
					checkBox.mBehaviour.Negate();
				}
				// Pushes the value into IsChecked. The resulting OnChecked/OnUnchecked call finds
				// IsChecked equal to DataValue and does not write back, which ends the round trip.
				checkBox.IsChecked = value;
				// Any new data value clears the current error message.
				checkBox.ErrorMessage = string.Empty;
			}
		}
		/// <summary>
		/// Testo associato alla casella di controllo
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

		private void EnsureDescription()
		{
			this.Dispatcher.SafeBeginInvoke(() =>
			{
				if (mPartContent != null)
				{
					// Setting Content fires OnContentPropertyChanged, which assigns the same
					// Description again; the setter's equality check stops the loop.
					this.Content = Description;
					mPartContent.Content = Description;
				}
			}, CancellationToken);
		}

		public Brush DescriptionForeground
		{
			get { return (Brush)GetValue(DescriptionForegroundProperty); }
			set { SetValue(DescriptionForegroundProperty, value); }
		}
		private static void OnDescriptionForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ESCheckBox)d).EnsureForeground();
		}
		#endregion
        #region Alignment
        private void ESCheckBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaches from the previous item and drops the Checked handlers before
            // resynchronising with the new DataContext.
            INotifyPropertyChanged oldItem = e.OldValue as INotifyPropertyChanged;
            if (oldItem != null)
                oldItem.PropertyChanged -= notifyPropChanged_PropertyChanged;
            Checked -= OnCheckedChanged;
            Unchecked -= OnCheckedChanged;
            EnsureCheckItemOnDataContext();
        }

        private void EnsureCheckItemOnDataContext()
        {
            this.Dispatcher.SafeInvoke(() =>
            {
                CheckItem checkItem = DataContext as CheckItem;
                if (checkItem != null)
                {
                    // The handlers are removed while the item's values are copied in, so that
                    // assigning IsChecked does not write straight back into the same item through
                    // OnCheckedChanged.
                    Checked -= OnCheckedChanged;
                    Unchecked -= OnCheckedChanged;
                    Description = checkItem.Text;
                    // The item controls visibility, and its IsReadOnly feeds the lock instead of
                    // IsReadOnly directly, so browsing and override flags still combine with it.
                    Visibility = checkItem.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                    IsBrowsing = checkItem.IsBrowsing;
                    IsLocked = checkItem.IsReadOnly;
                    IsChecked = checkItem.IsSelected;
                    Checked += OnCheckedChanged;
                    Unchecked += OnCheckedChanged;
                }
                // Null when the DataContext is not a CheckItem. Unsubscribing before subscribing
                // keeps a single handler however often this method runs.
                INotifyPropertyChanged notifyPropChanged = checkItem;
                if (notifyPropChanged != null)
                {
                    notifyPropChanged.PropertyChanged -= notifyPropChanged_PropertyChanged;
                    notifyPropChanged.PropertyChanged += notifyPropChanged_PropertyChanged;
                }
            }, CancellationToken);
        }

        void notifyPropChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var pname = e.PropertyName;
            // Only changes to these item properties trigger a full resync from the item.
            if (pname == "IsReadOnly" || pname == "IsBrowsing" || pname == "IsSelected" || pname == "IsVisible" || pname == "Text")
            {
                EnsureCheckItemOnDataContext();
            }
        }

        private void OnCheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckItem checkItem = DataContext as CheckItem;
            if (checkItem != null)
                checkItem.IsSelected = IsChecked.Value;
            EnsureVisualState();
        }

        private static void OnContentPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ESCheckBox chkControl = o as ESCheckBox;
            if (chkControl != null)
                chkControl.Description = e.NewValue as string;
        }
        #endregion
        /// <summary>
		/// Imposta il gruppo assegnato al controllo per la licenza.
		/// </summary>
		public string LicenseGroup
		{
			get { return mLicenseGroup; }
			set
			{
				if (mLicenseGroup != value)
				{
					mLicenseGroup = value;
					// Before initialization the check is deferred to OnInitialized, which also
					// skips design mode and empty groups.
					if (this.IsInitialized && !string.IsNullOrEmpty(value) && !WpfUtility.IsDesignMode(this))
						WpfUtility.CheckLicenseGroup(this, value);
				}
			}
		}
		#region IControlBinding Members
		public UpdateSourceTrigger UpdateSourceTrigger
		{
			get { return mUpdateSourceTrigger; }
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
		public DependencyProperty DataPropertyName
		{
			get { return mPropertyName; }
		}
		#endregion
		#region MouseEvents
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			EnsureVisualState();
			// The visual state is refreshed first, so focus styling updates even when a read-only
			// control swallows the click.
			if (IsReadOnly)
			{
				e.Handled = true;
				return;
			}
			base.OnMouseDown(e);
		}
		protected override void OnToggle()
		{
			EnsureVisualState();
			base.OnToggle();
		}
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// Ctrl+Alt+Enter is a diagnostic shortcut. It copies the binding property path to the
			// clipboard and shows that path with the descriptor name and bound database field.
			// When the path is empty, the keystroke is only swallowed.
			if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && Keyboard.Modifiers.HasFlag(ModifierKeys.Alt) && e.Key == Key.Return)
			{
				e.Handled = true;
				string path = iThis.PropertyPath;
				if (!string.IsNullOrWhiteSpace(path))
				{
					SafeClipboard.SetText(path);

					string fieldName = "";
					if (ControlDescriptor != null)
						fieldName = ControlDescriptor.ManagerPropertyName;
					string dataField = WpfUtility.GetBoundDataField(this);
					MessageBox.Show(string.Format("Proprietà: {0}\r\nControlDescriptor: {1}\r\nCampo DB: {2}\r\n\r\nIl nome della proprietà è stato copiato nella clipboard", path, fieldName, dataField), "Proprietà");
				}
				return;
			}
			// A read-only control lets through only navigation and common operation keys.
			// Everything else is swallowed with a beep.
			if (IsReadOnly &&
				(!WpfUtility.ItemsNavigationKeys.Contains(e.Key)) &&
				(!WpfUtility.CommonOperationKeys.Contains(e.Key)))
			{
				e.Handled = true;
				ControlHelper.Beep();
				return;
			}
			// Inside a grid every key is marked handled here. When the current cell exists outside
			// the filter bar, Space toggles DataValue only after BeforeDataEdit approves. On
			// refusal, or if the cell reports an error, focus goes back to the cell.
			if (Hosted && HostParent is ESGrid)
			{
				ESGrid grid = (ESGrid)HostParent;
				if (grid != null && grid.CurrentCell != null && !InsideFilterBar)
				{
					grid.CurrentCell.BeforeDataEdit((bool proceed) =>
					{
						if (!proceed || grid.CurrentCell.HasError)
						{
							this.Dispatcher.SafeInvoke(() =>
							{
								grid.CurrentCell.Focus();
							}, CancellationToken);
							return;
						}
						this.Dispatcher.SafeInvoke(() =>
						{
							if (e.Key == Key.Space)
							{
								DataValue = !DataValue;
							}
						}, CancellationToken);
					});
				}
				else
				{
					// Without a current cell, or inside the filter bar, Space toggles at once with
					// no edit check.
					if (e.Key == Key.Space)
						DataValue = !DataValue;
				}
				e.Handled = true;
			}
			base.OnPreviewKeyDown(e);
		}
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			// Disabled or read-only controls swallow the left click before any toggle logic.
			if (IsReadOnly || !IsEnabled)
			{
				e.Handled = true;
				return;
			}
			// When IsChecked itself is the data property and three-state is on, the base class
			// handles the click with its own three-state cycle.
			if (IsThreeState && DataPropertyName == ToggleButton.IsCheckedProperty)
			{
				base.OnPreviewMouseLeftButtonDown(e);
				return;
			}
			if (Hosted && HostParent is ESGrid)
			{
				ESGrid grid = (ESGrid)HostParent;
				if (grid != null && grid.CurrentCell != null && !grid.IsReadOnly && !InsideFilterBar)
				{
					// Only clicks whose hit-test element sits under a BulletDecorator in the
					// visual tree toggle the value, so clicking the label text inside a grid cell
					// does not toggle.
					DependencyObject dep = this.InputHitTest(e.GetPosition(this)) as DependencyObject;
					if (dep != null && WpfUtility.GetVisualParent<BulletDecorator>(dep) != null)
					{
						grid.CurrentCell.BeforeDataEdit((bool proceed) =>
						{
							if (proceed)
							{
								this.Dispatcher.SafeInvoke(() =>
								{
									DataValue = !DataValue;
								}, CancellationToken);
							}
						});
					}
				}
				else
				{
					// Covers no current cell, a read-only grid and the filter bar: the value flips
					// directly.
					DataValue = !DataValue;
				}
				// Marked handled so the grid path is the only one that toggles, although the base
				// handler is still called with Handled set.
				e.Handled = true;
			}
			base.OnPreviewMouseLeftButtonDown(e);
		}
		protected override void OnChecked(RoutedEventArgs e)
		{
			base.OnChecked(e);
			IsCheckedValueChanged();
		}
		protected override void OnUnchecked(RoutedEventArgs e)
		{
			base.OnUnchecked(e);
			IsCheckedValueChanged();
		}

		private void IsCheckedValueChanged()
		{
			// Writes back only on a real difference, which breaks the loop with
			// OnDataValuePropertyChanged.
			if (IsChecked.Value != DataValue)
			{
				SetValue(DataValueProperty, IsChecked.Value);
			}
			EnsureVisualState();
		}
		#endregion
		private static object OnThreeStatePropertyCoerce(DependencyObject dep, object value)
		{
			// Always rejects three-state mode, whatever value was requested.
			return false;
		}
		protected override void OnInitialized(EventArgs e)
		{
			// Captured before InitResources assigns the themed DescriptionForeground, so only
			// values from markup are kept as overrides.
			mXamlBackground = Background;
			mXamlForeground = DescriptionForeground;
			mXamlBorderBrush = BorderBrush;
			base.OnInitialized(e);
			InitResources();
			if (!WpfUtility.IsDesignMode(this))
			{
				// The DataContext hook is only attached at runtime; the designer never syncs with
				// CheckItem.
				DataContextChanged += ESCheckBox_DataContextChanged;
			}
			// Read after base initialization so markup-assigned properties are already in place.
			XAMLIsReadOnly = IsReadOnly;
			if (!string.IsNullOrEmpty(LicenseGroup) && !WpfUtility.IsDesignMode(this))
			{
				WpfUtility.CheckLicenseGroup(this, LicenseGroup);
			}

			// Consistency checks on markup run unless debug alerts are turned off.
			if (!DebugSettings.IgnoreDebugAlert)
				CheckBindingProperties();
		}
		private void CheckBindingProperties()
		{
			// A bound ControlDescriptor conflicts with read-only or required set in markup. Each
			// conflict adds an error entry with the description as the format argument, and
			// subclasses can add more through OnCheckBindingProperties.
			if (BindingOperations.GetBinding(this, ControlDescriptorProperty) != null)
			{
				if (XAMLIsReadOnly)
					mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Error, Description));
				if (IsRequired)
					mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsRequired che ControlDescriptor assegnate", -1, MessageType.Error, Description));
				OnCheckBindingProperties();
			}
		}

		protected virtual void OnCheckBindingProperties()
		{
		}

		private void InitResources()
		{
			//Inizializzo se in DesignMode per avere anche utilizzando Blend i resources giusti.
			if (!WpfUtility.IsDesignMode(this))
			{
				DescriptionForeground = ControlTheme.ThemedResources.FontColor;
			}
			else
			{
				//Editor non hostato in design mode.
				DescriptionForeground = Brushes.Black;
			}
			WpfUtility.InitFontProperties(this);
		}
		#region ControlDescriptor
		/// <summary>
		/// Aggiunge il gestore quando cambia la proprietà.
		/// </summary>
		/// <param name="d"></param>
		/// <param name="e"></param>
		private static void OnControlDescriptorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ESCheckBox control = (ESCheckBox)d;
			// A new descriptor is applied only after data binding is flagged initialized.
			// Otherwise OnIsDataBindingInitializedChanged applies it later.
			if ((e.NewValue != null) && (control.mIsDataBindingInitialized))
			{
				control.EnsureControlDescriptor();
			}
			// Detaches from the old descriptor; the new one is subscribed at the end of
			// EnsureControlDescriptor.
			if (e.OldValue != null)
			{
				((e.OldValue) as ControlDescriptor).PropertyChanged -= control.ESCheckBox_ControlDescriptor_PropertyChanged;
			}
		}
		private void EnsureControlDescriptor()
		{
			if ((ControlDescriptor != null) && (mIsDataBindingInitialized))
			{
				IsLocked = ControlDescriptor.IsReadOnly;
				var descr = (ITrustedSetterDescriptor)ControlDescriptor;
				//proprietà di visualizzazione utilizzate.
				string desc = descr.Get("Script@Description") as string;
				if (desc != null)
				{
					Description = desc;
				}
				object visible = descr.Get("Script@IsVisible");
				// A false Script@IsVisible disables the control instead of hiding it. The license
				// group is then re-checked, and a true value leaves IsEnabled untouched here.
				if (visible is bool)
				{
					bool b = (bool)visible;
					if (!b)
					{
						IsEnabled = b;
						if (!string.IsNullOrEmpty(LicenseGroup))
							WpfUtility.CheckLicenseGroup(this, LicenseGroup);
					}
				}
				// Colour scripts are only detected here; the Ensure methods read and parse the
				// strings themselves.
				object foreColor = descr.Get("Script@ForeColor");
				if (foreColor is string)
				{
					EnsureForeground();
				}
				object backColor = descr.Get("Script@BackColor");
				if (backColor is string)
				{
					EnsureVisualState();
				}
				ControlDescriptor.PropertyChanged += ESCheckBox_ControlDescriptor_PropertyChanged;
			}
		}
		void ESCheckBox_ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Descriptor changes are handled later at background priority. Each case reads the
			// current descriptor value, not a value carried by the event.
			this.Dispatcher.SafeBeginInvoke(() =>
			{
				var propName = e.PropertyName;
				switch (propName)
				{
					case "IsReadOnly":
						{
							IsLocked = ControlDescriptor.IsReadOnly;
							return;
						}
					case "Script@Description":
						{
							Description = (string)((ITrustedSetterDescriptor)ControlDescriptor).Get("Script@Description");
							return;
						}
					case "Script@IsVisible":
						{
							// Unlike the initial pass, both true and false are applied to
							// IsEnabled here.
							IsEnabled = (bool)((ITrustedSetterDescriptor)ControlDescriptor).Get("Script@IsVisible");
							if (!string.IsNullOrEmpty(LicenseGroup))
								WpfUtility.CheckLicenseGroup(this, LicenseGroup);
							return;
						}
					case "Script@ForeColor":
						{
							EnsureForeground();
							return;
						}
					case "Script@BackColor":
						{
							EnsureVisualState();
							return;
						}
				}
			}, DispatcherPriority.Background, CancellationToken);
		}

		#endregion
		#region IControlManager'
		public void Validate(Action<bool> callback)
		{
			// Inside a grid with a current cell, validation only ends cell editing and reports
			// success. The binding source is not pushed from here.
			if (Hosted && HostParent is ESGrid)
			{
				ESGrid grid = HostParent as ESGrid;
				if (grid != null && grid.CurrentCell != null)
				{
					grid.CurrentCell.IsEditing = false;
					callback(true);
					return;
				}
			}
			// Otherwise any binding on the data property is pushed to its source before success is
			// reported; the callback receives true in every path.
			var expr = BindingOperations.GetBindingExpressionBase(this, DataPropertyName);
			if (expr != null)
			{
				expr.UpdateSource();
			}
			callback(true);
		}
		#endregion
		public void SetIsCheckedWithThreeState(bool? isChecked)
		{
			// The previous mode is restored in finally, so an exception while assigning IsChecked
			// still leaves IsThreeState as it was.
			bool tempMode = this.IsThreeState;
			try
			{
                this.IsThreeState = true;
                this.IsChecked = isChecked;
            }
			finally
			{
				this.IsThreeState = tempMode;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void NotifyPropertyChanged(string p)
		{
			if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(p));
		}
		#region Keyboard events
		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);
			EnsureVisualState();
		}
		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnGotKeyboardFocus(e);
			EnsureVisualState();
			// The error balloon on the border appears while the control holds keyboard focus and
			// is hidden again when focus leaves.
			ShowErrorMessage();
		}
		protected override void OnLostFocus(RoutedEventArgs e)
		{
			base.OnLostFocus(e);
			EnsureVisualState();
		}
		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);
			EnsureVisualState();
			HideErrorMessage();
		}
		#endregion
		public void RejectChanges()
		{
		}
		#region IControlBinding
		public string RealBindingName
		{
			get { return mRealBindingName; }
			set { mRealBindingName = value; }
		}
		public bool IsInputKey(Key key)
		{
			// Only Space with no modifiers counts as an input key for the host.
			if (key == Key.Space && Keyboard.Modifiers == ModifierKeys.None)
				return true;
			return false;
		}
		public DependencyProperty ControlDescriptorPropertyName
		{
			get { return ControlDescriptorProperty; }
		}
		public string ControlDescriptorName { get; set; }
		bool IControlBinding.IsReadonly
		{
			get { return IsReadOnly; }
		}
		bool IControlBinding.IsDataBindingInitialized
		{
			get { return mIsDataBindingInitialized; }
			set
			{
				if (mIsDataBindingInitialized != value)
				{
					// The flag change runs the hook only on a real transition, so the descriptor
					// is applied once per false-to-true switch.
					mIsDataBindingInitialized = value;
					OnIsDataBindingInitializedChanged();
				}
			}
		}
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
		bool IControlBinding.OverrideIsReadOnly
		{
			get { return mOverrideIsReadOnly; }
			set
			{
				// Stored before assignment because the IsReadOnly setter ORs this field into the
				// effective value.
				mOverrideIsReadOnly = value;
				if (value != IsReadOnly)
					IsReadOnly = value;
			}
		}

		bool IControlBinding.OverrideIsRequired
		{
			get { return mOverrideIsRequired; }
			set
			{
				mOverrideIsRequired = value;
				// Same pattern as the read-only override: IsRequired's setter ORs
				// mOverrideIsRequired in.
				if (IsRequired != value)
					IsRequired = value;
			}
		}
		#endregion

		private void ShowErrorMessage()
		{
			if (!string.IsNullOrEmpty(ErrorMessage))
				if (mPartBd != null) mPartBd.ShowError();
		}
		protected void HideErrorMessage()
		{
			if (mPartBd != null)
				mPartBd.HideError();
		}
		#region IDisposable
		void IDisposable.Dispose()
		{
			Dispose();
		}
		/// <summary>
		/// Releases resources in turn: errors, the descriptor subscription, context menu, help
		/// element, data-context handlers, bindings, visual-tree handlers, behaviour and border.
		/// Clearing the template last drops the cached parts' visual tree.
		/// </summary>
		protected virtual void Dispose()
		{
			if (mErrors != null) mErrors.Clear();
			mErrors = null;
			// Unsubscribed explicitly before clearing the property; setting null then runs
			// OnControlDescriptorChanged, which detaches the old value once more.
			if (ControlDescriptor != null)
			{
				ControlDescriptor.PropertyChanged -= ESCheckBox_ControlDescriptor_PropertyChanged;
			}
			ControlDescriptor = null;
			Pellarex.EstroAF.WPF.Core.ContextMenu contextMenu = ContextMenu as Pellarex.EstroAF.WPF.Core.ContextMenu;
			if (contextMenu != null)
				contextMenu.Dispose();
			contextMenu = null;
			if (mHelpElement != null)
				mHelpElement.Dispose();
			mHelpElement = null;

            Checked -= OnCheckedChanged;
            Unchecked -= OnCheckedChanged;
            DataContextChanged -= ESCheckBox_DataContextChanged;
            // The current item is detached here because DataContextChanged no longer fires into
            // this control after the line above.
            INotifyPropertyChanged currentItem = DataContext as INotifyPropertyChanged;
            if (currentItem != null)
                currentItem.PropertyChanged -= notifyPropChanged_PropertyChanged;
            BindingOperations.ClearAllBindings(this);
			WpfUtility.VisualTreeRemoveAllEventHandlers(this);
			IDisposable disposable = mBehaviour;
			if (disposable != null)
				disposable.Dispose();
			mBehaviour = null;
			if (mPartBd != null) mPartBd.Dispose();
			mPartBd = null;
			mHelpElement = null;
			Template = null;
		}
		#endregion
		#region Templating
		public override void OnApplyTemplate()
		{
			// Parts are looked up before base.OnApplyTemplate. Names that are missing or of
			// another type leave the field null.
			mPartContent = Template.FindName("PART_Content", this) as System.Windows.Controls.ContentPresenter;
			mHelpElement = Template.FindName("HelpElement", this) as ToolTipPlaceholder;
			mPartBd = Template.FindName("PART_Border", this) as Pellarex.EstroAF.WPF.Core.Border;
			mCheckedIcon = Template.FindName("CheckIcon", this) as System.Windows.Shapes.Path;
			mUndeterminatedElement = Template.FindName("IndeterminateIcon", this) as Rectangle;
			mBackgroundElement = Template.FindName("Background", this) as Rectangle;

            base.OnApplyTemplate();

            // PART_Content shows Description instead of the raw Content and copies the control's
            // string format, template, padding and content alignment.
            if (mPartContent != null)
            {
                mPartContent.Content = Description;
                mPartContent.ContentStringFormat = ContentStringFormat;
                mPartContent.ContentTemplate = ContentTemplate;
                mPartContent.Margin = Padding;
                mPartContent.HorizontalAlignment = HorizontalContentAlignment;
                mPartContent.VerticalAlignment = VerticalContentAlignment;
            }

			if (!WpfUtility.IsDesignMode(this))
			{
				if (Hosted)
				{
					// A hosted control registers its behaviour with the host's base container
					// rather than with itself.
					WpfUtility.InitCommandReceiver(WpfUtility.FindBaseContainer(HostParent), mBehaviour);
				}
				else
				{
					WpfUtility.InitCommandReceiver(this, mBehaviour);
				}

				// From here on the CancellationToken property returns the container's token, which
				// is also handed to the border below.
				mContainerSettings = mBehaviour.GetContainerSettings();


				EnsureValidationState();
                if (mPartBd != null)
                {
                    mPartBd.CancellationToken = this.CancellationToken;
                    mPartBd.Hosted = Hosted;
                }

				// A tooltip coerced before the help element existed is reapplied now; the
				// assignment runs the coercion again, which can now reach the help element.
				if (!string.IsNullOrEmpty(mPendingTooltip))
				{
					ToolTip = mPendingTooltip;
					mPendingTooltip = string.Empty;
				}
				EnsureCheckItemOnDataContext();
			}



			EnsureDescription();
			EnsureVisualState();
		}
		
		private void EnsureErrorVisibility()
		{
			// The border receives the current message. Hiding and then re-showing a non-empty
			// message refreshes the display, and an empty message leaves it hidden.
			if (mPartBd != null)
				mPartBd.ErrorMessage = ErrorMessage;
			if (mPartBd != null)
			{
				if (mPartBd.IsErrorVisible) mPartBd.HideError();
				if (!string.IsNullOrEmpty(ErrorMessage)) mPartBd.ShowError();
			}
		}

		private void mErrorPath_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
			if (mPartBd.IsErrorVisible)
			{
				mPartBd.HideError();
				return;
			}
			mPartBd.ShowError();
		}

		private void EnsureValidationState()
		{
			if (mPartBd != null)
				mPartBd.EnsureVisualState();
		}
		/// <summary>
		/// The coercion returns null so the control never shows a native tooltip. The text goes to
		/// the help element, which is made visible only for non-empty text, or is held in
		/// mPendingTooltip until the template exists.
		/// </summary>
		private static object OnToolTipPropertyCoerce(DependencyObject d, object baseValue)
		{
			var description = (ESCheckBox)d;
			string helpText = baseValue as string;
			if (description.mHelpElement == null)
			{
				description.mPendingTooltip = helpText;
			}
			else
			{
				description.mHelpElement.ToolTip = helpText;
				if (!string.IsNullOrEmpty(helpText))
				{
					description.mHelpElement.Visibility = System.Windows.Visibility.Visible;
				}

			}
			return null;
		}

		string IControlBinding.PropertyPath { get; set; }

		/// <summary>
		/// Gives subclasses and this class access to the explicitly implemented IControlBinding
		/// members.
		/// </summary>
		protected IControlBinding iThis
		{
			get { return this; }
		}

		protected void EnsureVisualState()
		{
			// Does nothing before initialization or before the template has supplied the
			// Background rectangle.
			if (!this.IsInitialized) return;

            if (mBackgroundElement == null) return;
            // Design mode uses fixed colours and a minimum height of 18 so the control renders
            // without theme resources.
            if (WpfUtility.IsDesignMode(this))
            {
                if (mBackgroundElement != null)
                {
                    mBackgroundElement.Stroke = Brushes.Gray;
                    mBackgroundElement.Fill = Brushes.WhiteSmoke;
				}
				if (mHelpElement != null)
				{
					mHelpElement.Foreground = new SolidColorBrush(Color.FromRgb(0x35, 0x59, 0x7E));
				}
				if (mPartBd != null)
				{
					mPartBd.MinHeight = 18;
				}
				if (mPartBd != null && ShowBorder)
				{
					mPartBd.Background = mXamlBackground ?? Brushes.White;
					mPartBd.BorderBrush = mXamlBorderBrush ?? Brushes.Gray;
				}
				EnsureForeground();
                OnEnsureVisualState();
                return;
            }

            // Focus picks the focused border and a fill that depends on read-only. When not
            // focused, markup brushes win over theme brushes.
            if (this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused)
			{
                if (IsReadOnly) 
                { 
                    mBackgroundElement.Stroke = ControlTheme.ThemedResources.ControlBorderFocused; 
                    mBackgroundElement.Fill = ControlTheme.ThemedResources.ControlBackgroundFocusedReadonly; 
                }
                else 
                { 
                    mBackgroundElement.Stroke = ControlTheme.ThemedResources.ControlBorderFocused; 
                    mBackgroundElement.Fill = ControlTheme.ThemedResources.ControlBackgroundFocused; 
                }
            }
            else
            {
                mBackgroundElement.Stroke = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                mBackgroundElement.Fill = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
            }


            ITrustedSetterDescriptor descr = ControlDescriptor;
            if (descr != null)
            {
                // A non-empty script back colour replaces the fill chosen above, whether or not
                // the control has focus.
                string backColor = descr.Get("Script@BackColor") as string;
                if ((backColor != null) && (backColor != string.Empty))
                {
                    BrushConverter converter = new BrushConverter();
                    mBackgroundElement.Fill = (Brush)converter.ConvertFromString(backColor);
                }
            }

            // The glyphs follow IsChecked: true shows the check, false shows neither, and null
            // shows only the indeterminate bar.
            if (mCheckedIcon != null && mUndeterminatedElement != null)
            {
                if (IsChecked != null)
                {
                    mCheckedIcon.Visibility = (bool)IsChecked ? Visibility.Visible : Visibility.Collapsed;
                    mUndeterminatedElement.Visibility = Visibility.Collapsed;
                }
                else
                {
                    mCheckedIcon.Visibility = Visibility.Collapsed;
                    mUndeterminatedElement.Visibility = Visibility.Visible;
                }
            }

			if (mHelpElement != null)
            {
                mHelpElement.Foreground = ControlTheme.ThemedResources.FontColorAlternative;
            }

            if (mPartBd != null)
                mPartBd.MinHeight = ControlTheme.ThemedResources.ContentHeight;

            // The border gets background and border brushes only when ShowBorder is set; otherwise
            // its brushes are left as they are.
            if (mPartBd != null && ShowBorder)
            {
                mPartBd.Background = mXamlBackground ?? ControlTheme.ThemedResources.ControlBackground;
                mPartBd.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
            }

            // A disabled control is dimmed as a whole to 0.4 opacity. EnsureForeground then dims
            // the label separately for read-only.
            Opacity = IsEnabled ? 1 : 0.4;
			EnsureForeground();
			OnEnsureVisualState();
		}
		private static void OnIsEnabledPropertyChanged(DependencyObject control, DependencyPropertyChangedEventArgs arg)
		{
			((ESCheckBox)control).EnsureVisualState();
		}
		string IControlBinding.ToolTip 
		{
			get 
			{
				// Reads and writes of the tooltip are sent to the control's dispatcher, so callers
				// on other threads can use this member.
				return this.Dispatcher.SafeInvoke<string>(() =>
				{
					return ToolTip as string;
				}, CancellationToken);
			}
			set 
			{
				this.Dispatcher.SafeInvoke(() =>
				{
					ToolTip = value;
				}, CancellationToken);
			}
		}

		/// <summary>
		/// Set by hosts; it makes the visual-state code paint the border's background and border
		/// brushes.
		/// </summary>
		internal bool ShowBorder { get; set; }
		#endregion

		#region Design proprietà
		/// <summary>
		/// Utilizzata da strumenti che non vanno a sovrascrivere la proprietà Property usata pure per le query
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Field { get; set; }
		/// <summary>
		/// Utilizzata da builder come il ModelDesigner per impostare la proprietà che sarà associato al binding
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public string Property
		{
			get { return mProperty; }
			set
			{
				if (mProperty != value)
				{
					mProperty = value;
					if (!WpfUtility.IsDesignMode(this))
                    {
                        // Builds the binding path from the property name, with an optional Slave
                        // segment. Example: Property "Flag" gives "Entity.Flag", and with Slave
                        // "Order" it gives "Entity.Order.Flag".
                        if (string.IsNullOrEmpty(Slave))
                            this.SetBinding(iThis.DataPropertyName, new Binding("Entity." + mProperty));
						else
                            this.SetBinding(iThis.DataPropertyName, new Binding("Entity." + mSlave + "." + mProperty));
					}
				}
			}
		}
        /// <summary>
        /// Private auto-property that backs the public Slave property.
        /// </summary>
        private string mSlave { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Slave
        {
            get { return mSlave; }
            set
            {
                if (mSlave != value)
                {
                    mSlave = value;
                    // Changing Slave rebinds only at runtime and only when Property is already
                    // set.
                    if (!WpfUtility.IsDesignMode(this) && !String.IsNullOrEmpty(mProperty))
                    {
                        this.SetBinding(iThis.DataPropertyName, new Binding("Entity." + mSlave + "." + mProperty));
                    }
                }
            }
        }

        /// <summary>
        /// Utilizzata da builder come ModelDesigner per indicare che il controllo è stato utilizzato all'interno di 
        /// un ViewModel estensione (o no).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public IsExtensionDesignEnum IsExtension { get; set; }

		/// <summary>
		/// The design-time editor lists different properties by context. The SDK editor exposes
		/// Property, while other contexts expose Field and IsExtension instead, and both lists
		/// share the layout, description, descriptor-name and Slave entries.
		/// </summary>
		List<string> IControlDesign.GetDesignProperties()
		{
			if (EstroAFDesignerContext.Current.IsEditorSDK)
			{
				return new List<string>(
					new string[] {
						"Property",
						"Height",
						"Width",
						"Description",
						"ControlDescriptorName",
						"Margin",
						"HorizontalAlignment",
						"VerticalAlignment",
                        "Slave"
					});
			}
			return new List<string>(
				new string[] {
					"Field",
					"Height",
					"Width",
					"Description",
					"ControlDescriptorName",
					"IsExtension",
					"Margin",
					"HorizontalAlignment",
					"VerticalAlignment",
                    "Slave"
				});
		}
		#endregion
	}
}
