using System.Collections.Generic;

namespace Pellarex.MelneVo.ControlBehaviours.Core
{
    /// <summary>
    /// ListCommandBase offers a DeclareActions method with this same signature.
    /// </summary>
    public interface IDeclareAction
    {
        void DeclareActions(IEnumerable<string> actions);
    }
}
