/*
 * Time units for lead time, from milliseconds to days; Nessuno is 0.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoUnitaMisuraLeadTime
    {
        Nessuno = 0,
        Millisecondi = 1,
        Secondi = 2,
        Minuti = 3,
        Ore = 4,
        Giorni = 5
    }
}
