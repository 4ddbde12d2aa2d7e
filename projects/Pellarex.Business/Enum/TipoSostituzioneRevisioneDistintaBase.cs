/*
 * How a bill-of-materials revision is replaced; Nessuna is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSostituzioneRevisioneDistintaBase
    {
        Nessuna = 0,
        TipoCodiceRevisione = 1,
        Tutto = 2,
        Sostituisci = 3,
        Modifica = 4,
        mantieni = 5
    }
}
