// Stand-in for the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid, namespace
// DevExpress.Xpf.PivotGrid), which no package registry serves. Only the members the project
// calls are here, written from those calls; the grid draws nothing.

namespace DevExpress.Xpf.PivotGrid
{
    /// <summary>
    /// One column of the data source placed in an area of the grid, with its display formats.
    /// </summary>
    public class PivotGridField
    {
        public PivotGridField()
        {
        }

        public PivotGridField(string fieldName, FieldArea area)
        {
            FieldName = fieldName;
            Area = area;
        }

        public string Name { get; set; }

        public string FieldName { get; set; }

        public FieldArea Area { get; set; }

        public int AreaIndex { get; set; }

        public string CellFormat { get; set; }

        public string ValueFormat { get; set; }

        public string Caption { get; set; }

        public bool Visible { get; set; } = true;
    }
}
