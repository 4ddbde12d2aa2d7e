/*
 * Three int codes; Standard is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoPresentazioneBlackList
    {
        Standard = 0,

        Integrativa = 1,

        Correttiva = 2
    }
}
