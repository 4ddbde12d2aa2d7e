using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Service for data queries and their Excel export. Engines are created per call.
    /// </summary>
    public class DataQueryService
    {
        public DataQueryConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetDataQueryConfig(itemName);
        }

        /// <summary>
        /// Calcolo dell'excel
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="columnDefinitions">Xml descritivo delle colonne partendo dal tag Columns</param>
        /// <param name="filters"></param>
        /// <returns></returns>
        public BinaryResultEntity GetExportedFile(string itemName
            , string columnDefinitions
            , DataParameters filters
            , string description
            , Dictionary<string, List<EnumEntry>> enumDefinitions
            , int maxRowNumber
            , string exportTemplateName
            )
        {
            // The SQL config is read under the key "QRY#" plus the item name. It supplies the
            // primary key and the ordering used by the export.
            var dataqueryConfig = AppConfigEngine.GetEngineSqlConfig("QRY#" + itemName);

            // The engine is created without an entity and is only used here to get the SQL view
            // the export reads from.
            var destinationSqlView = EngineFactory.CreateDataQuery(itemName, null).GetSqlView();
            var excelexportEngine = new ExcelExportEngine();

            // The two built-in names pass through unchanged. Any other name is matched
            // case-insensitively against the configured templates and replaced by that template's
            // file location. With no match, the name itself is passed on. For example, "Sales"
            // matching a configured "SALES" gives that template's FileLocation.
            string templateName = exportTemplateName;
            switch (exportTemplateName)
            {
                case "EXCEL|ONLYDATA":
                    break;
                case "EXCEL|STANDARD":
                    break;
                default:
                    var template = AppConfigEngine.GetDataQueryConfig(itemName).ExportExcelTemplates.FirstOrDefault(a => templateName.ToLower() == a.Name.ToLower());
                    if (template != null)
                        templateName = template.FileLocation;
                    break;
            }

            // maxRowNumber caps the rows written. When more rows exist, MoreRowsToExport comes
            // back set.
            var excelResult = excelexportEngine.CreatePackage(description, destinationSqlView, dataqueryConfig.PrimaryKeyName, dataqueryConfig.OrderBy, columnDefinitions, filters, enumDefinitions, maxRowNumber, templateName);

            var retVal = new BinaryResultEntity(excelResult.FileName);
            // The result entity is built from the temporary file before the delete, so the order
            // must not change.
            System.IO.File.Delete(excelResult.FileName);

            // A truncated export is a warning, so the file is still delivered.
            if (excelResult.MoreRowsToExport)
            {
                retVal.MessageList.Add(new MessageItem("Il numero di righe esportate è inferiore al numero di righe dell'elenco a video", -1, MessageType.Warning));
            }

            return retVal;
        }


        /// <summary>
        /// Lettura del dettaglio dalla entità generica
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        public DataTable ReadDetail(string itemName, object pkValue)
        {
            // The engine is built without an entity and reads a single row by its primary key
            // value.
            return EngineFactory.CreateDataQuery(itemName, null).GetItemDetail(pkValue);
        }

        /// <summary>
        /// Calcolo dei dati e costruzione dell'entità
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public DataQueryEntity Read(string itemName)
        {
            return EngineFactory.CreateDataQuery(itemName, null).Read();
        }

        /// <summary>
        /// Calcolo dei dati e costruzione dell'entità
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="actionName"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public ResultEntity ExecuteAction(string itemName, string actionName, DataQueryEntity entity)
        {
            try
            {
                return EngineFactory.CreateDataQuery(itemName, entity).ExecuteAction(actionName);
            }
            catch (Exception ex)
            {
                // On failure, temp-table rows added for this entity are rolled back and the
                // original exception is rethrown.
                TempTableEngine.RollbackAddNew(entity);
                throw;
            }
        }


        /// <summary>
        /// Lettura da template
        /// </summary>
        /// <returns></returns>
        public DataQueryEntity ReadFromTemplate(string itemName, string templateName)
        {
            return EngineFactory.CreateDataQuery(itemName, null).ExecuteReadFromTemplate(templateName);
        }

        /// <summary>
        /// Salvo il template
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="templateName"></param>
        /// <param name="category"></param>
        /// <param name="user"></param>
        /// <param name="entity"></param>
        public void UpdateTemplate(string itemName, string templateName, string category, string user, bool isCompanyTemplate, DataQueryEntity entity)
        {
            // Data is cleared so the template holds only the settings, not the rows. The caller's
            // entity is changed in place.
            entity.Data = null;
            new TemplateEngine().Update(itemName, templateName, TemplateType.DataQuery, category, user, isCompanyTemplate, entity);
        }

        /// <summary>
        /// Cancello il template
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="templateName"></param>
        public void DeleteTemplate(string itemName, string templateName)
        {
            new TemplateEngine().Delete(TemplateType.DataQuery, itemName, templateName);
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
            // The engine takes isUserTemplate before the template type.
            return new TemplateEngine().ValidateTemplateName(itemName, isUserTemplate, TemplateType.DataQuery, name);
        }

        public void MakeDefaultTemplate(string itemName, string templateName)
        {
            new TemplateEngine().MakeDefaultTemplate(TemplateType.DataQuery, itemName, templateName);
        }
    }
}
