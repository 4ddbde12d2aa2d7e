/*
 * A key and description node forming a tree, whose Children starts as an empty list.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class ScriptEditorCustomizationItem
    {
        public string Key { get; set; }
        public string Description { get; set; }
        public List<ScriptEditorCustomizationItem> Children { get; set; } = new List<ScriptEditorCustomizationItem>();
    }
}
