/*
 * Enumerates analytic display choices as consecutive integers from 0 to 20; an unset field holds
 * Nessuno 0, and each value names one fixed combination.
 */
using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Not a bit-flag set: CdCPiuScPiuCA is 5, not 1 | 2 | 4.
    /// </summary>
    public enum TipoVisualizzazioneAnalitica
    {
        Nessuno = 0,
        SoloCdC = 1,
        SoloCA = 2,
        CdCPiuCA = 3,
        CdCPiuSC = 4,
        /// <summary>
        /// SoloCdC 1 | SoloCA 2 gives 3, which happens to be CdCPiuCA, but adding CdCPiuSC 4 gives
        /// 7, which is CDCContoTriplaVoci, so compare whole values.
        /// </summary>
        CdCPiuScPiuCA = 5,
        Standard = 6,
        CDCContoTriplaVoci = 7,
        CDCContoTriplaVociSottocdc = 8,
        ContoMioDoppiaVoci = 9,
        ContoMioDoppiaVociSottocdc = 10,
        Sotto_Sotto_Sotto_Conto = 11,
        Sotto_Sotto_Sotto_Sotto_Sottocentro = 12,
        Sotto_Sotto_Sotto_Sotto_Sottoconto = 13,
        Sotto_Sotto_Sotto_Sotto_Sottoconto_Sotto_Sottocentro = 14,
        Sotto_Sotto_Sotto_Sottoconto_Sotto_CentroDiCosto_Sotto_Sottocentro = 15,
        CCSC = 16,
        CCSSCPC = 17,
        Esclusa = 18,
        Libero = 19,
        Totale = 20,
    }
}
