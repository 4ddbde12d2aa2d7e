using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Comando specifico della gestione di un controllo WebBrowser.
    /// 
    /// La visibilità dell'istanza è 'Internal' perchè viene creata esclusivamente dal behaviour
    /// di gestione (WebBrowserBehaviour).
    /// </summary>
    public class WebBrowserCommand : ControlCommandBase
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe.
        /// </summary>
        /// <param name="invoker">Invoker da utilizzare per le richieste di esecuzione comandi.</param>
        internal WebBrowserCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        /// <summary>
        /// Restituisce l'indirizzo http dell'application server.
        /// </summary>
        public string GetHttpAppServerUrl()
        {
            // The handler for this key must return a string or null; any other type makes the cast
            // throw. No parameters are needed, hence the empty array.
            return (string)this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlGetHttpAppServerUrl",
                Params = new object[0]
            });
        }
    }
}
