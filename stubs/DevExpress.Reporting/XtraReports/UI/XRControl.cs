// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the base of the controls of a report.
namespace DevExpress.XtraReports.UI
{
    public abstract class XRControl
    {
        public string Name { get; set; }
    }
}
