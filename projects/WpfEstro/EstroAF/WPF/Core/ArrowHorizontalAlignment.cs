/*
 * Side an arrow is aligned to, with Left at zero as the default.
 */
namespace Pellarex.EstroAF.WPF.Core
{
    public enum ArrowHorizontalAlignment
    {
        Left = 0,
        Right = 1
    }
}
