/*
 * Int codes 0 to 6; Nessuno is 0. Fornitore (5) is a separate value from FornitoreCliente (1).
 */
namespace Pellarex.Enum
{
    public enum TipoDefaultContropartita
    {
        Nessuno = 0,

        FornitoreCliente = 1,

        Articolo = 2,

        Azienda = 3,

        Proprieta = 4,
        Fornitore = 5,
        TipoDocumento = 6
    }
}
