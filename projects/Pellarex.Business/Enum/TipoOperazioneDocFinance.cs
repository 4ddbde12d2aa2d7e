/*
 * Three int codes; Esportazione is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneDocFinance
    {
        Esportazione = 0,

        Importazione = 1,
        ServizioDocumentiFinanziari = 2
    }
}
