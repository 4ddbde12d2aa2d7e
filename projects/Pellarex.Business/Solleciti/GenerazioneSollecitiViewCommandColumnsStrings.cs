namespace Pellarex.Solleciti
{
    /// <summary>
    /// Nomi di comandi, colonne, stati e sezioni delle videate dei solleciti.
    /// </summary>
    public static class GenerazioneSollecitiViewCommandColumnsStrings
    {
        public const string Visualizza = "Visualizza";

        public const string VisualizzaCliSoll = "VisualizzaCliSoll";

        public const string TestoSollecitoSelezionato = "TestoSollecitoSelezionato";

        public const string DataInvioSolleciti = "DataInvioSolleciti";
    }
}
