/*
 * Routed event arguments that carry one untyped Item object alongside the routed event.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class MailComposeEventArg : RoutedEventArgs
    {
        public MailComposeEventArg(System.Windows.RoutedEvent routedEvent) : base(routedEvent)
        {
        }

        public object Item { get; set; }
    }

}
