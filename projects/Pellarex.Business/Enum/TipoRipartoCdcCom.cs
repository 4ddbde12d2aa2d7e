/*
 * Whether a split covers Costi, Ricavi, Ripartizione or both; Entrambi is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoRipartoCdcCom
    {
        Entrambi = 0,
        Costi = 1,
        Ricavi =2,
        Ripartizione = 3
    }
}
