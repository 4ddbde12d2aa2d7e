using System;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Base di tutti i comandi del client E-Code.
    /// Questi comandi si può usare solo dal thread della UI
    /// </summary>
    public class CodeWindowClientCommand : IDisposable
    {

        /// <summary>
        /// Eseguizione di comandi asincroni
        /// </summary>

        protected UICommandInvoker mCommandInvoker;

        internal CodeWindowClientCommand(UICommandInvoker invoker)
        {
            // Dispose sets this field to null. Any command sent after that throws
            // NullReferenceException.
            this.mCommandInvoker = invoker;
        }

        /// <summary>
        /// eseguzione di comandi
        /// </summary>
        internal UICommandInvoker CommandInvoker
        {
            get { return mCommandInvoker; }
        }

        /// <summary>
        /// Scrittura messaggio in modalità asincrona
        /// </summary>
        /// <param name="message">Messaggio</param>
        /// <param name="button">Bottone</param>
        /// <param name="callback">Funzione di callback. La funzione verrà triggherata al completamento del comando</param>
        /// <param name="exceptionCallback">Funzione di gestione delle exception. 
        /// La funzione verrà triggherata solo in caso di una exception inaspettata. (Per errori gestite --> vedi comando ClientCommand.ShowUserMessage)</param>
        public void ShowUserMessageAsync(TextItem message, UserMessageButton button, Action<UserMessageResult> callback, Action<Exception> exceptionCallback)
        {
            // Each method only packs its arguments into a UICommand. The Key and the order of
            // Params are what the handler relies on, so neither may change. Results come back
            // through the callback, never as a return value.
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowUserMessageAsync",
                    Params = new object[] { message, button, callback, exceptionCallback }
                }
            );
        }
        /// <summary>
        /// The shorter overloads send the same Key and pass null for the missing pkValue and
        /// clientParam, so Params always has four slots.
        /// </summary>
        public void ShowCardAsync(string itemName, object pkValue, object clientParam, Action callback)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowCardAsync",
                    Params = new object[] { itemName, pkValue, clientParam, callback }
                }
            );
        }

        public void ShowCardAsync(string itemName, object pkValue, Action callback)
        {
            ShowCardAsync(itemName, pkValue, null, callback);
        }

        public void ShowCardAsync(string itemName, Action callback)
        {
            ShowCardAsync(itemName, null, null, callback);
        }

        public void ShowActiveCardAsync(string itemName, object pkValue, object clientParam, Action callback)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowActiveCardAsync",
                    Params = new object[] { itemName, pkValue, clientParam, callback }
                }
            );
        }

        public void ShowActiveCardAsync(string itemName, object pkValue, Action callback)
        {
            ShowActiveCardAsync(itemName, pkValue, null, callback);
        }

        public void ShowActiveCardAsync(string itemName, Action callback)
        {
            ShowActiveCardAsync(itemName, null, null, callback);
        }

        /// <summary>
        /// Here the callback is second, not last as in ShowCardAsync. Params follows the order of
        /// the signature.
        /// </summary>
        public void ShowActionViewAsync(string itemName, Action callback, AbstractActionViewEntity actionViewEntity = null, object clientParam = null, GenericParamEntity serverParam = null)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowActionViewAsync",
                    Params = new object[] { itemName, callback, actionViewEntity, clientParam, serverParam }
                }
            );
        }

        /// <summary>
        /// The print action goes in the sixth slot and defaults to the PDF preview.
        /// </summary>
        public void ShowReportAsync(string itemName, Action callback, AbstractReportEntity reportEntity = null, object clientParam = null, GenericParamEntity serverParam = null, PrintAction action = PrintAction.Preview)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowReportAsync",
                    Params = new object[] { itemName, callback, reportEntity, clientParam, serverParam, action }
                }
            );
        }

        public void ShowDataViewAsync(string itemName, Action callback, AbstractDataViewEntity dataViewEntity = null, object clientParam = null, GenericParamEntity serverParam = null)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowDataViewAsync",
                    Params = new object[] { itemName, callback, dataViewEntity, clientParam, serverParam }
                }
            );
        }

        public void ShowWizardAsync(string itemName, Action callback, AbstractWizardEntity wizardEntity = null, object clientParam = null)
        {
            // Null fills the serverParam slot so that the array has the same five-slot layout as
            // ShowActionViewAsync and ShowDataViewAsync.
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowWizardAsync",
                    Params = new object[] { itemName, callback, wizardEntity, clientParam, null/*serverParam*/ }
                }
            );
        }

        /// <summary>
        /// Mostra una Modal usando il formato Json modernizzato
        /// </summary>
        /// <param name="itemName">Modal da agganciare</param>
        /// <param name="modalEntity">Risultato della modal</param>
        /// <param name="clientParam">Parametro client</param>
        /// <param name="serverParam">Parametro server</param>
        /// <param name="callback">Callback di ritorno</param>
        public void ShowModalAsync(string itemName, AbstractModalEntity modalEntity = null, object clientParam = null, GenericParamEntity serverParam = null, Action<object> callback = null)
        {
            // Both ShowModalAsync overloads send the same Key and the same layout. Only the type
            // of the delegate in the last slot differs.
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowModalAsync",
                    Params = new object[] { itemName, modalEntity, clientParam, serverParam, callback }
                }
            );
        }

        /// <summary>
        /// Mostra una Modal usando il formato Json modernizzato
        /// </summary>
        /// <typeparam name="T">Tipo del parametro restituito nella callback (ritorna sempre boolean, a meno che non specifico un tipo)</typeparam>
        /// <param name="itemName">Modal da agganciare</param>
        /// <param name="modalEntity">Risultato della modal</param>
        /// <param name="clientParam">Parametro client</param>
        /// <param name="serverParam">Parametro server</param>
        /// <param name="callback">Callback di ritorno</param> 
        public void ShowModalAsync<T>(string itemName, AbstractModalEntity modalEntity = null, object clientParam = null, GenericParamEntity serverParam = null, Action<T> callback = null)
        {
            CommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ShowModalAsync",
                    Params = new object[] { itemName, modalEntity, clientParam, serverParam, callback }
                }
            );
        }


        #region IDisposable Members

        /// <summary>
        /// This is an explicit implementation, so it runs only through IDisposable, for example
        /// from a using block. After it runs, CommandInvoker returns null.
        /// </summary>
        void IDisposable.Dispose()
        {
            mCommandInvoker = null;
        }

        #endregion
    }
}
