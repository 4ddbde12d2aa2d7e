/*
 * Offers two child-window startup placements, Center (0) and TopCenter (1).
 */
namespace Pellarex.EstroAF.WPF
{
    public enum ChildWindowStartupLocation
    {
        Center,

        TopCenter,
    }
}
