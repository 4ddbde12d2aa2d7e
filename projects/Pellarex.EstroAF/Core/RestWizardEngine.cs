/*
 * Runs wizards over REST, taking each wizard engine from EngineFactory.CreateWizard by item name.
 * Execute reads the request JSON and chooses one of two paths. Without UseToNext it validates and
 * jumps straight to the last state. With UseToNext it steps one state at a time through
 * CallToNextStateTillLastState. Each step validates, advances, copies temp tables and result data
 * back into the entity, and writes the new CurrentState. Stepping recurses until the engine
 * reports IsLastState, the optional StopToState is reached, or a step returns errors. On both
 * paths ExecuteCheckIsValid checks the entity first and then the engine, and returns the first
 * errors it finds.
 */
using System;
using System.Reflection;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex.EstroAF.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pellarex.EstroAF.Core
{
    public class RestWizardEngine : RestParamEngineBase
    {
        public RestWizardEngine(int                   idTenant,
                                string                dbSource  ,
                                string                user      ,
                                string                password  ,
                                ILogHelper            log = null) :
            base(idTenant, dbSource, user, password, null)
        { 
        }

        public RestWizardEngine(UserContext context,
                                ILogHelper log = null) :
            base(context, null)
        {
        }

        /// <summary>
        /// Returns true for every item name, so this class applies no per-item check.
        /// </summary>
        protected override bool CheckRESTSecurityOnItemCore(string itemName)
        {
            return true;
        }

        /// <summary>
        /// paramEntity is not used; every read builds a fresh wizard and returns its own read
        /// result.
        /// </summary>
        protected override AbstractParamEntity ReadCore(string itemName, GenericParamEntity paramEntity)
        {
            var engine = EngineFactory.CreateWizard(itemName, null);
            return engine.ExecuteRead();
        }


        protected override CommonBusinessBase CreateEngine(string itemName)
        {
            var engine = EngineFactory.CreateWizard(itemName, null);
            // Engines created here for execution are forced to run in process; the engine created
            // in ReadCore does not set this flag.
            engine.ForceRunInProcess = true;
            return engine;
        }
        
        /// <summary>
        /// Only wizard engines are accepted; any other engine type throws NotSupportedException.
        /// </summary>
        protected override AbstractParamEntity ExecuteRead(CommonBusinessBase engine)
        {
            if (engine is WizardEngineBase wizardEngine)
            {   
                return wizardEngine.ExecuteRead();
            }
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Both the engine and the entity must be wizard types, otherwise NotSupportedException is
        /// thrown. json must be a JSON object, because JObject.Parse throws on anything else.
        /// </summary>
        protected override ResultEntity Execute(CommonBusinessBase engine, AbstractParamEntity entity, string json)
        {
            if (engine is WizardEngineBase wizardEngine)
            {
                if (entity is AbstractWizardEntity wizardEntity)
                {
                    var jEntity = JObject.Parse(json);
                    ResultEntity result = new ResultEntity();
                    // If UseToNext is missing or false, the wizard takes the single jump to the
                    // last state.
                    if (jEntity.ContainsKey("UseToNext") && jEntity["UseToNext"].Value<bool>())
                    {
                        // CurrentState is looked up by reflection on the entity's runtime type, so
                        // that each step can write the state the engine returned.
                        PropertyInfo currentStatePropInfo = entity.GetType().GetProperty("CurrentState");
                        string stopToState = null;
                        if (jEntity.ContainsKey("StopToState"))
                        {
                            stopToState = jEntity["StopToState"].Value<string>();
                        }
                        result = this.CallToNextStateTillLastState(wizardEntity, currentStatePropInfo, wizardEngine, stopToState);
                    }
                    else
                    {
                        // Validation errors are returned before the engine is asked to run, so an
                        // invalid entity never reaches ExecuteToLastState.
                        result = this.ExecuteCheckIsValid(wizardEntity, wizardEngine, WizardOperation.LastState);
                        if (result.MessageList.HasErrors)
                        {
                            return result;
                        }
                        
                        result = wizardEngine.ExecuteToLastState();
                    }
                    
                    return result;
                }
            }
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Each advance is one recursive call, so the call depth grows with the number of states
        /// walked. Every step is validated before it runs.
        /// </summary>
        private ResultEntity CallToNextStateTillLastState(AbstractWizardEntity entity, PropertyInfo currentStatePropInfo, WizardEngineBase wizardEngine, string stopToState = null)
        {
            var validationResult = this.ExecuteCheckIsValid(entity, wizardEngine, WizardOperation.NextState);
            if (validationResult.MessageList.HasErrors)
            {
                return validationResult;
            }
            
            var result = wizardEngine.ExecuteToNextState();
            if (!result.MessageList.HasErrors)
            {
                // Temp tables and result data are copied into the entity before the state changes.
                // This way the next validation sees the data produced by this step.
                SetTempTablesFromResultToEntity(entity, result);
                PropagateResultEntity(entity, result);

                var currentState = result.Data.Get<string>("CurrentState");
                currentStatePropInfo.SetValue(entity, currentState);

                // Stepping ends only when IsLastState is present and true; a missing key means the
                // wizard keeps going.
                if (result.Data.Contains("IsLastState") && result.Data.Get<bool>("IsLastState"))
                {
                    return result;
                }
                
                // The comparison ignores case, so a StopToState of "Summary" stops at the state
                // "summary".
                if (!string.IsNullOrEmpty(stopToState) && stopToState.ToLower() == currentState.ToLower())
                {
                    return result;
                }
                
                return this.CallToNextStateTillLastState(entity, currentStatePropInfo, wizardEngine, stopToState);
            }
            
            // A step with errors returns its result as is; the entity is not updated with that
            // step's data or state.
            return result;
        }

        protected override ResultEntity ExecuteActionCore(string action, CommonBusinessBase engine)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The entity's own CheckIsValid runs first. If it fails while also holding warnings, an
        /// exception is thrown. If it fails with errors only, those messages are returned. The
        /// engine check runs only after the entity passes. An empty result means valid, and
        /// warnings from the engine check are dropped because messages are copied only when it has
        /// errors.
        /// </summary>
        private ResultEntity ExecuteCheckIsValid(AbstractWizardEntity entity, WizardEngineBase wizardEngine, WizardOperation wizardOperation)
        {
            ResultEntity resultEntity = new ResultEntity();
            var messageList = new MessageList();
            if (!((IValidationEntity)entity).CheckIsValid(messageList))
            {
                if (messageList.HasWarnings)
                    throw new Exception("Non si possono impostare warning nella CheckIsValid");

                resultEntity.MessageList.Add(messageList);
                return resultEntity;
            }
            
            // A fresh list keeps the entity check's messages out of the engine check.
            messageList = new MessageList();
            wizardEngine.ExecuteCheckEntity(messageList, wizardOperation);
            if (messageList.HasErrors)
            {
                resultEntity.MessageList.Add(messageList);
                return resultEntity;
            }

            return resultEntity;
        }
    }
}
