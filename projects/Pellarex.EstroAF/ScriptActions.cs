/*
 * Defines a tree of script actions, each of which can have child actions, and a ribbon menu
 * description that holds two lists of them.
 */
namespace Pellarex.EstroAF
{
    public class ScriptAction
    {
        public string Action { get; set; }
        public string Description { get; set; }
        public string SlaveName { get; set; }

        /// <summary>
        /// The list is created with the instance and has no setter. Add and direct edits through
        /// ChildrenAction both change this same list.
        /// </summary>
        System.Collections.Generic.List<ScriptAction> mChildrenAction = new System.Collections.Generic.List<ScriptAction>();
        public System.Collections.Generic.List<ScriptAction> ChildrenAction { get { return mChildrenAction; } }
        public void Add(ScriptAction child)
        {
            mChildrenAction.Add(child);
        }
    }

    public class RibbonMenuInfo
    {
        /// <summary>
        /// Both lists start empty, so callers can add to them without a null check unless a setter
        /// later assigns null.
        /// </summary>
        public RibbonMenuInfo()
        {
            Special = new System.Collections.Generic.List<ScriptAction>();
            Top = new System.Collections.Generic.List<ScriptAction>();
        }
        public System.Collections.Generic.List<ScriptAction> Special { get; set; }
        public System.Collections.Generic.List<ScriptAction> Top { get; set; }
    }
}
