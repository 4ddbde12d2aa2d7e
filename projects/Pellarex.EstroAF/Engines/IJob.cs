/*
 * Disposable job that runs an XML command and reports a MessageList through a callback.
 */
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF.Engines
{
    public interface IJob : IDisposable
    {
        void Run(string xmlCommand, Action<MessageList> callback);
    }
}
