namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi delle tabelle usate nei filtri dei browser di contabilità.
    /// </summary>
    public static class TableNames
    {
        public const string STDAnagrafiche = "STDAnagrafiche";

        public const string STDNazioni = "STDNazioni";

        public const string STDBancheDitta = "STDBancheDitta";

        public const string STDAnagraficaClienti = "STDAnagraficaClienti";

        public const string STDAnagraficaFornitori = "STDAnagraficaFornitori";

        public const string STDTipologiePagamento = "STDTipologiePagamento";
    }
}
