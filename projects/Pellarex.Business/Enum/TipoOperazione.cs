/*
 * Three int codes; Nessuna (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazione
    {
        Nessuna = 0,

        Modifica = 1,

        Cancellazione = 2
    }
}
