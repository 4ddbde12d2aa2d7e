/*
 * Enumerates batch states as consecutive integers from 0 to 19, so every value in that range names
 * one state.
 */
using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Tutte = 0 is the filter; the states rise from Nuova 1 to Chiusa 5.
    /// </summary>
    public enum TipologieDistinte
    {
        Tutte = 0,
        Nuova = 1,
        Numerata = 2,
        Presentata = 3,
        Accettata = 4,
        Chiusa = 5,
        /// <summary>
        /// Values 6 to 19 sit numerically above Chiusa 5, so an ordering test such as value &gt;=
        /// Chiusa matches them too.
        /// </summary>
        AccettazioneEffettiContabilizzata = 6,
        IncassoEffettiContabilizzato = 7,
        PresentazioneEffettiSbfContabilizzata = 8,
        Contabilizzata = 9,
        DaContabilizzare = 10,
        DaEmettere = 11,
        Emessa = 12,
        Accreditata = 13,
        SospesaInsoluti = 14,
        SospesaSolvibilita = 15,
        Importazione = 16,
        PagataIncassata = 17,
        DaAccettare = 18,
        Registrata = 19,
    }
}
