namespace Pellarex.Solleciti
{
    /// <summary>
    /// Nomi di comandi, colonne, stati e sezioni delle videate dei solleciti.
    /// </summary>
    public static class GenerazioneSollecitiVisualizzazioneRateClientiViewCommandDataSlavesStrings
    {
        public const string RigheSollecitiVisualizzazioneRateClientiMaster = "RigheSollecitiVisualizzazioneRateClientiMaster";
    }
}
