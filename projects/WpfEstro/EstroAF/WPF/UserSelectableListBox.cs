/*
 * Keeps single selection in step between a Selector, its item containers and the view-model items.
 * Selection changes made by the Selector are copied onto UserSelectableItem.IsSelected and onto
 * AreaListItem containers. In the other direction, each UserSelectableItem placed in a
 * UserSelectableListBoxItem<T> container is watched through a weak PropertyChanged listener. When
 * one of those items turns selected, every other UserSelectableItem and its container is cleared.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;

namespace Pellarex.EstroAF.WPF
{
    public class UserSelectableListBox<T> : Selector, IWeakEventListener where T : class
    {
        public UserSelectableListBox()
        {
            // Ties SelectedItem to the current item of the bound collection view.
            IsSynchronizedWithCurrentItem = true;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // handle the added items
            foreach (var item in e.AddedItems)
            {
                var usItem = item as UserSelectableItem;
                if (usItem != null)
                    usItem.IsSelected = true;

                // Containers that are AreaListItem get their own IsSelected set too; other
                // containers are left to the model item.
                var dependencyItem = this.ItemContainerGenerator.ContainerFromItem(item) as AreaListItem;
                if (dependencyItem != null)
                    dependencyItem.IsSelected = true;
            }
            // handle the removed items
            foreach (var item in e.RemovedItems)
            {
                var usItem = item as UserSelectableItem;
                if (usItem != null)
                    usItem.IsSelected = false;

                var dependencyItem = this.ItemContainerGenerator.ContainerFromItem(item) as AreaListItem;
                if (dependencyItem != null)
                    dependencyItem.IsSelected = false;
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            if (element is UserSelectableListBoxItem<T>)
            {
                var boundItem = item as UserSelectableItem;
                if (boundItem != null)
                {
                    // Weak subscription filtered to IsSelected, so the item doesn't keep this list
                    // alive.
                    PropertyChangedEventManager.AddListener(boundItem, this, (nameof(UserSelectableItem.IsSelected)));
                }
            }
        }

        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(PropertyChangedEventManager))
            {
                var args = e as PropertyChangedEventArgs;
                if (args != null)
                {
                    var boundItem = sender as UserSelectableItem;
                    if (boundItem != null && args.PropertyName == (nameof(UserSelectableItem.IsSelected)) && boundItem.IsSelected)
                    {
                        // ToList snapshots the items before IsSelected changes on them. Any
                        // PropertyChanged raised while setting false on the others is ignored by
                        // the IsSelected check above.
                        foreach (var item in this.Items.OfType<UserSelectableItem>().ToList())
                        {
                            item.IsSelected = (item == boundItem);
                            var tabItem = this.ItemContainerGenerator.ContainerFromItem(item) as UserSelectableListBoxItem<T>;
                            if (tabItem != null)
                            {
                                tabItem.IsSelected = item.IsSelected;
                            }
                        }
                    }
                }
            }

            // Returning true reports every event as handled, including ones this method doesn't
            // act on.
            return true;
        }
    }
}
