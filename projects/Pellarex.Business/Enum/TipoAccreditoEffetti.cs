namespace Pellarex.Enum
{
    /// <summary>
    /// How a bank presents bills: the SQL of the bill lists reads 0 as no filter (both kinds), 1 as
    /// SBF, 2 as discount.
    /// </summary>
    public enum TipoAccreditoEffetti
    {
        Nessuno = 0,

        Sbf = 1,

        Sconto = 2,

        PagamentoSolventi = 3,

        EffettiBancaAttivita = 4,

        Portafoglio = 5,

        AprOdLoCassa = 6,

        SEPA = 7,

        SoloAccreditoEffetti = 8,
    }
}
