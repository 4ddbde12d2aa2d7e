/*
 * Installs, uninstalls, enables and disables extension packages delivered as zip files, keeping a
 * tenant's extension folders (RptUser, Bin, Sql, Packages) and the package catalog XML in step.
 * InstallPackage backs up the three content folders and unpacks the zip into Packages\<name>. It
 * then copies only the files listed in the DTO's SDK items into the extension folders, after a
 * dry-run conflict pass, runs the package's SQL scripts against each database source, and adds the
 * package to the catalog. On failure the backed-up folders and any replaced package folder are
 * copied back. The ImportPackageDTO is shared state across every step: methods write the
 * deployment id, package names, temp and backup paths and the IsAddingNew flag into it, and later
 * steps read them, so the call order inside InstallPackage and UninstallPackage matters.
 */
using Google.Authenticator;
using Microsoft.Web.Administration;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.EstroAF.Core
{
	public class InstallPackageEngine
	{
		/// <summary>
		/// Root folder of the extension; when blank or whitespace, every path helper and catalog
		/// lookup falls back to the tenant's path from ExtensionPathHelper, otherwise this value is
		/// used directly as the root.
		/// </summary>
		public string Extension = string.Empty;

		/// <summary>
		/// Each of the four path helpers appends a fixed subfolder name to the root chosen from
		/// Extension or the tenant, so a root of C:\Ext gives C:\Ext\Bin here.
		/// </summary>
		private string ExtensionBin(int idTenant)
		{
			if (string.IsNullOrWhiteSpace(this.Extension))
				return Path.Combine(ExtensionPathHelper.GetPath(idTenant), "Bin");
			else
				return Path.Combine(this.Extension, "Bin");
		}

		private string RptUser(int idTenant)
		{
			if (string.IsNullOrWhiteSpace(this.Extension))
				return Path.Combine(ExtensionPathHelper.GetPath(idTenant), "RptUser");
			else
				return Path.Combine(this.Extension, "RptUser");
		}

		/// <summary>
		/// Packages holds one unpacked folder per installed package, plus the Backup subfolder
		/// written by BackupOldPackageFolder.
		/// </summary>
		private string PackageFolder(int idTenant)
		{
			if (string.IsNullOrWhiteSpace(this.Extension))
				return Path.Combine(ExtensionPathHelper.GetPath(idTenant), "Packages");
			else
				return Path.Combine(this.Extension, "Packages");
		}

		private string SqlScript(int idTenant)
		{
			if (string.IsNullOrWhiteSpace(this.Extension))
				return Path.Combine(ExtensionPathHelper.GetPath(idTenant), "Sql");
			else
				return Path.Combine(this.Extension, "Sql");
		}

		/// <summary>
		/// Takes every child of any Packages element in the catalog, whatever its tag; a missing
		/// Enabled attribute counts as true, and the deployment id is copied from the DTO, so it
		/// must already be set.
		/// </summary>
		private List<XmlPackageEntity> GetInstalledPackages(ImportPackageDTO entity)
		{
			List<XmlPackageEntity> retValue = new List<XmlPackageEntity>();

			string sdkCatalogFile = string.Empty;

			if (string.IsNullOrWhiteSpace(this.Extension))
				sdkCatalogFile = ExtensionPathHelper.GetSDKCatalogFile(entity.IDTenant);
			else
				sdkCatalogFile = ExtensionPathHelper.GetSDKCatalogFile(this.Extension);

			XDocument doc = XDocument.Load(sdkCatalogFile, LoadOptions.PreserveWhitespace);
			IEnumerable<XElement> xPackages = doc.XPathSelectElements("//Packages/*");
			foreach (XElement xPackage in xPackages)
			{
				XmlPackageEntity package = new XmlPackageEntity();

				package.Enabled = XDocumentHelper.GetOptionalAttributeValue<bool>(xPackage, "Enabled", true);
				package.IdDeployment = entity.IDDeployment;
				package.Name = XDocumentHelper.GetAttributeValue<string>(xPackage, "Name");

				retValue.Add(package);
			}

			return retValue;
		}

		/// <summary>
		/// Conflicts, copy failures and SQL errors come back as messages in the result; any other
		/// exception triggers a rollback attempt and is then rethrown.
		/// </summary>
		public ResultEntity InstallPackage(ImportPackageDTO entity)
		{
			ResultEntity message = new ResultEntity();
			string backupFolder = string.Empty;
			string tempFolder = null;			
			try
			{
				XmlDeploymentInfo info = XmlDeploymentDAL.GetInfo("Configurator", entity.IDTenant);
				// A configurator deployment record must exist, because its id is stored on the DTO
				// and the install aborts without it.
				if (info == null)
					throw new Exception("Impossibile installare senza aprire la prima volta il configuratore.");

				entity.IDDeployment = info.IdDeployment;

				// CheckZipContent later compares the incoming package name against these catalog
				// names to decide between adding a new package and updating a known one.
				foreach (XmlPackageEntity package in this.GetInstalledPackages(entity))
				{
					entity.Packages.Add(package.Name);
				}

				string extensionRelativeFolderPath = string.Empty;

				if (!string.IsNullOrWhiteSpace(this.Extension))
				{
					extensionRelativeFolderPath = this.Extension;
				}
				else
				{
					extensionRelativeFolderPath = ExtensionPathHelper.GetPath(entity.IDTenant);
				}

				// Copies the live RptUser, BIN and SQL folders into <extension root>\Backup before
				// anything is touched; every rollback below restores from this path.
				backupFolder = BackupCurrentFiles(string.Empty, extensionRelativeFolderPath, entity);

				// Despite its name, tempFolder receives the package's permanent folder under
				// Packages; the scratch extraction is tracked in entity.UnzippedTempFolder and
				// removed in finally.
				tempFolder = UnzipFile(entity.ZipFileOnServer, entity);

				// Ensures all three subfolders exist, so the Directory.GetFiles calls in the
				// update methods do not throw when a package ships no files of one kind.
				SetupHelper.FolderCreate(Path.Combine(tempFolder, "RPTUSER")); //report
				SetupHelper.FolderCreate(Path.Combine(tempFolder, "BIN")); //dll
				SetupHelper.FolderCreate(Path.Combine(tempFolder, "SQL")); //file sql

				var checkResult = new MessageList();

				// ******** Controlla se il package è compatibile con questa release di Server
				CheckZipContent(entity, tempFolder, checkResult);
				// CheckZipContent has to run before UpdateCustomization because it sets
				// IsAddingNew, which decides whether an existing destination file is a conflict or
				// is replaced; the install stops here when the collected list reports errors.
				if (checkResult.HasErrors)
				{
					message.MessageList.AddRange(checkResult);
					return message;
				}

				// Ora possiamo aggiornare i files
				MessageList fsUpdate = UpdateCustomization(tempFolder, entity);
				// Any message from UpdateCustomization means failure, conflict warnings included,
				// so the extension folders are restored and, for a brand-new package, its freshly
				// unpacked folder under Packages is deleted.
				if (fsUpdate.Count > 0)
				{
					message.MessageList.Add(new MessageItem("Esecuzione fallita, le personalizzazione sono state ripristinate", -1));
					message.MessageList.AddRange(fsUpdate);
					if (!string.IsNullOrEmpty(backupFolder))
						RollbackUpdateCustomization(backupFolder, entity);
					if (entity.IsAddingNew)
						SetupHelper.FolderDelete(tempFolder);

					return message;
				}

				// Script errors do not stop the install; they are collected as warnings and
				// handled after the catalog update.
				MessageList sqlMessage = RunSqlScript(entity.IDTenant, tempFolder, entity);

				// Runs before the SQL result is examined, so the catalog entry is added whether or
				// not scripts reported errors.
				UpdateSDKConfig(tempFolder, entity, false);

				// On SQL errors the files are restored from backup, but scripts that already
				// committed on other files or databases stay applied, since RunSqlScript commits
				// each file separately.
				if (sqlMessage.Count > 0)
				{
					message.MessageList.AddRange(sqlMessage);
					if (!string.IsNullOrEmpty(backupFolder))
						RollbackUpdateCustomization(backupFolder, entity);
				}
				else
				{
					message.MessageList.Add(new MessageItem("Estensioni installate correttamente", -1, messageType: MessageType.Info));
				}
			}
			catch (Exception ex)
			{
				// A restore is attempted before the exception is rethrown; a failing restore is
				// recorded as a message instead of replacing the original exception.
				try
				{
					if (!string.IsNullOrEmpty(backupFolder))
					{
						RollbackUpdateCustomization(backupFolder, entity);
						message.MessageList.Add(new MessageItem("Esecuzione fallita, le personalizzazione sono state ripristinate", -1));
					}
				}
				catch (Exception ex2)
				{
					message.MessageList.Add(new MessageItem("Esecuzione fallita, il rollback delle personalizzazione è fallito", -1));
				}

				throw;
			}
			finally
			{
				// Clears the zip path reported back to the caller in the result data.
				message.Data.Add("ZipFileOnServer", "");

				//Pulisce i file temporanei
				//Non è in catch perchè lo voglio pulire sempre con un check se è esistente
				try
				{
					// Only the scratch extraction beside the zip is deleted; the copy under
					// Packages remains as the installed package. Cleanup errors are ignored so
					// they cannot mask the result or the exception.
					if ((!string.IsNullOrWhiteSpace(entity.UnzippedTempFolder)) && (Directory.Exists(entity.UnzippedTempFolder)))
						SetupHelper.FolderDelete(entity.UnzippedTempFolder);
				}
				catch { }
			}

			return message;
		}

		/// <summary>
		/// Unpacks the zip twice. First it goes into a randomly named folder beside the zip, only
		/// to read the package name from Config/Name in Package.xml. Then it goes into
		/// Packages\&lt;name&gt;, whose path is returned. A Package.xml without that element throws
		/// a NullReferenceException at xName.Value.
		/// </summary>
		private string UnzipFile(string zipFileOnServer, ImportPackageDTO entity)
		{
			string tempRootFolder = Path.GetDirectoryName(entity.ZipFileOnServer);

			// GetRandomFileName gives a random short name, which makes collisions between runs
			// from the same zip folder unlikely.
			tempRootFolder = Path.Combine(tempRootFolder, Path.GetRandomFileName());
			
			entity.UnzippedTempFolder = tempRootFolder;

			//Controlla ed in caso crea la cartella X TUTTI
			SetupHelper.FolderCreate(entity.UnzippedTempFolder, FolderCreateEnum.CreateTree); //X TUTTI
			//Scompatta lo zip delle modifiche nella cartella temporanea di Server
			ZipHelper.Unzip(entity.ZipFileOnServer, entity.UnzippedTempFolder);
			
			XDocument xPackage = XDocument.Load(Path.Combine(entity.UnzippedTempFolder, "Package.xml"));
			XElement xName = xPackage.XPathSelectElement("//Config/Name");
			string packageName = xName.Value;
			entity.UnzippedPackageName = packageName;

			string packageTempFolder = CombinePackagePath(this.PackageFolder(entity.IDTenant), packageName);
			// An older copy of the same package is first saved to Packages\Backup and its files
			// are removed from the extension folders, so files dropped by the new version do not
			// linger; the old folder is then deleted before the new unpack.
			if (Directory.Exists(packageTempFolder))
			{
				this.BackupOldPackageFolder(packageTempFolder, entity);
				SetupHelper.FolderDelete(packageTempFolder);
			}
			
			SetupHelper.FolderCreate(packageTempFolder, FolderCreateEnum.CreateTree); //X TUTTI
			//Scompatta lo zip delle modifiche nella cartella temporanea di Server
			ZipHelper.Unzip(zipFileOnServer, packageTempFolder);
			
			return packageTempFolder;
		}

		/// <summary>
		/// Rejects any package name whose full path does not fall strictly inside the packages
		/// folder, comparing without regard to case. With folder C:\Ext\Packages, "Sales" resolves
		/// to C:\Ext\Packages\Sales and passes, while "..\Bin" resolves to C:\Ext\Bin and throws. A
		/// null or empty name resolves to the folder itself, which lacks the trailing separator, so
		/// it throws too.
		/// </summary>
		private static string CombinePackagePath(string packagesFolder, string packageName)
		{
			string combined = Path.Combine(packagesFolder, packageName ?? string.Empty);
			// The appended separator stops sibling folders from matching: C:\Ext\Packages2\x does
			// not start with C:\Ext\Packages\.
			string basePath = Path.GetFullPath(packagesFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(combined);
			if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
				throw new Exception(string.Format("Nome del package non valido: {0}", packageName));
			return combined;
		}

		/// <summary>
		/// Copies an installed package folder to Packages\Backup\&lt;name&gt;_&lt;long date
		/// string&gt; and records both paths on the DTO for RollbackPackageFolderIfUpdated. It then
		/// removes the package's files from the extension folders, using the backup copy as the
		/// list. Two backups of one package on the same day share a destination folder.
		/// </summary>
		private void BackupOldPackageFolder(string folderToBackup, ImportPackageDTO entity)
		{
			string parentFolder = Path.Combine(this.PackageFolder(entity.IDTenant), "Backup");
			SetupHelper.FolderCreate(parentFolder, FolderCreateEnum.CreateTree);

			DirectoryInfo directoryInfo = new DirectoryInfo(folderToBackup);
			string packageName = directoryInfo.Name;
			string strDate = DateTime.UtcNow.ToLongDateString();
			string destinationFolder = Path.Combine(parentFolder, packageName + "_" + strDate);

			entity.OriginalPackageFolder = folderToBackup;
			entity.BackupFolderIfPackageExists = destinationFolder;

			SetupHelper.FolderCopy(folderToBackup, entity.BackupFolderIfPackageExists, null);

			this.UnInstallPackageCore(entity.BackupFolderIfPackageExists, entity);
		}

		/// <summary>
		/// For each of RptUser, BIN and SQL, deletes from the matching extension folder every file
		/// whose relative name also appears in the package's subfolder; files the package does not
		/// contain are left alone.
		/// </summary>
		private void UnInstallPackageCore(string packageFolder, ImportPackageDTO entity)
		{
			//RptUser
			string extenionsRptUserRelativePath = this.RptUser(entity.IDTenant);
			List<FileEntry> extensionsRptUserFiles = SetupHelper.GetFileEntries(extenionsRptUserRelativePath);
			List<FileEntry> packageeRptUserFiles = SetupHelper.GetFileEntries(Path.Combine(packageFolder, "RPTUSER"));
			this.UninstalFilesCore(extensionsRptUserFiles, packageeRptUserFiles, extenionsRptUserRelativePath);

			//Bin
			string extenionsBinRelativePath = this.ExtensionBin(entity.IDTenant);
			List<FileEntry> extensionsBinFiles = SetupHelper.GetFileEntries(extenionsBinRelativePath);
			List<FileEntry> packageeBinFiles = SetupHelper.GetFileEntries(Path.Combine(packageFolder, "BIN"));
			this.UninstalFilesCore(extensionsBinFiles, packageeBinFiles, extenionsBinRelativePath);

			//Sql
			string extenionsSqlScriptRelativePath = this.SqlScript(entity.IDTenant);
			List<FileEntry> extensionsSqlScriptFiles = SetupHelper.GetFileEntries(extenionsSqlScriptRelativePath);
			List<FileEntry> packageeSqlScriptFiles = SetupHelper.GetFileEntries(Path.Combine(packageFolder, "SQL"));
			this.UninstalFilesCore(extensionsSqlScriptFiles, packageeSqlScriptFiles, extenionsSqlScriptRelativePath);
		}

		/// <summary>
		/// Backs up the live folders into a fresh folder under the system temp path, removes the
		/// package's files and catalog entry, then deletes its Packages folder; if that folder is
		/// missing, only the catalog entry is removed. Exceptions are swallowed after a rollback
		/// attempt and reported only through the returned messages.
		/// </summary>
		public ResultEntity UninstallPackage(ImportPackageDTO entity)
		{
			XmlDeploymentInfo info = XmlDeploymentDAL.GetInfo("Configurator", entity.IDTenant);
			entity.IDDeployment = info.IdDeployment;

			// Unlike InstallPackage, the known package names here come from XmlDeploymentDAL
			// rather than from the catalog file.
			foreach (XmlPackageEntity package in XmlDeploymentDAL.GetPackages(entity.IDDeployment))
			{
				entity.Packages.Add(package.Name);
			}

			RecycleApplicationPool("AppServerPool");

			ResultEntity result = new ResultEntity();

			string packageFolder = CombinePackagePath(this.PackageFolder(entity.IDTenant), entity.UnistallPackageName);
			// The backup root lives under the system temp folder, so BackupCurrentFiles creates
			// <temp>\<random>\Backup.
			string tempFolder = Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
			string backupFolder = string.Empty;

			try
			{
				if (Directory.Exists(packageFolder))
				{
					backupFolder = BackupCurrentFiles(packageFolder, tempFolder, entity);

					// Must come before the delete below: it copies the package folder to
					// Packages\Backup and uses that copy to find which extension files to remove.
					this.BackupOldPackageFolder(packageFolder, entity);

					// Reads Package.xml from the package folder to get the catalog name, so it has
					// to run while the folder still exists.
					this.UpdateSDKConfig(packageFolder, entity, true);

					SetupHelper.FolderDelete(packageFolder);
				}
				else
					this.RemoveSDKEntry(entity, entity.UnistallPackageName);
			}
			catch (Exception ex)
			{
				try
				{
					if (!string.IsNullOrEmpty(backupFolder))
					{
						RollbackUpdateCustomization(backupFolder, entity);
						result.MessageList.Add(new MessageItem("Esecuzione fallita, le personalizzazione sono state ripristinate", -1));
					}
				}
				catch (Exception ex2)
				{
					result.MessageList.Add(new MessageItem("Esecuzione fallita, il rollback delle personalizzazione è fallito", -1));
				}
			}

			return result;
		}

		/// <summary>
		/// Matching is exact and case-sensitive on RelativeFileName; a package file with no
		/// counterpart in the extension folder is skipped, as is one whose full path no longer
		/// exists.
		/// </summary>
		private void UninstalFilesCore(List<FileEntry> extensionsFiles, List<FileEntry> packagesFiles, string extensionsRelativePath)
		{
			foreach (FileEntry fP in packagesFiles)
			{
				FileEntry fE = extensionsFiles.FirstOrDefault(a => a.RelativeFileName == fP.RelativeFileName);
				if (fE != null)
				{
					string fileFullPath = Path.Combine(extensionsRelativePath, fE.RelativeFileName);
					if (File.Exists(fileFullPath))
						SetupHelper.FileDelete(fileFullPath);
				}
			}
		}

		/// <summary>
		/// Appends version warnings to the passed list and returns that same list. It also sets
		/// IsAddingNew when the unpacked package name is not among entity.Packages, comparing
		/// without regard to case.
		/// </summary>
		private MessageList CheckZipContent(ImportPackageDTO entity, string tempFolder, MessageList messages)
		{
			string packageConfigVersion = ExtensionPathHelper.GetPackageConfigVersion(Path.Combine(tempFolder, "Config.xml"));
			if (String.IsNullOrEmpty(packageConfigVersion))
			{
				messages.Add(new MessageItem("Non è indicata una versione dello zip delle personalizzazioni", -1, messageType: MessageType.Warning));
			}

			string strReleaseFileialZipFile = VersionHelper.ReadApplicationRelease();

			// A warning is added when CheckVersions reports VersionEnum.Release for the package
			// version against the running application release; an empty package version still
			// reaches this comparison.
			if (VersionHelper.CheckVersions(packageConfigVersion, strReleaseFileialZipFile, false) == VersionEnum.Release)
			{
				messages.Add(new MessageItem("Le personalizzazioni sono state definite su una versione di prodotto differente dall'attuale: personalizzazioni in {0}, prodotto in {1}", -1, messageType: MessageType.Warning,
					args: new string[] { packageConfigVersion, strReleaseFileialZipFile }));
			}

			// Relies on UnzipFile having already set UnzippedPackageName.
			if (string.IsNullOrWhiteSpace(entity.Packages.FirstOrDefault(a => a.ToLower() == entity.UnzippedPackageName.ToLower())))
				entity.IsAddingNew = true;

			return messages;
		}

		/// <summary>
		/// Creates &lt;backRootFolder&gt;\Backup and copies the current RptUser, BIN and SQL
		/// extension folders into its RPTUSER, BIN and SQL subfolders, returning the backup root
		/// that the rollback methods read.
		/// </summary>
		private string BackupCurrentFiles(string tempFolder, string backRootFolder, ImportPackageDTO entity)
		{
			string backupFolder = Path.Combine(backRootFolder, "Backup");
			SetupHelper.FolderCreate(backupFolder, FolderCreateEnum.CreateTree);

			//Backup files esistenti su Server
			this.BackupRptUser(Path.Combine(tempFolder, "RPTUSER"), backupFolder, entity);

			this.BackupExtensionBin(Path.Combine(tempFolder, "BIN"), backupFolder, entity);

			this.BackupSqlScript(Path.Combine(tempFolder, "SQL"), backupFolder, entity);

			return backupFolder;
		}

		/// <summary>
		/// Makes two passes over the same three folders. The first, with onlyCheck true, only
		/// detects conflicts and returns them before any file is written; the second deletes and
		/// copies for real. The application pool named AppServerPool is recycled first.
		/// </summary>
		private MessageList UpdateCustomization(string tempFolder, ImportPackageDTO entity)
		{
			MessageList messages = new MessageList();

			this.RecycleApplicationPool("AppServerPool");

			messages.AddRange(this.UpdateRptUserFolder(Path.Combine(tempFolder, "RPTUSER"), entity, true));
			messages.AddRange(this.UpdateExtensionBinFolder(Path.Combine(tempFolder, "BIN"), entity, true));
			messages.AddRange(this.UpdateSqlScriptFolder(Path.Combine(tempFolder, "SQL"), entity, true));

			// A conflict found in BIN or SQL therefore leaves RptUser untouched as well.
			if (messages.Count > 0)
				return messages;

			messages.AddRange(this.UpdateRptUserFolder(Path.Combine(tempFolder, "RPTUSER"), entity, false));
			messages.AddRange(this.UpdateExtensionBinFolder(Path.Combine(tempFolder, "BIN"), entity, false));
			messages.AddRange(this.UpdateSqlScriptFolder(Path.Combine(tempFolder, "SQL"), entity, false));

			return messages;
		}

		/// <summary>
		/// Recycles each pool whose name matches exactly; any exception from ServerManager is
		/// swallowed, so install and uninstall continue without a recycle.
		/// </summary>
		private void RecycleApplicationPool(string appPoolName)
		{
			try
			{
				using (ServerManager manager = new ServerManager())
				{
					foreach (ApplicationPool pool in manager.ApplicationPools)
					{
						if (pool.Name == appPoolName)
							pool.Recycle();
					}
				}
			}
			catch (Exception ex)
			{
				//Non è un errore da rilanciare
			}
		}

		/// <summary>
		/// Copies the zip's RptUser files that are listed as RptUserItem entries in
		/// entity.SDKItems, keeping their relative paths. Each file's path relative to the zip
		/// folder is joined with Name + ElementName: a file RPTUSER\Sub\A.rpt has relative path
		/// Sub\A.rpt and is copied only if some item concatenates to exactly that, case included.
		/// Unlisted files are ignored.
		/// </summary>
		private MessageList UpdateRptUserFolder(string rptUserFolderFromZip, ImportPackageDTO entity, bool onlyCheck)
		{
			MessageList messages = new MessageList();

			var readFiles = (from a in Directory.GetFiles(rptUserFolderFromZip, "*.*", SearchOption.AllDirectories)
							 select new { FullPath = a, RelativePath = a.Substring(rptUserFolderFromZip.Length + 1) });

			var filterFiles = entity.SDKItems.Where(a => a.ItemType == SDKItemType.RptUserItem).Select(a => a.Name + a.ElementName);

			var filesToCopy = readFiles.Join(filterFiles,
							 a => a.RelativePath, b => b, (c, d) => c);

			foreach (var f in filesToCopy)
			{
				string destinationFullFile = Path.Combine(this.RptUser(entity.IDTenant), f.RelativePath);

				SetupHelper.FolderCreate(Path.GetDirectoryName(destinationFullFile), FolderCreateEnum.CreateTree);

				bool readOnlyOriginal = false;
				// An existing destination is replaced only when updating a known package; when
				// adding a new one it is a conflict and the method returns at once, so later files
				// in this folder are not checked.
				if (File.Exists(destinationFullFile))
				{
					if (entity.IsAddingNew == false)
					{
						// A read-only flag on the old file is cleared so the file can be deleted,
						// and is reapplied to the new copy below; in the check pass the flag is
						// cleared and set again without any copy.
						readOnlyOriginal = FileHelper.RemoveReadonlyAttributeIfSet(destinationFullFile);
						if (!onlyCheck)
							File.Delete(destinationFullFile);
					}
					else
					{
						messages.Add(new MessageItem(string.Format("Impossibile installare il package, il file {0} genera un conflitto con gli altri package installati", destinationFullFile),
							-1, messageType: MessageType.Warning));

						return messages;
					}
				}

				if (!onlyCheck)
				{
					SetupHelper.FileCopy(f.FullPath, destinationFullFile, false);
				}

				if (readOnlyOriginal)
					FileHelper.SetAttributeReadonly(destinationFullFile);
			}

			return messages;
		}

		/// <summary>
		/// Same flow as UpdateRptUserFolder, for BinItem entries going into the extension Bin
		/// folder.
		/// </summary>
		private MessageList UpdateExtensionBinFolder(string extensionBinFolderFromZip, ImportPackageDTO entity, bool onlyCheck)
		{
			MessageList messages = new MessageList();

			var readFiles = (from a in Directory.GetFiles(extensionBinFolderFromZip, "*.*", SearchOption.AllDirectories)
							 select new { FullPath = a, RelativePath = a.Substring(extensionBinFolderFromZip.Length + 1) });

			var filterFiles = entity.SDKItems.Where(a => a.ItemType == SDKItemType.BinItem).Select(a => a.Name + a.ElementName);

			var filesToCopy = readFiles.Join(filterFiles,
				a => a.RelativePath,
				b => b,
				(c, d) => c);

			foreach (var f in filesToCopy)
			{
				//Lasciamo la possibilità di personalizzare un dll
				if (f.RelativePath.ToLower() != ("dealerconfig.dll"))
				{
					string destinationFullFile = Path.Combine(this.ExtensionBin(entity.IDTenant), f.RelativePath);

					SetupHelper.FolderCreate(Path.GetDirectoryName(destinationFullFile), FolderCreateEnum.CreateTree);

					bool readOnlyOriginal = false;
					if (File.Exists(destinationFullFile))
					{
						if (entity.IsAddingNew == false)
						{
							readOnlyOriginal = FileHelper.RemoveReadonlyAttributeIfSet(destinationFullFile);
							if (!onlyCheck)
								File.Delete(destinationFullFile);
						}
						else
						{
							messages.Add(new MessageItem(string.Format("Impossibile installare il package, il file {0} genera un conflitto con gli altri package installati", destinationFullFile),
								-1, messageType: MessageType.Warning));

							return messages;
						}
					}

					if (!onlyCheck)
					{
						SetupHelper.FileCopy(f.FullPath, destinationFullFile, false);
					}

					if (readOnlyOriginal)
						FileHelper.SetAttributeReadonly(destinationFullFile);
				}
			}

			return messages;
		}

		/// <summary>
		/// Same flow as UpdateRptUserFolder, but only *.sql files are considered and SqlItem
		/// entries select them; these copies land in the extension Sql folder, while RunSqlScript
		/// executes the scripts from the package folder.
		/// </summary>
		private MessageList UpdateSqlScriptFolder(string extensionSqlFolderFromZip, ImportPackageDTO entity, bool onlyCheck)
		{
			MessageList messages = new MessageList();

			var readFiles = (from a in Directory.GetFiles(extensionSqlFolderFromZip, "*.sql", SearchOption.AllDirectories)
							 select new { FullPath = a, RelativePath = a.Substring(extensionSqlFolderFromZip.Length + 1) });

			var filterFiles = entity.SDKItems.Where(a => a.ItemType == SDKItemType.SqlItem).Select(a => a.Name + a.ElementName);

			var filesToCopy = readFiles.Join(filterFiles,
				a => a.RelativePath, b => b, (c, d) => c);

			//Sostituisce i file trovati
			foreach (var f in filesToCopy)
			{
				string destinationFullFile = Path.Combine(this.SqlScript(entity.IDTenant), f.RelativePath);

				SetupHelper.FolderCreate(Path.GetDirectoryName(destinationFullFile), FolderCreateEnum.CreateTree);

				bool readOnlyOriginal = false;
				if (File.Exists(destinationFullFile))
				{
					if (entity.IsAddingNew == false)
					{
						readOnlyOriginal = FileHelper.RemoveReadonlyAttributeIfSet(destinationFullFile);
						if (!onlyCheck)
							File.Delete(destinationFullFile);
					}
					else
					{
						messages.Add(new MessageItem(string.Format("Impossibile installare il package, il file {0} genera un conflitto con gli altri package installati", destinationFullFile),
						   -1, messageType: MessageType.Warning));

						return messages;
					}
				}

				if (!onlyCheck)
				{
					SetupHelper.FileCopy(f.FullPath, destinationFullFile, false);
				}

				if (readOnlyOriginal)
					FileHelper.SetAttributeReadonly(destinationFullFile);
			}

			return messages;
		}

		/// <summary>
		/// Unless EnableTestPackage is set, the target databases are reloaded from the DBSources
		/// table for the tenant, replacing any list on the DTO; with the flag set, the caller's
		/// DBSourcedToUpdate list is used as given. Nothing runs if that list is null or empty.
		/// </summary>
		private MessageList RunSqlScript(int idTenant, string tempFolder, ImportPackageDTO entity)
		{
			MessageList messages = new MessageList();

			if (!entity.EnableTestPackage)
			{
				DataDB sourceDBServer = null;
				if (entity.AppConfigStringConnection == null)
					sourceDBServer = (DataDBFactory.DBCreate());
				else
					sourceDBServer = (DataDBFactory.DBCreate(entity.AppConfigStringConnection));

				entity.DBSourcedToUpdate = sourceDBServer.ExecuteRead<ObservableList<DBSourceForSqlSDKEntity>>(@"SELECT 1 as [IsSelected], [IdTenant], [DBSource], [Description] FROM [DBSources] WHERE [IdTenant] = @IdTenant",
					new DataParameter("IdTenant", DataType.Int, idTenant));
			}

			if (entity.DBSourcedToUpdate != null && entity.DBSourcedToUpdate.Count > 0)
			{
				//Aggiorna le ditte
				string scriptFolderInsideUnzippedFolder = Path.Combine(tempFolder, Path.Combine(tempFolder, "SQL"));
				if (Directory.Exists(scriptFolderInsideUnzippedFolder))
				{
					// Takes the folder's top-level files only, of any extension, and runs each of
					// them against every database source.
					string[] files = Directory.GetFiles(scriptFolderInsideUnzippedFolder);
					foreach (DBSourceForSqlSDKEntity source in entity.DBSourcedToUpdate)
					{
						DataDB db = DataDBFactory.DBCreate(AppConfig.GetDBSource(source.DBSource, source.IdTenant));

						foreach (string myFile in files)
						{
							// Each file runs in its own transaction: a failure rolls it back and
							// becomes a warning naming the database source, file and error, and
							// the loop goes on with the next file; otherwise finally commits it.
							try
							{
								db.Open();
								if (db.IsTranctionActive == false)
									db.BeginTransaction();

								// utilizza il separatore GO x dividere i comandi
								string query = System.IO.File.ReadAllText(myFile);
								// Every line that starts with the word GO, in any case, ends a batch. The
								// rest of that line stays at the start of the following batch.
								var commands = Regex.Split(query, "^GO\\b", RegexOptions.Multiline | RegexOptions.IgnoreCase);
								// A file holding "CREATE TABLE T (a int)", then a line "GO", then
								// "INSERT INTO T VALUES (1)" yields two batches, while a line
								// starting with GOTO is not split, because \b needs a word
								// boundary right after GO.
								foreach (var command in commands)
								{
									db.ExecuteCommand(command);
								}
							}
							catch (Exception ex)
							{
								if (ex is System.Data.SqlClient.SqlException sqlEx)
								{
									sqlEx.AddInfo("file di personalizzazione", Path.GetFileName(myFile));
								}
								// The server error log is written only when the default connection
								// is in use.
								if (entity.AppConfigStringConnection == null)
									AppConfig.SaveServerError("ImportSDKEngine", "RunSqlScript", ex);

								messages.Add(new MessageItem("Ditta {0}, file: {1}, errore: {2}", -1, MessageType.Warning, new string[] { source.DBSource, Path.GetFileName(myFile), ex.Message }));
								if (db.IsTranctionActive)
									db.RollbackTransaction();
							}
							finally
							{
								if (db.IsTranctionActive)
									db.CommitTransaction();
							}
						}
					}
				}
			}

			return messages;
		}

		/// <summary>
		/// Rewrites a package's Enabled flag in the catalog. The name is the last segment of the
		/// given folder and must be known to XmlDeploymentDAL without regard to case, and the
		/// catalog element must match its Name attribute exactly; otherwise nothing is saved. The
		/// old element is removed and a new one appended, so the entry moves to the end and keeps
		/// no other attributes.
		/// </summary>
		private void EnableDisablePackage(string specificPackageFolder, ImportPackageDTO entity, bool enable)
		{
			XmlDeploymentInfo info = XmlDeploymentDAL.GetInfo("Configurator", entity.IDTenant);
			entity.IDDeployment = info.IdDeployment;

			foreach (XmlPackageEntity package in XmlDeploymentDAL.GetPackages(entity.IDDeployment))
			{
				entity.Packages.Add(package.Name);
			}

			DirectoryInfo directoryInfo = new DirectoryInfo(specificPackageFolder);

			string packageName = directoryInfo.Name;

			string alreadyPresent = entity.Packages.FirstOrDefault(a => a.ToLower() == packageName.ToLower());

			string sdkCatalogFile = string.IsNullOrWhiteSpace(this.Extension) ? ExtensionPathHelper.GetSDKCatalogFile(entity.IDTenant) : ExtensionPathHelper.GetSDKCatalogFile(this.Extension);
			if (alreadyPresent != null)
			{
				XDocument doc = XDocument.Load(sdkCatalogFile, LoadOptions.PreserveWhitespace);

				XElement xPackages = doc.XPathSelectElement("//Packages");
				XElement xPackage = doc.XPathSelectElements("//Packages/*").FirstOrDefault(a => (string)a.Attribute("Name") == packageName);
				if (xPackage != null)
				{
					xPackage.Remove();

					// Inserisce il file nuovo
					XDocumentHelper.AddNodeWithIndent(xPackages, new XElement("Package", new XAttribute("Name", packageName), new XAttribute("Enabled", enable)));

					DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());

					doc.Save(sdkCatalogFile);
				}
			}
		}

		/// <summary>
		/// The name goes through CombinePackagePath, so a name escaping the Packages folder throws
		/// before the catalog is touched; the returned result carries no messages.
		/// </summary>
		public ResultEntity DisablePackage(ImportPackageDTO entity)
		{
			ResultEntity result = new ResultEntity();

			string packageFolder = CombinePackagePath(this.PackageFolder(entity.IDTenant), entity.DisablePackageName);

			this.EnableDisablePackage(packageFolder, entity, false);

			return result;
		}

		/// <summary>
		/// Mirror of DisablePackage, with enable set to true.
		/// </summary>
		public ResultEntity EnablePackage(ImportPackageDTO entity)
		{
			ResultEntity result = new ResultEntity();

			string packageFolder = CombinePackagePath(this.PackageFolder(entity.IDTenant), entity.EnablePackageName);

			this.EnableDisablePackage(packageFolder, entity, true);

			return result;
		}

		/// <summary>
		/// Removes the first element under Packages whose Name attribute equals packageName
		/// exactly, and saves the file only when one was found.
		/// </summary>
		private void RemoveSDKEntry(ImportPackageDTO entity, string packageName)
		{
			string sdkCatalogFile = string.IsNullOrWhiteSpace(this.Extension) ? ExtensionPathHelper.GetSDKCatalogFile(entity.IDTenant) : ExtensionPathHelper.GetSDKCatalogFile(this.Extension);

			XDocument doc = XDocument.Load(sdkCatalogFile, LoadOptions.PreserveWhitespace);

			XElement xPackage = doc.XPathSelectElements("//Packages/*").FirstOrDefault(a => (string)a.Attribute("Name") == packageName);
			if (xPackage != null)
			{
				xPackage.Remove();

				DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());

				doc.Save(sdkCatalogFile);
			}

		}

		/// <summary>
		/// Reads the package name from Package.xml in the given folder. On install it appends a
		/// Package element with Enabled true, creating Packages under the root when absent, but
		/// only if the name is not already in entity.Packages. An update of a known package leaves
		/// the catalog unchanged, and uninstall delegates to RemoveSDKEntry.
		/// </summary>
		private void UpdateSDKConfig(string specificPackageFolder, ImportPackageDTO entity, bool unistall)
		{
			//Update del file di personalizzazioni SDK.xml per il cliente servito

			DirectoryInfo directoryInfo = new DirectoryInfo(specificPackageFolder);

			XDocument xPackage = XDocument.Load(Path.Combine(specificPackageFolder, "Package.xml"));
			XElement xName = xPackage.XPathSelectElement("//Config/Name");
			string packageName = xName.Value;

			string alreadyPresent = entity.Packages.FirstOrDefault(a => a.ToLower() == packageName.ToLower());

			string sdkCatalogFile = string.Empty;

			if (string.IsNullOrWhiteSpace(this.Extension))
				sdkCatalogFile = ExtensionPathHelper.GetSDKCatalogFile(entity.IDTenant);
			else
				sdkCatalogFile = ExtensionPathHelper.GetSDKCatalogFile(this.Extension);

			if (alreadyPresent == null && unistall == false)
			{
				XDocument doc = XDocument.Load(sdkCatalogFile, LoadOptions.PreserveWhitespace);

				XElement xPackages = doc.XPathSelectElement("//Packages");
				// Creo il nodo Packages se non c'è
				if (xPackages == null)
				{
					XDocumentHelper.AddNodeWithIndent(doc.Root, new XElement("Packages"));
					xPackages = doc.XPathSelectElement("//Packages");
				}

				// Inserisce il file nuovo
				XDocumentHelper.AddNodeWithIndent(xPackages, new XElement("Package", new XAttribute("Name", packageName), new XAttribute("Enabled", true)));

				DataDB dbServer;
				if (entity.AppConfigStringConnection == null)
					dbServer = (DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString()));
				else
					dbServer = (DataDBFactory.DBCreate(entity.AppConfigStringConnection));

				doc.Save(sdkCatalogFile);
			}
			else if (unistall == true)
				this.RemoveSDKEntry(entity, packageName);
		}

		/// <summary>
		/// Restores RptUser, BIN and SQL from the backup root, then puts back a package folder
		/// replaced by BackupOldPackageFolder if one was recorded on the DTO.
		/// </summary>
		private void RollbackUpdateCustomization(string backupFolder, ImportPackageDTO entity)
		{
			//Ripristina il prodotto originale
			this.RollbackRptUser(backupFolder, entity);
			this.RollbackBIN(backupFolder, entity);
			this.RollbackSqlScript(backupFolder, entity);
			this.RollbackPackageFolderIfUpdated(entity);
		}

		/// <summary>
		/// Both DTO paths are set only by BackupOldPackageFolder, so this step is skipped when no
		/// earlier package folder was replaced.
		/// </summary>
		private void RollbackPackageFolderIfUpdated(ImportPackageDTO entity)
		{
			if (!string.IsNullOrWhiteSpace(entity.BackupFolderIfPackageExists) &&
				!string.IsNullOrWhiteSpace(entity.OriginalPackageFolder))
			{
				SetupHelper.FolderCreate(entity.OriginalPackageFolder, FolderCreateEnum.SkipIfExists);
				SetupHelper.FolderCopy(entity.BackupFolderIfPackageExists, entity.OriginalPackageFolder, null);
				SetupHelper.FolderDelete(entity.BackupFolderIfPackageExists);
			}
		}

		/// <summary>
		/// Each restore deletes the live folder, copies the backup in, and creates the folder empty
		/// if the copy did not produce it, so the path exists afterwards.
		/// </summary>
		private void RollbackSqlScript(string backupFolder, ImportPackageDTO entity)
		{
			//Ripristina la customizzazione precedente
			string oldSqlScriptBackup = Path.Combine(backupFolder, "SQL");
			SetupHelper.FolderDelete(this.SqlScript(entity.IDTenant));
			SetupHelper.FolderCopy(oldSqlScriptBackup, this.SqlScript(entity.IDTenant), null);
			if (!Directory.Exists(this.SqlScript(entity.IDTenant)))
				SetupHelper.FolderCreate(this.SqlScript(entity.IDTenant), FolderCreateEnum.CreateTree);
		}

		private void RollbackRptUser(string backupFolder, ImportPackageDTO entity)
		{
			//Ripristina la customizzazione precedente

			string oldRptUserBackup = Path.Combine(backupFolder, "RptUser");
			SetupHelper.FolderDelete(this.RptUser(entity.IDTenant));
			SetupHelper.FolderCopy(oldRptUserBackup, this.RptUser(entity.IDTenant), null);
			if (!Directory.Exists(this.RptUser(entity.IDTenant)))
				SetupHelper.FolderCreate(this.RptUser(entity.IDTenant), FolderCreateEnum.CreateTree);
		}

		private void RollbackBIN(string backupFolder, ImportPackageDTO entity)
		{
			//Ripristina la customizzazione precedente

			string oldBinScriptBackup = Path.Combine(backupFolder, "BIN");
			SetupHelper.FolderDelete(this.ExtensionBin(entity.IDTenant));
			SetupHelper.FolderCopy(oldBinScriptBackup, this.ExtensionBin(entity.IDTenant), null);
			if (!Directory.Exists(this.ExtensionBin(entity.IDTenant)))
				SetupHelper.FolderCreate(this.ExtensionBin(entity.IDTenant), FolderCreateEnum.CreateTree);
		}

		/// <summary>
		/// Each backup creates the live folder first if it is missing, so the copy always has a
		/// source to read from.
		/// </summary>
		private void BackupRptUser(string tempRptUserFolder, string backupFolder, ImportPackageDTO entity)
		{
			string oldRptUserBackup = Path.Combine(backupFolder, "RPTUSER");
			SetupHelper.FolderCreate(oldRptUserBackup, FolderCreateEnum.CreateTree);

			string rptUserFolder = this.RptUser(entity.IDTenant);

			if (!Directory.Exists(rptUserFolder))
				SetupHelper.FolderCreate(rptUserFolder, FolderCreateEnum.CreateTree);

			SetupHelper.FolderCopy(rptUserFolder, oldRptUserBackup, null);
		}

		private void BackupSqlScript(string tempSqlScriptFolder, string backupFolder, ImportPackageDTO entity)
		{
			string oldSqlScriptBackup = Path.Combine(backupFolder, "SQL");
			SetupHelper.FolderCreate(oldSqlScriptBackup, FolderCreateEnum.CreateTree);

			string sqlFolder = this.SqlScript(entity.IDTenant);
			if (!Directory.Exists(sqlFolder))
				SetupHelper.FolderCreate(sqlFolder, FolderCreateEnum.CreateTree);

			SetupHelper.FolderCopy(sqlFolder, oldSqlScriptBackup, null);
		}

		private void BackupExtensionBin(string tempExtensionBinFolder, string backupFolder, ImportPackageDTO entity)
		{
			string oldExtensionBinBackup = Path.Combine(backupFolder, "BIN");
			SetupHelper.FolderCreate(oldExtensionBinBackup, FolderCreateEnum.CreateTree);

			string binFolder = this.ExtensionBin(entity.IDTenant);
			if (!Directory.Exists(binFolder))
				SetupHelper.FolderCreate(binFolder, FolderCreateEnum.CreateTree);

			SetupHelper.FolderCopy(binFolder, oldExtensionBinBackup, null);
		}
	}
}
