using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Pager request: the command and the page shown when it was given (the page asked for, for
    /// GoToPage).
    /// </summary>
    public class PageChangedEventArg : RoutedEventArgs
    {
        public PageChangedEventArg(RoutedEvent routedEvent)
            : base(routedEvent)
        {
        }

        public PageChangedAction Action { get; set; }

        public int Page { get; set; }
    }
}
