/*
 * Designer visibility choice; Always is zero, so it is the default.
 */
namespace Pellarex.EstroAF.WPF
{
    public enum DesignerVisibility
    {
        Always = 0,
        Never = 1
    }
}
