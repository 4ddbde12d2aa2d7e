/*
 * Extends the WPF ribbon with a full-window application menu, a minimized mode that moves the tab
 * content into the popup host, and explicit disposal. RibbonApplicationMenu calls
 * PrepareApplicationMenuLayer on template apply, then ShowApplicationMenu or CloseApplicationMenu
 * when its toggle button changes. Showing hides the ribbon, puts the ApplicationMenuLayer into
 * ApplicationMenuPanel and hooks Escape; closing undoes each step. Changes of IsMinimized or
 * ItemsSource move the content between the two hosts, and selection changes keep the custom tab
 * headers' visual state in step.
 */
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Passes an application menu item whose UIInstance was just created to
    /// InitializeApplicationMenuItem subscribers.
    /// </summary>
    public class InizializeApplicationMenuItemArgs : EventArgs
    {
        ApplicationMenuItem mItem;
        public ApplicationMenuItem UIItem { get { return mItem; } }
        public InizializeApplicationMenuItemArgs(ApplicationMenuItem item)
        {
            mItem = item;
        }
    }
	public class Ribbon:System.Windows.Controls.Ribbon.Ribbon, IDisposable
	 {
        private RibbonTabHeaderItemsControl mHeaderItemsControl;
        private ContentControl mMainContentControl;
        private ContentControl mPopupContentControl;
        /// <summary>
        /// Created by PrepareApplicationMenuLayer, not by the template; it is added to
        /// ApplicationMenuPanel on each show, removed on each close, and disposed with the ribbon.
        /// </summary>
        private ApplicationMenuLayer mApplicationMenuLayer;
        private InizializeApplicationMenuItemHandler mInitializeApplicationMenuItem;
        
        public event InizializeApplicationMenuItemHandler InitializeApplicationMenuItem
        {
            add { mInitializeApplicationMenuItem += value; }
            remove { mInitializeApplicationMenuItem -= value; }
        }

        /// <summary>
        /// Host for the menu layer, assigned from outside; its Visibility is the open/closed state
        /// (Visible is open, Collapsed is closed), and show and close do nothing while it is null.
        /// </summary>
        internal Panel ApplicationMenuPanel { get; set; }
        /// <summary>
        /// Read by RibbonApplicationMenuButton through its Ribbon property; when never set, it is
        /// the default token, which is never cancelled.
        /// </summary>
        internal CancellationToken CancellationToken { get; set; }

        static Ribbon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Ribbon), new FrameworkPropertyMetadata(typeof(Ribbon)));
            // Adding this type as owner with a change callback makes changes of the inherited
            // IsMinimized property run EnsureMinimizedState on this subclass.
            IsMinimizedProperty.AddOwner(typeof(Ribbon), new FrameworkPropertyMetadata(false, OnMinimizedPropertyChanged));
        }

        /// <summary>
        /// Makes Dispose run once; later calls return immediately.
        /// </summary>
        private bool mDisposed;

        private EventHandler mIsMinimizedChanged;
        
        public event EventHandler IsMinimizedChanged
        {
            add { mIsMinimizedChanged += value; }
            remove { mIsMinimizedChanged -= value; }
        }

        /// <summary>
        /// Parts are looked up before base.OnApplyTemplate and EnsureMinimizedState runs right
        /// after, so a ribbon that is already minimized moves its content into the popup host as
        /// soon as the template exists.
        /// </summary>
        public override void OnApplyTemplate()
        {
            mHeaderItemsControl = this.Template.FindName("TabHeaderItemsControl", this) as RibbonTabHeaderItemsControl;
            mMainContentControl = this.Template.FindName("mainItemsPresenterHost", this) as ContentControl;
            mPopupContentControl = this.Template.FindName("popupItemsPresenterHost", this) as ContentControl;
            base.OnApplyTemplate();
            EnsureMinimizedState();
        }

        public void EnableDisableApplicationMenulayer(bool enable)
        {
            mApplicationMenuLayer.EnableDisableAllControl(enable);
        }
      
        public void Dispose()
        {
            if (mDisposed)
                return;
            mDisposed = true;
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            if(mHeaderItemsControl != null)
            {
                mHeaderItemsControl.Dispose();
                mHeaderItemsControl = null;
            }
            // RibbonTab here resolves to this namespace's RibbonTab, so only those tabs, which
            // also dispose their headers, are disposed; plain WPF RibbonTab items are skipped.
            foreach(var tab in this.Items.OfType<RibbonTab>())
            {
                tab.Dispose();
            }
            RibbonApplicationMenu m = ApplicationMenu as RibbonApplicationMenu;
            if(m != null)
                m.Dispose();
            ApplicationMenu = null;

            if (mApplicationMenuLayer != null)
                mApplicationMenuLayer.Dispose();
            mApplicationMenuLayer = null;
            ApplicationMenuPanel = null;
            ItemsSource = null;
            Template = null;
            mMainContentControl = null;
            mPopupContentControl = null;
        }

        /// <summary>
        /// Disposes the header container at idx when the index is within the header list and a
        /// container has been generated for it; otherwise nothing happens.
        /// </summary>
        internal void DisposeHeader(int idx)
        {
            if (idx < mHeaderItemsControl.Items.Count)
            {
                var itm = mHeaderItemsControl.ItemContainerGenerator.ContainerFromIndex(idx) as RibbonTabHeader;
                if(itm != null)
                    itm.Dispose();
            }
        }


        /// <summary>
        /// Called by ApplicationMenuLayer right after it creates an item's UI, so subscribers can
        /// configure that instance.
        /// </summary>
        internal void OnInitializeApplicationMenuItem(ApplicationMenuItem item)
        {
            if (mInitializeApplicationMenuItem != null)
                mInitializeApplicationMenuItem(this, new InizializeApplicationMenuItemArgs(item));
        }

        /// <summary>
        /// Attached to ApplicationMenuPanel only while the menu is shown; Escape closes the menu
        /// and is marked handled so the hosted content does not get it as an unhandled key.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CloseApplicationMenu();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Acts only while the panel is Visible. ResetState below unchecks the toggle button, which
        /// raises Unchecked and calls back into this method through
        /// RibbonApplicationMenu.CloseApplicationMenu; the panel is already Collapsed by then, so
        /// the nested call returns without doing anything.
        /// </summary>
        internal void CloseApplicationMenu()
        {
            if (ApplicationMenuPanel != null && ApplicationMenuPanel.Visibility == Visibility.Visible)
            {
                // Collapsing first is what keeps the re-entrant call from ResetState from
                // repeating these steps.
                ApplicationMenuPanel.Visibility = Visibility.Collapsed;
                ApplicationMenuPanel.Children.Remove(mApplicationMenuLayer);
                // Clearing the selection lets the next show's SelectFirst raise a selection change
                // again.
                mApplicationMenuLayer.ResetSelection();
                this.Visibility = Visibility.Visible;
                System.Windows.Input.Keyboard.RemovePreviewKeyDownHandler(ApplicationMenuPanel, OnPreviewKeyDown);
                RibbonApplicationMenu applicationmenu = ApplicationMenu as RibbonApplicationMenu;
                if (applicationmenu != null)
                    applicationmenu.ResetState();

                (Window.GetWindow(this) as ItemWindowBase)?.SwapScreenshotsToWebBrowsers();               
            }
        }

        /// <summary>
        /// Acts only while the panel is Collapsed, and PrepareApplicationMenuLayer must have run
        /// first so the layer exists. The ribbon itself collapses so the layer takes its place,
        /// focus goes to the item list, and the Escape handler is attached.
        /// </summary>
        internal void ShowApplicationMenu()
        {
            if (ApplicationMenuPanel != null && ApplicationMenuPanel.Visibility == Visibility.Collapsed)
            {
                ApplicationMenuPanel.Visibility = Visibility.Visible;
                ApplicationMenuPanel.Children.Add(mApplicationMenuLayer);
                // Selecting the first entry raises the layer's selection handling, which builds or
                // reactivates that entry's UI.
                mApplicationMenuLayer.SelectFirst();
                this.Visibility = Visibility.Collapsed;
                mApplicationMenuLayer.GetFocus();
                System.Windows.Input.Keyboard.AddPreviewKeyDownHandler(ApplicationMenuPanel, OnPreviewKeyDown);
                (Window.GetWindow(this) as ItemWindowBase)?.SwapWebBrowsersToScreenshots();
            }
        }

        /// <summary>
        /// Called from RibbonApplicationMenu.OnApplyTemplate; each call assigns a new layer. Items
        /// is the menu's ItemsSource filtered to ApplicationMenuItem, and stays null when the menu
        /// has no ItemsSource.
        /// </summary>
        internal void PrepareApplicationMenuLayer()
        {
            mApplicationMenuLayer = new ApplicationMenuLayer();
            mApplicationMenuLayer.Ribbon = this;
            RibbonApplicationMenu menu = ApplicationMenu as RibbonApplicationMenu;
            if (menu != null && menu.ItemsSource != null)
                mApplicationMenuLayer.Items = menu.ItemsSource.OfType<ApplicationMenuItem>();
            mApplicationMenuLayer.Close += mApplicationMenu_Close;
        }

        private void mApplicationMenu_Close(object sender, EventArgs e)
        {
            CloseApplicationMenu();
        }

        private static void OnMinimizedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Ribbon)d).EnsureMinimizedState();
        }

        /// <summary>
        /// When minimized, the tab content moves from the main host to the popup host; when
        /// restored it moves back, and if no tab is selected the first one is selected. A move
        /// happens only when both hosts exist and the source host has content, so repeated calls
        /// move nothing. IsMinimizedChanged is raised on every call, also from OnApplyTemplate and
        /// ItemsSource changes, even when nothing moved.
        /// </summary>
        private void EnsureMinimizedState()
        {
            if (IsMinimized)
            {
                if (mMainContentControl != null && mPopupContentControl != null && mMainContentControl.Content != null)
                {
                    //nascondo i figli del ribbon e li metto nelpopup
                    UIElement uie = mMainContentControl.Content as UIElement;
                    // The old host is cleared before the element is set on the new one, since an
                    // element can have only one logical parent.
                    mMainContentControl.Content = null;
                    mPopupContentControl.Content = uie;
                }
            }
            else
            {
                // rimetto i figli del ribbon
                if (mMainContentControl != null && mPopupContentControl != null && mPopupContentControl.Content != null)
                {
                    UIElement uie = mPopupContentControl.Content as UIElement;
                    mPopupContentControl.Content = null;
                    mMainContentControl.Content = uie;
                    var tabs = this.Items.OfType<System.Windows.Controls.Ribbon.RibbonTab>();
                    if (tabs.Count() > 0)
                    {
                        if (!tabs.Any(a => a.IsSelected))
                            tabs.First().IsSelected = true;
                    }
                }
            }
            if (mIsMinimizedChanged != null)
                mIsMinimizedChanged(this, new EventArgs());
        }

        /// <summary>
        /// Re-applies the minimized layout after the tab source changes, and raises
        /// IsMinimizedChanged.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            EnsureMinimizedState();
        }

        /// <summary>
        /// Only the first added and first removed entries are used, cast to RibbonTab. The new
        /// tab's header is marked selected and redrawn, and the old one unmarked. A selected tab
        /// with zero items collapses both content hosts, while a tab with one or more items shows
        /// them.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if(e.AddedItems.Count > 0)
            {
                System.Windows.Controls.Ribbon.RibbonTab tabAdded = (System.Windows.Controls.Ribbon.RibbonTab)e.AddedItems[0];
                ForseEnsureVisualOnHeader(tabAdded, true);
                Visibility visib = tabAdded.Items.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
                mMainContentControl.Visibility = visib;
                mPopupContentControl.Visibility = visib;
            }
            if (e.RemovedItems.Count > 0)
            {
                System.Windows.Controls.Ribbon.RibbonTab tabRem = (System.Windows.Controls.Ribbon.RibbonTab)e.RemovedItems[0];
                ForseEnsureVisualOnHeader(tabRem, false);
            }
        }

        /// <summary>
        /// Finds the header container at the tab's index in Items; returns early when the tab is no
        /// longer in Items and skips headers not yet generated.
        /// </summary>
        private void ForseEnsureVisualOnHeader(System.Windows.Controls.Ribbon.RibbonTab tab, bool isSelected)
        {
            int index = Items.IndexOf(tab);
            if (index < 0)
                return;//può essere sollevato durante la disatiivazione nella dispose
            RibbonTabHeader header = mHeaderItemsControl.ItemContainerGenerator.ContainerFromIndex(index) as RibbonTabHeader;
            if (header != null)
            {
                header.IsSelected = isSelected;
                header.ForceEnsureVisual();
            }
        }


    }
}
