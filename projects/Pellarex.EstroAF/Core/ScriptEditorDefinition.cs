/*
 * Stores and loads the client-side files behind a script editor item: a .vbs script, numbered XAML
 * panel files, a JSON .config, an optional .disabled marker and shared module scripts, all kept in
 * a VBScript folder chosen per tenant. ScriptEditorDefinition's static methods find that folder
 * through GetVBSFolderClientPath and then read or write files named after the item. When no
 * .config file exists, the config is rebuilt from older side files or, failing those, by scanning
 * the panel XAML with XamlFieldHelper. Writes go through UpdateFileIfDifferent, which treats a
 * file's last-write time as its version stamp, so callers must pass the config's LastWriteTimeUTC
 * the same way every time. The remaining classes are serializable data carriers for this content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// Serializable bundle of what the editor shows for one item: script text, XAML panels and
	/// config. Static members map it to and from files in the VBScript folder.
	/// </summary>
	[DataContract()]
	public class ScriptEditorDefinition
	{
		[DataMember()]
		public string ScriptContent { get; set; }

		[DataMember()]
		public List<XamlUserPanel> XamlUserPanels { get; set; }

		[DataMember()]
		public ScriptConfigDefinition Config { get; set; }

		[DataMember()]
		public bool IsModule { get; set; }

		/// <summary>
		/// Kept on the client, not sent to the server: false when the editor has nothing new to
		/// save, so the save is skipped.
		/// </summary>
		public bool ItemChanged { get; set; } = true;

		/// <summary>
		/// Starts with an empty panel list and a default config, so callers can add to them without
		/// null checks.
		/// </summary>
		public ScriptEditorDefinition()
		{
			XamlUserPanels = new List<XamlUserPanel>();
			Config = new ScriptConfigDefinition();
		}

		/// <summary>
		/// Panels are read first and then the config. On a legacy item, ReadConfigDefinitionFile
		/// reads the panels again to derive its lists. ScriptContent stays null when no .vbs file
		/// exists.
		/// </summary>
		public static ScriptEditorDefinition LoadFromClient(string itemName)
		{
			var xamlPanels = GetXamlUserPanels(itemName);
			var config = ReadConfigDefinitionFile(itemName);

			return new ScriptEditorDefinition()
			{
				Config = config,
				ScriptContent = GetScript(itemName),
				XamlUserPanels = xamlPanels
			};
		}

		/// <summary>
		/// The script file takes the config timestamp as its write time, so a later save with the
		/// same stamp leaves the file alone. The .disabled marker is then rebuilt to match
		/// Config.Enabled.
		/// </summary>
		public static void SaveScriptOnClient(ScriptEditorDefinition userDefinition)
		{
			UpdateFileIfDifferent(Path.Combine(GetVBSFolderClientPath(), userDefinition.Config.ItemName + ".vbs"),
				userDefinition.ScriptContent, userDefinition.Config.LastWriteTimeUTC);

			CreateDisabledFileIfNotEnabled(userDefinition.Config.ItemName, userDefinition.Config.Enabled,
				userDefinition.Config.LastWriteTimeUTC);
		}

		public static void SaveOnClient(ScriptEditorDefinition userDefinition)
		{
			// On a server installation nothing is written here.
			if (EnvironmentHelper.IsOnServerInstallation())
			{
				return;
			}

			var vbScriptFolderFilePath = GetVBSFolderClientPath();

			// Panel files follow the pattern item_order_title.xaml. The search here finds only the
			// files that already exist before the sync.
			var panelFileList = Directory.GetFiles(vbScriptFolderFilePath, userDefinition.Config.ItemName + "_*.xaml");

			// With no panels the threshold stays at int.MinValue, and every existing panel file of
			// the item is deleted below.
			var newMaxOrder = int.MinValue;
			if (userDefinition.XamlUserPanels.Count > 0)
			{
				newMaxOrder = userDefinition.XamlUserPanels.Max(a => a.Order);
			}

			foreach (var panelFile in panelFileList)
			{
				// Only the name is parsed here (readFileContent false), since matching needs just
				// Order and Title. A file whose name does not fit the pattern is left on disk.
				var panel = GetXamlUserPanelFromFile(userDefinition.Config.ItemName, panelFile, false);
				if (panel == null)
				{
					continue;
				}

				// Existing files whose order and title match no new panel are removed. The loop
				// below then writes all new panels under their current order and title.
				if (!userDefinition.XamlUserPanels.Any(a => a.Order == panel.Order && string.Equals(a.Title, panel.Title, StringComparison.OrdinalIgnoreCase)))
				{
					File.Delete(panelFile);
				}
			}

			foreach (var panel in userDefinition.XamlUserPanels)
			{
				// Example: item "Invoice", Order 2, Title "Notes" gives Invoice_2_Notes.xaml. A
				// file that already carries the config's timestamp is not rewritten.
				UpdateFileIfDifferent(Path.Combine(vbScriptFolderFilePath, string.Format("{0}_{1}_{2}.xaml", userDefinition.Config.ItemName, panel.Order, panel.Title)),
				panel.Xaml, userDefinition.Config.LastWriteTimeUTC
				);
			}

			// The config is saved last, so its timestamp is the one the panel files were stamped
			// with.
			SaveConfigDefinitionFile(userDefinition.Config);
		}

		/// <summary>
		/// Only the .vbs, the panel .xaml files and the .config are removed. The .disabled marker,
		/// the module files and the older .js side files are not touched.
		/// </summary>
		public static void DeleteOnClient(string itemName)
		{
			var vbScriptFolderFilePath = GetVBSFolderClientPath();

			var script = Path.Combine(vbScriptFolderFilePath, itemName + ".vbs");
			if (File.Exists(script))
			{
				File.Delete(script);
			}

			var panelFileList = Directory.GetFiles(vbScriptFolderFilePath, itemName + "_*.xaml");
			foreach (var panelFile in panelFileList)
			{
				File.Delete(panelFile);
			}

			var configFile = GetConfigFilePath(itemName);
			if (File.Exists(configFile))
			{
				File.Delete(configFile);
			}

		}

		/// <summary>
		/// Example: on a client with tenant 5 the result is &lt;GetPath(1)&gt;\VBScript\5, and
		/// tenant 1 (or no user context) uses &lt;GetPath(1)&gt;\VBScript itself. On a server
		/// installation the path is replaced completely by the tenant's own extension path plus
		/// VBScript.
		/// </summary>
		public static string GetVBSFolderClientPath()
		{
			var path = Path.Combine(ExtensionPathHelper.GetPath(1), "VBScript");

			var userContext = UserContextCore.Current;
			if (userContext != null && userContext.IdTenant != 1)
			{
				path = Path.Combine(path, userContext.IdTenant.ToString());
			}

			if (EnvironmentHelper.IsOnServerInstallation())
			{
				// This line reads UserContextCore.Current directly, without the null check used
				// above.
				path = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "VBScript");
			}

			// The folder is created on each call, so every caller can list or write files in it
			// without checking first.
			SetupHelper.FolderCreate(path);


			return path;
		}

		/// <summary>
		/// A folder can be passed in to skip resolving it again. Without one, the current tenant's
		/// folder is used.
		/// </summary>
		static string GetConfigFilePath(string itemName, string vbScriptFolderPath = null)
		{
			var folderPath = vbScriptFolderPath ?? GetVBSFolderClientPath();

			return Path.Combine(folderPath, $"{itemName}.config");
		}

		/// <summary>
		/// A JSON .config takes priority. Without one, the config is put together from the older
		/// per-item files, with the timestamp taken from the .vbs file or, if that is missing too,
		/// from the current UTC time.
		/// </summary>
		static ScriptConfigDefinition ReadConfigDefinitionFile(string itemName)
		{
			ScriptConfigDefinition ret = null;

			var path = GetConfigFilePath(itemName);

			if (File.Exists(path))
			{
				ret = JsonHelper.Deserialize<ScriptConfigDefinition>(File.ReadAllText(path));
			}
			else
			{
				//Vecchi file di configurazione
				var lastWriteTimeUTC = DateTime.UtcNow;

				var file = Path.Combine(GetVBSFolderClientPath(), $"{itemName}.vbs");
				if (File.Exists(file))
				{
					lastWriteTimeUTC = File.GetLastWriteTimeUtc(file);
				}

				var xamlPanels = GetXamlUserPanels(itemName);

				ret = new ScriptConfigDefinition
				{
					ItemName = itemName,
					Enabled = ReadOldIsEnabledFor(itemName),
					LastWriteTimeUTC = lastWriteTimeUTC,
					ScriptEntityExtensions = ReadOldScriptEntityExtension(itemName, xamlPanels),
					ScriptAutoSlave1N = ReadOldScriptAutoSlave1N(itemName),
					ScriptControlDescriptors = ReadOldScriptControlDescriptorList(itemName, xamlPanels)
				};
			}

			return ret;
		}

		/// <summary>
		/// Older entity extensions come from item_Config.js when it exists. Otherwise they are
		/// derived from the Field attributes in the panel XAML.
		/// </summary>
		static List<ScriptEntityExtension> ReadOldScriptEntityExtension(string itemName, List<XamlUserPanel> xamlPanels)
		{
			var path = Path.Combine(GetVBSFolderClientPath(), $"{itemName}_Config.js");

			if (File.Exists(path))
			{
				return JsonHelper.Deserialize<List<ScriptEntityExtension>>(File.ReadAllText(path));
			}
			else
			{
				return XamlFieldHelper.ReadScriptEntityExtensions(xamlPanels);
			}
		}

		static string GetScript(string itemName)
		{
			var mFileScriptPath = Path.Combine(GetVBSFolderClientPath(), itemName + ".vbs");
			if (File.Exists(mFileScriptPath))
			{
				return File.ReadAllText(mFileScriptPath);
			}

			return null;
		}

		/// <summary>
		/// The result is sorted by Order. Files whose names don't parse are skipped.
		/// </summary>
		static List<XamlUserPanel> GetXamlUserPanels(string itemName)
		{
			var vbScriptFolderFilePath = GetVBSFolderClientPath();

			var ret = new List<XamlUserPanel>();

			var panelFileList = Directory.GetFiles(vbScriptFolderFilePath, $"{itemName}_*.xaml");
			foreach (var panelFile in panelFileList)
			{
				var panel = GetXamlUserPanelFromFile(itemName, panelFile);
				if (panel != null)
				{
					ret.Add(panel);
				}
			}

			ret = ret.OrderBy(a => a.Order).ToList();

			return ret;
		}

		/// <summary>
		/// Example: "Invoice_2_Details" gives Order 2 and Title "Details". For "Invoice_2_A_B" the
		/// greedy title group gives "A_B". A digit run too large for int makes Convert.ToInt32
		/// throw.
		/// </summary>
		static XamlUserPanel GetXamlUserPanelFromFile(string itemName, string filePath, bool readFileContent = true)
		{
			var re = new Regex(itemName + "_(?<order>\\d+)_(?<title>.+)", RegexOptions.IgnoreCase);
			var fileMatch = re.Match(Path.GetFileNameWithoutExtension(filePath));
			if (fileMatch.Success)
			{
				return new XamlUserPanel
				{
					Title = fileMatch.Groups["title"].Value ,
					Order = Convert.ToInt32(fileMatch.Groups["order"].Value),
					Xaml = readFileContent ? File.ReadAllText(filePath) : null

				};
			}

			return null;
		}

		static List<ScriptAutoSlave1NEntity> ReadOldScriptAutoSlave1N(string itemName)
		{
			var vbScriptPath = GetVBSFolderClientPath();
			return GetScriptAutoSlave1NCore(itemName, vbScriptPath);
		}

		/// <summary>
		/// A .config file takes priority over item_AutoSlaves1N.js. With neither present, an empty
		/// list is returned, so the merge below always has a list to work on.
		/// </summary>
		static List<ScriptAutoSlave1NEntity> GetScriptAutoSlave1NCore(string itemName, string vbScriptPath)
		{
			if (File.Exists(GetConfigFilePath(itemName, vbScriptPath)))
			{
				return ReadConfigDefinitionFile(itemName).ScriptAutoSlave1N;
			}

			var autoSlave1NFile = Path.Combine(vbScriptPath, $"{itemName}_AutoSlaves1N.js");
			if (File.Exists(autoSlave1NFile))
			{
				return JsonHelper.Deserialize<List<ScriptAutoSlave1NEntity>>(File.ReadAllText(autoSlave1NFile));
			}
			else
			{
				return new List<ScriptAutoSlave1NEntity>();
			}
		}

		/// <summary>
		/// Reads the whole current config (JSON or rebuilt from older files), replaces only its
		/// auto-slave list and timestamp, and writes it back through SaveConfigDefinitionFile.
		/// </summary>
		static void SaveAutoSlave1NCore(string itemName, string vbScriptPath, List<ScriptAutoSlave1NEntity> slaveConfig, DateTime lastWriteTimeUTC)
		{
			GetConfigFilePath(itemName, vbScriptPath);

			var cfg = ReadConfigDefinitionFile(itemName);
			cfg.ScriptAutoSlave1N = slaveConfig;
			cfg.LastWriteTimeUTC = lastWriteTimeUTC;
			SaveConfigDefinitionFile(cfg);
		}

		/// <summary>
		/// Merges incoming changes into the saved list, matching on TableName case-insensitively.
		/// Items in any state other than Added, Modified or Deleted are ignored.
		/// </summary>
		public static void SaveScriptAutoSlave1N(string itemName, List<ScriptAutoSlave1NEntity> slaveConfigList, DateTime lastWriteTimeUTC)
		{
			var vbScriptPath = GetVBSFolderClientPath();
			var savedSlaveConfigList = GetScriptAutoSlave1NCore(itemName, vbScriptPath);

			foreach (var slaveConfigItem in slaveConfigList)
			{
				var savedSlaveConfigItem = savedSlaveConfigList.FirstOrDefault(a => a.TableName.ToLower() == slaveConfigItem.TableName.ToLower());

				switch (slaveConfigItem.State)
				{
					// Added and Modified both remove the saved entry with the same table, append
					// the new one at the end and mark it Unchanged. Saving the same change twice
					// therefore leaves one entry.
					case EntityState.Added:
						if (savedSlaveConfigItem != null)
						{
							savedSlaveConfigList.Remove(savedSlaveConfigItem);
						}
						savedSlaveConfigList.Add(slaveConfigItem);
						slaveConfigItem.State = EntityState.Unchanged;
						break;
					case EntityState.Modified:
						if (savedSlaveConfigItem != null)
						{
							savedSlaveConfigList.Remove(savedSlaveConfigItem);
						}
						savedSlaveConfigList.Add(slaveConfigItem);
						slaveConfigItem.State = EntityState.Unchanged;
						break;
					case EntityState.Deleted:
						// An item marked Deleted is removed by its saved match. Its own State is
						// not reset.
						savedSlaveConfigList.Remove(savedSlaveConfigItem);
						break;
				}
			}

			SaveAutoSlave1NCore(itemName, vbScriptPath, savedSlaveConfigList, lastWriteTimeUTC);

		}

		/// <summary>
		/// Single-item overload that wraps the item in a one-element list.
		/// </summary>
		public static void SaveScriptAutoSlave1N(string itemName, ScriptAutoSlave1NEntity slaveConfig, DateTime lastWriteTimeUTC)
		{
			SaveScriptAutoSlave1N(itemName, new List<ScriptAutoSlave1NEntity> { slaveConfig }, lastWriteTimeUTC);
		}

		/// <summary>
		/// A timestamp that differs from lastWriteTimeUTC counts as a change. Example: the file has
		/// 10:00 and the caller passes 10:05, so the file is deleted and rewritten with 10:05. A
		/// second call with 10:05 does nothing. Empty or null content deletes a changed file and
		/// writes no new one.
		/// </summary>
		public static void UpdateFileIfDifferent(string filePath, string fileContent, DateTime lastWriteTimeUTC)
		{
			if (File.Exists(filePath))
			{
				var lastChangeDateTime = File.GetLastWriteTimeUtc(filePath);
				if (lastChangeDateTime != lastWriteTimeUTC)
				{
					File.Delete(filePath);
					if (!string.IsNullOrEmpty(fileContent))
					{
						File.WriteAllText(filePath, fileContent);
						File.SetLastWriteTimeUtc(filePath, lastWriteTimeUTC);
					}
				}

			}
			else if (!string.IsNullOrEmpty(fileContent))
			{
				File.WriteAllText(filePath, fileContent);
				File.SetLastWriteTimeUtc(filePath, lastWriteTimeUTC);
			}
		}

		/// <summary>
		/// An item counts as enabled unless its .disabled marker file exists.
		/// </summary>
		static bool ReadOldIsEnabledFor(string itemName)
		{
			var fileDisabled = GetDisabledFilePath(itemName);

			return !File.Exists(fileDisabled);
		}

		static string GetDisabledFilePath(string itemName)
		{
			return Path.Combine(GetVBSFolderClientPath(), $"{itemName}.disabled");
		}

		/// <summary>
		/// The marker is always deleted first and, when the item is disabled, recreated empty with
		/// the given timestamp, so a stale marker never survives an enable.
		/// </summary>
		static void CreateDisabledFileIfNotEnabled(string itemName, bool isEnabled, DateTime lastWriteTimeUTC)
		{
			var fileDisabled = GetDisabledFilePath(itemName);
			if (File.Exists(fileDisabled))
			{
				File.Delete(fileDisabled);
			}

			if (!isEnabled)
			{
				File.WriteAllText(fileDisabled, "");
				File.SetLastWriteTimeUtc(fileDisabled, lastWriteTimeUTC);
			}
		}

		/// <summary>
		/// Older control descriptors come from item_ControlDescriptorList.js when present.
		/// Otherwise they are derived from ControlDescriptorName attributes in the panel XAML.
		/// </summary>
		static List<ScriptControlDescriptor> ReadOldScriptControlDescriptorList(string itemName, List<XamlUserPanel> xamlPanels)
		{
			var file = Path.Combine(GetVBSFolderClientPath(), $"{itemName}_ControlDescriptorList.js");

			if (File.Exists(file))
			{
				return JsonHelper.Deserialize<List<ScriptControlDescriptor>>(File.ReadAllText(file));
			}
			else
			{
				return XamlFieldHelper.ReadControlDescriptorNameFromXaml(xamlPanels.Select(a => a.Xaml));
			}
		}

		/// <summary>
		/// An empty config (see IsEmpty) removes the .config file. Otherwise the JSON is written
		/// under the config's timestamp through UpdateFileIfDifferent.
		/// </summary>
		static void SaveConfigDefinitionFile(ScriptConfigDefinition config)
		{
			var path = GetConfigFilePath(config.ItemName);

			if (!config.IsEmpty())
			{
				UpdateFileIfDifferent(path, JsonHelper.Serialize(config), config.LastWriteTimeUTC);
			}
			else
			{
				if (File.Exists(path))
				{
					File.Delete(path);
				}
			}
		}

		/// <summary>
		/// Deletes Modules\&lt;name&gt;.vbs in the tenant folder. On a server installation, or for
		/// an empty name, nothing is deleted. A file missing from disk also counts as success.
		/// </summary>
		public static ResultEntity DeleteModuleFile(string moduleFileName)
		{
			if (EnvironmentHelper.IsOnServerInstallation())
			{
				return new ResultEntity();
			}

			var ret = new ResultEntity();

			try
			{
			if (string.IsNullOrEmpty(moduleFileName))
			{
				ret.MessageList.Add(new MessageItem("Nome file non valido", -1, MessageType.Error));
				return ret;
			}

			var path = Path.Combine(GetVBSFolderClientPath(), "Modules");
			SetupHelper.FolderCreate(path);
			// The extension check ignores case: "Tools.VBS" is kept as is, while "Common" becomes
			// "Common.vbs".
			var moduleFullFileName = Path.Combine(path, moduleFileName.ToLower().EndsWith(".vbs")
				? moduleFileName
				: moduleFileName + ".vbs");

			if (File.Exists(moduleFullFileName))
				File.Delete(moduleFullFileName);

			return ret;
			}
			catch (UnauthorizedAccessException)
			{
				// Access and I/O failures come back as an error message with the file name as its
				// argument instead of being thrown.
				ret.MessageList.Add(new MessageItem("Non è possibile accedere al file VBScript\\Modules\\{0} sul client perchè è utilizzato da un'altra applicazione", -1, MessageType.Error, new string[] { moduleFileName }));
				return ret;
			}
			catch (IOException)
			{
				ret.MessageList.Add(new MessageItem("Non è possibile accedere al file VBScript\\Modules\\{0} sul client perchè è utilizzato da un'altra applicazione", -1, MessageType.Error, new string[] { moduleFileName }));
				return ret;
			}
			catch (Exception exc)
			{
				// Any other exception gets the file name attached and is rethrown unchanged.
				exc.AddInfo("moduleFileName", moduleFileName ?? "Not defined");
				throw;
			}
		}

		/// <summary>
		/// Both checks run before returning, so an empty name and an empty body produce two
		/// messages. An existing module is deleted and then rewritten in full.
		/// </summary>
		public static ResultEntity SaveModuleFile(string moduleFileName, string moduleBody)
		{
			if (EnvironmentHelper.IsOnServerInstallation())
			{
				return new ResultEntity();
			}

			var ret = new ResultEntity();

			try
			{
				if (string.IsNullOrEmpty(moduleFileName))
				{
					ret.MessageList.Add(new MessageItem("Nome file non valido", -1, MessageType.Error));
				}

				if (string.IsNullOrEmpty(moduleBody))
				{
					ret.MessageList.Add(new MessageItem("IL modulo ha contenuto vuoto", -1, MessageType.Error));
				}

				if (ret.MessageList.HasErrors)
				{
					return ret;
				}

				var path = Path.Combine(GetVBSFolderClientPath(), "Modules");
				SetupHelper.FolderCreate(path);
				var moduleFullFileName = Path.Combine(path, moduleFileName.ToLower().EndsWith(".vbs")
					? moduleFileName
					: moduleFileName + ".vbs");

				if (File.Exists(moduleFullFileName))
					File.Delete(moduleFullFileName);

				File.WriteAllText(moduleFullFileName, moduleBody);
				return ret;
			}
			catch (UnauthorizedAccessException)
			{
				ret.MessageList.Add(new MessageItem("Non è possibile accedere al file VBScript\\Modules\\{0} sul client perchè è utilizzato da un'altra applicazione", -1, MessageType.Error, new string[] { moduleFileName }));
				return ret;
			}
			catch (IOException)
			{
				ret.MessageList.Add(new MessageItem("Non è possibile accedere al file VBScript\\Modules\\{0} sul client perchè è utilizzato da un'altra applicazione", -1, MessageType.Error, new string[] { moduleFileName }));
				return ret;
			}
			catch (Exception exc)
			{
				exc.AddInfo("moduleFileName", moduleFileName ?? "Not defined");
				throw;
			}
		}

		/// <summary>
		/// Returns an empty string, never null, when the name is empty or the module file does not
		/// exist.
		/// </summary>
		public static string ReadModuleFile(string moduleName)
		{
			if (string.IsNullOrEmpty(moduleName))
				return string.Empty;

			var path = Path.Combine(GetVBSFolderClientPath(), "Modules");
			SetupHelper.FolderCreate(path);

			var moduleFullFileName = Path.Combine(path, moduleName.ToLower().EndsWith(".vbs")
				? moduleName
				: moduleName + ".vbs");
			
			if (File.Exists(moduleFullFileName))
				return File.ReadAllText(moduleFullFileName);

			return string.Empty;
		}
	}

	/// <summary>
	/// Per-item settings stored as the JSON .config file. Enabled defaults to true and every list
	/// starts empty, so a new instance counts as empty.
	/// </summary>
	[DataContract()]
	public class ScriptConfigDefinition
	{

		[DataMember()]
		public string ItemName { get; set; }

		[DataMember()]
		public bool Enabled { get; set; } = true;

		[DataMember()]
		public List<ScriptEntityExtension> ScriptEntityExtensions { get; set; } = new List<ScriptEntityExtension>();

		[DataMember()]
		public List<ScriptAutoSlave1NEntity> ScriptAutoSlave1N { get; set; } = new List<ScriptAutoSlave1NEntity>();

		[DataMember()]
		public List<ScriptControlDescriptor> ScriptControlDescriptors { get; set; } = new List<ScriptControlDescriptor>();

		[DataMember()]
		public List<string> Modules { get; set; } = new List<string>();

		[DataMember()]
		public List<ScriptFieldParameter> ScriptFieldParameters { get; set; } = new List<ScriptFieldParameter>();

		[DataMember()]
		public DateTime LastWriteTimeUTC { get; set; }

		/// <summary>
		/// Empty means no entity extensions, auto slaves, modules or field parameters, and enabled.
		/// ScriptControlDescriptors, ItemName and LastWriteTimeUTC are not checked.
		/// </summary>
		public bool IsEmpty()
		{
			return ScriptEntityExtensions.Count == 0 &&
			ScriptAutoSlave1N.Count == 0 &&
			Modules.Count == 0 &&
			ScriptFieldParameters.Count == 0 &&
			Enabled
			;
		}
	}

	/// <summary>
	/// Serializable holder for extension fields of the main entity and of each slave.
	/// </summary>
	[DataContract()]
	public class ScriptEditorEntityDefinitions
	{

		[DataMember()]
		public List<FieldColumnInfo> EntityExtension { get; set; } = new List<FieldColumnInfo>();

		[DataMember()]
		public List<ScriptEditorSlaveEntityDefinitions> SlaveDefinitions { get; set; } = new List<ScriptEditorSlaveEntityDefinitions>();

	}

	[DataContract()]
	public class ScriptEditorSlaveEntityDefinitions
	{

		[DataMember()]
		public string SlaveName { get; set; }

		[DataMember()]
		public List<FieldColumnInfo> EntityExtension { get; set; } = new List<FieldColumnInfo>();

	}

	/// <summary>
	/// One extension field found for an item, with SlaveName null when it belongs to the main
	/// entity.
	/// </summary>
	[DataContract()]
	public class ScriptEntityExtension
	{
		[DataMember()]
		public string SlaveName { get; set; }

		[DataMember()]
		public DataType DataType { get; set; }

		[DataMember()]
		public string Property { get; set; }

		[DataMember()]
		public int MaxLength { get; set; }
	}

	/// <summary>
	/// A field parameter whose setters raise a change notification through the base class only when
	/// the new value differs from the stored one.
	/// </summary>
	[DataContract()]
	public class ScriptFieldParameter : AbstractUpdatableEntity
	{
		string mTableName;
		[DataMember()]
		public string TableName
		{
			get { return mTableName; }
			set
			{
				if (mTableName != value)
				{
					mTableName = value;
					RaiseNotifyPropertyChanged("TableName");
				}
			}
		}

		string mFieldName;
		[DataMember()]
		public string FieldName
		{
			get { return mFieldName; }
			set
			{
				if (mFieldName != value)
				{
					mFieldName = value;
					RaiseNotifyPropertyChanged("FieldName");
				}
			}
		}

		Operator mOperator;
		[DataMember()]
		public Operator Operator
		{
			get { return mOperator; }
			set
			{
				if (mOperator != value)
				{
					mOperator = value;
					RaiseNotifyPropertyChanged("Operator");
				}
			}
		}

		DataType mDataType;
		[DataMember()]
		public DataType DataType
		{
			get { return mDataType; }
			set
			{
				if (mDataType != value)
				{
					mDataType = value;
					RaiseNotifyPropertyChanged("DataType");
				}
			}
		}

		string mControlField;
		[DataMember()]
		public string ControlField
		{
			get { return mControlField; }
			set
			{
				if (mControlField != value)
				{
					mControlField = value;
					RaiseNotifyPropertyChanged("ControlField");
				}
			}
		}

		bool mIsRequired;
		[DataMember()]
		public bool IsRequired
		{
			get { return mIsRequired; }
			set
			{
				if (mIsRequired != value)
				{
					mIsRequired = value;
					RaiseNotifyPropertyChanged("IsRequired");
				}
			}
		}

	}

	public static class XamlFieldHelper
	{
		/// <summary>
		/// Collects one extension per distinct property and slave pair from every element with a
		/// Field attribute. Property names match case-insensitively and slave names exactly.
		/// Malformed XAML makes XDocument.Parse throw out of this method.
		/// </summary>
		public static List<ScriptEntityExtension> ReadScriptEntityExtensions(List<XamlUserPanel> xamlUserPanels)
		{
			var ret = new List<ScriptEntityExtension>();

			foreach (var panel in xamlUserPanels)
			{
				var xamlDoc = XDocument.Parse(panel.Xaml);

				foreach (var fieldElement in xamlDoc.XPathSelectElements("//*[@Field]"))
				{
					var fieldName = fieldElement.GetAttributeValue<string>("Field");
					string slave = fieldElement.GetOptionalAttributeValue<string>("Slave", null);
					// A missing IsExtension attribute counts as "Si". Any other value excludes the
					// field.
					var isExtension = fieldElement.GetOptionalAttributeValue<string>("IsExtension", "Si");

					if (string.IsNullOrEmpty(fieldName) ||
					isExtension != "Si")
					{
						continue;
					}

					var extension = ret.FirstOrDefault(a => a.Property.ToLower() == fieldName.ToLower() && a.SlaveName == slave);

					if (extension == null)
					{
						var ext = new ScriptEntityExtension()
						{
							SlaveName = slave,
							Property = fieldName,
							DataType = GetDataType(fieldElement.Name.LocalName)
						};

						ret.Add(ext);
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// Maps a control element name to a data type. Example: ESComboBox and ESTime give Int, and
		/// any name not listed gives String.
		/// </summary>
		static DataType GetDataType(string name)
		{
			switch (name)
			{
				case "ESInteger":
				case "ESComboBox":
				case "ESTime":
					return DataType.Int;
				case "ESDecimal":
					return DataType.Decimal;
				case "ESDouble":
					return DataType.Double;
				case "ESCheckBox":
					return DataType.Boolean;
				case "ESDate":
					return DataType.Date;
				default:
					return DataType.String;
			}
		}


		/// <summary>
		/// Each XAML document is parsed on its own. An error ends only that document, and
		/// descriptors already added from it stay in the list.
		/// </summary>
		public static List<ScriptControlDescriptor> ReadControlDescriptorNameFromXaml(IEnumerable<string> xamlContentList)
		{
			var ret = new List<ScriptControlDescriptor>();

			foreach (var xamlContent in xamlContentList)
			{
				try
				{
					var xamlDoc = XDocument.Parse(xamlContent);

					foreach (var fieldElement in xamlDoc.XPathSelectElements("//*[@ControlDescriptorName]"))
					{
						var name = fieldElement.Attributes().First(a => a.Name.LocalName == "ControlDescriptorName").Value;

						if (!string.IsNullOrEmpty(name))
						{
							ret.Add(new ScriptControlDescriptor
							{
								Name = name,
								ControlType = (ControlType)Enum.Parse(typeof(ControlType), fieldElement.Name.LocalName)
							});
						}
					}
				}
				catch (System.Exception)
				{
				}
			}

			return ret;
		}

	}

	/// <summary>
	/// One editor panel. Order and Title are also encoded in its file name.
	/// </summary>
	[DataContract()]
	public class XamlUserPanel
	{
		[DataMember()]
		public string Title { get; set; }

		[DataMember()]
		public string Xaml { get; set; }

		[DataMember()]
		public int Order { get; set; }
	}


	/// <summary>
	/// Plain settings object for a code view, with no serialization attributes.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Always)]
	public class CodeViewNameSetting
	{
		public string ViewName { get; set; }

		public string SlaveName { get; set; }

		public string Property { get; set; }
		public short Key { get; set; }
	}


	/// <summary>
	/// Plain grid layout settings with no serialization attributes.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Always)]
	public class GridSetting
	{
		public string PropertyPath { get; set; }

		public bool IsDetailPanelOpen { get; set; }
		public bool IsFilterOperatorPanelVisibile { get; set; }
	}

}
