// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// A subreport placed in a section of its owner report.
    /// </summary>
    public class SubreportObject : ReportObject
    {
        private readonly ReportDocument mOwner;

        public SubreportObject(ReportDocument owner, string subreportName)
        {
            mOwner = owner;
            SubreportName = subreportName;
        }

        public override ReportObjectKind Kind
        {
            get { return ReportObjectKind.SubreportObject; }
        }

        public string SubreportName { get; private set; }

        /// <summary>
        /// The owner's subreport document of that name, or null.
        /// </summary>
        public ReportDocument OpenSubreport(string subreportName)
        {
            return mOwner?.Subreports[subreportName];
        }
    }
}
