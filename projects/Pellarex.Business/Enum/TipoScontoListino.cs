using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// PrimaScontoAValore = 0 is the default, so an unset setting selects the value-first
    /// calculation.
    /// </summary>
    public enum TipoScontoListino
    {
        /// <summary>
        /// Lo sconto viene calcolato sulla prima percentuale di sconto a valore
        /// Utilizzabile sino alla versione 13.5
        /// </summary>
        PrimaScontoAValore = 0,

        /// <summary>
        /// Lo sconto viene calcolato a percentuali
        /// Utilizzabile dalla versione 13.6 in poi
        /// </summary>
        PrimaPercentualiSconto = 1,
        Cumulato = 2,
        ScontoSuPrezzoUnitario = 3,
        SconttoSuTotaleRiga = 4,
        CascadeDaListino = 5,
        SconPerDifferenza = 6,
    }
}
