namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Field names of the accounting causals list that the company parameters' causal lookups
    /// filter on through nameof.
    /// </summary>
    public static class TipologieAnagraficaPagamenti
    {
        public const string TipoRegIva = "TipoRegIva";
    }
}
