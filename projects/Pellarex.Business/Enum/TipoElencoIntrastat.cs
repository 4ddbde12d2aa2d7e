/*
 * Int codes 0 to 4; Acquisti is 0, so an unset value means Acquisti.
 */
namespace Pellarex.Enum
{
    public enum TipoElencoIntrastat
    {
        Acquisti = 0,

        Cessioni = 1,

        CallOffStock = 2,
        Invii = 3,
        Esportazioni = 4
    }
}
