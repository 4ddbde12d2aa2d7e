/*
 * Int codes 0 to 4; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoProvenienzaRapportoCollaudo
    {
        Nessuno = 0,

        Interna = 1,

        FornitoreTerzista = 2,

        Cliente = 3,
        FornitoreClienteProprio = 4
    }
}
