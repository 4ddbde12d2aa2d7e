/*
 * List box of areas that styles itself and its AreaListItem containers from the navigator theme,
 * and restyles everything when the theme changes. A Foreground set in XAML is remembered at
 * initialisation and preferred over the theme colour. Item containers may not exist yet when
 * styling runs. In that case the list hooks the container generator and finishes once containers
 * are generated. Selection changes and theme events rerun the same path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Pellarex.EstroAF.Core;
using System.Threading;

namespace Pellarex.EstroAF.WPF
{
    public class AreaList : UserSelectableListBox<AreaInfo>, IWeakEventListener
    {
        /// <summary>
        /// Foreground as it stood after XAML initialisation; null when markup set none, because the
        /// constructor clears it first.
        /// </summary>
        Brush mXamlForeground;
        Rectangle mPartLowerBorder;

        public CancellationToken CancellationToken { get; set; }

        public AreaList()
        {
            DefaultStyleKey = typeof(AreaList);
            // Clearing Foreground here lets OnInitialized tell a brush supplied by markup
            // (non-null) from no brush at all (null).
            Foreground = null;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            mXamlForeground = Foreground;
        }

        public override void OnApplyTemplate()
        {
            mPartLowerBorder = Template.FindName("PART_LowerBorder", this) as Rectangle;
 
            base.OnApplyTemplate();
            EnsureVisual();

            if (!WpfUtility.IsDesignMode(this))
            {
                // The listener is registered through the weak event manager, so the theme instance
                // does not keep this list alive; ReceiveWeakEvent handles the notification.
                ThemeChangedEventManager.AddListener(NavigatorTheme.Instance, this);
            }
        }

        /// <summary>
        /// At run time a null Foreground is filled from the XAML brush or else the theme colour,
        /// and PART_LowerBorder is expected to exist. In the designer, fixed black text, size 24
        /// and a blue border are used.
        /// </summary>
        void EnsureVisual()
        {
            
            if (!WpfUtility.IsDesignMode(this))
            {
                if (Foreground is null)
                {
                    if (mXamlForeground is null)
                    {
                        Foreground = NavigatorTheme.ThemedResources.FontColor;
                    }
                    else
                    {
                        Foreground = mXamlForeground;
                    }
                }

                EnsureVisualOnItems();
                FontSize = NavigatorTheme.ThemedResources.AreaFontSize;
                mPartLowerBorder.Fill = NavigatorTheme.ThemedResources.AreaListBorder;
            }
            else
            {
                Foreground = Brushes.Black;
                FontSize = 24;

                if (mPartLowerBorder is not null)
                    mPartLowerBorder.Fill = Brushes.Blue;
            }
        }

        /// <summary>
        /// Walks items in order and styles each generated AreaListItem. At the first item without a
        /// container it stops and waits for the generator, so the remaining items are styled only
        /// on the later pass.
        /// </summary>
        void EnsureVisualOnItems()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                foreach (var item in Items)
                {
                    if (ItemContainerGenerator.ContainerFromItem(item) is AreaListItem listItemContainer)
                    {
                        listItemContainer.Foreground = NavigatorTheme.ThemedResources.FontColor;
                        listItemContainer.SelectedBrush = NavigatorTheme.ThemedResources.AreaListItemSelected;
                    }
                    else
                    {
                        // Removing before adding keeps exactly one subscription however often this
                        // runs.
                        ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                        ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                        break;
                    }

                }
            }
        }

       

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Other generator statuses are ignored. The handler stays attached until containers
            // are generated, then detaches itself, so it fires once per wait.
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
                if (SelectedItem is not null)
                {
                    // The selected item's container may have been created after the selection was
                    // made, so it is marked selected again here.
                    AreaListItem item = ItemContainerGenerator.ContainerFromItem(SelectedItem) as AreaListItem;
                    if (item is not null)
                    {
                        item.IsSelected = true;
                    }
                }
                EnsureVisualOnItems();
            }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            EnsureVisualOnItems();
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new AreaListItem();
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (item is AreaInfo ai)
            {
                if (element is AreaListItem order)
                {
                    // An area that is hidden or disabled gets a disabled container. For example,
                    // Visible true and Enabled false gives IsEnabled false, which AreaListItem
                    // renders at 0.4 opacity.
                    order.IsEnabled = ai.Visible && ai.Enabled;
                }
            }
        }

        /// <summary>
        /// Restyling runs on the dispatcher through SafeInvoke with the list's CancellationToken.
        /// Foreground is first reset to the property's default metadata value. True is returned for
        /// every event, including events from other managers.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(ThemeChangedEventManager))
            {
                this.Dispatcher.SafeInvoke(() =>
                {
                    Foreground = Control.ForegroundProperty.DefaultMetadata.DefaultValue as Brush;
                    EnsureVisual();
                }, CancellationToken);
            }
            return true;
        }
    }
}
