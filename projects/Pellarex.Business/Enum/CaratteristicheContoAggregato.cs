namespace Pellarex.Enum
{
    /// <summary>
    /// NonDefinito (0) is hidden in the aggregated chart of accounts.
    /// </summary>
    public enum CaratteristicheContoAggregato
    {
        NonDefinito = 0,

        Ordinario = 1,

        Immobilizzazione = 2,

        Analitico = 3,
    }
}
