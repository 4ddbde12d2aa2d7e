/*
 * Defines the toast message that the notifier shows. It builds the library MessageOptions from the
 * custom options and creates an ESNotificationDisplayPart with the same options. It also routes
 * body clicks and close-button clicks to the user callbacks, passing the options' Context. A body
 * click invokes ClickCallback and then closes the notification. Close also disposes the message,
 * which drops the options and disposes the display part.
 */
using ToastNotifications.Core;
using ToastNotifications.Messages.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ESNotificationMessage : MessageBase<ESNotificationDisplayPart>, System.IDisposable
    {
        private ESNotificationOptions mOptions;

        /// <summary>
        /// When options is null, FontSize stays null and ShowCloseButton is false; the callbacks
        /// are static, so the message instance arrives through the NotificationBase argument.
        /// </summary>
        public ESNotificationMessage(string message, ESNotificationOptions options)
            : base(message, new MessageOptions
            {
                NotificationClickAction = NotificationClickCallback,
                CloseClickAction = CloseClickCallback,
                FontSize = options?.MessageFontSize,
                FreezeOnMouseEnter = true,
                ShowCloseButton = options?.ShowCloseButton ?? false,
                UnfreezeOnMouseLeave = true,
            })
        {
            mOptions = options;
        }

        public override void Close()
        {
            base.Close();
            ((System.IDisposable)this).Dispose();
        }

        protected override ESNotificationDisplayPart CreateDisplayPart()
        {
            return new ESNotificationDisplayPart(this, mOptions);
        }

        /// <summary>
        /// Does nothing; the display part takes its styling from the options itself in
        /// OnApplyTemplate.
        /// </summary>
        protected override void UpdateDisplayOptions(ESNotificationDisplayPart displayPart, MessageOptions options)
        {
        }

        private static void NotificationClickCallback(NotificationBase obj)
        {
            ESNotificationMessage notification = obj as ESNotificationMessage;
            // The guard checks the library Options, while the callback reads mOptions; after
            // disposal mOptions is null and the null-conditional stops the callback.
            if (notification != null && notification.Options != null)
            {
                notification.mOptions?.ClickCallback?.Invoke(new ESNotificationMessageArg
                {
                    Context = notification.mOptions.Context,
                    CloseNotification = false,
                });

                // Close runs after the callback, so the callback still sees the options and its
                // Context.
                notification.Close();
            }
        }

        private static void CloseClickCallback(NotificationBase obj)
        {
            ESNotificationMessage notification = obj as ESNotificationMessage;
            if (notification != null && notification.Options != null)
            {
                // Unlike the body click, this path invokes only CloseCallback and does not call
                // Close.
                notification.mOptions?.CloseCallback?.Invoke(new ESNotificationMessageArg
                {
                    Context = notification.mOptions.Context,
                    CloseNotification = false,
                });
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Drops the options and disposes the display part once; the null-conditional cast skips a
        /// display part that is missing or not disposable.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    mOptions = null;
                    (this.DisplayPart as System.IDisposable)?.Dispose();
                }
                disposedValue = true;
            }
        }
        void System.IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
