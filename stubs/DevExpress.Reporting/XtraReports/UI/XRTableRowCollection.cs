// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the rows of a report table.
using System.Collections.ObjectModel;

namespace DevExpress.XtraReports.UI
{
    public class XRTableRowCollection : Collection<XRTableRow>
    {
    }
}
