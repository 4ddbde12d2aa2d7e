/*
 * Ways a control can be overridden: standard, required, disabled or read-only.
 */
namespace Pellarex.EstroAF.Core
{
    public enum ControlOverrideAction
    {
        Standard,
        Required,
        Disabled,
        ReadOnly,
    }
}
