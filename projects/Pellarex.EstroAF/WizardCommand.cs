/*
 * Extends TempTableServerCommandBase with named wizard navigation actions and an ExecuteAction
 * method that sends an action name and a wizard entity through the invoker, returning the reply as
 * a ResultEntity.
 */
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF
{
    public class WizardCommand : Pellarex.EstroAF.Core.TempTableServerCommandBase
    {
        /// <summary>
        /// Azioni di navigazione tra le fasi del wizard.
        /// </summary>
        public const string PreviousPhaseAction = "PreviousPhase";
        public const string NextPhaseAction = "NextPhase";
        public const string LastPhaseAction = "LastPhase";

        internal WizardCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        /// <summary>
        /// actionName is free text; the three constants above are the navigation names this class
        /// defines.
        /// </summary>
        public ResultEntity ExecuteAction(string actionName, AbstractWizardEntity entity)
        {
            return (ResultEntity)mCommandInvoker.Execute(
                new UICommand()
                {
                    Key = "ExecuteAction",
                    Params = new object[] { actionName, entity }
                }
            );
        }
    }
}
