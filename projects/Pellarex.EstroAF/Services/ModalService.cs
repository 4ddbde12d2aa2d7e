/*
 * Exposes modal dialogs (reads, actions, configuration and templates) and creates a new modal
 * engine from EngineFactory for each call. Read and ExecuteAction first push the parameter or
 * entity into the temp table through TempTableEngine. When the call does not complete, they undo a
 * newly added record with RollbackAddNew.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Services
{
    public class ModalService
    {
        public  AbstractModalEntity Read(string itemName, GenericParamEntity param)
        {
            try
            {
                // The engine is created inside the try before the temp table is touched, so a
                // failing factory call still reaches the rollback in the catch.
                var eng = EngineFactory.CreateModal(itemName, null);
                TempTableEngine.Update(param);
                return eng.ExecuteRead(param);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(param);
                throw;
            }
        }

        public ResultEntity ExecuteAction(string itemName, string actionName, AbstractModalEntity entity)
        {
            try
            {
                var eng = EngineFactory.CreateModal(itemName, entity);
                TempTableEngine.Update(entity);
                MessageList msgs = new MessageList();
                eng.ExecuteCheckEntity(msgs);
                // Warnings block the action just as errors do: the temp-table addition is rolled
                // back and the messages are returned without running the action.
                if (msgs.HasErrors || msgs.HasWarnings)
                {
                    TempTableEngine.RollbackAddNew(entity);
                    return new ResultEntity(msgs);
                }
                return eng.ExecuteAction(actionName);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(entity);
                throw;
            }
        }

        public ModalConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetModalConfig(itemName);
        }
        /// <summary>
        /// Template reads do not touch the temp table, so no rollback is needed here.
        /// </summary>
        public AbstractModalEntity ReadFromTemplate(string itemName, string templateName)
        {
            var eng = EngineFactory.CreateModal(itemName, null);
            return eng.ExecuteReadFromTemplate(templateName);
        }

        public void UpdateTemplate(string itemName, string templateName, string category, string user, bool isCompanyTemplate, AbstractModalEntity entity)
        {
            new TemplateEngine().Update(itemName, templateName, TemplateType.Modal, category, user, isCompanyTemplate, entity);
        }

        public void DeleteTemplate(string itemName, string templateName)
        {
            new TemplateEngine().Delete(TemplateType.Modal, itemName, templateName);
        }
        /// <summary>
        /// Hidden from IntelliSense by EditorBrowsable; the engine takes isUserTemplate before the
        /// template type and the name.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ResultEntity ValidateTemplateName(string itemName, string name, bool isUserTemplate)
        {
            return new TemplateEngine().ValidateTemplateName(itemName, isUserTemplate, TemplateType.Modal, name);
        }
    }
}
