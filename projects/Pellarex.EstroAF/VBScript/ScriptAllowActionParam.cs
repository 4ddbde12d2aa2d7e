/*
 * Carries one flag that says whether a script action is allowed.
 */
namespace Pellarex.EstroAF.VBScript
{
    public class ScriptAllowActionParam
    {
        public bool Enable { get; set; }
    }
}
