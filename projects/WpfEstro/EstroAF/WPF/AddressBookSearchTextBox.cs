using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Search box of the address book and of the documents: Enter raises Search, and the owner
    /// reads Text as the filter.
    /// </summary>
    public class AddressBookSearchTextBox : TextBox
    {
        public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent("Search", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AddressBookSearchTextBox));

        public CancellationToken CancellationToken { get; set; }

        public event RoutedEventHandler Search
        {
            add { AddHandler(SearchEvent, value); }
            remove { RemoveHandler(SearchEvent, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                RaiseEvent(new RoutedEventArgs(SearchEvent, this));
            }
        }
    }
}
