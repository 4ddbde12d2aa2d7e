using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Core;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Comando specifico della gestione di un controllo Combobox.
    /// 
    /// La visibilità dell'istanza è 'Internal' perchè viene creata esclusivamente dal behaviour
    /// di gestione (ComboBoxBehaviour).
    /// </summary>
    public class ComboBoxCommand : ControlCommandBase
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe.
        /// </summary>
        /// <param name="invoker">Invoker da utilizzare per le richieste di esecuzione comandi.</param>
        internal ComboBoxCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }
    }
}
