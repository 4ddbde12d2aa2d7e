// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// a query built in the designer from a table and its columns; GetSql writes it as SQL.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.DataAccess.Sql
{
    public class SelectQuery : SqlQuery
    {
        public string TableName { get; set; }
        public List<string> Columns { get; } = new List<string>();

        public string GetSql(DBSchema schema)
        {
            if (!schema.Tables.TryGetValue(TableName ?? String.Empty, out var tableColumns))
            {
                throw new InvalidOperationException("Tabella non trovata nello schema: " + TableName);
            }
            var columns = Columns.Count == 0 ? tableColumns : Columns;
            return "SELECT " + String.Join(", ", columns.Select(c => "[" + c + "]")) + " FROM [" + TableName + "]";
        }
    }
}
