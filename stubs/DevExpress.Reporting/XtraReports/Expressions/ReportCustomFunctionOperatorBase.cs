// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the base of a custom function offered in the report expression editor.
using System;
using DevExpress.Data.Filtering;

namespace DevExpress.XtraReports.Expressions
{
    public abstract class ReportCustomFunctionOperatorBase : ICustomFunctionOperator
    {
        public abstract string Name { get; }
        public abstract string FunctionCategory { get; }
        public abstract string Description { get; }
        public abstract int MinOperandCount { get; }
        public abstract int MaxOperandCount { get; }
        public abstract bool IsValidOperandCount(int count);
        public abstract bool IsValidOperandType(int operandIndex, int operandCount, Type type);
        public abstract object Evaluate(params object[] operands);
        public abstract Type ResultType(params Type[] operands);
    }
}
