using System;
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Comando specifico della gestione di un controllo Accordion.
    /// 
    /// La visibilità dell'istanza è 'Internal' perchè viene creata esclusivamente dal behaviour
    /// di gestione (AccordionBehaviour).
    /// </summary>
    public class AccordionCommand : ControlCommandBase
    {
        /// <summary>
        /// Inizializza una nuova istanza della classe.
        /// </summary>
        /// <param name="invoker">Invoker da utilizzare per le richieste di esecuzione comandi.</param>
        internal AccordionCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }
        /// <summary>
        /// Registra il content 
        /// </summary>
        public void RegisterContent(object userControl)
        {
            // The control is passed as the single element of Params; the handler's return value is
            // discarded.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlRegisterContent",
                Params = new object[] { userControl },
            });
        }

        /// <summary>
        /// Esegue la validazione del controllo che ha il focus    
        /// </summary>
        public void ValidateFocusedControl(Action<Boolean> validationCompleted)
        {
            // The validation result reaches the caller only through validationCompleted; nothing
            // is returned here.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlValidateFocusedControl",
                Params = new object[] { validationCompleted },
            });
        }

        /// <summary>
        /// Aggiorna i possibili risultati della azioni presenti
        /// </summary>
        public void RunBindingActionRoutine(object item)
        {
            // The item is passed as the only parameter; the handler's return value is discarded.
            this.mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlRunBindingActionRoutine",
                Params = new object[] { item },
            });
        }
    }
}
