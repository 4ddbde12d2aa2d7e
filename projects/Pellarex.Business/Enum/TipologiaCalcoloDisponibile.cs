/*
 * Where a calculation can run, in the cloud or on premise; Nessuno is 0.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaCalcoloDisponibile
    {
        Nessuno = 0,
        Cloud = 1,
        OnPremise = 2
    }
}
