/*
 * Checks validity against a MessageList, returning a bool, and exposes a settable IsValidated
 * flag.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.Interfaces
{
    public interface IValidationEntity
    {        
        bool CheckIsValid(MessageList messageList);

        bool IsValidated { get; set; }
    }
}
