using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Comando specifico della gestione di un controllo ListView.
    /// 
    /// La visibilità dell'istanza è 'Internal' perchè viene creata esclusivamente dal behaviour
    /// di gestione (ListViewBehaviour).
    /// </summary>
    public class ListViewCommand : ListCommandBase
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe.
        /// </summary>
        /// <param name="invoker">Invoker da utilizzare per le richieste di esecuzione comandi.</param>
        internal ListViewCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }
        /// <summary>
        /// Richiede di chiudere la window passata come argomento.
        /// </summary>
        public void CloseWindow()
        {
            // Params is a one-element array whose only entry is null; no window reference is
            // passed from here.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlCloseWindow",
                Params = new object[1]
            });
        }
    }
}
