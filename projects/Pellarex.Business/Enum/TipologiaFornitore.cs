/*
 * Supplier classification; Nessuno is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaFornitore
    {
        Nessuno = 0,
        SoggettiInviantiDichiarazione = 1,
        AltriSoggetti = 2
    }
}
