namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the fields common to the document-generating wizards.
    /// </summary>
    public static class STD3NCampiWizard
    {
        public const string CLASSE_NUMERAZIONE_INPUT = "ClasseNumerazioneInput";
        public const string PROPRIETA_INPUT = "ProprietaInput";
        public const string DESCRIZIONE = "Descrizione";
    }
}
