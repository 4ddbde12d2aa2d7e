/*
 * Derives from AbstractManagerNotifier but leaves every hook empty: subscribing, unsubscribing and
 * source updates do nothing, and its type is reported as UnKnown.
 */
using Pellarex.EstroAF;
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Meets the notifier contract while subscribing to nothing, so it never raises changes of its
    /// own.
    /// </summary>
    public class FakeNotifier : AbstractManagerNotifier
    {
        public FakeNotifier(
            object source,
            PropertyDescriptor sourceProperty,
            INotifyChangedToUIManager parentNotifier,
            SingleThreadSynchronizationContext dataChangedSynchronizationContext)
            : base(source, sourceProperty, parentNotifier, dataChangedSynchronizationContext)
        {

        }

        protected override void SubscribeChangedEvent()
        {

        }

        protected override void UnscribeChangedEvent()
        {
        }

        /// <summary>
        /// The new source is ignored here, and since nothing was ever subscribed, nothing needs
        /// re-subscribing.
        /// </summary>
        protected override void UpdateSourceCore(object source)
        {
        }

        public override NotifierType Type
        {
            get
            {
                // The other notifiers shown report SmartTable or ObservableListSource instead.
                return NotifierType.UnKnown;
            }
        }
    }
}
