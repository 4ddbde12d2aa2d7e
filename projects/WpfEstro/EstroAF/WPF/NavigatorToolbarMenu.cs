using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Attached list of the toolbar items a navigator panel declares. When the panel is shown,
    /// MainMenuHelper moves these items into the navigator's toolbar; the panel itself finds them
    /// again through GetItems to enable or hide them, usually by their CommandParameter.
    /// </summary>
    public static class NavigatorToolbarMenu
    {
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.RegisterAttached("Items", typeof(List<MenuItem>), typeof(NavigatorToolbarMenu), new PropertyMetadata(null));

        /// <summary>
        /// Never null: the list is created on first access, so XAML can add items to it directly.
        /// </summary>
        public static List<MenuItem> GetItems(DependencyObject element)
        {
            List<MenuItem> items = (List<MenuItem>)element.GetValue(ItemsProperty);
            if (items == null)
            {
                items = new List<MenuItem>();
                element.SetValue(ItemsProperty, items);
            }
            return items;
        }

        public static void SetItems(DependencyObject element, List<MenuItem> value)
        {
            element.SetValue(ItemsProperty, value);
        }
    }
}
