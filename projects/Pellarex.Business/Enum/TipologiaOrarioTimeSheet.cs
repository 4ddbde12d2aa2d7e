/*
 * Time-sheet time granularity: free at 0, or steps of 15, 30 or 60 minutes.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaOrarioTimeSheet
    {
        Libero = 0,
        Scaglioni15Minuti = 1,
        Scaglioni30Minuti = 2,
        Scaglioni60Minuti = 3
    }
}
