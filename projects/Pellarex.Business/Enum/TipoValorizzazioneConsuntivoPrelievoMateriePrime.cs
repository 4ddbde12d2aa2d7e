using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Only 0, 2 and 4 are named, so a stored 1 or 3 fails Enum.IsDefined.
    /// </summary>
    public enum TipoValorizzazioneConsuntivoPrelievoMateriePrime
    {
        Nessuno = 0,//=> NON UTILIZZATO

        /// <summary>
        /// I costi dei prelievi derivano dalle statistiche
        /// di valore medio di movimentazione.
        /// </summary>
        ValoreMedioPrelievo = 2,

        /// <summary>
        /// I costi dei prelievi derivano dall'ultimo carico 
        /// presente in statistica di movimentazione
        /// </summary>
        UltimoValorePrelievo = 4
    }
}
