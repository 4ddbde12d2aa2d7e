/*
 * Filters deadlines by party or kind; Tutte, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoScadenze
    { 
        Tutte = 0,
        Clienti = 1,
        Fornitori = 2, 
        Patrimoniali = 3,
        Scadenze = 4,
        ClientiFornitori = 5,
        Effetti = 6,
        ForPag = 7
    }
}
