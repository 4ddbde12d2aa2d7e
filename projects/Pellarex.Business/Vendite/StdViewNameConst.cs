namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the lookup views the sales wizards open, and the columns their filters use.
    /// </summary>
    public static class StdViewNameConst
    {
        public const string AnagraficaArticoli = "AnagraficaArticoli";
        public const string AnagraficaIndirizziClienti = "AnagraficaIndirizziClienti";
        public const string CriteriTrasformazioneOrdFatt = "CriteriTrasformazioneOrdFatt";
        public const string TipologieFatturazione = "TipologieFatturazione";
        public const string CodBollettariVendita = "CodBollettariVendita";
        public const string ProprietaDdtEmessi = "ProprietaDdtEmessi";
        public const string SezionaliIvaAttivi = "SezionaliIvaAttivi";
        public const string ProprietaFattureEmesse = "ProprietaFattureEmesse";

        /// <summary>
        /// Columns of the billing types view (STDTipologieFatturazione).
        /// </summary>
        public static class CampiTipologieFatturazione
        {
            public const string TIPOLOGIA_DOCUMENTO_FATTURAZIONE = "TipologiaDocumentoFatturazione";
        }
    }
}
