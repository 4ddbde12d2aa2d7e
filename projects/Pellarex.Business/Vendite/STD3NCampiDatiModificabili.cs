namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the shipment totals of the simulated document that the user can edit.
    /// </summary>
    public static class STD3NCampiDatiModificabili
    {
        public const string TOTALE_NUMERO_COLLI = "TotaleNumeroColliInput";
        public const string TOTALE_PESO_NETTO = "TotalePesoNettoInput";
        public const string TOTALE_PESO_LORDO = "TotalePesoLordoInput";
        public const string TOTALE_CUBAGGIO = "TotaleCubaggioInput";
    }
}
