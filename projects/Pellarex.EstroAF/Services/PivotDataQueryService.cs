using System;
using System.Collections.Generic;
using System.ComponentModel;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Service for pivot data queries. Engines are created per call, so no state is kept between
    /// requests.
    /// </summary>
    public class PivotDataQueryService
    {
        public PivotDataQueryConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetPivotDataQueryConfig(itemName);
        }

        /// <summary>
        /// Calcolo dei dati e costruzione dell'entità
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public PivotDataQueryEntity Read(string itemName)
        {
            return EngineFactory.CreatePivotDataQuery(itemName, null).Read();
        }

        /// <summary>
        /// Calcolo dei dati e costruzione dell'entità
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public ResultEntity ExecuteAction(string itemName, string actionName, PivotDataQueryEntity entity)
        {
            try
            {
                return EngineFactory.CreatePivotDataQuery(itemName, entity).ExecuteAction(actionName);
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
        public PivotDataQueryEntity ReadFromTemplate(string itemName, string templateName)
        {
            return EngineFactory.CreatePivotDataQuery(itemName, null).ExecuteReadFromTemplate(templateName);
        }

        /// <summary>
        /// Salvo il template
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="templateName"></param>
        /// <param name="category"></param>
        /// <param name="user"></param>
        /// <param name="entity"></param>
        public void UpdateTemplate(string itemName, string templateName, string category, string user, bool isCompanyTemplate, PivotDataQueryEntity entity)
        {
            // Data is cleared so the template holds only the query settings, not the result rows.
            // The caller's entity is changed and comes back with Data null.
            entity.Data = null;
            // Pivot templates are saved under TemplateType.DataQuery, the same type the data query
            // service uses.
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

        /// <summary>
        /// Pivot layouts are stored through CoreEngine, separately from the templates above. Note
        /// that settingXml comes before itemName here.
        /// </summary>
        public bool SavePivotSettings(string settingXml, string itemName, string layoutName, bool isDefault)
        {
            return new CoreEngine().SavePivotSettings(settingXml, itemName, layoutName, isDefault);
        }

        public List<PivotDataQuerySetting> GetAllPivotSettings(string itemName)
        {
            return new CoreEngine().GetAllPivotSettings(itemName);
        }

        public void DeletePivotSettings(string itemName, string layoutName)
        {
            new CoreEngine().DeletePivotSetting(itemName, layoutName);
        }

        public void MakeSettingDefault(string itemName, string layoutName)
        {
            new CoreEngine().MakePivotSettingDefault(itemName, layoutName);
        }


    }
}
