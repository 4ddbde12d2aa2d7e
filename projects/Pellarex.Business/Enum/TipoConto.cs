namespace Pellarex.Enum
{
    /// <summary>
    /// Level of an account in the chart of accounts (column TipoConto): Mastro (principal account, no
    /// parent), Gruppo, and Normale (the lowest level, the sub-account used in entries). The SQL
    /// selects the ordinary accounts with TipoConto = 0, so Normale is 0; the others follow the order
    /// first met.
    /// </summary>
    public enum TipoConto
    {
        Normale = 0,

        Mastro = 1,

        Gruppo = 2,

        Patrimoniale = 3,

        Ordine = 4,
    }
}
