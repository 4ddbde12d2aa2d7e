using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// SottoConto = 0 is the default level; Gruppo 1 and Mastro 2 follow. Conto (an account whose code fills
    /// the mask, above its sub-accounts) and Aggregazione (an aggregating account with no parent) come after.
    /// </summary>
    public enum TipologiaContoAggregato
    {
        SottoConto = 0,
        Gruppo = 1,
        Mastro = 2,
        Conto = 3,
        Aggregazione = 4,
        Normale = 5,
        Definitivo = 6,
        Extraordinario = 7,
        ContoPatrimoniale = 8,
        ContoEconomico = 9,
        ContoMistoEconomicoPatrimoniale = 10,
    }
}
