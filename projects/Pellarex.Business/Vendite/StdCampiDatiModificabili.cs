namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the document dates the user can edit in the document-generating wizards.
    /// </summary>
    public static class StdCampiDatiModificabili
    {
        public const string DATA_DOCUMENTO = "DataDocumentoInput";
        public const string DATA_REGISTRAZIONE = "DataRegistrazione";
    }
}
