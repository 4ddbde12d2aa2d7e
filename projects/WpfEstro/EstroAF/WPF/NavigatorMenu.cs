/*
 * A side menu list that switches between a full mode and a compact mode through a toggle button in
 * its template. A change of Mode passes the new mode to each generated NavigatorMenuItem, resizes
 * the list and raises MenuModeChanged. Containers created later get the current mode when they are
 * prepared. After the first Loaded event the list finds the enclosing UCNavigator to build a
 * NavigatorCommand, which the toggle uses when left Ctrl is held.
 */
using System.Windows;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    public class NavigatorMenu : UserSelectableListBox<object>
    {
        /// <summary>
        /// The toggle button from the template ("btn"); checked means compact.
        /// </summary>
        private IconedToggleButton mButton;
        private NavigatorCommand mNavigatorCommand;

        public NavigatorMenu()
        {
            DefaultStyleKey = typeof(NavigatorMenu);
            // The field initializer runs before this body, so mWidth is already 267 here. MinWidth
            // 54 is the narrowest the list can shrink to.
            Width = mWidth;
            MinWidth = 54;
            Focusable = false;
        }

        public event System.EventHandler MenuModeChanged
        {
            add
            {
                mMenuModeChanged += value;
            }
            remove
            {
                mMenuModeChanged -= value;
            }
        }

        /// <summary>
        /// Defaults to Full; every change runs OnModeChanged.
        /// </summary>
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register(nameof(Mode), typeof(MenuMode), typeof(NavigatorMenu), new FrameworkPropertyMetadata(MenuMode.Full, OnModeChanged, null));
        public MenuMode Mode
        {
            get
            {
                return (MenuMode)GetValue(ModeProperty);
            }
            set
            {
                SetValue(ModeProperty, value);
            }
        }

        /// <summary>
        /// Applies the new mode to the containers and width first, then notifies subscribers.
        /// </summary>
        private static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NavigatorMenu lList = (NavigatorMenu)d;
            lList.ApplyMode();
            lList.mMenuModeChanged?.Invoke(lList, new System.EventArgs());
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            if (!WpfUtility.IsDesignMode(this))
            {
                // Not in the designer, because Loaded is used to reach the hosting window.
                Loaded += NavigatorMenu_Loaded;
            }
        }

        private void NavigatorMenu_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Detaches at once, so the command is built only on the first load.
            Loaded -= NavigatorMenu_Loaded;
            var parent = Window.GetWindow(this);
            // Searches the visual tree of the whole window for the navigator that the command is
            // built on.
            UCNavigator lParent = WpfUtility.FindVisualChild<UCNavigator>(parent);
            mNavigatorCommand = NavigatorCommand.Create(lParent);
        }

        public override void OnApplyTemplate()
        {
            mButton = (IconedToggleButton)Template.FindName("btn", this);
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                // The toggle state is set before its handlers are attached, so this first sync
                // does not write Mode back.
                mButton.IsChecked = Mode == MenuMode.Compact;
                mButton.Checked += Button_Checked;
                mButton.Unchecked += Button_Unchecked;
            }
            ApplyMode();
        }

        private void Button_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unchecking with left Ctrl held forces a read of reminders and notifications instead
            // of switching to Full. Mode then stays Compact while the button shows unchecked.
            if(Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                mNavigatorCommand.ForceReadRemindersAndNotifications(null);
            }
            else
            {
                Mode = MenuMode.Full;
            }
        }

        private void Button_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            Mode = MenuMode.Compact;
        }

        /// <summary>
        /// Only containers that already exist can be reached here; the rest get the mode in
        /// PrepareContainerForItemOverride.
        /// </summary>
        private void ApplyMode()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                var container = ItemContainerGenerator.ContainerFromIndex(i) as NavigatorMenuItem;
                if (container != null)
                {
                    container.ChangeMode(Mode);
                }
            }

            if (Mode == MenuMode.Compact)
            {
                // NaN makes the width size to the content in compact mode; full mode goes back to
                // the fixed 267.
                Width = double.NaN;
            }
            else
            {
                Width = mWidth;
            }

        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new NavigatorMenuItem();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            NavigatorMenuItem? lContainer = element as NavigatorMenuItem;
            if (lContainer != null)
            {
                lContainer.ChangeMode(Mode);
                // Section headers are disabled, so they cannot be selected or clicked like
                // entries.
                if (item as MainMenuSection != null)
                {
                    lContainer.IsEnabled = false;
                }
            }
        }

        private System.EventHandler mMenuModeChanged;
        /// <summary>
        /// The fixed width for full mode.
        /// </summary>
        private double mWidth = 267;
    }
}
