/*
 * Int codes 0 to 8 for the data kind of a search filter; Nessuno (0) is the default.
 */
namespace Pellarex.Enum
{
    public enum TipoDatoFiltroRicerca
    {
        Nessuno = 0,

        String = 1,

        Date = 2,

        Boolean = 3,

        Decimal = 4,

        Percent = 5,

        Int = 6,

        Numerico = 7,
        StringaRicerca = 8,
    }
}
