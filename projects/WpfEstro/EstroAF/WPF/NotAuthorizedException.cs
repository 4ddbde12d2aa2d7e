using System;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Raised when the menu service refuses an operation on an item: the user has no permission
    /// for it or the licence does not include it. The message names the operation and the item.
    /// </summary>
    public class NotAuthorizedException : Exception
    {
        public NotAuthorizedException(string message)
            : base(message)
        {
        }
    }
}
