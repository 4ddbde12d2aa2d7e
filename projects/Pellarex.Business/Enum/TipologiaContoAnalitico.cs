/*
 * Analytic account kind; DipendedalSaldo is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaContoAnalitico
    {
        DipendedalSaldo = 0,
        Ricavi = 1,
        Costi = 2,
        Normale = 3,
    }
}
