/*
 * Provides the container for each item of a GenericListBox. It draws selection, keyboard focus and
 * enabled state through named template shapes and theme brushes. At initialization it reads the
 * data item's IsSelected and IsVisible values through the owner's reflection info and subscribes
 * to the item's PropertyChanged, so later changes in the data move the container's selection and
 * visibility. Mouse clicks report selection to the owner through NotifyItemSelected. Enter or
 * Space, and any other IsSelected change to true, pass through OnIsSelectedChanged, which notifies
 * the owner when the data item is not already its SelectedItem. Dispose removes the subscriptions
 * before clearing DataContext.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    [DefaultEvent("Selected")]
    public class GenericListBoxItem : ContentControl, IDisposable
    {
        #region Fields

        public static readonly DependencyProperty IsSelectedProperty;

        public static readonly RoutedEvent SelectedEvent;
        public static readonly RoutedEvent UnselectedEvent;

        protected Brush mXamlForeground;
        protected Brush mXamlBackground;

        protected ContentPresenter mPartContentPresenter = null;
        protected Shape mPartBackground = null;
        protected Shape mPartFocusBound = null;
        /// <summary>
        /// Holds PART_SelectedShape, filled with the selected-border brush and shown only while the
        /// item is selected.
        /// </summary>
        protected Shape act = null;

        #endregion Fields

        #region Constructors

        static GenericListBoxItem()
        {
            SelectedEvent = Selector.SelectedEvent.AddOwner(typeof(GenericListBoxItem));
            UnselectedEvent = Selector.UnselectedEvent.AddOwner(typeof(GenericListBoxItem));
            // Reuses Selector.IsSelectedProperty, so the Selector's own container selection and
            // the owner's PrepareContainerForItemOverride set this same property and trigger
            // OnIsSelectedChanged.
            IsSelectedProperty = Selector.IsSelectedProperty.AddOwner(typeof(GenericListBoxItem),
                new FrameworkPropertyMetadata(false, OnIsSelectedChanged));

            var type = typeof(GenericListBoxItem);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(type));
            UIElement.IsEnabledProperty.AddOwner(type, new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsEnabledPropertyChanged)));
        }

        public GenericListBoxItem()
        {
            // Arrow keys enter the item once rather than cycling inside it, and Tab moves within
            // the item's own children.
            KeyboardNavigation.SetDirectionalNavigation(this, KeyboardNavigationMode.Once);
            KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Local);
            this.Background = null;
            this.Foreground = null;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Set by the owning list when it creates the container. Several methods use Owner without
        /// a null test, so it must be set before the data item raises changes or the item is
        /// selected.
        /// </summary>
        public GenericListBox Owner
        {
            get;
            internal set;
        }

        #endregion Public Properties

        #region Public Events

        public event RoutedEventHandler Selected
        {
            add { AddHandler(SelectedEvent, value); }
            remove { RemoveHandler(SelectedEvent, value); }
        }

        public event RoutedEventHandler Unselected
        {
            add { AddHandler(UnselectedEvent, value); }
            remove { RemoveHandler(UnselectedEvent, value); }
        }

        #endregion Public Events

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        #region Protected Methods

        protected override void OnInitialized(EventArgs e)
        {
            // Captured before InitResources so only XAML-set brushes count as overrides of the
            // theme brushes.
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            base.OnInitialized(e);

            InitResources();

            if (!WpfUtility.IsDesignMode(this))
            {
                // Subscribing to DataContextChanged only after the first EnsureDataContext avoids
                // running the same hookup twice. Design mode skips data mirroring entirely.
                EnsureDataContext();
                this.DataContextChanged += DynamicContainerControl_DataContextChanged;
            }
        }

        private void DynamicContainerControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the old item's handler is removed here; EnsureDataContext subscribes to the new
            // one.
            INotifyPropertyChanged oldItem = e.OldValue as INotifyPropertyChanged;
            if (oldItem != null)
            { oldItem.PropertyChanged -= item_PropertyChanged; }

            EnsureDataContext();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            mPartContentPresenter = Template.FindName("PART_ContentPresenter", this) as ContentPresenter;
            mPartBackground = Template.FindName("PART_Background", this) as Shape;
            mPartFocusBound = Template.FindName("PART_FocusBound", this) as Shape;
            act = Template.FindName("PART_SelectedShape", this) as Shape;

            WpfUtility.IsDesignMode(this);

            EnsureVisualState();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            EnsureVisualState();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            EnsureVisualState();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Only Enter or Space with no modifier selects, so Ctrl+Space is left for the owning
            // list's expand toggle.
            if (IsEnabled && !e.Handled)
            {
                if (e.Key == Key.Return || e.Key == Key.Space)
                {
                    if (e.SystemKey == Key.None && e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        IsSelected = true;
                    }
                }
            }
            base.OnKeyDown(e);
        }
        #endregion Protected Methods

        #region Private Methods

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        private void EnsureVisualState()
        {
            if (!IsInitialized)
                return;

            Cursor = null;
            // The selected item is taken out of the Tab order, and unselected items remain tab
            // stops.
            IsTabStop = !IsSelected;

            if (IsEnabled)
            {
                // A hand cursor only when the item is enabled and focusable; otherwise the cursor
                // is cleared.
                if (Focusable)
                {
                    Cursor = Cursors.Hand;
                }

                if (mPartBackground != null)
                {
                    if (IsSelected)
                    {
                        mPartBackground.Fill = ControlTheme.ThemedResources.PanelBackgroundSelected;
                    }
                    else
                    {
                        // A background set in XAML is kept for unselected items, and the selected
                        // fill always comes from the theme. While disabled the fill is left as it
                        // was and only the opacity changes.
                        mPartBackground.Fill = mXamlBackground ?? Brushes.Transparent;
                    }
                }
                Opacity = 1;
            }
            else
            {
                Opacity = 0.5;
            }

            if (Owner != null)
            {
                if (mPartContentPresenter != null)
                {
                    // Fonts follow the owning list, which takes its FontSize from the theme in
                    // InitResources.
                    TextElement.SetFontFamily(mPartContentPresenter, Owner.FontFamily);
                    TextElement.SetFontSize(mPartContentPresenter, Owner.FontSize);
                }
            }

            if (act != null)
            {
                act.Fill = ControlTheme.ThemedResources.PanelBorderSelected;
                act.Visibility = IsSelected ? Visibility.Visible : Visibility.Collapsed;
            }

            if (mPartFocusBound != null)
            {
                mPartFocusBound.Fill = ControlTheme.ThemedResources.PanelForeground;
                // The focus shape is visible only while this item itself holds keyboard focus.
                mPartFocusBound.Visibility = IsKeyboardFocused ? Visibility.Visible : Visibility.Collapsed;
            }

            OnEnsureVisualState();
            EnsureForeground();
        }

        /// <summary>
        /// 在衍生類別里增加特定的VisualState處理，例如IsChecked的狀態。
        /// </summary>
        protected virtual void OnEnsureVisualState()
        {
            //In Derived Class
        }

        private void EnsureForeground()
        {
            if (!IsInitialized)
                return;

            if (mPartContentPresenter != null)
            {
                // A selected item always uses the theme's selected foreground, ignoring any XAML
                // foreground.
                if (IsSelected)
                {
                    TextElement.SetForeground(mPartContentPresenter, ControlTheme.ThemedResources.PanelForegroundSelected);
                }
                else
                {
                    TextElement.SetForeground(mPartContentPresenter, mXamlForeground ??
                        ControlTheme.ThemedResources.PanelForeground);
                }
            }

            OnEnsureForeground();
        }

        /// <summary>
        /// 在衍生類別里增加特定的Foreground/Brush的處理，例如IsChecked的狀態。
        /// </summary>
        protected virtual void OnEnsureForeground()
        {
            //In Derived Class
        }

        private void EnsureDataContext()
        {
            // Only data items implementing INotifyPropertyChanged are mirrored. A data item with
            // IsVisible false collapses the container at once. The reflected properties must be
            // bool, because their values are unboxed directly.
            var item = DataContext as INotifyPropertyChanged;
            if (item != null)
            {
                if (Owner.IsSelectedPropertyInfo != null)
                {
                    IsSelected = (bool)Owner.IsSelectedPropertyInfo.GetValue(item);
                }
                if (Owner.IsVisiblePropertyInfo != null)
                {
                    this.Visibility = (bool)Owner.IsVisiblePropertyInfo.GetValue(item) ? Visibility.Visible : Visibility.Collapsed;
                }
                // Paired with the removals in DynamicContainerControl_DataContextChanged and
                // Dispose, so one subscription exists per bound data item.
                item.PropertyChanged += item_PropertyChanged;
            }
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = sender as INotifyPropertyChanged;
            if (item != null)
            {
                // Change notifications can arrive from any thread, so the update is sent to this
                // item's Dispatcher using the owner's cancellation token.
                Dispatcher.SafeInvoke(() =>
                {
                    switch (e.PropertyName)
                    {
                        // The cases match the literal names "IsSelected" and "IsVisible",
                        // independent of the owner's IsSelectedPropertyName and
                        // IsVisiblePropertyName settings.
                        case "IsSelected":
                            if (Owner.IsSelectedPropertyInfo != null)
                            {
                                IsSelected = (bool)Owner.IsSelectedPropertyInfo.GetValue(item);
                            }
                            EnsureVisualState();
                            break;

                        case "IsVisible":
                            if (Owner.IsVisiblePropertyInfo != null)
                            {
                                this.Visibility = (bool)Owner.IsVisiblePropertyInfo.GetValue(item) ? Visibility.Visible : Visibility.Collapsed;
                            }
                            break;
                    }
                }, Owner.CancellationToken);
            }
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GenericListBoxItem ctrl = d as GenericListBoxItem;
            ctrl.EnsureVisualState();

            // Any IsSelected change to true reports the data item to the owner, unless it is
            // already the SelectedItem. Deselection does not notify the owner.
            if (ctrl.IsSelected && ctrl.Owner.SelectedItem != ctrl.DataContext)
            { ctrl.Owner.NotifyItemSelected(ctrl); }

            // Derived hooks run before the routed event, so handlers of Selected or Unselected see
            // derived state already updated.
            if (ctrl.IsSelected)
            {
                ctrl.OnSelected();
                ctrl.RaiseEvent(new RoutedEventArgs(SelectedEvent, d));
            }
            else
            {
                ctrl.OnUnselected();
                ctrl.RaiseEvent(new RoutedEventArgs(UnselectedEvent, d));
            }
        }
        /// <summary>
        /// 在衍生類別里增加特定的Selected處理陳述式。
        /// </summary>
        protected virtual void OnSelected()
        {
            //In Derived Class
        }
        /// <summary>
        /// 在衍生類別里增加特定的Unselected處理陳述式
        /// </summary>
        protected virtual void OnUnselected()
        {
            //In Derived Class
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the press handled before the base call stops it from bubbling to
                // ancestors.
                e.Handled = true;
                HandleMouseLeftButtonDown(MouseButton.Left);
            }
            base.OnMouseLeftButtonDown(e);
        }

        private void HandleMouseLeftButtonDown(MouseButton button)
        {
            // Selection goes through the owner rather than setting IsSelected directly. Pressing
            // an item that is already selected, disabled or hidden changes nothing.
            if (!IsSelected)
            {
                if (IsEnabled && IsVisible)
                {
                    if (Owner != null)
                    {
                        Owner.NotifyItemSelected(this);
                    }
                }
            }
        }

        private static void OnIsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as GenericListBoxItem;
            ctrl.EnsureVisualState();
        }

        #endregion Private Methods

        #region IDisposable Members

        public void Dispose()
        {
            // DataContextChanged is removed first so that setting DataContext to null below does
            // not subscribe again through EnsureDataContext.
            DataContextChanged -= DynamicContainerControl_DataContextChanged;
            INotifyPropertyChanged item = DataContext as INotifyPropertyChanged;
            if (item != null)
            { item.PropertyChanged -= item_PropertyChanged; }
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            DataContext = null;
            Template = null;
        }

        #endregion IDisposable Members
    }
}
