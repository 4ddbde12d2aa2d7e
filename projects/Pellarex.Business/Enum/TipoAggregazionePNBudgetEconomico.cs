namespace Pellarex.Enum
{
    /// <summary>
    /// How an account's postings are aggregated for the economic budget, stored in STDPianoDeiConti; no
    /// code names a value.
    /// </summary>
    public enum TipoAggregazionePNBudgetEconomico
    {
    }
}
