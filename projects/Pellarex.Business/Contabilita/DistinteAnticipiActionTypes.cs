namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi delle azioni della videata delle distinte anticipi.
    /// </summary>
    public static class DistinteAnticipiActionTypes
    {
        public const string ImportaDocumenti = "ImportaDocumenti";

        public const string ApriPrimaNota = "ApriPrimaNota";

        public const string ApriRptListaAnticipi = "ApriRptListaAnticipi";

        public const string AnnullaPresentazione = "AnnullaPresentazione";

        public const string Portafoglio = "Portafoglio";
    }
}
