/*
 * Adds nothing to TempTableServerCommandBase; it only hands the UI command invoker to the base
 * constructor.
 */
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF
{
    public class ActiveCardCommand : Pellarex.EstroAF.Core.TempTableServerCommandBase
    {
        internal ActiveCardCommand(UICommandInvoker invoker)
            : base(invoker)
        {

        }


    }
}
