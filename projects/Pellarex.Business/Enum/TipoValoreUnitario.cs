/*
 * Unit value kinds; NonIvato, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoValoreUnitario
    {
        NonIvato = 0,
        Ivato = 1,
        ULTIMO_COSTO = 2,
        PrezzoUscita = 3,
        Prezzo = 4,
        Costo_standard = 5
    }
}
