/*
 * Int codes 0 to 3; NonCancellareMai is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoPermanenzaDatiCruscotto
    {
        NonCancellareMai = 0,

        PiuVecchi1Mese = 1,

        PiuVecchi3Mesi = 2,

        PiuVecchi6Mesi = 3
    }
}
