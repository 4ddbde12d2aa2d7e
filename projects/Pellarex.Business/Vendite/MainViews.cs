namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the views the sales managers open as cards or modals, or use as lookups.
    /// </summary>
    public static class MainViews
    {
        public const string AnagraficaClienti = "AnagraficaClienti";
        public const string AnagraficaFornitori = "AnagraficaFornitori";
        public const string FidoClienti = "FidoClienti";
        public const string SelezioneSchemaImportazioneBarCode = "SelezioneSchemaImportazioneBarCode";
        public const string SelezioneSchemaImportazioneBarCodeDaFile = "SelezioneSchemaImportazioneBarCodeDaFile";
    }
}
