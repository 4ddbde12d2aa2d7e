// Stand-in for the DevExpress pivot grid chart data (assembly DevExpress.PivotGrid.Core, namespace
// DevExpress.XtraPivotGrid), which no package registry serves. Only the members the project calls
// are here, written from those calls.

namespace DevExpress.XtraPivotGrid
{
    /// <summary>
    /// One point of the chart data a pivot grid offers: the argument (row value), the series
    /// (column value) and the cell's value.
    /// </summary>
    public class PivotChartDataSourceRowItem
    {
        public object Argument { get; set; }

        public object Series { get; set; }

        public object Value { get; set; }
    }
}
