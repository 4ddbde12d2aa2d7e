/*
 * Nessuna takes the implicit value 0 and Scarico is 3; values 1 and 2 have no name.
 */
namespace Pellarex.Enum
{
    public enum TipoMovimentazioneMateriePrime
    {
        Nessuna,

        Scarico  = 3,
    }
}
