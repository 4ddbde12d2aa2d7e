/*
 * Int codes 0 to 4 and 6; no member has 5, because Decimal skips it.
 */
namespace Pellarex.Enum
{
    public enum TipoDatoTag
    {
        Nessuno = 0,

        String = 1,

        Date = 2,

        Boolean = 3,

        Integer = 4,

        Decimal = 6
    }
}
