// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// A section of a report (header, details, footer, ...) and the objects placed in it.
    /// </summary>
    public class Section
    {
        public Section()
        {
            ReportObjects = new ReportObjects();
        }

        public string Name { get; set; }

        public ReportObjects ReportObjects { get; private set; }
    }
}
