/*
 * How travel expenses are charged; Nessuno, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSpeseViaggio
    {
        Nessuno = 0,
        Km = 1,
        Ore = 2,
        NonFatturabile = 3,
        Parziali = 4,
        Completa = 5,
        Personalizzate = 6
    }
}
