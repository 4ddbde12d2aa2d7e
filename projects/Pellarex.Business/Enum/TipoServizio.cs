/*
 * Kinds of service line; Ordinario, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoServizio
    {
        Ordinario = 0,
        DirittoChiamata = 1,
        Viaggio = 2,
        DurataIntervento = 3
    }
}
