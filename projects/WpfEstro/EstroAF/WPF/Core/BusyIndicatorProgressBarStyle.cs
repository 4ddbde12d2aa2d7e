/*
 * Busy indicator dot styles; ThreeDots is zero and so the default.
 */
namespace Pellarex.EstroAF.WPF.Core
{
    public enum BusyIndicatorProgressBarStyle
    {
        ThreeDots = 0,
        FiveDots = 1
    }
}
