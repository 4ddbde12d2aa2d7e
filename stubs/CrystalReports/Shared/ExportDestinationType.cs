// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// Where ReportDocument.Export() writes.
    /// </summary>
    public enum ExportDestinationType
    {
        NoDestination = 0,
        DiskFile
    }
}
