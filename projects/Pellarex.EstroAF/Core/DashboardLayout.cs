/*
 * Dashboard panel arrangements for two, three or four panels, or none.
 */
namespace Pellarex.EstroAF.Core
{
    public enum DashboardLayout
    {
        None,
        TowHorizontally,
        TwoVertically,
        ThreeBigOnTop,
        ThreeBigOnBottom,
        ThreeBigOnLeft,
        ThreeBigOnRight,
        Four
    }
}
