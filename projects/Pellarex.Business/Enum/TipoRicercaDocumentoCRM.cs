/*
 * Int codes 0 to 6 for comparison operators; Nessuno (0) is the default.
 */
namespace Pellarex.Enum
{
    public enum TipoRicercaDocumentoCRM
    {
        Nessuno = 0,

        Uguale = 1,

        Diverso = 2,

        Maggiore = 3,

        MaggioreUguale = 4,

        Minore = 5,

        MinoreUguale = 6
    }
}
