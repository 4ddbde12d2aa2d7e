/*
 * UI contract opened with an initial list of menu actions, exposing a resulting MenuActions list.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface IUIMenuActionsEditor
    {
        List<AbstractMenuAction> MenuActions { get; }
        void Open(List<AbstractMenuAction> initMenuActions);
    }
}
