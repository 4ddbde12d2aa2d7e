using Pellarex.EstroAF;
using System;

namespace MirrorTableSync.Engine
{
    /// <summary>
    /// Eccezione in caso di database già popolato
    /// </summary>
    public class DbFullException : Exception
    {
        public DbFullException(string message) : base(message) { }

        public DbFullException(string message, Exception innerEx) : base(message, innerEx) { }

        /// <summary>
        /// Ritorna il testo dell'eccezione compatibile con la visualizzazione nella tabella EventsState
        /// </summary>
        /// <returns></returns>
        public string TextErrorEventSource()
        {
            // SafeAnalizeException stores this single text as both ExceptionMessage and
            // ExceptionDetail, cut by Truncate at 4000.
            return Message.Truncate(4000, true);
        }
    }
}
