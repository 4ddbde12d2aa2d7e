/*
 * Sends a single UICommand, keyed CtrlSelectDynamicContainer with the container id as its only
 * argument, through the invoker given at construction.
 */
using Pellarex.EstroAF.ControlBehaviours.Core;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class WizardCommand : ControlCommandBase
    {
        internal WizardCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        #region WizardCommand member

        public void SelectDynamicContainer(string id)
        {
            mCommandInvoker.Execute(new UICommand() { Key = "CtrlSelectDynamicContainer", Params = new object[] { id } });
        }

        #endregion
    }
}
