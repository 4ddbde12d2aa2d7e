using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Error raised by a window while it handles its controls' commands. Besides the message it can
    /// carry the detail messages to show the user together with it.
    /// </summary>
    public class WindowBaseException : Exception
    {
        private readonly MessageList mMessageItems = new MessageList();

        public WindowBaseException(string message)
            : base(message)
        {
        }

        public WindowBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Detail messages shown under the exception's message; empty when there are none.
        /// </summary>
        public MessageList MessageItems
        {
            get { return mMessageItems; }
        }
    }
}
