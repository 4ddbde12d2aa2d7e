/*
 * Role of a company in a group; Nessuna is 0, the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipologiaAzienda
    {
        Nessuna = 0,
        Aggregata = 1,
        Capogruppo = 2,
        Controllata = 3,
        Consolidamento = 4,
        Controparte = 5,
    }
}
