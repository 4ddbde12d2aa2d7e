// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// Format and destination that ReportDocument.Export() uses. DestinationOptions holds the
    /// options object of the chosen destination (DiskFileDestinationOptions for DiskFile).
    /// </summary>
    public class ExportOptions
    {
        public ExportFormatType ExportFormatType { get; set; }

        public ExportDestinationType ExportDestinationType { get; set; }

        public object DestinationOptions { get; set; }
    }
}
