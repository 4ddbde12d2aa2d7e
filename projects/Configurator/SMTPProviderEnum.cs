/*
 * Lists SMTP providers with explicit codes 0 to 3; None is the default.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public enum SMTPProviderEnum
    {
        None = 0,
        Gmail = 1,
        Outlook =2,
        Yahoo = 3
    }
}
