namespace Pellarex.Enum
{
    /// <summary>
    /// Filter of the job quote list on quotes that generate analytic movements.
    /// </summary>
    public enum GeneraMovimentoAnaliticoFiltro
    {
        No = 0,
    }
}
