// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// A database table the report reads. Location is the table the report actually queries
    /// (for example tempdb.dbo.##T), LogOnInfo the connection it queries through.
    /// </summary>
    public class Table
    {
        public Table()
        {
            LogOnInfo = new TableLogOnInfo();
        }

        public string Name { get; set; }

        public string Location { get; set; }

        public TableLogOnInfo LogOnInfo { get; private set; }

        /// <summary>
        /// Makes the given log-on data the table's own.
        /// </summary>
        public void ApplyLogOnInfo(TableLogOnInfo logOnInfo)
        {
            LogOnInfo = logOnInfo ?? new TableLogOnInfo();
        }
    }
}
