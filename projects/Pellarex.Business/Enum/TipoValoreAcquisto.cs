/*
 * Which purchase value to use; Nessuno is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoValoreAcquisto
    {
        Nessuno = 0,
        CostoAcquisto = 1,
        CostoStandard = 2,
        CostoMedio = 3,
        UltimoCosto = 4
    }
}
