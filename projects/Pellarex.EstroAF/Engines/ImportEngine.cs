/*
 * Imports a zipped package of records into the card item named by the entity's ImportItemName and
 * reports a per-record outcome. The "ImportFolder" action unzips the package into a temporary
 * folder. XML files are rewritten by an optional item-specific DAL and then streamed into JSON
 * that follows the entity type's properties. Excel files are turned into a list of JSON strings,
 * and JSON files are used as they are. Each JSON record is saved through RestCardEngine on a pool
 * thread, one at a time, while the caller waits. The outcomes go into two lists linked by
 * IdImportFile, and those lists are returned as "ElaboratedFiles" in the result's Data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines.Core;
using CardConfig = Pellarex.EstroAF.Core.CardConfig;
using MenuItemConfig = Pellarex.EstroAF.Core.MenuItemConfig;

namespace Pellarex.EstroAF.Engines
{
    public class ImportEngine : ModalEngineBase
    {
        #region Constructors
        protected ImportEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        /// <summary>
        /// Hides the base Entity with a typed view of the same mEntity instance, so the cast fails
        /// if the base ever holds a different entity type.
        /// </summary>
        protected new ImportEntity Entity { get { return (ImportEntity)mEntity; } }

        /// <summary>
        /// The base builds the entity, and this method only sets the import defaults: an empty
        /// result list, XML as the source and UI format, and a Timeout of 15.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            var retList = (ImportEntity)base.Read(param);

            retList.ElaboratedFiles = CreateElaboratedList(new List<ImportFile>(), new List<ImportFileResult>());

            retList.SourceType = ImportSourceType.XML;
            retList.UIImportType = UIImportExportType.Xml;
            retList.Timeout = 15;

            return retList;
        }

        /// <summary>
        /// Pairs each ImportFile with its ImportFileResult rows through the integer IdImportFile,
        /// which is the 1-based counter given to each record during an import.
        /// </summary>
        private ObservableList1N<ImportFile, ImportFileResult> CreateElaboratedList(List<ImportFile> importFile, List<ImportFileResult> importFileResults)
        {
            return new ObservableList1N<ImportFile, ImportFileResult>(importFile, importFileResults, new PropertyRelation("IdImportFile", "IdImportFile", DataType.Int));
        }

        /// <summary>
        /// Only "ImportFolder" is handled here, and every other action name returns the base
        /// result, which is replaced by an empty ResultEntity when it is null.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
			// ReSharper disable once AssignNullToNotNullAttribute
			var ret = base.Action(actionName) ?? new ResultEntity();

            if (actionName == "ImportFolder")
            {
                // The log is null when RESTLogLocation is not configured, so every log call below
                // uses the null-conditional operator.
                var log = CreateImportLog();
                log?.Write($"IMPORT", LogLevel.Warning);
                log?.Write($"(Action) Entity.ImportItemName: {Entity.ImportItemName}");
                log?.Write($"(Action) Entity.SourceType: {Entity.SourceType}");
                log?.Write($"(Action) Entity.Timeout: {Entity.Timeout}");

				if (Entity.ImportPackage != null && Entity.ImportPackage.Length > 0)
                {
                    string xmlPath;
                    // The package is extracted before the switch, and the finally block below
                    // removes the folder whatever the switch does.
                    var unzippedFolder = UnzipImportPackage(log);

                    try
                    {
                        #region switch Entity.SourceType

                        switch (Entity.SourceType)
                        {
                            case ImportSourceType.XML:
                                // The XML pass writes a .json file next to each .xml and deletes
                                // the .xml, so the following ImportJsonFile call reads the
                                // generated JSON files.
                                TranslateImportXmlFile(unzippedFolder, log);

                                ImportJsonFile(ret, unzippedFolder, log);

                                break;

                            case ImportSourceType.EXCEL:
                                // Only the first matching workbook in the top level of the folder
                                // is imported.
                                xmlPath = Directory.EnumerateFiles(unzippedFolder, "*.xls?", SearchOption.TopDirectoryOnly).FirstOrDefault();
                                var jsonEntityList = TranslateImportExcelFile(xmlPath, log);
                                ImportJsonEntityList(ret, jsonEntityList, Path.GetFileName(xmlPath), log);

                                break;

                            case ImportSourceType.JSON:
                                ImportJsonFile(ret, unzippedFolder, log);
                                break;
                        }
                        
                        #endregion
                    }
                    finally
                    {
                        // Cleanup errors are swallowed so that a failure to delete temporary files
                        // cannot replace the result or an exception that is already propagating
                        // from the try block.
                        try
                        {
                            foreach (var file in Directory.GetFiles(unzippedFolder))
                            {
                                File.Delete(file);
                            }
                            Directory.Delete(unzippedFolder, true);
                        }
                        catch (Exception) { }
                    }
                }
                else
                {
                    log?.Write("Nessun file da importare");
                }

                log?.Write("Fine importazione", LogLevel.Warning);
                // The log is written to a uniquely named CONVERT_<guid>.txt file only when it is
                // an ImportExportLog, and it is written after the folder has been cleaned up.
                if(log is ImportExportLog ieLog)
                    ieLog.SaveToFile(Path.Combine(ConfigurationManager.AppSettings["RESTLogLocation"], $"CONVERT_{Guid.NewGuid().ToString()}.txt"));
                return ret;
            }

            return ret;
        }

        private ILogHelper CreateImportLog()
        {
            return !string.IsNullOrEmpty(ConfigurationManager.AppSettings["RESTLogLocation"])
                       ? new ImportExportLog()
                       : null;
        }

        /// <summary>
        /// Treats every file left in the folder as one JSON record and imports the files in the
        /// order that Directory.GetFiles returns them.
        /// </summary>
        private void ImportJsonFile(ResultEntity result, string zipFolder, ILogHelper log)
        {
            var fileList = Directory.GetFiles(zipFolder);

            if (fileList.Length == 0)
            {
                log?.Write("Nessun file json da importare", LogLevel.Info);
                result.MessageList.Add(new MessageItem("Nessun file da importare"));
                return;
            }

            var config = AppConfig.GetCardConfig(Entity.ImportItemName);
            var menuConfig = AppConfig.GetMenuItem(Entity.ImportItemName);
            // The key property is looked up once per import and is used later to read the new
            // record's key back from each save result.
            var pkPropInfo = GetPkPropertyInfo(config.PrimaryKeyName, menuConfig.EntityQualifiedName);

            var importFile = new List<ImportFile>();
            var importFileResults = new List<ImportFileResult>();
            var counter = 1;
            foreach (var file in fileList)
            {
                // A new handle is made for each file, and WaitOne blocks until the pool thread
                // signals it in its finally block. Because of this only one worker runs at a time,
                // and the shared result lists are never written from two threads at once.
                var ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                string fileContent = File.ReadAllText(file);
                string fileName = Path.GetFileName(file);
                // For XML packages the JSON file name is reported under its .xml name, so
                // "order_1.json" is shown as "order_1.xml".
                if (Entity.SourceType == ImportSourceType.XML)
                    fileName = Path.ChangeExtension(fileName, ".xml");
                ImportJsonFileCore(ewh, config, UserContext.Current, counter, fileName, fileContent, importFile, importFileResults, pkPropInfo);
                ewh.WaitOne();

                counter++;
                ewh.Reset();
            }

            // The lists are wrapped in the related list only after every worker has finished, so
            // the result holds one ImportFile for each input file.
            result.Data.Add("ElaboratedFiles", (IObservableList1N)CreateElaboratedList(importFile, importFileResults));
        }

        /// <summary>
        /// Does the same as ImportJsonFile for JSON strings taken from a workbook, and labels each
        /// record as "&lt;workbook&gt; riga &lt;n&gt;" with n counting from 1.
        /// </summary>
        private void ImportJsonEntityList(ResultEntity result, List<string> jsonList, string excelFileName, ILogHelper log)
        {
            if (jsonList.Count == 0)
            {
                log?.Write("Nessun json da importare", LogLevel.Info);
                result.MessageList.Add(new MessageItem("Nessun da importare"));
                return;
            }
            var config = AppConfig.GetCardConfig(Entity.ImportItemName);
            var menuConfig = AppConfig.GetMenuItem(Entity.ImportItemName);
            var pkPropInfo = GetPkPropertyInfo(config.PrimaryKeyName, menuConfig.EntityQualifiedName);


            var importFile = new List<ImportFile>();
            var importFileResults = new List<ImportFileResult>();
            var counter = 1;
            foreach (var jsonItem in jsonList)
            {
                var ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                ImportJsonFileCore(ewh, config, UserContext.Current, counter, $"{excelFileName} riga {counter}", jsonItem, importFile, importFileResults, pkPropInfo);

                ewh.WaitOne();
                counter++;
                ewh.Reset();
            }

            result.Data.Add("ElaboratedFiles", (IObservableList1N)CreateElaboratedList(importFile, importFileResults));
        }

        /// <summary>
        /// Finds the entity property that holds the primary key by comparing, case-insensitively,
        /// either the property name or its Column attribute name with pkFieldName. For example, a
        /// key "ID_ORDER" matches a property Id marked [Column("ID_ORDER")]. It returns null when
        /// no property matches.
        /// </summary>
        private PropertyInfo GetPkPropertyInfo(string pkFieldName, string entityQualifiedName)
        {
            var properties = Type.GetType(entityQualifiedName).GetProperties();
            var propertiesList = properties.Select(
                     a => new
                     {
                         Name = a.Name,
                         ColumnAttribute = a.GetCustomAttribute<ColumnAttribute>(),
                         PropInfo = a
                     });
            var pkProperty = propertiesList
                .FirstOrDefault(a => a.Name.ToLower() == pkFieldName.ToLower() || a.ColumnAttribute != null && a.ColumnAttribute.Name.ToLower() == pkFieldName.ToLower());

            return pkProperty?.PropInfo;
        }

        /// <summary>
        /// Runs a single save on the thread pool and always sets ewh when it finishes, so the
        /// caller's WaitOne returns even when the save throws. The lists it is given are the
        /// caller's shared lists.
        /// </summary>
        private void ImportJsonFileCore(
            EventWaitHandle ewh, CardConfig config, UserContext ctx,
            int counter, string file, string fileContent,
            List<ImportFile> importFileList, List<ImportFileResult> importFileResultList, PropertyInfo pkPropInfo)
        {
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    // The user context is captured on the calling thread and passed in, because
                    // UserContext.Current is read before the work item is queued.
                    var ce = new RestCardEngine(ctx, false);
                    // Saves the record as a new card, and the JSON string it returns is read back
                    // through the private result classes at the end of this file.
                    var saveResult = ce.Update(Entity.ImportItemName, fileContent, CardEntityState.Added);

                    var importResult = JsonHelper.Deserialize<JsonResultEntity>(saveResult);
                    var pkValue = GetPkValue(config, pkPropInfo, importResult);
                    var jsonTemp = JObject.Parse(fileContent);
                    // A record whose JSON has "WarningOff": 1 counts as successful when it has no
                    // Error messages. Otherwise any message at all, even an Info message, marks it
                    // as failed. For example, one Warning message gives success with WarningOff =
                    // 1 and failure without it.
                    var WarningOffOnSave = false;
                    var WarningOffProperty = jsonTemp.Property("WarningOff");
                    if (WarningOffProperty != null)
                    {
                        WarningOffOnSave = WarningOffProperty.Value.Value<int>() == 1;
                    }

                    var importFile = new ImportFile
                    {
                        FileName = file,
                        IdImportFile = counter,
                        PkValue = pkValue,
                        Success = WarningOffOnSave ? !importResult.MessageList.HasErrors : importResult.MessageList.Count == 0,
                    };

                    importFileList.Add(importFile);
                    if (importFile.Success)
                    {
                        // A success row is added before the save's own messages so that it is
                        // listed first for that IdImportFile.
                        importFileResultList.Add(new ImportFileResult
                        {
                            IdImportFile = counter,
                            Message = $"Nuovo item {config.ItemName} creato con chiave {config.PrimaryKeyName} = {pkValue}",
                            MessageType = MessageType.Info
                        });
                    }

                    foreach (var message in importResult.MessageList)
                    {
                        importFileResultList.Add(new ImportFileResult
                        {
                            IdImportFile = counter,
                            Message = message.Text,
                            MessageType = message.Type
                        });
                    }
                }
                catch (Exception ex)
                {
                    // On any exception the record is still listed, with no key and Success set to
                    // false, so the counter ids stay complete, and the exception text becomes its
                    // only result row.
                    importFileList.Add(new ImportFile
                    {
                        FileName = file,
                        IdImportFile = counter,
                        PkValue = null,
                        Success = false,
                    });

                    importFileResultList.Add(new ImportFileResult
                    {
                        IdImportFile = counter,
                        Message = ex.Message,
                        MessageType = MessageType.Error
                    });

                    ex.AddInfo("itemName", config?.ItemName);
                    ex.AddInfo("file", file);

                    AppConfig.SaveServerError(nameof(ImportEngine), nameof(ImportJsonFileCore), ex);
                }
                finally
                {
                    ewh.Set();
                }
            });
        }

        /// <summary>
        /// Reads the new record's key from the save result's Data bag by comparing the key name
        /// case-insensitively with the key property name. Numeric keys become Int16 or Int32
        /// depending on IsPrimaryKeySmallInt, and other keys become strings. When the key is
        /// absent, a numeric key yields 0 and any other key yields null.
        /// </summary>
        private object GetPkValue(CardConfig config, PropertyInfo propInfo, JsonResultEntity importResult)
        {
            object pkValue = null;
            var keyValue = importResult.Data.FirstOrDefault(a => a.Key.ToLower() == propInfo.Name.ToLower());
            if (keyValue != null)
            {
                if (config.IsPrimaryKeyNumeric)
                {
                    // For example, a Data value of 42 read as Int64 becomes an Int32 42, or an
                    // Int16 when the key is a small int.
                    pkValue = config.IsPrimaryKeySmallInt ? Convert.ToInt16(keyValue.Value) : Convert.ToInt32(keyValue.Value);
                }
                else
                {
                    pkValue = Convert.ToString(keyValue.Value);
                }
            }
            else
            {
                if (config.IsPrimaryKeyNumeric)
                {
                    pkValue = config.IsPrimaryKeySmallInt ? 0 : 0;
                }
            }

            return pkValue;
        }

        /// <summary>
        /// Returns one JSON string per record produced by the item's Excel DAL. The workbook is
        /// deleted in the finally block whether conversion succeeds or fails, and errors are logged
        /// with the file name and then rethrown.
        /// </summary>
        private List<string> TranslateImportExcelFile(string excelFilePath, ILogHelper log)
        {
            var config = AppConfig.GetMenuItem(Entity.ImportItemName);
            var file = Path.GetFileName(excelFilePath);

            try
            {
                log?.Write("Conversione file " + file);
                var dal = ExcelImportExportDALFactory.Create(Entity.ImportItemName);
                return dal.FromXls(excelFilePath);
            }
            catch (Exception ex)
            {
                ex.AddInfo("File", file);
                log?.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
                throw;
            }
            finally
            {
                if (File.Exists(excelFilePath))
                {
                    File.Delete(excelFilePath);
                }
            }
        }

        /// <summary>
        /// Converts each top-level .xml file in place, and the finally block deletes every .xml
        /// file, including XmlContentInfo.xml, which is skipped. The first failure stops the loop
        /// and is rethrown with the file name added.
        /// </summary>
        private void TranslateImportXmlFile(string zipFolder, ILogHelper log)
        {
            log?.Write("Translate XML->JSON", LogLevel.Warning);

            var config = AppConfig.GetMenuItem(Entity.ImportItemName);
            var entityType = Type.GetType(config.EntityQualifiedName);
            log?.Write("(TranslateImportXmlFile) Entity type: " + entityType.Name);

            foreach (var xmlFile in Directory.EnumerateFiles(zipFolder, "*.xml", SearchOption.TopDirectoryOnly))
            {
                string file = Path.GetFileName(xmlFile);
                try
                {
                    if (file != "XmlContentInfo.xml")
                        {
                            log?.Write("(TranslateImportXmlFile) File: " + file);

                            // The DAL rewrite must come first because the JSON conversion reads
                            // the same file path after the DAL has overwritten it.
                            ConvertFileWithXmlDAL(xmlFile, log);

                            TranslateImportXmlFileCore(xmlFile, entityType, log);
                        }

                }
                catch (Exception ex)
                {
                    ex.AddInfo("File", file);
                    log?.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
                    throw;
                }
                finally
                {
                    if (File.Exists(xmlFile))
                    {
                        File.Delete(xmlFile);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the item's optional XML DAL to a file and writes the converted document back
        /// over the same path. When no DAL is defined, the file is left untouched.
        /// </summary>
        private void ConvertFileWithXmlDAL(string fileName, ILogHelper log)
        {
            try
            {
                IXMLDAL dal;
                dal = XMLDALFactory.Create(Entity.ImportItemName);
                if (dal != null)
                {
                    log?.Write("(ConvertFileWithXmlDAL) Converting with DAL XML: " + dal.GetType().Name);

                    XDocument docFile = null;
                    var encoding = Encoding.Default;
                    // The reader is created with byte-order-mark detection turned on, and Peek
                    // forces a read so that CurrentEncoding reports the detected encoding. Without
                    // a byte order mark it stays Encoding.Default.
                    using (StreamReader sr = new StreamReader(fileName, Encoding.Default, true))
                    {
                        sr.Peek();
                        encoding = sr.CurrentEncoding;
                    }

                    log?.Write("(ConvertFileWithXmlDAL) Default encoding: " + Encoding.Default.ToString());
                    log?.Write("(ConvertFileWithXmlDAL) File encoding: " + encoding.ToString());

                    var sr2 = new StreamReader(fileName, encoding);
                    docFile = XDocument.Load(sr2);
                    sr2.Close();
                    sr2.Dispose();

                    // If no byte order mark changed the encoding, the document is loaded again
                    // from the file as UTF-8, and that second load replaces the first.
                    if (encoding == Encoding.Default)
                    {
                        byte[] encodedBytes = encoding.GetBytes(docFile.ToString());
                        int? index = encodedBytes.FirstOrDefault(a => a > 127);
                        if (index.HasValue)
                        {
                            //rischio di un file creato su pc win con charset codepage 65001 che non è nativo genera caratteri strani nei campi alfanumerici
                            //https://it.wikipedia.org/wiki/Tabella_di_conversione_dei_caratteri_OEM
                            var sr3 = new StreamReader(fileName, Encoding.UTF8);
                            docFile = XDocument.Load(sr3);
                            sr3.Close();
                            sr3.Dispose();
                        }
                    }

                    docFile = dal.Convert(docFile);

                    // File.WriteAllText writes UTF-8, so the rewritten file no longer keeps its
                    // original encoding.
                    File.WriteAllText(fileName, docFile.ToString());
                    log?.Write("(ConvertFileWithXmlDAL) Xml Converted in: " + fileName);
                }
                else
                {
                    log?.Write("(ConvertFileWithXmlDAL) DAL XML not defined");
                }
            }
            catch (Exception ex)
            {
                ex.AddInfo("itemName", mItemName);
                throw;
            }
        }

        /// <summary>
        /// Streams one XML file into an indented JSON file in the same folder. The first element
        /// found is treated as an instance of entityType and is converted by
        /// ConvertXmlObjectToJson.
        /// </summary>
        private void TranslateImportXmlFileCore(string xmlFile, Type entityType, ILogHelper log)
        {
            var jsonFile = Path.Combine(Path.GetDirectoryName(xmlFile), Path.GetFileNameWithoutExtension(xmlFile) + ".json");
            // Chooses a free name, so if "a.json" already exists the file becomes "a_1.json", then
            // "a_2.json", and so on.
            if (File.Exists(jsonFile))
            {
                var postFix = 1;
                do
                {
                    jsonFile = Path.Combine(Path.GetDirectoryName(xmlFile), Path.GetFileNameWithoutExtension(xmlFile) + "_" + (postFix++) + ".json");
                } while (File.Exists(jsonFile));
            }

            log?.Write("(TranslateImportXmlFileCore) Target file " + Path.GetFileName(jsonFile));

            // A null XmlResolver means that no external DTDs or entities are fetched while the
            // file is read.
            var xtr = new XmlTextReader(xmlFile) { XmlResolver = null };
            var jwr = new JsonTextWriter(new StreamWriter(jsonFile))
            {
                Formatting = Newtonsoft.Json.Formatting.Indented
            };
            try
            {
                while (xtr.Read())
                {
                    switch (xtr.NodeType)
                    {
                        case XmlNodeType.Element:
                            ConvertXmlObjectToJson(xtr, jwr, entityType.Name, entityType, string.Empty, log);
                            break;
                    }
                }
            }
            finally
            {
                if (xtr != null)
                {
                    xtr.Close();
                    xtr.Dispose();
                }

                if (jwr != null)
                {
                    // Closing the JSON writer also closes the StreamWriter it wraps, which must
                    // happen before the file is read back just below.
                    jwr.Flush();
                    jwr.Close();
                }
            }

            log?.Write("(TranslateImportXmlFileCore) JSON file converted:");
            log?.Write(File.ReadAllText(jsonFile));
        }

        /// <summary>
        /// Writes one JSON value by parsing xmlValue according to the lowercased CLR type name of
        /// propertyType, and the numeric and date parsing uses the current culture. Enums are
        /// written as Int16. Any type name not listed, such as "nullable`1", reaches the default
        /// branch and throws.
        /// </summary>
        private static void SetJsonValue(string xmlValue, JsonWriter jwr, Type propertyType, string propName, ILogHelper log)
        {
            if (propertyType != null)
            {
                var typeName = propertyType.Name.ToLower();
                if (propertyType.IsEnum)
                    typeName = "int16";

                switch (typeName)
                {
                    case "int16": jwr.WriteValue(Convert.ToInt16(xmlValue)); break;
                    case "int32": jwr.WriteValue(Convert.ToInt32(xmlValue)); break;
                    case "int64": jwr.WriteValue(Convert.ToInt64(xmlValue)); break;
                    case "decimal": jwr.WriteValue(Convert.ToDecimal(xmlValue)); break;
                    case "double": jwr.WriteValue(Convert.ToDouble(xmlValue)); break;
                    case "datetime":
                        // An empty date is written as the database null-date value instead of
                        // failing to parse.
                        if (String.IsNullOrEmpty(xmlValue))
                            jwr.WriteValue((DateTime)DBHelper.NullDateValue);
                        else
                            jwr.WriteValue(Convert.ToDateTime(xmlValue));
                        break;
                    case "string":
                        jwr.WriteValue(xmlValue);
                        break;
                    case "boolean":
                        // Only "0", "1", "false" and "true", compared case-insensitively, are
                        // accepted as booleans.
                        switch (xmlValue.ToLower())
                        {
                            case "0":
                            case "false":
                                jwr.WriteValue(false);
                                break;
                            case "1":
                            case "true":
                                jwr.WriteValue(true);
                                break;
                            default:
                                {
                                    log?.Write("(SetValue) cannot convert " + xmlValue + " to bool", LogLevel.Error);
                                    throw new Exception("Tipo non importabile: " + propertyType.Name.ToLower());
                                }
                        }
                        break;
                    default:
                        log?.Write("(SetValue) " + propertyType.Name + " not supported", LogLevel.Error);
                        throw new Exception("Tipo non importabile: " + propertyType.Name.ToLower());
                }
                log?.Write("(SetValue) " + propName + " = " + xmlValue);

            }
            else
            {
                // A null type means the XML element had no matching property or column, so the XML
                // does not fit the expected entity shape.
                throw new Exception("Xml con formato inatteso");
            }
        }

        /// <summary>
        /// Writes a JSON array whose items take their type from the list type's first generic
        /// argument. Each child element is converted as an object named after its own tag. The
        /// method returns when it reaches the end tag that has the array's element name.
        /// </summary>
        private void ConvertXmlArrayToJson(XmlTextReader xtr, JsonWriter jwr, string arrayElementName, Type arrayType, ILogHelper log)
        {
            var entityType = arrayType.GetGenericArguments()[0];
            jwr.WriteStartArray();

            log?.Write("(ConvertXmlArrayToJson) Array entity type: " + entityType.Name);

            while (xtr.Read())
            {
                switch (xtr.NodeType)
                {
                    case XmlNodeType.Element:
                        ConvertXmlObjectToJson(xtr, jwr, xtr.LocalName, entityType, arrayElementName, log);
                        break;

                    case XmlNodeType.EndElement:
                        if (arrayElementName == xtr.LocalName)
                        {
                            jwr.WriteEndArray();
                            return;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Converts one XML element, whose start tag has already been read, into a JSON object, and
        /// stops at the end tag whose name matches entityName case-insensitively. Simple values are
        /// handled over several nodes: the start tag writes the property name, then either a Text
        /// or CDATA node writes the value, or the end tag writes it when the element had no text,
        /// which tempPropInfo records.
        /// </summary>
        private void ConvertXmlObjectToJson(XmlTextReader xtr, JsonWriter jwr, string entityName, Type entityType, string entityPropertyName, ILogHelper log)
        {
            try
            {
                PropertyInfo objProperty = null, tempPropInfo = null;

                jwr.WriteStartObject();

                log?.Write("(ConvertXmlObjectToJson) Entity Type " + entityName);

                while (xtr.Read())
                {
                    switch (xtr.NodeType)
                    {
                        case XmlNodeType.Element:
                            var logPrefix = "(ConvertXmlObjectToJson) XML Element " + xtr.LocalName;
                            var localName = xtr.LocalName;
                            // A dotted tag keeps only the part after the first dot, so
                            // "Order.Lines" is matched as the property "Lines".
                            if (localName.Contains("."))
                            {
                                localName = localName.Substring(localName.IndexOf(".", 0) + 1);
                            }
                            objProperty = entityType.GetProperties().FirstOrDefault(a => a.Name.ToLower() == localName.ToLower());
                            if (objProperty != null)
                            {
                                logPrefix += " -> Entity property " + objProperty.Name;
                            }
                            else
                            {
                                // These grouping attributes are not entity properties, but they
                                // are copied as JSON properties. The extra Read moves to their
                                // text, which is consumed here so that the Text case below does
                                // not handle it again.
                                if (Regex.IsMatch(localName, @"IgnoreDefaultData|ForceDefaultDataList|ForcePropertyOrder",
                                    RegexOptions.IgnoreCase))
                                {
                                    //Proprietà attributive di raggruppamento da importare così come sono
                                    logPrefix += " -> Added Property " + localName;
                                    log?.Write(" -> Added Property " + localName);

                                    jwr.WritePropertyName(localName);

                                    xtr.Read();
                                    
                                    if (Regex.IsMatch(localName, @"IgnoreDefaultData", RegexOptions.IgnoreCase))
                                    {
                                        // IgnoreDefaultData is normalised to 0 or 1, and any other
                                        // value is copied unchanged as a string.
                                        switch (xtr.Value.ToLower())
                                        {
                                            case "false":
                                            case "0":
                                                jwr.WriteValue(0);
                                                break;

                                            case "true":
                                            case "1":
                                                jwr.WriteValue(1);
                                                break;

                                            default:
                                                jwr.WriteValue(xtr.Value);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        jwr.WriteValue(xtr.Value);
                                    }
                                    continue;
                                }
                                else
                                {
                                    logPrefix += " -> No Entity property";
                                    log?.Write(logPrefix);
                                    // Any other unknown element is skipped, together with all of
                                    // its children, up to the end tag at the same depth, and no
                                    // JSON is written for it.
                                    var unknownDepth = xtr.Depth;
                                    if (!xtr.IsEmptyElement)
                                    {
                                        while (xtr.Read() && !(xtr.NodeType == XmlNodeType.EndElement && xtr.Depth == unknownDepth)) { }
                                    }
                                    continue;
                                }
                            }

                            // Properties of list types become JSON arrays, and an empty tag such
                            // as <Lines/> becomes an empty array.
                            if (typeof(IObservableList).IsAssignableFrom(objProperty.PropertyType) ||
                                typeof(IList).IsAssignableFrom(objProperty.PropertyType))
                            {

                                jwr.WritePropertyName(localName);
                                if (xtr.IsEmptyElement)
                                {
                                    logPrefix += "(empty)";
                                    jwr.WriteStartArray();
                                    jwr.WriteEndArray();
                                    continue;
                                }
                                log?.Write(logPrefix);

                                if (objProperty.PropertyType.IsGenericType)
                                {
                                    log?.Write("(ConvertXmlObjectToJson) Convert " + objProperty.PropertyType.Name + "(" + objProperty.PropertyType.GetGenericArguments()[0].Name + ") to json array");
                                }
                                else
                                {
                                    log?.Write("(ConvertXmlObjectToJson) Convert " + objProperty.PropertyType.Name + " to json array");
                                }

                                ConvertXmlArrayToJson(xtr, jwr, xtr.LocalName, objProperty.PropertyType, log);

                                log?.Write("(ConvertXmlObjectToJson) Array conversion completed");
                            }
                            else
                            {
                                if (objProperty.PropertyType.IsValueType || objProperty.PropertyType == typeof(string) || objProperty.PropertyType == typeof(DateTime))
                                {
                                    logPrefix += " (type = " + objProperty.PropertyType.Name + ")";

                                    jwr.WritePropertyName(localName);

                                    log?.Write(logPrefix);

                                    // A self-closing tag produces no Text or EndElement node, so
                                    // the type's default value is written right away.
                                    if (xtr.IsEmptyElement)
                                    {
                                        SetJsonValue(DBHelper.GetDefaultValue(objProperty.PropertyType).ToString(), jwr, objProperty.PropertyType, objProperty.Name, log);
                                    }
                                    else
                                    {
                                        // Remembered so that a later Text node, or the end tag,
                                        // can write the value under the property name just
                                        // written.
                                        tempPropInfo = objProperty;
                                    }
                                }
                                else
                                {
                                    switch (xtr.LocalName)
                                    {
                                        // Extensions are typed from the card configuration and not
                                        // through reflection. entityPropertyName is empty at the
                                        // root and names the parent property for nested objects,
                                        // and it selects the slave configuration.
                                        case "Extensions":
                                            ConvertXmlExtensionsObjectToJson(xtr, jwr, Entity.ImportItemName, entityPropertyName, log);
                                            break;

                                        default:
                                            jwr.WritePropertyName(localName);

                                            if (xtr.IsEmptyElement)
                                            {
                                                log?.Write("(ConvertXmlObjectToJson) " + logPrefix + " null");
                                                jwr.WriteNull();
                                            }
                                            else
                                            {
                                                // A nested object recurses with its own tag as the
                                                // stop name and its property name as the slave name
                                                // for any Extensions inside it.
                                                ConvertXmlObjectToJson(xtr, jwr, xtr.LocalName, objProperty.PropertyType, objProperty.Name, log);
                                            }
                                            break;
                                    }
                                }
                            }
                            break;

                        //Parte 1: è il valore di una proprietà semplice
                        case XmlNodeType.Text:
                        //Parte 3: è il CDATA di una proprietà semplice
                        case XmlNodeType.CDATA:
                            tempPropInfo = null;
                            // Clearing tempPropInfo first stops the following end tag from writing
                            // the value a second time.
                            SetJsonValue(xtr.Value, jwr, objProperty.PropertyType, objProperty.Name, log);
                            break;

                        case XmlNodeType.EndElement:
                            //Parte 2
                            if (tempPropInfo != null)
                            {
                                // Reached for an element with no text, such as <Name></Name>,
                                // where Value is empty on an EndElement node, so an empty string
                                // is parsed for that property's type.
                                SetJsonValue(xtr.Value, jwr, tempPropInfo.PropertyType, tempPropInfo.Name, log);
                                tempPropInfo = null;
                            }

                            if (entityName.ToLower() == xtr.LocalName.ToLower())
                            {
                                jwr.WriteEndObject();

                                log?.Write("(ConvertXmlObjectToJson) " + entityName + " end");
                                return;
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Adds the entity, type, slave property and current tag to the exception data
                // before rethrowing, to show where in the XML the conversion failed.
                ex.AddInfo(nameof(entityName), entityName);
                ex.AddInfo(nameof(entityType), entityType.Name);
                ex.AddInfo(nameof(entityPropertyName), entityPropertyName);
                if (xtr != null) 
                    ex.AddInfo("xtr.LocalName", xtr.LocalName ?? "n.d.");

                throw;
            }

        }

        /// <summary>
        /// Writes the Extensions element as a JSON object whose child tags become properties.
        /// Values are typed by the item's extension definitions, or by the named slave's
        /// definitions when a slave with that key exists. A self-closing Extensions tag becomes
        /// null.
        /// </summary>
        private void ConvertXmlExtensionsObjectToJson(XmlTextReader xtr, JsonWriter jwr, string itemName, string slaveName, ILogHelper log)
        {
            jwr.WritePropertyName("Extensions");
            if (xtr.IsEmptyElement)
            {
                jwr.WriteNull();
                log?.Write("(ConvertXmlExtensionsObjectToJson) Extensions empty");
                return;
            }

            jwr.WriteStartObject();

            var logPrefix = "(ConvertXmlExtensionsObjectToJson) Extensions";

            var config = AppConfig.GetCardEngineConfig(itemName);
            var customFields = new List<FieldColumnInfo>();
            if (config.Extension != null && config.Extension.Definitions != null && config.Extension.Definitions.Count > 0)
            {
                customFields = config.Extension.Definitions;
            }
            if (!string.IsNullOrEmpty(slaveName))
            {
                logPrefix += " Slave: " + slaveName;
                // The slave key is compared case-insensitively. When there is no match the
                // KeyValuePair is the default one with a null Value, so the item-level definitions
                // stay in use.
                var slaveConfig = config.SlavesConfig.FirstOrDefault(a => a.Key.ToLower() == slaveName.ToLower());
                if (slaveConfig.Value != null)
                {
                    customFields = slaveConfig.Value.Extension.Definitions;
                }
            }

            log?.Write($"{logPrefix} {customFields.Count} custom fields");

            FieldColumnInfo columnConfig = null;
            var isText = false;
            var lastColName = string.Empty;

            while (xtr.Read())
            {
                switch (xtr.NodeType)
                {
                    case XmlNodeType.Element:
                        jwr.WritePropertyName(xtr.LocalName);

                        // Field names are matched case-sensitively, and a tag with no definition
                        // has its text written as a string.
                        columnConfig = customFields.FirstOrDefault(a => a.Name == xtr.LocalName);
                        lastColName = xtr.LocalName;

                        isText = false;
                        break;

                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                        if (columnConfig != null)
                        {
                            SetJsonValue(xtr.Value, jwr, columnConfig.ColumnType, lastColName, log);
                        }
                        else
                        {
                            SetJsonValue(xtr.Value, jwr, typeof(string), lastColName, log);
                        }
                        isText = true;
                        break;

                    case XmlNodeType.EndElement:
                        if (xtr.LocalName == "Extensions")
                        {
                            jwr.WriteEndObject();
                            logPrefix = null;
                            return;
                        }

                        // A child tag with no text writes its value at the end tag by using its
                        // column type.
                        if (!isText)
                        {
                            SetJsonValue(xtr.Value, jwr, columnConfig.ColumnType, lastColName, log);
                        }

                        lastColName = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the package bytes to a temporary file and extracts them into a new random folder
        /// under the temp path, keeping only the extensions that belong to the source type, with
        /// JSON as the fallback. The zip file is deleted, and the caller must remove the returned
        /// folder.
        /// </summary>
        private string UnzipImportPackage(ILogHelper log)
        {
            var zippedPackage = Path.GetTempFileName();
            File.WriteAllBytes(zippedPackage, Entity.ImportPackage);

            var unzippedFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var filterFileExtensions = string.Empty;
            switch (Entity.SourceType)
            {
                case ImportSourceType.XML:
                    filterFileExtensions = ".xml";
                    break;

                case ImportSourceType.EXCEL:
                    filterFileExtensions = ".xls|.xlsx";
                    break;

                default:
                    filterFileExtensions = ".json"; break;
            }
            log?.Write("(UnzipImportPackage) Unzip in " + unzippedFolder);
            ZipHelper.Unzip(zippedPackage, unzippedFolder, filterFileExtensions);

            File.Delete(zippedPackage);
            return unzippedFolder;
        }

        #region Internal classes for deserializing import result

        /// <summary>
        /// Mirrors the JSON returned by RestCardEngine.Update, so that the save result's Data bag
        /// and messages can be read here.
        /// </summary>
        private class JsonResultEntity
        {
            public bool HasMessages { get; set; }

            public bool HasData { get; set; }


            public List<JsonDataBagItem> Data { get; set; }

            public JsonMessageList MessageList { get; set; }
        }

        private class JsonDataBagItem
        {
            public string Key { get; set; }

            public Object Value { get; set; }
        }

        private class JsonMessageItem
        {
            public string Text { get; set; }

            public MessageType Type { get; set; }
        }

        /// <summary>
        /// Each Has* property is true when at least one message of that type is present.
        /// </summary>
        private class JsonMessageList : List<JsonMessageItem>
        {
            public bool HasErrors => this.FirstOrDefault(a => a.Type == MessageType.Error) != null;

            public bool HasWarnings => this.FirstOrDefault(a => a.Type == MessageType.Warning) != null;

            public bool HasInfos => this.FirstOrDefault(a => a.Type == MessageType.Info) != null;
        }

        #endregion

    }
}
