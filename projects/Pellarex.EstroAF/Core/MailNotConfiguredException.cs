/*
 * Exception that carries only the caller's message, with no extra data attached.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class MailNotConfiguredException : Exception
    {
        public MailNotConfiguredException(String message) : base(message)
        {
        }
    }
}
