// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.
using System.Collections.ObjectModel;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// The formulas of a report.
    /// </summary>
    public class FormulaFieldDefinitions : Collection<FormulaFieldDefinition>
    {
    }
}
