/*
 * Signature for showing a message with buttons and returning the user's answer.
 */
using Pellarex.EstroAF;
using System;

namespace OndaSetup.Managers
{
    public delegate UserMessageResult ShowUserMessageDelegate(MessageItem message, UserMessageButton button, Exception exception = null);
}
