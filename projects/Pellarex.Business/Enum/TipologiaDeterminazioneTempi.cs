/*
 * Direction used when working out times; ARitroso is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaDeterminazioneTempi
    {
        ARitroso = 0,
        Preventivo = 1,
        Avanti = 2,
        DataFine = 3,
        DataInizio = 4
    }
}
