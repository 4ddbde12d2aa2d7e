using Pellarex.EstroAF;
using System.Web;
using System.Web.Http;

namespace OndaWebServer
{
    /// <summary>
    /// Start of the application server: the assembly resolver on the folders of appSettings, the
    /// certificate check of outgoing calls, then the Web API routes, formatters and OData route
    /// (EstroWebApiConfig) and the web reports (GlobalReportConfig) on the global configuration.
    /// </summary>
    public class WebApiApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // The resolver comes first: the "Type, Assembly" names of the engines are resolved
            // through it from the first request on.
            EstroGlobalConfig.AttachAssemblyResolver();
            EstroGlobalConfig.SetCertificateValidation();

            GlobalConfiguration.Configure(config =>
            {
                EstroWebApiConfig.Register(config);
                GlobalReportConfig.Register(config);
            });

            WebApplicationServiceProxy.PreloadCRRuntime();
        }
    }
}
