/*
 * Hosts an HTML editor page inside a WebView2 browser and keeps the string DataValue dependency
 * property in step with it through script calls. Once the core browser is ready the page is loaded
 * from a string resource, and on its first NavigationCompleted the current value and read-only
 * state are pushed with setIsBrowsing, setHtmlContent and setIsReadOnly. Edited content flows back
 * when the browser loses focus or Validate runs: getHtmlContent is read, passed through the
 * behaviour's ProcessHtmlAsync, written with SetCurrentValue and pushed to the binding source.
 * Read-only state combines the ControlDescriptor's IsReadOnly, any override and IsBrowsing. Most
 * pushes wait until the binding framework sets IsDataBindingInitialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using Pellarex.EstroAF.WPF.Core;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Border = Pellarex.EstroAF.WPF.Core.Border;

namespace Pellarex.EstroAF.WPF
{
	public class ESHTMLEditor : WebBrowserBase, IControlBinding, IDisposable
	{
		#region Private Fields
		private HTMLEditorBehaviour mBehaviour;
		/// <summary>
		/// Snapshot of DataValue taken each time the browser gains focus; RejectChanges restores
		/// it.
		/// </summary>
		private string mLastValue;
		/// <summary>
		/// Set at the start of Dispose so EnsureDataValue stops sending content to the page.
		/// </summary>
		private bool mDisposing;
		/// <summary>
		/// Brush from DescriptionForeground; when null, EnsureForeground falls back to the themed
		/// font colour.
		/// </summary>
		private Brush mXamlDescriptionForeground;
		/// <summary>
		/// Control-level focus flag that selects the focused or normal border brush in
		/// EnsureVisualState.
		/// </summary>
		private bool mHasFocus;
		/// <summary>
		/// True while the hosted browser holds focus; it keeps OnLostKeyboardFocus from clearing
		/// mHasFocus and tells WebBrowser_LostFocus to read the content back.
		/// </summary>
		private bool mWebBrowserHasFocus;
		/// <summary>
		/// Marks that WebBrowser_GotFocus moved focus to the control itself, so the browser's next
		/// LostFocus only gives focus back instead of saving.
		/// </summary>
		private bool mForcedFocus;
		private Grid mPartWebBrowserGrid;
		private Border mPartBorder;
		/// <summary>
		/// Filled by CheckBindingProperties and exposed through IControlBinding.Errors.
		/// </summary>
		private readonly List<MessageItem> mErrors = new List<MessageItem>();
		private TextBlock mPartDescription;
		/// <summary>
		/// True while SetHtmlContentIfNotEqualAsync writes DataValue, so the change callback does
		/// not send the page's own HTML back to it.
		/// </summary>
		private bool mInternalSetDataValue;
		private string mErrorMessage;
		private bool mIsErrorBoxEnabled = true;
		private bool mIsBrowsing;
		private bool mIsReadOnly;
		private bool mIsRequired;
		#endregion

		#region Dependency Properties
		/// <summary>
		/// Two-way by default; the coerce callback runs every stored value through
		/// HtmlHelper.EmbedImages, including values read back from the page.
		/// </summary>
		public static readonly DependencyProperty DataValueProperty =
			DependencyProperty.Register("DataValue", typeof(string), typeof(ESHTMLEditor),
				new FrameworkPropertyMetadata(null,
					FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
					OnDataValuePropertyChanged, OnDataValuePropertyCoerce));

		public static readonly DependencyProperty ControlDescriptorProperty =
			DependencyProperty.Register("ControlDescriptor", typeof(ControlDescriptor), typeof(ESHTMLEditor), new FrameworkPropertyMetadata(null, OnControlDescriptorPropertyChanged));

		public static readonly DependencyProperty DescriptionForegroundProperty =
			DependencyProperty.Register("DescriptionForeground", typeof(Brush), typeof(ESHTMLEditor), new FrameworkPropertyMetadata(null, OnDescriptionForegroundPropertyChanged));
		#endregion

		static ESHTMLEditor()
		{
			// The coerce callback returns null for any value, so this control never keeps a
			// tooltip value.
			ToolTipProperty.OverrideMetadata(typeof(ESHTMLEditor), new FrameworkPropertyMetadata(ToolTipProperty.DefaultMetadata.DefaultValue, null, (_, v) => null));
		}

		public ESHTMLEditor()
		{
			DefaultStyleKey = typeof(ESHTMLEditor);

			// The behaviour must exist before OnApplyTemplate hands it to InitCommandReceiver and
			// before the page URL placeholder is filled from it.
			InitBehaviour();
		}

		/// <summary>
		///   Gets the description text
		/// </summary>
		public string Description
		{
			get => mDescription;
			set
			{
				if (mDescription != value)
				{
					mDescription = value;
					// EnsureDescription is deferred and skips when the template part is missing;
					// OnApplyTemplate calls it again once the part exists.
					EnsureDescription();
				}
			}
		}

		public string ErrorMessage
		{
			get => mErrorMessage;
			set
			{
				if (mErrorMessage != value)
				{
					mErrorMessage = value;
					// Deferred at Background priority, so several quick changes only show the
					// value current when the queued call runs.
					DispatcherExt.SafeBeginInvoke(Dispatcher, () => { EnsureErrorVisibility(); }, DispatcherPriority.Background);
				}
			}
		}

		/// <summary>
		///   Determina se il documento è in sola lettura
		/// </summary>
		public bool IsBrowsing
		{
			get => mIsBrowsing;
			set
			{
				if (mIsBrowsing != value)
				{
					mIsBrowsing = value;
					// IsReadOnly includes IsBrowsing, so the page's read-only state must be sent
					// again.
					EnsureIsReadOnly();
				}
			}
		}

		public bool IsReadOnly => mIsReadOnly || mIsBrowsing;

		public bool IsRequired
		{
			get => mIsRequired;
			set
			{
				if (mIsRequired != value)
				{
					mIsRequired = value;
					EnsureIsRequired();
				}
			}
		}

		public string DataValue
		{
			get => (string)GetValue(DataValueProperty);
			set => SetValue(DataValueProperty, value);
		}

		private static void OnDataValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var current = d as ESHTMLEditor;
			// Changes made by the read-back from the page are ignored here to avoid a round trip
			// into the editor.
			if (current.mInternalSetDataValue)
				return;

			current.EnsureDataValue();
		}

		private static object OnDataValuePropertyCoerce(DependencyObject d, object value)
		{
			return HtmlHelper.EmbedImages(value as string);
		}

		public ControlDescriptor ControlDescriptor
		{
			get => (ControlDescriptor)GetValue(ControlDescriptorProperty);
			set => SetValue(ControlDescriptorProperty, value);
		}

		private static void OnControlDescriptorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var current = d as ESHTMLEditor;
			var oldDescriptor = e.OldValue as ControlDescriptor;
			// The old descriptor is always detached, but the new one is attached only once data
			// binding is initialized; otherwise OnIsDataBindingInitializedChanged attaches it
			// later.
			if (oldDescriptor != null)
				oldDescriptor.PropertyChanged -= current.ControlDescriptor_PropertyChanged;

			if (e.NewValue != null && current.mIsDataBindingInitialized)
				current.EnsureControlDescriptor();
		}

		public Brush DescriptionForeground
		{
			get => (Brush)GetValue(DescriptionForegroundProperty);
			set => SetValue(DescriptionForegroundProperty, value);
		}

		private static void OnDescriptionForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as ESHTMLEditor).mXamlDescriptionForeground = e.NewValue as Brush;
			(d as ESHTMLEditor).EnsureForeground();
		}

		/// <summary>
		/// Only stored in this class; nothing shown here reads it.
		/// </summary>
		private bool mHideToolbar;

		public bool HideToolbar
		{
			get => mHideToolbar;
			set
			{
				if (mHideToolbar != value)
				{
					mHideToolbar = value;
				}
			}
		}

		public bool DisableDesignMode { get; set; }

		protected override void OnInitialized(EventArgs e)
		{
			// Captures a brush set in XAML before base initialization, so EnsureForeground can
			// prefer it to the theme colour.
			mXamlDescriptionForeground = DescriptionForeground;

			base.OnInitialized(e);

			// Binding conflicts are checked only when debug alerts are not suppressed.
			if (!DebugSettings.IgnoreDebugAlert)
				CheckBindingProperties();

			InitResources();
		}

		public override void OnApplyTemplate()
		{
			// Parts are looked up before base.OnApplyTemplate; a missing part stays null and every
			// Ensure method checks for it.
			mPartBorder = Template.FindName("PART_Border", this) as Border;
			mPartDescription = Template.FindName("PART_Description", this) as TextBlock;
			mPartWebBrowserGrid = Template.FindName("PART_WebBrowserGrid", this) as Grid;

			base.OnApplyTemplate();

			// At design time no browser, command receiver or error box is set up, and only the
			// description and static colours are applied.
			if (!WpfUtility.IsDesignMode(this))
			{
				WpfUtility.InitCommandReceiver(this, mBehaviour);

				InitWebBrowser();

				EnsureErrorVisibility();

				if (mPartBorder != null)
				{
					// The border shares the control's cancellation token for its own deferred
					// work.
					mPartBorder.CancellationToken = CancellationToken;

					if (mIsErrorBoxEnabled)
						mPartBorder.EnsureVisualState();

					mPartBorder.IsEnabled = mIsErrorBoxEnabled;
				}
			}

			EnsureDescription();
			EnsureVisualState();
		}

		protected override void OnContextMenuOpening(ContextMenuEventArgs e)
		{
			// Marks every context menu request handled, so no context menu opens on the control.
			e.Handled = true;
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// When read-only or disabled, keys are marked handled at the preview stage, before
			// they route further.
			if (IsReadOnly || !IsEnabled)
			{
				e.Handled = true;
				return;
			}
			base.OnPreviewKeyDown(e);
		}

		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			if (IsReadOnly || !IsEnabled)
			{
				e.Handled = true;
				return;
			}
			base.OnPreviewMouseDown(e);
		}

		/// <summary>
		///   Inizializzazione risorse di base del controllo
		/// </summary>
		private void InitResources()
		{
			WpfUtility.InitFontProperties(this);
		}

		private void EnsureControlDescriptor()
		{
			if (ControlDescriptor == null || !mIsDataBindingInitialized)
				return;

			// The descriptor name is resolved again each time a descriptor is attached.
			mControlDescriptorName = WpfUtility.GetModelViewControlDescriptorName(this, ControlDescriptorProperty);

			// The descriptor's value replaces any earlier mIsReadOnly value.
			mIsReadOnly = ControlDescriptor.IsReadOnly;
			EnsureIsReadOnly();

			ControlDescriptor.PropertyChanged += ControlDescriptor_PropertyChanged;
		}

		private void ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Posted to the dispatcher so the update runs on the UI thread whatever thread raised
			// the event; only IsReadOnly changes are acted on.
			DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
			{
				if (e.PropertyName == "IsReadOnly")
				{
					mIsReadOnly = ControlDescriptor.IsReadOnly;
					EnsureIsReadOnly();
				}
			}, DispatcherPriority.Background);
		}

		#region Visual

		/// <summary>
		///   Aggiorno il controllo in base al valore di HasFocus
		/// </summary>
		private void EnsureVisualState()
		{
			// Does nothing before initialization or before the border part is found.
			if (!IsInitialized || mPartBorder == null)
				return;

			if (WpfUtility.IsDesignMode(this))
			{
				if (mPartBorder != null)
				{
					mPartBorder.Background = Brushes.White;
					mPartBorder.BorderBrush = Brushes.Gray;
				}

				EnsureForeground();

				return;
			}

			if (mPartBorder != null)
			{
				mPartBorder.Background = ThemedResources.ControlBackground;

				// Focus is shown only through the border brush.
				mPartBorder.BorderBrush = mHasFocus ? ThemedResources.ControlBorderFocused : ThemedResources.ControlBorder;
			}

			EnsureForeground();
		}

		private void EnsureForeground()
		{
			if (WpfUtility.IsDesignMode(this))
			{
				if (mPartDescription != null)
					mPartDescription.Foreground = Brushes.Black;
				return;
			}

			if (mPartDescription != null)
				mPartDescription.Foreground = mXamlDescriptionForeground ?? ThemedResources.FontColor;
		}

		private string mDescription = string.Empty;

		private void EnsureDescription()
		{
			DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
			{
				if (mPartDescription == null)
					return;

				mPartDescription.Text = Description;

				// Hidden rather than Collapsed, so an empty description still takes up its layout
				// space.
				if (string.IsNullOrEmpty(Description))
					mPartDescription.Visibility = Visibility.Hidden;
				else
					mPartDescription.Visibility = Visibility.Visible;
			});
		}

		private void EnsureIsRequired()
		{
			DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
			{
				if (mPartDescription == null)
					return;

				var fontStyle = FontWeights.Normal;

				// Required fields show their description in bold.
				if (IsRequired)
					fontStyle = FontWeights.Bold;

				mPartDescription.FontWeight = fontStyle;
			});
		}

		/// <summary>
		///   Aggiorno la visibilità del testo del messaggio di errore
		/// </summary>
		private void EnsureErrorVisibility()
		{
			if (!mIsErrorBoxEnabled)
				return;

			if (mPartBorder == null)
				return;

			// An error already shown is hidden only when the message becomes null or empty; the
			// new message is assigned either way.
			if (mPartBorder.IsErrorVisible && string.IsNullOrEmpty(ErrorMessage))
				mPartBorder.HideError();

			mPartBorder.ErrorMessage = ErrorMessage;
		}

		#endregion

		private void CheckBindingProperties()
		{
			// Reports a conflict when IsReadOnly or IsRequired was set together with a bound
			// ControlDescriptor, since the descriptor drives those states.
			if (BindingOperations.GetBinding(this, ControlDescriptorProperty) != null)
			{
				if (IsReadOnly)
					mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsReadOnly che ControlDescriptor assegnate", -1, MessageType.Error, Description));

				if (IsRequired)
					mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà IsRequired che ControlDescriptor assegnate", -1, MessageType.Error, Description));
			}
		}

		private void EnsureDataValue()
		{
			// Skips before the template grid exists, before data binding is initialized and during
			// disposal.
			if (mPartWebBrowserGrid == null || !mIsDataBindingInitialized || mDisposing)
				return;

			// Also requires the screenshot part from the base class.
			if (mPartScreenshot == null)
				return;

			DispatcherExt.SafeBeginInvoke(Dispatcher, async () =>
			{
				if (mPartWebBrowser?.CoreWebView2 == null)
					return;

				// Null or whitespace values become an empty string, so the page always receives a
				// string.
				var escapedValue = string.IsNullOrWhiteSpace(DataValue) ? string.Empty : DataValue;

				// JSON serialization gives valid script literals: true becomes true, and a quote
				// inside the HTML is escaped within a double-quoted string.
				var encodedIsBrowsing = JsonHelper.Serialize(IsBrowsing);
				var htmlContent = JsonHelper.Serialize(escapedValue);

				// Browsing state is set before the content is loaded.
				await mPartWebBrowser.CoreWebView2.ExecuteScriptAsync($"setIsBrowsing({encodedIsBrowsing});");

				await mPartWebBrowser.CoreWebView2.ExecuteScriptAsync($"setHtmlContent({htmlContent});");
			}, CancellationToken);
		}

		private void EnsureIsReadOnly()
		{
			DispatcherExt.SafeBeginInvoke(Dispatcher, async () =>
			{
				// Without a core browser nothing can be sent now; the NavigationCompleted handler
				// sends the read-only state once the page loads.
				if (mPartWebBrowser?.CoreWebView2 != null)
				{
					var encodedIsReadOnly = JsonHelper.Serialize(IsReadOnly);
					await mPartWebBrowser.CoreWebView2.ExecuteScriptAsync($"setIsReadOnly({encodedIsReadOnly})");
				}
				else
				{
					EnsureDataValue();
				}
			}, CancellationToken);
		}

		#region IControlBinding

		private string mControlDescriptorName;
		private IValueConverter mConverter;
		private object mConverterParameter;

		protected IControlBinding iThis => this;

		public string AutoProperty { get; set; }

		string IControlBinding.ControlDescriptorName
		{
			get => mControlDescriptorName;
			set => mControlDescriptorName = value;
		}

		DependencyProperty IControlBinding.ControlDescriptorPropertyName => ControlDescriptorProperty;

		IValueConverter IControlBinding.Converter
		{
			get => mConverter;
			set => mConverter = value;
		}

		object IControlBinding.ConverterParameter => mConverterParameter;

		DependencyProperty IControlBinding.DataPropertyName => DataValueProperty;

		string IControlBinding.Description
		{
			get => Description;
			set => Description = value;
		}

		string IControlBinding.ErrorMessage
		{
			get => ErrorMessage;
			set => ErrorMessage = value;
		}

		List<MessageItem> IControlBinding.Errors => mErrors;

		bool IControlBinding.IsBrowsing
		{
			get => IsBrowsing;
			set => IsBrowsing = value;
		}

		protected bool mIsDataBindingInitialized;

		bool IControlBinding.IsDataBindingInitialized
		{
			get => mIsDataBindingInitialized;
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
			{
				EnsureControlDescriptor();
				EnsureDataValue();
			}
		}

		bool IControlBinding.IsReadonly => IsReadOnly;

		bool IControlBinding.IsRequired
		{
			get => IsRequired;
			// An active override keeps the field required whatever value the binding framework
			// sets.
			set => IsRequired = value || iThis.OverrideIsRequired;
		}

		private bool mOverrideIsReadOnly;

		bool IControlBinding.OverrideIsReadOnly
		{
			get => mOverrideIsReadOnly;
			set
			{
				// The override value replaces mIsReadOnly, including any value taken from the
				// ControlDescriptor, and is then pushed to the page and the visuals.
				mOverrideIsReadOnly = value;
				if (value != mIsReadOnly)
					mIsReadOnly = value;
				EnsureIsReadOnly();
				EnsureVisualState();
			}
		}

		private bool mOverrideIsRequired;

		bool IControlBinding.OverrideIsRequired
		{
			get => mOverrideIsRequired;
			set
			{
				// Setting the override also sets IsRequired to the same value, true or false.
				mOverrideIsRequired = value;
				if (IsRequired != value)
					IsRequired = value;
			}
		}

		string IControlBinding.PropertyPath { get; set; }

		string IControlBinding.RealBindingName { get; set; }

		string IControlBinding.ToolTip
		{
			// Runs synchronously on the dispatcher so the binding framework can read and write the
			// tooltip from any thread.
			get => DispatcherExt.SafeInvoke(Dispatcher, () => ToolTip as string, CancellationToken);
			set => DispatcherExt.SafeInvoke(Dispatcher, () => { ToolTip = value; }, CancellationToken);
		}

		/// <summary>
		/// The framework is told that sources update when focus is lost, which matches the
		/// read-back in WebBrowser_LostFocus.
		/// </summary>
		UpdateSourceTrigger IControlBinding.UpdateSourceTrigger => UpdateSourceTrigger.LostFocus;

		void IDisposable.Dispose()
		{
			Dispose();
		}

		bool IControlBinding.IsInputKey(Key key) => false;

		void IControlBinding.RejectChanges()
		{
			// Goes through the DataValue change callback, so the restored HTML is also sent to the
			// page.
			SetValue(DataValueProperty, mLastValue);
		}

		void IControlBinding.Validate(Action<bool> callback)
		{
			// Reads the page content, forces the binding update, then reports success; the
			// callback always receives true.
			DispatcherExt.SafeBeginInvoke(Dispatcher, async () =>
			{
				await SetHtmlContentIfNotEqualAsync(forceBinding: true);

				callback(true);
			});
		}

		#endregion

		protected override void OnBeforeCoreWeb2InitializationCompleted()
		{
			base.OnBeforeCoreWeb2InitializationCompleted();

			// Focus handlers are attached before core initialization completes, so focus changes
			// are tracked from the start.
			mPartWebBrowser.GotFocus += WebBrowser_GotFocus;
			mPartWebBrowser.LostFocus += WebBrowser_LostFocus;
		}

		protected override void OnAfterCoreWeb2InitializationCompleted()
		{
			base.OnAfterCoreWeb2InitializationCompleted();

			//Imposto l'event handler per capire quando il documento è pronto
			mPartWebBrowser.CoreWebView2.NavigationCompleted += WebBrowser_NavigationCompleted;

			//Carico il codice html dell'editor
			var htmlEditor = Pellarex.EstroAF.WPF.Properties.Resources.ESHTMLEditor_TinyMCE;
			// The placeholder in the page resource is replaced with the application server address
			// from the behaviour before navigation.
			htmlEditor = htmlEditor.Replace(
				"#SERVER_BASEURL#",
				mBehaviour.GetHttpAppServerUrl());
			mPartWebBrowser.CoreWebView2.NavigateToString(htmlEditor);
		}

		private void WebBrowser_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
		{
			// Detached after the first navigation, so only the initial page load triggers this
			// push.
			mPartWebBrowser.CoreWebView2.NavigationCompleted -= WebBrowser_NavigationCompleted;

			EnsureDataValue();
			EnsureIsReadOnly();
		}

		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnGotKeyboardFocus(e);
			mHasFocus = true;
			// Runs synchronously on the dispatcher so the border changes before the event returns.
			DispatcherExt.SafeInvoke(Dispatcher, () =>
			{
				EnsureVisualState();
			}, CancellationToken);
		}

		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);
			// Keyboard focus leaving for the hosted browser is not a real loss, so focus state and
			// visuals stay unchanged.
			if (mWebBrowserHasFocus)
				return;

			mHasFocus = false;
			DispatcherExt.SafeInvoke(Dispatcher, () =>
			{
				EnsureVisualState();
			}, CancellationToken);
		}

		protected override void OnGotFocus(RoutedEventArgs e)
		{
			base.OnGotFocus(e);

			mHasFocus = true;

			// Waits for the core browser, then asks the page to focus its editor, and only then
			// refreshes the visuals.
			DispatcherExt.SafeBeginInvoke(Dispatcher, async () =>
			{
				if (mPartWebBrowser != null)
				{
					await mPartWebBrowser.EnsureCoreWebView2Async();
					await mPartWebBrowser.CoreWebView2.ExecuteScriptAsync("setFocus();");
				}
				EnsureVisualState();
			}, CancellationToken);
		}

		private void WebBrowser_GotFocus(object sender, RoutedEventArgs e)
		{
			mWebBrowserHasFocus = true;

			// This snapshot is what RejectChanges restores.
			mLastValue = DataValue;

			// When the browser gets focus while the control does not have it, this handler is
			// detached and the control is focused, so WPF focus and visuals update; the LostFocus
			// this causes is handled as forced.
			if (!mHasFocus)
			{
				mPartWebBrowser.GotFocus -= WebBrowser_GotFocus;
				mForcedFocus = true;
				Focus();
			}
		}

		private void WebBrowser_LostFocus(object sender, RoutedEventArgs e)
		{
			if (mForcedFocus)
			{
				// Focus goes back to the browser and the handler is attached again, without saving
				// content.
				mForcedFocus = false;
				mPartWebBrowser.Focus();
				mPartWebBrowser.GotFocus += WebBrowser_GotFocus;
				return;
			}
			// Content is read back only when the browser really had focus.
			if (mWebBrowserHasFocus)
				DispatcherExt.SafeBeginInvoke(Dispatcher, async () => { await SetHtmlContentIfNotEqualAsync(forceBinding: true); }, CancellationToken);

			mWebBrowserHasFocus = false;
			mHasFocus = false;

			EnsureVisualState();
		}

		public bool HasFocus() => mHasFocus;

		public void Validate(Action<bool> callback)
		{
			iThis.Validate(callback);
		}

		private async Task SetHtmlContentIfNotEqualAsync(bool forceBinding)
		{
			// Nothing is written back while read-only or before the core browser exists.
			if (IsReadOnly || mPartWebBrowser?.CoreWebView2 == null)
				return;

			// The script result is JSON; an empty or null result clears DataValue.
			var htmlContent = await mPartWebBrowser.CoreWebView2.ExecuteScriptAsync("getHtmlContent();");
			if (string.Equals(htmlContent, "null", StringComparison.OrdinalIgnoreCase) ||
				string.IsNullOrEmpty(htmlContent))
			{
				SetCurrentValue(DataValueProperty, null);

				if (forceBinding)
					ForceBinding();

				return;
			}

			// Turns the JSON string literal into raw HTML, for example "\"<p>x</p>\"" becomes
			// <p>x</p>.
			var escapedValue = (JsonConvert.DeserializeObject(htmlContent)).ToString();

			// The behaviour can ask the page for blob details through readBlobInfo while it
			// processes the HTML.
			escapedValue = await mBehaviour.ProcessHtmlAsync(escapedValue, async encodedBlobUrl =>
			{
				var blobInfo = await mPartWebBrowser.CoreWebView2
					.ExecuteScriptAsync($"readBlobInfo({encodedBlobUrl})");

				return JsonHelper.Deserialize<HTMLEditorBehaviour.BlobInfo>(blobInfo);
			});

			// The value is written when it differs from DataValue or when a binding update is
			// forced.
			if (DataValue != escapedValue | forceBinding)
			{
				mInternalSetDataValue = true;

				SetCurrentValue(DataValueProperty, HtmlHelper.EmbedImages(escapedValue));

				// Pushes the new value to the binding source right away.
				if (forceBinding)
					ForceBinding();

				mInternalSetDataValue = false;
			}
		}

		private void ForceBinding()
		{
			// Only has an effect when DataValue has a binding.
			var exp = BindingOperations.GetBindingExpressionBase(this, iThis.DataPropertyName);
			if (exp != null)
				exp.UpdateSource();
		}

		private void InitBehaviour()
		{
			mBehaviour = new HTMLEditorBehaviour();
		}

		protected override void Dispose(bool disposing)
		{
			// Returns when already disposed or when not called from Dispose.
			if (Disposed || !disposing)
				return;

			// Set before base disposal so deferred EnsureDataValue calls stop.
			mDisposing = disposing;
			base.Dispose(disposing);

			if (ControlDescriptor != null)
				ControlDescriptor.PropertyChanged -= ControlDescriptor_PropertyChanged;

			// Clearing the descriptor runs its change callback, which detaches the handler again
			// without effect.
			ControlDescriptor = null;

			if (mPartBorder != null)
				mPartBorder.Dispose();
			mPartBorder = null;
		}

		protected override void OnWebBrowserDisposing()
		{
			base.OnWebBrowserDisposing();

			// Handlers are detached before the browser is removed from the grid.
			if (mPartWebBrowser.CoreWebView2 != null)
				mPartWebBrowser.CoreWebView2.NavigationCompleted -= WebBrowser_NavigationCompleted;

			mPartWebBrowser.GotFocus -= WebBrowser_GotFocus;
			mPartWebBrowser.LostFocus -= WebBrowser_LostFocus;

			mPartWebBrowserGrid?.Children.Remove(mPartWebBrowser);
		}
	}
}
