using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// An unset value is Automatica, which keeps the due-date fields read-only.
    /// </summary>
    public enum TipoScadenza
    {
        /// <summary>
        /// I campi di scadenza sono in lettura
        /// </summary>
        Automatica = 0,

        /// <summary>
        /// I campi di scadenza sono in scrittura
        /// </summary>
        Manuale = 1
    }
}
