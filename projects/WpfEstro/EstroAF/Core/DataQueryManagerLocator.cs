/*
 * Declares an exception carrying an extra trace text, and a holder exposing one settable property
 * per query manager: standard, value selector, pivot and Excel.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{      
    public class WizardStateException : Exception
    {
        public WizardStateException(string message) : base(message) { }

        public string ExceptionTrace { get; set; }
    }

    public class DataQueryManagerLocator
    {
        public DataQueryManager DataQuery { get; set; }
        public DataQueryValueSelectorManager DataQueryValueSelector { get; set; }
        public PivotDataQueryManager PivotDataQuery{ get; set; }
        public ExcelDataQueryManager ExcelDataQuery { get; set; }
    }
}
