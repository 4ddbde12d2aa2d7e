/*
 * Text box that turns typing, the Enter key and clicks on its search icon into a bubbling Search
 * routed event carrying the current text. Each text change restarts a 400 ms timer, so Search also
 * fires once typing pauses. That timer fires on a worker thread, and the event is raised back on
 * the dispatcher. Template parts found in OnApplyTemplate drive a watermark that shows only while
 * the text is empty, plus themed border, text and icon colours that follow keyboard focus.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Routed event data for Search; Text is the box's text at the moment the event was raised.
    /// </summary>
    public class SearchRoutedEventArgs : RoutedEventArgs
    {
        public SearchRoutedEventArgs(RoutedEvent ev, string text)
            : base(ev)
        {
            Text = text;
        }

        public string Text
        {
            get;
            private set;
        }
    }

    public class SearchControl : TextBox, IDisposable
    {
        #region static members
        /// <summary>
        /// Changing the watermark copies it straight into the template's watermark text block, if
        /// the template has one.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(SearchControl),
            new PropertyMetadata(string.Empty, OnWatermarkPropertyChanged));
        // Using a RoutedEvent
        // Declare a routed event:
        public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent("Search", RoutingStrategy.Bubble, typeof(SearchRoutedEventHandler), typeof(SearchControl));
        #endregion

        #region instance members
        /// <summary>
        /// Quiet period in milliseconds after the last text change before an automatic search.
        /// </summary>
        private const double cAutoSearchTimerInterval = 400;

        private bool mDisposedValue;

        /// <summary>
        /// Set on mouse down over the icon; mouse up raises Search only when this is set, so a
        /// press that starts elsewhere and is released over the icon does not search.
        /// </summary>
        private bool mHasPressedIcon;

        private ImageIcon mIcon;

        private ScrollViewer mPartContentHost;

        private Border mPartBorder;

        private TextBlock mWatermarkTextblock;

        private string mLastText;

        private System.Timers.Timer mSearchTimer;

        public SearchControl()
        {
            // Points the style lookup at this type, so the control picks up its own template
            // instead of the TextBox one.
            this.DefaultStyleKey = typeof(SearchControl);
        }

        // Provide CLR accessors for the event:
        public event SearchRoutedEventHandler Search
        {
            add { AddHandler(SearchEvent, value); }
            remove { RemoveHandler(SearchEvent, value); }
        }

        public string Watermark
        {
            get { return (string)GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        private static void OnWatermarkPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SearchControl)d).EnsureWatermark();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // The timer is created only at run time, so in the designer text changes never
            // schedule a search.
            if (!WpfUtility.IsDesignMode(this))
            {
                mSearchTimer = new System.Timers.Timer(cAutoSearchTimerInterval);
                mSearchTimer.Elapsed += SearchTimer_Elapsed;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread and repeats by default, so
        /// the timer is stopped first to fire once per pause, and the event is raised through the
        /// dispatcher. The disposed check keeps a tick already in progress from raising Search
        /// after Dispose.
        /// </summary>
        private void SearchTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            mSearchTimer?.Stop();

            if (!mDisposedValue)
                this.Dispatcher.SafeInvoke(() => this.RaiseEvent(new SearchRoutedEventArgs(SearchEvent, Text)));
        }

        /// <summary>
        /// Looks up the four named template parts before the base call; any part missing from the
        /// template stays null, and every later use checks for that.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mPartBorder = this.Template.FindName("PART_Border", this) as Border;
            mIcon = this.Template.FindName("SearchIcon", this) as ImageIcon;
            mPartContentHost = this.Template.FindName("PART_ContentHost", this) as ScrollViewer;
            mWatermarkTextblock = this.Template.FindName("WatermarkTextblock", this) as TextBlock;

            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartBorder != null)
                {
                    mPartBorder.BorderThickness = new Thickness(1);
                }

                if (mIcon != null)
                {
                    mIcon.MouseLeftButtonDown += Icon_MouseLeftButtonDown;
                    mIcon.MouseLeftButtonUp += Icon_MouseLeftButtonUp;
                }

                if (mPartContentHost != null)
                {
                    mPartContentHost.Background = Brushes.Transparent;
                }
            }

            EnsureWatermark();
            EnsureVisualState();
        }

        private void Icon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mHasPressedIcon = true;
        }

        private void Icon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mHasPressedIcon)
            {
                this.RaiseEvent(new SearchRoutedEventArgs(SearchEvent, Text));
            }

            mHasPressedIcon = false;
        }

        /// <summary>
        /// Enter raises Search at once, independent of the pending timer. Escape and Cancel are
        /// marked handled in the preview phase, so the TextBox and any bubbling KeyDown handlers
        /// never see them.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (Keyboard.IsKeyDown(Key.Return) && (Keyboard.Modifiers & ModifierKeys.None) == 0)
            {
                this.RaiseEvent(new SearchRoutedEventArgs(SearchEvent, Text));
            }

            if (e.Key == Key.Cancel || e.Key == Key.Escape)
            {
                e.Handled = true;
            }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            mLastText = Text;

            EnsureVisualState();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            EnsureVisualState();
        }

        /// <summary>
        /// Swaps the watermark and the text host: empty text shows the watermark and collapses the
        /// host. The host is hidden only when a watermark block exists, so a template without one
        /// never loses its text area. Every change then restarts the timer; three keys 100 ms apart
        /// raise Search once, 400 ms after the third.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            if (mWatermarkTextblock != null)
            {
                mWatermarkTextblock.Visibility = string.IsNullOrEmpty(Text) ? Visibility.Visible : Visibility.Collapsed;
            }

            if (mPartContentHost != null && mWatermarkTextblock != null)
            {
                mPartContentHost.Visibility = string.IsNullOrEmpty(Text) ? Visibility.Collapsed : Visibility.Visible;
            }

            mSearchTimer?.Stop();
            mSearchTimer?.Start();
        }

        /// <summary>
        /// Recolours from the current focus state; called on template application and on each focus
        /// gain or loss. In the designer it uses fixed white and dark gray instead of theme
        /// brushes.
        /// </summary>
        private void EnsureVisualState()
        {
            // design time
            if (WpfUtility.IsDesignMode(this))
            {
                if (mPartBorder != null)
                {
                    mPartBorder.Background = Brushes.White;
                    mPartBorder.BorderBrush = Brushes.DarkGray;
                }

                return;
            }

            if (mPartBorder != null)
            {
                if (IsKeyboardFocused || IsKeyboardFocusWithin)
                {
                    mPartBorder.Background = ControlTheme.ThemedResources.ControlBackgroundFocused;
                    mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorderFocused;
                }
                else
                {
                    mPartBorder.Background = ControlTheme.ThemedResources.ControlBackground;
                    mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                }
            }

            // Foreground color
            if (IsKeyboardFocused || IsKeyboardFocusWithin)
            {
                this.Foreground = ControlTheme.ThemedResources.FontColorSelected;
            }
            else
            {
                this.Foreground = ControlTheme.ThemedResources.FontColor;
            }

            // Icon brush color
            if (mIcon != null)
            {
                if (IsKeyboardFocused || IsKeyboardFocusWithin)
                {
                    mIcon.IconBrush = ControlTheme.ThemedResources.FontColorSelected;
                }
                else
                {
                    mIcon.IconBrush = ControlTheme.ThemedResources.IconColor;
                }
            }

            // text selection brush color
            this.SelectionBrush = ControlTheme.ThemedResources.ControlSelection;
        }

        private void EnsureWatermark()
        {
            if (mWatermarkTextblock != null)
            {
                mWatermarkTextblock.Text = Watermark ?? string.Empty;
            }
        }

        /// <summary>
        /// Stops and releases the timer before detaching the icon handlers, and sets mDisposedValue
        /// so a timer tick already running does not raise Search.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposedValue)
            {
                if (disposing)
                {
                    if (mSearchTimer != null)
                    {
                        mSearchTimer.Stop();
                        mSearchTimer.Elapsed -= SearchTimer_Elapsed;
                        mSearchTimer.Dispose();
                        mSearchTimer = null;
                    }

                    if (mIcon != null)
                    {
                        mIcon.MouseLeftButtonDown -= Icon_MouseLeftButtonDown;
                        mIcon.MouseLeftButtonUp -= Icon_MouseLeftButtonUp;
                    }
                }

                mDisposedValue = true;
            }
        }

        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
