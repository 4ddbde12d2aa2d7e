/*
 * Int codes 0 to 5; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoOperatoreFiltro
    {
        Nessuno = 0,

        Uguale = 1,

        NonUguale = 2,

        Maggiore = 3,

        Minore = 4,

        Compreso = 5
    }
}
