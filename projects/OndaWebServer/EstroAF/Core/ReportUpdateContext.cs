using System.Linq;
using System.Web;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Structured context passed by the client during report save operations.
    /// </summary>
    public class ReportUpdateContext
    {
        /// <summary>
        /// Logical name of the item being saved.
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// True when the save request originates from the SDK API
        /// rather than the Report Designer UI.
        /// </summary>
        public bool IsFromSDK { get; set; }

        /// <summary>
        /// True when the save request comes from a script.
        /// </summary>
        public bool IsFromScript { get; set; }

        /// <summary>
        /// True when the update is triggered automatically by the system.
        /// </summary>
        public bool IsAutoReport { get; set; }

        /// <summary>
        /// Optional description of the report.
        /// </summary>
        public string ReportDescription { get; set; }

        /// <summary>
        /// True when the report should be saved as default.
        /// </summary>
        public bool ReportIsDefault { get; set; }

        /// <summary>
        /// DevExpress report name as stored in the XML (report.Name value).
        /// </summary>
        public string ReportSourceName { get; set; }

        /// <summary>
        /// DevExpress report name before this save operation (may be empty for new reports).
        /// </summary>
        public string ReportPreviousName { get; set; }

        /// <summary>
        /// State of the report metadata entity being synchronized.
        /// Values are the same as <see cref="Pellarex.EstroAF.EntityState"/>.
        /// </summary>
        public Pellarex.EstroAF.EntityState ReportState { get; set; }
    }
}
