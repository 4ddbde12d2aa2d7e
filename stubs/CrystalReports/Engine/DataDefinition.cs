// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// Data part of a report definition: its formulas.
    /// </summary>
    public class DataDefinition
    {
        public DataDefinition()
        {
            FormulaFields = new FormulaFieldDefinitions();
        }

        public FormulaFieldDefinitions FormulaFields { get; private set; }
    }
}
