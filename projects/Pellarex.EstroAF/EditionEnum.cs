/*
 * Lists editions; Standard is 0, so an unset value reads as Standard.
 */
namespace Pellarex.EstroAF
{
    public enum EditionEnum
    {
        Standard = 0,
        Advanced = 1,
        Enterprise = 2,
        Express = 3,
    }

}
