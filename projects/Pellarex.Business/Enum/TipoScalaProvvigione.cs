/*
 * Commission scale kinds; Costante is 0 and so the default, while Nessuna is 3.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoScalaProvvigione
    {
        Costante = 0,
        PercentualeSconto = 1,
        ValoreUnitario = 2,
        Nessuna = 3,
        Standard = 4
    }
}
