/*
 * Int codes 0 to 3; Nessuna (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoMovContabileAnalitica
    {
        Nessuna = 0,

        SoloContabile = 1,

        SoloAnalitica = 2,

        Entrambi = 3,
    }
}
