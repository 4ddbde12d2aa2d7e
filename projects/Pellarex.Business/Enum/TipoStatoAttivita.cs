/*
 * Activity state filter; Tutte is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoStatoAttivita
    {
        Tutte = 0,
        Aperte = 1,
        Chiuse = 2
    }
}
