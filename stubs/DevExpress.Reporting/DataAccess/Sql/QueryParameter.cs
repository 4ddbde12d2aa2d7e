// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// a parameter of a data source query.
using System;

namespace DevExpress.DataAccess.Sql
{
    public class QueryParameter
    {
        public QueryParameter()
        {
        }

        public QueryParameter(string name, Type type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }
}
