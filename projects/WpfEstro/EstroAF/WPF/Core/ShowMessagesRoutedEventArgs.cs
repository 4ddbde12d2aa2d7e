using System.Collections.Generic;
using System.Windows;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Raised by the window's message badge when the user asks for the message history; Messages
    /// is a copy of what the badge has stored so far.
    /// </summary>
    public class ShowMessagesRoutedEventArgs : RoutedEventArgs
    {
        public ShowMessagesRoutedEventArgs(IList<BadgeMessageItem> messages)
        {
            Messages = messages;
        }

        public IList<BadgeMessageItem> Messages { get; private set; }
    }
}
