namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of analytic balance: cost centres or jobs, simple or compared.
    /// </summary>
    public enum TipoBilancioAnalitico
    {
        CentriCostoSemplice = 0,

        CentriCostoComparativo = 1,

        CommesseSemplice = 2,

        Comparato = 3,
    }
}
