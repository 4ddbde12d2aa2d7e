using System;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Comando specifico della gestione di un controllo Modal.
    /// 
    /// La visibilità dell'istanza è 'Internal' perchè viene creata esclusivamente dal behaviour
    /// di gestione (ModalBehaviour).
    /// </summary>
    public class ModalCommand : ControlCommandBase
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe.
        /// </summary>
        /// <param name="invoker">Invoker da utilizzare per le richieste di esecuzione comandi.</param>
        internal ModalCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

		/// <summary>
		/// Mostra la modale
		/// </summary>
		public void ShowModal(
			String itemName,
			AbstractModalEntity inputEntity,
			Object clientParam,
			GenericParamEntity serverParam,
			Boolean isReadonly,
			Action<object> resultCallback) 
		{
            // The six parameters go in this fixed order, so reordering them changes what the
            // handler finds at each index; the modal's result reaches the caller only through
            // resultCallback.
            this.mCommandInvoker.Execute(new UICommand() {
                Key = "CtrlShowModal",
                 Params = new object[]{
                     itemName,
                     inputEntity,
                     clientParam,
                     serverParam,
                     isReadonly,
                     resultCallback
                 }
            });
		}
	}
}
