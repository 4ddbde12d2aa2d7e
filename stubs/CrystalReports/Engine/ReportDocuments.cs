// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.
using System.Collections.ObjectModel;
using System.Linq;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// The subreports of a report; by name, null when the report has no such subreport.
    /// </summary>
    public class ReportDocuments : Collection<ReportDocument>
    {
        public ReportDocument this[string name]
        {
            get { return this.FirstOrDefault(a => a.Name == name); }
        }
    }
}
