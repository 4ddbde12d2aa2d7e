/*
 * Selects a wizard's dynamic container by id, forwarding the call to a WizardCommand.
 * CreateControlCommand builds that command around an invoker for CommandReceiver, and Command
 * casts the inherited property back to it.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Core;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class WizardBehaviour : GenericBehaviour
    {
        protected new WizardCommand Command
        {
            get
            {
                return (WizardCommand)base.Command;
            }
        }

        protected override ControlCommandBase CreateControlCommand()
        {
            return new WizardCommand(UICommandInvokerFactory.Create(CommandReceiver));
        }

        public void SelectDynamicContainer(string id)
        {
            this.Command.SelectDynamicContainer(id);
        }
    }
}
