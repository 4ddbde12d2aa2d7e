namespace Pellarex.Vendite
{
    /// <summary>
    /// Columns of STDCriteriTrasformazioneTeste.
    /// </summary>
    public static class CampiSTDCriteriTrasformazioneTeste
    {
        public const string TIPO_DOCUMENTO_DESTINAZIONE = "TipoDocumentoDestinazione";
    }
}
