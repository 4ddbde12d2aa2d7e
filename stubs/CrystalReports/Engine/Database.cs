// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// Database part of a report: the tables it reads.
    /// </summary>
    public class Database
    {
        public Database()
        {
            Tables = new Tables();
        }

        public Tables Tables { get; private set; }
    }
}
