/*
 * Serves CodeWindow items: configuration comes from AppConfigEngine, and reads and actions use an
 * engine from EngineFactory.CreateCodeWindow. ExecuteAction and Read pass their input to
 * TempTableEngine.Update first and call RollbackAddNew on it if anything throws. ExecuteAction
 * also rolls back when the check reports errors or warnings.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Servizio di base per tutti i CodeWindow
    /// </summary>
    public class CodeWindowService
    {
        /// <summary>
        /// Legge la configurazione
        /// </summary>
        public CodeWindowConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetCodeWindowConfig(itemName);
        }


        /// <summary>
        /// Esegue la magia
        /// </summary>
        public ResultEntity ExecuteAction(string itemName, string actionName, AbstractCodeWindowEntity entity)
        {
            try
            {
                // The entity goes to the factory before the temp table update, so a factory
                // failure still triggers the rollback.
                var hub = EngineFactory.CreateCodeWindow(itemName, entity);
                TempTableEngine.Update(entity);

                var messageList = new MessageList();
                hub.ExecuteCheckEntity(messageList, actionName);

                // Errors or warnings stop the action and undo the temp table update; infos alone
                // do not.
                if (messageList.HasErrors || messageList.HasWarnings)
                {
                    TempTableEngine.RollbackAddNew(entity);
                    return new ResultEntity(messageList);
                }
                return hub.ExecuteAction(actionName);
            }
            catch (Exception)
            {
                // The rollback runs before the original exception is rethrown with its stack trace
                // intact.
                TempTableEngine.RollbackAddNew(entity);
                throw;
            }
        }


        /// <summary>
        /// Esegue la Lettura standard
        /// </summary>
        public AbstractCodeWindowEntity Read(string itemName, GenericParamEntity param)
        {
            try
            {
                // The engine is built without an entity, and the parameters drive the read.
                var hub = EngineFactory.CreateCodeWindow(itemName, null);
                TempTableEngine.Update(param);
                return hub.ExecuteRead(param);
            }
            catch (Exception)
            {
                TempTableEngine.RollbackAddNew(param);
                throw;
            }
        }
    }
}
