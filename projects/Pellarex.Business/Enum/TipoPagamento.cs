/*
 * Int codes 0 to 9. Nessuno is 6, so the default value 0 is Contante, not Nessuno.
 */
namespace Pellarex.Enum
{
    public enum TipoPagamento
    {
        Contante = 0,

        CartaDiCredito = 1,

        Assegno = 2,

        POS = 3,

        NonRiscosso = 4,

        BuoniPasto = 5,

        Nessuno = 6,
        PaypalPrepaid = 7,
        Bonifico = 8,
        AltroPagamento = 9,
    }
}
