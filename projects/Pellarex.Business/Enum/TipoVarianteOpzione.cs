/*
 * Whether an item is a variant or an option; Nessuno is 0.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoVarianteOpzione
    {
        Nessuno = 0,
        Variante = 1,
        Opzione = 2,
    }
}
