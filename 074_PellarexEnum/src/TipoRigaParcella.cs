using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno = 0 is the default; row kinds are numbered 1 to 5.
    /// </summary>
    public enum TipoRigaParcella
    {
        Nessuno = 0,
        Compenso = 1,
        SpeseAnticipate = 2,
        NonImponibile = 3,
        CassaAlbo = 4,
        Rivalsa = 5
    }
}
