// Stand-in for ToastNotifications.Lifetime.TimeAndCountBasedLifetimeSupervisor (ToastNotifications,
// not served by any package registry): closes each toast when its lifetime is over, and the oldest
// one when a new toast would pass the maximum count.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime.Clear;

namespace ToastNotifications.Lifetime
{
    public class TimeAndCountBasedLifetimeSupervisor : INotificationsLifetimeSupervisor
    {
        private readonly TimeSpan mNotificationLifetime;
        private readonly int mMaximumNotificationCount;
        private readonly List<KeyValuePair<INotification, DateTime>> mNotifications = new List<KeyValuePair<INotification, DateTime>>();
        private DispatcherTimer mTimer;

        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            mNotificationLifetime = notificationLifetime;
            mMaximumNotificationCount = maximumNotificationCount.Count;
        }

        public event Action<INotification> ShowNotificationRequested;
        public event Action<INotification> CloseNotificationRequested;

        public void UseDispatcher(Dispatcher dispatcher)
        {
            mTimer?.Stop();
            mTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(200), DispatcherPriority.Normal, OnTimerTick, dispatcher);
            mTimer.Stop();
        }

        public void PushNotification(INotification notification)
        {
            while (mNotifications.Count >= mMaximumNotificationCount)
            {
                CloseNotification(mNotifications[0].Key);
            }
            mNotifications.Add(new KeyValuePair<INotification, DateTime>(notification, DateTime.Now));
            ShowNotificationRequested?.Invoke(notification);
            mTimer?.Start();
        }

        public void CloseNotification(INotification notification)
        {
            int index = mNotifications.FindIndex(a => a.Key == notification);
            if (index < 0)
                return;
            mNotifications.RemoveAt(index);
            CloseNotificationRequested?.Invoke(notification);
            if (mNotifications.Count == 0)
                mTimer?.Stop();
        }

        public void ClearMessages(IClearStrategy clearStrategy)
        {
            foreach (var notification in clearStrategy.GetNotificationsToRemove(mNotifications.Select(a => a.Key)).ToList())
            {
                CloseNotification(notification);
            }
        }

        /// <summary>
        /// A toast frozen by the mouse over it starts its lifetime again instead of closing.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            foreach (var entry in mNotifications.ToList())
            {
                if (now - entry.Value < mNotificationLifetime)
                    continue;

                var options = (entry.Key as NotificationBase)?.Options;
                var displayPart = entry.Key.DisplayPart;
                if (options != null && options.FreezeOnMouseEnter && displayPart != null && displayPart.IsMouseOver)
                {
                    int index = mNotifications.IndexOf(entry);
                    mNotifications[index] = new KeyValuePair<INotification, DateTime>(entry.Key, options.UnfreezeOnMouseLeave ? now : DateTime.MaxValue - mNotificationLifetime);
                    continue;
                }
                CloseNotification(entry.Key);
            }
        }

        public void Dispose()
        {
            mTimer?.Stop();
            mTimer = null;
            mNotifications.Clear();
        }
    }
}
