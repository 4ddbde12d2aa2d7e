// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// the services of the query builder.
namespace DevExpress.XtraReports.Web.QueryBuilder
{
    public static class DefaultQueryBuilderContainer
    {
        public static void Register<TService, TImplementation>() where TImplementation : TService
        {
            ServiceRegistry.Register(typeof(TService), typeof(TImplementation));
        }
    }
}
