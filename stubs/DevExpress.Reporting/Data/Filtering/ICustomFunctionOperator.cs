// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// a function that report expressions can call.
using System;

namespace DevExpress.Data.Filtering
{
    public interface ICustomFunctionOperator
    {
        string Name { get; }
        object Evaluate(params object[] operands);
        Type ResultType(params Type[] operands);
    }
}
