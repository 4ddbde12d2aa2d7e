/*
 * Three int codes; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoFornitore
    {
        Nessuno = 0,

        Preferenziale = 1,

        Ultimo = 2
    }
}
