/*
 * Runs a sync through SyncEngine.SyncDb with true and a new MessageList, then passes that list to
 * the callback if one is given. The XML command is never read, and Dispose does nothing.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.Online {

    public class SyncJob : IJob, IDisposable {
        public void Run(string xmlCommand, Action<MessageList> callback) {
            MessageList messages = new MessageList();
            SyncEngine.SyncDb(true, messages);
            if (callback != null)
                callback(messages);
        }

        public void Dispose() {
            
        }
    }
}
