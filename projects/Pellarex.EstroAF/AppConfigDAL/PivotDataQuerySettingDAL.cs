/*
 * Reads and writes saved pivot layouts in the SysPivotDataQueryDefinition table, where each row is
 * keyed by item, user and layout name and holds the layout XML, a modified time and a default
 * flag. Each public method creates its own DataDB from DataDBFactory and closes it in finally when
 * it reports open. The read methods log any exception and return null. The write methods run
 * inside a transaction, roll it back on failure and return false. Saving and deleting share
 * ClearPivotDataQuerySetting, which works only on the caller's already open connection and
 * transaction.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.AppConfigDAL
{
	public class PivotDataQuerySettingDAL : IPivotDataQuerySettingDAL
	{
		#region Pivot Data

		/// <summary>
		/// Returns every layout this user saved for the item. A failure returns null, not an empty
		/// list, so callers must handle both.
		/// </summary>
		public List<PivotDataQuerySetting> GetAllPivotSetting(string itemName, string userName)
		{
			// The read methods never call db.Open themselves, so finally closes the connection
			// only when it is reported open.
			DataDB db = DataDBFactory.DBCreate();
			try
			{
				string query =
				"SELECT  * " +
				"FROM SysPivotDataQueryDefinition " +
				"WHERE UserName = @UserName AND ItemName = @ItemName  ";

				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("ItemName", DataType.String, itemName));
				parameters.Add(new DataParameter("UserName", DataType.String, userName));

				// The empty list is replaced at once, so the method returns exactly what
				// ExecuteRead yields.
				List<PivotDataQuerySetting> pivotSettings = new List<PivotDataQuerySetting>();
				pivotSettings = db.ExecuteRead<List<PivotDataQuerySetting>>(query, parameters);

				return pivotSettings;
			}
			catch (Exception ex)
			{
				AppConfig.SaveServerError("PivotDataQuerySettingDAL", "GetAllPivotSetting", ex);
				Log.TraceException(ex);
				return null;
			}
			finally
			{
				if (db.IsConnectionOpened)
					db.Close();
			}
		}

		/// <summary>
		/// Picks one named layout of the user for the item, with no SuperUser fallback.
		/// </summary>
		public PivotDataQuerySetting GetSpecificPivotSetting(string itemName, string userName, string layoutName)
		{
			DataDB db = DataDBFactory.DBCreate();
			try
			{
				string query =
				"SELECT  * " +
				"FROM SysPivotDataQueryDefinition " +
				"WHERE UserName = @UserName AND ItemName = @ItemName AND LayoutName = @LayoutName ";

				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("ItemName", DataType.String, itemName));
				parameters.Add(new DataParameter("UserName", DataType.String, userName));
				parameters.Add(new DataParameter("LayoutName", DataType.String, layoutName));

				return db.ExecuteRead<PivotDataQuerySetting>(query, parameters);
			}
			catch (Exception ex)
			{
				AppConfig.SaveServerError("PivotDataQuerySettingDAL", "GetSpecificPivotSetting", ex);
				Log.TraceException(ex);
				return null;
			}
			finally
			{
				if (db.IsConnectionOpened)
					db.Close();
			}
		}
		/// <summary>
		/// Resolves the layout to load. If the user has any rows, only the row flagged IsDefault is
		/// returned, otherwise null, and there is no fallback. If the user has no rows, SuperUser's
		/// rows are read, and their default or else their newest row is returned. For example, a
		/// user with two non-default layouts gets null, while a user with none gets SuperUser's
		/// default.
		/// </summary>
		public PivotDataQuerySetting GetPivotSetting(string itemName, string userName)
		{
			DataDB db = DataDBFactory.DBCreate();
			try
			{
				string query =
				"SELECT  * " +
				"FROM SysPivotDataQueryDefinition " +
				"WHERE UserName = @UserName AND ItemName = @ItemName ORDER BY DateModified DESC ";

				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("ItemName", DataType.String, itemName));
				parameters.Add(new DataParameter("UserName", DataType.String, userName));

				List<PivotDataQuerySetting> pivotSettings = new List<PivotDataQuerySetting>();
				pivotSettings = db.ExecuteRead<List<PivotDataQuerySetting>>(query, parameters);

				if (pivotSettings.Count() != 0)
				{
					// The rows come sorted by DateModified descending, so if several rows were
					// flagged default, the newest one would win.
					PivotDataQuerySetting pivotSetting = pivotSettings.FirstOrDefault(a => a.IsDefault);
					if (pivotSetting != null)
					{
						return pivotSetting;
					}
					return null;
				}
				else
				{
					// The same parameter set is reused, and only UserName is switched to the
					// literal SuperUser account before the same query is repeated.
					parameters["UserName"].Value = "SuperUser";
					pivotSettings = db.ExecuteRead<List<PivotDataQuerySetting>>(query, parameters);
					if (pivotSettings.Count() != 0)
					{
						PivotDataQuerySetting pivotSetting = pivotSettings.FirstOrDefault(a => a.IsDefault);
						if (pivotSetting != null)
						{
							return pivotSetting;
						}
						// No SuperUser row is default, so because of the DESC order this is the
						// most recently modified SuperUser layout.
						return pivotSettings.FirstOrDefault();
					}
					else
					{
						return null;
					}

				}
			}
			catch (Exception ex)
			{
				AppConfig.SaveServerError("PivotDataQuerySettingDAL", "GetPivotSetting", ex);
				Log.TraceException(ex);
				return null;
			}
			finally
			{
				if (db.IsConnectionOpened)
					db.Close();
			}
		}

		/// <summary>
		/// Replaces the layout with this name, or creates it. When isDefault is true, the other
		/// layouts of the same item and user lose their default flag first, so the new row is the
		/// only default.
		/// </summary>
		public bool SavePivotSettings(string pivotSetting, string itemName, string userName, string layoutName, bool isDefault)
		{
			DataDB db = DataDBFactory.DBCreate();
			try
			{
				db.Open();
				db.BeginTransaction();

				// The delete must come before the insert, in the same transaction, so a layout
				// name never ends up stored twice and a failed insert restores the old row.
				ClearPivotDataQuerySetting(db, itemName, userName, layoutName, isDefault);

				PivotDataQuerySetting newPivotDataEntry = new PivotDataQuerySetting();
				newPivotDataEntry.ItemName = itemName;
				newPivotDataEntry.UserName = userName;
				newPivotDataEntry.SettingXml = pivotSetting;
				// DateModified is stored in UTC and is the sort key GetPivotSetting uses to choose
				// the newest layout.
				newPivotDataEntry.DateModified = DateTime.UtcNow;
				newPivotDataEntry.LayoutName = layoutName;
				newPivotDataEntry.IsDefault = isDefault;
				newPivotDataEntry.State = EntityState.Added;

				db.ExecuteUpdate(newPivotDataEntry, "SELECT * FROM SysPivotDataQueryDefinition");

				db.CommitTransaction();
				return true;
			}
			catch (Exception ex)
			{
				AppConfig.SaveServerError("PivotDataQuerySettingDAL", "SavePivotSettings", ex);
				Log.TraceException(ex);
				// The check is needed because Open or BeginTransaction may itself have thrown
				// before any transaction existed.
				if (db.IsTranctionActive)
					db.RollbackTransaction();

				return false;
			}
			finally
			{
				if (db.IsConnectionOpened)
					db.Close();
			}
		}

		/// <summary>
		/// Calls the shared clear with isDefault false, so the other rows keep their flags.
		/// Deleting the default layout leaves the user with no default, and GetPivotSetting then
		/// returns null for them while other rows remain.
		/// </summary>
		public bool DeletePivotSetting(string itemName, string userName, string layoutName)
		{
			DataDB db = DataDBFactory.DBCreate();
			try
			{
				db.Open();
				db.BeginTransaction();

				ClearPivotDataQuerySetting(db, itemName, userName, layoutName, false);

				db.CommitTransaction();
				return true;
			}
			catch (Exception ex)
			{
				AppConfig.SaveServerError("PivotDataQuerySettingDAL", "DeletePivotSetting", ex);
				Log.TraceException(ex);
				if (db.IsTranctionActive)
					db.RollbackTransaction();

				return false;
			}
			finally
			{
				if (db.IsConnectionOpened)
					db.Close();
			}
		}

		/// <summary>
		/// Moves the default flag within one transaction by clearing it on all the user's rows for
		/// the item, then setting it on the named layout. If no row has that layout name, every
		/// default is cleared and the method still returns true.
		/// </summary>
		public bool MakePivotSettingDefault(string itemName, string userName, string layoutName)
		{
			DataDB db = DataDBFactory.DBCreate();
			try
			{
				db.Open();
				db.BeginTransaction();
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("ItemName", DataType.String, itemName));
				parameters.Add(new DataParameter("UserName", DataType.String, userName));
				parameters.Add(new DataParameter("LayoutName", DataType.String, layoutName));

				string query =
				   "UPDATE SysPivotDataQueryDefinition " +
				   "SET IsDefault = 0 " +
				   "WHERE ItemName = @ItemName AND UserName = @UserName ";

				// This must run before the second UPDATE, or clearing would also wipe the flag
				// just set.
				db.ExecuteCommand(query, parameters);

				query =
				   "UPDATE SysPivotDataQueryDefinition " +
				   "SET IsDefault = 1 " +
				   "WHERE ItemName = @ItemName AND UserName = @UserName AND LayoutName = @LayoutName";

				db.ExecuteCommand(query, parameters);

				db.CommitTransaction();

				return true;
			}
			catch (Exception ex)
			{
				AppConfig.SaveServerError("PivotDataQuerySettingDAL", "MakePivotSettingDefault", ex);
				Log.TraceException(ex);
				if (db.IsTranctionActive)
					db.RollbackTransaction();

				return false;
			}
			finally
			{
				if (db.IsConnectionOpened)
					db.Close();
			}
		}

		/// <summary>
		/// Expects an open db with an active transaction from the caller, so a rollback there also
		/// undoes this delete and reset.
		/// </summary>
		private void ClearPivotDataQuerySetting(DataDB db, string itemName, string userName, string layoutName, bool isDefault)
		{
			string query =
			"DELETE " +
			"FROM SysPivotDataQueryDefinition " +
			"WHERE ItemName = @ItemName AND UserName = @UserName AND LayoutName = @LayoutName";

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("ItemName", DataType.String, itemName));
			parameters.Add(new DataParameter("UserName", DataType.String, userName));
			parameters.Add(new DataParameter("LayoutName", DataType.String, layoutName));

			db.ExecuteCommand(query, parameters);

			// This runs after the delete, so it clears the flag only on the user's other layouts.
			// The LayoutName parameter is passed as well but is not used by this statement.
			if (isDefault)
			{
				query =
				   "UPDATE SysPivotDataQueryDefinition " +
				   "SET IsDefault = 0 " +
				   "WHERE ItemName = @ItemName AND UserName = @UserName ";

				db.ExecuteCommand(query, parameters);
			}
		}
		#endregion
	}
}
