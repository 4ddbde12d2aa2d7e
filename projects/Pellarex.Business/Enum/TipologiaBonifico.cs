/*
 * Bank transfer kinds by currency and scope; Nessuno, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaBonifico
    {
        Nessuno = 0,
        InValutaBase = 1,
        InAltreValute = 2,
        Internazionale = 3,
        Nazionale = 4,
        ControPartita = 5,
    }
}
