/*
 * Opportunity state filter; Tutte is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoStatoOpportunita
    {
        Tutte = 0,
        Aperte = 1,
        Chiuse = 2
    }
}
