// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// An object placed in a report section.
    /// </summary>
    public class ReportObject
    {
        public string Name { get; set; }

        public virtual ReportObjectKind Kind
        {
            get { return ReportObjectKind.Other; }
        }
    }
}
