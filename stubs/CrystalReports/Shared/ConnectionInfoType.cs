// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// Kind of database connection of a report table; CRQE is the query engine connection.
    /// </summary>
    public enum ConnectionInfoType
    {
        Unknown = 0,
        CRQE
    }
}
