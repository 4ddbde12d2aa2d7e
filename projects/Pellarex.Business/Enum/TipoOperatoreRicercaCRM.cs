/*
 * Int codes 0 to 3; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoOperatoreRicercaCRM
    {
        Nessuno = 0,

        And = 1,

        Or = 2,
        PLURIMIN = 3,
    }
}
