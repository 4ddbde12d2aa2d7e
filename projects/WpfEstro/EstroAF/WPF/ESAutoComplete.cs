/*
 * Text box control that suggests matches from a query in a popup list under or above the text.
 * Typing restarts a 400 ms timer. When it fires, the trimmed text is checked against
 * MinimunCharNumber and sent to the behaviour's AutoCompleteAsync, whose callback SetTips fills
 * the list and opens the popup. Text and DataValue copy each other through their change callbacks,
 * except while IsSelectingItem is set. SelectText sets that flag while a tip chosen by mouse or
 * Return is written once and ItemSelected is raised. Filter requests from the behaviour pass
 * through the control descriptor's delegate and the BrowserFilter event, with calls moved to the
 * UI thread, and Dispose detaches the timer, behaviour and list.
 */
#pragma warning disable 618

namespace Pellarex.EstroAF.WPF
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.ControlBehaviours;
    
    using Timer = System.Timers.Timer;
    using ControlTheme = Pellarex.EstroAF.WPF.Core.ControlTheme;


    public class ESAutoComplete : TextboxBase
    {
        #region Properties

        /// <summary>
        /// A System.Timers timer, so Elapsed runs on a pool thread rather than the UI thread; it is
        /// created in OnApplyTemplate outside design mode and is null before that and after
        /// Dispose.
        /// </summary>
        private Timer mTimer;
        protected Path mPartImageIconPath;
        protected Popup mPartPopup;
        protected ListBox mPartAutoCompleteTips;
        protected TextBlock mWatermarkTextElement;
        protected System.Windows.Controls.Panel mMainPanel;

		/// <summary>
		/// True only inside SelectText; while set, Text and DataValue stop copying into each other
		/// and OnTextChanged does not restart the tip timer, so committing a tip does not start a
		/// new query.
		/// </summary>
		private bool IsSelectingItem;

        /// <summary>
        /// Resolved in OnInitResources from TipListItemContainerStyle or a named resource, and
        /// pushed onto the tip list by EnsureTipListItemStyle.
        /// </summary>
        private Style mTipListItemStyle;

        public event EventHandler<AutoCompleteBrowserFilterEventArgs> BrowserFilter;

        public static readonly DependencyProperty AutoCompleteTipPlacementProperty = DependencyProperty.Register("AutoCompleteTipPlacement", typeof(PlacementMode), typeof(ESAutoComplete), new UIPropertyMetadata(PlacementMode.Bottom));
        public static readonly DependencyProperty TipItemsSourceProperty = DependencyProperty.Register("TipItemsSource", typeof(IEnumerable), typeof(ESAutoComplete), new UIPropertyMetadata(null));
        /// <summary>
        /// The trimmed text must be at least this long before a query runs: with 3, the text " ab "
        /// trims to "ab", length 2, and no query is made.
        /// </summary>
        public static readonly DependencyProperty MinimunCharNumberProperty = DependencyProperty.Register("MinimunCharNumber", typeof(int), typeof(ESAutoComplete), new UIPropertyMetadata(1));
        /// <summary>
        /// Changing the query while the popup is open clears and closes the tips, so results from
        /// the previous query are not left on screen.
        /// </summary>
        public static readonly DependencyProperty QueryNameProperty = DependencyProperty.Register("QueryName", typeof(string), typeof(ESAutoComplete), new UIPropertyMetadata(string.Empty, OnQueryNameChanged));
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ESAutoComplete), new UIPropertyMetadata(null));
        public static readonly DependencyProperty TipListItemContainerStyleProperty = DependencyProperty.Register("TipListItemContainerStyle", typeof(Style), typeof(ESAutoComplete), new FrameworkPropertyMetadata(null, OnTipListItemContainerStyleChanged));
        public static readonly DependencyProperty IncludeUserDataProperty = DependencyProperty.Register("IncludeUserData", typeof(bool), typeof(ESAutoComplete), new UIPropertyMetadata(false, OnIncludeUserDataChanged));
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(TextboxBase), new UIPropertyMetadata(string.Empty));
        /// <summary>
        /// Binds two-way by default, and the constructor sets UpdateSourceTrigger to Explicit;
        /// OnLostKeyboardFocus calls UpdateSource on the binding expression it finds for
        /// DataPropertyName.
        /// </summary>
        public static readonly DependencyProperty DataValueProperty = DependencyProperty.Register("DataValue", typeof(object), typeof(ESAutoComplete), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDataValuePropertyChanged));
        /// <summary>
        /// Direct routing: the event is raised only on this control, from SelectText.
        /// </summary>
        public static RoutedEvent ItemSelectedEvent = EventManager.RegisterRoutedEvent("ItemSelected", RoutingStrategy.Direct, typeof(EventHandler<ItemSelectedEventArg>), typeof(ESAutoComplete));

        static ESAutoComplete()
        {
            // Giving this class its own metadata for the shared Text property routes every text
            // change to OnTextPropertyChanged.
            TextBox.TextProperty.AddOwner(typeof(ESAutoComplete), new FrameworkPropertyMetadata(string.Empty, OnTextPropertyChanged));
        }

        public ESAutoComplete()
            : base()
        {
            DefaultStyleKey = typeof(ESAutoComplete);
            mPropertyName = DataValueProperty;
            UpdateSourceTrigger = UpdateSourceTrigger.Explicit;
            VerticalAlignment = VerticalAlignment.Top;
        }

        /// <summary>
        /// Copies the new text into DataValue; OnDataValuePropertyChanged copies back, and the loop
        /// ends because WPF raises no change when the value set is equal, e.g. typing "abc" sets
        /// DataValue to "abc", which sets Text to the same "abc" and stops.
        /// </summary>
        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var autoComplete = d as ESAutoComplete;
			if (!autoComplete.IsSelectingItem)
			{
	            autoComplete.SetValue(DataValueProperty, e.NewValue);
			}
            autoComplete.EnsureWatermark();
        }

        /// <summary>
        /// Takes QueryName from the descriptor only when it is an AutoCompleteControlDescriptor;
        /// other descriptor types leave QueryName unchanged.
        /// </summary>
        protected override void OnEnsureControlDescriptor()
        {
            var cd = ControlDescriptor as AutoCompleteControlDescriptor;
            if (cd != null)
            {
                this.QueryName = cd.QueryName;
            }
        }

        /// <summary>
        /// The update is moved onto the dispatcher thread before the dependency property is set,
        /// and only a change of QueryName is picked up.
        /// </summary>
        protected override void OnControlDescriptorValueChangedCore(PropertyChangedEventArgs e)
        {
            Dispatcher.SafeInvoke(() =>
            {
                var cd = ControlDescriptor as AutoCompleteControlDescriptor;
                if (cd != null)
                {
                    if (e.PropertyName == nameof(AutoCompleteControlDescriptor.QueryName))
                    {
                        this.QueryName = cd.QueryName;
                    }
                }

            }, CancellationToken);
        }


        public PlacementMode AutoCompleteTipPlacement
        {
            get { return (PlacementMode)GetValue(AutoCompleteTipPlacementProperty); }
            set { SetValue(AutoCompleteTipPlacementProperty, value); }
        }

        /// <summary>
        /// False before the template supplies the popup part.
        /// </summary>
        public bool IsDropDownOpen
        {
            get
            {
                return mPartPopup != null && mPartPopup.IsOpen;
            }
        }

        public IEnumerable TipItemsSource
        {
            get { return (IEnumerable)GetValue(TipItemsSourceProperty); }
            set { SetValue(TipItemsSourceProperty, value); }
        }

        public int MinimunCharNumber
        {
            get { return (int)GetValue(MinimunCharNumberProperty); }
            set { SetValue(MinimunCharNumberProperty, value); }
        }

        public string QueryName
        {
            get { return (string)GetValue(QueryNameProperty); }
            set { SetValue(QueryNameProperty, value); }
        }

        /// <summary>
        /// SetTips(null) sets a null ItemsSource and closes the popup.
        /// </summary>
        private static void OnQueryNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var autoC = d as ESAutoComplete;

            if (autoC.mPartPopup != null && autoC.mPartPopup.IsOpen)
            {
                autoC.SetTips(null);
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }
        public Style TipListItemContainerStyle
        {
            get { return (Style)GetValue(TipListItemContainerStyleProperty); }
            set { SetValue(TipListItemContainerStyleProperty, value); }
        }

        private static void OnTipListItemContainerStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var gen = (ESAutoComplete)d;
            gen.EnsureTipListItemStyle();
        }

        public bool IncludeUserData
        {
            get { return (bool)GetValue(IncludeUserDataProperty); }
            set { SetValue(IncludeUserDataProperty, value); }
        }

        /// <summary>
        /// Behaviour is null before InitBehaviour and after Dispose, so the value is also copied in
        /// OnApplyTemplate.
        /// </summary>
        private static void OnIncludeUserDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var autoC = d as ESAutoComplete;
            if (autoC.Behaviour != null)
            {
                autoC.Behaviour.IncludeUserData = (bool)e.NewValue;
            }
        }

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>
        /// Treats the value as empty when DataValue is null or an empty string; any other
        /// non-string object counts as a value. E.g. Watermark "Search" with DataValue "" shows the
        /// text; it is hidden, not collapsed, so the layout keeps its space.
        /// </summary>
        private void EnsureWatermark()
        {
            if (mWatermarkTextElement != null)
            {
                var noValue = DataValue == null;
                var strData = DataValue as string;
                if (strData != null)
                {
                    noValue = string.IsNullOrEmpty(strData);
                }
				if (!string.IsNullOrEmpty(this.Watermark) & noValue)
				{
					mWatermarkTextElement.Visibility = Visibility.Visible;
				}
				else
				{
	                mWatermarkTextElement.Visibility = Visibility.Hidden;
				}
			}
		}

        public object DataValue
        {
            get { return GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }

        /// <summary>
        /// While focused, SetLastDataValue is called first; then the value is copied into Text
        /// unless a tip is being committed.
        /// </summary>
        private static void OnDataValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var autoComplete = d as ESAutoComplete;
            if (autoComplete.HasKeyboardFocus())
            {
                autoComplete.SetLastDataValue();
            }

            if (!autoComplete.IsSelectingItem)
            {
                autoComplete.SetValue(TextBox.TextProperty, e.NewValue);
            }
        }


        #endregion

        #region Routed Event

        public event EventHandler<ItemSelectedEventArg> ItemSelected
        {
            add { AddHandler(ItemSelectedEvent, value); }
            remove { RemoveHandler(ItemSelectedEvent, value); }
        }

        /// <summary>
        /// Cast of the base field created in InitBehaviour.
        /// </summary>
        private AutoCompleteBehaviour Behaviour
        {
            get { return (AutoCompleteBehaviour)mBehaviour; }
        }

        /// <summary>
        /// In design mode the behaviour is created but gets no handlers and no filter delegate.
        /// </summary>
        protected override void InitBehaviour()
        {
            mBehaviour = new AutoCompleteBehaviour();

            if (!this.IsDesignMode())
            {
                mBehaviour.FormatText += FormatText;
                mBehaviour.PropertyChanged += AutoCompleteBehaviour_PropertyChanged;
                Behaviour.BrowserFilter = ESAutoComplete_BrowserFilter;
                mBehaviour.Text = string.Empty;
            }
        }

        /// <summary>
        /// Called by the behaviour when it builds filters. With a descriptor that has a
        /// BrowserFilter delegate, the delegate runs through the manager and then the BrowserFilter
        /// event is raised. The caller waits until both finish, so changed Filters are in e on
        /// return. Without descriptor or delegate only the event is raised.
        /// </summary>
        private void ESAutoComplete_BrowserFilter(AutoCompleteBrowserFilterEventArgs e)
        {
            AutoCompleteControlDescriptor cd = this.GetControlDescriptor();
            if (cd != null)
            {
                IUIManager mgr = this.mContainerSettings?.Manager;
                if (cd != null && cd.BrowserFilter != null)
                {
                    var args = new AutoCompleteBrowserFilterArg();
                    args.Filters = e.Filters;
                    args.Filters.ForceWherePattern = e.Filters.ForceWherePattern;

                    // Manual-reset handle set in finally, so WaitOne also returns when the
                    // descriptor delegate or an event handler throws.
                    EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                    mgr.CallControlDescriptorDelegate(() =>
                    {
                        try
                        {
                            cd.BrowserFilter(args);
                            e.Filters = args.Filters;
                            e.Filters.ForceWherePattern = args.Filters.ForceWherePattern;

                            this.RaiseBrowserFilter(e);

                        }
                        finally
                        {
                            ewh.Set();
                        }
                    }, this.CancellationToken);

                    ewh.WaitOne();
                    return;
                }

                this.RaiseBrowserFilter(e);
            }
            else
            {
                this.RaiseBrowserFilter(e);
            }

        }

        /// <summary>
        /// Handlers get a fresh args object holding the same Filters; after the dispatcher call,
        /// its Filters and ForceWherePattern are copied back into e, so a handler may replace the
        /// Filters object.
        /// </summary>
        private void RaiseBrowserFilter(AutoCompleteBrowserFilterEventArgs e)
        {
            if (BrowserFilter != null)
            {
                var evArg = new AutoCompleteBrowserFilterEventArgs();
                evArg.Filters = e.Filters;
                evArg.Filters.ForceWherePattern = e.Filters.ForceWherePattern;

                this.Dispatcher.SafeInvoke(() =>
                {
                    BrowserFilter(this, evArg);
                    
                }, this.CancellationToken);

                e.Filters = evArg.Filters;
                e.Filters.ForceWherePattern = evArg.Filters.ForceWherePattern;
            }
        }

        /// <summary>
        /// Reads the descriptor directly when already on the dispatcher thread and through
        /// SafeInvoke otherwise, since the filter path can arrive from another thread.
        /// </summary>
        private AutoCompleteControlDescriptor GetControlDescriptor()
        {
            if (Thread.CurrentThread.ManagedThreadId == Dispatcher.Thread.ManagedThreadId)
            {
                return this.ControlDescriptor as AutoCompleteControlDescriptor;
            }
            else
            {
                return this.Dispatcher.SafeInvoke(() => 
                {
                    return this.ControlDescriptor as AutoCompleteControlDescriptor;

                }, this.CancellationToken);
            }
        }

        /// <summary>
        /// Forwards to the base handler, then refreshes the watermark when the behaviour's Text
        /// changes.
        /// </summary>
        private void AutoCompleteBehaviour_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            mBehaviour_PropertyChanged(sender, e);
            if (e.PropertyName == nameof(mBehaviour.Text))
            {
                EnsureWatermark();
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// Adds a warning after the base checks when QueryName is set; per its message text, that
        /// means both QueryName and ControlDescriptor are assigned.
        /// </summary>
        protected override void OnCheckBindingProperties()
        {
            base.OnCheckBindingProperties();
            if (!string.IsNullOrEmpty(QueryName))
            {
                mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà QueryName che ControlDescriptor assegnate",
                    -1, MessageType.Warning, Description));
            }
        }

        /// <summary>
        /// Parts missing from the template leave their fields null. EnsurePlacement runs after
        /// base.OnApplyTemplate because it uses mPartContentHost, which this class does not assign.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mMainPanel = this.Template.FindName("PART_MainContainer", this) as Panel;
            mPartImageIconPath = this.Template.FindName("PART_Image", this) as Path;
            mPartPopup = this.Template.FindName("PART_Popup", this) as Popup;
            mPartAutoCompleteTips = this.Template.FindName("PART_AutoCompleteTip", this) as ListBox;
            mWatermarkTextElement = this.Template.FindName("WatermarkTextElement", this) as TextBlock;

            base.OnApplyTemplate();

            if (!this.IsDesignMode())
            {
                EnsurePlacement();
                EnsureTipsItemTemplate();

                // The 400 ms interval is the pause after the last keystroke before a query runs.
                mTimer = new Timer(400);
                mTimer.Elapsed += mTimer_Elapsed;

                // Preview handler, so a click on a tip is taken before the ListBox processes it.
                mPartAutoCompleteTips.PreviewMouseDown += mListBox_PreviewMouseDown;

                Behaviour.IncludeUserData = IncludeUserData;

                this.EnsureWatermark();
            }

            EnsureTipListItemStyle();
            OnEnsureVisualState();
            OnEnsureForeground();
        }

        private void EnsureTipsItemTemplate()
        {
            if (mPartAutoCompleteTips != null)
            {
                mPartAutoCompleteTips.ItemTemplate = ItemTemplate;
            }
        }

        /// <summary>
        /// Placement is read only here, so a later change to AutoCompleteTipPlacement moves the
        /// popup only after the template is applied again.
        /// </summary>
        private void EnsurePlacement()
        {
            if (mPartPopup != null)
            {
                mPartPopup.Placement = AutoCompleteTipPlacement;
                mPartPopup.PlacementTarget = mPartContentHost;
            }
        }

        /// <summary>
        /// Outside design mode the watermark uses the XAML foreground if set, else the theme font
        /// colour, and the icon switches to the focused colour while the control or a child has
        /// focus; the designer gets fixed black brushes.
        /// </summary>
        protected override void OnEnsureForeground()
        {
            base.OnEnsureForeground();

            if (!this.IsDesignMode())
            {
                if (mWatermarkTextElement != null)
                {
                    {
                        mWatermarkTextElement.Foreground = mXamlForeground != null ? mXamlForeground : ControlTheme.ThemedResources.FontColor;
                    }
                }

                if (mPartImageIconPath != null)
                {
                    mPartImageIconPath.Fill = ControlTheme.ThemedResources.FontColorAlternative;

                    if (this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused)
                    {
                        mPartImageIconPath.Fill = ControlTheme.ThemedResources.FontColorFocused;
                    }
                }
            }
            else
            {
                if (this.mWatermarkTextElement != null)
                {
                    this.mWatermarkTextElement.Foreground = mXamlForeground != null ? mXamlForeground : Brushes.Black;
                }

                if (mPartImageIconPath != null)
                {
                    mPartImageIconPath.Fill = Brushes.Black;
                    if (this.IsFocused || this.IsKeyboardFocusWithin || this.IsKeyboardFocused)
                    {
                        mPartImageIconPath.Fill = Brushes.Black;
                    }
                }
            }
        }

        /// <summary>
        /// Minimum height and tip list colours come from the theme, with an explicit XAML
        /// background taking precedence; the designer uses 18 and fixed brushes.
        /// </summary>
        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();

            if (!this.IsDesignMode())
            {
                if (mMainPanel != null)
                {
                    mMainPanel.MinHeight = ControlTheme.ThemedResources.ContentHeight;
                }

                if (mPartAutoCompleteTips != null)
                {
                    mPartAutoCompleteTips.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
                    mPartAutoCompleteTips.Background = mXamlBackground != null ? mXamlBackground : ControlTheme.ThemedResources.ControlBackground;
                }
            }
            else
            {
                if (mMainPanel != null)
                {
                    mMainPanel.MinHeight = 18;
                }

                if (mPartAutoCompleteTips != null)
                {
                    mPartAutoCompleteTips.BorderBrush = Brushes.Gray;
                    mPartAutoCompleteTips.Background = mXamlBackground != null ? mXamlBackground : Brushes.White;
                }
            }
        }

        /// <summary>
        /// Only clicks with X at least 0 and Y above the list's actual height are handled. The
        /// clicked element's ListBoxItem ancestor is selected, focus returns to the text box and
        /// the item is committed. Marking the event handled keeps the ListBox from processing the
        /// click further.
        /// </summary>
        private void mListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(mPartAutoCompleteTips);

            if (p.X >= 0 && p.Y < mPartAutoCompleteTips.ActualHeight)
            {
                var lbi = (e.OriginalSource as FrameworkElement).GetVisualParent<ListBoxItem>();
                if (lbi != null)
                {
                    lbi.IsSelected = true;
                    this.Focus();
                    SelectText(lbi.DataContext as AutoCompleteItem);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Removes itself on first call, so it cancels a single focus loss by marking it handled.
        /// </summary>
        private void ESAutoComplete_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.PreviewLostKeyboardFocus -= ESAutoComplete_PreviewLostKeyboardFocus;
            e.Handled = true;
        }

        /// <summary>
        /// The flag is set before anything else so the DataValue and Text assignments below are not
        /// copied into each other and do not restart the timer; both are therefore set explicitly.
        /// An exception thrown by an ItemSelected handler goes to the behaviour's ShowMessage, and
        /// for TargetInvocationException its inner exception is shown. The flag is cleared in
        /// finally.
        /// </summary>
        private void SelectText(AutoCompleteItem selectedItem)
        {
			this.IsSelectingItem = true;
            mPartPopup.IsOpen = false;

            this.DataValue = selectedItem.FirstValue;
            this.Text = selectedItem.FirstValue;
            this.SelectAll();
            ItemSelectedEventArg eventArg = new ItemSelectedEventArg();
            try
            {
                eventArg.Item = selectedItem;
                eventArg.RoutedEvent = ESAutoComplete.ItemSelectedEvent;
                eventArg.Source = this;
                this.RaiseEvent(eventArg);

            }
            catch (TargetInvocationException targetException)
            {
                mBehaviour.ShowMessage(targetException.InnerException);
            }
            catch (Exception ex)
            {
                mBehaviour.ShowMessage(ex);
            }
            finally
            {
				this.IsSelectingItem = false;
            }
        }

        /// <summary>
        /// Stops the timer so each burst of typing triggers one query. Text, QueryName and the
        /// minimum are read, and the query started, on the UI thread; e.g. with minimum 2 the text
        /// " a" trims to "a", length 1, and nothing is queried, leaving the current popup as it is.
        /// </summary>
        private void mTimer_Elapsed(object sender, EventArgs e)
        {
            this.mTimer.Stop();

            string actualText = null;
            string queryName = null;
            int minCharNumber = 0;

            Dispatcher.SafeInvoke(() =>
            {
                actualText = this.Text.Trim();
                queryName = QueryName;
                minCharNumber = MinimunCharNumber;
                if (actualText.Length >= minCharNumber)
                {
                    Behaviour.QueryName = queryName;
                    Behaviour.AutoCompleteAsync(actualText, SetTips, ExceptionHandler);
                }
            }, CancellationToken);
        }


        /// <summary>
        /// Query callback and reset path. It posts to the dispatcher with SafeBeginInvoke, so it
        /// can be called from any thread, and does nothing when the list or popup part is missing.
        /// </summary>
        private void SetTips(List<AutoCompleteItem> tips)
        {
            Dispatcher.SafeBeginInvoke(() =>
            {
                if (mPartAutoCompleteTips != null && this.mPartPopup != null)
                {
                    this.TipItemsSource = tips;
                    // Subscribed before ItemsSource is set so container generation for the new
                    // items is observed; the handler removes itself once containers exist.
                    this.mPartAutoCompleteTips.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                    this.mPartAutoCompleteTips.ItemsSource = tips;

                    // A non-empty list opens the popup sized to the border's width with the first
                    // tip selected; null or empty closes it.
                    if (mPartPopup != null && tips != null && tips.Count > 0)
                    {
                        mPartPopup.IsOpen = true;

                        mPartPopup.Width = this.mPartBorder.ActualWidth;

                        mPartAutoCompleteTips.SelectedIndex = 0;
                    }
                    else
                    {
                        mPartPopup.IsOpen = false;
                    }
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Once containers are generated, or on cancellation, it unsubscribes and paints each
        /// generated container with the themed focused background and border; items without a
        /// container, where ContainerFromItem returns null, are skipped.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (CancellationToken.IsCancellationRequested || mPartAutoCompleteTips.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                mPartAutoCompleteTips.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                foreach (object o in mPartAutoCompleteTips.Items)
                {
                    if (mPartAutoCompleteTips.ItemContainerGenerator.ContainerFromItem(o) is ListBoxItem item)
                    {
                        item.Background = ControlTheme.ThemedResources.ControlBackgroundFocused;
                        item.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
                    }
                }
            }
        }

        /// <summary>
        /// Editing starts a query only when the control is editable, enabled, not committing a tip,
        /// and mIsDataBindingInitialized is true; text set before that starts none.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

			if (!this.IsReadOnly && this.IsEnabled && !this.IsSelectingItem && mIsDataBindingInitialized)
			{
				RestartTipTimer();
			}
		}

        /// <summary>
        /// Stop then Start resets the interval, so with keys at 0, 250 and 500 ms the timer fires
        /// at 900 ms; nothing starts while the behaviour's Text is empty.
        /// </summary>
        private void RestartTipTimer()
        {
            if (mTimer != null && !string.IsNullOrEmpty(mBehaviour.Text))
            {
                mTimer.Stop();
                mTimer.Start();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (this.IsDesignMode())
            {
                return;
            }

			if (this.IsReadOnly || !this.IsEnabled)
			{
				return;
			}

			// For typing keys, i.e. not navigation, system, Escape, Return or Space, the pending
			// query is cancelled and the tip selection cleared; OnTextChanged restarts the timer
			// if the text then changes.
			if (!this.IsReadOnly && this.IsEnabled && (Keyboard.Modifiers & ModifierKeys.None) == 0 && !e.Handled && !IsNavigationKey(e.Key) && e.SystemKey == 0 &&
				e.Key != Key.Escape && e.Key != Key.Return && e.Key != Key.Space)
            {
                mTimer.Stop();
                mPartAutoCompleteTips.SelectedItem = null;
            }

            // With the popup open, navigation keys move focus into the list and step from the
            // current selection, or from 0 when none or the first is selected: SelectedIndex 2
            // with Down gives 3; no selection with Down gives 1.
            if (IsNavigationKey(e.Key) && mPartPopup.IsOpen)
            {
                if (!mPartAutoCompleteTips.IsFocused)
                {
                    FocusManager.SetFocusedElement(this, mPartAutoCompleteTips);
                }

                int itemIndex = 0;
                if (mPartAutoCompleteTips.SelectedIndex > 0)
                {
                    itemIndex = mPartAutoCompleteTips.SelectedIndex;
                }

                // Bottom and Top both map Up to the previous tip and Down to the next; other
                // placements and other navigation keys return early, skipping
                // base.OnPreviewKeyDown.
                switch (AutoCompleteTipPlacement)
                {
                    case PlacementMode.Bottom:
                        if (e.Key == Key.Up)
                        {
                            itemIndex--;
                        }
                        else if (e.Key == Key.Down)
                        {
                            itemIndex++;
                        }
                        else
                        {
                            return;
                        }
                        break;

                    case PlacementMode.Top:
                        if (e.Key == Key.Up)
                        {
                            itemIndex--;
                        }
                        else if (e.Key == Key.Down)
                        {
                            itemIndex++;
                        }
                        else
                        {
                            return;
                        }
                        break;

                    default:
                        return;
                }

                // An index outside the list, e.g. -1 after Up from the first tip, leaves the
                // selection unchanged and the key unhandled.
                if (itemIndex >= 0 && itemIndex < mPartAutoCompleteTips.Items.Count)
                {
                    var lbi = mPartAutoCompleteTips.ItemContainerGenerator.ContainerFromIndex(itemIndex);
                    mPartAutoCompleteTips.SelectedIndex = itemIndex;
                    mPartAutoCompleteTips.ScrollIntoView(mPartAutoCompleteTips.SelectedItem);
                    e.Handled = true;
                }
            }

            // Return is always marked handled. It commits the selected tip if there is one and
            // stops the timer so no query follows the commit.
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                if (mPartAutoCompleteTips.SelectedItem != null)
                {
                    this.SelectText(mPartAutoCompleteTips.SelectedItem as AutoCompleteItem);
                }
                this.mTimer.Stop();
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// The popup closes only when focus has left both the control and the popup, so focus
        /// moving into the tip list keeps it open; then the binding source is updated explicitly.
        /// </summary>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (!this.IsKeyboardFocusWithin && mPartPopup != null && !mPartPopup.IsKeyboardFocusWithin)
            {
                mPartPopup.IsOpen = false;

                if (BindingOperations.GetBindingExpression(this, DataPropertyName) is BindingExpression be)
                {
                    be.UpdateSource();
                }
            }
        }

        /// <summary>
        /// Membership test against the shared set of list-navigation keys.
        /// </summary>
        internal bool IsNavigationKey(Key key)
        {
            return WpfUtility.ItemsNavigationKeys.Contains(key);
        }

        /// <summary>
        /// Timer and behaviour are unsubscribed before disposal, so no callback reaches this
        /// control afterwards; the tip list is detached and cleared, and bindings, handlers and
        /// template are dropped last.
        /// </summary>
        protected override void Dispose()
        {
            base.Dispose();

            if (mTimer != null)
            {
                mTimer.Stop();
                mTimer.Elapsed -= mTimer_Elapsed;
                mTimer.Dispose();
            }

            mTimer = null;

            if (mBehaviour != null)
            {
                mBehaviour.FormatText -= FormatText;
                mBehaviour.PropertyChanged -= AutoCompleteBehaviour_PropertyChanged;
                Behaviour.BrowserFilter = null;
                ((IDisposable)mBehaviour).Dispose();
                mBehaviour = null;
            }

            this.ClearValue(ESAutoComplete.TipItemsSourceProperty);

            if (mPartAutoCompleteTips != null)
            {
                mPartAutoCompleteTips.PreviewMouseDown -= mListBox_PreviewMouseDown;
                mPartAutoCompleteTips.ClearValue(ListBox.ItemsSourceProperty);
            }

            mPartAutoCompleteTips = null;


            BindingOperations.ClearAllBindings(this);
            this.VisualTreeRemoveAllEventHandlers();
            this.Template = null;
        }

        /// <summary>
        /// When TipListItemContainerStyle is unset or the system default, the named resource is
        /// used; otherwise the explicit style.
        /// </summary>
        protected override void OnInitResources()
        {
            base.OnInitResources();

            if (this.IsSystemDefaultOrNull(TipListItemContainerStyleProperty))
            {
                mTipListItemStyle = this.SafeFindResource<Style>("ESAutoCompleteTips.ItemContainerStyle", false);
            }
            else
            {
                mTipListItemStyle = TipListItemContainerStyle;
            }

            EnsureTipListItemStyle();
        }

        /// <summary>
        /// Applies the cached style, not the property directly, so a new TipListItemContainerStyle
        /// shows after OnInitResources resolves it again; before the template it does nothing.
        /// </summary>
        private void EnsureTipListItemStyle()
        {
            if (mPartAutoCompleteTips != null)
            {
                mPartAutoCompleteTips.ItemContainerStyle = mTipListItemStyle;
            }
        }

        /// <summary>
        /// Adds QueryName to the design properties list returned by the base class.
        /// </summary>
        protected override List<string> OnGetDesignProperties()
        {
            var l = base.OnGetDesignProperties();
            l.Add(nameof(ESAutoComplete.QueryName));
            return l;
        }

        #endregion
    }

    /// <summary>
    /// Carries the committed AutoCompleteItem to ItemSelected handlers.
    /// </summary>
    public class ItemSelectedEventArg : RoutedEventArgs
    {
        public AutoCompleteItem Item { get; set; }
    }
}
