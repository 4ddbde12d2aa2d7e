/*
 * Two int codes; Includi is 0, so an unset value means Includi.
 */
namespace Pellarex.Enum
{
    public enum TipoGestioneSpesometro
    {
        Includi = 0,

        Escludi = 1
    }
}
