namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi dei report delle distinte anticipi.
    /// </summary>
    public static class ReportsNames
    {
        public const string RptDistinteAnticipi = "RptDistinteAnticipi";

        public const string RptListaDistinteAnticipi = "RptListaDistinteAnticipi";
    }
}
