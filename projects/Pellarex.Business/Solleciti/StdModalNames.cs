namespace Pellarex.Solleciti
{
    /// <summary>
    /// Nomi di comandi, colonne, stati e sezioni delle videate dei solleciti.
    /// </summary>
    public static class StdModalNames
    {
        public const string DettaglioScadenzeSolleciti = "DettaglioScadenzeSolleciti";

        public const string GenerazioneSollecitiDettaglio = "GenerazioneSollecitiDettaglio";
    }
}
