/*
 * Distinguishes paged from cached; Paged is 0, the default of an unset value.
 */
namespace Pellarex.EstroAF
{
    public enum CodeType
    {
        Paged = 0,
        Cached = 1,
    }
}
