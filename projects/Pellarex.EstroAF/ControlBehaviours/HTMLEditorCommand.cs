using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Comando specifico della gestione di un controllo HTMLEditor.
    /// 
    /// La visibilità dell'istanza è 'Internal' perchè viene creata esclusivamente dal behaviour
    /// di gestione (HTMLEditorBehaviour).
    /// </summary>
    public class HTMLEditorCommand : WebBrowserCommand
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe.
        /// </summary>
        /// <param name="invoker">Invoker da utilizzare per le richieste di esecuzione comandi.</param>
        internal HTMLEditorCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }
    }
}
