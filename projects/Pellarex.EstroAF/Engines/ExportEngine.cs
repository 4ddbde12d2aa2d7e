/*
 * Exports the records of a configured list view as a zip of per-record JSON or XML files, or as
 * one Excel workbook, and reports the outcome through a single-row polling temp table. Read sets
 * the entity defaults and Action sends "Export" to DoExport and "CheckState" to DoCheckState.
 * DoExport collects the primary keys with GetPkValues, works out which properties to include from
 * the chosen schema, creates the polling table seeded with START, and then runs DoExportCore
 * either inline or on a thread-pool worker. DoExportCore reads and serializes each record, builds
 * the zip, and writes END plus the serialized result through SavePollingTable. DoCheckState reads
 * that row back, so the polling table is the only state shared between the request and the worker.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines.Core;
using Pellarex.EstroAF.Engines.Factory;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Pellarex.EstroAF.Engines
{
    /// <summary>
    /// Modal engine whose state lives in the base mEntity; the Entity property exposes it with its
    /// export-specific type.
    /// </summary>
    public class ExportEngine : ModalEngineBase
    {
        /// <summary>
        /// When true, DoExport runs the export on the calling thread, drops the polling table and
        /// returns the final result. When false, which is the default, it queues the work and
        /// returns the polling table at once.
        /// </summary>
        public bool UseSyncExport { get; set; }
        protected ExportEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Throws InvalidCastException if the base entity is not an ExportItemEntity.
        /// </summary>
        protected ExportItemEntity Entity => (ExportItemEntity)mEntity;

        /// <summary>
        /// Starts from the base entity and overrides its defaults: Top 1000 becomes the row cap of
        /// the key query in GetPkValues, the schema names are read from config for the "ItemName"
        /// parameter, and the output defaults to XML.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            ExportItemEntity item = (ExportItemEntity)base.Read(param);
            item.Top = 1000;
            item.ExportSchemaList = AppConfig.ReadExportSchemaNames(Convert.ToString(param.Parameters["ItemName"].Value));
            item.SourceType = ImportSourceType.XML;
            item.UIExportType = UIImportExportType.Xml;
            
            return item;
        }

        /// <summary>
        /// Any action name other than the two handled ones returns an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "Export":
                    result = DoExport();
                    break;
                case "CheckState":
                    result = DoCheckState();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Refresh reloads the polling table and the first row is used. Until the state is END, the
        /// result holds only ExportedPk, which is 0 after START. At END it is the result
        /// DoExportCore serialized, either the zip bytes or a failure message, with ExportedPk
        /// added. An empty result comes back when there is no table or no row.
        /// </summary>
        ResultEntity DoCheckState()
        {
            if (Entity.PollingTable != null)
            {
                Refresh(Entity.PollingTable);
                ExportPollingEntity model = Entity.PollingTable.OfType<ExportPollingEntity>().FirstOrDefault();
                if (model != null)
                {
                    ResultEntity result = new ResultEntity();
                    // Exact, case-sensitive match against the state string written by
                    // SavePollingTable.
                    if (model.ExportState == "END")
                        result = (ResultEntity)SerializeHelper.DataContractDeserialize(model.ResultEntity);
                    result.Data.Add(nameof(model.ExportedPk), model.ExportedPk);
                    return result;
                }
            }

            return new ResultEntity();
        }

        ResultEntity DoExport()
        {
            ResultEntity result = new ResultEntity();
            ILogHelper logMsg = null;
            try
            {
                // Logging is on only when the setting is exactly "true". Otherwise logMsg stays
                // null, and every ?.Write here and in DoExportCore, through exportParams.Log, is
                // skipped.
                if (ConfigurationManager.AppSettings["EnableExportXmlLog"] == "true")
                {
                    var logFileName = GetLogFileName();
                    logMsg = new FileLogHelper(logFileName, false);
                    // Runs after the log helper is created for the new file and deletes older logs
                    // of the same extension in that folder.
                    CleanLogFolder(logFileName);
                }
                logMsg?.Write("Lettura configurazione", LogLevel.Detail);

                #region config
                MenuItemConfig menuItem = AppConfig.GetMenuItem(Entity.ExportItemName);
                if (menuItem == null)
                {
                    logMsg?.Write("MenuItemConfig " + Entity.ExportItemName + " non valido", LogLevel.Error);
                    throw new Exception("Voce di menù '" + Entity.ExportItemName + "' non definita");
                }
                
                logMsg?.Write("Entity Type: " + (menuItem.EntityQualifiedName ?? "null"));
                Type entityType = TypeHelper.Create(menuItem.EntityQualifiedName).GetType();
                #endregion

                #region get primary key
                // If counting is enabled and more rows match than keys were fetched, the export is
                // refused and the result carries PkCount and RecordExcluded instead. For example,
                // with Top 1000 and 1500 matching rows, 1500 > 1000, so the method returns before
                // any polling table is created. With IgnoreCount the count is int.MinValue and
                // this check is skipped.
                var pkValueInfo = GetPkValues(Entity.ExportItemName, Entity.ExportListName, Entity.Filters, Entity.IgnoreCount);
                if (!Entity.IgnoreCount && pkValueInfo.PkCount > pkValueInfo.PkValues.Count)
                {
                    result.Data.Add("PkCount", pkValueInfo.PkCount);
                    result.Data.Add("RecordExcluded", true);
                    return result;
                }
                #endregion

                //----PRENDO LA CONFIGURAZIONE DA UTILIZZARE DAL FILE XML CON LA LISTA DELLE PROPRETIES
                SchemaDefaultInfos propWithMinTypeInfos = AppConfigEngine.ReadXMLProperties(Entity.ExportItemName);
                List<ExportProperty> exportProperties = new List<ExportProperty>();
                List<string> includedProperties = new List<string>();
                // Minimal uses only the minimal properties, named "SlaveName.PropertyName" when a
                // slave name is set. Standard leaves the list empty. Any other schema takes the
                // configured schema properties and then appends each minimal property not already
                // listed, so minimal properties are always part of a custom schema.
                switch (Entity.ExportSchemaValue)
                {
                    case ExportSchemaEnum.Minimal:
                        includedProperties.AddRange(propWithMinTypeInfos.MinimalProperties.Select(a => !String.IsNullOrEmpty(a.SlaveName) ? a.SlaveName + "." + a.PropertyName : a.PropertyName));
                        break;

                    case ExportSchemaEnum.Standard:
                        break;

                    default:
                        exportProperties = AppConfig.ReadExportSchema(Entity.ExportItemName, Entity.ExportSchemaName);
                        includedProperties = exportProperties.Select(a => a.PropertyName).ToList();
                        var minTypeInfos = propWithMinTypeInfos.MinimalProperties.Select(a=> !String.IsNullOrEmpty(a.SlaveName) ? a.SlaveName + "." + a.PropertyName : a.PropertyName);
                        var missingProps = minTypeInfos.Where(a => !includedProperties.Contains(a));
                        includedProperties.AddRange(missingProps);
                        break;
                }

                #region temp_table
                //Create Temp Table
                var tempTable = CreateTempTable<ExportPollingEntity>("PollingTable", "SELECT CAST('' As VARCHAR(30)) as [ExportState], 0 as [ExportedPk], CAST('' AS VARCHAR(MAX)) as [ResultEntity] INTO " + TempTablePlaceHolder + " WHERE 1=0");
                SavePollingTable(tempTable.TableName, "START", 0, null);
                #endregion

                // Gathers what DoExportCore needs into one object so it can be passed as the
                // thread-pool state argument.
                ExportEngineParams exportParams = new ExportEngineParams()
                {
                    TempTableName = tempTable.TableName,
                    ItemName = Entity.ExportItemName,
                    ListName = Entity.ExportListName,
                    Schema = Entity.ExportSchemaName,
                    SourceType = Entity.SourceType,
                    Top = Entity.Top,
                    PkValues = pkValueInfo.PkValues,
                    IncludedProperties = includedProperties,
                    Log = logMsg
                };

                // PollingTable is set first so that DoCheckState can read the END row DoExportCore
                // has just written. The table is dropped only after that read.
                if (UseSyncExport)
                {
                    Entity.PollingTable = tempTable;
                    DoExportCore(exportParams);
                    result = DoCheckState();
                    DropTempTable(tempTable);
                    return result;
                }
                else
                {
                    // Returns at once with the temp table in the result data. DoCheckState reports
                    // progress only once Entity.PollingTable refers to that table. Exceptions
                    // inside the worker are handled by DoExportCore itself and never reach the
                    // catch below.
                    ThreadPoolHelper.QueueUserWorkItem(new WaitCallback(x => DoExportCore((ExportEngineParams)x)), exportParams);
                    result.Data.Add(tempTable);
                    return result;
                }
            }
            
            catch (Exception ex)
            {
                ex.AddInfo("ExportItemName", this.Entity.ExportItemName);
                ex.AddInfo("ExportListName", this.Entity.ExportListName);
                ex.AddInfo("Schema", this.Entity.ExportSchemaName);
                ex.AddInfo("SourceType", this.Entity.SourceType);
                ex.AddInfo("Top", this.Entity.Top);
                logMsg?.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
                throw;
            }
        }
        /// <summary>
        /// Deletes files in the log file's folder that share its extension and were last written
        /// more than 7 days ago. For "x.txt" the pattern is "*.txt". Any IO error is swallowed, so
        /// cleanup never stops an export.
        /// </summary>
        private static void CleanLogFolder(string logFilePath)
        {
            string logPath = Path.GetDirectoryName(logFilePath);
            if (Directory.Exists(logPath))
            {
                try
                {
                    var logFiles = Directory.GetFiles(logPath, "*" + Path.GetExtension(logFilePath)).ToList();
                    foreach (var logFile in logFiles)
                    {
                        if (File.GetLastWriteTimeUtc(logFile) < DateTime.UtcNow.AddDays(-7))
                            File.Delete(logFile);
                    }
                }
                catch (Exception){}
            }
        }


        #region utils
        /// <summary>
        /// Quotes each dot-separated part as an SQL Server identifier. One outer pair of brackets
        /// is stripped with "]]" unescaped, then the name is rebracketed with "]" escaped. For
        /// example, "t.[Na]]me]" gives "[t].[Na]]me]", and null gives "[]". A dot inside brackets
        /// still splits the name.
        /// </summary>
        private static string QuoteOrderByField(string field)
        {
            return string.Join(".", (field ?? string.Empty).Split('.').Select(p =>
            {
                var name = p.Trim();
                if (name.Length >= 2 && name.StartsWith("[") && name.EndsWith("]"))
                    name = name.Substring(1, name.Length - 2).Replace("]]", "]");
                return "[" + name.Replace("]", "]]") + "]";
            }));
        }

        /// <summary>
        /// The path is ServerFilesPath/Log/ExportEngine/&lt;item&gt;_&lt;list&gt;_&lt;time&gt;.txt.
        /// Characters not allowed in file names are removed only when the name fails the validity
        /// check.
        /// </summary>
        private string GetLogFileName()
        {
            var logFilePath = Path.Combine(ConfigurationManager.AppSettings["ServerFilesPath"], "Log", "ExportEngine");
            SetupHelper.FolderCreate(logFilePath, FolderCreateEnum.DeleteIfExists);
            var logFileName = Entity.ExportItemName + "_" + Entity.ExportListName + "_" + DateHelper.ToHMS(DateTime.UtcNow.ToIt()) + ".txt";
            if (!FileHelper.IsValidName(logFileName))
                logFileName = logFileName.RemoveForbiddenCharacters();
            return Path.Combine(logFilePath, logFileName);
        }
        /// <summary>
        /// Runs inline or on the worker. Every exception is caught, logged, and turned into an END
        /// row with ExportedPk 0 and a failure message, so the poller sees END once this method
        /// finishes, unless SavePollingTable itself fails.
        /// </summary>
        private void DoExportCore(ExportEngineParams exportParams)
        {
            DateTime tStart = DateTime.UtcNow;
            ResultEntity result = new ResultEntity();

            try
            {
                //init
                exportParams.Log?.Write($"Inizio esportazione", LogLevel.Detail);
                exportParams.Log?.Write($"ExportSchema: {exportParams.Schema}");
                exportParams.Log?.Write($"ItemName: {exportParams.ItemName}");
                exportParams.Log?.Write($"ListName: {exportParams.ListName}");
                exportParams.Log?.Write($"Top: {exportParams.Top}");
                exportParams.Log?.Write($"pk da esportare: {exportParams.PkValues.Count}");

                // cartella temp
                string tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                SetupHelper.FolderCreate(tempFolder, FolderCreateEnum.SkipIfExists);
                exportParams.Log?.Write($"export temp folder: {tempFolder}", LogLevel.Info);

                //ciclo esportazione

                List<JsonHelperPropertyIgnore> countRestCardProps = null;
                List<string> readyToConvertXls = new List<string>();

                CardEngineBase dalInstance = EngineFactory.CreateCardEngine(exportParams.ItemName);
                DateTime tPartialStart = DBHelper.NullDateValue;
                DateTime tRecordStart = DBHelper.NullDateValue;
                int exportedPk = 0;
                string recordMessage = string.Empty;

                // Each key is read through the card engine and serialized. Timings for the read,
                // JSON and XML steps are appended to recordMessage and written as one log line per
                // record.
                foreach (var pkValue in exportParams.PkValues)
                {
                    // The file name is the key's ToString plus ".json"; the XML branch changes the
                    // extension.
                    string fileName = Path.Combine(tempFolder, pkValue + ".json");


                    #region estrai e serializza l'oggetto
                    recordMessage = string.Empty;
                    tPartialStart = DateTime.UtcNow;
                    tRecordStart = tPartialStart;
                    var cardValue = dalInstance.ExecuteRead(pkValue);

                    recordMessage = $"pk {pkValue.ToString()} READ {(DateTime.UtcNow - tRecordStart).TotalMilliseconds}ms";
                    tRecordStart = DateTime.UtcNow;

                    // se ancora non è stata elaborata genera la lista delle proprietà da ignorare
                    if (countRestCardProps is null)
                        countRestCardProps = JSonPropertyHelper.GetIgnorePropertyList((ICustomTypeDescriptor)cardValue, exportParams.IncludedProperties);

                    string jsonValue = JsonHelper.Serialize(cardValue, new JsonHelperOptions 
                                                                               { 
                                                                                   ForceRestResolver = false, 
                                                                                   IgnoreProperties = countRestCardProps 
                                                                               });


                    recordMessage += $" JSON {(DateTime.UtcNow - tRecordStart).TotalMilliseconds}ms";
                    tRecordStart = DateTime.UtcNow;

                    //ignora le proprietà non richieste
                    #endregion

                    switch (exportParams.SourceType)
                    {
                        case ImportSourceType.JSON:

                            File.WriteAllText(fileName, jsonValue);
                            tRecordStart = DateTime.UtcNow;
                            break;

                        case ImportSourceType.XML:
                            fileName = Path.ChangeExtension(fileName, ".xml");
                            JSonPropertyHelper.ExportToXml(fileName, exportParams.ItemName, jsonValue );
                            recordMessage += $" XML {(DateTime.UtcNow - tRecordStart).TotalMilliseconds}ms";
                            tRecordStart = DateTime.UtcNow;
                            break;
                        case ImportSourceType.EXCEL:
                            readyToConvertXls.Add(jsonValue);
                            break;
                    }
                    exportParams.Log?.Write($"{recordMessage} Totale {(DateTime.UtcNow - tPartialStart).TotalMilliseconds}ms");
                    exportedPk++;
                }

                // All collected records go into one "<ItemName>.xlsx". If the factory returns
                // null, no workbook is written and the zip is still built. Conversion errors get
                // the xlsDAL context and go on to the outer catch.
                if (exportParams.SourceType == ImportSourceType.EXCEL)
                {
                    string filePath = Path.Combine(tempFolder, exportParams.ItemName + ".xlsx");
                    try
                    {
                        var excelDal = ExcelImportExportDALFactory.Create(exportParams.ItemName);
                        if (excelDal != null)
                            excelDal.ToXls(readyToConvertXls, filePath);
                    }
                    catch (Exception ex)
                    {
                        ex.AddInfo("xlsDAL", exportParams.ItemName);
                        throw;
                    }
                    exportParams.Log?.Write($"CONVERSIONE EXCEL {(DateTime.UtcNow - tRecordStart).TotalMilliseconds}ms");
                    tRecordStart = DateTime.UtcNow;
                }

                ////convert ZIP
                string zipName = Path.Combine(tempFolder, exportParams.ItemName + ".zip");
                ZipHelper.Zip(tempFolder, zipName);
                exportParams.Log?.Write($"GENERAZIONE ZIP {(DateTime.UtcNow - tRecordStart).TotalMilliseconds}ms");
                tRecordStart = DateTime.UtcNow;

                //Save content into Entity
                var zipExported = File.ReadAllBytes(zipName);

                // The bytes are stored under "<ExportItemName>.zip". DoExport fills
                // exportParams.ItemName from the same entity value.
                result.Data.Add(Entity.ExportItemName + ".zip", zipExported);

                exportParams.Log?.Write($"SAVE ZIP {(DateTime.UtcNow - tRecordStart).TotalMilliseconds}ms");
                tRecordStart = DateTime.UtcNow;

                SetupHelper.FolderDelete(tempFolder);
                exportParams.Log?.Write($"Pulizia folder temp");

                // DataContract serialization matches the DataContractDeserialize call in
                // DoCheckState that reads the ResultEntity column.
                SavePollingTable(exportParams.TempTableName, "END", exportedPk, SerializeHelper.DataContractSerialize(result, false));
            }
            catch (Exception ex)
            {
                exportParams.Log?.Write(ExceptionHelper.ToString(ex), LogLevel.Error);
                result.MessageList.Add(new MessageItem("Esportazione fallita.", -1));
                SavePollingTable(exportParams.TempTableName, "END", 0, SerializeHelper.DataContractSerialize(result, false));
            }
            finally
            {
                exportParams.Log?.Write($"Fine elaborazione, totale {((DateTime.UtcNow - tStart).ToString("hh\\:mm\\:ss\\.ffff"))}");
            }
        }

        /// <summary>
        /// Keeps the table at exactly one row by deleting all rows and inserting the new state in
        /// one transaction, so the two steps commit together. Values are passed as parameters and
        /// the table name is interpolated. On error the transaction is rolled back and the
        /// exception swallowed, leaving the previous row in place.
        /// </summary>
        private void SavePollingTable(string tableName, string state, int pkExported, string content)
        {
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                var parameters = new DataParameters()
                {
                    new DataParameter("state", DataType.String, state),
                    new DataParameter("pkExported", DataType.Int, pkExported),
                    new DataParameter("content", DataType.String, content)
                };

                db.Open();
                db.BeginTransaction();
                db.ExecuteCommand($"DELETE FROM {tableName}");
                db.ExecuteCommand($"INSERT INTO {tableName}([ExportState], [ExportedPk], [ResultEntity]) VALUES(@state, @pkExported, @content)", parameters);
                db.CommitTransaction();
            }
            catch (Exception)
            {
                if (db.IsTranctionActive)
                    db.RollbackTransaction();
            }
            finally
            {
                if (db.IsConnectionOpened)
                    db.Close();
            }
        }

        /// <summary>
        /// Sets ExportedPk on every row of the polling table; any error is swallowed.
        /// </summary>
        private void UpdatePollingStateCounter(string tableName, int count)
        {
            try
            {
                DataDB db = DataDBFactory.DBCreate();
                db.ExecuteCommand($"UPDATE {tableName} SET [ExportedPk] = {count}");
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Works one level deep. It removes the object itself when it has no properties. Otherwise
        /// it drops properties that are null, that are empty objects, or that are arrays which are
        /// empty or become empty after their empty-object elements are removed. Array elements are
        /// cast to JObject, so an array holding other token types throws InvalidCastException.
        /// </summary>
        private void RemoveEmptyPropertyCore(JObject jObject)
        {
            if (jObject.Count == 0)
                jObject.Remove();
            else
            {
                foreach (JProperty prop in jObject.Properties().ToList())
                {
                    switch (prop.Value.Type)
                    {
                        case JTokenType.Object:
                            if (((JObject)prop.Value).Count == 0)
                                prop.Remove();
                            break;
                        case JTokenType.Array:
                            var o = (JArray)prop.Value;
                            if (o.Count == 0)
                                prop.Remove();
                            else
                            {
                                foreach (var x in o.ToList())
                                {
                                    if (((JObject)x).Count == 0)
                                        x.Remove();
                                }
                                if (o.Count == 0)
                                    prop.Remove();
                            }
                            break;
                        case JTokenType.Null:
                            prop.Remove();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the key query from the list view config with Top applied, and returns the keys
        /// and, unless ignored, the total count of matching rows. The pseudo-filters
        /// "#USER_ORDERBY#" and "#USER_ORDERBY_CRITERIA#" become the ORDER BY and are removed from
        /// the passed collection before the rest becomes the WHERE clause. A criteria value of true
        /// means ASC.
        /// </summary>
        private ExportEnginePkValueInfo GetPkValues(string exportItemName, string exportListName, DataParameters filters, bool ignoreCount)
        {
            List<object> pkValues = new List<object>();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            string sql = null;
            CardEngineConfig card = AppConfig.GetCardEngineConfig(exportItemName);
            var gridInfo = AppConfig.GetDataListConfig(exportItemName).Views[exportListName];
            string tableName = "";
            if (!String.IsNullOrEmpty(gridInfo.TableName))
                tableName = gridInfo.TableName + ".";

            SqlSelectHelper list = null;
            if (gridInfo.IsFromCatalog == false)
            {
                // Plain-SQL view: the key column is qualified with the view's table name when one
                // is configured.
                list = new SqlSelectHelper(gridInfo.Sql);
                list.Top = Entity.Top.ToString();
                list.Select = tableName + card.PrimaryKeyName;

                if (filters != null && filters.Count > 0)
                {
                    if (filters.Contains("#USER_ORDERBY#"))
                    {
                        string order = ((bool)filters["#USER_ORDERBY_CRITERIA#"].Value) ? " ASC " : " DESC";
                        string orderByField = Convert.ToString(filters["#USER_ORDERBY#"].Value);
                        list.OrderBy = QuoteOrderByField(orderByField) + " " + order;
                        filters.Remove("#USER_ORDERBY#");
                        filters.Remove("#USER_ORDERBY_CRITERIA#");
                    }

                    //va usata questa funzione per convertire il campi col giusto alias
                    foreach (DataParameter item in filters)
                    {
                        // Filter field names are mapped from view aliases to the underlying field
                        // names.
                        item.FieldName = list.GetFieldNameFromAlias(item.FieldName);
                    }
                }
            }
            else //da catalogo con query custom
            {
                // Catalog view: the SQL and default ordering come from the stored custom view.
                SysCustomViewDAL daogrid = new SysCustomViewDAL("DL");
                SysCustomView customGrid = daogrid.GetSqlView(Entity.ExportItemName + "_" + Entity.ExportListName, gridInfo.Sql, false);
                list = new SqlSelectHelper(customGrid.Sql);
                list.Top = Entity.Top.ToString();
                list.Select = card.PrimaryKeyName ?? "";
                list.OrderBy = customGrid.OrderBy;

                if (filters != null && filters.Count > 0)
                {
                    if (filters.Contains("#USER_ORDERBY#"))
                    {
                        string order = ((bool)filters["#USER_ORDERBY_CRITERIA#"].Value) ? " ASC " : " DESC";
                        string orderByField = Convert.ToString(filters["#USER_ORDERBY#"].Value);
                        if (orderByField.Contains("."))
                            orderByField = orderByField.Split('.')[1];
                        list.OrderBy = QuoteOrderByField(orderByField) + " " + order;
                        filters.Remove("#USER_ORDERBY#");
                        filters.Remove("#USER_ORDERBY_CRITERIA#");
                    }

                    //per le viste da catalogo è bene togliere il nome della tabella perchè c'è già l'alias
                    foreach (DataParameter item in filters.Cast<DataParameter>().Where(a=>!String.IsNullOrEmpty(a.TableName)))
                    {
                        item.TableName = null;
                    }
                }
            }

            string filtersAsString = null;
            // Filters are ANDed with any existing WHERE clause and are also passed as command
            // parameters to both queries.
            if (filters?.Count > 0)
            {
                filtersAsString = DataParametersConverter.ToDbWhereStatement(filters);
                if (string.IsNullOrEmpty(list.Where))
                    list.Where = filtersAsString;
                else
                    list.Where = list.Where + " AND " + filtersAsString;
            }
            sql = list.Sql;
            db.ExecuteRead(dt, sql, filters);

            // The key type follows the card config: short for small-int keys, int for other
            // numeric keys, and string otherwise.
            foreach (DataRow row in dt.Rows)
            {
                if (card.IsPrimaryKeyNumeric)
                {
                    if (card.IsPrimaryKeySmallInt)
                        pkValues.Add(row.GetField<short>(card.PrimaryKeyName));
                    else
                        pkValues.Add(row.GetField<int>(card.PrimaryKeyName));
                }
                else
                    pkValues.Add(row.GetField<string>(card.PrimaryKeyName));
            }
            // The count reuses the same query with Top and ORDER BY cleared and the select wrapped
            // in COUNT, so it counts every matching row, not only the capped ones. For example,
            // "T.Id" becomes "COUNT(T.Id)". int.MinValue marks a count that was not run.
            var pkCount = int.MinValue;
            if (!ignoreCount)
            {
                list.Top = null;
                list.Select = $"COUNT({list.Select})";
                list.OrderBy = null;
                pkCount = db.ExecuteScalar<int>(list.ToString(), filters);
            }
            return new ExportEnginePkValueInfo()
            {
                PkCount = pkCount,
                PkValues = pkValues
            };
        }
        #endregion

        /// <summary>
        /// Return pair of GetPkValues: the capped key list and the uncapped count.
        /// </summary>
        private class ExportEnginePkValueInfo
        {
            public int PkCount { get; set; }
            public List<object> PkValues { get; set; }
        }

        /// <summary>
        /// Parameter bag passed as the thread-pool state object; PkValues and IncludedProperties
        /// start as empty lists.
        /// </summary>
        private class ExportEngineParams
        {
            public string TempTableName { get; set; }
            public List<object> PkValues { get; set; } = new List<object>();
            public string Schema { get; internal set; }
            public string ItemName { get; set; }
            public string ListName { get; set; }
            public List<string> IncludedProperties { get; set; } = new List<string>();
            public int Top { get; set; }
            public ILogHelper Log { get; set; }
            public ImportSourceType SourceType { get; set; }
        }
    }
}
