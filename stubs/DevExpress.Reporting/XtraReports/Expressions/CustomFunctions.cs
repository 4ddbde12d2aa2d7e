// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the custom functions registered for report expressions, by name.
using System;
using System.Collections.Concurrent;
using DevExpress.Data.Filtering;

namespace DevExpress.XtraReports.Expressions
{
    public static class CustomFunctions
    {
        static readonly ConcurrentDictionary<string, ICustomFunctionOperator> mFunctions = new ConcurrentDictionary<string, ICustomFunctionOperator>(StringComparer.OrdinalIgnoreCase);

        public static void Register(ICustomFunctionOperator function)
        {
            mFunctions[function.Name] = function;
        }

    }
}
