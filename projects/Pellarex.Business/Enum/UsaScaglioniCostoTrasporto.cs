/*
 * Whether transport-cost brackets apply; Nessuno at 0 is distinct from No at 2.
 */
using System;

namespace Pellarex.Enum
{
    public enum UsaScaglioniCostoTrasporto
    {
        Nessuno = 0,
        Si = 1,
        No = 2,
        Importo = 3,
        TabellaRiferimento = 4,
        NonCompilare = 5
    }
}
