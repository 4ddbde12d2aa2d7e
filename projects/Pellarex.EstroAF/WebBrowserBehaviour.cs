using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Comportamento per la gestione del controllo WebBrowser.
    /// </summary>
    public class WebBrowserBehaviour : GenericBehaviour
    {
        /// <summary>
        /// Comando specifico della gestione di un controllo WebBrowser.
        /// </summary>
        protected new WebBrowserCommand Command
        {
            // The cast holds because the HTML editor and report viewer override
            // CreateControlCommand with WebBrowserCommand subclasses.
            get { return (WebBrowserCommand)base.Command; }
        }

        protected override ControlCommandBase CreateControlCommand()
        {
            return new WebBrowserCommand(UICommandInvokerFactory.Create(this.CommandReceiver));
        }

        /// <summary>
        /// Restituisce l'indirizzo http dell'application server.
        /// </summary>
        public string GetHttpAppServerUrl()
        {
            // Synchronous request through the command invoker; the string comes from the
            // registered handler.
            return this.Command.GetHttpAppServerUrl();
        }
    }
}
