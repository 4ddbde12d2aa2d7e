/*
 * Runs an action of an Excel-backed data query and, when it yields data, converts the returned
 * DataTable into a downloadable Excel file. ExecuteAction gets an engine from EngineFactory and
 * runs the action. It takes the export template from the first checked template entity and hands
 * the result to GetExportedFile. That method resolves the template name against configuration,
 * builds the column XML with CreateColumnDefinitions and calls ExcelExportEngine. Reading and
 * managing saved templates is forwarded to TemplateEngine under TemplateType.ExcelDataQuery.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Services
{
    public class ExcelDataQueryService
    {
        /// <summary>
        /// Returns the configuration for the item straight from AppConfigEngine, the same source
        /// GetExportedFile uses to look up export templates.
        /// </summary>
        public ExcelDataQueryConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetExcelDataQueryConfig(itemName);
        }

        /// <summary>
        /// Calcolo dei dati e costruzione dell'entità
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public ExcelDataQueryEntity Read(string itemName)
        {
            // The engine is created with a null entity, so Read starts from the item's
            // configuration rather than from caller state.
            return EngineFactory.CreateExcelDataQuery(itemName, null).Read();
        }

        /// <summary>
        /// Calcolo dei dati e costruzione dell'entità
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public ResultEntity ExecuteAction(string itemName, string actionName, ExcelDataQueryEntity entity)
        {
            try
            {
                // The engine is built around the caller's entity, so the action runs on the
                // filters and state the client sent.
                var resultEntity = EngineFactory.CreateExcelDataQuery(itemName, entity).ExecuteAction(actionName);

                String excelTemplateNameChecked = String.Empty;

                // Only the first checked template counts; if several are checked the rest are
                // ignored, and with none the empty string is passed on.
                var excelTemplateCheckedEntity = entity.ExcelDataQueryTempleteEntities.FirstOrDefault(x => x.IsChecked);
                if (excelTemplateCheckedEntity != null)
                {
                    excelTemplateNameChecked = excelTemplateCheckedEntity.TemplatePath;
                }
                else
                {
                    excelTemplateNameChecked = "";
                }

                // When the engine flags the result as empty, no file is built and the raw result
                // goes back to the caller.
                if (resultEntity.Data.Get<bool>("ResultEmpty"))
                    return resultEntity;

                // The returned entity replaces the action result, so the caller gets either the
                // binary file or the original result when no export was possible.
                var resultEntityBinary = GetExportedFile(resultEntity, itemName, excelTemplateNameChecked);

                resultEntityBinary.Data.Add("ResultEmpty", false);

                return resultEntityBinary;
            }
            catch (Exception ex)
            {
                // Any failure, in the action or in the export, undoes rows added to temporary
                // tables for this entity before the exception is rethrown unchanged.
                TempTableEngine.RollbackAddNew(entity);
                throw;
            }
        }

        private ResultEntity GetExportedFile(ResultEntity resultEntity, string itemName, string excelTemplateNameChecked)
        {
            // Export happens only when the action reported no errors and put a table under
            // "ExcelDataTable"; otherwise the result passes through untouched.
            if (!resultEntity.MessageList.HasErrors && resultEntity.Data.Contains("ExcelDataTable"))
            {
                var excelDataQueryConfig = AppConfigEngine.GetExcelDataQueryConfig(itemName);
                var dt = resultEntity.Data.Get<DataTable>("ExcelDataTable");
                var excelexportEngine = new ExcelExportEngine();

                string templateName = excelTemplateNameChecked;
                // The two built-in names are passed to the export engine as they are; any other
                // name is treated as a configured template.
                switch (excelTemplateNameChecked)
                {
                    case "EXCEL|ONLYDATA":
                        break;
                    case "EXCEL|STANDARD":
                        break;
                    default:
                        // Matching ignores case: a checked name "Report" matches a configured
                        // template named "REPORT" and is replaced by that template's FileLocation.
                        // If nothing matches, the name is passed on unchanged.
                        var template = excelDataQueryConfig.ExportExcelTemplates.FirstOrDefault(a => templateName.ToLower() == a.Name.ToLower());
                        if (template != null)
                            templateName = template.FileLocation;
                        break;
                }

                // Column definitions are derived from the table itself, not from stored
                // configuration, so every supported column is exported under its own name.
                var excelResult = excelexportEngine.CreatePackageExcelDataQuery("ExportExcel", dt, CreateColumnDefinitions(dt.Columns)
                    , null, 0
                    , templateName
                    );

                var retVal = new BinaryResultEntity(excelResult.FileName);
                // The export file is deleted right after the result entity is built from its path,
                // so no temporary file is left behind by this call.
                System.IO.File.Delete(excelResult.FileName);

                // Running out of rows is reported as a warning, not an error, so the file is still
                // returned with the message attached.
                if (excelResult.MoreRowsToExport)
                {
                    retVal.MessageList.Add(new MessageItem("Il numero di righe esportate è inferiore al numero di righe dell'elenco a video", -1, MessageType.Warning));
                }

                return retVal;
            }
            else
                return resultEntity;
        }

        /// <summary>
        /// Lettura da template
        /// </summary>
        /// <returns></returns>
        public ExcelDataQueryEntity ReadFromTemplate(string itemName, string templateName)
        {
            return EngineFactory.CreateExcelDataQuery(itemName, null).ExecuteReadFromTemplate(templateName);
        }

        /// <summary>
        /// Salvo il template
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="templateName"></param>
        /// <param name="category"></param>
        /// <param name="user"></param>
        /// <param name="entity"></param>
        public void UpdateTemplate(string itemName, string templateName, string category, string user, bool isCompanyTemplate, ExcelDataQueryEntity entity)
        {
            // The entity is stored as passed; unlike DataQueryService.UpdateTemplate, no data
            // field is cleared first.
            new TemplateEngine().Update(itemName, templateName, TemplateType.ExcelDataQuery, category, user, isCompanyTemplate, entity);
        }

        /// <summary>
        /// Cancello il template
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="templateName"></param>
        public void DeleteTemplate(string itemName, string templateName)
        {
            new TemplateEngine().Delete(TemplateType.ExcelDataQuery, itemName, templateName);
        }


        /// <summary>
        /// Chiamato dal frontend tramite Webservice per validare il nome in ingresso
        /// Il metodo è pubblico ma non visibile su intellisense dato che non va utilizzato
        /// direttamente dai servizi
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ResultEntity ValidateTemplateName(string itemName, string name, bool isUserTemplate)
        {
            return new TemplateEngine().ValidateTemplateName(itemName, isUserTemplate, TemplateType.ExcelDataQuery, name);
        }

        public void MakeDefaultTemplate(string itemName, string templateName)
        {
            new TemplateEngine().MakeDefaultTemplate(TemplateType.ExcelDataQuery, itemName, templateName);
        }

        /// <summary>
        /// Builds a Columns XML element with one child per column, typed by the column's .NET type.
        /// Property and Description both hold the column name, and CharNumber is the length of that
        /// name. Example: a Decimal column "Amount" yields a DecimalDefinition with CharNumber 6.
        /// Columns of types not listed, such as Guid or Byte, get no definition.
        /// </summary>
        private string CreateColumnDefinitions(DataColumnCollection columns)
        {
            XElement columnDefinitions = new XElement("Columns");
            string desc = "";

            foreach (DataColumn item in columns)
            {
                // DataType.Name is lowercased, so Int32 becomes "int32" and hits the integer case.
                switch (item.DataType.Name.ToLower())
                {
                    case "string":
                        columnDefinitions.Add(new XElement("TextDefinition"
                            , new XAttribute("Property", item.ColumnName)
                            , new XAttribute("Description", item.ColumnName)
                            , new XAttribute("CharNumber", item.ColumnName.Length)));
                        break;
                    case "int16":
                    case "int32":
                    case "int64":
                        columnDefinitions.Add(new XElement("IntegerDefinition"
                            , new XAttribute("Property", item.ColumnName)
                            , new XAttribute("Description", item.ColumnName)
                            , new XAttribute("CharNumber", item.ColumnName.Length)));
                        break;
                    case "decimal":
                        // A FormatInfoName attribute is added only when the helper finds a format
                        // for this field name; desc is reused by every decimal column and is
                        // overwritten on each call.
                        if (FormatInfoHelper.TryGetDecimalFormatInfoNameFromFieldName(item.ColumnName, out desc))
                            columnDefinitions.Add(new XElement("DecimalDefinition"
                            , new XAttribute("Property", item.ColumnName)
                            , new XAttribute("Description", item.ColumnName)
                            , new XAttribute("CharNumber", item.ColumnName.Length)
                            , new XAttribute("FormatInfoName", desc)));
                        else
                            columnDefinitions.Add(new XElement("DecimalDefinition"
                            , new XAttribute("Property", item.ColumnName)
                            , new XAttribute("Description", item.ColumnName)
                            , new XAttribute("CharNumber", item.ColumnName.Length)));
                        break;
                    case "double":
                        columnDefinitions.Add(new XElement("DoubleDefinition"
                            , new XAttribute("Property", item.ColumnName)
                            , new XAttribute("Description", item.ColumnName)
                            , new XAttribute("CharNumber", item.ColumnName.Length)));
                        break;
                    case "boolean":
                        columnDefinitions.Add(new XElement("BooleanDefinition"
                            , new XAttribute("Property", item.ColumnName)
                            , new XAttribute("Description", item.ColumnName)
                            , new XAttribute("CharNumber", item.ColumnName.Length)));
                        break;
                    case "datetime":
                        columnDefinitions.Add(new XElement("DateDefinition"
                            , new XAttribute("Property", item.ColumnName)
                            , new XAttribute("Description", item.ColumnName)
                            , new XAttribute("CharNumber", item.ColumnName.Length)));
                        break;
                    default:
                        break;
                }
            }

            return columnDefinitions.ToString();
        }
    }
}
