/*
 * The members take implicit values 0, 1 and 2 in declaration order.
 */
namespace Pellarex.Enum
{
    public enum TipoPersonale
    {
        Nessuno,

        Interno,
        
        Esterno,
    }
}
