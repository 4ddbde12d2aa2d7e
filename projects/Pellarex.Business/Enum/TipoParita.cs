/*
 * Three int codes; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoParita
    {
        Nessuno = 0,

        Citta = 1,

        Indirizzo = 2
    }
}
