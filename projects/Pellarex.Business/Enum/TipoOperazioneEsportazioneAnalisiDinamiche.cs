/*
 * Two int codes; Caricamento is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneEsportazioneAnalisiDinamiche
    {
        Caricamento = 0,

        Salvataggio = 1
    }
}
