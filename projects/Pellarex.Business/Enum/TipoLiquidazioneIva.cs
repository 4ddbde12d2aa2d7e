/*
 * Int codes 0 to 6; Periodica is 0, so an unset value means Periodica.
 */
namespace Pellarex.Enum
{
    public enum TipoLiquidazioneIva
    {
        Periodica = 0,

        Acconto = 1,

        Annuale = 2,

        RettificaAnnuale = 3,

        PrimoTrimestre = 4,

        SecondoTrimestre = 5,

        Altro = 6
    }
}
