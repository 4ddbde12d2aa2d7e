/*
 * An inheriting attached flag, true by default, that turns the selected-item border on or off for
 * a list and every element below it.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF.Core
{
    public class DoubleViewListElement
    {
        public static readonly DependencyProperty ShowSelectionOnItemProperty =
            DependencyProperty.RegisterAttached("ShowSelectionOnItem", typeof(bool), typeof(DoubleViewListElement), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        public static bool GetShowSelectionOnItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowSelectionOnItemProperty);
        }
        public static void SetShowSelectionOnItem(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowSelectionOnItemProperty, value);
        }
    }
}
