/*
 * Int codes 0 to 6; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoIncrementoBollettario
    {
        Nessuno = 0,

        Vendite = 1,

        Acquisti = 2,
        Documento = 3,
        Bolla = 4,
        Buono = 5,
        NoData = 6
    }
}
