/*
 * Data for a list entry: a name, a description and the RoutedCommand that DoubleViewList gives the
 * item's container.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ItemLink
    {
        public string ItemName { get; set; }
        public string Description { get; set; }
        public RoutedCommand Command { get; set; }
    }
}
