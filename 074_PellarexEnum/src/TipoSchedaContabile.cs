using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Sintetica = 0 is the default layout of the account card.
    /// </summary>
    public enum TipoSchedaContabile
    {
        Sintetica = 0,
        Completa = 1,
        SoloValori = 2,
        SoloSaldi = 3
    }
}
