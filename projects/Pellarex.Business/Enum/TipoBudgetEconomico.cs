namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of an economic budget; None (0) is not set.
    /// </summary>
    public enum TipoBudgetEconomico
    {
        None = 0,

        Provvisorio = 1,

        Definitivo = 2,

        Statico = 3,

        PianificatoStanziamento = 4,
    }
}
