/*
 * Contract for an editor opened with a list of script field parameters, which also exposes a
 * Filters list.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface IUIScriptFieldParameter
    {
        List<ScriptFieldParameter> Filters { get; }

        void Open(List<ScriptFieldParameter> filters);
    }
}
