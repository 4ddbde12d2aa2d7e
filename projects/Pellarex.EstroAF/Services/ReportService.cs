/*
 * Exposes reports: configuration, schedules, execution, parameter reads, templates and the DE
 * viewer and designer calls. Each engine-backed method asks EngineFactory for a new report engine.
 * Schedule changes go through a new ReportSchedulerEngine, while schedule lists come from
 * AppConfigEngine. Read follows the same temp-table sequence as the modal service: update through
 * TempTableEngine, read, and on failure roll back a newly added record and rethrow. The three DE
 * methods receive the report entity as a JSON string and rebuild it with SerializeHelper before
 * handing it to the engine.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Services
{
    public class ReportService
    {
        public ReportConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetReportConfig(itemName);
        }

        public void UpdateSchedule(ReportScheduleEntity schedule)
        {
            new ReportSchedulerEngine().Update(schedule);
        }
        public void DeleteSchedule(string reportItemName, string scheduleName)
        {
            new ReportSchedulerEngine().Delete(reportItemName, scheduleName);
        }

        /// <summary>
        /// Schedules are listed from the application configuration; this class uses
        /// ReportSchedulerEngine only for Update and Delete.
        /// </summary>
        public List<ReportScheduleEntity> GetReportSchedules(string reportName)
        {
            return AppConfigEngine.GetSchedulesForReport(reportName);
        }

        /// <summary>
        /// Runs the report directly on the given entity, without the temp-table update and rollback
        /// that Read performs.
        /// </summary>
        public BinaryResultEntity ExecuteReport(string itemName, AbstractReportEntity entity, ReportOuputType outputType)
        {
            var eng = EngineFactory.CreateReport(itemName, null);
            return eng.Execute(entity, outputType);
        }

        public AbstractReportEntity Read(string itemName, GenericParamEntity param)
        {
            try
            {
                var eng = EngineFactory.CreateReport(itemName, null);
                // Pushes the parameter into the temp table before the read; any exception rolls
                // back a newly added record and is rethrown unchanged.
                TempTableEngine.Update(param);
                return eng.ExecuteRead(param);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(param);
                throw;
            }
        }

        public AbstractReportEntity ReadFromTemplate(string itemName, string templateName)
        {
            var eng = EngineFactory.CreateReport(itemName, null);
            return eng.ExecuteReadFromTemplate(templateName);
        }

        public void UpdateTemplate(string itemName, string templateName, string category, string user, bool isCompanyTemplate, AbstractReportEntity entity)
        {
            new TemplateEngine().Update(itemName, templateName, TemplateType.Report, category, user, isCompanyTemplate, entity);
        }

        public void DeleteTemplate(string itemName, string templateName)
        {
            new TemplateEngine().Delete(TemplateType.Report, itemName, templateName);
        }

        /// <summary>
        /// Marks the named template as the default for the report item through TemplateEngine.
        /// </summary>
        public void MakeDefaultTemplate(string itemName, string templateName)
        {
            new TemplateEngine().MakeDefaultTemplate(TemplateType.Report, itemName, templateName);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ResultEntity ValidateTemplateName(string itemName, string name, bool isUserTemplate)
        {
            return new TemplateEngine().ValidateTemplateName(itemName, isUserTemplate, TemplateType.Report, name);
        }

        public ResultEntity UploadConservationFile(string itemName, string filePath, AbstractReportEntity entity)
        {
            var eng = EngineFactory.CreateReport(itemName, null);
            // The item name goes both to the factory and to the engine call, together with the
            // file path and the report entity.
            return eng.UploadConservationFile(itemName, filePath, entity);
        }

        public DEReportParams DEReportViewerParams(string itemName, string json, ReportOuputType outputType)
        {
            var eng = EngineFactory.CreateReport(itemName, null);
            // The explicit cast throws InvalidCastException if the JSON deserializes to an object
            // that is not a report entity, while a null result passes through to the engine.
            var rep = (AbstractReportEntity)SerializeHelper.DataContractDeserialize(json);
            return eng.DEReportViewerParams(rep, outputType);
        }

        public DEReportParams DEReportDesignerParams(string itemName, string json, ReportOuputType outputType)
        {
            var eng = EngineFactory.CreateReport(itemName, null);
            var rep = (AbstractReportEntity)SerializeHelper.DataContractDeserialize(json);
            return eng.DEReportDesignerParams(rep, outputType);
        }
        public void DEReportEndPrintAction(string itemName, string json)
        {
            var eng = EngineFactory.CreateReport(itemName, null);
            var rep = (AbstractReportEntity)SerializeHelper.DataContractDeserialize(json);
            eng.DEReportEndPrintAction(rep);
        }

    }
}
