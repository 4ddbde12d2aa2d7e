// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the tables and columns of a database, read once per connection.
using System.Collections.Generic;

namespace DevExpress.DataAccess.Sql
{
    public class DBSchema
    {
        public DBSchema(Dictionary<string, List<string>> tables)
        {
            Tables = tables;
        }

        /// <summary>
        /// Column names by table (or view) name.
        /// </summary>
        public Dictionary<string, List<string>> Tables { get; private set; }
    }
}
