/*
 * Int codes 0 to 4; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoInvio
    {
        Nessuno = 0,

        Integrazione = 1,

        Autofattura = 2,
        Normale = 3,
        SoloVentilazioni = 4,
    }
}
