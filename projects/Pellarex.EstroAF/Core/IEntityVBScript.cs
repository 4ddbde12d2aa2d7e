/*
 * Gives an entity a settable script wrapper and a list of its AccountMethodInfo entries.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public interface IEntityVBScript
    {
        IEntityVBScriptWrapper VBScriptWrapper { get; set; }

        List<AccountMethodInfo> GetAccountMethod();
    }
}
