/*
 * Int codes 0 to 4; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoDefaultContropartitaPercipiente
    {
        Nessuno = 0,

        Fornitore = 1,

        CausalePercipiente = 2,

        Proprieta = 3,

        Servizi = 4
    }
}
