/*
 * Builds a Selector that shows items in GenericListBoxItem containers inside a scroll viewer paged
 * by up and down repeat buttons, coloured from ControlTheme unless XAML sets Background or
 * Foreground. OnInitialized captures the XAML brushes and loads theme resources. OnApplyTemplate
 * then finds the named parts, wires the buttons to the scroll viewer and sets up the behaviour.
 * After that, property callbacks re-run EnsureVisualState and EnsureFocusable. When ItemsSource
 * changes, reflection looks up IsSelected and IsVisible properties on the item type, so selection
 * made in the list can be written into the data items and the containers can read them back.
 * Dispose tears this down in a fixed order, and derived classes hook in through the virtual On*
 * methods.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class GenericListBox : Selector, IDisposable
    {
        #region Fields

        protected RepeatButton mPartBtnUp = null;
        protected RepeatButton mPartBtnDown = null;
        protected ScrollViewer mPartScrollViewer = null;
        protected Panel mPartPanel = null;
        protected Grid mPartListPanel = null;

        protected Cursor mDefaultCursor = null;
        protected Brush mXamlBackground;
        protected Brush mBackground;
        protected Brush mXamlForeground;
        protected Brush mBorderBrush;
        protected Brush mForeground;

        /// <summary>
        /// Obtained from mBehaviour in OnApplyTemplate. It supplies the CancellationToken passed to
        /// item dispatcher calls, and stays null in design mode or after Dispose.
        /// </summary>
        protected ContainerSettings mContainerSettings;
        protected GenericBehaviour mBehaviour;
        /// <summary>
        /// Set first in Dispose so a pending focusability handler does nothing once the control is
        /// torn down.
        /// </summary>
        protected bool mDisposed;

        public static readonly DependencyProperty UpDownButtonStyleProperty;
        public static readonly DependencyProperty ScrollViewerStyleProperty;

        /// <summary>
        /// Resolved by EnsureDataContext from the ItemsSource item type. Null when no item type or
        /// no matching property is found, and every user checks for null.
        /// </summary>
        private PropertyInfo mIsSelectedPropertyInfo;
        private PropertyInfo mIsVisiblePropertyInfo;

        #endregion Fields

        #region Constructors

        static GenericListBox()
        {
            UpDownButtonStyleProperty = DependencyProperty.Register("UpDownButtonStyle", typeof(Style), typeof(GenericListBox),
                   new FrameworkPropertyMetadata(null));

            ScrollViewerStyleProperty = DependencyProperty.Register("ScrollViewerStyle", typeof(Style), typeof(GenericListBox),
                   new FrameworkPropertyMetadata(null));

            var type = typeof(GenericListBox);
            // Binds the default style to GenericListBox itself. CollapsibleGenericListBox points
            // DefaultStyleKey at its own type instead.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(type));
            ItemsControl.ItemsSourceProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(null,
                new PropertyChangedCallback(ItemsSourcePropertyChanged), null));

            // The coerce callback returns false for any value, so the list itself can never take
            // focus. Keyboard focus goes to the repeat buttons and the item containers instead.
            UIElement.FocusableProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(false, null, new CoerceValueCallback(FocusablePropertyCorce)));

            // Background defaults to null, and every change is recorded as the XAML background
            // that EnsureVisualState prefers over the theme brush.
            Control.BackgroundProperty.OverrideMetadata(type, new FrameworkPropertyMetadata(null, BackgroundPropertyChanged));

            UIElement.IsEnabledProperty.AddOwner(type, new FrameworkPropertyMetadata(true,
                new PropertyChangedCallback(OnIsEnabledPropertyChanged)));
        }

        public GenericListBox()
            : base()
        {
            IsSelectedPropertyName = "IsSelected";
            IsVisiblePropertyName = "IsVisible";
            mBehaviour = new GenericBehaviour();

            this.Background = null;
            // A local null Foreground stops the inherited value from showing through, so unless
            // XAML sets Foreground, mXamlForeground stays null and the theme foreground is used.
            this.Foreground = null;
        }

        #endregion Constructors

        #region Internal Properties

        internal System.Threading.CancellationToken CancellationToken
        {
            get
            {
                if (mContainerSettings != null)
                {
                    return mContainerSettings.CancellationToken;
                }
                // With no container settings (before the template, in design mode or after
                // Dispose), dispatcher work queued by items runs without cancellation.
                return System.Threading.CancellationToken.None;
            }
        }

        public Style UpDownButtonStyle
        {
            get { return (Style)GetValue(UpDownButtonStyleProperty); }
            set { SetValue(UpDownButtonStyleProperty, value); }
        }

        public Style ScrollViewerStyle
        {
            get { return (Style)GetValue(ScrollViewerStyleProperty); }
            set { SetValue(ScrollViewerStyleProperty, value); }
        }

        #endregion Internal Properties

        #region Private Methods

        private static void BackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Can fire before initialization; EnsureVisualState does nothing until IsInitialized,
            // and OnInitialized captures Background again anyway.
            GenericListBox ctrl = d as GenericListBox;
            ctrl.mXamlBackground = e.NewValue as Brush;
            ctrl.EnsureVisualState();
        }

        private static object FocusablePropertyCorce(DependencyObject d, object value)
        {
            return false;
        }

        private static void ItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GenericListBox ctrl = d as GenericListBox;
            ctrl.EnsureDataContext();
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Names of the data-item properties to mirror. They are resolved only when ItemsSource
        /// changes, so they must be set before ItemsSource to take effect.
        /// </summary>
        public string IsSelectedPropertyName { get; set; }
        public string IsVisiblePropertyName { get; set; }

        internal PropertyInfo IsSelectedPropertyInfo { get { return mIsSelectedPropertyInfo; } }
        internal PropertyInfo IsVisiblePropertyInfo { get { return mIsVisiblePropertyInfo; } }

        #endregion Public Properties

        #region Protected Methods

        protected override void OnInitialized(EventArgs e)
        {
            // The styles are resolved from resources once at initialization and then exposed
            // through the style properties for the template to use.
            UpDownButtonStyle = WpfUtility.SafeFindResource<Style>(this, "GenericListBox.RepeatButtonStyle", false);
            ScrollViewerStyle = WpfUtility.SafeFindResource<Style>(this, "GenericListBox.ScrollViewer", false);
            // At this point XAML attributes have been applied, so these fields hold only
            // explicitly set brushes (or null), separate from the theme brushes loaded next.
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            mDefaultCursor = Cursor;
            base.OnInitialized(e);
            // InitResources assigns a local FontSize from the theme, which replaces a FontSize
            // given as a local value in XAML.
            InitResources();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            mPartPanel = Template.FindName("PART_Panel", this) as Panel;
            mPartListPanel = Template.FindName("PART_ListPanel", this) as Grid;

            mPartBtnUp = Template.FindName("PART_RepeatButtonUp", this) as RepeatButton;
            mPartBtnDown = Template.FindName("PART_RepeatButtonDown", this) as RepeatButton;
            mPartScrollViewer = Template.FindName("PART_ScrollViewer", this) as ScrollViewer;

            // The repeat buttons are used without a null test here, so the template must supply
            // both buttons and the scroll viewer outside design mode.
            if (!WpfUtility.IsDesignMode(this))
            {
                mPartBtnUp.Command = ScrollBar.LineUpCommand;
                mPartBtnUp.CommandTarget = (IInputElement)mPartScrollViewer;
                mPartBtnDown.Command = ScrollBar.LineDownCommand;
                mPartBtnDown.CommandTarget = (IInputElement)mPartScrollViewer;

                WpfUtility.InitCommandReceiver(this, mBehaviour);
                mContainerSettings = mBehaviour.GetContainerSettings();
            }

            EnsureVisualState();
            EnsureFocusable();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Owner gives the container access to the reflection info, the cancellation token and
            // NotifyItemSelected. MaxWidth is copied once at creation.
            return new GenericListBoxItem()
            {
                Owner = this,
                MaxWidth = MaxWidth
            };
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            // This is reference equality on the data item. A matching container is marked selected
            // as it is prepared, which also runs the item's IsSelected change callback.
            if (SelectedItem == item)
            {
                element.SetValue(Selector.IsSelectedProperty, true);
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            // Containers being released are disposed, which unhooks their PropertyChanged
            // subscriptions on the data items.
            IDisposable elemDisposable = element as IDisposable;
            if (elemDisposable != null)
                elemDisposable.Dispose();
        }
        #endregion Protected Methods

        #region Private Methods

        private void EnsureVisualState()
        {
            if (!IsInitialized)
                return;

            if (mPartPanel != null)
            {
                mPartPanel.Background = mXamlBackground ?? mBackground;
            }

            // The whole list is dimmed to half opacity while disabled.
            Opacity = IsEnabled ? 1 : 0.5;

            OnEnsureVisualState();
            EnsureForeground();
        }

        private void EnsureForeground()
        {
            ImageIconElement.SetIconBrush(this, mXamlForeground ?? mForeground);

            OnEnsureForeground();
        }

        /// <summary>
        /// Derived classes return false to make the repeat buttons and the item containers
        /// non-focusable.
        /// </summary>
        protected virtual bool CanGetFocus
        {
            get
            {
                return true;
            }
        }

        protected virtual void EnsureFocusable()
        {
            if (!IsInitialized)
                return;

            if (mPartBtnUp != null)
            {
                mPartBtnUp.Focusable = CanGetFocus;
            }

            if (mPartBtnDown != null)
            {
                mPartBtnDown.Focusable = CanGetFocus;
            }

            if (mPartScrollViewer != null)
            {
                // The scroll viewer and its items presenter are never focusable, whatever
                // CanGetFocus says, so Tab moves between the buttons and items only.
                mPartScrollViewer.Focusable = false;

                var contentPresenter = mPartScrollViewer.Content as ItemsPresenter;
                if (contentPresenter != null)
                {
                    contentPresenter.Focusable = false;

                    EventHandler focusableHandler = null;
                    // Applies CanGetFocus to every realized GenericListBoxItem and then
                    // unsubscribes itself, so it runs once per EnsureFocusable call when the
                    // generator first reports ContainersGenerated.
                    focusableHandler = (o, e) =>
                        {
                            if (mDisposed)
                                return;
                            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                            {
                                ItemContainerGenerator.StatusChanged -= focusableHandler;
                                foreach (var item in Items)
                                {
                                    var container = ItemContainerGenerator.ContainerFromItem(item) as GenericListBoxItem;
                                    if (container != null)
                                    {
                                        container.Focusable = CanGetFocus;
                                    }
                                }
                            }
                        };

                    // If containers already exist, the handler runs immediately; otherwise it
                    // waits for the generator's status change.
                    if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
                    {
                        focusableHandler(this, new EventArgs());
                    }
                    else
                    {
                        ItemContainerGenerator.StatusChanged -= focusableHandler;
                        ItemContainerGenerator.StatusChanged += focusableHandler;
                    }
                }
            }
        }

        /// <summary>
        /// Theme brushes here are fallbacks; EnsureVisualState and EnsureForeground prefer the
        /// XAML-captured brushes when those are non-null.
        /// </summary>
        private void InitResources()
        {
            //常態下，資源來自ControlTheme;若有明確指定Background，則使用之。
            mBackground = ControlTheme.ThemedResources.PanelBackground;
            mBorderBrush = Brushes.Transparent;
            mForeground = ControlTheme.ThemedResources.PanelForeground;
            this.FontSize = ControlTheme.ThemedResources.LeftMenuFontSize;
            OnInitResources();
        }

        private void EnsureDataContext()
        {
            mIsSelectedPropertyInfo = null;
            mIsVisiblePropertyInfo = null;

            if (ItemsSource != null)
            {
                // The item type is taken from the generic arguments of the ItemsSource's runtime
                // type. ObservableCollection<Person> gives Person, and its IsSelected and
                // IsVisible properties are looked up. A source with no generic argument, such as
                // an array, leaves both infos null, so nothing is mirrored.
                var itemTypes = ItemsSource.GetType().GetGenericArguments();
                if (itemTypes.Length >= 1)
                {
                    mIsSelectedPropertyInfo = ReflectionHelper.GetProperty(itemTypes[0], IsSelectedPropertyName);
                    mIsVisiblePropertyInfo = ReflectionHelper.GetProperty(itemTypes[0], IsVisiblePropertyName);
                }
            }
        }

        protected virtual void OnInitResources()
        {
            //In Derived Class
        }

        protected virtual void OnEnsureVisualState()
        {
            //In Derived Class
        }

        protected virtual void OnEnsureForeground()
        {
            //In Derived Class
        }

        protected virtual void OnDispose()
        {
            //In Derived Class
        }

        private static void OnIsEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as GenericListBox;
            ctrl.EnsureVisualState();
        }

        /// <summary>
        /// Called by containers on mouse or IsSelected change. The former item's flag is cleared
        /// before the new one is set, so at most one data item is flagged by this path.
        /// SelectedItem is assigned last, which makes the container's SelectedItem != DataContext
        /// check false and stops a second call.
        /// </summary>
        internal void NotifyItemSelected(GenericListBoxItem item)
        {
            var formerItem = SelectedItem;
            if (formerItem != null && mIsSelectedPropertyInfo != null)
                mIsSelectedPropertyInfo.SetValue(formerItem, false);
            var newItem = item.DataContext;
            if (newItem != null && mIsSelectedPropertyInfo != null)
                mIsSelectedPropertyInfo.SetValue(newItem, true);
            SelectedItem = newItem;
        }
        #endregion Private Methods

        #region IDisposable Members

        public void Dispose()
        {
            // Set before anything else so late generator callbacks see the control as disposed.
            mDisposed = true;
            // Derived cleanup runs first, while the template parts are still referenced.
            OnDispose();
            if (mBehaviour != null)
                ((IDisposable)mBehaviour).Dispose();
            mBehaviour = null;
            if (mPartBtnUp != null)
            {
                mPartBtnUp.Command = null;
                mPartBtnUp.CommandTarget = null;
                mPartBtnUp.Dispose();
            }
            mPartBtnUp = null;
            if (mPartBtnDown != null)
            {
                mPartBtnDown.Command = null;
                mPartBtnDown.CommandTarget = null;
                mPartBtnDown.Dispose();
            }
            mPartBtnDown = null;
            mContainerSettings = null;

            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            // Clearing ItemsSource releases the containers through ClearContainerForItemOverride,
            // disposing each one, and re-runs EnsureDataContext, which nulls both property infos.
            ItemsSource = null;
            Template = null;
        }

        #endregion IDisposable Members
    }
}
