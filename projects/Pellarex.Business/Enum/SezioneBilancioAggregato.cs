namespace Pellarex.Enum
{
    /// <summary>
    /// Balance-sheet section of an account of the aggregated (consolidated) chart; Nessuna (0) is none.
    /// </summary>
    public enum SezioneBilancioAggregato
    {
        Nessuna = 0,

        Conto = 1,

        Si = 2,

        Indeterminato = 3,

        No = 4,
    }
}
