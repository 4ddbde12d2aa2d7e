/*
 * Exposes ActionView operations by forwarding each call to an engine: configuration comes from
 * AppConfigEngine, reads and actions go through an engine built by EngineFactory.CreateActionView,
 * and template work uses a new TemplateEngine per call. ExecuteAction and Read first pass their
 * input to TempTableEngine.Update and call TempTableEngine.RollbackAddNew on it if anything
 * throws. ExecuteAction also rolls back when the check step reports errors or warnings. The class
 * keeps no state, so its methods can be called in any order.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Servizio di base per tutte le ActionView
    /// </summary>
    public class ActionViewService
    {
        public ActionViewService()
        {
        }

        /// <summary>
        /// Legge la configurazione
        /// </summary>
        public ActionViewConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetActionViewConfig(itemName);
        }

        /// <summary>
        /// Esegue la magia
        /// </summary>
        public ResultEntity ExecuteAction(string itemName, string actionName, AbstractActionViewEntity entity)
        {
            // Any exception, from building the engine through running the action, leads to the
            // rollback in the catch block and is then rethrown.
            try
            {
                // The entity goes to the factory, so the engine works on it. The factory is called
                // before TempTableEngine.Update, so a factory failure still reaches the catch and
                // its rollback.
                var hub = EngineFactory.CreateActionView(itemName, entity);
                TempTableEngine.Update(entity);

                var messageList = new MessageList();
                // ExecuteCheckEntity reports by adding to messageList for this action rather than
                // by returning a value.
                hub.ExecuteCheckEntity(messageList, actionName);

                // Warnings block the action just as errors do, while infos alone let it run.
                if (messageList.HasErrors || messageList.HasWarnings)
                {
                    // A rejected check undoes the temp table update the same way a failure does,
                    // and the caller gets the messages instead of an action result.
                    TempTableEngine.RollbackAddNew(entity);
                    return new ResultEntity(messageList);
                }
                return hub.ExecuteAction(actionName);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(entity);
                // A bare throw keeps the original stack trace after the rollback.
                throw;
            }
        }

        /// <summary>
        /// Legge il template
        /// </summary>
        public AbstractActionViewEntity ReadFromTemplate(string itemName, string templateName)
        {
            // The engine is created with a null entity because the entity is produced by the
            // template read itself.
            return EngineFactory.CreateActionView(itemName, null).ExecuteReadFromTemplate<AbstractActionViewEntity>(templateName);
        }

        /// <summary>
        /// Aggiorna il template
        /// </summary>
        public void UpdateTemplate(string itemName, string templateName, string category, string user, bool isCompanyTemplate, AbstractActionViewEntity entity)
        {
            // TemplateType.ActionView selects the template kind; the update, delete, default and
            // validate methods each build their own TemplateEngine.
            var engine = new TemplateEngine();
            engine.Update(itemName, templateName, TemplateType.ActionView, category, user, isCompanyTemplate, entity);
        }

        /// <summary>
        /// Eliminazione template
        /// </summary>
        public void DeleteTemplate(string itemName, string templateName)
        {
            var engine = new TemplateEngine();
            engine.Delete(TemplateType.ActionView, itemName, templateName);
        }

        /// <summary>
        /// Imposta il template passato come default
        /// </summary>
        public void MakeDefaultTemplate(string itemName, string templateName)
        {
            var engine = new TemplateEngine();
            engine.MakeDefaultTemplate(TemplateType.ActionView, itemName, templateName);
        }

        /// <summary>
        /// Esegue la Lettura standard
        /// </summary>
        public AbstractActionViewEntity Read(string itemName, GenericParamEntity param)
        {
            try
            {
                // Unlike ExecuteAction, the engine gets no entity. Here the parameter entity is
                // what passes through the temp table update and the rollback on failure.
                var hub = EngineFactory.CreateActionView(itemName, null);
                TempTableEngine.Update(param);
                return hub.ExecuteRead(param);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(param);
                throw;
            }
        }


        /// <summary>
        /// Esegue il controllo template
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ResultEntity ValidateTemplateName(string itemName, string name, bool isUserTemplate)
        {
            var engine = new TemplateEngine();
            // The engine takes isUserTemplate and the template kind before the name, so the
            // arguments are reordered from this method's signature.
            return engine.ValidateTemplateName(itemName, isUserTemplate, TemplateType.ActionView, name);
        }


    }
}
