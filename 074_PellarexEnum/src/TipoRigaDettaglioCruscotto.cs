using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Values 0 to 12 are contiguous; an unset row type reads as Disponibile.
    /// </summary>
    public enum TipoRigaDettaglioCruscotto
    {
        Disponibile = 0,
        ImpegnoCliente = 1,
        ImpegnoProduzione = 2,
        ImpegnoTerzista = 3,
        ImpegnoPressoTerzista = 4,
        ImpegnoPressoProduzione = 5,
        OrdineFornitore = 6,
        OrdineTerzista = 7,
        OrdineProduzione = 8,
        MovimentoMagazzino = 9,
        Giacenza = 10,
        RDA = 11,
        RDO = 12
    }
}
