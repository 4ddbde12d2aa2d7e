/*
 * Three int codes; Cespite is 0, so an unset value means Cespite.
 */
namespace Pellarex.Enum
{
    public enum TipoGenerazioneMatricola
    {
        Cespite = 0,

        CespiteClasse = 1,

        CespiteClasseSottoClasse = 2,
    }
}
