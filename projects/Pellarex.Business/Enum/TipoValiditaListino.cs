using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// An unset indicator reads as Valido. The choice depends on today's date, so it can change
    /// without the list being edited.
    /// </summary>
    public enum TipoValiditaListino
    {
        /// <summary>
        /// L'indicatore può significare:
        ///
        /// Listino attualmente valido se la data di validità è successiva alla data odierna
        /// 
        /// Listino scaduto se la data di validità è precedente alla data odierna
        /// 
        /// Listino futuro se la data di attivazione è successiva alla data odierna
        /// </summary>
        Valido = 0,

        /// <summary>
        /// Attenersi alla descrizione dell'enum "Valido"
        /// </summary>
        Scaduto = 1,

        /// <summary>
        /// Attenersi alla descrizione dell'enum "Valido"
        /// </summary>
        Futuro = 2
    }
}
