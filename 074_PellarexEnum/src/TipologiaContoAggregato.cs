using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// SottoConto = 0 is the default level; Gruppo 1 and Mastro 2 follow.
    /// </summary>
    public enum TipologiaContoAggregato
    {
        SottoConto = 0,
        Gruppo = 1,
        Mastro = 2
    }
}
