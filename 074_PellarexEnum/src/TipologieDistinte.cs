using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Tutte = 0 is the filter; the states rise from Nuova 1 to Chiusa 5.
    /// </summary>
    public enum TipologieDistinte
    {
        Tutte = 0,
        Nuova = 1,
        Numerata = 2,
        Presentata = 3,
        Accettata = 4,
        Chiusa = 5
    }
}
