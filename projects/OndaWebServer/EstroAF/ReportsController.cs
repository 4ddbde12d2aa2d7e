/*
 * Handles the posted report requests from the client. Viewer and Designer both ask
 * ReportServiceProxy for parameters, then build the file path with GetReportFile. They then load
 * the report through ReportDAL and render it in a ReportViewModel. DocumentReady runs the
 * end-of-print action after printing. Preload makes sure the database schema exists and renders an
 * empty viewer. All pages take their theme from the ".UserTheme" cookie and show failures in the
 * Error view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using DevExpress.XtraReports.UI;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Core.Auth;

namespace Pellarex.EstroAF
{
    [MvcAuthentication]
    public class ReportsController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Runs the report through ReportDAL.Execute with the service's parameters, producing an
        /// executed report for display.
        /// </summary>
        [HttpPost]
        public ActionResult Viewer(DEReportRequest model)
        {
            try
            {
                ReportServiceProxy service = new ReportServiceProxy();
                // Prepare params for Viewer
                DEReportParams dePars = service.ReportViewerParams(model.ItemName, model.SerializedEntity, ReportOuputType.Html);
                // Review ReportFile => Vendor replace
                var reportFile = GetReportFile(model, dePars);

                // The page title is the resolved report path, not the requested one.
                PrepareViewData(reportFile);

                ReportViewModel viewModel = new ReportViewModel
                {
                    ItemName = model.ItemName,
                    SerializedEntity = model.SerializedEntity,
                    ReportFile = reportFile,
                    AllowedActions = JsonHelper.Deserialize<List<string>>(model.AllowedActions),
                    ViewZoom = model.ViewZoom,
                    Report = ReportDAL.Execute(reportFile, dePars),
                };

                return View(viewModel);
            }
            catch (Exception ex)
            {
                // Any failure, including in the service or report execution, is shown in the Error
                // view with the request's allowed actions.
                return View("Error", GetErrorModel(model, ex));
            }
        }

        [HttpPost]
        public ActionResult Designer(DEReportRequest model)
        {
            try
            {
                // The requested path is split on backslashes to find the folder used to match a
                // configured report source.
                var reportFolders = model.ReportFile.Split('\\');
                // "Reports\a.xrx" gives two parts and an empty relative path. "Reports\Sub\a.xrx"
                // gives three parts and "Sub".
                var reportRelativePath = reportFolders.Length == 2 ? string.Empty : reportFolders[1];
                var reportFileName = System.IO.Path.GetFileName(model.ReportFile);

                var reportConfig = AppConfig.GetReportConfig(model.ItemName);
                // Source and file names match case-insensitively. If more than one source matches,
                // SingleOrDefault throws and the Error view is shown.
                var reportSource = reportConfig.ReportSources.SingleOrDefault(s => string.Equals(s.RelativePath, reportRelativePath, StringComparison.OrdinalIgnoreCase) && s.Files.Any(f => string.Equals(f.Name, reportFileName, StringComparison.OrdinalIgnoreCase)));
                var reportFile = reportSource?.Files.SingleOrDefault(f => string.Equals(f.Name, reportFileName, StringComparison.OrdinalIgnoreCase));

                ReportServiceProxy service = new ReportServiceProxy();
                // Prepare params for Designer
                DEReportParams dePars = service.ReportDesignerParams(model.ItemName, model.SerializedEntity, ReportOuputType.Html);
                // Review ReportFile => Vendor replace
                var reportXrx = GetReportFile(model, dePars);

                // Unlike Viewer, the title here is the requested path, not the resolved one.
                PrepareViewData(model.ReportFile);

                // ReportIsDefault is true only when the matched file is its source's selected
                // item. With no matching source, IsFromScript is set and the description falls
                // back to the resolved file name.
                ReportViewModel viewModel = new ReportViewModel
                {
                    ItemName = model.ItemName,
                    ReportFile = reportXrx,
                    ReportDescription = reportFile?.Description ?? System.IO.Path.GetFileName(reportXrx),
                    ReportIsDefault = reportSource != null && reportSource.Files.SelectedItem == reportFile,
                    ReportSourceName = reportFile?.SourceName ?? reportFile?.Name,
                    CanDesignStandardReports = ReportDAL.CanDesignStandardReports(),
                    IsFromSDK = reportConfig.IsFromSDK,
                    IsFromScript = reportConfig.IsFromScript || reportSource == null,
                    IsAutoReport = reportConfig is AutoReportConfig,
                    AllowedActions = JsonHelper.Deserialize<List<string>>(model.AllowedActions),
                    Report = ReportDAL.Read(reportXrx, dePars)
                };

                return View(viewModel);
            }
            catch (Exception ex)
            {
                return View("Error", GetErrorModel(model, ex));
            }
        }

        /// <summary>
        /// Called after a document is printed; it runs the service's end-print action, then clears
        /// stale custom function storage.
        /// </summary>
        [HttpPost]
        public ActionResult DocumentReady(DEReportRequest model)
        {
            try
            {
                ReportServiceProxy service = new ReportServiceProxy();
                service.ReportEndPrintAction(model.ItemName, model.SerializedEntity);
                ReportDAL.CleanupStaleCustomFunctionStorage();
            }
            catch(Exception ex)
            {
                // Errors are only logged, so the client always receives a successful response.
                AppConfig.SaveServerError(nameof(ReportsController), nameof(DocumentReady), ex);
            }

            return Json(new { });
        }

        [HttpPost]
        public ActionResult Preload()
        {
            try
            {
                // Runs before any report is shown, so a preload request also makes sure the
                // database schema exists.
                ReportDAL.EnsureDBSchema();
                PrepareViewData("Preload");
                // Renders the Viewer view with an empty report.
                return View("Viewer", new ReportViewModel { ReportFile = "Preload", Report = new XtraReport() });
            }
            catch (Exception ex)
            {
                AppConfig.SaveServerError(nameof(ReportsController), nameof(Preload), ex);
                // Uses a blank request, so the error model gets whatever Deserialize returns for a
                // null action list.
                return View("Error", GetErrorModel(new DEReportRequest(), ex)); ;
            }
        }

        private void PrepareViewData(string pageTitle)
        {
            ViewData["Title"] = pageTitle;
            var userTheme = GetUserTheme();
            // Theme 0 is the light pair. Any other number selects the dark Estro class and the
            // DevExpress "dark" theme.
            ViewData["EstroTheme"] = userTheme == 0 ? string.Empty : "ewf-theme-dark";
            ViewData["DevExpressTheme"] = userTheme == 0 ? "softblue" : "dark";
        }

        private int GetUserTheme()
        {
            // A missing or non-numeric cookie leaves userTheme at 0, the light theme.
            int.TryParse(Request.Cookies[".UserTheme"]?.Value, out int userTheme);
            return userTheme;
        }

        private ReportErrorEntity GetErrorModel(DEReportRequest request, Exception ex)
        {
            return new ReportErrorEntity
            {
                Message = ex.Message,
                StackTrace = ExceptionHelper.ToString(ex),
                AllowedActions = JsonHelper.Deserialize<List<string>>(request.AllowedActions)
            };
        }

        private static string GetReportFile(DEReportRequest model, DEReportParams dePars)
        {
            // Keeps the requested folder but takes the file name from the service's FileInput.
            // "Reports\Sub\a.xrx" with FileInput "x\b.xrx" gives "Reports\Sub\b.xrx".
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(model.ReportFile), System.IO.Path.GetFileName(dePars.FileInput));
        }
    }
}
