namespace Pellarex.Produzione
{
    /// <summary>
    /// Ordinamento della stampa dei materiali mancanti (MaterialiMancantiReportEntity.TipoOrdinamento);
    /// PerOrdine is the default the report engine sets on reading.
    /// </summary>
    public enum OrdinamentoMaterialiMancanti
    {
        PerOrdine
    }
}
