/*
 * Where a dialog may open, with NestedOrExternal at zero as the default.
 */
namespace Pellarex.EstroAF.WPF
{
    public enum DialogWindowMode
    {
        NestedOrExternal = 0,
        OnlyExternal = 1,
        OnlyNested = 2
    }
}
