namespace Pellarex.Enum
{
    /// <summary>
    /// How a reclassification row sums its accounts: the account balances (0) or only Dare.
    /// </summary>
    public enum TipoBilancioRiclassificatoSommaConto
    {
        SommaConti = 0,

        Dare = 1,
    }
}
