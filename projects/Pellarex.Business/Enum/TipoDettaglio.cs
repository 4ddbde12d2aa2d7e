/*
 * Int codes 0 to 3; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoDettaglio
    {
        Nessuno = 0,

        Lotti = 1,

        Matricole = 2,
        LottoEsterno = 3,
    }
}
