/*
 * Replaces the ribbon's drop-down application menu with a toggle button that opens the Ribbon's
 * full-window menu layer. On template apply it finds the toggle button, makes it act on press,
 * asks the owning Ribbon to build the layer, and starts it unchecked. From then on, checking the
 * button calls Ribbon.ShowApplicationMenu and unchecking it calls Ribbon.CloseApplicationMenu. The
 * button text is Description, or a default TextItem text when Description is null or empty.
 */
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using System;
using System.Windows;
using System.Windows.Controls.Ribbon;

namespace Pellarex.EstroAF.WPF.Core
{
    public class RibbonApplicationMenu : System.Windows.Controls.Ribbon.RibbonApplicationMenu, IDisposable
    {
        private RibbonApplicationMenuButton mPartToggleButton;

        static RibbonApplicationMenu()
        {
            // Registered here because the readonly field can only be assigned in the static
            // constructor; the change callback refreshes the button text.
            DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(RibbonApplicationMenu), new FrameworkPropertyMetadata(string.Empty, OnDescriptionPropertyChanged));
            Type type = typeof(RibbonApplicationMenu);
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(type, new System.Windows.FrameworkPropertyMetadata(type));
        }

        public RibbonApplicationMenu()
        {
            MinWidth = 60;
        }

        public static readonly DependencyProperty DescriptionProperty;
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
        private static void OnDescriptionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RibbonApplicationMenu)d).EnsureDescription();
        }

        /// <summary>
        /// Indica Se è aperto il menu
        /// </summary>
        public bool IsMenuOpen { get; private set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            InitResources();
        }

        public override void OnApplyTemplate()
        {
            // Without this part nothing can check or uncheck the menu, so the layer is neither
            // prepared nor ever shown.
            mPartToggleButton = Template.FindName("PART_ToggleButton", this) as RibbonApplicationMenuButton;
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartToggleButton != null)
                {
                    // Press mode toggles the button on mouse down rather than on release.
                    mPartToggleButton.ClickMode = System.Windows.Controls.ClickMode.Press;
                    mPartToggleButton.Checked += mPartToggleButton_CheckedOrUnchecked;
                    mPartToggleButton.Unchecked += mPartToggleButton_CheckedOrUnchecked;
                    Ribbon r = Ribbon as Ribbon;
                    if (r != null)
                    {
                        // The layer must exist before the button can be checked, because
                        // ShowApplicationMenu adds it to the panel.
                        r.PrepareApplicationMenuLayer();
                    }
                    mPartToggleButton.Ribbon = r;
                    mPartToggleButton.IsChecked = false;
                }
            }
            EnsureDescription();
            EnsureVisualState();
        }

        /// <summary>
        /// Checked opens the menu; Unchecked, or a null indeterminate state, closes it.
        /// </summary>
        private void mPartToggleButton_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            if (mPartToggleButton.IsChecked.HasValue)
            {
                if (mPartToggleButton.IsChecked.Value)
                {
                    OpenApplicationMenu();
                    return;
                }
            }
            CloseApplicationMenu();
        }

        private void EnsureDescription()
        {
            if (mPartToggleButton != null)
                mPartToggleButton.Content = string.IsNullOrEmpty(Description) ? new TextItem("Opzioni").Text : Description;
        }

        private void InitResources()
        {
            
        }

        /// <summary>
        /// Skipped until the control is initialized; a disabled menu is drawn at half opacity.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!IsInitialized)
                return;

            Opacity = IsEnabled ? 1 : 0.5;
            if (mPartToggleButton != null)
            {
                mPartToggleButton.Background = ThemedResources.PanelBackground;
                
            }
            EnsureForeground();

        }

        private void EnsureForeground()
        {
            if (mPartToggleButton != null)
            {
                mPartToggleButton.Foreground = ThemedResources.FontColor;
            }
        }

        /// <summary>
        /// IsMenuOpen becomes true only when the owner is this library's Ribbon; otherwise checking
        /// the button opens nothing.
        /// </summary>
        private void OpenApplicationMenu()
        {
            Ribbon ribbon = Ribbon as Ribbon;
            if (ribbon != null)
            {
                ribbon.ShowApplicationMenu();
                IsMenuOpen = true;
            }

        }

        /// <summary>
        /// When reached from Unchecked, the ResetState call finds IsChecked already false, so no
        /// further event is raised.
        /// </summary>
        internal void CloseApplicationMenu()
        {
            Ribbon ribbon = Ribbon as Ribbon;
            if (ribbon != null)
            {
                ribbon.CloseApplicationMenu();
                ResetState();
                IsMenuOpen = false;
            }
        }

        /// <summary>
        /// When the button was checked, unchecking raises Unchecked, which routes back through
        /// CloseApplicationMenu.
        /// </summary>
        internal void ResetState()
        {
            mPartToggleButton.IsChecked = false;
        }


        public void Dispose()
        {
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            ItemsSource = null;
            Template = null;
        }
    }
}
