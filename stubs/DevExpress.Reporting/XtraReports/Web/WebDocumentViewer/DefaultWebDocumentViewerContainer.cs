// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// the services of the web document viewer.
namespace DevExpress.XtraReports.Web.WebDocumentViewer
{
    public static class DefaultWebDocumentViewerContainer
    {
        public static void Register<TService, TImplementation>() where TImplementation : TService
        {
            ServiceRegistry.Register(typeof(TService), typeof(TImplementation));
        }
    }
}
