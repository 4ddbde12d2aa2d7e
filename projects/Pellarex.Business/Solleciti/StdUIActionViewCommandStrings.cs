namespace Pellarex.Solleciti
{
    /// <summary>
    /// Nomi di comandi, colonne, stati e sezioni delle videate dei solleciti.
    /// </summary>
    public static class StdUIActionViewCommandStrings
    {
        public const string CMVisualizzaDettagli = "CMVisualizzaDettagli";

        public const string PreviousPhase = "PreviousPhase";

        public const string LastPhase = "LastPhase";

        public const string NextPhase = "NextPhase";

        public const string Cancel = "Cancel";

        public const string Refresh = "Refresh";
    }
}
