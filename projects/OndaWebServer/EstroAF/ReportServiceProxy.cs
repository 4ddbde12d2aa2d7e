/*
 * Forwards viewer, designer and end-of-print requests to a report service. That service type is
 * located at run time by assembly-qualified name through TypeHelper. Calls are bound dynamically,
 * so no compile-time reference is needed.
 */
using System.Dynamic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    internal class ReportServiceProxy
    {
        public DEReportParams ReportViewerParams(string itemName, string json, ReportOuputType outputType)
        {
            // A fresh service instance is created per call. Method names and argument types are
            // resolved only when the call runs.
            dynamic service = TypeHelper.Create("Pellarex.EstroAF.Services.ReportService, CoreServices");
            return service.DEReportViewerParams(itemName, json, outputType);
        }
        public DEReportParams ReportDesignerParams(string itemName, string json, ReportOuputType outputType)
        {
            dynamic service = TypeHelper.Create("Pellarex.EstroAF.Services.ReportService, CoreServices");
            return service.DEReportDesignerParams(itemName, json, outputType);
        }
        public void ReportEndPrintAction(string itemName, string json)
        {
            dynamic service = TypeHelper.Create("Pellarex.EstroAF.Services.ReportService, CoreServices");
            service.DEReportEndPrintAction(itemName, json);
        }
    }
}
