/*
 * Agent mandate: single at 0, the default, or multiple at 1.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaMandatoAgente
    {
        MonoMandatario = 0,
        Plurimandatario = 1,
    }
}
