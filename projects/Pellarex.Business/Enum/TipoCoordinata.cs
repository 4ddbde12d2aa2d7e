/*
 * Int codes 0 to 4; Tutte is 0, so an unset value selects Tutte.
 */
namespace Pellarex.Enum
{
    public enum TipoCoordinata
    {
        Tutte = 0,

        CoordinataX = 1,

        CoordinataY = 2,

        CoordinataZ = 3,

        CoordinataW = 4,
    }
}
