namespace Pellarex.Vendite
{
    /// <summary>
    /// Columns of the source document rows (RigaDocumentoOrigine).
    /// </summary>
    public static class DocumentoOrigineConsts
    {
        public const string QUANTITA_EVADIBILE = "QuantitaEvadibile";
    }
}
