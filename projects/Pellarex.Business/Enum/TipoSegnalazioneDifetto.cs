/*
 * How a defect report is measured; Nessuno is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSegnalazioneDifetto
    {
        Nessuno = 0,
        Quantita = 1,
        QuantitaBase = 2
    }
}
