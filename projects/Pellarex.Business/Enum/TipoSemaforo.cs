/*
 * Traffic-light status colours; Nessuno, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoSemaforo
    {
        Nessuno = 0,
        Verde = 1,
        Giallo = 2,
        Rosso = 3
    }
}
