/*
 * Int codes 0 to 5; EstrattoConto is 0, so an unset value means EstrattoConto.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneRiconciliazione
    {
        EstrattoConto = 0,

        SchedaContabileBanca = 1,

        Effetti = 2,

        RiconcAutomatica = 3,
        RiconciliazioneBanca = 4,
        Riconciliazione = 5
    }
}
