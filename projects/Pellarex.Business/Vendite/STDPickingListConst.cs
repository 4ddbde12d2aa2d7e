namespace Pellarex.Vendite
{
    /// <summary>
    /// Title of the picking list wizard and name of its report.
    /// </summary>
    public static class STDPickingListConst
    {
        public const string TITOLO_SCHERMATA = "Picking List";
        public const string TITOLO_REPORT_PICKING_LIST = "RptPickingList";
    }
}
