/*
 * Provides one shared OnlineGatewaySingleton, created on first use, that carries a NextUpdateStart
 * time starting at DateTime.MinValue.
 */
using System;

namespace Pellarex.EstroAF.Online
{
    public class OnlineGatewaySingleton
    {
        private static OnlineGatewaySingleton mOnlineGatewaySingleton = null;
        private static readonly object mSyncObject = new object();

        public static OnlineGatewaySingleton Current
        {
            get
            {
                // The unlocked check skips the lock once the instance exists; the second check
                // inside the lock stops two threads that both saw null from creating two
                // instances.
                if (mOnlineGatewaySingleton == null)
                {
                    lock (mSyncObject)
                    {
                        if (mOnlineGatewaySingleton == null)
                        {
                            mOnlineGatewaySingleton = new OnlineGatewaySingleton();
                        }
                    }
                }

                return mOnlineGatewaySingleton;
            }
        }

        public DateTime NextUpdateStart { get; set; } = DateTime.MinValue;
    }
}
