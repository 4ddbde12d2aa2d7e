/*
 * Exposes tree-view actions by forwarding each call to a TreeViewCommand, which
 * CreateControlCommand builds around an invoker created for CommandReceiver. The Command property
 * casts the inherited command back to that type. Callers declare actions, get an ICommand for a
 * named action, query which actions are allowed, or close the container.
 */
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;
using System.Collections.Generic;
using System.Windows.Input;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class TreeViewBehaviour : GenericBehaviour, IDeclareAction
    {
        protected new TreeViewCommand Command
        {
            get 
            {
                return (TreeViewCommand)base.Command;
            }
        }

        protected override ControlCommandBase CreateControlCommand()
        {
            return new TreeViewCommand(UICommandInvokerFactory.Create(CommandReceiver));
        }
        /// <summary>
        /// Attraverso questo metodo è possibile verificare quale azione siano davvero abilitate e quale no
        /// </summary>
        public void QueryAllowAction()
        {
            this.Command.QueryAllowAction();
        }

        public void DeclareActions(IEnumerable<string> actions)
        {
            this.Command.DeclareActions(actions);
        }

        public void CloseContainer()
        {
            // Closing the container goes through the command's CloseWindow.
            this.Command.CloseWindow();
        }

        public ICommand RegisterAction(string actionName)
        {
            return this.Command.RegisterAction(actionName);
        }
    }
}
