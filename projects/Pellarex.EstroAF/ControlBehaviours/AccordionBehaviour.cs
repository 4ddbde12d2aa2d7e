using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Core;
using System;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Accordion Behaviour
    /// </summary>
    public class AccordionBehaviour : GenericBehaviour
    {
        /// <summary>
        /// Comando specifico della gestione di un controllo Accordion.
        /// </summary>
        protected new AccordionCommand Command
        {
            // The cast relies on CreateControlCommand below returning an AccordionCommand.
            get { return (AccordionCommand)base.Command; }
        }

        /// <summary>
        /// Crea il Control Command
        /// </summary>
        /// <returns></returns>
        protected override ControlCommandBase CreateControlCommand()
        {
            // A fresh command bound to this behaviour's receiver; the Command property's cast
            // depends on this type.
            return new AccordionCommand(UICommandInvokerFactory.Create(this.CommandReceiver));
        }  

        /// <summary>
        /// Registra il content 
        /// </summary>
        /// <param name="content">contenuto</param>
        public void RegisterContent(Object content)
        {
            this.Command.RegisterContent(content);
        }    

        /// <summary>
        /// Validta il contenuto della focused area    
        /// </summary>
        public void ValidateFocusedControl(Action<Boolean> validationCompleted)
        {
            // The outcome reaches the caller only through validationCompleted.
            this.Command.ValidateFocusedControl(validationCompleted);
        }

        /// <summary>
        /// Aggiorna i possibili risultati della azioni presenti
        /// </summary>
        public void RunBindingActionRoutine(object item)
        {
            this.Command.RunBindingActionRoutine(item);
        }
    }
}
