/*
 * Tests a SQL Server connection and reports in a ConnectionTest whether connecting worked and
 * whether the database exists. CreateEDI uses a full connection string when a ConnectionString
 * parameter is present, and otherwise uses separate server, user, password and database
 * parameters. Both paths turn a SqlException into Success and DataBaseAvailable both false, and
 * both dispose the connection object in finally.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;

namespace Configurator
{
	/// <summary>ConnectionTest Entity data info provider</summary>
	public class ConnectionTestDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(ConnectionTest);
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			// The connection-string path wins whenever that parameter exists, even if the separate
			// parameters are also given.
			if (this.Parameters.Contains("ConnectionString"))
			{
				return TestByConnectionString();
			}
			else
			{
				return TestByConnectionParameters();
			}
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		private EntityDataInfoBase TestByConnectionParameters()
		{
			var result = this.Create<ConnectionTest>();

			DataDB db = null;
			result.Database = (string)Parameters["Database"].Value;
			try
			{
				// Connects to "master" rather than the target database, so a missing target does
				// not make the connection fail. The query below checks whether the target exists.
				db = Pellarex.EstroAF.DataDBFactory.DBCreate(Pellarex.EstroAF.DataDBType.SqlServer, (string)Parameters["Server"].Value, "master", (string)Parameters["User"].Value, (string)Parameters["Password"].Value);
				// Success is set before the existence query runs. A SqlException from that query
				// still resets it to false in the catch.
				result.Success = true;
				var databaseParameters = new DataParameters();
				databaseParameters.Add(new DataParameter("@Database", DataType.String, (string)Parameters["Database"].Value));
				// Returns 1 when sysdatabases has a row with that name, otherwise 0.
				var count = db.ExecuteScalar<int>("IF EXISTS (SELECT * FROM master.dbo.sysdatabases WHERE name = @Database) SELECT 1 ELSE SELECT 0", databaseParameters);
				result.DataBaseAvailable = count != 0;
			}
			catch (System.Data.SqlClient.SqlException)
			{
				result.Success = false;
				result.DataBaseAvailable = false;
			}
			finally
			{
				if (db != null)
					((IDisposable)db).Dispose();
			}
			result.IsValid = true;
			return result;
		}

		private EntityDataInfoBase TestByConnectionString()
		{
			var connectionString = this.Parameters["ConnectionString"].Value as string;
			var result = new ConnectionTest();
			var db = DataDBFactory.DBCreate(connectionString);
			try
			{
				// db_name() returns the database the connection string opened. A null or empty
				// name leaves DataBaseAvailable false while Success stays true.
				result.Database = db.ExecuteScalar<string>("SELECT db_name()", (DataParameters)null);
				result.Success = true;
				result.DataBaseAvailable = !string.IsNullOrEmpty(result.Database);
			}
			catch (System.Data.SqlClient.SqlException)
			{
				result.Success = false;
				result.DataBaseAvailable = false;
			}
			finally
			{
				if (db != null)
					((IDisposable)db).Dispose();
			}
			return result;
		}
	}
}
