/*
 * Turns property changes of a bindable entity into plain or slave data-change events for the UI
 * manager and its widgets. SubscribeChangedEvent hooks the entity's PropertyChanged and
 * PropertyChanging events. The changed handler takes any old value waiting in the shared
 * mOldValueStorage and compares it with the new one. While notifications are enabled, it posts the
 * raise onto the single-thread data-changed context. UnscribeChangedEvent must undo the
 * subscription before the notifier goes away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Pellarex.EstroAF;
using System.Data.Common;
using System.Threading;
namespace Pellarex.EstroAF.Core
{
    public class BindableEntityChangedNotifier : AbstractManagerNotifier
    {
        /// <summary>
        /// Root notifier, with no source property and no parent notifier.
        /// </summary>
        public BindableEntityChangedNotifier(IBindableEntity source, SingleThreadSynchronizationContext dataChangedSynchronizationContext)
            : base(source, null, null, dataChangedSynchronizationContext)
        { }

        /// <summary>
        /// Nested notifier for an entity reached through sourceProperty under parentNotifier.
        /// </summary>
        public BindableEntityChangedNotifier(IBindableEntity source, System.ComponentModel.PropertyDescriptor sourceProperty, INotifyChangedToUIManager parentNotifier, SingleThreadSynchronizationContext dataChangedSynchronizationContext)
            : base(source, sourceProperty, parentNotifier, dataChangedSynchronizationContext)
        { }

        /// <summary>
        /// Direct cast of the base Source: null stays null, and any other source that is not an
        /// IBindableEntity throws InvalidCastException.
        /// </summary>
        private IBindableEntity BindableEntitySource
        {
            get
            {
                return (IBindableEntity)Source;
            }
        }

        /// <summary>
        /// Skipped when there is no source, so a null entity is never subscribed.
        /// </summary>
        protected override void SubscribeChangedEvent()
        {
            if (BindableEntitySource != null)
            {
                BindableEntitySource.PropertyChanged += new PropertyChangedEventHandler(mSource_PropertyChanged);
                BindableEntitySource.PropertyChanging += new PropertyChangingEventHandler(OnPropertyChanging);
            }
        }

        private void mSource_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes that arrive while the notifier is being disposed are dropped.
            if (IsDisposing) return;

            object oldValue = null, newValue = null;
            string property = e.PropertyName;

            newValue = BindableEntitySource.Properties[e.PropertyName];

            // The old value is consumed here, so a second change with no newly stored value
            // reports null as its old value.
            OperateOnOldValueStorage(() =>
            {
                if (mOldValueStorage.ContainsKey(property))
                {
                    oldValue = mOldValueStorage[property];
                    //Prendo il vecchio valore
                    mOldValueStorage.Remove(property);
                }
            });

            if (EnableChangeNotification)
            {
                // Notifies when the string forms differ, or when the new value is a non-null
                // reference to a different instance. For example, old 5 and new 5 both give "5"
                // and are a value type, so nothing is raised, while two distinct list objects
                // always notify; null to null gives "" both ways and no event.
                if (Convert.ToString(newValue) != Convert.ToString(oldValue) ||
                               (newValue != null && !newValue.GetType().IsValueType && newValue != oldValue))
                {
                    // Control descriptor state is captured now, on the calling thread, and travels
                    // as the posted State; it is null when no provider is set.
                    var cds = mDataChangedSynchronizationContext.GetControlDescriptorState?.Invoke();

                    SyncContextExt.SafePost(mDataChangedSynchronizationContext, new DelegateExecutionArguments
                    {
                        DelegateAction = new SendOrPostCallback(state =>
                        {
                            // Checked again because disposal can start between posting and
                            // execution.
                            if (IsDisposing) return;

                            DataSlaveChangedEventArgs args = null;
                            var eargs = new DataChangedEventArgs { OldValue = oldValue, Property = property };

                            try
                            {
                                // Turned off while handlers run, so a property they set on this
                                // entity goes through the else branch below: widget events only,
                                // raised synchronously, with no further post.
                                EnableChangeNotification = false;

                                if (string.IsNullOrEmpty(SlaveName))
                                {
                                    // In both branches the widget event is raised before the
                                    // manager-level one.
                                    OnWidgetDataChanged(eargs);
                                    OnDataChanged(eargs);
                                }
                                else
                                {
                                    // Slave events also carry the entity as CurrentItem and
                                    // SlaveName as DataSlave.
                                    args = new DataSlaveChangedEventArgs { CurrentItem = BindableEntitySource, DataSlave = SlaveName, OldValue = oldValue, Property = property };
                                    OnWidgetDataSlaveChanged(args);
                                    OnDataSlaveChanged(args);
                                }
                                EnableChangeNotification = true;
                            }
                            catch (Exception ex)
                            {
                                // Context is attached and the exception is rethrown with its
                                // original stack, and the finally block still turns notification
                                // back on.
                                ex.AddInfo("SlaveName", SlaveName ?? "nd");
                                ex.AddInfo("Property", property ?? "nd");
                                if (!string.IsNullOrEmpty(SlaveName))
                                {
                                    ex.AddDebugData("BindableEntitySource: " + (BindableEntitySource == null ? "nd" : BindableEntitySource.GetType().FullName));
                                }
                                throw;
                            }
                            finally
                            {
                                EnableChangeNotification = true;
                            }
                        }),
                        RaiseAllDelegateExecuted = true,
                        State = cds
                    });

                    return;
                }
            }
            else
            {
                // With notifications off there is no comparison and no post: widget events fire at
                // once on this thread, even when the value is unchanged.
                if (string.IsNullOrEmpty(SlaveName))
                {
                    var args = new DataChangedEventArgs { OldValue = oldValue, Property = property };
                    OnWidgetDataChanged(args);
                }
                else
                {
                    var args = new DataSlaveChangedEventArgs { CurrentItem = BindableEntitySource, DataSlave = SlaveName, OldValue = oldValue, Property = property };
                    OnWidgetDataSlaveChanged(args);
                }
            }
        }

        /// <summary>
        /// Mirrors SubscribeChangedEvent; a handler left attached would keep the entity calling
        /// into this notifier.
        /// </summary>
        protected override void UnscribeChangedEvent()
        {
            if (BindableEntitySource != null)
            {
                BindableEntitySource.PropertyChanged -= mSource_PropertyChanged;
                BindableEntitySource.PropertyChanging -= OnPropertyChanging;
            }
        }

        /// <summary>
        /// Replacing the source needs no type-specific work here.
        /// </summary>
        protected override void UpdateSourceCore(object source)
        {
        }

        public override NotifierType Type
        {
            get
            {
                return NotifierType.BindableEntity;
            }
        }
    }
}
