/*
 * Int codes 0 to 7 with no gaps; Nessuno (0) is the default value of an unset field.
 */
namespace Pellarex.Enum
{
    public enum TipoOperazioneMargine
    {
        Nessuno = 0,

        Acquisto = 1,

        Spesa = 2,

        Vendita = 3,

        NotaDiCreditoEmessa = 4,

        SpesaNotaDiCreditoRicevuta = 5,

        NotaDiCreditoRicevuta = 6,
        VariaAliqOriginaria = 7,
    }
}
