namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi dei comandi di stampa ed esportazione delle videate di contabilità.
    /// </summary>
    public static class UIManagerBaseCommands
    {
        public const string Preview = "Preview";

        public const string Export = "Export";

        public const string PreviewNew = "PreviewNew";
    }
}
