using System;
using System.Collections.Generic;
using System.ComponentModel;
using Pellarex.EstroAF.Services;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Each call builds a new wizard engine from itemName through EngineFactory. Calls that receive
    /// an entity create the engine with it and push its temp-table changes with
    /// TempTableEngine.Update before running the step.
    /// </summary>
    public class WizardService
    {


        /// <summary>
        /// Ritorna la configurazione della Wizard
        /// </summary>
        /// <param name="itemName">Nome della Wizard</param>
        /// <returns>La configurazione della Wizard</returns>
        public WizardConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetWizardConfig(itemName);
        }

        /// <summary>
        /// Esegue la Read della Wizard
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns>Entity della Wizard</returns>
        public AbstractWizardEntity Read(string itemName)
        {
            var engine = EngineFactory.CreateWizard(itemName);

            return engine.ExecuteRead();
        }

        /// <summary>
        /// Legge la wizard sulla base di un template utente
        /// </summary>
        /// <param name="itemName">Entity della Wizard</param>
        /// <param name="templateName">Nome del template utente</param>
        /// <returns></returns>
        public AbstractWizardEntity ReadFromTemplate(string itemName, string templateName)
        {
            var engine = EngineFactory.CreateWizard(itemName);

            return engine.ExecuteReadFromTemplate<AbstractWizardEntity>(templateName);
        }

        /// <summary>
        /// Esegue l'azione ActionName
        /// </summary>
        /// <param name="itemName">Entity della Wizard</param>
        /// <param name="actionName">Nome dell'azione da eseguire</param>
        /// <param name="entity"></param>
        /// <returns>Entity della Wizard</returns>
        public ResultEntity ExecuteAction(string itemName, string actionName, AbstractWizardEntity entity)
        {
            try
            {
                // The engine is created before Update. Any exception from either step, or from the
                // action, rolls back added rows and is rethrown.
                var engine = EngineFactory.CreateWizard(itemName, entity);

                TempTableEngine.Update(entity);

                return engine.ExecuteAction(actionName);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(entity);

                throw;
            }
        }

        /// <summary>
        /// Crea un Template Utente e aggiorna un Template esistente
        /// </summary>
        /// <param name="itemName">Identificativo Wizard</param> 
        /// <param name="templateName">Nome Modello</param>
        /// <param name="category">Categoria modello</param>
        /// <param name="user">Utente del Modello</param>
        /// <param name="isCompanyTemplate">Societario</param>
        /// <param name="entity">Tabelle Wizard</param>
        public void UpdateTemplate(string itemName, string templateName, string category, string user, bool isCompanyTemplate, AbstractWizardEntity entity)
        {
            // TemplateType.Wizard scopes the template to wizards, so templates of other types
            // under the same itemName are unaffected.
            TemplateEngine te = new TemplateEngine();
            te.Update(itemName, templateName, TemplateType.Wizard, category, user, isCompanyTemplate, entity);
        }

        /// <summary>
        /// Cancella Template Utente
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="templateName"></param>
        public void DeleteTemplate(string itemName, string templateName)
        {
            TemplateEngine te = new TemplateEngine();
            te.Delete(TemplateType.Wizard, itemName, templateName);
        }

        /// <summary>
        /// Modifica Template Base: il Template ricevuto parametricamente swappa il valore di Base
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="templateName"></param>
        public void MakeDefaultTemplate(string itemName, string templateName)
        {
            TemplateEngine te = new TemplateEngine();
            te.MakeDefaultTemplate(TemplateType.Wizard, itemName, templateName);
        }

        /// <summary>
        /// Esegue l'azione SaveState
        /// </summary>
        /// <param name="itemName">Entity della Wizard</param>
        /// <param name="state">Stato della Wizard</param>
        /// <param name="entity"></param>
        /// <returns>Entity della Wizard</returns>
        public ResultEntity SaveState(string itemName, WizardState state, AbstractWizardEntity entity)
        {
            // Unlike ExecuteAction, an exception here propagates without RollbackAddNew.
            var engine = EngineFactory.CreateWizard(itemName, entity);

            TempTableEngine.Update(entity);

            return engine.ExecuteSaveState(state);
        }

        /// <summary>
        /// Esegue l'azione DeleteState
        /// </summary>
        /// <param name="itemName">Entity della Wizard</param>
        /// <param name="wizardState">Stato della Wizard</param>
        /// <returns>Entity della Wizard</returns>
        public ResultEntity DeleteState(string itemName, WizardState wizardState)
        {
            var engine = EngineFactory.CreateWizard(itemName);

            return engine.ExecuteDeleteState(wizardState);
        }

        /// <summary>
        /// Esegue l'azione OpenState
        /// </summary>
        /// <param name="itemName">Entity della Wizard</param>
        /// <param name="state">Stato della Wizard</param>
        /// <returns>Entity della Wizard</returns>
        public AbstractWizardEntity OpenState(string itemName, WizardState state)
        {
            var engine = EngineFactory.CreateWizard(itemName);

            return engine.ExecuteOpenState(state);
        }

        /// <summary>
        /// Esegue l'azione ToFirstState
        /// </summary>
        /// <param name="itemName">Entity della Wizard</param>
        /// <param name="entity"></param>
        /// <returns>Entity della Wizard</returns>
        public ResultEntity ToFirstState(string itemName, AbstractWizardEntity entity)
        {
            // No rollback is made here, either on an exception or on error messages in the result.
            var engine = EngineFactory.CreateWizard(itemName, entity);

            TempTableEngine.Update(entity);

            return engine.ExecuteToFirstState();
        }

        /// <summary>
        /// Esegue l'azione ToNextState
        /// </summary>
        /// <param name="itemName">Entity della Wizard</param>
        /// <param name="entity"></param>
        /// <returns>Entity della Wizard</returns>
        public ResultEntity ToNextState(string itemName, AbstractWizardEntity entity)
        {
            var engine = EngineFactory.CreateWizard(itemName, entity);

            TempTableEngine.Update(entity);

            ResultEntity ret = engine.ExecuteToNextState();

            // Rolls back added rows when the step reports errors or warnings, and the result is
            // still returned to the caller. An exception propagates without rollback.
            if (ret.MessageList.HasErrors || ret.MessageList.HasWarnings)
            {
                TempTableEngine.RollbackAddNew(entity);
            }

            return ret;
        }

        /// <summary>
        /// Esegue l'azione ToPreviousState
        /// </summary>
        /// <param name="itemName">Entity della Wizard</param>
        /// <param name="entity"></param>
        /// <returns>Entity della Wizard</returns>
        public ResultEntity ToPreviousState(string itemName, AbstractWizardEntity entity)
        {
            // No rollback is made here, either on an exception or on error messages in the result.
            var engine = EngineFactory.CreateWizard(itemName, entity);

            TempTableEngine.Update(entity);

            return engine.ExecuteToPreviousState();
        }

        /// <summary>
        /// Esegue l'azione ToLastState
        /// </summary>
        /// <param name="itemName">Entity della Wizard</param>
        /// <param name="entity"></param>
        /// <returns>Entity della Wizard</returns>
        public ResultEntity ToLastState(string itemName, AbstractWizardEntity entity)
        {
            var engine = EngineFactory.CreateWizard(itemName, entity);

            TempTableEngine.Update(entity);

            ResultEntity ret = engine.ExecuteToLastState();

            // Same rule as ToNextState: errors or warnings in the result roll back added rows, and
            // exceptions are not caught.
            if (ret.MessageList.HasErrors || ret.MessageList.HasWarnings)
            {
                TempTableEngine.RollbackAddNew(entity);
            }

            return ret;
        }

        /// <summary>
        /// Ritorna la lista degli stati salvati
        /// </summary>
        /// <param name="itemName">Nome della Wizard</param>
        /// <returns>La lista degli stati salvati</returns>
        public List<WizardState> GetSavedStates(string itemName)
        {
            var engine = EngineFactory.CreateWizard(itemName);

            return engine.GetSavedStates();
        }

        /// <summary>
        /// Esegue l'azione CompletePolling
        /// </summary>
        /// <param name="itemName">Nome della Wizard</param>
        /// <param name="pollingTable"> </param>
        /// <returns>Entity della Wizard</returns>
        public ResultEntity CompletePolling(string itemName, string pollingTable)
        {
            var engine = EngineFactory.CreateWizard(itemName);

            return engine.ExecuteCompletePolling(pollingTable);
        }

        [EditorBrowsable(EditorBrowsableState.Never)] // Non wrappo il metodo visto che lo uso solo in MasterDetail
        public ResultEntity ValidateTemplateName(string itemName, string name, bool isUserTemplate)
        {
            // "Base" is reserved in any letter case and is rejected before the template engine is
            // asked. A null name throws NullReferenceException.
            if (name.ToLower() == "base")
            {
                var res = new ResultEntity();

                res.MessageList.Add(new MessageItem("Non è possibile sovrascrivere il modello 'Base'", -1, MessageType.Error));

                return res;
            }

            var templEngine = new TemplateEngine();

            return templEngine.ValidateTemplateName(itemName, isUserTemplate, TemplateType.Wizard, name);
        }


        /// <summary>
        /// Ritorna il responso del polling
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="pollingTable"></param>
        /// <returns></returns>
        public List<WizardFeedback> ReadFeedback(string itemName, string pollingTable)
        {
            return EngineFactory.CreateWizard(itemName).ReadFeedback(pollingTable);
        }

    }
}
