/*
 * Exposes configuration, database and data-access helpers to REST callers as instance methods.
 * Each one is a single delegation to AppConfig, a DAL or a factory, and no state is kept between
 * calls.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System;
using System.Data;
using System.Collections.Generic;
using Pellarex.EstroAF.Engines.Core;

namespace Pellarex.EstroAF.Core
{
	public class RestEngine
	{
		public void SaveServerError(string service, string operationName, Exception ex)
		{
			AppConfig.SaveServerError(service, operationName, ex);
		}

		public DatabaseInfo GetDBSource(string dbSource, int idTenant)
		{
			return AppConfig.GetDBSource(dbSource, idTenant);
		}

		public List<ODataFeedConfig> GetAllODataFeedConfig()
		{
			return AppConfig.GetAllODataFeedConfig();
		}

		public string GetSqlView(string prefix, string viewName, string sql)
		{
			var sysCustomViewDal = new SysCustomViewDAL(prefix);
			// Builds a SysCustomViewDAL for the prefix and returns only the ViewName of the view
			// it resolves for viewName and sql.
			return sysCustomViewDal.GetSqlView(viewName, sql, false).ViewName;
		}

		public string GetConnectionString()
		{
			var db = DataDBFactory.DBCreate();
			return db.ConnectionString;
		}

		/// <summary>
		/// Returns a DataTable that holds only the column schema read for the query. The database
		/// object is created anew on each call.
		/// </summary>
		public DataTable FillSchema(string sql)
		{
			var db = DataDBFactory.DBCreate();
			var result = new DataTable();
			db.FillSchema(result, sql);
			return result;
		}

        public IProductImageDAL CreateProductImageDAL()
        {
            return ProductImageDALFactory.Create();
        }
        public ISysNoteDAL CreateSysNoteDAL()
        {
            return SysNoteDALFactory.Create();
        }
    }
}
