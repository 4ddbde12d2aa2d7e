/*
 * Int codes 0 to 10 for the data kind of an attribute; Nessuno (0) is the default.
 */
namespace Pellarex.Enum
{
    public enum TipoDatoAttributo
    {
        Nessuno = 0,

        String = 1,

        Date = 2,

        Boolean = 3,

        Decimal = 4,

        Percent = 5,
        NumericFixed = 6,
        Numero = 7,
        ListaValori = 8,
        Intero = 9,
        Tabellato = 10
    }
}
