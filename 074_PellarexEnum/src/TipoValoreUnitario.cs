using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// NonIvato = 0, so an unset unit value is taken as excluding VAT.
    /// </summary>
    public enum TipoValoreUnitario
    {
        NonIvato = 0,
        Ivato = 1,
        ULTIMO_COSTO = 2,
        IvaInclusaTotaleRiga = 3,
        ValoreDefault = 4,
        IVA = 5,
        PrezzoUscita = 6,
        ValIVA = 7,
        Prezzo = 8,
        Costo_standard = 9
    }
}
