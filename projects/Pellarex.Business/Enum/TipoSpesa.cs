/*
 * Charge kinds; Nessuna is -1, so the zero default is Bolli.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSpesa
    {
        Nessuna = -1,
        Bolli = 0,
        Incasso = 1,
        Spedizione = 2,
        Imballo = 3,
        Accessorie = 4,
        Varie = 5
    }
}
