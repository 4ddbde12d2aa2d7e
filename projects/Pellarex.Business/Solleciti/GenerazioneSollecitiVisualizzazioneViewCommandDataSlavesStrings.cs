namespace Pellarex.Solleciti
{
    /// <summary>
    /// Nomi di comandi, colonne, stati e sezioni delle videate dei solleciti.
    /// </summary>
    public static class GenerazioneSollecitiVisualizzazioneViewCommandDataSlavesStrings
    {
        public const string RigheSollecitiVisualizzazioneSlave = "RigheSollecitiVisualizzazioneSlave";
    }
}
