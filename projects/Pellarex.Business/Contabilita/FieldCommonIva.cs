namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi dei campi IVA usati nei filtri dei browser.
    /// </summary>
    public static class FieldCommonIva
    {
        public const string TipoLiquidazione = "TipoLiquidazione";
    }
}
