namespace Pellarex.Enum
{
    /// <summary>
    /// Periodicity of a cost-centre budget; Nessuna (0) is none chosen.
    /// </summary>
    public enum PeriodicitaBudgetCdc
    {
        Nessuna = 0,

        Annuale = 1,

        Mensile = 2,

        Weekly = 3,
    }
}
