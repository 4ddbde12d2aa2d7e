/*
 * Exception that carries only the caller's message, with no extra data attached.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class ItemNotFoundException : Exception
    {
        public ItemNotFoundException(String message) : base(message)
        {
        }
    }
}
