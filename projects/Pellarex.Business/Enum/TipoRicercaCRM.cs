/*
 * The members take implicit values 0, 1 and 2 in declaration order, so reordering them changes
 * their numbers.
 */
namespace Pellarex.Enum
{
    public enum TipoRicercaCRM
    {
        Nessuno,

        Con,

        Senza
    }
}
