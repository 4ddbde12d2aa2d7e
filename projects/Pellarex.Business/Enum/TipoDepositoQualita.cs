/*
 * Int codes 0 to 9 with no "none" member, so a value that was never set reads as Operativo.
 */
namespace Pellarex.Enum
{
    public enum TipoDepositoQualita
    {
        Operativo = 0,

        Transito = 1,

        Qualita = 2,
        Scarti = 3,
        Difettosita = 4,
        ZonaInCarico = 5,
        SbloccaInQuarantena = 6,
        ConsegnaPerCollaudo = 7,
        Collaudo = 8,
        Quarantena = 9,
    }
}
