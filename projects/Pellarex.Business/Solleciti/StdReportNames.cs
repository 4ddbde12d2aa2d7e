namespace Pellarex.Solleciti
{
    /// <summary>
    /// Nomi dei report dei solleciti.
    /// </summary>
    public static class StdReportNames
    {
        public const string RptLetteraSollecito = "RptLetteraSollecito";

        public const string Root = "Root";
    }
}
