/*
 * Int codes 0 to 3; NonSpecificato (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoIncassoRID
    {
        NonSpecificato = 0,

        Core = 1,

        B2B = 2,
        Singolo = 3
    }
}
