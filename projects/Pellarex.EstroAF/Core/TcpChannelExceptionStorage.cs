/*
 * Keeps a short-lived, lock-guarded list of exceptions raised while creating named channels, so a
 * later caller can fetch the failure for a channel. Entries count as fresh for 60 seconds,
 * measured with ToIt on UTC time.
 */
using System.Collections.Generic;

using global::System;

using global::System.Threading;

using global::System.Linq;


namespace Pellarex.EstroAF.Core
{
    public static class TcpChannelExceptionStorage
    {
        private static readonly Object mChannelExceptionSyncObject = new object();
        private static List<CreateChannelAttempt> mTcpExceptionList = new List<CreateChannelAttempt>();

        public static void Add(string channelName, Exception ex)
        {
            lock (mChannelExceptionSyncObject)
            {
                mTcpExceptionList.Add(new CreateChannelAttempt() { Date=DateTime.UtcNow.ToIt(), Channel = channelName, Exception = ex });
            }
        }

        public static Exception Get(string channel)
        {
            CreateChannelAttempt elementFound = null;

            lock (mChannelExceptionSyncObject)
            {
                // Returns and removes the first fresh entry for the channel, so each recorded
                // exception is handed out once; older entries are ignored.
                elementFound = mTcpExceptionList.FirstOrDefault(a=>a.Channel == channel && (DateTime.UtcNow.ToIt() - a.Date).TotalSeconds <=60);

                if (elementFound!=null)
                {
                    mTcpExceptionList.Remove(elementFound);
                }
            }

            if (elementFound == null)
            {
                return null;
            }

            return elementFound.Exception;
        }

        public static void Clear(string channel)
        {
            lock (mChannelExceptionSyncObject)
            {
                // Removes only entries older than 60 seconds for the channel, leaving fresh ones
                // for Get.
                mTcpExceptionList.RemoveAll(a=> a.Channel == channel && (DateTime.UtcNow.ToIt() - a.Date).TotalSeconds > 60);
            }
        }

        class CreateChannelAttempt
        {
            public DateTime Date { get; set; }
            public string Channel { get; set; }
            public string OriginalProtocol { get; set; }
            public Exception Exception { get; set; }
        }
    }
}
