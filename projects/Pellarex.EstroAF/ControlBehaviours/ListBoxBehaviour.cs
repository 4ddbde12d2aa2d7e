/*
 * Gives a list box control its actions by passing each call to a ListBoxCommand built over the
 * behaviour's CommandReceiver.
 */
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;
using System.Windows.Input;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class ListBoxBehaviour : GenericBehaviour
    {
        /// <summary>
        /// The cast relies on CreateControlCommand returning a ListBoxCommand.
        /// </summary>
        protected ListBoxCommand Command
        {
            get { return (ListBoxCommand)base.Command; }
        }

        protected override ControlCommandBase CreateControlCommand()
        {
            return new ListBoxCommand(UICommandInvokerFactory.Create(CommandReceiver));
        }

        #region ListBoxBehaviour member

        public void CloseContainer()
        {
            Command.CloseWindow();
        }

        public void QueryAllowAction()
        {
            Command.QueryAllowAction();
        }

        public void CurrentChanged(object item, string dataSlave)
        {
            Command.CurrentChanged(item, dataSlave);
        }

        /// <summary>
        /// Returns the ICommand the command produces for the named action, ready to bind in the
        /// view.
        /// </summary>
        public ICommand RegisterAction(string actionName)
        {
            return Command.RegisterAction(actionName);
        }

        #endregion ListBoxBehaviour member
    }
}
