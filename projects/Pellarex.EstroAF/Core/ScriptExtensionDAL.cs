/*
 * Stores and loads the per-tenant script extension files under a "VBScript" subfolder of the
 * tenant's extension path: the VBScript body, XAML panels, the JSON item config, the shared menu
 * item list, the code view names and the reusable VBScript modules. Each write path follows the
 * same pattern. It copies the affected files to "_bck" copies, then deletes or rewrites them. If
 * an exception escapes it copies the backups back, and it always removes the backups in finally.
 * An item's config comes from "<item>.config" when that file exists; otherwise it is built from
 * separate older-format files. Modal, Card and Report menu items share one "menuitems.js" list,
 * which the nested ScriptMenuItems class caches per tenant. Card and Report saves check their
 * input against the database and, on add, generate a starter panel and config.
 */
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Stateless static helper; the only shared state is the per-tenant menu item cache held by the
    /// nested ScriptMenuItems class, and every path is resolved for the tenant of the current user
    /// context.
    /// </summary>
    public class ScriptExtensionDAL
    {
        #region ScriptEditor

        /// <summary>
        /// The order of steps matters. Backup copies the current files, Delete removes every file
        /// the item owns, and UpdateEntityExtension fills DataType and MaxLength into
        /// script.Config.ScriptEntityExtensions before the config is serialized. Only then are the
        /// files written again. Because Delete runs first, a panel dropped in the editor leaves no
        /// file behind. It also means UpdateFileIfDifferent always finds the target missing and
        /// writes any non-empty content, stamped with Config.LastWriteTimeUTC.
        /// </summary>
        public static void SaveScriptDefinition(ScriptEditorDefinition script)
        {
            // Any failure from Backup onwards copies the "_bck" files back over the item's files.
            // The finally block then deletes the backups on both the success and the failure path.
            try
            {
                //Effettuo il backup del file che andrò a salvare  
                Backup(script.Config.ItemName);

                //Per essere sicuro di aver eliminato tutto cancello tuti i file che inziano con il ItemName qualsiasi estensione
                Delete(script.Config.ItemName);

                //Torno a creare il file degli import extension e slave (rimuove i file che contengono i json distinti)
                UpdateEntityExtension(script);

                //Eseguo il salvataggio di tutti i file
                string scriptPath = GetVBScriptPath();

                //Eseguo il salvataggio dello script  
                UpdateFileIfDifferent(Path.Combine(scriptPath, script.Config.ItemName + ".vbs"), script.ScriptContent, script.Config.LastWriteTimeUTC);

                //Salvo i vari xamlPanel
                script.XamlUserPanels.Where(a => string.IsNullOrEmpty(a.Xaml) == false).ToList().ForEach(xaml =>
                {
                    // The panel file name is "<ItemName>_<Order>_<Title>.xaml". For example, item
                    // "Orders", order 2 and title "Main" give "Orders_2_Main.xaml", the shape that
                    // ReadOldXamlUserPanelFromFile parses and IsItemOwnFile accepts. Panels with
                    // empty Xaml were filtered out above, so they get no file.
                    UpdateFileIfDifferent(Path.Combine(scriptPath, string.Format("{0}_{1}_{2}.xaml", script.Config.ItemName, xaml.Order, xaml.Title)), xaml.Xaml, script.Config.LastWriteTimeUTC);
                });

                //Se non è vuoto lo salvo
                if (script.Config.IsEmpty() == false)
                {
                    // Skipped when Config.IsEmpty() is true. Delete has already removed the old
                    // .config, so a later ReadScriptConfigDefinition finds no .config and
                    // assembles a definition from whatever separate files and defaults remain.
                    string jsonConfig = JsonHelper.Serialize(script.Config);
                    UpdateFileIfDifferent(GetScriptConfigDefinitionFilePath(script.Config.ItemName), jsonConfig, script.Config.LastWriteTimeUTC);
                }
            }
            catch (Exception ex)
            {
                //In caso di errori effettuo il repristino del backup del file che ho andato a crashare
                Restore(script.Config.ItemName);

                // Attaches the item name to the exception under the key "Item" before it
                // propagates.
                ex.AddInfo("Item", script.Config.ItemName);

                // A bare throw keeps the original stack trace after the restore has run.
                throw;
            }
            finally
            {
                //Rimuovo i file di backup 
                RemoveBackup(script.Config.ItemName);
            }
        }

        /// <summary>
        /// Copies the item's .vbs, every file matching "&lt;item&gt;_*.*" and the .config, each to
        /// the same path plus "_bck". An existing backup is overwritten, so only the latest state
        /// is kept. Files that don't exist are skipped without error.
        /// </summary>
        private static void Backup(string itemName)
        {
            string scriptPath = GetVBScriptPath();

            string filePathName = Path.Combine(scriptPath, itemName + ".vbs");
            if (File.Exists(filePathName))
            {
                File.Copy(filePathName, filePathName + "_bck", true);
            }


            // The wildcard selects the panel and older-format files, for example
            // "Orders_2_Main.xaml" or "Orders_Config.js" for item "Orders".
            string[] filePathNames = Directory.GetFiles(scriptPath, itemName + "_*.*");
            foreach (string file in filePathNames)
            {
                File.Copy(file, file + "_bck", true);
            }

            filePathName = Path.Combine(scriptPath, itemName + ".config");
            if (File.Exists(filePathName))
            {
                File.Copy(filePathName, filePathName + "_bck", true);
            }
        }

        /// <summary>
        /// Reverses Backup by copying each "_bck" file over its original name. The backups stay on
        /// disk; RemoveBackup deletes them, which every caller does in its finally block.
        /// </summary>
        private static void Restore(string itemName)
        {
            string scriptPath = GetVBScriptPath();

            string filePathName = Path.Combine(scriptPath, itemName + ".vbs_bck");
            if (File.Exists(filePathName))
            {
                // Dropping the last 4 characters strips "_bck", so "Orders.vbs_bck" is copied back
                // to "Orders.vbs".
                File.Copy(filePathName, filePathName.Substring(0, filePathName.Length - 4) ?? "", true);
            }

            filePathName = Path.Combine(scriptPath, itemName + ".config_bck");
            if (File.Exists(filePathName))
            {
                // Dropping the last 11 characters strips ".config_bck", and ".config" is then
                // appended. "Orders.config_bck" becomes "Orders.config".
                File.Copy(filePathName, filePathName.Substring(0, filePathName.Length - 11) + ".config", true);
            }

            // Matches the panel and older-format backups, such as "Orders_2_Main.xaml_bck".
            string[] filePathNames = Directory.GetFiles(scriptPath, itemName + "_*.*_bck");
            foreach (string file in filePathNames)
            {
                // Strips "_bck" again, so "Orders_2_Main.xaml_bck" is restored to
                // "Orders_2_Main.xaml".
                File.Copy(file, file.Substring(0, file.Length - 4) ?? "", true);
            }
        }

        /// <summary>
        /// Deletes the same three groups of backup files that Backup creates. A missing file is
        /// skipped, so it can be called even when no backup was taken.
        /// </summary>
        private static void RemoveBackup(string itemName)
        {
            string scriptPath = GetVBScriptPath();

            string filePathName = Path.Combine(scriptPath, itemName + ".vbs_bck");
            if (File.Exists(filePathName))
            {
                File.Delete(filePathName);
            }

            filePathName = Path.Combine(scriptPath, itemName + ".config_bck");
            if (File.Exists(filePathName))
            {
                File.Delete(filePathName);
            }

            string[] filePathNames = Directory.GetFiles(scriptPath, itemName + "_*.*_bck");
            foreach (string file in filePathNames)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Only Card items are processed. Each entity extension gets its DataType, plus MaxLength
        /// for strings, from the schema of the table it points to. By default that is the card
        /// table; a non-auto slave named in SlaveName switches to the slave table, and a SlaveName
        /// matching a ScriptAutoSlave1N TableName uses that name as the table. CacheManager.Clear
        /// runs for every item type, including non-card items.
        /// </summary>
        private static void UpdateEntityExtension(ScriptEditorDefinition script)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            MenuItemConfig menuitemConfig = AppConfig.GetMenuItem(script.Config.ItemName);
            Dictionary<string, DataTable> dicTableSchemas = new Dictionary<string, DataTable>();
            // Stays null for non-card items; it is only dereferenced inside the card branch below.
            Engines.CardEngineConfig cardConfig = (menuitemConfig.Type == ItemType.Card ? AppConfig.GetCardEngineConfig(script.Config.ItemName) : null);

            //Recupero le informazioni di campi del database necessarie per gli scriptEntityExtension
            if (menuitemConfig.Type == ItemType.Card)
            {
                foreach (ScriptEntityExtension entExt in script.Config.ScriptEntityExtensions)
                {
                    // The default table. It applies when SlaveName is empty or names neither a
                    // configured slave nor a user-added auto slave.
                    string tableName = cardConfig.TableName;

                    //Verifico se il campo fa riferimento a un foglio
                    if (string.IsNullOrEmpty(entExt.SlaveName) == false)
                    {
                        Engines.CardEngineSlaveConfig slaveConfig = null;
                        if (cardConfig.SlavesConfig.ContainsKey(entExt.SlaveName))
                        {
                            slaveConfig = cardConfig.SlavesConfig[entExt.SlaveName];
                            // Extensions on automatic slaves are skipped entirely, so their
                            // DataType and MaxLength keep whatever value they already had.
                            if (slaveConfig.IsAuto == true)
                            {
                                continue; //I campi fa fogli automatici non hanno necessità dei campi in quanto già presenti in MenuCollection
                            }

                            tableName = slaveConfig.TableName;
                        }
                        else
                        {
                            //In questo caso è un foglio automatico aggiunto manualmente condell'utente
                            if (script.Config.ScriptAutoSlave1N.FirstOrDefault(a => a.TableName == entExt.SlaveName) != null)
                            {
                                // A slave added by the user as an automatic 1..N slave is keyed by
                                // its table name, so SlaveName is used directly as the table.
                                tableName = entExt.SlaveName;
                            }
                        }
                    }

                    //Recupero il datatable dalla cache
                    DataTable dtSchema = GetTableSchema(dataDB, dicTableSchemas, tableName);

                    // Matches the schema column name to Property without regard to case. When no
                    // column matches, DataType and MaxLength are left unchanged.
                    DataRow dr = dtSchema.Rows.OfType<DataRow>().FirstOrDefault(a => a.GetField<string>("ColumnName").ToLower() == entExt.Property.ToLower());
                    if (dr != null)
                    {
                        entExt.DataType = DBHelper.GetDbColumnType(dr.GetField<Type>("DataType"));
                        if (entExt.DataType == DataType.String)
                        {
                            // The length is only taken for string columns; for other types
                            // MaxLength keeps its previous value.
                            entExt.MaxLength = dr.GetField<int>("ColumnSize");
                        }
                    }
                }

                //La chiave primaria verrà aggiunta in automatico negli slave ExtEntityCollection e nel MenuCollection
                if (menuitemConfig.IsAuto && menuitemConfig.IsFromScript && script.Config.ScriptEntityExtensions.Any(a => string.IsNullOrEmpty(a.SlaveName) &&
                                                            a.Property.ToLower() == cardConfig.PrimaryKeyName.ToLower()) == false)
                {
                    // Runs only for auto items created from a script when no master-level
                    // extension (empty SlaveName) already names the primary key. The key lookup is
                    // case-insensitive.
                    DataTable dtSchema = GetTableSchema(dataDB, dicTableSchemas, cardConfig.TableName.ToLower());
                    var entExt = new ScriptEntityExtension() { Property = cardConfig.PrimaryKeyName };
                    DataRow dr = dtSchema.Rows.OfType<DataRow>().FirstOrDefault(a => a.GetField<string>("ColumnName").ToLower() == entExt.Property.ToLower());
                    entExt.DataType = DBHelper.GetDbColumnType(dr.GetField<Type>("DataType"));
                    if (entExt.DataType == DataType.String)
                    {
                        entExt.MaxLength = dr.GetField<int>("ColumnSize");
                    }
                    // The added extension has an empty SlaveName. Once serialized into the config,
                    // it satisfies the Any check above on the next save, so the key is never added
                    // twice.
                    script.Config.ScriptEntityExtensions.Add(entExt);
                }
            }
            // Runs after the card branch and for every item type.
            CacheManager.Clear();
        }

        /// <summary>
        /// Returns the schema from the dictionary when the lowercased name is present. Otherwise it
        /// asks the database for "SELECT * FROM &lt;table&gt; WHERE 1=0"; the always-false
        /// condition returns no rows, only column metadata.
        /// </summary>
        private static DataTable GetTableSchema(DataDB dataDB, Dictionary<string, DataTable> dicTableSchemas, string tableName)
        {
            DataTable dt = null;
            //Recupero il datatable dalla cache
            if (dicTableSchemas.ContainsKey(tableName.ToLower()))
            {
                dt = dicTableSchemas[tableName.ToLower()];
            }
            else
            {
                dt = dataDB.FillSchema2("SELECT * FROM " + tableName + " WHERE 1=0", new DataParameters());
            }
            return dt;
        }

        /// <summary>
        /// Restituisco la lista di import usate nell'estensione dell'entita
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public static List<ScriptEntityExtension> ReadEntityExtension(string itemName)
        {
            // Returns null, not an empty list, when the item is disabled, so callers must handle
            // null.
            ScriptConfigDefinition configDefinition = ReadScriptConfigDefinition(itemName);

            if (configDefinition.Enabled)
            {
                return configDefinition.ScriptEntityExtensions;
            }

            return null;
        }

        /// <summary>
        /// Restituisco la lista di import usate degli 1..N degli slave automatici nell'estensione dell'entita
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public static List<ScriptAutoSlave1NEntity> ReadSlave1NExtension(string itemName)
        {
            // Like ReadEntityExtension, returns null for a disabled item. It can also be null when
            // the config carries no auto slaves.
            ScriptConfigDefinition configDefinition = ReadScriptConfigDefinition(itemName);

            if (configDefinition.Enabled)
            {
                return configDefinition.ScriptAutoSlave1N;
            }
            return null;
        }

        /// <summary>
        /// Reperisco il Path al folder dove sono l menuItem relativi agli script
        /// </summary>
        /// <returns></returns>
        static private string GetVBScriptPath()
        {
            //Utilizzo la stessa path base del tenant ma genero uan subFolder per evitare conflitti con i file esistenti
            var rootPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "VBScript");

            //Creazione della cartella se non esiste
            SetupHelper.FolderCreate(rootPath, FolderCreateEnum.SkipIfExists);

            // Every call resolves the folder for the current tenant and runs the folder-exists
            // check, so all paths built in this class are tenant-scoped.
            return rootPath;
        }

        static private string GetScriptConfigDefinitionFilePath(string itemName)
        {
            // For example, item "Orders" maps to "<tenant path>\VBScript\Orders.config".
            return Path.Combine(GetVBScriptPath(), itemName + ".config");
        }

        /// <summary>
        /// A "&lt;item&gt;.config" file always wins. Without one, the definition is built from
        /// separate files. Enabled is true unless "&lt;item&gt;.disabled" exists, LastWriteTimeUTC
        /// is the .vbs timestamp, and the slave, control-descriptor and entity-extension lists come
        /// from their own older-format files.
        /// </summary>
        private static ScriptConfigDefinition ReadScriptConfigDefinition(string itemName)
        {
            string path = GetScriptConfigDefinitionFilePath(itemName);

            if (File.Exists(path))
            {
                var content = File.ReadAllText(path);
                return JsonHelper.Deserialize<ScriptConfigDefinition>(content);
            }

            string scriptPath = GetVBScriptPath();

            string filePathName = Path.Combine(scriptPath, itemName + ".vbs");
            // Used when there is no .vbs file, so the timestamp falls back to the current UTC
            // time.
            DateTime lastModifiedUTC = DateTime.UtcNow;
            if (File.Exists(filePathName))
            {
                lastModifiedUTC = File.GetLastWriteTimeUtc(filePathName);
            }

            // The panels are only read here to derive control descriptors when no descriptor file
            // exists; they are not stored in the returned definition.
            List<XamlUserPanel> xamlUserPanels = ReadOld(itemName);

            return new ScriptConfigDefinition()
            {
                ItemName = itemName,
                Enabled = ReadOldIsScriptEnabled(itemName),
                LastWriteTimeUTC = lastModifiedUTC,
                ScriptAutoSlave1N = ReadOldSlave1NExtension(itemName),
                ScriptControlDescriptors = ReadOldScriptControlDescriptorList(itemName, xamlUserPanels),
                ScriptEntityExtensions = ReadOldEntityExtension(itemName)
            };
        }

        public static List<ScriptFieldParameter> ReadScriptFieldParameters(string itemName)
        {
            ScriptConfigDefinition configDefinition = ReadScriptConfigDefinition(itemName);
            // A config without field parameters yields an empty list rather than null.
            return configDefinition.ScriptFieldParameters ?? new List<ScriptFieldParameter>();
        }
        #endregion

        #region CodeConfig
        /// <summary>
        /// Merges the incoming views into the stored list by ViewName. Views not mentioned are kept
        /// as they are. For example, with stored [A, B, C] and incoming B Modified, C Deleted and D
        /// Added, the result is [A, B', D]: B is replaced in place, C is removed and D is appended.
        /// </summary>
        public static void SaveCodeConfig(List<ViewNameEntity> viewNameList)
        {
            List<ViewNameEntity> currentList = ReadViewNameEntityList();

            //Provvedo sostituire i miei records senza eliminare tutti i listName gia utilizzati per poterli riutilizzare in seguito
            foreach (ViewNameEntity viewNameItem in viewNameList)
            {
                ViewNameEntity current = currentList.FirstOrDefault(a => a.ViewName == viewNameItem.ViewName);
                if (current != null)
                {
                    // Removing and re-inserting at the same index keeps the list order stable for
                    // replaced views.
                    int index = currentList.IndexOf(current);
                    currentList.RemoveAt(index);
                    if (viewNameItem.State != EntityState.Deleted)
                    {
                        currentList.Insert(index, viewNameItem);
                    }
                }
                else if (viewNameItem.State != EntityState.Deleted)
                {
                    currentList.Add(viewNameItem);
                }

                //Verifico se nelle chiavi .NetType non è stato compilato il campo e nel caso provo a determinarlo in automatico
                DataDB dataDB = DataDBFactory.DBCreate();
                // Only keys with an empty NetType are inferred. ToList takes a snapshot before the
                // keys are modified.
                foreach (ViewNameKeyEntity viewKey in viewNameItem.Keys.Where(a => string.IsNullOrEmpty(a.NetType)).ToList())
                {
                    // A key is inferred only if its ListName matches one of the view's list-name
                    // entities; otherwise NetType stays empty.
                    ViewListNameEntity viewListName = viewNameItem.ListNameEntities.FirstOrDefault(a => a.ListName == viewKey.ListName);
                    if (viewListName != null)
                    {
                        // Replaces a leading SELECT, in any case, with "SELECT TOP 1 ". For
                        // example, "select Id, Name from T" becomes "SELECT TOP 1 Id, Name from
                        // T". Text that doesn't start with SELECT is left unchanged.
                        string selectText = Regex.Replace(viewListName.SQL.Trim(), @"^SELECT\s+", "SELECT TOP 1 ", RegexOptions.IgnoreCase);
                        // Schema is requested without parameters; when a schema table comes back,
                        // the key's type is taken from its DataType column.
                        DataTable dtSchema = dataDB.FillSchema2(selectText, null);
                        if (dtSchema != null)
                        {
                            // GetType indexes the first filtered row. When no schema row matches
                            // the field, that indexing throws, and SaveCodeConfig stops before
                            // anything is written.
                            viewKey.NetType = GetType(dtSchema, viewKey.Field).FullName;
                        }
                        else
                        {
                            // When no schema table is returned, the query is executed instead and
                            // the column types are read from the filled DataTable. A missing
                            // column leaves NetType empty.
                            dtSchema = new DataTable();
                            dataDB.ExecuteRead(dtSchema, selectText);
                            DataColumn dc = dtSchema.Columns.OfType<DataColumn>().FirstOrDefault(a => a.ColumnName.ToLower() == viewKey.Field.ToLower());
                            if (dc != null)
                            {
                                viewKey.NetType = dc.DataType.FullName;
                            }

                        }
                    }
                }

            }
            // Clean-up runs over the whole merged list, not just the incoming views. Keys marked
            // Deleted or Detached are dropped and the remaining keys become Unchanged.
            currentList.ForEach(a => a.Keys.RemoveAll(b => b.State == EntityState.Deleted || b.State == EntityState.Detached));
            currentList.ForEach(a => a.Keys.ForEach(b => b.State = EntityState.Unchanged));

            // List-name entities marked Deleted are dropped, and every view is then marked
            // Unchanged, so the saved file holds no pending states.
            currentList.ForEach(a => a.ListNameEntities.RemoveAll(b => b.State == EntityState.Deleted));
            currentList.ForEach(a => a.State = EntityState.Unchanged);

            // The file is rewritten in full. The config cache is then cleared so readers pick up
            // the new view names.
            SaveViewNameEntityList(currentList);

            AppConfig.ClearConfigCache();
        }

        /// <summary>
        /// Filters the schema rows by ColumnName. Single quotes are doubled so the value is a valid
        /// filter literal; for example, O'Neil becomes 'O''Neil'. The RowFilter stays set on the
        /// table's DefaultView after the call.
        /// </summary>
        private static Type GetType(DataTable dtSchema, string field)
        {
            dtSchema.DefaultView.RowFilter = "ColumnName = '" + field?.Replace("'", "''") + "'";
            // Throws when no row matches, because index 0 does not exist in an empty view.
            return (Type)dtSchema.DefaultView[0]["DataType"];
        }

        /// <summary>
        /// A missing file yields an empty list, so the first SaveCodeConfig starts from nothing.
        /// </summary>
        public static List<ViewNameEntity> ReadViewNameEntityList()
        {
            string path = GetViewNameEntityFileName();
            List<ViewNameEntity> viewNameList = null;
            if (File.Exists(path))
            {
                string content = File.ReadAllText(path);
                viewNameList = JsonHelper.Deserialize<List<ViewNameEntity>>(content);
            }
            else
            {
                viewNameList = new List<ViewNameEntity>();
            }
            return viewNameList;
        }

        private static string GetViewNameEntityFileName()
        {
            // One file per tenant inside the VBScript folder, shared by all views.
            return Path.Combine(GetVBScriptPath(), "codeViewNames.js");
        }

        private static void SaveViewNameEntityList(List<ViewNameEntity> viewNameList)
        {
            // Overwrites the whole file; no backup is taken for the view names.
            File.WriteAllText(GetViewNameEntityFileName(), JsonHelper.Serialize(viewNameList));
        }
        #endregion

        #region ControlEnum

        public static void SaveControlEnum(List<EnumEntity> enumEntities)
        {
            // Delegates the enum update to ControlEnumDAL with the second argument false.
            new ControlEnumDAL().UpdateEnum(enumEntities, false);
        }
        #endregion

        #region Read records esistenti da 6.4

        /// <summary>
        /// Uses "&lt;item&gt;_ControlDescriptorList.js" when present. Otherwise the descriptor
        /// names are derived from the XAML of the given panels.
        /// </summary>
        private static List<ScriptControlDescriptor> ReadOldScriptControlDescriptorList(string itemName, List<XamlUserPanel> xamlPanels)
        {
            string fullNameController = Path.Combine(GetVBScriptPath(), itemName + "_ControlDescriptorList.js");

            //Se non esiste backCompatibility
            if (File.Exists(fullNameController))
            {
                return JsonHelper.Deserialize<List<ScriptControlDescriptor>>(File.ReadAllText(fullNameController));
            }

            return XamlFieldHelper.ReadControlDescriptorNameFromXaml(xamlPanels.Select(a => a.Xaml));
        }

        /// <summary>
        /// Reads every "&lt;item&gt;_*.xaml" file. Files whose names don't parse as order and title
        /// are skipped, and the panels are returned sorted by Order.
        /// </summary>
        private static List<XamlUserPanel> ReadOld(string itemName)
        {
            List<XamlUserPanel> panelList = new List<XamlUserPanel>();

            string[] filePathNames = Directory.GetFiles(GetVBScriptPath(), itemName + "_*.xaml");
            foreach (string file in filePathNames)
            {
                XamlUserPanel panel = ReadOldXamlUserPanelFromFile(itemName, file);
                if (panel != null)
                {
                    panelList.Add(panel);
                }
            }
            panelList = panelList.OrderBy(a => a.Order).ToList();
            return panelList;
        }

        private static XamlUserPanel ReadOldXamlUserPanelFromFile(string itemName, string filePath, bool readFileContent = true)
        {
            // For item "Orders", "Orders_2_Main" gives order 2 and title "Main". Because the title
            // group is greedy, "Orders_2_Main_Extra" gives the title "Main_Extra". Convert.ToInt32
            // throws for an order too large for an int.
            var match = Regex.Match(Path.GetFileNameWithoutExtension(filePath), itemName + "_(?<order>\\d+)_(?<title>.+)", RegexOptions.IgnoreCase);
            if (match.Success)
            {
                return new XamlUserPanel()
                {
                    Title = match.Groups["title"].Value,
                    Order = Convert.ToInt32(match.Groups["order"].Value),
                    Xaml = readFileContent ? File.ReadAllText(filePath) : null
                };
            }
            return null;
        }

        /// <summary>
        /// Returns an empty list (not null) for a disabled item or a missing
        /// "&lt;item&gt;_Config.js", unlike ReadOldSlave1NExtension, which returns null.
        /// </summary>
        private static List<ScriptEntityExtension> ReadOldEntityExtension(string itemName)
        {
            List<ScriptEntityExtension> scriptEntityExtensions = new List<ScriptEntityExtension>();

            if (ReadOldIsScriptEnabled(itemName) == false)
            {
                return scriptEntityExtensions;
            }

            //Reperisco il file EntityExtension da analizzare
            string fullNameModelEntity = Path.Combine(GetVBScriptPath(), itemName + "_Config.js");

            if (File.Exists(fullNameModelEntity))
            {
                scriptEntityExtensions = JsonHelper.Deserialize<List<ScriptEntityExtension>>(File.ReadAllText(fullNameModelEntity));
            }

            return scriptEntityExtensions;
        }

        /// <summary>
        /// Returns null when the item is disabled or "&lt;item&gt;_AutoSlaves1N.js" is missing.
        /// </summary>
        private static List<ScriptAutoSlave1NEntity> ReadOldSlave1NExtension(string itemName)
        {
            if (ReadOldIsScriptEnabled(itemName) == false)
            {
                return null;
            }

            //Reperisco il file EntityExtension da analizzare
            string fileName = Path.Combine(GetVBScriptPath(), itemName + "_AutoSlaves1N.js");

            if (File.Exists(fileName))
            {
                return JsonHelper.Deserialize<List<ScriptAutoSlave1NEntity>>(File.ReadAllText(fileName));
            }

            return null;
        }

        private static string GetOldDisabledFilePath(string itemName)
        {
            return Path.Combine(GetVBScriptPath(), itemName + ".disabled");
        }

        /// <summary>
        /// An item counts as enabled unless "&lt;item&gt;.disabled" exists. The file's content is
        /// never read.
        /// </summary>
        private static bool ReadOldIsScriptEnabled(string itemName)
        {
            string path = GetOldDisabledFilePath(itemName);
            return (File.Exists(path) == false);
        }
        #endregion

        #region Private Method

        /// <summary>
        /// Effetto la cancellazione di tutti i file relativi all'itemName indicato
        /// </summary>
        /// <param name="itemName"></param>
        private static void Delete(string itemName)
        {
            // Deletes the .vbs, the .config and only those "<item>_*" files that IsItemOwnFile
            // recognises.
            string scriptPath = GetVBScriptPath();

            string filePathName = Path.Combine(scriptPath, itemName + ".vbs");
            if (File.Exists(filePathName))
            {
                File.Delete(filePathName);
            }

            string[] filePathNames = Directory.GetFiles(scriptPath, itemName + "_*.*");

            foreach (string file in filePathNames)
            {
                // Backups (extension ending in "_bck", such as ".xaml_bck") are kept so Restore
                // can still use them. IsItemOwnFile spares files of other items that merely share
                // the prefix; for example, "Orders_Archive.vbs" survives a delete of "Orders".
                if (Path.GetExtension(file).EndsWith("_bck") == false && IsItemOwnFile(itemName, file))
                {
                    File.Delete(file);
                }
            }

            filePathName = Path.Combine(scriptPath, itemName + ".config");
            if (File.Exists(filePathName))
            {
                File.Delete(filePathName);
            }
        }

        /// <summary>
        /// Accepts exactly the file names this class writes for an item. For "Orders" it accepts
        /// "Orders_2_Main.xaml", "Orders_ControlDescriptorList.js", "Orders_Config.js" and
        /// "Orders_AutoSlaves1N.js", case-insensitively. Regex.Escape makes dots or other symbols
        /// in the item name match literally.
        /// </summary>
        private static bool IsItemOwnFile(string itemName, string filePath)
        {
            string pattern = "^" + Regex.Escape(itemName) + @"_(\d+_.+\.xaml|ControlDescriptorList\.js|Config\.js|AutoSlaves1N\.js)$";
            return Regex.IsMatch(Path.GetFileName(filePath), pattern, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Decides by timestamp, not content. When the file's last-write UTC equals
        /// lastWriteTimeUTC, the file is left alone even if the content differs. Otherwise it is
        /// deleted and, if the content is non-empty, rewritten and stamped with lastWriteTimeUTC,
        /// so a repeated call with the same timestamp does nothing. Empty content leaves no file.
        /// </summary>
        private static void UpdateFileIfDifferent(string filePath, string fileContent, DateTime lastWriteTimeUTC)
        {
            //Controllo che il file esista. Se non esiste lo creo altrimenti nel caso di differenze lo aggiorno
            if (File.Exists(filePath))
            {
                if (File.GetLastWriteTimeUtc(filePath) != lastWriteTimeUTC)
                {
                    File.Delete(filePath);

                    //Se il XamlContent è vuoto non viene creto il file
                    if (string.IsNullOrEmpty(fileContent) == false)
                    {
                        File.WriteAllText(filePath, fileContent);
                        File.SetLastWriteTimeUtc(filePath, lastWriteTimeUTC);
                    }
                }
            }
            else
            {
                //Se il XamlContent è vuoto non viene creto il file
                if (string.IsNullOrEmpty(fileContent) == false)
                {
                    File.WriteAllText(filePath, fileContent);
                    File.SetLastWriteTimeUtc(filePath, lastWriteTimeUTC);
                }
            }
        }
        #endregion

        #region MenuItems

        /// <summary>
        /// Leggo la lista dei modali aggiuntivi dalla cartella estensioni
        /// </summary>
        /// <returns></returns>
        public static List<MenuItemEntity> ReadModalItems()
        {
            // Filters the cached list to Modal items. ToList gives the caller its own list,
            // holding the same item objects.
            return ScriptMenuItems.Read().Modals.ToList();
        }

        public static IEnumerable<MenuItemEntity> ReadAllMenuItems()
        {
            // Returns the cached list itself, so callers see later changes made through Save.
            return ScriptMenuItems.Read().AllMenuItems;
        }

        /// <summary>
        /// Added items must have a name unused by any existing menu item; otherwise an error
        /// message is returned and nothing is saved. Modified and Deleted look the item up among
        /// the modals by ItemName. When it is absent, nothing changes, but the list is still saved.
        /// The instance from Read is the cached one, so Add, Remove and Copy change the cache
        /// directly.
        /// </summary>
        public static ResultEntity SaveModalItem(MenuItemEntity item)
        {
            ResultEntity resultAccept = new ResultEntity();

            ScriptMenuItems scriptMenuItems = ScriptMenuItems.Read();
            var currentMenuItems = scriptMenuItems.Modals;

            bool isDeleting = false;
            try
            {
                switch (item.State)
                {
                    case EntityState.Added:
                        // The check goes through AppConfig, so it covers every menu item the
                        // application knows, not only script modals.
                        if (AppConfig.GetMenuItem(item.ItemName) != null)
                        {
                            resultAccept.MessageList.Add(new MessageItem("Esiste già un item con nome '{0}'", -1, MessageType.Error, item.ItemName));
                            return resultAccept;
                        }
                        scriptMenuItems.Add(item);
                        break;
                    case EntityState.Modified:
                    case EntityState.Deleted:
                        MenuItemEntity oldItem = currentMenuItems.FirstOrDefault(a => a.ItemName == item.ItemName);
                        if (oldItem != null)
                        {
                            if (item.State == EntityState.Deleted)
                            {
                                scriptMenuItems.Remove(oldItem);
                                isDeleting = true;
                            }
                            else
                            {
                                // Copies the incoming values into the item held in the cached
                                // list.
                                EntityMapper.Copy(item, oldItem);
                            }
                        }
                        break;
                }
                // Reset before Save so the incoming entity is not left in an Added or Modified
                // state.
                item.State = EntityState.Unchanged;

                // The menu file is backed up before writing, so the catch block can put the
                // previous file back.
                ScriptMenuItems.Backup();
                ScriptMenuItems.Save(scriptMenuItems);

                // Clears the cached list of available modal items so the change is seen.
                AppConfig.ClearAvailableModalItemCache();

                //Effettuo il delete del js associato al menuitem appena creato
                if (isDeleting)
                {
                    // The item's files are deleted only after the menu list has been saved. They
                    // are backed up first so a later failure can restore them.
                    Backup(item.ItemName);
                    Delete(item.ItemName);
                }
            }
            catch (Exception ex)
            {
                // The null-conditional fallbacks let the diagnostics be attached even when item is
                // null.
                ex.AddInfo("ItemName", item?.ItemName ?? string.Empty);
                ex.AddInfo("State", item?.State ?? EntityState.Unchanged);

                // Copies "menuitems.js_bck" back and deletes it.
                ScriptMenuItems.Restore();

                //Effettuo il restore dei file di backup del js associato al menuitem
                Restore(item.ItemName);
                // Rethrows after both the menu file and the item's files have been restored.
                throw;
            }
            finally
            {
                // Runs on every path. After a failure Restore has already deleted the menu backup,
                // so this is then a no-op.
                ScriptMenuItems.RemoveBackup();

                //Rimuovo il js associato al menuitem se è stato eliminato
                if (isDeleting)
                {
                    // Item file backups exist only on the delete path, since only there was Backup
                    // called.
                    RemoveBackup(item.ItemName);
                }
            }

            return resultAccept;
        }


        /// <summary>
        /// A "Modules" folder under the tenant's VBScript folder, created on first use.
        /// </summary>
        private static string GetModulesVBScriptPath()
        {
            //Utilizzo la stessa path base del tenant ma genero uan subFolder per evitare conflitti con i file esistenti
            var rootPath = Path.Combine(GetVBScriptPath(), "Modules");

            //Creazione della cartella se non esiste
            SetupHelper.FolderCreate(rootPath, FolderCreateEnum.SkipIfExists);

            return rootPath;
        }

        /// <summary>
        /// Resolves "&lt;Modules&gt;\&lt;name&gt;.vbs" to a full path and returns null unless its
        /// parent folder is exactly the Modules folder, compared case-insensitively. For example,
        /// "Common" resolves inside the folder, while "..\Common" or "Sub\Common" resolve elsewhere
        /// and give null. Trailing separators are trimmed from the folder so the comparison lines
        /// up.
        /// </summary>
        private static string GetModuleFilePath(string moduleName)
        {
            string modulesPath = Path.GetFullPath(GetModulesVBScriptPath()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string filePath = Path.GetFullPath(Path.Combine(modulesPath, moduleName + ".vbs"));
            if (string.Equals(Path.GetDirectoryName(filePath), modulesPath, StringComparison.OrdinalIgnoreCase) == false)
            {
                return null;
            }
            return filePath;
        }

        public static List<ModuleVBScriptEntity> ReadModulesVBScript()
        {
            List<ModuleVBScriptEntity> result = new List<ModuleVBScriptEntity>();
            // Lists module names without the ".vbs" extension. Bodies are not loaded here, and
            // each entry is marked Unchanged.
            Directory.GetFiles(GetModulesVBScriptPath(), "*.vbs").Select(a => Path.GetFileNameWithoutExtension(a)).ToList().ForEach(a =>
            {
                result.Add(new ModuleVBScriptEntity() { Name = a, State = EntityState.Unchanged });
            });

            return result;
        }

        /// <summary>
        /// Returns an empty string for an empty name, a name that resolves outside the Modules
        /// folder, or a missing file.
        /// </summary>
        public static string ReadModulesVBScriptBody(string moduleName)
        {
            if (string.IsNullOrEmpty(moduleName))
            {
                return string.Empty;
            }

            string fileName = GetModuleFilePath(moduleName);
            if (fileName != null && File.Exists(fileName))
            {
                return File.ReadAllText(fileName);
            }

            return string.Empty;
        }

        /// <summary>
        /// A null entity returns an empty result. An empty body is rejected only for Added and
        /// Modified, so a Deleted entity needs no body. The name must resolve inside the Modules
        /// folder, and a module referenced in any item's config cannot be deleted.
        /// </summary>
        public static ResultEntity UpdateModuleVBScript(ModuleVBScriptEntity entity)
        {
            ResultEntity resultAccept = new ResultEntity();

            if (entity == null)
            {
                return resultAccept;
            }

            //Se il body è vuoto segnalo errore
            if (string.IsNullOrEmpty(entity.Body))
            {
                if (entity.State == EntityState.Added || entity.State == EntityState.Modified)
                {
                    resultAccept.MessageList.Add(new MessageItem("Il modulo {0} è privo di contenuto", -1, MessageType.Error, entity.Name));
                    return resultAccept;
                }
            }

            string fileName = null;
            try
            {
                //Reperisco la path del file
                fileName = GetModuleFilePath(entity.Name);
                if (fileName == null)
                {
                    resultAccept.MessageList.Add(new MessageItem("Il nome del modulo {0} non è valido", -1, MessageType.Error, entity.Name));
                    return resultAccept;
                }
                switch (entity.State)
                {
                    case EntityState.Added:
                    case EntityState.Modified:
                        if (File.Exists(fileName))
                        {
                            // Added and Modified both overwrite; the old file is deleted before
                            // the new body is written.
                            File.Delete(fileName);
                        }
                        File.WriteAllText(fileName, entity.Body);
                        break;
                    case EntityState.Deleted:
                        //Controllo che il file non sia utilizzato da altri moduli
                        foreach (string f in Directory.GetFiles(GetVBScriptPath(), "*.config"))
                        {
                            // Every "*.config" in the VBScript folder is checked. The first one
                            // that lists the module (case-insensitive) blocks the delete, and its
                            // item name goes into the message.
                            var config = JsonHelper.Deserialize<ScriptConfigDefinition>(File.ReadAllText(f));
                            if (config.Modules != null && config.Modules.FirstOrDefault(a => a.ToLower() == entity.Name.ToLower()) != null)
                            {
                                resultAccept.MessageList.Add(new MessageItem("Il modulo {0} non può essere cancellato perchè utilizzato in {1}", -1, MessageType.Error, entity.Name, Path.GetFileNameWithoutExtension(f)));
                                return resultAccept;
                            }
                        }

                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }
                        break;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // File access errors become a user message rather than an exception; the
                // IOException handler below does the same.
                resultAccept.MessageList.Add(new MessageItem("Non è possibile accedere al file VBScript\\Modules\\{0} sul server perchè è utilizzato da un'altra applicazione", -1, MessageType.Error, Path.GetFileName(fileName)));
                return resultAccept;
            }
            catch (IOException)
            {
                resultAccept.MessageList.Add(new MessageItem("Non è possibile accedere al file VBScript\\Modules\\{0} sul server perchè è utilizzato da un'altra applicazione", -1, MessageType.Error, Path.GetFileName(fileName)));
                return resultAccept;
            }
            catch (Exception ex)
            {
                // Any other exception is rethrown with the module name attached.
                ex.AddInfo("moduleName", entity.Name);
                throw;
            }

            return resultAccept;
        }

        #endregion

        #region Card
        /// <summary>
        /// Each Card entry is wrapped by constructing a ScriptCardMenuItemEntity from the stored
        /// item; ToList fixes the set of wrappers.
        /// </summary>
        public static List<ScriptCardMenuItemEntity> ReadScriptCardItems()
        {
            return ScriptMenuItems.Read().Cards.ToList();
        }

        /// <summary>
        /// Same flow as SaveModalItem, with validation and file generation added. The state is
        /// captured before the switch for use after the save. On Added, a config and a starter XAML
        /// panel are written, and the serialized definition is returned in Data under
        /// "ScriptEditorDefinition". On delete, the item name is returned under
        /// "RemoveScriptItemName".
        /// </summary>
        public static ResultEntity SaveScriptCardItem(ScriptCardMenuItemEntity entity)
        {
            ResultEntity resultAccept = new ResultEntity();

            ScriptMenuItems scriptMenuItems = ScriptMenuItems.Read();
            List<ScriptCardMenuItemEntity> currentMenuItems = scriptMenuItems.Cards.ToList();

            bool isDeleting = false;
            EntityState state = entity.State;
            try
            {
                switch (entity.State)
                {
                    case EntityState.Added:
                        if (AppConfig.GetMenuItem(entity.ItemName) != null)
                        {
                            resultAccept.MessageList.Add(new MessageItem("Esiste già un item con nome '{0}'", -1, MessageType.Error, entity.ItemName));
                            return resultAccept;
                        }
                        // Must run before CreateScriptEditorDefinition, because it sets
                        // IsPrimaryKeyNumeric on the entity, and that flag picks the generated
                        // control type.
                        var accept = CheckScriptCardItem(entity);
                        if (accept.MessageList.HasErrors)
                        {
                            resultAccept.MessageList.AddRange(accept.MessageList);
                            return resultAccept;
                        }

                        // The cast lets the entity be stored in the shared MenuItemEntity list.
                        scriptMenuItems.Add((MenuItemEntity)entity);
                        break;
                    case EntityState.Modified:
                    case EntityState.Deleted:
                        ScriptCardMenuItemEntity oldItem = currentMenuItems.FirstOrDefault(a => a.ItemName == entity.ItemName);

                        if (oldItem != null)
                        {
                            if (entity.State == EntityState.Deleted)
                            {
                                scriptMenuItems.Remove((MenuItemEntity)oldItem);
                                isDeleting = true;
                            }
                            else
                            {
                                // Modified items are validated again, which also refreshes
                                // IsPrimaryKeyNumeric and IsCounter before the values are copied.
                                accept = CheckScriptCardItem(entity);
                                if (accept.MessageList.HasErrors)
                                {
                                    resultAccept.MessageList.AddRange(accept.MessageList);
                                    return resultAccept;
                                }

                                EntityMapper.Copy(entity, oldItem);
                            }
                        }
                        break;
                }

                ScriptMenuItems.Backup();
                ScriptMenuItems.Save(scriptMenuItems);

                //Salvo su file i json relativi alla configurazione
                if (state == EntityState.Added)
                {
                    // No .vbs is written for cards; the generated ScriptContent is empty.
                    var se = CreateScriptEditorDefinition(entity);
                    //Eseguo il salvataggio della configurazione
                    var jsonConfig = JsonHelper.Serialize(se.Config);
                    // The new config holds the extensions and descriptors derived from the
                    // generated panel.
                    UpdateFileIfDifferent(GetScriptConfigDefinitionFilePath(se.Config.ItemName), jsonConfig, se.Config.LastWriteTimeUTC);

                    //Salvo il template xaml
                    var xaml = se.XamlUserPanels[0];
                    // Uses the same "<item>_<order>_<title>.xaml" naming as SaveScriptDefinition.
                    UpdateFileIfDifferent(Path.Combine(GetVBScriptPath(), string.Format("{0}_{1}_{2}.xaml", se.Config.ItemName, xaml.Order, xaml.Title)), xaml.Xaml, se.Config.LastWriteTimeUTC);

                    // Returns the full generated definition so the caller can open it without
                    // reading the files back.
                    resultAccept.Data.Add("ScriptEditorDefinition", JsonHelper.Serialize(se));
                }

                //Effettuo il delete del js associato al menuitem appena creato
                if (isDeleting)
                {
                    Backup(entity.ItemName);
                    Delete(entity.ItemName);

                    // Tells the caller which script item was removed.
                    resultAccept.Data.Add("RemoveScriptItemName", entity.ItemName);
                }
            }
            catch (Exception ex)
            {
                // The state captured before the switch is recorded, since entity.State may have
                // changed during the save.
                ex.AddInfo("ItemName", entity?.ItemName);
                ex.AddInfo("State", state);

                // Puts back the menu file and then the item's files, in that order, before
                // rethrowing.
                ScriptMenuItems.Restore();

                //Effettuo il restore dei file di backup del js associato al menuitem
                Restore(entity.ItemName);
                throw;
            }
            finally
            {
                // Always removes the menu backup; item backups exist only when deleting.
                ScriptMenuItems.RemoveBackup();

                //Rimuovo il js associato al menuitem se è stato eliminato
                if (isDeleting)
                {
                    RemoveBackup(entity.ItemName);
                }
            }

            return resultAccept;
        }

        /// <summary>
        /// Builds a one-panel definition whose only control is bound to the primary key. The
        /// control is ESInteger for numeric keys and ESText otherwise, and its Description,
        /// ControlDescriptorName and Field are all set to PrimaryKeyName. Entity extensions and
        /// control descriptors are derived from that XAML, so the config lists the key field. The
        /// script body is empty.
        /// </summary>
        private static ScriptEditorDefinition CreateScriptEditorDefinition(ScriptCardMenuItemEntity entity)
        {
            string controlType = entity.IsPrimaryKeyNumeric ? "ESInteger" : "ESText";
            string xamlPanelContent = @"
<Canvas 
    xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" 
    xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" 
    xmlns:d=""http://schemas.microsoft.com/expression/blend/2008"" 
    xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" 
    x:Name=""rootElement"" 
    Background=""{DynamicResource Application.Background}"" 
    HorizontalAlignment=""Stretch"" 
    VerticalAlignment=""Stretch""
    xmlns:wpfEstro=""Pellarex.EstroAF.WPF;assembly=WpfEstro""
    xmlns:Controls0=""clr-namespace:Pellarex.EstroAF.WPF;assembly=WpfEstro"">
  <" + controlType + @" Canvas.Left=""8"" Canvas.Top=""8"" Width=""200"" Description=""" + entity.PrimaryKeyName + @""" ControlDescriptorName=""" + entity.PrimaryKeyName
+ @""" Field=""" + entity.PrimaryKeyName + @""" />
</Canvas>
";

            //Creo le informazioni del ExtensionView principale ( || è il carattere di escape del separatore
            var xamlPanels = new List<XamlUserPanel>()
            {
                new XamlUserPanel()
                {
                    // The panel title is taken from "Principale" after RemoveForbiddenCharacters,
                    // so it can be used in the panel file name.
                    Title = "Principale".RemoveForbiddenCharacters(),
                    Xaml = xamlPanelContent
                }
            };
            // Derived from the generated XAML rather than written by hand, so the config matches
            // the control it contains.
            var scriptEntityExtensions = XamlFieldHelper.ReadScriptEntityExtensions(xamlPanels);
            var scriptControlDescriptors = XamlFieldHelper.ReadControlDescriptorNameFromXaml(xamlPanels.Select(a => a.Xaml));

            var sed = new ScriptEditorDefinition()
            {
                Config = new ScriptConfigDefinition()
                {
                    ItemName = entity.ItemName,
                    LastWriteTimeUTC = DateTime.UtcNow.ToIt(),
                    Enabled = true,
                },
                IsModule = false,
                XamlUserPanels = xamlPanels,
                ScriptContent = ""

            };
            // Appended to the lists of the new config.
            sed.Config.ScriptEntityExtensions.AddRange(scriptEntityExtensions);
            sed.Config.ScriptControlDescriptors.AddRange(scriptControlDescriptors);

            return sed;
        }

        /// <summary>
        /// Looks up the key column's SQL type by table name and column name through the system
        /// catalog, with both names passed as parameters. A missing table or column is an error.
        /// Integer types set IsPrimaryKeyNumeric and IsCounter to true; character types set both to
        /// false; any other type is an error. The flags are written straight onto the entity.
        /// </summary>
        private static ResultEntity CheckScriptCardItem(ScriptCardMenuItemEntity entity)
        {
            var resultAccept = new ResultEntity();

            //Controllo che la tabella e il PK esistano e reperisco le altre informazioni
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TblName", DataType.String, entity.TableName));
            parameters.Add(new DataParameter("PkName", DataType.String, entity.PrimaryKeyName));

            string pkType = db.ExecuteScalar<string>(@"
                                            select t.[name] 
                                            from [sys].[columns] c inner join [sys].[types] t on c.[system_type_id] = t.[system_type_id]	
                                            where object_name(c.[object_id]) = @TblName and c.[name] = @PkName", parameters);

            if (string.IsNullOrEmpty(pkType))
            {
                resultAccept.MessageList.Add(new MessageItem("La tabella {0} e/o la colonna {1} non esistono, verificare le informazioni inserite", -1, MessageType.Error, entity.TableName, entity.PrimaryKeyName));
                return resultAccept;
            }
            // For example, "bigint" makes the key numeric and a counter, while "nchar" makes it
            // non-numeric. The accepted set is exactly the eight cases listed.
            switch (pkType)
            {
                case "int":
                case "smallint":
                case "tinyint":
                case "bigint":
                    entity.IsPrimaryKeyNumeric = true;
                    entity.IsCounter = true;
                    break;
                case "nvarchar":
                case "varchar":
                case "char":
                case "nchar":
                    entity.IsPrimaryKeyNumeric = false;
                    entity.IsCounter = false;
                    break;
                default:
                    resultAccept.MessageList.Add(new MessageItem("La chiave primaria deve essere di tipo intero (int, smallint) o stringa (char, varchar)", -1, MessageType.Error));
                    return resultAccept;
            }

            // When a parent is given, it must be an existing menu item of type Folder.
            if (string.IsNullOrEmpty(entity.Parent) == false)
            {
                MenuItemConfig parentMenuItem = AppConfig.GetMenuItem(entity.Parent);
                if (parentMenuItem == null || parentMenuItem.Type != ItemType.Folder)
                {
                    // Validation does not stop here; the error is returned together with anything
                    // gathered earlier.
                    resultAccept.MessageList.Add(new MessageItem("La cartella padre indicata ({0}) non esiste", -1, MessageType.Error, entity.Parent));
                }
            }
            return resultAccept;
        }


        #endregion

        #region Report
        /// <summary>
        /// Report entries are wrapped the same way as cards and copied to a list.
        /// </summary>
        public static List<ScriptReportMenuItemEntity> ReadScriptReportItems()
        {
            return ScriptMenuItems.Read().Reports.ToList();
        }

        /// <summary>
        /// Same flow as SaveScriptCardItem. ReportFile is cut down to its file name (for example
        /// "C:\temp\sales.rpt" becomes "sales.rpt") before the item is stored. Added items also get
        /// a template .vbs. For Added or Modified, a report whose name is set and whose content is
        /// not null is written to the report folder.
        /// </summary>
        public static ResultEntity SaveScriptReportItem(ScriptReportMenuItemEntity entity)
        {
            ResultEntity resultAccept = new ResultEntity();

            ScriptMenuItems scriptMenuItems = ScriptMenuItems.Read();
            var currentMenuItems = scriptMenuItems.Reports.ToList();

            bool isDeleting = false;
            EntityState state = entity.State;

            try
            {
                switch (entity.State)
                {
                    case EntityState.Added:
                        if (AppConfig.GetMenuItem(entity.ItemName) != null)
                        {
                            resultAccept.MessageList.Add(new MessageItem("Esiste già un item con nome '{0}'", -1, MessageType.Error, entity.ItemName));
                            return resultAccept;
                        }

                        // Validation runs before the path is stripped, so it sees ReportFile as
                        // supplied.
                        var accept = CheckScriptReportItem(entity);
                        if (accept.MessageList.HasErrors)
                        {
                            resultAccept.MessageList.AddRange(accept.MessageList);
                            return resultAccept;
                        }

                        //Ricalcolo il nome del report puliandolo dalle informazioni di path
                        entity.ReportFile = Path.GetFileName(entity.ReportFile);

                        // The cast lets the report entity be stored in the shared MenuItemEntity
                        // list.
                        scriptMenuItems.Add((MenuItemEntity)entity);
                        break;
                    case EntityState.Modified:
                    case EntityState.Deleted:
                        ScriptReportMenuItemEntity oldItem = currentMenuItems.FirstOrDefault(a => a.ItemName == entity.ItemName);

                        if (oldItem != null)
                        {
                            if (entity.State == EntityState.Deleted)
                            {
                                scriptMenuItems.Remove((MenuItemEntity)oldItem);
                                isDeleting = true;
                            }
                            else
                            {
                                accept = CheckScriptReportItem(entity);
                                if (accept.MessageList.HasErrors)
                                {
                                    resultAccept.MessageList.AddRange(accept.MessageList);
                                    return resultAccept;
                                }

                                //Ricalcolo il nome del report puliandolo dalle informazioni di path
                                entity.ReportFile = Path.GetFileName(entity.ReportFile);

                                // Copies the validated values, including the stripped file name,
                                // into the stored item.
                                EntityMapper.Copy(entity, oldItem);
                            }
                        }
                        break;
                }

                ScriptMenuItems.Backup();
                ScriptMenuItems.Save(scriptMenuItems);
                if (state == EntityState.Added)
                {
                    //Salvo su file tutte le info necessarie
                    var se = CreateScriptEditorDefinition(entity);
                    // Unlike cards, reports get a script file, because their template body is not
                    // empty.
                    UpdateFileIfDifferent(Path.Combine(GetVBScriptPath(), entity.ItemName + ".vbs"), se.ScriptContent, se.Config.LastWriteTimeUTC);
                    //Eseguo il salvataggio della configurazione
                    var jsonConfig = JsonHelper.Serialize(se.Config);
                    UpdateFileIfDifferent(GetScriptConfigDefinitionFilePath(se.Config.ItemName), jsonConfig, se.Config.LastWriteTimeUTC);
                    //Salvo il template xaml
                    var xaml = se.XamlUserPanels[0];
                    UpdateFileIfDifferent(Path.Combine(GetVBScriptPath(), string.Format("{0}_{1}_{2}.xaml", se.Config.ItemName, xaml.Order, xaml.Title)), xaml.Xaml, se.Config.LastWriteTimeUTC);

                    resultAccept.Data.Add("ScriptEditorDefinition", JsonHelper.Serialize(se));
                }
                //Salvo sulla cartella extension RptUser il file da utilizzare
                if (state == EntityState.Added || state == EntityState.Modified)
                {
                    if (string.IsNullOrEmpty(entity.ReportFile) == false && entity.ReportFileContent != null)
                    {
                        // By this point ReportFile holds only a file name, which SaveReportFile
                        // compares against the full target path.
                        SaveReportFile(entity);
                    }
                }

                //Effettuo il delete del js associato al menuitem appena creato
                if (isDeleting)
                {
                    Backup(entity.ItemName);
                    Delete(entity.ItemName);

                    resultAccept.Data.Add("RemoveScriptItemName", entity.ItemName);
                }
            }
            catch (Exception ex)
            {
                ex.AddInfo("ItemName", entity?.ItemName);
                ex.AddInfo("State", state);

                ScriptMenuItems.Restore();

                //Effettuo il restore dei file di backup del js associato al menuitem
                Restore(entity.ItemName);
                throw;
            }
            finally
            {
                ScriptMenuItems.RemoveBackup();

                //Rimuovo il js associato al menuitem se è stato eliminato
                if (isDeleting)
                {
                    RemoveBackup(entity.ItemName);
                }
            }

            return resultAccept;
        }

        /// <summary>
        /// Writes the uploaded report bytes into "xRptUser" for the DE viewer, or "RptUser"
        /// otherwise, under the tenant's extension path. For example, "sales.rpt" with the DE
        /// viewer goes to "&lt;tenant path&gt;\xRptUser\sales.rpt". It returns early when
        /// ReportFile already equals that full path. Null or empty bytes write nothing, and an
        /// existing file is deleted before the new bytes are written.
        /// </summary>
        private static void SaveReportFile(ScriptReportMenuItemEntity entity)
        {
            //Ottengo la path dove salvare i file. se è xrpt lo salvo nella cartella xRptUser
            string folderName = entity.ViewerType == ReportViewerType.DE ? "xRptUser" : "RptUser";
            var rootPath = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), folderName);
            string filePath = Path.Combine(rootPath, Path.GetFileName(entity.ReportFile));
            //Verifico se il file passato sia uguale a quello che dovrebbe essere salvato nel caso il file sia stato già presente. In questo caso non devo fare nulla
            if (filePath == entity.ReportFile)
            {
                return;
            }

            if (entity.ReportFileContent != null && entity.ReportFileContent.Bytes != null && entity.ReportFileContent.Bytes.Length > 0)
            {
                //Creazione della cartella se non esiste
                if (Directory.Exists(rootPath) == false)
                {
                    Directory.CreateDirectory(rootPath);
                }

                //Se il file esiste viene cancellato
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                entity.ReportFileContent.BytesToFile(filePath);
            }
        }

        /// <summary>
        /// Builds a report definition with one panel holding a report filter control, plus a
        /// VBScript template of empty handlers for the caller to fill in. Unlike the card version,
        /// it derives no entity extensions or control descriptors.
        /// </summary>
        private static ScriptEditorDefinition CreateScriptEditorDefinition(ScriptReportMenuItemEntity entity)
        {
            string reportFile = Path.GetFileName(entity.ReportFile);

            string xamlPanelContent = @"
<Canvas 
    xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" 
    xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" 
    xmlns:d=""http://schemas.microsoft.com/expression/blend/2008"" 
    xmlns:mc=""http://schemas.openxmlformats.org/markup-compatibility/2006"" 
    x:Name=""rootElement"" 
    Background=""{DynamicResource Application.Background}"" 
    HorizontalAlignment=""Stretch"" 
    VerticalAlignment=""Stretch""
    xmlns:wpfEstro=""Pellarex.EstroAF.WPF;assembly=WpfEstro""
    xmlns:Controls0=""clr-namespace:Pellarex.EstroAF.WPF;assembly=WpfEstro""
    xmlns:Controls1=""clr-namespace:Pellarex.EstroAF.WPF.Designer;assembly=WpfEstro"">
    <Controls1:DesignerReportFilters Canvas.Left=""10"" Canvas.Bottom=""10"" />
</Canvas>
";

            // Quotes are doubled inside the verbatim string, so the generated script contains
            // single double-quote characters.
            string vbScriptContent = @"
Option Explicit

Sub OnDataLoaded(Entity)

End Sub

Sub FetchReportFeatures(reportItem, Entity)  
    ' Definire qui la richiesta limiti dei limiti non definiti in automatico. 
    ' Vedere il paragrafo ""Personalizzazione di un report"" e ""Creazione report automatico"" della Guida rapida per esempi
End Sub

Function FetchReportName(reportFileName, Entity)
    ' Se diverso da quello dei default, ritornare in FetchReportName il path del report da utilizzare
    ' il report da utilizzare deve essere nella cartella Extensions\\RptUser 
    ' FetchReportName = ""report da utilizzare""
    Exit Function
End Function

Sub AllowAction(action, Entity, allowObject)
   If (action = ""azione"") Then
        allowObject.Enable = true
   End If
End Sub

Sub BeforeAction(action, Entity, MessageList)

End Sub

Sub AfterAction(action, Entity)

End Sub
";

            //Creo le informazioni del ExtensionView principale ( || è il carattere di escape del separatore
            var xamlPanels = new List<XamlUserPanel>()
            {
                new XamlUserPanel()
                {
                    // Same title rule as the card template, so both generate the same panel file
                    // name pattern.
                    Title = "Principale".RemoveForbiddenCharacters(),
                    Xaml = xamlPanelContent
                }
            };

            // The timestamp here is later used by UpdateFileIfDifferent for all three generated
            // files.
            var sed = new ScriptEditorDefinition()
            {
                Config = new ScriptConfigDefinition()
                {
                    ItemName = entity.ItemName,
                    LastWriteTimeUTC = DateTime.UtcNow.ToIt(),
                    Enabled = true,
                },
                IsModule = false,
                XamlUserPanels = xamlPanels,
                ScriptContent = vbScriptContent

            };

            return sed;
        }

        /// <summary>
        /// Collects messages without stopping at the first. The two report-file messages are
        /// created without an explicit MessageType, unlike the parent-folder check, which marks its
        /// message as an Error.
        /// </summary>
        private static ResultEntity CheckScriptReportItem(ScriptReportMenuItemEntity entity)
        {
            var resultAccept = new ResultEntity();

            if (string.IsNullOrEmpty(entity.ReportFile))
            {
                resultAccept.MessageList.Add(new MessageItem("Definire il file .rpt da utilizzare", -1));
            }

            // Only a content object carrying zero bytes triggers this; a null content object skips
            // the check.
            if (entity.ReportFileContent != null && entity.ReportFileContent.Bytes.Length == 0)
            {
                resultAccept.MessageList.Add(new MessageItem("Definire il contenuto del file .rpt da utilizzare", -1));
            }
            if (string.IsNullOrEmpty(entity.Parent) == false)
            {
                MenuItemConfig parentMenuItem = AppConfig.GetMenuItem(entity.Parent);
                if (parentMenuItem == null || parentMenuItem.Type != ItemType.Folder)
                {
                    resultAccept.MessageList.Add(new MessageItem("La cartella padre indicata ({0}) non esiste", -1, MessageType.Error, entity.Parent));
                }
            }
            return resultAccept;
        }

        /// <summary>
        /// Fills in DataType for each field parameter from the database and reports problems
        /// through the supplied message list; it returns the same list instance it was given.
        /// Parameters are grouped by lowercased table name, and each group is resolved to a real
        /// user table or view. Missing columns are collected per table into one message. For
        /// example, fields "Id" and "Nme" on "orders" give Id its type and report only "Nme".
        /// </summary>
        public static List<ScriptFieldParameter> CheckScriptFieldParameters(List<ScriptFieldParameter> scriptFieldParameters, MessageList messages)
        {
            //Reperisco i datatype dei campi dalla bse dati indicata
            DataDB db = DataDBFactory.DBCreate();

            // Grouping by the lowercased name means "Orders" and "orders" are resolved once, in a
            // single query.
            var tableGroup = scriptFieldParameters.GroupBy(a => a.TableName.ToLower());
            foreach (var tblGroup in tableGroup)
            {
                //Reperisco la tabella effettiva
                string realTableName = db.ExecuteScalar<string>(@"select name from sys.objects where [name] like @TableName and [type] in ('U', 'V')",
                                                                new DataParameter("TableName", DataType.String, tblGroup.Key));
                // When no table or view matches, the whole group is reported once and skipped, so
                // none of its fields get a DataType.
                if (string.IsNullOrEmpty(realTableName))
                {
                    messages.Add(new MessageItem("Non esiste alcuna tabella o vista con nome '{0}'", -1, MessageType.Error, tblGroup.Key));
                    continue;
                }

                List<DataColumn> schemeColumns = db.GetSchemaColumns(realTableName);

                List<string> noColumnDefined = new List<string>();
                foreach (var field in tblGroup)
                {
                    // Column names are matched without regard to case; unmatched fields keep their
                    // previous DataType.
                    DataColumn dataColumn = schemeColumns.FirstOrDefault(a => a.ColumnName.ToLower() == field.FieldName.ToLower());
                    if (dataColumn == null)
                    {
                        noColumnDefined.Add(field.FieldName);
                        continue;
                    }

                    field.DataType = DBHelper.GetDbColumnType(dataColumn.DataType);
                }

                if (noColumnDefined.Count > 0)
                {
                    messages.Add(new MessageItem("Nella tabella o vista '{0}' non esistono i seguenti campi: {1}", -1, MessageType.Error, realTableName, string.Join(", ", noColumnDefined.ToArray())));
                }
            }
            return scriptFieldParameters;
        }
        #endregion


        #region private classes
        /// <summary>
        /// Holds one deserialized "menuitems.js" list per tenant in a static cache keyed by
        /// IdTenant. Read returns the cached instance itself, so Add, Remove and EntityMapper.Copy
        /// on its items change the cache before anything is written. Save writes the file and makes
        /// the given instance the tenant's cache entry. Instances only come from
        /// ReadScriptMenuItems, because the constructor is private.
        /// </summary>
        private class ScriptMenuItems
        {
            /// <summary>
            /// The stored items; Save replaces the field when items marked Deleted are dropped.
            /// </summary>
            List<MenuItemEntity> mMenuItems = new List<MenuItemEntity>();

            /// <summary>
            /// Created lazily, under mSyncObject, by either Read or Save.
            /// </summary>
            private static ConcurrentDictionary<int, ScriptMenuItems> mCacheScriptMenuItems = null;
            private static object mSyncObject = new object();

            private ScriptMenuItems()
            {
            }

            public IEnumerable<MenuItemEntity> AllMenuItems => mMenuItems;

            /// <summary>
            /// The fallback yields an empty sequence if the list is null.
            /// </summary>
            public IEnumerable<MenuItemEntity> Modals => (AllMenuItems ?? new List<MenuItemEntity>()).Where(a => a.ItemType == ItemType.Modal);
            /// <summary>
            /// A new wrapper is built for each item every time Cards or Reports is enumerated,
            /// which is why callers take a ToList snapshot.
            /// </summary>
            public IEnumerable<ScriptCardMenuItemEntity> Cards => (AllMenuItems ?? new List<MenuItemEntity>()).Where(a => a.ItemType == ItemType.Card).Select(a => new ScriptCardMenuItemEntity(a));
            public IEnumerable<ScriptReportMenuItemEntity> Reports => (AllMenuItems ?? new List<MenuItemEntity>()).Where(a => a.ItemType == ItemType.Report).Select(a => new ScriptReportMenuItemEntity(a));

            private static string GetMenuItemsFileName()
            {
                // One menu file per tenant inside the VBScript folder.
                return Path.Combine(GetVBScriptPath(), "menuitems.js");
            }

            /// <summary>
            /// The lock makes sure a tenant's file is loaded and stored only once, even when
            /// several threads ask at the same time. The final lookup runs outside the lock, which
            /// the concurrent dictionary allows.
            /// </summary>
            public static ScriptMenuItems Read()
            {
                lock (mSyncObject)
                {
                    if (mCacheScriptMenuItems == null)
                    {
                        mCacheScriptMenuItems = new ConcurrentDictionary<int, ScriptMenuItems>();
                    }

                    if (mCacheScriptMenuItems.ContainsKey(UserContextCore.Current.IdTenant) == false)
                    {
                        var entry = ReadScriptMenuItems();
                        mCacheScriptMenuItems[UserContextCore.Current.IdTenant] = entry;
                    }
                }

                return mCacheScriptMenuItems[UserContextCore.Current.IdTenant];
            }

            /// <summary>
            /// A missing file gives an instance with an empty list.
            /// </summary>
            private static ScriptMenuItems ReadScriptMenuItems()
            {
                ScriptMenuItems customItems = new ScriptMenuItems();
                string filePath = GetMenuItemsFileName();
                if (File.Exists(filePath))
                {
                    var content = File.ReadAllText(filePath);
                    customItems.mMenuItems = JsonHelper.Deserialize<List<MenuItemEntity>>(content);
                }
                return customItems;
            }

            /// <summary>
            /// Writes the full list first. After the write, Added and Modified items are marked
            /// Unchanged, and items still marked Deleted are dropped from the in-memory list. The
            /// instance then becomes the tenant's cache entry, and the application config cache is
            /// cleared.
            /// </summary>
            public static void Save(ScriptMenuItems customItems)
            {
                File.WriteAllText(GetMenuItemsFileName(), JsonHelper.Serialize(customItems.mMenuItems));
                customItems.AllMenuItems.Where(a => a.State == EntityState.Added || a.State == EntityState.Modified).ToList().ForEach(a => a.State = EntityState.Unchanged);
                if (customItems.AllMenuItems.Any(a => a.State == EntityState.Deleted))
                {
                    customItems.mMenuItems = customItems.AllMenuItems.Where(a => a.State != EntityState.Deleted).ToList();
                }

                //Forzo il refresh della cache delle info dei menu
                lock (mSyncObject)
                {
                    if (mCacheScriptMenuItems == null)
                    {
                        mCacheScriptMenuItems = new ConcurrentDictionary<int, ScriptMenuItems>();
                    }
                    // Replacing the entry keeps later Read calls from returning a stale instance.
                    mCacheScriptMenuItems[UserContextCore.Current.IdTenant] = customItems;
                }

                AppConfig.ClearConfigCache();
            }

            /// <summary>
            /// Overwrites any earlier "menuitems.js_bck"; does nothing when there is no menu file
            /// yet.
            /// </summary>
            public static void Backup()
            {
                string filePath = GetMenuItemsFileName();

                if (File.Exists(filePath))
                {
                    File.Copy(filePath, filePath + "_bck", true);
                }
            }

            /// <summary>
            /// Copies the backup over the menu file and deletes it; when there is no backup,
            /// nothing happens. The in-memory cache is not reloaded here.
            /// </summary>
            public static void Restore()
            {
                string filePath = GetMenuItemsFileName();

                string filePathLogical = filePath + "_bck";
                if (File.Exists(filePathLogical))
                {
                    File.Copy(filePathLogical, filePath, true);
                    File.Delete(filePathLogical);
                }
            }

            /// <summary>
            /// Safe to call when Restore has already consumed the backup.
            /// </summary>
            public static void RemoveBackup()
            {
                string filePath = GetMenuItemsFileName() + "_bck";
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }

            /// <summary>
            /// No duplicate check is made here; callers check the name through AppConfig before
            /// adding.
            /// </summary>
            public void Add<T>(T item) where T : MenuItemEntity
            {
                mMenuItems.Add(item);
            }

            public void Remove<T>(T item) where T : MenuItemEntity
            {
                // List.Remove drops the first element equal to item and does nothing when none is
                // found.
                mMenuItems.Remove(item);
            }

        }
        #endregion

    }
}
