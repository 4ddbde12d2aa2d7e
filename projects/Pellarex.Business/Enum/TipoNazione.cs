/*
 * Int codes 0 to 3; Italia is 0, so an unset value means Italia.
 */
namespace Pellarex.Enum
{
    public enum TipoNazione
    {
        Italia = 0,

        Cee = 1,

        ExtraCee = 2,
        SedeLegale = 3,
    }
}
