using System;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;


namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Comando specifico della gestione di un controllo Grid.
    /// 
    /// La visibilità dell'istanza è 'Internal' perchè viene creata esclusivamente dal behaviour
    /// di gestione (GridBehaviour).
    /// </summary>
    public class GridCommand : ListCommandBase
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe.
        /// </summary>
        /// <param name="invoker">Invoker da utilizzare per le richieste di esecuzione comandi.</param>
        internal GridCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

		/// <summary>
		/// Richiede di mostrare o attivare la card associata al valore passato nel primo parametro.
		/// </summary>
		/// <param name="itemName">Nome dell'action che contiene i parametri</param>
		/// <param name="value">Valore del campo che identifica l'elenco da aprire.</param>
		public void ShowCardOrActiveCard(String itemName, object value)
        {
            //ora invio il comando al comandoInvoker, successivo
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlShowCardOrActiveCard",
                Params = new object[] { itemName, value, null },
            });
        }
    }
}
