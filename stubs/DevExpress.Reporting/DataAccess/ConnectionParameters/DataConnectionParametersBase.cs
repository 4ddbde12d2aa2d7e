// Stand-in for DevExpress reporting (DevExpress.XtraReports / DevExpress.DataAccess, not served by NuGet):
// the base of the connection settings of a data source.
namespace DevExpress.DataAccess.ConnectionParameters
{
    public abstract class DataConnectionParametersBase
    {
        /// <summary>
        /// The ADO.NET connection string these settings stand for.
        /// </summary>
        public abstract string GetConnectionString();
    }
}
