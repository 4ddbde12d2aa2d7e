/*
 * Serves report items through the REST parameter engine base. Each item name is turned into a
 * report engine by EngineFactory.CreateReport, which is read to get its parameter entity and then
 * executed to produce a result. The output format comes from an optional ReportOutputType field in
 * the request JSON and defaults to PDF. Binary results are returned as Base64 text. When changes
 * are applied from JSON, the ReportSources array is read token by token into new ReportSource
 * objects, and each source's Files array into ReportFile objects. Once that apply completes, the
 * manager's CallVBScriptFetchReportFeatures method is invoked by reflection.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class RestReportEngine : RestParamEngineBase
    {
        /// <summary>
        /// Both constructors only forward to the base; the log helper may be left out.
        /// </summary>
        public RestReportEngine(int idTenant, string dbSource, string user, string password, ILogHelper log = null) : base(idTenant, dbSource, user, password, log)
        {

        }

        public RestReportEngine(UserContext context, ILogHelper log=null) : base(context, log)
        {

        }

        /// <summary>
        /// This read path hands the caller's parameter entity to the engine, while the override
        /// taking an engine reads with a null entity.
        /// </summary>
        protected override AbstractParamEntity ReadCore(string itemName, GenericParamEntity paramEntity)
        {
            var engine = EngineFactory.CreateReport(itemName, null);
            return engine.ExecuteRead(paramEntity);
        }

        protected override CommonBusinessBase CreateEngine(string itemName)
        {
            return EngineFactory.CreateReport(itemName, null);
        }
        /// <summary>
        /// Only a ReportEngineBase can be read here; any other engine type throws
        /// NotImplementedException.
        /// </summary>
        protected override AbstractParamEntity ExecuteRead(CommonBusinessBase engine)
        {
            var reportEngine = engine as ReportEngineBase;
            if (reportEngine != null)
            {
                return reportEngine.ExecuteRead(null)
;
            }
            throw new NotImplementedException();
        }
        /// <summary>
        /// Needs both a ReportEngineBase and an AbstractReportEntity, otherwise it throws
        /// NotImplementedException. The json text must parse as a JSON object, because
        /// JObject.Parse runs before the output type is looked up.
        /// </summary>
        protected override ResultEntity Execute(CommonBusinessBase engine, AbstractParamEntity entity, string json)
        {
            var reportEngine = engine as ReportEngineBase;
            if (reportEngine != null)
            {
                var reportEntity = entity as AbstractReportEntity;
                if (reportEntity != null)
                {
                    var jobj = JObject.Parse(json);
                    ReportOuputType outType = ReportOuputType.PdfFormat;
                    // A missing key, or a value Enum.TryParse rejects such as "xyz", keeps
                    // PdfFormat; with no ignoreCase argument the match is case-sensitive.
                    if (jobj.ContainsKey("ReportOutputType") &&
                    Enum.TryParse<ReportOuputType>(jobj["ReportOutputType"].Value<string>(), out var outArgv))
                    {
                        outType = outArgv;
                    }

                    return reportEngine.Execute(reportEntity, outType);
                }
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Binary results become Base64, so 3 bytes give 4 characters. A binary result whose Bytes
        /// is null is turned into an exception whose message is the result's message texts joined
        /// with ", ". Any other result type uses the base serialization.
        /// </summary>
        protected override string SerializeResultEntity(ResultEntity result)
        {
            var reportResult = result as BinaryResultEntity;
            if(reportResult != null)
            {
                if (reportResult.Bytes != null)
                {
                    return Convert.ToBase64String(reportResult.Bytes);
                }
                else
                {
                    throw new Exception(string.Join(", ", result.MessageList.Select(a => a.Text).ToArray()));
                }
            }
            return base.SerializeResultEntity(result);
        }

        /// <summary>
        /// Handles only the ReportSources property. It returns true for that property even when its
        /// value is not a ReportSources instance, in which case no tokens are read here, and it
        /// returns false for every other property.
        /// </summary>
        internal override bool ApplyChangesWithManagerOnStartArray(JsonTextReader reader, WorkingObjectWithManager workingObject, 
            EventWaitHandle ewAllDataChangedCompeted, EventWaitHandle ewhDataSlaveChanged)
        {
            if (workingObject.CurrentPropertyName == "ReportSources")
            {
                var reportSources = workingObject.GetPropertyValue() as ReportSources;
                if(reportSources != null)
                {
                    ApplyChangesToReportSourcesWithManager(reader, reportSources, ewAllDataChangedCompeted, ewhDataSlaveChanged);

                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each source is added to the collection before its properties are applied. Reading
        /// returns at the EndArray that closes the sources array.
        /// </summary>
        private void ApplyChangesToReportSourcesWithManager(JsonTextReader reader, ReportSources reportSources, EventWaitHandle ewhDataChangedFinished, EventWaitHandle ewhDataSlaveChanged)
        {
            // A null workingObject means the reader is between source objects; it is cleared at
            // each EndObject.
            WorkingObjectWithManager workingObject = null;
            ReportSource reportSource = null;
            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        reportSource = new ReportSource();
                        workingObject = CreateWorkingObjectWithManager(reportSource, ewhDataChangedFinished);
                        reportSources.Add(reportSource);
                        break;
                    case JsonToken.EndObject:
                        reportSource = null;
                        workingObject = null;
                        break;
                    case JsonToken.EndArray:
                        // With no open source, this EndArray is the closing bracket of the sources
                        // array. An EndArray inside a source belongs to a nested array that is not
                        // Files, and it is passed over.
                        if (workingObject == null)
                        {
                            return;
                        }
                        break;
                    case JsonToken.PropertyName:
                        workingObject.SetCurrentProperty(reader.Value);
                        break;
                    case JsonToken.StartArray:
                        // The file reader consumes a Files array up to and including its EndArray,
                        // so that bracket never reaches this loop.
                        if (workingObject.CurrentPropertyName == "Files")
                        {
                            ApplyChangesToReportFileWithManager(reader, workingObject, reportSource);
                        }
                        break;
                    case JsonToken.Null:
                    case JsonToken.Date:
                    case JsonToken.Float:
                    case JsonToken.Integer:
                    case JsonToken.String:
                    case JsonToken.Boolean:
                        // Each scalar goes to the property named by the most recent PropertyName
                        // token on the current source.
                        workingObject.SetPropertyValue(reader.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Each file is added to the source and made the current sub-entity, so following
        /// properties go to it. Only integer and string values are applied. The parent entity is
        /// restored at each EndObject; reading returns at the EndArray that closes the files.
        /// </summary>
        private static void ApplyChangesToReportFileWithManager(JsonTextReader reader, WorkingObjectWithManager workingObject, ReportSource reportSource)
        {
            ReportFile rf = null;
            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        rf = new ReportFile();
                        reportSource.Files.Add(rf);
                        // Property writes go to this file until RestoreParentEntity runs at its
                        // EndObject.
                        workingObject.SetSubEntity(rf);
                        break;
                    case JsonToken.PropertyName:
                        workingObject.SetCurrentProperty(reader.Value);
                        break;
                    case JsonToken.Integer:
                    case JsonToken.String:
                        workingObject.SetPropertyValue(reader.Value);
                        break;
                    case JsonToken.EndObject:
                        workingObject.RestoreParentEntity();
                        rf = null;
                        break;
                    case JsonToken.EndArray:
                        // A null rf means no file object is open, so this EndArray closes the
                        // Files array and the reader is left on it.
                        if (rf == null)
                        {
                            return;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The base completion runs first. The manager's CallVBScriptFetchReportFeatures is then
        /// called by reflection with no arguments.
        /// </summary>
        protected override void OnApplyChangesWithManagerCompleted(object managerSym, string json)
        {
            base.OnApplyChangesWithManagerCompleted(managerSym, json);
            managerSym.GetType().GetMethod("CallVBScriptFetchReportFeatures").Invoke(managerSym, null);
        }

        /// <summary>
        /// An item is allowed only when AppConfig reports the REST report service as enabled for
        /// that item name and the current user's database source.
        /// </summary>
        protected override bool CheckRESTSecurityOnItemCore(string itemName)
        {
            return AppConfig.IsRestReportServiceEnable(UserContext.Current.DatabaseInfo.DBSource, itemName);
        }

        /// <summary>
        /// Reports support no actions, so every call throws.
        /// </summary>
        protected override ResultEntity ExecuteActionCore(string action, CommonBusinessBase engine)
        {
            throw new NotImplementedException();
        }
    }
}
