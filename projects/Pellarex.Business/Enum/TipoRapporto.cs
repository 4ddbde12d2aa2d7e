/*
 * Int codes 0 to 11 with no gaps; Nessuno (0) is the default. Each value is explicit, so inserting
 * a member between others shifts none of them.
 */
namespace Pellarex.Enum
{
    public enum TipoRapporto
    {
        Nessuno = 0,

        Principale = 1,

        ContoCorrente = 2,

        Riba = 3,

        Rid = 4,

        Anticipo = 5,

        Factoring = 6,

        Promiscuo = 7,
        AnticipoFatturaScontoPrivilegiato = 8,
        Altro = 9,
        Finanziamento = 10,
        SalvaFinanziamentoSBF = 11,
    }
}
