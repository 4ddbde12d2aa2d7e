using System;
using System.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Comando specifico della gestione di un controllo Code.
    /// 
    /// La visibilità dell'istanza è 'Internal' perchè viene creata esclusivamente dal behaviour
    /// di gestione (CodeBehaviour).
    /// </summary>
    public class CodeCommand : ControlCommandBase
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe.
        /// </summary>
        /// <param name="invoker">Invoker da utilizzare per le richieste di esecuzione comandi.</param>
        internal CodeCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        /// <summary>
        /// Richiede di mostrare o attivare la card associata al valore passato nel primo parametro.
        /// </summary>
        /// <param name="linkedCard">Nome della Card da Attivare o Mostrare.</param>
        /// <param name="linkedFieldValue">Valore del campo che identifica l'elenco da aprire.</param>
        public void ShowCardOrActiveCard(String linkedCard, object linkedFieldValue)
        {
            // The third parameter is always null; the handler receives three parameters, the same
            // shape GridCommand sends for this key.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlShowCardOrActiveCard",
                Params = new object[] { linkedCard, linkedFieldValue, null },
            });
        }

        /// <summary>
        /// Apre una finestra di browser in cui vengono visualizzati tutti gli item presenti in database.
        /// </summary> 
        public void ShowBrowserAsync(CodeConfig config, ICodePagerSource pager, String description,
										Action<DataRow, bool> callback, DataParameter valueToSelect = null, Action<Exception> exceptionCallback = null)
        {
            // valueToSelect and exceptionCallback are passed even when null, so the handler always
            // sees six parameters in this order.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "Ctrl_Code_ShowBrowserAsync",
                Params = new object[] { config, pager, description, callback, valueToSelect, exceptionCallback },
            });
        }

        /// <summary>
        /// Ottiene il pager relativo alla browser.
        /// </summary>
        public ICodePagerSource GetPagerSource()
        {
            // Params is null here, not an empty array; the handler must return an ICodePagerSource
            // or null, otherwise the cast throws.
            return (ICodePagerSource)this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "Ctrl_Code_GetPagerSource",
                Params = null,
            });
        }

		/// <summary>
		/// Decodifica  l'etichetta in maniera asincrona.
		/// </summary>
		/// <param name="viewName">Vista della quale leggere le proprietà.</param>
		/// <param name="filters"></param>
		/// <param name="callback">Callback.</param>
		public void DecodeLabelAsync(String viewName, DataParameters filters, Action<DataTable> callback)
        {
            // The decoded table arrives only through callback; nothing is returned.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "Ctrl_Code_DecodeLabelAsync",
                Params = new object[] { viewName, filters, callback }
            });
        }

        /// <summary>
        /// Visualizza l'indicatore di occupato per la finestra corrente
        /// </summary>
        public void ShowWindowBusyIndicator()
        {
            // Hiding is a separate command, Ctrl_HideBusyIndicator; nothing here hides the
            // indicator again.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "Ctrl_ShowBusyIndicator",
                Params = null
            });
        }

        /// <summary>
        /// Nasconde l'indicatore di occupato per la finestra corrente
        /// </summary>
        public void HideWindowBusyIndicator()
        {
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "Ctrl_HideBusyIndicator",
                Params = null,
            });
        }

        /// <summary>
        /// Richiama la quick insert
        /// </summary>
        public void QuickInsertValueAsync(String viewName, String quickInsertQAN, Action<QuickInsertResult> callback)
        {
            // The result arrives only through callback as a QuickInsertResult; both names are
            // passed as given.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "Ctrl_QuickInsertValue",
                Params = new object[] { viewName, quickInsertQAN, callback }
            });
        }
    }
}
