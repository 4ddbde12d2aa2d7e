/*
 * Time-sheet print layouts; Standard is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoStampaTimeSheet
    {
        Standard = 0,
        Dettagliato = 1,
        RegimeOrario = 2
    }
}
