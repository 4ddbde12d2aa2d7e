using System;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Classe che rappresenta un errore sulla gestione delle estensioni MIME().
    /// </summary>
    /// <seealso cref="SessionExpiredException" />
    public class ContentExtensionException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">Messaggio di errore.</param>
        public ContentExtensionException(string message)
            : base(message)
        {
        }
    }
}
