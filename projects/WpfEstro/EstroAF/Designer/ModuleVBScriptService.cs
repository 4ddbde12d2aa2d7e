/*
 * Handles VBScript modules for the designer by sending keyed commands to the injected receiver. It
 * can list the module entries, fetch one module's body by name, save an entry, check a script
 * definition, and show an input box. Each method builds one UICommand, calls Execute, and casts
 * the returned object to its own return type. Because of those casts, a reply of the wrong type
 * throws InvalidCastException.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Designer;

namespace Pellarex.EstroAF.Designer
{
    public class ModuleVBScriptService : IModuleEditor
    {
        private IUICommandReceiver mUICommandReceiver;

        public ModuleVBScriptService(IUICommandReceiver commandReceiver)
        {
            mUICommandReceiver = commandReceiver;
        }

        /// <summary>
        /// Returns the list of module entries; the string overload below returns a single module's
        /// body text.
        /// </summary>
        public List<ModuleVBScriptEntity> Read()
        {
            return (List<ModuleVBScriptEntity>)mUICommandReceiver.Execute(new UICommand()
            {
                Key = "Script_ReadModulesVBScript"
            });
        }

        /// <summary>
        /// The name is the only parameter sent, and the reply is cast straight to string.
        /// </summary>
        public string Read(string name)
        {
            return (string)mUICommandReceiver.Execute(new UICommand()
            {
                Key = "Script_ReadModulesVBScriptBody",
                Params = new object[] { name }
            });
        }

        public ResultEntity Update(ModuleVBScriptEntity item)
        {
            return (ResultEntity)mUICommandReceiver.Execute(new UICommand()
            {
                Key = "Script_SaveModulesVBScript",
                Params = new object[] { item }
            });
        }

        /// <summary>
        /// The whole definition is sent in one command, and the reply is cast to ScriptCheckResult.
        /// </summary>
        public ScriptCheckResult Check(ScriptEditorDefinition scriptDefinition)
        {
            return (ScriptCheckResult)mUICommandReceiver.Execute(new UICommand()
            {
                Key = "Script_CheckScriptModuleBody",
                Params = new object[] { scriptDefinition }
            });
        }

        /// <summary>
        /// This also goes through the receiver, under a key without the Script_ prefix that the
        /// other commands here use.
        /// </summary>
        public string ShowInputBox(TextItem message)
        {
            return (string)mUICommandReceiver.Execute(new UICommand()
            {
                Key = "ShowInputBox",
                Params = new object[] { message }
            });
        }
    }
}
