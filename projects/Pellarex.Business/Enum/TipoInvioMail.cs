/*
 * Int codes 0 to 3: Nessuno first, then To, Cc and Bcc.
 */
namespace Pellarex.Enum
{
    public enum TipoInvioMail
    {
        Nessuno = 0,

        To = 1,

        Cc = 2,

        Bcc = 3
    }
}
