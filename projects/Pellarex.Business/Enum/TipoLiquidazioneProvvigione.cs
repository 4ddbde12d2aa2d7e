/*
 * Int codes 0 to 3; SuIncassatoParziale is 0 and NonAttivo is 3.
 */
namespace Pellarex.Enum
{
    public enum TipoLiquidazioneProvvigione
    {
        SuIncassatoParziale = 0,

        SuFatturato = 1,

        SuIncassatoTotale = 2,
        NonAttivo = 3,
    }
}
