// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// a table row of a report.
using System.Collections.Generic;

namespace DevExpress.XtraReports.UI
{
    public class XRTableRow
    {
        public List<XRTableCell> Cells { get; } = new List<XRTableCell>();
    }
}
