/*
 * Int codes 0 to 9 with no gaps; NonDefinito is 0, so an unset field reads as NonDefinito.
 */
namespace Pellarex.Enum
{
    public enum TipoDesinazioneRibaltamento
    {
        NonDefinito = 0,

        Specifico = 1,

        Origine = 2,

        DefaultCDC = 3,

        DefaultCom = 4,
        CentroDiCosto = 5,
        Parametrica = 6,
        Valorizzato = 7,
        Automatico = 8,
        Manuale = 9,
    }
}
