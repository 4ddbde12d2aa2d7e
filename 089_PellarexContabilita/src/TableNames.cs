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
    }
}
