/*
 * Direct-debit sequence types using the SEPA codes FRST, RCUR, FNAL and OOFF; NonIndicato is 0,
 * the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSequenzaIncasso
    {
        NonIndicato = 0,
        FRST = 1,
        RCUR = 2,
        FNAL = 3,
        OOFF = 4
    }
}
