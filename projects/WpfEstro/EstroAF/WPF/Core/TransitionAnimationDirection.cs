/*
 * Horizontal direction of a transition animation; LeftToRight is zero and so the default.
 */
namespace Pellarex.EstroAF.WPF.Core
{
    public enum TransitionAnimationDirection
    {
        LeftToRight = 0,
        RightToLeft = 1
    }
}
