/*
 * Int codes 0 to 5; NessunaNettifica (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoNettifica
    {
        NessunaNettifica = 0,

        DisponibileReale = 1,

        PresuntoDisponibile = 2,

        Vendibile = 3,
        NettificaPerFamiglia = 4,
        Nettifica = 5
    }
}
