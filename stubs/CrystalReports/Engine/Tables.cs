// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// The tables of a report; by name, null when the report has no such table.
    /// </summary>
    public class Tables : Collection<Table>
    {
        public Table this[string name]
        {
            get { return this.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }
    }
}
