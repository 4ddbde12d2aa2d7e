/*
 * Holds the report and its context that ReportsController passes to the Viewer and Designer views.
 * Viewer fills only a few fields, while Designer fills most.
 */
using System.Collections.Generic;
using DevExpress.XtraReports.UI;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public class ReportViewModel
    {
        public string ItemName { get; set; }
        public string ReportFile { get; set; }
        public string ReportDescription { get; set; }
        public bool ReportIsDefault { get; set; }
        public string ReportSourceName { get; set; }
        public string SerializedEntity { get; set; }
        public XtraReport Report { get; set; }
        public double ViewZoom { get; set; }
        public bool CanDesignStandardReports { get; set; }
        public bool IsFromSDK { get; set; }
        public bool IsFromScript { get; set; }
        public bool IsAutoReport { get; set; }
        /// <summary>
        /// Starts as an empty array, so an unset list is empty rather than null.
        /// </summary>
        public IList<string> AllowedActions { get; set; } = new string[] { };
    }
}
