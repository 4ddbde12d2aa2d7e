// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the expression bindings of a report control.
using System.Collections.ObjectModel;

namespace DevExpress.XtraReports.UI
{
    public class ExpressionBindingCollection : Collection<ExpressionBinding>
    {
    }
}
