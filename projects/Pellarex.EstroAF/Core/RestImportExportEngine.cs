/*
 * Runs imports and exports of a named item through the Import and Export modal engines and returns
 * results REST callers can use. Both Import overloads take the same path. They create the engine
 * and let PrepareImportEntity write the payload to a temporary file, zip it and load it as
 * ImportPackage. They then set the timeout and source type, run ImportFolder, flatten the
 * elaborated-file list to JSON strings and serialize the whole result. Export runs the Export
 * action synchronously for one primary key, unzips the returned package in a temporary folder and
 * hands back the single extracted file.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System;
using System.IO;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
	public class RestImportExportEngine : RestEngineBase
	{
		private ILogHelper mLog;

		public RestImportExportEngine(int idTenant, string dbSource, string user, string password, ILogHelper log = null) : base(idTenant, dbSource, user, password, null)
		{
			mLog = log;
		}

		public RestImportExportEngine(UserContext context, ILogHelper log = null) : base(context, null)
		{
			mLog = log;
		}

		/// <summary>
		/// XML variant: the text is written to the temporary file as is. The result is serialized
		/// even when it carries errors, so callers read the messages from the returned JSON.
		/// </summary>
		public string Import(string itemName, UIImportExportType importType, int timeout, string fileName, string xmlFileContent)
		{
			var engine = CreateImportEngine();

			var importEntity = PrepareImportEntity(itemName, fileName, (tempFile) =>
			{
				File.WriteAllText(tempFile, xmlFileContent);
			}, engine);

			importEntity.Timeout = timeout;

			importEntity.SourceType = ImportSourceType.XML;

			ResultEntity result = engine.ExecuteAction("ImportFolder");

			// ElaboratedFiles is read and flattened only when the message list has no errors;
			// otherwise the result is serialized untouched.
			if (!result.MessageList.HasErrors)
			{
				var importResultList = result.Data.Get<ObservableList1N<ImportFile, ImportFileResult>>("ElaboratedFiles");

				PrepareImportResultForJson(result, importResultList);
			}

			return JsonHelper.Serialize(result);
		}

		/// <summary>
		/// Excel variant: same steps as the XML overload, but it writes raw bytes and marks the
		/// source as EXCEL.
		/// </summary>
		public string Import(string itemName, UIImportExportType importType, int timeout, string fileName, byte[] excelFileContent)
		{
			Engines.ImportEngine engine = CreateImportEngine();

			var importEntity = PrepareImportEntity(itemName, fileName, (tempFile) =>
			{
				File.WriteAllBytes(tempFile, excelFileContent);
			}, engine);

			importEntity.Timeout = timeout;

			importEntity.SourceType = ImportSourceType.EXCEL;

			ResultEntity result = engine.ExecuteAction("ImportFolder");

			if (!result.MessageList.HasErrors)
			{
				var importResultList = result.Data.Get<ObservableList1N<ImportFile, ImportFileResult>>("ElaboratedFiles");

				PrepareImportResultForJson(result, importResultList);
			}

			return JsonHelper.Serialize(result);
		}

		#region Export
		public byte[] Export(string itemName, string pkvalue, UIImportExportType exportType, int timeout)
		{
			Engines.ExportEngine engine = CreateExportEngine();

			//Forzo l'export SYNC
			engine.UseSyncExport = true;

			var exportIetmEntity = PrepareExportEntity(itemName, pkvalue, engine);
			if (exportType == UIImportExportType.Excel)
			{
				exportIetmEntity.SourceType = ImportSourceType.EXCEL;
			}
			else
			{
				exportIetmEntity.SourceType = ImportSourceType.XML;
			}
			ResultEntity result = engine.ExecuteAction("Export");

			// The package is looked up under the item name plus .zip, so item Customers gives key
			// Customers.zip. Without that key an empty array is returned.
			var zipFileName = itemName + ".zip";
			if (result.Data.Contains(zipFileName))
			{
				//Passo 1 : Creo una cartella temporanea
				var tempFolderPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				// directory non esiste, me la creo
				SetupHelper.FolderCreate(tempFolderPath, FolderCreateEnum.DeleteIfExists);

				// The zip is written into the same folder it is extracted into; the search pattern
				// below never matches it.
				var zipFilePath = Path.Combine(tempFolderPath, itemName + ".zip");

				File.WriteAllBytes(zipFilePath, result.Data.Get<byte[]>(zipFileName));

				// estraggo il file dallo zip
				ZipHelper.Unzip(zipFilePath, tempFolderPath);

				// recupero il file estratto
				string filesearchpattern = null;
				// The pattern follows the SourceType chosen above: Excel yields *.xlsx and XML
				// yields *.xml.
				switch (exportIetmEntity.SourceType)
				{
					case ImportSourceType.JSON:
						filesearchpattern = "*.json";
						break;
					case ImportSourceType.EXCEL:
						filesearchpattern = "*.xlsx";
						break;
					default:
						filesearchpattern = "*.xml";
						break;
				}
				var fileList = Directory.GetFiles(tempFolderPath, filesearchpattern);

				// se c'e solo un file lo ritorno
				if (fileList.Length == 1)
				{
					return File.ReadAllBytes(fileList[0]);
				}
				// se ci sono 0 o più di uno ritorno byte[] empty
			}

			// Also reached when the result has no package, so callers get an empty array rather
			// than an exception.
			return new byte[] { };
		}

		private ImportEngine CreateImportEngine()
		{
			// Casts the modal created for the name Import; any other engine type there would throw
			// InvalidCastException.
			return (ImportEngine)EngineFactory.CreateModal("Import", null);
		}

		/// <summary>
		/// Returns the entity read from the engine with ImportItemName and ImportPackage filled in.
		/// saveFileContent decides how the payload reaches disk, which lets the text and binary
		/// imports share this path.
		/// </summary>
		private ImportEntity PrepareImportEntity(string itemName, string fileName, Action<string> saveFileContent, ImportEngine engine)
		{
			// Prepare Read
			var paramEntity = engine.ExecuteRead<ImportEntity>(new GenericParamEntity());

			// Prepare Import Entity
			paramEntity.ImportItemName = itemName;

			// creo un file temporaneo nella cartella temporanea di sistema
			var tempFolderPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			var tempFile = Path.GetFullPath(Path.Combine(tempFolderPath, fileName));
			// The trailing separator stops the prefix test from accepting a sibling folder whose
			// name merely starts with the same characters.
			var tempFolderFullPath = Path.GetFullPath(tempFolderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			// Rejects file names that resolve outside the temporary folder, such as ones
			// containing ..\ or an absolute path, before anything is created on disk.
			if (!tempFile.StartsWith(tempFolderFullPath, StringComparison.OrdinalIgnoreCase))
			{
				throw new ArgumentException("Invalid file name.", nameof(fileName));
			}
			SetupHelper.FolderCreate(tempFolderPath, FolderCreateEnum.DeleteIfExists);

			// salvo il contenuto del file nell'item temporaneo
			saveFileContent(tempFile);

			// prendo il file appena creato e zippo
			ZipHelper.ZipFile(tempFolderPath, tempFile, true);

			// imposto il file zippato come pacchetto di import da inviare all'engine
			tempFile = Path.Combine(tempFolderPath, Path.GetFileNameWithoutExtension(tempFile) + ".zip");
			// The package path comes from the file name, so data.xml becomes data.zip in the same
			// folder. Its bytes must be read here, before the folder is deleted below.
			paramEntity.ImportPackage = File.ReadAllBytes(tempFile);

			try
			{
				// Deletion failures are swallowed, so a locked temp folder never fails an import
				// that has already loaded its package.
				SetupHelper.FolderDelete(tempFolderPath);
			}
			catch (Exception)
			{
				// non posso fare niente, lascio al S.O. il recupero degli item superflui.
			}
			return paramEntity;
		}

		/// <summary>
		/// Replaces the ObservableList1N under ElaboratedFiles with a JSON string of its master
		/// rows. It also adds ElaboratedFileMessages with the unfiltered slave rows, so the final
		/// serialization of the result sees plain strings.
		/// </summary>
		private static void PrepareImportResultForJson(ResultEntity result, ObservableList1N<ImportFile, ImportFileResult> importResultList)
		{
			result.Data.Remove("ElaboratedFiles");
			result.Data["ElaboratedFiles"] = JsonHelper.Serialize(importResultList.Master.ToList());
			result.Data["ElaboratedFileMessages"] = JsonHelper.Serialize(importResultList.UnfilteredSlave.ToList());
		}

		private Engines.ExportEngine CreateExportEngine()
		{
			return (Engines.ExportEngine)EngineFactory.CreateModal("Export", null);
		}

		/// <summary>
		/// Reads the export entity with an ItemName parameter, then narrows it to one record: the
		/// filter compares the view's primary key column in its table with pkvalue.
		/// </summary>
		private ExportItemEntity PrepareExportEntity(string itemName, string pkvalue, Engines.ExportEngine engine)
		{
			var rep = new GenericParamEntity();
			rep.Parameters.Add(new DataParameter("ItemName", DataType.String, itemName));
			var paramEntity = engine.ExecuteRead<ExportItemEntity>(rep);

			paramEntity.ExportItemName = itemName;

			var dataListConfig = AppConfig.GetDataListConfig(itemName);

			// Prefers the view whose ListName equals the item name ignoring case, else the first
			// configured view.
			var dataListView = dataListConfig.Views.FirstOrDefault(a => a.ListName.ToLower() == itemName.ToLower())
							   ?? dataListConfig.Views.FirstOrDefault();
			paramEntity.ExportListName = dataListView.ListName;
			paramEntity.Filters = new DataParameters();

			var cardConfig = AppConfig.GetCardEngineConfig(itemName);

			var dataType = DataType.String;
			object pkValue = pkvalue;

			// Numeric keys are converted before filtering. For "42", a small-int key becomes Int16
			// 42 and any other numeric key becomes Int32 42, both tagged DataType.Int. Text that
			// is not a number makes Convert throw FormatException. Non-numeric keys stay strings.
			if (cardConfig.IsPrimaryKeyNumeric)
			{
				dataType = DataType.Int;

				if (cardConfig.IsPrimaryKeySmallInt)
				{
					pkValue = Convert.ToInt16(pkvalue);
				}
				else
				{
					pkValue = Convert.ToInt32(pkvalue);
				}
			}

			// passo il pkValue di una singola entity
			paramEntity.Filters.Add(new DataParameter("pkValue",
									dataListView.PrimaryKeyColumn,
									dataListView.TableName,
									dataType,
									Operator.Equal,
									pkValue));
			return paramEntity;
		}
		#endregion
	}
}
