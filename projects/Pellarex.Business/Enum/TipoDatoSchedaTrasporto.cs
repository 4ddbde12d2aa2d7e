/*
 * Int codes 0 to 7; Vettore is 0, so an unset value selects Vettore.
 */
namespace Pellarex.Enum
{
    public enum TipoDatoSchedaTrasporto
    {
        Vettore = 0,

        Committente = 1,

        Proprietario = 2,

        Caricatore = 3,

        Azienda = 4,
        Destinatario = 5,
        Mittente = 6,
        AzzeraBlocco = 7,
    }
}
