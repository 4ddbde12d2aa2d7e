// Stand-in for ToastNotifications.Lifetime.MaximumNotificationCount (ToastNotifications, not served by
// any package registry): how many toasts may be on screen at once.
using System;

namespace ToastNotifications.Lifetime
{
    public sealed class MaximumNotificationCount
    {
        private MaximumNotificationCount(int count)
        {
            Count = count;
        }

        public int Count { get; }

        public static MaximumNotificationCount FromCount(int count)
        {
            if (count < 1)
                throw new ArgumentOutOfRangeException(nameof(count));
            return new MaximumNotificationCount(count);
        }

        public static MaximumNotificationCount UnlimitedNotifications()
        {
            return new MaximumNotificationCount(int.MaxValue);
        }
    }
}
