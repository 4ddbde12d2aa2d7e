// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// a report data source over SQL Server: its connection and queries.
using DevExpress.DataAccess.ConnectionParameters;

namespace DevExpress.DataAccess.Sql
{
    public class SqlDataSource
    {
        DataConnectionParametersBase mConnectionParameters;

        public string Name { get; set; }
        public SqlQueryCollection Queries { get; } = new SqlQueryCollection();
        public SqlDataConnection Connection { get; private set; }

        public DataConnectionParametersBase ConnectionParameters
        {
            get { return mConnectionParameters; }
            set
            {
                mConnectionParameters = value;
                Connection = new SqlDataConnection(Name, value);
            }
        }

        /// <summary>
        /// Checks that the queries can be run: opens and closes the connection.
        /// </summary>
        public void Fill()
        {
            Connection.Open();
            Connection.Close();
        }

        /// <summary>
        /// The result columns are read again when the report runs.
        /// </summary>
        public void RebuildResultSchema()
        {
        }
    }
}
