/*
 * Print detail levels; Sintetica is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoStampaSinteticaDettagliata
    {
        Sintetica = 0,
        Dettagliata = 1,
        SoloDescrizioneProtocolliTotale = 2
    }
}
