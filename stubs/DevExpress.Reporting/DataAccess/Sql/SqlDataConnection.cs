// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// a named connection of a SQL data source, on System.Data.SqlClient.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DevExpress.DataAccess.ConnectionParameters;

namespace DevExpress.DataAccess.Sql
{
    /// <summary>
    /// Wraps one SqlConnection, created on the first Open from the parameters' string and reopened
    /// by later Opens after Close; GetDBSchema needs Open first and groups column schema rows by
    /// table, ignoring case.
    /// </summary>
    public class SqlDataConnection : IDisposable
    {
        SqlConnection mConnection;

        public SqlDataConnection(string name, DataConnectionParametersBase connectionParameters)
        {
            Name = name;
            ConnectionParameters = connectionParameters;
        }

        public string Name { get; set; }
        public DataConnectionParametersBase ConnectionParameters { get; set; }

        public void Open()
        {
            if (mConnection == null)
            {
                mConnection = new SqlConnection(ConnectionParameters.GetConnectionString());
            }
            if (mConnection.State != ConnectionState.Open)
            {
                mConnection.Open();
            }
        }

        public void Close()
        {
            mConnection?.Close();
        }

        /// <summary>
        /// The columns of every table and view of the open connection.
        /// </summary>
        public DBSchema GetDBSchema()
        {
            var tables = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in mConnection.GetSchema("Columns").Rows)
            {
                var table = Convert.ToString(row["TABLE_NAME"]);
                if (!tables.TryGetValue(table, out var columns))
                {
                    columns = new List<string>();
                    tables.Add(table, columns);
                }
                columns.Add(Convert.ToString(row["COLUMN_NAME"]));
            }
            return new DBSchema(tables);
        }

        public void Dispose()
        {
            mConnection?.Dispose();
        }
    }
}
