// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// A formula of the report, by name; Text is the formula source.
    /// </summary>
    public class FormulaFieldDefinition
    {
        public string Name { get; set; }

        public string Text { get; set; }
    }
}
