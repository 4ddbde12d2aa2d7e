/*
 * Cost or revenue kind for an analytic split; the zero default is Costo, because Nessuno is -1.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoRipartoAnalitico
    {
        Costo = 0,
        Ricavo = 1,
        Nessuno = -1,
        Varianti = 2,
        Default = 3,
    }
}
