namespace Pellarex.Fido
{
    /// <summary>
    /// Nomi dei campi della vista STDAnagraficaClienti usati nei filtri e nei controlli del fido.
    /// </summary>
    public static class STDAnagraficaClientiItem
    {
        public const string FineValidita = "FineValidita";

        public const string FineValiditaNulla = "FineValiditaNulla";

        public const string DDTDaFatturare = "DDTDaFatturare";

        public const string OrdiniDaEvadere = "OrdiniDaEvadere";

        public const string DDTSegueFattura = "DDTSegueFattura";

        public const string OrdiniSegueFattura = "OrdiniSegueFattura";
    }
}
