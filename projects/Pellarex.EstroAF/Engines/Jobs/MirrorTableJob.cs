/*
 * Runs the mirror table engine and passes its messages to the callback when one is given;
 * xmlCommand is not read.
 */
using System;

namespace Pellarex.EstroAF.Engines.Jobs
{
    public class MirrorTableJob : IJob
    {
        public void Run(string xmlCommand, Action<MessageList> callback)
        {
            MessageList messages = new MessageList();

            messages = new Pellarex.EstroAF.Core.MirrorTableJobEngine().Run();

            if (callback != null)
            {
                callback(messages);
            }
        }

        public void Dispose()
        {
        }
    }
}
