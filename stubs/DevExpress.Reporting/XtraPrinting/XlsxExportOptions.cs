// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the options of an XLSX export.
namespace DevExpress.XtraPrinting
{
    public class XlsxExportOptions
    {
        public bool RawDataMode { get; set; }
    }
}
