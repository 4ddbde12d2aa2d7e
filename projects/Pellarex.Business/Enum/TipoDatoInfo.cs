/*
 * Int codes 0 to 3; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoDatoInfo
    {
        Nessuno = 0,

        Testo = 1,

        Data = 2,

        Numerico = 3,
    }
}
