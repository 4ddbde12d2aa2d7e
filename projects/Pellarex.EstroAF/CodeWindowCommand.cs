/*
 * Wraps a UI command invoker so code-window code can ask for entities and run actions by sending
 * keyed UICommand objects instead of calling the UI directly. Each method packs its arguments,
 * including the caller's callback, into Params and ignores what Execute returns; the handler for
 * the key decides when the callback runs. The constructor passes the same invoker to the AlbeTor
 * factory. Dispose clears this class's reference to the invoker, so any command sent afterwards
 * fails with a NullReferenceException.
 */
using System;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Base di tutti i comandi del client d-Code.
    /// Questi comandi si possono eseguire anrche in modalità asincrona
    /// </summary>
    public class CodeWindowCommand : IDisposable
    {

        /// <summary>
        /// Eseguizione di comandi asincroni
        /// </summary>

        protected UICommandInvoker mCommandInvoker;


        internal CodeWindowCommand(UICommandInvoker invoker)
        {
            this.mCommandInvoker = invoker;
            this.AlbeTor = new ObreRaFactory(invoker);
        }

        public ObreRaFactory AlbeTor { get; set; }

        /// <summary>
        /// eseguzione di comandi
        /// </summary>
        internal UICommandInvoker CommandInvoker
        {
            get { return mCommandInvoker; }
        }


        public void GetEntityAsync(String itemName, GenericParamEntity param, Action<AbstractBindableEntity> callback)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "GetEntityAsync",
                    Params = new object[] { itemName, param, callback }
                }
            );
        }

        /// <summary>
        /// Wraps the bare DataParameters in a new GenericParamEntity so the receiver gets the same
        /// Params shape as the GenericParamEntity overload.
        /// </summary>
        public void GetEntityAsync(String itemName, DataParameters param, Action<AbstractBindableEntity> callback)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "GetEntityAsync",
                    Params = new object[] { itemName, new GenericParamEntity() { Parameters = param }, callback }
                }
            );
        }

        /// <summary>
        /// Sends an empty GenericParamEntity rather than null, so the GetEntityAsync handler always
        /// gets a parameter object.
        /// </summary>
        public void GetEntityAsync(String itemName, Action<AbstractBindableEntity> callback)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "GetEntityAsync",
                    Params = new object[] { itemName, new GenericParamEntity(), callback }
                }
            );
        }

        /// <summary>
        /// Params are positional: actionName, entity, callback; the callback gets the ResultEntity
        /// of the named action.
        /// </summary>
        public void ExecuteActionAsync(string actionName, AbstractCodeWindowEntity entity, Action<ResultEntity> callback)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ExecuteActionAsync",
                    Params = new object[] { actionName, entity, callback }
                }
            );
        }


        #region IDisposable Members

        /// <summary>
        /// Forwards to the protected virtual Dispose so subclasses can add cleanup; an override
        /// should still call the base method so the invoker reference is cleared.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        protected virtual void Dispose()
        {
            // After this, CommandInvoker returns null and every command method throws
            // NullReferenceException.
            mCommandInvoker = null;
        }

        #endregion
    }
}
