/*
 * Int codes 0 to 4; NonValido is 0, and Bimestrale has 4, after Comune.
 */
namespace Pellarex.Enum
{
    public enum TipoPeriodoLiquidazioneIva
    {
        NonValido = 0,

        Mensile = 1,

        Trimestrale = 2,

        Comune = 3,
        Bimestrale = 4,
    }
}
