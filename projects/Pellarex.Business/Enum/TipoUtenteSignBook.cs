/*
 * Roles a signing user can take; Nessuno is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoUtenteSignBook
    {
        Nessuno = 0,
        Operatore = 1,
        Firmatario = 2,
        Personale = 3,
        Cliente = 4,
        Backoffice = 5,
    }
}
