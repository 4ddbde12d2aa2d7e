/*
 * Thin service layer over the data-view engines. Each call builds an engine for the named item
 * through EngineFactory, or hands off to TemplateEngine or AppConfigEngine. Actions and reads
 * first register the entity or parameters with TempTableEngine. Every failure path of those two
 * calls undoes that with RollbackAddNew before it returns or rethrows.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Services
{
    public class DataViewService
    {
        #region Methods
        public DataViewService()
        {
        }

        public DataViewConfig GetConfig(string itemName)
        {
            // The `as` cast yields null, not an exception, when the stored config is not a
            // DataViewConfig.
            return AppConfigEngine.GetDataViewConfig(itemName) as DataViewConfig;
        }

        public ResultEntity ExecuteAction(string itemName, string actionName, AbstractDataViewEntity entity)
        {
            try
            {
                DataViewEngineBase engine = EngineFactory.CreateDataView(itemName, entity);
                // The entity goes into the temp tables before the check, so any exit other than a
                // completed action has to roll it back.
                TempTableEngine.Update(entity);
                MessageList list = new MessageList();
                engine.ExecuteCheckEntity(list);
                // Warnings block the action just as errors do. The caller gets the messages and no
                // action runs.
                if (list.HasErrors || list.HasWarnings)
                {
                    TempTableEngine.RollbackAddNew(entity);
                    return new ResultEntity(list);
                }

                return engine.ExecuteAction(actionName);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(entity);
                // A bare throw keeps the original stack trace after the rollback.
                throw;
            }
        }

        public AbstractDataViewEntity ReadFromTemplate(string itemName, string templateName)
        {
            // No entity exists yet, so the engine is built with null and the template supplies the
            // entity.
            return EngineFactory.CreateDataView(itemName, null).ExecuteReadFromTemplate<AbstractDataViewEntity>(templateName);
        }

        public void UpdateTemplate(string itemName, string templateName, string category, string user, bool isCompanyTemplate, AbstractDataViewEntity entity)
        {
            new TemplateEngine().Update(itemName, templateName, TemplateType.DataView, category, user, isCompanyTemplate, entity);
        }

        public void DeleteTemplate(string itemName, string templateName)
        {
            new TemplateEngine().Delete(TemplateType.DataView, itemName, templateName);
        }

        public void MakeDefaultTemplate(string itemName, string templateName)
        {
            new TemplateEngine().MakeDefaultTemplate(TemplateType.DataView, itemName, templateName);
        }

        public AbstractDataViewEntity Read(string itemName, GenericParamEntity param)
        {
            try
            {
                DataViewEngineBase engine = EngineFactory.CreateDataView(itemName, null);
                TempTableEngine.Update(param);
                return engine.ExecuteRead(param);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(param);
                throw;
            }
        }

        /// <summary>
        /// This is hidden from editor member lists but can still be called. The engine takes
        /// isUserTemplate before the template type, which is a different argument order from this
        /// method.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ResultEntity ValidateTemplateName(string itemName, string name, bool isUserTemplate)
        {
            return new TemplateEngine().ValidateTemplateName(itemName, isUserTemplate, TemplateType.DataView, name);
        }

        public ResultEntity LoadLazyData(string itemName, ILazyData lazyData, AbstractDataViewEntity entity)
        {
            // The cast throws InvalidCastException if the item's engine does not implement
            // ILazyLoadData. LoadLazyData1N relies on the same cast.
            var engine = (ILazyLoadData)EngineFactory.CreateDataView(itemName, entity);
            return engine.LoadLazyData(lazyData);
        }

        public ResultEntity LoadLazyData1N(string itemName, ILazyData1N lazyData1N, AbstractDataViewEntity entity)
        {
            var engine = (ILazyLoadData)EngineFactory.CreateDataView(itemName, entity);
            return engine.LoadLazyData1N(lazyData1N);
        }
        #endregion
    }
}
