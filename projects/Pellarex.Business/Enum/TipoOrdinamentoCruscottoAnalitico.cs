/*
 * Int codes -1 to 6. The default 0 is DataRegistrazione, so NonDefinito holds only where -1 is
 * assigned explicitly.
 */
namespace Pellarex.Enum
{
    public enum TipoOrdinamentoCruscottoAnalitico
    {
        NonDefinito = -1,

        DataRegistrazione = 0,

        TipoDocumento = 1,

        ContoAnalitico = 2,

        ContoContabile = 3,

        Iddoc = 4,

        IdMovCDC = 5,

        TipoRipartizione = 6
    }
}
