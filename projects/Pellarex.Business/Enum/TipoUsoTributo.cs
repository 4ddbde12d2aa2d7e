/*
 * Tax code usage filter by period or kind; Tutti is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoUsoTributo
    {
        Tutti = 0,
        PeriodicitaMensile = 1,
        PeriodicitaTrimestrale = 2,
        Acconto = 3,
        Annuale = 4
    }
}
