using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// The badge in a window's title area that collects the messages the window shows to the
    /// user. StoreMessage adds them and raises the notification (IsNotifying), Hide lowers it,
    /// Clear forgets everything. A click lowers the notification and raises OnShowMessages with
    /// the stored messages, which the window shows in a WindowMessageListUC.
    /// </summary>
    public class WindowMessageBadge : Button, IDisposable
    {
        public static readonly DependencyProperty MessageCountProperty =
            DependencyProperty.Register("MessageCount", typeof(int), typeof(WindowMessageBadge), new PropertyMetadata(0));

        public static readonly DependencyProperty IsNotifyingProperty =
            DependencyProperty.Register("IsNotifying", typeof(bool), typeof(WindowMessageBadge), new PropertyMetadata(false));

        private readonly List<BadgeMessageItem> mMessages = new List<BadgeMessageItem>();

        public event EventHandler<ShowMessagesRoutedEventArgs> OnShowMessages;

        public CancellationToken CancellationToken { get; set; } = CancellationToken.None;

        public int MessageCount
        {
            get { return (int)GetValue(MessageCountProperty); }
            private set { SetValue(MessageCountProperty, value); }
        }

        public bool IsNotifying
        {
            get { return (bool)GetValue(IsNotifyingProperty); }
            private set { SetValue(IsNotifyingProperty, value); }
        }

        /// <summary>
        /// Keeps every message of the list, all stamped with the same time. A null or empty list
        /// changes nothing.
        /// </summary>
        public void StoreMessage(IEnumerable<MessageItem> messageList)
        {
            if (messageList == null)
                return;

            int time = Environment.TickCount;
            int before = mMessages.Count;
            foreach (var message in messageList)
            {
                if (message != null)
                    mMessages.Add(new BadgeMessageItem { MessageItem = message, Time = time });
            }

            if (mMessages.Count != before)
            {
                MessageCount = mMessages.Count;
                IsNotifying = true;
            }
        }

        public void Hide()
        {
            IsNotifying = false;
        }

        public void Clear()
        {
            mMessages.Clear();
            MessageCount = 0;
            IsNotifying = false;
        }

        protected override void OnClick()
        {
            base.OnClick();
            IsNotifying = false;
            if (CancellationToken.IsCancellationRequested)
                return;
            OnShowMessages?.Invoke(this, new ShowMessagesRoutedEventArgs(new List<BadgeMessageItem>(mMessages)));
        }

        public void Dispose()
        {
            OnShowMessages = null;
            mMessages.Clear();
        }
    }
}
