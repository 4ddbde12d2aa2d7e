/*
 * Routed event arguments for an item click, carrying the clicked item, its context, and flags that
 * tell an option-button click and bookmark add or remove requests apart.
 */
using System.Windows.Controls;
using System.Windows;
using System.Collections.Concurrent;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;

namespace Pellarex.EstroAF.WPF
{
    public class RoutedItemClickedArg : RoutedEventArgs
    {
        public RoutedItemClickedArg(RoutedEvent routedEvent)
           : base(routedEvent)
        {

        }

        public object Item { get; set; }

        public object Context { get; set; }

        public bool IsItemOption { get; set; }

        /// <summary>
        /// Aggiungi ai preferiti
        /// </summary>
        public bool IsAddBookmark { get; set; }

        /// <summary>
        /// Rimuove dai preferiti
        /// </summary>
        public bool IsRemoveBookmark { get; set; }
    }
}
