/*
 * A Selector that wraps items in NodeItem containers, copies position data from IGraphValue items
 * into them, and drives selection through SelectMe, reporting the selected item's DataContext
 * through the SelectedItemChanged callback. Dispose detaches and disposes each generated
 * container, then clears ItemsSource and the callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Interfaces;

namespace Pellarex.EstroAF.Graph
{
    public class NodeItemsControl : Selector, IDisposable
    {
        public NodeItemsControl()
        {
            // Keeps this control itself out of keyboard focus.
            this.Focusable = false;
        }

        internal Action<object> SelectedItemChanged { get; set; }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new NodeItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // NodeItem items are used directly instead of being wrapped.
            return item is NodeItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            NodeItem node = element as NodeItem;
            IGraphValue data = item as IGraphValue;

            // Items that are not IGraphValue keep the default position and ZIndex of 0.
            if(node != null && data != null)
            {
                node.X = data.X;
                node.Y = data.Y;
                node.ZIndex = data.ZIndex;
            }

            // Gives each container the back-reference that NodeItem uses to call SelectMe.
            node.ItemsControl = this;

            base.PrepareContainerForItemOverride(element, item);
        }

        internal void SelectMe(NodeItem nodeItem) 
        {
            // Selecting the already selected node changes nothing and raises no callback.
            if(this.SelectedItem != null)
            {
                var item = this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as NodeItem;
                if (nodeItem != item)
                {
                    if (item != null) item.SetValue(Selector.IsSelectedProperty, false);
                    nodeItem.SetValue(Selector.IsSelectedProperty, true);

                    // Reports the node's DataContext, which for generated containers is the bound
                    // data item.
                    if (SelectedItemChanged != null) SelectedItemChanged(nodeItem.DataContext);
                }                
            }
            else
            {
                nodeItem.SetValue(Selector.IsSelectedProperty, true);
                if (SelectedItemChanged != null) SelectedItemChanged(nodeItem.DataContext);
            }
        }

        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        private void Dispose()
        {
            if (Items.Count > 0)
            {
                // ContainerFromIndex returns null for items without a generated container, and
                // those are skipped.
                for (int i = 0; i < Items.Count; i++)
                {
                    var item = this.ItemContainerGenerator.ContainerFromIndex(i) as NodeItem;
                    if (item != null)
                    {
                        item.ItemsControl = null;
                        (item as IDisposable)?.Dispose();
                    }
                }
            }

            // ItemsSource is cleared only after the loop, so the index lookups above still find
            // containers.
            ItemsSource = null;           

            SelectedItemChanged = null;
        }
    }
}
