// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// a table cell of a report.
namespace DevExpress.XtraReports.UI
{
    public class XRTableCell : XRControl
    {
        public float WidthF { get; set; }
        public string Text { get; set; }
        public ExpressionBindingCollection ExpressionBindings { get; } = new ExpressionBindingCollection();
    }
}
