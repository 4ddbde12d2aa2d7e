using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Define a contract for showing and controlling a script editor.
    /// </summary>
    public interface IScriptEditorWindow
    {
        void Show(AbstractBindableEntity entity, ITemplateConfig config, ScriptEditorDefinition userDefinition);

        /// <summary>
        /// Validation is supplied by the caller and receives the edited definition.
        /// </summary>
        Func<ScriptEditorDefinition, ScriptCheckResult> ScriptValidateDelegate { get; set; }

        /// <summary>
        /// Saving is also supplied by the caller. It returns a ResultEntity rather than a check
        /// result.
        /// </summary>
        Func<ScriptEditorDefinition, Pellarex.EstroAF.ResultEntity> ScriptSaveDelegate { get; set; }

        List<string> ControlNameList { get; }
    }
}
