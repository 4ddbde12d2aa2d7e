/*
 * Int codes 0 to 5; Nessuno (0) is the default value.
 */
namespace Pellarex.Enum
{
    public enum TipoDefaultContropartitaContabile
    {
        Nessuno = 0,

        FornitoreCliente = 1,

        Azienda = 2,

        Proprieta = 3,
        Generico = 4,
        Merci = 5,
    }
}
