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
        CdCPiuScPiuCA = 5
    }
}
