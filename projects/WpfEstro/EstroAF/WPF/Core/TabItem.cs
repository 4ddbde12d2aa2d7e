/*
 * Tab page whose header border, inner rectangle and content foreground follow the parent
 * TabControl's SelectedBackground, SelectedForeground and TabStripPlacement. The parent is found
 * once on Loaded. EnsureVisualState reruns on template apply, on selection and enable changes, and
 * when the parent calls ForceEnsureVisualState. Without a parent of this library's TabControl
 * type, the selected colors, the inner margin and the content foreground are left unset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class TabItem : System.Windows.Controls.TabItem, IDisposable
    {
        private Border mMainBorder = null;
        private Rectangle mInnerRect = null;
        private ContentPresenter mContentPresenter = null;
        /// <summary>
        /// Set only from the logical Parent on the first Loaded. It stays null when Parent is not
        /// this library's TabControl, and in design mode because Loaded is not handled there.
        /// </summary>
        private TabControl mTabControl = null;

        public TabItem()
        {
            this.DefaultStyleKey = typeof(TabItem);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            this.InitResorces();

            if(!WpfUtility.IsDesignMode(this))
            {
                this.IsEnabledChanged += TabItem_IsEnabledChanged;
                this.Loaded += TabItem_Loaded;
            }
        }

        private void TabItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes at once, so the parent lookup happens only on the first load.
            this.Loaded -= TabItem_Loaded;

            this.mTabControl = this.Parent as TabControl;

            EnsureVisualState();
        }

        private void TabItem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.EnsureVisualState();
        }

        /// <summary>
        /// Called by TabControl when its selected brushes change, because this item's own selection
        /// and enable handlers do not fire then.
        /// </summary>
        internal void ForceEnsureVisualState()
        {
            EnsureVisualState();
        }

        private void InitResorces()
        {
            WpfUtility.InitFontProperties(this);
        }

        public override void OnApplyTemplate()
        {
            this.mMainBorder = this.GetTemplateChild("mainBorder") as Border;
            this.mInnerRect = this.GetTemplateChild("innerRect") as Rectangle;
            this.mContentPresenter = this.GetTemplateChild("contentPresenter") as ContentPresenter;

            base.OnApplyTemplate();

            this.EnsureVisualState();
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);

            this.EnsureVisualState();
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);

            this.EnsureVisualState();
        }

        private void EnsureVisualState()
        {
            if (this.mMainBorder != null)
            {
                // Resets to the unselected look first, so an unselected tab shows no leftover
                // fill.
                this.mMainBorder.Background = Brushes.Transparent;
                this.mMainBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;

                if (this.IsSelected == true)
                {
                    if (mTabControl != null)
                    {
                        this.mMainBorder.Background = mTabControl.SelectedBackground == null ? ControlTheme.ThemedResources.ApplicationBackground : mTabControl.SelectedBackground;
                    }
                }
            }

            if (this.mInnerRect != null)
            {
                this.mInnerRect.Fill = Brushes.Transparent;

                if (this.IsSelected == true)
                {
                    if (mTabControl != null)
                    {
                        this.mInnerRect.Fill = mTabControl.SelectedBackground == null ? ControlTheme.ThemedResources.ApplicationBackground : mTabControl.SelectedBackground;
                    }
                }

                // The negative side of each margin faces the content panel as TabControl places
                // it, so the rectangle extends one unit over the edge between header and content.
                // Example: Left gives (1,1,-1,1), stretching toward the content on the right.
                if (mTabControl != null)
                {
                    switch (mTabControl.TabStripPlacement)
                    {
                        case Dock.Left:
                            {
                                this.mInnerRect.Margin = new Thickness(1, 1, -1, 1);
                                break;
                            }
                        case Dock.Right:
                            {
                                this.mInnerRect.Margin = new Thickness(-1, 1, 1, 1);
                                break;
                            }
                        case Dock.Top:
                            {
                                this.mInnerRect.Margin = new Thickness(1, 1, 1, -1);
                                break;
                            }
                        // Bottom and any other value extend upward, toward content that sits above
                        // the strip.
                        default:
                            {
                                this.mInnerRect.Margin = new Thickness(1, -1, 1, 1);
                                break;
                            }
                    }
                }
            }

            // Foreground is set on the presenter, so text inside the header inherits it.
            if (mContentPresenter != null && this.mTabControl != null)
            {
                if (this.IsSelected == true)
                {
                    TextElement.SetForeground(mContentPresenter, mTabControl.SelectedForeground == null ? ControlTheme.ThemedResources.FontColor : mTabControl.SelectedForeground);
                }
                else
                {
                    TextElement.SetForeground(mContentPresenter, ControlTheme.ThemedResources.FontColor);
                }
            }

            this.Opacity = this.IsEnabled ? 1d : 0.5d;
        }

        public void Dispose()
        {
            // Removes both subscriptions made in OnInitialized and drops the parent reference
            // before clearing bindings and content.
            this.Loaded -= TabItem_Loaded;
            this.IsEnabledChanged -= TabItem_IsEnabledChanged;

            this.mTabControl = null;

            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Content = null;
        }
    }
}
