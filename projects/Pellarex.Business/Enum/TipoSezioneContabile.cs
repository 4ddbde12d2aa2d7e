/*
 * Accounting side of an entry; Dare is 0 and so the default, while Nessuna is 2.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSezioneContabile
    {
        Dare = 0,
        Avere = 1,
        Nessuna = 2,
        DareAvere = 3
    }
}
