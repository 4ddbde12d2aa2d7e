// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// Destination options of a disk export: the file to write.
    /// </summary>
    public class DiskFileDestinationOptions
    {
        public string DiskFileName { get; set; }
    }
}
