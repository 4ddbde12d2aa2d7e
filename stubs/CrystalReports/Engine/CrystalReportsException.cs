// Stand-in for the Crystal Reports runtime (SAP Crystal Reports for .NET, assemblies
// CrystalDecisions.CrystalReports.Engine and CrystalDecisions.Shared), which no package
// registry serves. Only the members the project calls are here, written from those calls.
using System;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// Raised by the report engine when a report cannot be loaded or exported; the cause, when
    /// there is one, is the inner exception.
    /// </summary>
    public class CrystalReportsException : Exception
    {
        public CrystalReportsException(string message) : base(message)
        {
        }

        public CrystalReportsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
