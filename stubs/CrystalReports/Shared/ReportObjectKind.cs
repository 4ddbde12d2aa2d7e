// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// Kind of an object placed in a report section.
    /// </summary>
    public enum ReportObjectKind
    {
        /// <summary>Any object that is not a subreport.</summary>
        Other = 0,
        SubreportObject
    }
}
