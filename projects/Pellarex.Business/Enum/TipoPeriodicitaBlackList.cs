/*
 * Three int codes; Mensile is 0, and Bimestrale has 2, after Trimestrale at 1.
 */
namespace Pellarex.Enum
{
    public enum TipoPeriodicitaBlackList
    {
        Mensile = 0,

        Trimestrale = 1,
        Bimestrale = 2
    }
}
