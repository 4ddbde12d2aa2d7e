// Stand-in for DevExpress reporting (DevExpress.XtraReports.Web, not served by NuGet):
// the services of the report designer and what its data source wizard may offer.
using DevExpress.DataAccess.Web;

namespace DevExpress.XtraReports.Web.ReportDesigner
{
    /// <summary>
    /// Registrations map a service type to its implementation in ServiceRegistry, a later one
    /// replacing the earlier; the other three methods only set flags to true.
    /// </summary>
    public static class DefaultReportDesignerContainer
    {
        public static bool CustomSqlEnabled { get; private set; }
        public static bool ConfigFileConnectionStringsEnabled { get; private set; }
        public static bool ConfigFileJsonConnectionStringsEnabled { get; private set; }

        public static void Register<TService, TImplementation>() where TImplementation : TService
        {
            ServiceRegistry.Register(typeof(TService), typeof(TImplementation));
        }

        public static void RegisterDataSourceWizardConfigFileConnectionStringsProvider()
        {
            ConfigFileConnectionStringsEnabled = true;
        }

        public static void RegisterDataSourceWizardConfigFileJsonConnectionStringsProvider()
        {
            ConfigFileJsonConnectionStringsEnabled = true;
        }

        public static void EnableCustomSql()
        {
            CustomSqlEnabled = true;
        }

        public static void RegisterDataSourceWizardConnectionStringsProvider<T>() where T : IDataSourceWizardConnectionStringsProvider, new()
        {
            Register<IDataSourceWizardConnectionStringsProvider, T>();
        }
    }
}
