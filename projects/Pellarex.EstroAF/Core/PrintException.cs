/*
 * Wraps every exception passed in under one fixed Italian message about a failed print, as an
 * AggregateException.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Eccezione generica dellla stampa
    /// </summary>
    public class PrintException : AggregateException
    {
        public PrintException(params Exception[] exceptions)
            : base("Si è verificato un errore durante l'operazione di stampa", exceptions)
        {            
        }
    }
}
