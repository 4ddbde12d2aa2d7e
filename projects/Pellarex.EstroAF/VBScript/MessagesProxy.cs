/*
 * Builds a MessageItem from script text and a numeric message type.
 */
namespace Pellarex.EstroAF.VBScript
{
    public class MessagesProxy
    {
        public MessageItem CreateMessage(string message, int messageType)
        {
            MessageType _messageType = MessageType.Error;
            // Any integer text parses, even undefined values, so the Error default is always
            // replaced.
            System.Enum.TryParse<MessageType>(messageType.ToString(), out _messageType);
            return new MessageItem("{0}", -1, _messageType, message);
        }
    }
}
