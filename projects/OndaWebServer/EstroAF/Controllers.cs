/*
 * Sets up the web report viewer, designer and query builder. RegisterWP first adds custom
 * expression functions and the report storage. Then all three bootstrappers are switched to
 * default session behavior. Next come the data source wizard's connection-string providers, custom
 * SQL and the exception handlers. ASPxReportDesigner static initialization runs last.
 * DataSourceWizardProvider supplies the wizard with the connections known to AppConfigHelper.
 */
using DevExpress.Data.Filtering;
using DevExpress.DataAccess.Web;
using DevExpress.DataAccess.Native;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using DevExpress.XtraReports.Web.ReportDesigner;
using Pellarex.EstroAF.Core;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.Web.WebDocumentViewer;
using DevExpress.XtraReports.Web.QueryBuilder;
using System.Web.SessionState;
using DevExpress.XtraReports.Web.ReportDesigner.Services;
using DevExpress.XtraReports.Web.QueryBuilder.Services;
using DevExpress.XtraReports.Web.Extensions;
using DevExpress.XtraReports.Web.ASPxReportDesigner;

namespace Pellarex.EstroAF
{
    public static class GlobalReportConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Custom functions and report storage are registered before any container or
            // bootstrapper setup.
            RegisterWP();

            // All three components get the same session behavior, so viewer, designer and query
            // builder requests treat session alike.
            WebDocumentViewerBootstrapper.SessionState = SessionStateBehavior.Default;
            QueryBuilderBootstrapper.SessionState = SessionStateBehavior.Default;
            ReportDesignerBootstrapper.SessionState = SessionStateBehavior.Default;

            // Data Sources
            DefaultReportDesignerContainer
                .RegisterDataSourceWizardConfigFileConnectionStringsProvider();

            DefaultReportDesignerContainer
                .RegisterDataSourceWizardConfigFileJsonConnectionStringsProvider();

            DefaultReportDesignerContainer.EnableCustomSql();

            // Adds the connections from AppConfigHelper alongside the two config-file providers
            // registered above.
            DefaultReportDesignerContainer.RegisterDataSourceWizardConnectionStringsProvider<DataSourceWizardProvider>();

            DefaultWebDocumentViewerContainer.Register<IWebDocumentViewerExceptionHandler, DEReportViewerExceptionHandler>();
            DefaultReportDesignerContainer.Register<IReportDesignerExceptionHandler, DEReportDesignerExceptionHandler>();

            DefaultQueryBuilderContainer.Register<IQueryBuilderExceptionHandler, DEQueryBuilderExceptionHandler>();

            // Called only after every container registration above has been made.
            ASPxReportDesigner.StaticInitialize();
        }

        public static void RegisterWP()
        {
            // Reports custom functions
            // https://documentation.devexpress.com/XtraReports/116179/Detailed-Report-Elements-Guide/Scripting-Expressions-and-Data-Sources-/Custom-Expression-Functions/Create-and-Register-a-Function

            CustomFunctions.Register(new ValueChanged());
            CustomFunctions.Register(new FormatNumber());
            CustomFunctions.Register(new FormatDate());
            CustomFunctions.Register(new Settot());

            // Report Storage
            ReportStorageWebExtension.RegisterExtensionGlobal(new DEReportStorage());
        }
    }

    public class DataSourceWizardProvider : IDataSourceWizardConnectionStringsProvider
    {
        public Dictionary<string, string> GetConnectionDescriptions()
        {
            // Each connection name serves as both key and display text, so a connection "Main"
            // appears as "Main" -> "Main".
            return AppConfigHelper.GetConnections().Keys.ToDictionary(x => x, x => x);
        }

        public DevExpress.DataAccess.ConnectionParameters.DataConnectionParametersBase GetDataConnectionParameters(string name)
        {
            // The name comes from the keys offered by GetConnectionDescriptions; parameters are
            // rebuilt from AppConfigHelper on each call.
            return AppConfigHelper.LoadConnectionParameters(name);
        }
    }
}
