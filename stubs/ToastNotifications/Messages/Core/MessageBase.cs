// Stand-in for ToastNotifications.Messages.Core.MessageBase (ToastNotifications, not served by any
// package registry): a text toast whose display part is made by the subclass.
using ToastNotifications.Core;

namespace ToastNotifications.Messages.Core
{
    public abstract class MessageBase<TDisplayPart> : NotificationBase where TDisplayPart : NotificationDisplayPart
    {
        private TDisplayPart mDisplayPart;

        protected MessageBase(string message, MessageOptions options) : base(message, options)
        {
        }

        /// <summary>
        /// Made on first use, then given the options of the toast.
        /// </summary>
        public TDisplayPart DisplayPart
        {
            get
            {
                if (mDisplayPart == null)
                {
                    mDisplayPart = CreateDisplayPart();
                    UpdateDisplayOptions(mDisplayPart, Options);
                }
                return mDisplayPart;
            }
        }

        protected override NotificationDisplayPart DisplayPartCore
        {
            get { return DisplayPart; }
        }

        protected abstract TDisplayPart CreateDisplayPart();

        protected abstract void UpdateDisplayOptions(TDisplayPart displayPart, MessageOptions options);
    }
}
