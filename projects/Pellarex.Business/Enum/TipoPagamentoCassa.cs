/*
 * Nessuno is 0, followed by six members whose name suffixes match their values 1 to 6.
 */
namespace Pellarex.Enum
{
    public enum TipoPagamentoCassa
    {
        Nessuno = 0,

        TipoPagamento1 = 1,

        TipoPagamento2 = 2,

        TipoPagamento3 = 3,

        TipoPagamento4 = 4,

        TipoPagamento5 = 5,

        TipoPagamento6 = 6,
    }
}
