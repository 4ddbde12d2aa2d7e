/*
 * Int codes 0 to 4; Ripartita is 0, so an unset value means Ripartita.
 */
namespace Pellarex.Enum
{
    public enum TipoGestioneIva
    {
        Ripartita = 0,

        SullaPrima = 1,

        SoloIva = 2,
        DivisioneImponibileImposta = 3,
        NoIva = 4
    }
}
