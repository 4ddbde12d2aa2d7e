namespace Pellarex.Vendite
{
    /// <summary>
    /// Values of the grouping criterion of the documents generated from packing lists
    /// (GenerazioneDocumentiDaPackingListEntity.CriterioTrasformazione, the id of a transformation
    /// criterion). NoRaggruppa, no criterion chosen, groups nothing and loads no criterion.
    /// </summary>
    public static class TipoRagrupamentoPacking
    {
        public const int NoRaggruppa = 0;
    }
}
