/*
 * Passes an exception across a process boundary inside a MessageList. AddException encodes the
 * message, stack trace, type name and serialized Data as four error items, each starting with a
 * shared marker prefix plus a field tag. ContainsError detects the marker, and Get decodes the
 * items back into a ServerException and removes them from the list. Line breaks in the stack trace
 * are replaced by a token so each item stays on one line.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Data;
namespace Pellarex.EstroAF.Core
{
    public static class OutOfProcessHelper
    {
        const string PREFIX = "@@WZDJB@@";
        const string MESSAGE = "Message@@";
        const string STACKTRACE = "StackTrace@@";
        const string TYPE = "Type@@";
        const string DATA = "Data@@";
        public static void AddException(Exception ex, MessageList messages)
        {
            messages.Add(new MessageItem(PREFIX + MESSAGE + ex.Message, -1, MessageType.Error));
            // Expects an exception that has been thrown, since StackTrace is null on one that
            // never was.
            messages.Add(new MessageItem(PREFIX + STACKTRACE + ex.StackTrace.Replace(Environment.NewLine, "_#R#N_"), -1, MessageType.Error));
            messages.Add(new MessageItem(PREFIX + TYPE + ex.GetType().FullName, -1, MessageType.Error));
            messages.Add(new MessageItem(PREFIX + DATA + SerializeHelper.DataContractSerialize(ex.Data, false), -1, MessageType.Error));
        }
        public static bool ContainsError(MessageList messages)
        {
            return messages.FirstOrDefault(a => a.Text.StartsWith(PREFIX)) != null;
        }
        /// <summary>
        /// Each marked item is checked against the four field prefixes. A later item with the same
        /// tag overwrites an earlier one, and a tag missing from the list leaves null for that
        /// field of the ServerException. All marked items are removed, so a second call finds none.
        /// </summary>
        public static ServerException Get(MessageList messages)
        {
            string messageString = null;
            string stackTrace = null;
            string type = null;
            string data = null;
            string returnStr = null;
            var msgToRemove = messages.Where(a => a.Text.StartsWith(PREFIX)).ToList();
            foreach (MessageItem item in msgToRemove)
            {
                string val = item.Text;
                if (TryGetIfMatchPrefix(val, PREFIX + MESSAGE, out returnStr))
                {
                    messageString = returnStr;
                }
                if (TryGetIfMatchPrefix(val, PREFIX + STACKTRACE, out returnStr))
                {
                    // Restores the line breaks that AddException encoded.
                    stackTrace = returnStr.Replace("_#R#N_", Environment.NewLine);
                }
                if (TryGetIfMatchPrefix(val, PREFIX + TYPE, out returnStr))
                {
                    type = returnStr;
                }
                if (TryGetIfMatchPrefix(val, PREFIX + DATA, out returnStr))
                {
                    data = returnStr;
                }
            }
            messages.Remove(msgToRemove);
            return new ServerException(messageString, stackTrace, type, SerializeHelper.DataContractDeserialize(data) as System.Collections.IDictionary);
        }
        /// <summary>
        /// When the text starts with the prefix, value is the text after it: PREFIX + TYPE followed
        /// by a type name yields just that type name.
        /// </summary>
        private static bool TryGetIfMatchPrefix(string messageText, string fullPrefix, out string value)
        {
            value = null;
            if (messageText.StartsWith(fullPrefix))
            {
                value = messageText.Substring(fullPrefix.Length);
                return true;
            }
            return false;
        }
    }
}
