// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// finds the data sources of a report.
using System.Collections.Generic;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports
{
    public static class DataSourceManager
    {
        public static IEnumerable<T> GetDataSources<T>(XtraReport report, bool includeSubReports)
        {
            if (report?.DataSource is T dataSource)
            {
                yield return dataSource;
            }
        }
    }
}
