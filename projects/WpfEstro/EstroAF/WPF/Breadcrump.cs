using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Horizontal path of the opened levels (area, folders). Clicking a level selects it, which
    /// raises SelectionChanged for the owner; after each Add the selection is cleared, so every
    /// level can be clicked again.
    /// </summary>
    public class Breadcrump : ListBox
    {
        public Breadcrump()
        {
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            this.ItemsPanel = new ItemsPanelTemplate(panel);
            ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
        }

        public CancellationToken CancellationToken { get; set; }

        public void Add(object item)
        {
            Items.Add(item);
            SelectedIndex = -1;
        }

        public void Remove(object item)
        {
            Items.Remove(item);
        }

        public void Remove(IEnumerable<object> items)
        {
            foreach (object item in items.ToList())
            {
                Items.Remove(item);
            }
        }

        public void Clear()
        {
            Items.Clear();
        }
    }
}
