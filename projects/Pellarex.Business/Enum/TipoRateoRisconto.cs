/*
 * Int codes 0 to 4; NonDefinito (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoRateoRisconto
    {
        NonDefinito = 0,

        RiscontiAttivi = 1,

        RiscontiPassivi = 2,

        RateiAttivi = 3,

        RateiPassivi = 4
    }
}
