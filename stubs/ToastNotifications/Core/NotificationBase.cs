// Stand-in for ToastNotifications.Core.NotificationBase (ToastNotifications, not served by any
// package registry): base of a toast with its text and options.
using System;
using System.Threading;

namespace ToastNotifications.Core
{
    public abstract class NotificationBase : INotification
    {
        private static int sLastId;
        private Action<INotification> mCloseAction;

        protected NotificationBase(string message, MessageOptions options)
        {
            Id = Interlocked.Increment(ref sLastId);
            Message = message;
            Options = options ?? new MessageOptions();
        }

        public int Id { get; }

        public string Message { get; }

        public MessageOptions Options { get; }

        NotificationDisplayPart INotification.DisplayPart
        {
            get { return DisplayPartCore; }
        }

        /// <summary>
        /// The display part of the concrete toast.
        /// </summary>
        protected abstract NotificationDisplayPart DisplayPartCore { get; }

        public void Bind(Action<INotification> closeAction)
        {
            mCloseAction = closeAction;
        }

        /// <summary>
        /// Removes the toast from the screen; before it is shown this does nothing.
        /// </summary>
        public virtual void Close()
        {
            var closeAction = mCloseAction;
            mCloseAction = null;
            closeAction?.Invoke(this);
        }
    }
}
