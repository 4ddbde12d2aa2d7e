/*
 * Asks the shared command invoker, under the key "CtrlRegisterAction", to register an action by
 * name, and returns the result as a WPF command.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Core;

namespace Pellarex.EstroAF.ControlBehaviours.Command
{
    /// <summary>
    /// Contiene i comandi per la gestione delle azioni.
    /// </summary>
    public class ActionCommand : ControlCommandBase
    {
        /// <summary>
        /// The base class keeps the invoker in mCommandInvoker.
        /// </summary>
        internal ActionCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        public System.Windows.Input.ICommand RegisterAction(string actionName)
        {
            // Because of the `as` cast, a result that is not an ICommand comes back as null
            // instead of throwing.
            return mCommandInvoker.Execute(
                new UICommand
                {
                    Key = "CtrlRegisterAction",
                    Params = new object[] { actionName }
                }) as System.Windows.Input.ICommand;
        }
    }
}
