/*
 * Stores conditional formatting rules for grid items per user and property path. Rules for
 * ordinary users live in the SysUserFormatCondition table. Rules for the SuperUser account are
 * kept in a JSON file per item under the tenant's GridLayout folder, and rows for it in the table
 * are removed whenever it is saved. Reads check that file first for SuperUser and use it as a
 * fallback for users with no rows. SetFormatConditions writes the file with a .bck backup around
 * the database transaction for the other users. The static lockFile serializes file changes within
 * this process.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pellarex.EstroAF.AppConfigDAL
{
	public class UserFormatConditionDAL : IUserFormatConditionDAL
	{
		/// <summary>
		/// The lock object is static, so all instances share it, and it only orders file operations
		/// inside one process.
		/// </summary>
		public static object lockFile = new object();

		#region IFormatConditionDAL Members
		/// <summary>
		/// Lookup order: when the user context flag UpdateAppConfig is true, the result is empty.
		/// SuperUser gets the file rules if there are any. Any other user gets their own rows, then
		/// the file rules, then SuperUser's table rows. For example, a user with no rows and an
		/// empty file gets SuperUser's rows.
		/// </summary>
		public List<UserFormatCondition> GetFormatConditions(string itemName, string userName)
		{
			DataDB db = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("Item", DataType.String, itemName));
			parameters.Add(new DataParameter("UserName", DataType.String, userName));

			bool updateAppConfig = false;
			if (UserContextCore.Current.ExistData("UpdateAppConfig"))
				updateAppConfig = (bool)UserContextCore.Current.GetData("UpdateAppConfig");

			if (updateAppConfig == false)
			{
				// The JSON file is read once and used for both the SuperUser shortcut and the
				// fallback below.
				JsonUserGridFormatConditions superUserCustomization = GetSuperUserCustomization(itemName);
				// The user name comparison is case-insensitive here, while the query and the
				// fallback use the exact string SuperUser.
				if (userName.ToLower() == "superuser" &&
					superUserCustomization != null &&
					superUserCustomization.Conditions.Count > 0)
					return superUserCustomization.Conditions;

				string query =
					"SELECT * " +
					"FROM [SysUserFormatCondition] " +
					"WHERE [ItemName] = @Item AND [UserName] = @UserName " +
					"ORDER BY [Position]";


				List<UserFormatCondition> conditions = db.ExecuteRead<List<UserFormatCondition>>(query, parameters);
				if (conditions == null || conditions.Count == 0)
				{
					if (superUserCustomization != null &&
						superUserCustomization.Conditions.Count > 0)
						return superUserCustomization.Conditions;

					// The parameter set is reused with only UserName switched, so the same ordered
					// query runs for the SuperUser rows.
					parameters["UserName"].Value = "SuperUser";
					return db.ExecuteRead<List<UserFormatCondition>>(query, parameters);
				}

				return conditions;
			}

			return new List<UserFormatCondition>();
		}

		/// <summary>
		/// Maps every user except SuperUser, in name order, to their rules on one property path, or
		/// to null when they have none. Only table rows are read, so the SuperUser file is not
		/// consulted.
		/// </summary>
		public Dictionary<string, List<UserFormatCondition>> GetFormatConditionsByPropertyPath(string itemName, string propertyPath)
		{
			DataDB db = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("Item", DataType.String, itemName));
			parameters.Add(new DataParameter("PropertyPath", DataType.String, propertyPath));

			// SuperUser is excluded here by exact name and again in the loop, case-insensitively.
			string query =
				"SELECT * " +
				"FROM [SysUserFormatCondition] " +
				"WHERE [ItemName] = @Item AND [UserName] <> 'SuperUser' AND [PropertyPath] = @PropertyPath " +
				"ORDER BY [UserName], [Position]";

			List<UserFormatCondition> conditions = db.ExecuteRead<List<UserFormatCondition>>(query, parameters);

			List<UserEntity> users = AppConfig.GetUsers();
			Dictionary<string, List<UserFormatCondition>> retval = new Dictionary<string, List<UserFormatCondition>>();
			List<UserFormatCondition> userConditions = null;
			// The keys come from AppConfig.GetUsers, not from the rows, so users without rules
			// still appear, with a null value.
			foreach (string user in users.Select(a => a.UserName).OrderBy(a => a))
			{
				if (user.ToLower() == "superuser")
					continue;

				// Rows are matched to users by exact, case-sensitive name equality.
				userConditions = conditions.Where(a => a.UserName == user).ToList();

				if (userConditions != null && userConditions.Count > 0)
					retval.Add(user, userConditions);
				else
					retval.Add(user, null);
			}

			return retval;
		}

		/// <summary>
		/// Replaces the rules on one property path for each listed user. A SuperUser entry, matched
		/// case-insensitively, updates the JSON file. Each other user has their rows deleted and
		/// the new list inserted, all in one transaction. An empty userList touches nothing and
		/// still returns true.
		/// </summary>
		public bool SetFormatConditions(string itemName, string propertyPath, List<string> userList, List<UserFormatCondition> conditions)
		{
			var superUserFindToChange = false;
			bool retval = false;
			DataDB db = DataDBFactory.DBCreate();
			try
			{
				if (userList.Count > 0)
				{
					string superUserName = userList.FirstOrDefault(a => a.ToLower() == "superuser");
					if (superUserName != null)
					{
						superUserFindToChange = true;
						// The caller's condition objects are changed in place, and the loop below
						// re-stamps the same objects, so afterwards they carry the last user's
						// values.
						conditions.ForEach(a =>
						{
							a.PropertyPath = propertyPath;
							a.UserName = superUserName;
							a.ItemName = itemName;
						});

						// The backup is taken before the file is rewritten so the catch block can
						// restore it. It is removed in finally whatever the outcome.
						BackupSuperUserCustomizationFile(itemName);
						SaveSuperUserFormatDefinitionCustomization(itemName, propertyPath, conditions);
						// This delete uses its own connection, outside the transaction below, so a
						// later rollback does not restore those rows.
						ClearSuperUserFormatConditionsFromDatabase(itemName, propertyPath);
					}
				}

				if (userList.Count > 0)
				{
					db.Open();
					db.BeginTransaction();

					DataParameters parameters = new DataParameters();
					parameters.Add(new DataParameter("Item", DataType.String, itemName));
					parameters.Add(new DataParameter("PropertyPath", DataType.String, propertyPath));
					parameters.Add(new DataParameter("UserName", DataType.String, string.Empty));

					// SuperUser is skipped because its rules were already handled through the
					// file.
					foreach (string userName in userList.Where(a => a.ToLower() != "superuser"))
					{
						parameters["UserName"].Value = userName;
						db.ExecuteCommand("DELETE FROM [SysUserFormatCondition] WHERE [ItemName] = @Item AND [PropertyPath] = @PropertyPath AND [UserName] = @UserName", parameters);

						// An empty list only deletes, which clears the user's rules for this path.
						if (conditions.Count > 0)
						{
							// The same objects are reassigned to this user and marked Added on
							// each pass, so each iteration inserts the full set under the current
							// user name.
							conditions.ForEach(a =>
							{
								a.ItemName = itemName;
								a.UserName = userName;
								a.PropertyPath = propertyPath;
								a.State = EntityState.Added;
							});

							db.ExecuteUpdate(conditions, "SELECT * FROM [SysUserFormatCondition]");
						}
					}

					db.CommitTransaction();
				}

				retval = true;
			}
			catch (Exception ex)
			{
				AppConfig.SaveServerError("UserFormatConditionDAL", "SetFormatConditions", ex);
				Log.TraceException(ex);
				if (db.IsTranctionActive)
					db.RollbackTransaction();

				// The file is restored only when a backup file exists to copy back.
				if (superUserFindToChange)
					RollbackSuperUserCustomizationFile(itemName);
			}
			finally
			{
				if (db.IsConnectionOpened)
					db.Close();

				if (superUserFindToChange)
					RemoveBackupSuperUserCustomizationFile(itemName);
			}

			return retval;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Builds the file name, for example "Orders" and "js" give "Orders_FC.js".
		/// </summary>
		private string GetSuperUserCustomizationFileName(string itemName, string extensionName)
		{
			return string.Concat(itemName, "_FC.", extensionName);
		}

		private string GetSuperUserCustomizationFilePath(string itemName)
		{
			// Files are kept per database source. The folder is created on demand, so callers can
			// write without checking.
			string path = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "GridLayout", UserContext.Current.DatabaseInfo.DBSource);
			SetupHelper.FolderCreate(path); //To make sure it exists
			return Path.Combine(path, GetSuperUserCustomizationFileName(itemName, "js"));
		}
		/// <summary>
		/// The same file name placed directly in GridLayout, without the DBSource folder. It is
		/// read only as a fallback and is deleted on every save.
		/// </summary>
		private string GetSuperUserCustomizationFilePathNoDBSource(string itemName)
		{
			return Path.Combine(Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "GridLayout"), GetSuperUserCustomizationFileName(itemName, "js"));
		}

		/// <summary>
		/// Copies the .js file to a .bck file in the same folder. When no .js file exists, no
		/// backup is made.
		/// </summary>
		private void BackupSuperUserCustomizationFile(string itemName)
		{
			string sourcePath = GetSuperUserCustomizationFilePath(itemName);
			string destinationPath = Path.Combine(Path.GetDirectoryName(sourcePath), GetSuperUserCustomizationFileName(itemName, "bck"));
			if (File.Exists(sourcePath))
				lock (lockFile)
				{
					SetupHelper.FileDelete(destinationPath);
					SetupHelper.FileCopy(sourcePath, destinationPath, true);
				}
		}

		/// <summary>
		/// Copies the .bck file back over the .js file, the reverse of the backup.
		/// </summary>
		private void RollbackSuperUserCustomizationFile(string itemName)
		{
			string destinationPath = GetSuperUserCustomizationFilePath(itemName);
			string sourcePath = Path.Combine(Path.GetDirectoryName(destinationPath), GetSuperUserCustomizationFileName(itemName, "bck"));
			if (File.Exists(sourcePath))
				lock (lockFile)
				{
					SetupHelper.FileDelete(destinationPath);
					SetupHelper.FileCopy(sourcePath, destinationPath, true);
				}
		}

		private void RemoveBackupSuperUserCustomizationFile(string itemName)
		{
			string backupFilePah = Path.Combine(Path.GetDirectoryName(GetSuperUserCustomizationFilePath(itemName)), GetSuperUserCustomizationFileName(itemName, "bck"));
			if (File.Exists(backupFilePah))
				lock (lockFile)
				{
					SetupHelper.FileDelete(backupFilePah);
				}
		}

		/// <summary>
		/// Tries the DBSource path, then the path without it. It returns null when neither file
		/// exists.
		/// </summary>
		private JsonUserGridFormatConditions GetSuperUserCustomization(string itemName)
		{
			string superUserDefinitionPath = GetSuperUserCustomizationFilePath(itemName);
			if (!File.Exists(superUserDefinitionPath))
				superUserDefinitionPath = GetSuperUserCustomizationFilePathNoDBSource(itemName);

			if (File.Exists(superUserDefinitionPath))
			{
				string strJson = File.ReadAllText(superUserDefinitionPath);
				var jsonOptions = CreateJsonHelperOptions();
				return JsonHelper.Deserialize<JsonUserGridFormatConditions>(strJson, jsonOptions);
			}

			return null;
		}

		/// <summary>
		/// Reading and writing share these options so the JSON shape matches. The Extensions
		/// property of UserColumnDefinitionInfo is left out, and entity state is not written.
		/// </summary>
		private JsonHelperOptions CreateJsonHelperOptions()
		{
			return new JsonHelperOptions()
			{
				IncludeEntityState = false,
				IgnoreProperties = new List<JsonHelperPropertyIgnore>()
				    {
					    new JsonHelperPropertyIgnore()
					    {
						    PropertyName = "Extensions",
						    TypeName = nameof(UserColumnDefinitionInfo)
					    }
				    },
				ForceRestResolver = true
			};
		}

		/// <summary>
		/// Merges by property path, ignoring case: every stored rule on a path present in the
		/// incoming list is replaced by the incoming rules. The result is then sorted as text on
		/// "path_position", so for path P, position 10 ("P_10") sorts before position 2 ("P_2").
		/// </summary>
		private void SaveSuperUserFormatDefinitionCustomization(string itemName, string propertyPath, List<UserFormatCondition> formatConditions)
		{
			JsonUserGridFormatConditions superUserCustomization = GetSuperUserCustomization(itemName) ?? new JsonUserGridFormatConditions();
			if (formatConditions.Count > 0)
			{
				foreach (var userFormatConditionPerPathKey in formatConditions.GroupBy(a => a.PropertyPath.ToLower()))
				{
					superUserCustomization.Conditions.RemoveAll(a => a.PropertyPath.ToLower() == userFormatConditionPerPathKey.Key);
					superUserCustomization.Conditions.AddRange(userFormatConditionPerPathKey.ToList());
				}

				superUserCustomization.Conditions = superUserCustomization.Conditions.OrderBy(a => string.Format("{0}_{1}", a.PropertyPath, a.Position)).ToList();
			}
			else
				superUserCustomization.Conditions.RemoveAll(a => a.PropertyPath.ToLower() == propertyPath.ToLower());

			SaveSuperUserCustomizationCore(itemName, superUserCustomization);
		}

		/// <summary>
		/// Writes the file when rules remain and deletes it otherwise. The file without the
		/// DBSource folder is always removed, so later reads find only the DBSource file.
		/// </summary>
		private void SaveSuperUserCustomizationCore(string itemName, JsonUserGridFormatConditions superUserCustomization)
		{
			string superUserCustomizationFilePath = GetSuperUserCustomizationFilePath(itemName);
			if (superUserCustomization.Conditions.Count > 0)
			{
				var jsonOptions = CreateJsonHelperOptions();

				string strJson = JsonHelper.Serialize(superUserCustomization, jsonOptions);
				lock (lockFile)
				{
					SetupHelper.FileDelete(superUserCustomizationFilePath);
					File.WriteAllText(superUserCustomizationFilePath, strJson);
				}
			}
			else
			{
				lock (lockFile)
				{
					SetupHelper.FileDelete(superUserCustomizationFilePath);
				}
			}

			superUserCustomizationFilePath = GetSuperUserCustomizationFilePathNoDBSource(itemName);
			if (File.Exists(superUserCustomizationFilePath))
			{
				lock (lockFile)
				{
					SetupHelper.FileDelete(superUserCustomizationFilePath);
				}
			}
		}

		/// <summary>
		/// This uses its own connection and no transaction. Errors are only traced, so a failure
		/// here does not stop SetFormatConditions.
		/// </summary>
		private void ClearSuperUserFormatConditionsFromDatabase(string itemName, string propertyName)
		{
			try
			{
				DataDB db = DataDBFactory.DBCreate();
				DataParameters parameters = new DataParameters();
				parameters.Add(new DataParameter("Item", DataType.String, itemName));
				parameters.Add(new DataParameter("PropPath", DataType.String, propertyName));
				parameters.Add(new DataParameter("User", DataType.String, "SuperUser"));

				db.ExecuteCommand("DELETE FROM [SysUserFormatCondition] WHERE [ItemName] = @Item AND [PropertyPath] = @PropPath AND [UserName] = @User", parameters);
			}
			catch(Exception ex)
			{
				Log.TraceException(ex);
			}
		}
		#endregion
	}

	#region class JsonUserGridFormatConditions
	/// <summary>
	/// Root object of the SuperUser JSON file. Conditions starts as an empty list in new instances,
	/// so callers can add to it directly.
	/// </summary>
	internal class JsonUserGridFormatConditions
	{
		#region Properties
		public List<UserFormatCondition> Conditions { get; set; } = new List<UserFormatCondition>();
		#endregion
	}
	#endregion
}
