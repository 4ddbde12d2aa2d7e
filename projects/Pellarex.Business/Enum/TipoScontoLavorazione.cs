/*
 * Which discount applies to processing work; Nessuno is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoScontoLavorazione
    {
        Nessuno = 0,
        ScontoListino = 1,
        ScontoTerzista = 2,
        ScontoLavorazione = 3
    }
}
