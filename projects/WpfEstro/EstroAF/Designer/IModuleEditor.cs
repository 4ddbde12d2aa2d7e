using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    /// <summary>
    /// Allows CRUD agains all the Modules envolved in the form layout
    /// </summary>
    public interface IModuleEditor
    {
        List<ModuleVBScriptEntity> Read();

        /// <summary>
        /// Returns one module by name as plain text, unlike the list overload.
        /// </summary>
        string Read(string name);

        ResultEntity Update(ModuleVBScriptEntity item);

        /// <summary>
        /// Checks a script definition and reports through a ScriptCheckResult rather than a
        /// ResultEntity.
        /// </summary>
        ScriptCheckResult Check(ScriptEditorDefinition scriptDefinition);

        string ShowInputBox(TextItem message);
    }
}
