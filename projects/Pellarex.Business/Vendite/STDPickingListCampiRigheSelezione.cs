namespace Pellarex.Vendite
{
    /// <summary>
    /// Columns of the selection rows (RigaDocumentoOrigine) of the picking list wizard.
    /// </summary>
    public static class STDPickingListCampiRigheSelezione
    {
        public const string QUANTITA_DISPONIBILE = "QuantitaDisponibile";
        public const string QUANTITA_EVADIBILE = "QuantitaEvadibile";
        public const string QUANTITA_NON_FATTURATA = "QuantitaNonFatturata";
        public const string IS_SELECTED = "IsSelected";
        public const string FORZA_CHIUSURA_RIGA = "ForzaChiusuraRiga";
    }
}
