namespace Pellarex.Vendite
{
    /// <summary>
    /// Values of the reference document type of the PA tail (CodaPA.RiferimentoTipoDocumento and
    /// its slots 2 to 4), which the entity keeps as an int. Nessuno, the value of an unset slot,
    /// means the slot carries no reference.
    /// </summary>
    public static class TipoDocumentoPARiferimentoNormativo
    {
        public const int Nessuno = 0;
    }
}
