/*
 * Declares a contract for receiving a list of action names.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.ControlBehaviours.Core
{
    public interface IDeclareAction
    {
        void DeclareActions(IEnumerable<string> actions);
    }
}
