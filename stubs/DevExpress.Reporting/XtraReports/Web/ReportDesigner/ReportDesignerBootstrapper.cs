// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// start-up settings of the report designer.
using System.Web.SessionState;

namespace DevExpress.XtraReports.Web.ReportDesigner
{
    public static class ReportDesignerBootstrapper
    {
        public static SessionStateBehavior SessionState { get; set; }
    }
}
