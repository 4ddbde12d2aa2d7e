/*
 * Three int codes; Articolo is 0 and the default.
 */
namespace Pellarex.Enum
{
    public enum TipoOrdinamentoStampaArticoliCliFor
    {
        Articolo = 0,

        Controparte = 1,
        ArticoloCliente = 2
    }
}
