namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the fields the sales managers compare with the changed property or pass to
    /// lookup filters.
    /// </summary>
    public static class ConstFieldNames
    {
        public const string Anno = "Anno";
        public const string ProprietaDestinazione = "ProprietaDestinazione";
        public const string RegistraDocumento = "RegistraDocumento";
        public const string NumeraDocumento = "NumeraDocumento";
        public const string StampaDocumento = "StampaDocumento";
        public const string ValoreUnitario = "ValoreUnitario";
        public const string TipoValoreUnitario = "TipoValoreUnitario";
    }
}
