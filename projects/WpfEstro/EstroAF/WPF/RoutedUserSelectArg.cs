/*
 * Routed event arguments carrying the newly and previously selected items of a typed selection.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class RoutedUserSelectArg<T> : RoutedEventArgs
    {
        public RoutedUserSelectArg(RoutedEvent routedEvent)
         : base(routedEvent)
        {

        }
        public T NewItem { get; set; }

        public T OldItem { get; set; }
    }
}
