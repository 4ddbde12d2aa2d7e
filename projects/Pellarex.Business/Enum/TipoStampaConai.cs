using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Dichiarazione = 0 is the print that an unset choice selects.
    /// </summary>
    public enum TipoStampaConai
    {
        /// <summary>
        /// Stampa Dichiarazione
        /// </summary>
        Dichiarazione = 0,

        /// <summary>
        /// Stampa Esenzione
        /// </summary>
        Esenzione = 1,

        /// <summary>
        /// Stampa Dettaglio
        /// </summary>
        Dettaglio = 2,
        Imballaggiatori_Forniture = 3
    }
}
