/*
 * Shows the application menu as a full layer, with a list of ApplicationMenuItem entries and,
 * beside it, the UI of the selected entry. The owning Ribbon creates the layer, assigns Items and
 * Ribbon, and adds it to its menu panel. Applying the template binds the list to Items, selects
 * the entry flagged IsSelected or else the first one, and focuses the list. The back button raises
 * Close, which the Ribbon handles by hiding the panel, and Dispose tears down item UIs, template
 * parts and handlers.
 */
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ApplicationMenuLayer : Control, IDisposable
    {      
        private Brush mXamlBackground;
        private Brush mXamlForeground;
        private Rectangle mPartLeftRectangle;
        private System.Windows.Controls.Primitives.ButtonBase mPartBackButton;
        private ContentControl mPartContentPanel;
        private Panel mPartContentContainerPanel;
        private GenericListBox mPartItems;
        /// <summary>
        /// Set by Ribbon.PrepareApplicationMenuLayer; when null, a newly created item UI is not
        /// passed to the Ribbon's InitializeApplicationMenuItem event.
        /// </summary>
        internal Ribbon Ribbon { get; set; }
        /// <summary>
        /// Enumerated on template apply and on Dispose; when the Ribbon assigns it, it is a
        /// deferred OfType query over the menu's ItemsSource, so each enumeration reads that source
        /// again.
        /// </summary>
        public IEnumerable<ApplicationMenuItem> Items { get; set; }
        public event EventHandler Close
        {
            add { mCloseHandler += value; }
            remove { mCloseHandler -= value; }
        }
        private EventHandler mCloseHandler;

        public ApplicationMenuLayer()
        {
            // Clearing both brushes here means OnInitialized sees a non-null value only when XAML
            // set one, so theme brushes fill in just the unset ones.
            DefaultStyleKey = typeof(ApplicationMenuLayer);
            Background = null;
            Foreground = null;
        }

        protected override void OnInitialized(EventArgs e)
        {
            // Captured before base initialization; a null capture later makes EnsureVisualState
            // and EnsureForeground fall back to ThemedResources brushes.
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            base.OnInitialized(e);
            InitResources();

        }

        public void EnableDisableAllControl(bool enable)
        {
            mPartItems.IsEnabled = enable;
        }

        public override void OnApplyTemplate()
        {
            // A template part that is missing or of a different type becomes null; the wiring
            // below and the theming methods check for null before using these parts.
            mPartLeftRectangle = Template.FindName("PART_LeftPanel", this) as Rectangle;
            mPartBackButton = Template.FindName("PART_BackButton", this) as System.Windows.Controls.Primitives.ButtonBase;
            mPartContentPanel = Template.FindName("PART_ContentPanel", this) as ContentControl;
            mPartContentContainerPanel = Template.FindName("PART_ContentContainerPanel", this) as Panel;
            mPartItems = Template.FindName("PART_Items", this) as GenericListBox;
            base.OnApplyTemplate();

            // In the designer no handlers are attached and Items is not bound, so only the theme
            // brushes below are applied.
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartBackButton != null) mPartBackButton.Click += mPartBackButton_Click;
                if (mPartItems != null)
                {
                    mPartItems.ItemsSource = this.Items; //ItemsSource non tipizzato           
                    mPartItems.SelectionChanged += mPartItems_SelectionChanged;
                    // Items must be non-null here. Setting the selection after the handler is
                    // attached raises SelectionChanged at once, so the chosen entry's UI is built
                    // and shown; e.g. with no entry flagged IsSelected, index 0 is selected and
                    // its content created.
                    var itemSelected = this.Items.FirstOrDefault(a => a.IsSelected);
                    if (itemSelected == null)
                        mPartItems.SelectedIndex = 0;
                    else
                        mPartItems.SelectedItem = itemSelected;
                    GetFocus();
                }
            }
            EnsureVisualState();
        }

        /// <summary>
        /// Called by Ribbon when the menu closes; index -1 removes the current entry, so
        /// SelectionChanged unflags it and clears the content panel, and the next SelectFirst
        /// raises a fresh selection. Skipped while the list is disabled.
        /// </summary>
        internal void ResetSelection()
        {
            if (mPartItems != null && mPartItems.IsEnabled)
                mPartItems.SelectedIndex = -1;
        }

       

        /// <summary>
        /// Removed entries are handled before added ones, so with a single selection the panel ends
        /// up holding the new entry's UI. An entry's UI is built only the first time it is shown;
        /// later selections call its UIApplicationMenuContent.Activate instead of building it
        /// again.
        /// </summary>
        private void mPartItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (ApplicationMenuItem itm in e.RemovedItems)
            {
                itm.IsSelected = false;
                mPartContentPanel.Content = null;
            }
            foreach (ApplicationMenuItem itm in e.AddedItems)
            {
                if (itm.UIInstance == null)
                    InitializeApplicationMenuItem(itm);
                else
                    itm.UIApplicationMenuContent.Activate();

                
                itm.IsSelected = true;
                mPartContentPanel.Content = itm.UIInstance;
            }
        }

        /// <summary>
        /// Used by Ribbon.ShowApplicationMenu; after ResetSelection left the index at -1, moving to
        /// 0 raises SelectionChanged, so the first entry is built or reactivated each time the menu
        /// opens.
        /// </summary>
        internal void SelectFirst()
        {
            if (mPartItems != null && mPartItems.IsEnabled)
                mPartItems.SelectedIndex = 0;
        }

        /// <summary>
        /// Type.GetType resolves the item's AssemblyQualifiedName and Activator calls its
        /// parameterless constructor; the result is cast to UIElement. The Ribbon then raises
        /// InitializeApplicationMenuItem so subscribers can configure the new instance before the
        /// selection handler places it in the content panel.
        /// </summary>
        private void InitializeApplicationMenuItem(ApplicationMenuItem item)
        {
            item.UIInstance = (UIElement)Activator.CreateInstance(Type.GetType( item.AssemblyQualifiedName));
            if (Ribbon != null)
                Ribbon.OnInitializeApplicationMenuItem(item);


        }

        private void mPartBackButton_Click(object sender, RoutedEventArgs e)
        {
            FireCloseEvent();
        }

        private void FireCloseEvent()
        {
            if (mCloseHandler != null)
                mCloseHandler(this, new EventArgs());
        }

        private void InitResources()
        {
            
        }

        /// <summary>
        /// Runs after every template apply, also in design mode; the content area uses the XAML
        /// Background when one was set, otherwise ThemedResources.ApplicationBackground.
        /// </summary>
        private void EnsureVisualState()
        {
            if (mPartLeftRectangle != null)
                mPartLeftRectangle.Fill = ThemedResources.PanelBackground;
            if (mPartContentContainerPanel != null)
                mPartContentContainerPanel.Background = (mXamlBackground ?? ThemedResources.ApplicationBackground);
            // Only an ImageIconToggleButton back button gets its icon tinted; other ButtonBase
            // types keep their own look.
            if(mPartBackButton is ImageIconToggleButton)
                (mPartBackButton as ImageIconToggleButton).IconBrush = ThemedResources.PanelForeground;

            EnsureForeground();
        }

        private void EnsureForeground()
        {
            if (mPartItems != null)
            {
                mPartItems.Foreground = ThemedResources.PanelForeground;
            }
            if (mPartContentPanel != null)
            {
                // Set as the inherited TextElement.Foreground on the content panel, so text inside
                // the hosted item UI picks it up unless it sets its own.
                TextElement.SetForeground(mPartContentPanel, (mXamlForeground ?? ThemedResources.FontColor));
            }
        }


        /// <summary>
        /// Tears down in order: bindings and handlers in the visual tree, then the UI of each item,
        /// then the template parts with their handlers detached, and finally the Close subscribers
        /// and the template. Ribbon.Dispose calls this.
        /// </summary>
        public void Dispose()
        {
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    // Only entries whose UI was actually built (UIInstance is set on first
                    // selection) and that implement IDisposable are disposed here.
                    var disp= item.UIInstance as IDisposable;
                    if (disp != null)
                        disp.Dispose();
                }

            }
            Items = null;
            if (mPartBackButton != null)
            {
                mPartBackButton.Click -= mPartBackButton_Click;
                mPartBackButton.DisposeIfPossible();
            }
            mPartBackButton = null;

            if (mPartContentPanel != null)
                mPartContentPanel.Content = null;
            mPartContentPanel = null;

            if (mPartItems != null)
            {
                mPartItems.SelectionChanged -= mPartItems_SelectionChanged;
                mPartItems.Dispose();
            }
            mPartItems = null;


            mCloseHandler = null;
            Template = null;
                    
        }

        internal void GetFocus()
        {
            if (mPartItems != null)
                mPartItems.Focus();
        }
    }
}
