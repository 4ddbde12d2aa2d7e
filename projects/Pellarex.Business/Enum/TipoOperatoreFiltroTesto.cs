/*
 * Int codes 0 to 5; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoOperatoreFiltroTesto
    {
        Nessuno = 0,

        Uguale = 1,

        IniziaCon = 2,

        NonIniziaCon = 3,

        Contiene = 4,

        NonContiene = 5
    }
}
