using System;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Eccezione lanciata quando il context non è più valido,
    /// </summary>
    public class SessionExpiredException : Exception
    {
        /// <summary>
        /// No constructor sets this property, so it stays null unless the thrower assigns it.
        /// </summary>
        public MessageList MessageList { get; set; }
    }
}
