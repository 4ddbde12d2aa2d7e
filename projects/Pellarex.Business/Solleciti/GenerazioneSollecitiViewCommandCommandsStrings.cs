/*
 * String constants for command names, each value spelled exactly as its identifier, so renaming
 * one changes the command text it matches.
 */
namespace Pellarex.Solleciti
{
    /// <summary>
    /// Nomi di comandi, colonne, stati e sezioni delle videate dei solleciti.
    /// </summary>
    public static class GenerazioneSollecitiViewCommandCommandsStrings
    {
        /// <summary>
        /// RateClienti and ClientiRate repeat the member names of
        /// TipoVisualizzazioneGenerazioneSolleciti, keeping the two spellings aligned.
        /// </summary>
        public const string RateClienti = "RateClienti";

        public const string ClientiRate = "ClientiRate";

        public const string Save = "Save";

        public const string Cancel = "Cancel";

        public const string Clean = "Clean";

        public const string Refresh = "Refresh";

        public const string AumentaLivello = "AumentaLivello";

        public const string DiminuisciLivello = "DiminuisciLivello";

        public const string PrepareSetAndSave = "PrepareSetAndSave";
    }
}
