/*
 * Stores and reads per-user grid layouts, meaning column definitions and grid settings, for an
 * entity or view. Normal users' layouts go to the SysUserGridDefinitionV2 and SysUserGridSetting
 * tables. The "superuser" layout goes to a JSON file per item in the tenant's GridLayout folder,
 * and a ".bck" copy is taken before each write so a failure can restore it. Reads start with the
 * caller's own rows and add superuser entries only for property paths the caller has not
 * customized; superuser data comes from the file when the file has any, otherwise from the
 * database. Items whose names start with "CODE@" are code-browser views, which also have a bulk
 * read that merges every such file with every matching database row.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Pellarex.EstroAF.AppConfigDAL
{
    public class UserGridDefinitionDAL : IUserGridDefinitionDAL
    {
        /// <summary>
        /// Static, so every instance of the DAL shares one monitor. It is taken around each delete,
        /// copy and write of the customization and backup files. Reads of the file in
        /// GetSuperUserCustomization and GetSuperUserCodeBrowserCustomizations do not take it.
        /// </summary>
        public static  object lockFile = new object();


        /// <summary>
        /// Store the user definitions for a specific entity/view
        /// </summary>
        /// <param name="itemName">Name of the entity/view</param>
        /// <param name="propertyName">Property for the specific detail grid</param>
        /// <param name="userNameList">List of the users involved </param>
        /// <param name="userColumnDefintionInfo">The current user definition for each user in the userNameList</param>
        /// <param name="userGridSettings">The grid settings</param>
        /// <returns>true on success, false on failure</returns> 
        public bool SetColumnDefinitions(string itemName, string propertyName, List<string> userNameList, List<UserColumnDefinitionInfo> userColumnDefintionInfo, UserGridSettings userGridSettings)
        {
            // Becomes true only once the superuser file branch starts, so the catch and finally
            // blocks touch the ".bck" file only when a backup may exist.
            bool isSuperUser = false;
            var db = DataDBFactory.DBCreate();

            try
            {

                if (userNameList.Count > 0)
                {
                    // The match ignores case. The entry's own spelling, for example "SuperUser" or
                    // "superuser", is then stamped on every definition and on the settings.
                    var superUserName = userNameList.FirstOrDefault(a => a.ToLower() == "superuser");

                    if (superUserName != null)
                    {
                        isSuperUser = true;
                        // State is not set here because these objects are serialized to the file
                        // rather than passed to a DataDB update.
                        userColumnDefintionInfo.ForEach(a =>
                        {
                            a.PropertyPath = propertyName;
                            a.UserName = superUserName;
                            a.ItemName = itemName;
                        });

                        userGridSettings.UserName = superUserName;
                        // Order matters. The backup is taken first so that a failure in the save,
                        // or later in the database part, can be undone by
                        // RollbackSuperUserCustomizationFile in the catch. After that, the
                        // superuser's database rows for this path are deleted so the file becomes
                        // the only superuser source. Both clear methods log and swallow their own
                        // exceptions, so a failure in them does not trigger the rollback.
                        BackupSuperUserCustomizationFile(itemName);
                        SaveSuperUserColumnDefinitionsCustomization(itemName, userColumnDefintionInfo, userGridSettings);
                        ClearSuperUserColumnDefinitionFromDatabase(itemName, propertyName);
                        ClearSuperUserGridSettingsFromDatabase(itemName, propertyName);
                    }
                }

                // The normal users definitions are stored in the database
                if (userNameList.Count > 0)
                {
                    // One connection and one transaction cover the deletes and inserts for every
                    // normal user. If the list holds only the superuser, the loop runs zero times
                    // and an empty transaction is committed.
                    db.Open();
                    db.BeginTransaction();

                    // The superuser is excluded here with the same case-insensitive test used
                    // above, so its layout never goes into the V2 table through this path.
                    var normalUsers = userNameList.Where(a => a.ToLower() != "superuser");
                    foreach (var user in normalUsers)
                    {
                        // Runs on the shared db, so these deletes from both the old and the new
                        // definition tables belong to the transaction and are rolled back with it.
                        ClearColumnDefinitionsCore(db, itemName, propertyName, user);

                        // The same objects from the caller's list are re-stamped for each user and
                        // then inserted, so after the call they carry the last user's name and
                        // State Added. The superuser file was already serialized before this loop,
                        // so restamping here cannot change it.
                        foreach (var definition in userColumnDefintionInfo)
                        {
                            definition.State = EntityState.Added;
                            definition.PropertyPath = propertyName;
                            definition.ItemName = itemName;
                            definition.UserName = user;
                        }

                        // Every definition is marked Added, so the update inserts a fresh set of
                        // rows for this user against the SysUserGridDefinitionV2 query, after the
                        // delete above.
                        db.ExecuteUpdate((System.Collections.IList)userColumnDefintionInfo, "SELECT * FROM SysUserGridDefinitionV2");

                        // Setting UserName to the loop's user first means the guard at the top of
                        // SaveUserGridSettings never returns early for this call.
                        userGridSettings.UserName = user;
                        SaveUserGridSettings(db, user, userGridSettings);
                    }

                    // The commit happens once, after all users. A failure for any user rolls back
                    // every user's rows written in this call.
                    db.CommitTransaction();
                }

                // Also returns true when userNameList is empty, in which case nothing is written.
                return true;
            }
            catch (Exception ex)
            {

                // The error is recorded and traced first. Then the database transaction is rolled
                // back if it is still active, and the file is restored from its backup only if the
                // superuser branch had started.
                AppConfig.SaveServerError(nameof(UserGridDefinitionDAL), nameof(SetColumnDefinitions), ex);
                Log.TraceException(ex);
                if (db.IsTranctionActive)
                {
                    db.RollbackTransaction();
                }
                if (isSuperUser)
                {
                    RollbackSuperUserCustomizationFile(itemName);
                }
                return false;
            }
            finally
            {
                // The finally block runs on success and on failure. The backup is deleted in both
                // cases; on failure the catch has already copied it back over the customization
                // file.
                if (db.IsConnectionOpened)
                {
                    db.Close();
                }
                if (isSuperUser)
                {
                    RemoveBackupSuperUserCustomizationFile(itemName);
                }
            }
        }

        /// <summary>
        /// The backup sits beside the customization file as itemName + ".bck". When no
        /// customization file exists yet, no backup is made, so a later rollback finds nothing to
        /// restore.
        /// </summary>
        private void BackupSuperUserCustomizationFile(string itemName)
        {
            var filePath = GetSuperUserCustomizationFilePath(itemName);
            var backupPath = Path.Combine(Path.GetDirectoryName(filePath), itemName + ".bck");

            if (File.Exists(filePath))
            {
                lock (lockFile)
                {
                    SetupHelper.FileDelete(backupPath);
                    SetupHelper.FileCopy(filePath, backupPath, true);
                }
            }
        }
        /// <summary>
        /// Deletes the current customization file and copies the backup in its place. This is a
        /// no-op when no backup file exists.
        /// </summary>
        private void RollbackSuperUserCustomizationFile(string itemName)
        {
            var filePath = GetSuperUserCustomizationFilePath(itemName);
            var backupPath = Path.Combine(Path.GetDirectoryName(filePath), itemName + ".bck");

            if (File.Exists(backupPath))
            {
                lock (lockFile)
                {
                    SetupHelper.FileDelete(filePath);
                    SetupHelper.FileCopy(backupPath, filePath, true);
                }
            }
        }

        /// <summary>
        /// Deletes only the ".bck" file and leaves the customization file as it is.
        /// </summary>
        private void RemoveBackupSuperUserCustomizationFile(string itemName)
        {
            var filePath = GetSuperUserCustomizationFilePath(itemName);
            var backupPath = Path.Combine(Path.GetDirectoryName(filePath), itemName + ".bck");

            if (File.Exists(backupPath))
            {
                lock (lockFile)
                {
                    SetupHelper.FileDelete(backupPath);
                }
            }
        }

        /// <summary>
        /// The file is read, merged and written back. Definitions are grouped by lowercased
        /// property path, and for each group every stored definition with that path, in any case,
        /// is replaced while other paths stay. Example: the file holds "Lines" and "Notes"; saving
        /// two definitions for "lines" replaces the Lines entries and keeps Notes.
        /// </summary>
        private void SaveSuperUserColumnDefinitionsCustomization(string itemName, List<UserColumnDefinitionInfo> userColumnDefintionInfo, UserGridSettings userGridSettings)
        {
            var superUserCustomization = GetSuperUserCustomization(itemName);

            foreach (var userDefinitionPerPathKey in userColumnDefintionInfo.GroupBy(item => item.PropertyPath.ToLower()))
            {
                superUserCustomization.Definitions.RemoveAll(a => a.PropertyPath.ToLower() == userDefinitionPerPathKey.Key);
                superUserCustomization.Definitions.AddRange(userDefinitionPerPathKey.ToList());
            }

            superUserCustomization.Definitions.OrderBy(a => $"{a.PropertyPath}_{a.Position}");

            // Settings keep at most one entry per property path, compared without case. The
            // matching entry is removed and the new settings object is appended.
            var toRemove = superUserCustomization.Settings.FirstOrDefault(a => a.PropertyPath.ToLower() == userGridSettings.PropertyPath.ToLower());
            if (toRemove != null)
            {
                superUserCustomization.Settings.Remove(toRemove);
            }

            superUserCustomization.Settings.Add(userGridSettings);
            superUserCustomization.Settings.OrderBy(a => a.PropertyPath ?? "");

            SaveSuperUserCustomizationCore(itemName, superUserCustomization);
        }

        /// <summary>
        /// If either list has entries, settings equal to the defaults are dropped and the file is
        /// rewritten. Otherwise the file is deleted, which is how ClearColumnDefinitions removes
        /// the file once its last path is cleared. The count test runs before the defaults are
        /// dropped, so a file whose only settings are defaults is still written, with an empty
        /// settings list.
        /// </summary>
        private void SaveSuperUserCustomizationCore(string itemName, JsonUserGridCustomization superUserCustomization)
        {
            var filePath = GetSuperUserCustomizationFilePath(itemName);
            if (superUserCustomization.Definitions.Count > 0 ||
                superUserCustomization.Settings.Count > 0)
            {
                // Defaults mean OpenDetailInModalWindow is false (see HasDefaultValues). Such
                // settings are not stored, matching how SaveUserGridSettings skips the insert for
                // them.
                superUserCustomization.Settings.RemoveAll(a => HasDefaultValues(a));

                JsonHelperOptions jsonOptions = CreateJsonHelperOptions();
                var text = JsonHelper.Serialize(superUserCustomization, jsonOptions);
                lock (lockFile)
                {
                    // Delete and write happen inside one lock, so another holder of lockFile never
                    // sees the file half replaced by this code.
                    SetupHelper.FileDelete(filePath);
                    File.WriteAllText(filePath, text);
                }
            }
            else
            {
                lock (lockFile)
                {
                    SetupHelper.FileDelete(filePath);
                }
            }
        }


        /// <summary>
        /// The path is &lt;tenant extension
        /// path&gt;/GridLayout/&lt;DBSource&gt;/&lt;itemName&gt;.js. The folder is created when
        /// missing, so even a read through GetSuperUserCustomization creates it.
        /// </summary>
        private string GetSuperUserCustomizationFilePath(string itemName)
        {
            var dir = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "GridLayout", UserContext.Current.DatabaseInfo.DBSource);
            SetupHelper.FolderCreate(dir, FolderCreateEnum.SkipIfExists);

            var filename = itemName + ".js";
            return Path.Combine(dir, filename);
        }

        /// <summary>
        /// Used for both serializing and deserializing. Entity state and the listed
        /// UserColumnDefinitionInfo properties are left out of the JSON written to the superuser
        /// file.
        /// </summary>
        private JsonHelperOptions CreateJsonHelperOptions()
        {
            var jsonOptions = new JsonHelperOptions()
            {
                IncludeEntityState = false,
                IgnoreProperties = new System.Collections.Generic.List<JsonHelperPropertyIgnore>
                        {
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.AnchorType), TypeName = nameof(UserColumnDefinitionInfo)},
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.AnchorProperty), TypeName = nameof(UserColumnDefinitionInfo)},
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.FilterbarTablePrefix), TypeName = nameof(UserColumnDefinitionInfo)},
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.ControlDescriptor), TypeName = nameof(UserColumnDefinitionInfo)},
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.ViewName), TypeName = nameof(UserColumnDefinitionInfo)},
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.EditType), TypeName = nameof(UserColumnDefinitionInfo)},
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.Action), TypeName = nameof(UserColumnDefinitionInfo)},
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.TimeInputFormat), TypeName = nameof(UserColumnDefinitionInfo)},
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.TextType), TypeName = nameof(UserColumnDefinitionInfo)},
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.IsSelected), TypeName = nameof(UserColumnDefinitionInfo)},
                            new JsonHelperPropertyIgnore(){ PropertyName =  nameof(UserColumnDefinitionInfo.Extensions), TypeName = nameof(UserColumnDefinitionInfo)}
                        } ,
                ForceRestResolver = true
            };
            return jsonOptions;
        }

        /// <summary>
        /// Returns an empty customization when no file exists, so callers can use Definitions and
        /// Settings directly.
        /// </summary>
        private JsonUserGridCustomization GetSuperUserCustomization(string itemName)
        {
            var filePath = GetSuperUserCustomizationFilePath(itemName);
            if (File.Exists(filePath))
            {
                var text = File.ReadAllText(filePath);
                var jsonOptions = CreateJsonHelperOptions();
                return JsonHelper.Deserialize<JsonUserGridCustomization>(text, jsonOptions);
            }
            return new JsonUserGridCustomization();
        }

        /// <summary>
        /// Reads every ".js" file in the GridLayout folder whose name starts with "CODE@" and
        /// yields one customization per file. Unlike GetSuperUserCustomizationFilePath, it does not
        /// create the folder; a missing folder gives an empty list.
        /// </summary>
        private List<JsonUserGridCustomization> GetSuperUserCodeBrowserCustomizations()
        {
            var superuser = new List<JsonUserGridCustomization>();
            var dir = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "GridLayout", UserContextCore.Current.DatabaseInfo.DBSource);
            if (Directory.Exists(dir))
            {
                var jsonOptions = CreateJsonHelperOptions();
                foreach (var supeUserGridSettingsFile in Directory.EnumerateFiles(dir, "*.js").Where(a => Path.GetFileName(a).StartsWith("CODE@")))
                {
                    var text = File.ReadAllText(supeUserGridSettingsFile);
                    superuser.Add(JsonHelper.Deserialize<JsonUserGridCustomization>(text, jsonOptions));
                }
            }

            return superuser;
        }

        /*
         * Database Version 2
         */
        private void ReadUserColumnDefinitionInfoV2(DataDB db, string itemName, string userName, UserGridDefinitions userGridDefinition, List<UserColumnDefinitionInfo> superUserCustomization)
        {

            // If we are not the SuperUSer then we need to read the user's customized settings
            if (userName.ToLower() != "superuser")
            {
                // Runs only for normal users. Their V2 rows come back ordered by Position, and
                // each property path becomes one entry the user may delete, owned by that user.
                var parameters = new DataParameters();

                parameters.Add(new DataParameter("@ItemName", DataType.String, itemName));
                parameters.Add(new DataParameter("@UserName", DataType.String, userName));
                var sql = $"SELECT * FROM SysUserGridDefinitionV2 WHERE ItemName = @ItemName AND UserName = @UserName ORDER BY Position";

                var readUserDefinition = db.ExecuteRead<List<UserColumnDefinitionInfo>>(sql, parameters);
                foreach (var prop in readUserDefinition.GroupBy(a => a.PropertyPath))
                {
                    // The full result is rescanned for the group's path instead of using the group
                    // itself, and the user name is rechecked without case. The Position order from
                    // the query is kept.
                    var columnDefenition = readUserDefinition.Where(a => a.PropertyPath == prop.Key && a.UserName.ToLower() == userName.ToLower()).ToList();
                    userGridDefinition.GridDefinitionInfoList.Add(new GridDefinitionInfo { PropertyPath = prop.Key, UserColumnDefinition = columnDefenition, CanDelete = true, Owner = userName });
                }
            }

            // Read the super user's customized settings
            List<UserColumnDefinitionInfo> superUserColumnDefinitionInfo;
            // The file's definitions take precedence. The superuser's V2 rows are read only when
            // the file gives none, and this query has no ORDER BY.
            if (superUserCustomization == null || superUserCustomization.Count == 0)
            {
                var parameters = new DataParameters();
                parameters.Add(new DataParameter("@ItemName", DataType.String, itemName));
                parameters.Add(new DataParameter("@UserName", DataType.String, "SuperUser"));
                var sql = $"SELECT * FROM SysUserGridDefinitionV2 WHERE ItemName = @ItemName AND UserName = @UserName";

                superUserColumnDefinitionInfo = db.ExecuteRead<List<UserColumnDefinitionInfo>>(sql, parameters);
            }
            else
            {
                superUserColumnDefinitionInfo = superUserCustomization;
            }

            foreach (var prop in superUserColumnDefinitionInfo.GroupBy(a => a.PropertyPath))
            {
                var columnDefenition = superUserColumnDefinitionInfo.Where(a => a.PropertyPath == prop.Key).ToList();
                // A superuser entry is added only for a property path the list does not hold yet,
                // compared exactly. A user's own layout therefore hides the superuser's for that
                // path. Example: the user has "Lines" and the superuser has "Lines" and "Notes";
                // the list gets the user's Lines and the superuser's Notes.
                if (userGridDefinition.GridDefinitionInfoList.FirstOrDefault(a => a.PropertyPath == prop.Key) == null)
                {
                    // Only a superuser caller may delete superuser entries; for everyone else they
                    // are read-only.
                    userGridDefinition.GridDefinitionInfoList.Add(new GridDefinitionInfo { PropertyPath = prop.Key, UserColumnDefinition = columnDefenition, CanDelete = userName.ToLower() == "superuser", Owner = "SuperUser" });
                }
            }
        }

        /*
        * Database Version 1
        */
        private void ReadUserColumnDefinitionInfoV1(DataDB db, string itemName, string userName, UserGridDefinitions userGridDefinition, List<UserColumnDefinitionInfo> superUserCustomization)
        {


            // If we are not the SuperUSer then we need to read the user's customized settings
            if (userName.ToLower() != "superuser")
            {
                // Same shape as the V2 read, but against SysUserGridDefinition and filling
                // UserColumnDefinitionV1. The user's own V1 paths are added without an existence
                // check, so a path can appear once from V2 and once from V1.
                var parameters = new DataParameters();
                parameters.Add(new DataParameter("@ItemName", DataType.String, itemName));
                parameters.Add(new DataParameter("@UserName", DataType.String, userName));


                var sql = $"SELECT * FROM SysUserGridDefinition WHERE ItemName = @ItemName AND UserName = @UserName";
                var readUserDefinition = db.ExecuteRead<List<UserColumnDefinitionInfo>>(sql, parameters);
                foreach (var prop in readUserDefinition.GroupBy(a => a.PropertyPath))
                {
                    var columnDefenition = readUserDefinition.Where(a => a.PropertyPath == prop.Key && a.UserName.ToLower() == userName.ToLower()).ToList();
                    userGridDefinition.GridDefinitionInfoList.Add(new GridDefinitionInfo { PropertyPath = prop.Key, UserColumnDefinitionV1 = columnDefenition, CanDelete = true, Owner = userName });
                }
            }

            // Read the super user's customized settings
            List<UserColumnDefinitionInfo> superUserColumnDefinitionInfo;
            // When file definitions are passed, they are the same list the V2 read already added.
            // Their paths are therefore already present, and the check below adds none of them
            // again.
            if (superUserCustomization == null || superUserCustomization.Count == 0)
            {
                var parameters = new DataParameters();
                parameters.Add(new DataParameter("@ItemName", DataType.String, itemName));
                parameters.Add(new DataParameter("@UserName", DataType.String, "SuperUser"));
                var sql = $"SELECT * FROM SysUserGridDefinition WHERE ItemName = @ItemName AND UserName = @UserName";

                superUserColumnDefinitionInfo = db.ExecuteRead<List<UserColumnDefinitionInfo>>(sql, parameters);
            }
            else
            {
                superUserColumnDefinitionInfo = superUserCustomization;
            }

            foreach (var prop in superUserColumnDefinitionInfo.GroupBy(a => a.PropertyPath))
            {
                var columnDefenition = superUserColumnDefinitionInfo.Where(a => a.PropertyPath == prop.Key).ToList();
                // Because V1 runs after V2 on the same list, superuser V1 rows only fill paths
                // that neither table nor the file supplied.
                if (userGridDefinition.GridDefinitionInfoList.FirstOrDefault(a => a.PropertyPath == prop.Key) == null)
                {
                    userGridDefinition.GridDefinitionInfoList.Add(new GridDefinitionInfo { PropertyPath = prop.Key, UserColumnDefinitionV1 = columnDefenition, CanDelete = userName.ToLower() == "superuser", Owner = "SuperUser" });
                }
            }
        }

        /// <summary>
        /// Failures are only logged. SetColumnDefinitions and ClearColumnDefinitions carry on, and
        /// no file rollback follows from an error here.
        /// </summary>
        private void ClearSuperUserColumnDefinitionFromDatabase(string itemName, string propertyName)
        {
            try
            {
                var db = DataDBFactory.DBCreate();
                ClearColumnDefinitionsCore(db, itemName, propertyName, "SuperUser");
            }
            catch (Exception ex)
            {
                Log.TraceException(ex);
            }
        }

        /// <summary>
        /// Deletes the superuser's settings row for this item and path. The table and column names
        /// come from nameof on SysUserGridSetting, and the superuser name is a literal in the SQL.
        /// Failures are logged and swallowed.
        /// </summary>
        private void ClearSuperUserGridSettingsFromDatabase(string itemName, string propertyName)
        {
            try
            {
                var parameters = new DataParameters();
                parameters.Add(new DataParameter("Item", DataType.String, itemName));
                parameters.Add(new DataParameter("@PropPath", DataType.String, propertyName));

                var db = DataDBFactory.DBCreate();
                string sql = $"DELETE FROM [{nameof(SysUserGridSetting)}] WHERE [{nameof(SysUserGridSetting.ItemName)}] = @Item AND [{nameof(SysUserGridSetting.PropertyPath)}] = @PropPath AND [{nameof(SysUserGridSetting.UserName)}] = 'SuperUser'";
                db.ExecuteCommand(sql, parameters);
            }
            catch (Exception ex)
            {
                Log.TraceException(ex);
            }
        }
        /// <summary>
        /// Assembles one item's layout for a user in a fixed order: the superuser file, then V2
        /// rows, then V1 rows into the same list, then grid settings.
        /// </summary>
        public UserGridDefinitions GetColumnDefinitions(string itemName, string userName)
        {
            var userGridDefinition = new UserGridDefinitions
            {
                ItemName = itemName
            };

            /*
             * The super user customization is stored as a file in the tenant's GridLayout folder
             */
            var superUserCustomization = GetSuperUserCustomization(itemName);

            // A single DataDB is passed to both definition reads and to the settings read.
            var db = DataDBFactory.DBCreate();

            /*
             * Step 1: Read the database, and get first the customized columns, then the SuperUser custom columns
             *         Also store the customized grid settings
             */
            ReadUserColumnDefinitionInfoV2(db, itemName, userName, userGridDefinition, superUserCustomization?.Definitions);
            // V1 entries are appended after V2 ones, so V2 entries decide the superuser existence
            // checks made during the V1 read.
            if (userGridDefinition.GridDefinitionInfoList != null)
            {
                ReadUserColumnDefinitionInfoV1(db, itemName, userName, userGridDefinition, superUserCustomization?.Definitions);
            }

            userGridDefinition.UserGridSettings = ReadUserGridSettings(itemName, userName, db, superUserCustomization?.Settings);


            return userGridDefinition;
        }

        /// <summary>
        /// Merges grid settings. The user's own rows are returned first, followed by superuser
        /// settings for paths the user has not set. Superuser file settings replace superuser
        /// database rows with the same item and path.
        /// </summary>
        private List<UserGridSettings> ReadUserGridSettings(string itemName, string userName, DataDB db, List<UserGridSettings> superUserSettingsFromExtension)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@ItemName", DataType.String, itemName));
            parameters.Add(new DataParameter("@UserName", DataType.String, userName));
            parameters.Add(new DataParameter("@SuperUser", DataType.String, "SuperUser"));
            // A single query returns both the caller's rows and the superuser's rows; they are
            // split without case just below.
            var sql = $"SELECT * FROM {nameof(SysUserGridSetting)} WHERE {nameof(SysUserGridSetting.ItemName)} = @ItemName AND ({nameof(SysUserGridSetting.UserName)} = @UserName OR {nameof(SysUserGridSetting.UserName)} = @SuperUser)";
            var foundSettingsFromDatabase = db.ExecuteRead<List<UserGridSettings>>(sql, parameters);

            var userDefinition = foundSettingsFromDatabase.Where(a => a.UserName.ToLower() == userName.ToLower());
            var superUserDefinition = foundSettingsFromDatabase.Where(a => a.UserName.ToLower() == "superuser").ToList();

            // A superuser row that only holds defaults is dropped, since it would carry nothing
            // beyond what a missing row means.
            superUserDefinition.RemoveAll(a => !a.OpenDetailInModalWindow);

            if (superUserSettingsFromExtension != null && superUserSettingsFromExtension.Count > 0)
            {
                // The join key is lowercased item plus ":" plus lowercased path. Example: a
                // database row and a file setting with ("Order", "Lines") and ("order", "lines")
                // both give "order:lines", so the database row is replaced by the file one.
                var overriddenBySuperUserExtensions = superUserDefinition.Join(superUserSettingsFromExtension, s => s.ItemName.ToLower() + ":" + s.PropertyPath.ToLower(), b => b.ItemName.ToLower() + ":" + b.PropertyPath.ToLower(), (c, d) => c);
                superUserDefinition = superUserDefinition.Except(overriddenBySuperUserExtensions).ToList();
                superUserDefinition.AddRange(superUserSettingsFromExtension);
            }

            // The path comparison here is exact. When the caller is the superuser, its rows are in
            // both lists, so each database row is returned once through userDefinition, and file
            // settings for paths missing from the database are appended.
            var overriddenByUserDef = superUserDefinition.Join(userDefinition, s => s.PropertyPath, u => u.PropertyPath, (ds, du) => du);
            superUserDefinition = superUserDefinition.Where(a => overriddenByUserDef.FirstOrDefault(b => b.PropertyPath == a.PropertyPath) == null).ToList();

            var result = userDefinition.ToList();
            result.AddRange(superUserDefinition);
            return result;
        }


        /// <summary>
        /// Replaces one settings row by deleting it and then inserting it again only when it
        /// differs from the defaults. Saving default settings therefore just removes the row.
        /// </summary>
        private void SaveUserGridSettings(DataDB db, string userName, UserGridSettings userGridSettings)
        {
            // Refuses to write a settings object stamped with the superuser name when the call is
            // for a normal user.
            if (userName.ToLower() != "superuser" && userGridSettings.UserName.ToLower() == "superuser")
            {
                return;
            }

            userGridSettings.State = EntityState.Deleted;
            db.ExecuteUpdate(userGridSettings, $"SELECT * FROM {nameof(SysUserGridSetting)}");

            if (!HasDefaultValues(userGridSettings))
            {
                userGridSettings.State = EntityState.Added;
                db.ExecuteUpdate(userGridSettings, $"SELECT * FROM {nameof(SysUserGridSetting)}");
            }

        }

        /// <summary>
        /// OpenDetailInModalWindow is the only field checked, so false on it alone counts as
        /// default.
        /// </summary>
        private bool HasDefaultValues(UserGridSettings settings)
        {
            return !settings.OpenDetailInModalWindow;
        }



        /// <summary>
        /// For the superuser, the property path's definitions and settings are removed from the
        /// file, without case, under the same backup and rollback scheme as SetColumnDefinitions.
        /// Then the database rows for this path and user are deleted. Returns false on failure
        /// after restoring the file.
        /// </summary>
        public bool ClearColumnDefinitions(string itemName, string propertyName, string userName)
        {
            var isSuperUsers = false;
            try
            {
                if (userName.ToLower() == "superuser")
                {
                    // Clear the customization settings from the extensions
                    var filePath = GetSuperUserCustomizationFilePath(itemName);
                    // The backup flag is set only when a file exists, because otherwise there is
                    // nothing to back up or restore.
                    if (File.Exists(filePath))
                    {
                        var superUserCustomization = GetSuperUserCustomization(itemName);
                        superUserCustomization.Definitions.RemoveAll(a => a.PropertyPath.ToLower() == propertyName.ToLower());
                        superUserCustomization.Settings.RemoveAll(a => a.PropertyPath.ToLower() == propertyName.ToLower());
                        isSuperUsers = true;

                        BackupSuperUserCustomizationFile(itemName);
                        SaveSuperUserCustomizationCore(itemName, superUserCustomization);
                    }
                }

                var db = DataDBFactory.DBCreate();
                ClearColumnDefinitionsCore(db, itemName, propertyName, userName);


                return true;
            }
            catch (Exception ex)
            {
                Log.TraceException(ex);
                if (isSuperUsers)
                {
                    RollbackSuperUserCustomizationFile(itemName);
                }
                return false;
            }
            finally
            {
                if (isSuperUsers)
                {
                    RemoveBackupSuperUserCustomizationFile(itemName);
                }
            }
        }

        /// <summary>
        /// Deletes from the old table and then the new one with the same three parameters. It runs
        /// on whatever db it is given, so inside SetColumnDefinitions it is part of that
        /// transaction.
        /// </summary>
        private void ClearColumnDefinitionsCore(DataDB db, string itemName, string propertyName, string userName)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@ItemName", DataType.String, itemName));
            parameters.Add(new DataParameter("@PropertyPath", DataType.String, propertyName));
            parameters.Add(new DataParameter("@UserName", DataType.String, userName));

            //Clear the old style grid layout from the database
            var sql = $"DELETE FROM SysUserGridDefinition WHERE ItemName = @ItemName AND PropertyPath = @PropertyPath AND UserName = @UserName";
            db.ExecuteCommand(sql, parameters);

            //Clear the new style grid layout from the database
            sql = $"DELETE FROM SysUserGridDefinitionV2 WHERE ItemName = @ItemName AND PropertyPath = @PropertyPath AND UserName = @UserName";
            db.ExecuteCommand(sql, parameters);
        }

        /// <summary>
        /// Returns a map with an entry for every application user, sorted by name. Users with V2
        /// rows for the item get their full merged layout, and all others get null. The lookup
        /// against the V2 names is exact, and a duplicate user name from AppConfig.GetUsers would
        /// make Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, UserGridDefinitions> GetUserGridSettings(string itemName, string propertyPath)
        {
            var db = DataDBFactory.DBCreate();
            var itemParameter = new DataParameter("Item", DataType.String, itemName);
            // The filter <> 'SuperUser' is evaluated by the database, so whether other spellings
            // are excluded depends on its collation.
            var users = db.ExecuteRead<List<UserEntity>>("SELECT DISTINCT [UserName] FROM [SysUserGridDefinitionV2] WHERE [ItemName] = @Item AND [UserName] <> 'SuperUser'", itemParameter);

            var appUsers = AppConfig.GetUsers();
            // Important: The SuperUser should not be included in the table
            var returnValue = new Dictionary<string, UserGridDefinitions>();
            foreach (var user in appUsers.Select(a => a.UserName).OrderBy(a => a))
            {
                if (users.FirstOrDefault(a => a.UserName == user) != null)
                {
                    returnValue.Add(user, this.GetColumnDefinitions(itemName, user));
                }
                else
                {
                    returnValue.Add(user, null);
                }
            }

            return returnValue;
        }


        /// <summary>
        /// Builds layouts for every code-browser item at once. Superuser definitions from the
        /// "CODE@" files are merged into all V2 rows for "CODE@" items, then everything is grouped
        /// per item, and per path and user within an item. Every resulting entry has CanDelete
        /// false.
        /// </summary>
        public List<UserGridDefinitions> GetAllCodeBrowserColumnDefinitions()
        {
            var db = DataDBFactory.DBCreate();
            var userDefinitions = new List<JsonUserGridCustomization>();

            // Read the code definitions here so they can be merged before sending them to the client
            userDefinitions.AddRange(GetSuperUserCodeBrowserCustomizations());

            var sql = $"SELECT * FROM [SysUserGridDefinitionV2] " +
                      $"WHERE [ItemName] like 'CODE@%' " +
                      $"ORDER BY [UserName], [Position]";


            var foundUserDefinitions = db.ExecuteRead<List<UserColumnDefinitionInfo>>(sql);
            // The GroupBy is deferred. Each FirstOrDefault below groups foundUserDefinitions again
            // as it stands, including rows removed or added by earlier iterations.
            var foundSuperUserDefinitionGroups = foundUserDefinitions.Where(a => a.UserName.ToLower() == "superuser").GroupBy(a => a.ItemName.ToLower());

            //Go through all customization files and :
            // 1) update matching foundSuperUserDefinitions
            // 2) or if none were found create a new settings entry
            foreach (var superUserItemCustomization in userDefinitions)
            {
                foreach (var superUserItemCustomizationPerItem in superUserItemCustomization.Definitions.GroupBy(a => a.ItemName.ToLower()))
                {
                    // Item names are compared lowercased on both sides, so a file's "CODE@View"
                    // matches database rows for "code@view".
                    var foundSuperUserDefinitionItemGroup = foundSuperUserDefinitionGroups.FirstOrDefault(a => a.Key == superUserItemCustomizationPerItem.Key);
                    if (foundSuperUserDefinitionItemGroup != null)
                    {
                        // Update
                        foreach(var superUserItemCustomizationPerItemPerPath in superUserItemCustomizationPerItem.GroupBy(a => a.PropertyPath.ToLower()))
                        {
                            // For each path in the file, the superuser's database rows for that
                            // item and path are removed and the file's rows added. Database paths
                            // the file does not mention stay as they are.
                            var userColumnDefinitionPerItemPerPath = foundSuperUserDefinitionItemGroup.Where(a => a.PropertyPath.ToLower() == superUserItemCustomizationPerItemPerPath.Key);
                            foundUserDefinitions.RemoveAll(a => userColumnDefinitionPerItemPerPath.Contains(a));
                            foundUserDefinitions.AddRange(superUserItemCustomizationPerItemPerPath.OrderBy(a => $"{a.ItemName}_{a.PropertyPath}").ToList());
                        }
                    }
                    else
                    {
                        // Create new definition
                        foundUserDefinitions.AddRange(superUserItemCustomizationPerItem);
                    }
                }
            }

            // Now we have one super user definitions for each codebrowser with potentially many users with customized settings per codebrowser
            var allDefinitions = new List<UserGridDefinitions>();
            // Items with a null name are grouped under "".
            foreach (var tableGroup in foundUserDefinitions.GroupBy(a => a.ItemName ?? ""/*Something wrong with dbs that we need to add this check*/))
            {
                var itemName = tableGroup.Key;
                var userGridDefinition = new UserGridDefinitions { ItemName = itemName };
                allDefinitions.Add(userGridDefinition);
                // Groups by path and user joined with '|', then splits them back. Example:
                // "Lines|SuperUser" gives path "Lines" and owner "SuperUser".
                foreach (var propertyPathGroup in foundUserDefinitions.Where(a => a.ItemName == itemName).GroupBy(a => a.PropertyPath + "|" + a.UserName))
                {
                    var keyParts = propertyPathGroup.Key.Split('|');

                    var userName = keyParts[1];
                    // The user comparison ignores case while the grouping key does not, so the
                    // rows are re-filtered from the full list.
                    var columnDefenition = foundUserDefinitions.Where(a => a.ItemName == itemName && a.PropertyPath == keyParts[0] && a.UserName.ToLower() == userName.ToLower()).ToList();
                    if (columnDefenition.Count > 0)
                    {
                        userGridDefinition.GridDefinitionInfoList.Add(new GridDefinitionInfo { PropertyPath = keyParts[0], UserColumnDefinition = columnDefenition, CanDelete = false, Owner = userName });
                    }

                }


            }
            return allDefinitions;
        }

        /// <summary>
        /// Get the column definitions for the specified user and code browser view
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="viewName">Name of the view.</param>
        /// <returns>UserGridDefinitions.</returns>
        public UserGridDefinitions GetCodeBrowserColumnDefinitions(string userName, string viewName)
        {
            // Adds the "CODE@" prefix so the view shares storage with the file enumeration and the
            // LIKE 'CODE@%' query used by GetAllCodeBrowserColumnDefinitions.
            return GetColumnDefinitions("CODE@" + viewName, userName);
        }
    }
}
