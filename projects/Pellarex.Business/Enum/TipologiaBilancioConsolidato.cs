/*
 * Consolidated reporting outputs; BilancioConsolidato is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaBilancioConsolidato
    {
        BilancioConsolidato = 0,
        QuadraturaIntercompany = 1,
        BilancioVerifica = 2,
        NotaIntegrativa = 3,
    }
}
