using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno = 0 is the default; the asset kinds are 1 to 3.
    /// </summary>
    public enum TipologiaCespite
    {
        Nessuno = 0,
        Materiale = 1,
        Immateriale = 2,
        ManutenzioneStraordinaria = 3
    }
}
