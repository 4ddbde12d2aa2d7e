// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// the web report designer control; StaticInitialize readies it once per application.
namespace DevExpress.XtraReports.Web.ASPxReportDesigner
{
    public static class ASPxReportDesigner
    {
        public static bool Initialized { get; private set; }

        public static void StaticInitialize()
        {
            Initialized = true;
        }
    }
}
