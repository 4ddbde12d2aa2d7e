/*
 * Three rate print choices with fixed integer values; Tutte is 0, the default.
 */
namespace Pellarex.Vendite
{
    public enum TipoStampaRate
    {
        Tutte = 0,
        Aperte = 1,
        Chiuse = 2
    }
}
