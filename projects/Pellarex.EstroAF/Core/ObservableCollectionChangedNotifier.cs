/*
 * Reports property changes on the bindable entities held in a list source. The list is taken from
 * IListSource.GetList as an IBindingList. Its ListChanged event, plus each item's PropertyChanging
 * and PropertyChanged, are hooked, and items added later are hooked too. On PropertyChanged the
 * new value is read through IFieldAccessor and the old one is taken from mOldValueStorage. A
 * changed value is posted to the synchronization context as a widget plus data-slave notification.
 * When notification is off, or the sender is already inside its own notification, only the widget
 * notification is raised, immediately and without comparing values. UpdateSourceCore swaps in a
 * new source through SetSource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class ObservableCollectionChangedNotifier : AbstractManagerNotifier
    {
        /// <summary>
        /// The binding list obtained from the source. When it is null, subscribing and
        /// unsubscribing do nothing.
        /// </summary>
        private IBindingList mSourceList = null;
        /// <summary>
        /// The original source object. UnscribeChangedEvent checks it for IListTrackingDelete.
        /// </summary>
        private object mSource = null;
        private List<object> mNotifingObjects = new List<object>();

        public ObservableCollectionChangedNotifier(
            object source,
            PropertyDescriptor sourceProperty,
            INotifyChangedToUIManager parentNotifier,
            SingleThreadSynchronizationContext dataChangedSynchronizationContext)
            : base(source, sourceProperty, parentNotifier, dataChangedSynchronizationContext)
        {
            SetSource(source);
        }

        private void SetSource(object source)
        {
            // A null source gives a null mSourceList through "?.". A source that is not an
            // IListSource, or whose list is not an IBindingList, throws InvalidCastException.
            mSourceList = (System.ComponentModel.IBindingList)((System.ComponentModel.IListSource)source)?.GetList();
            mSource = source;
        }

        protected override void SubscribeChangedEvent()
        {
            if (mSourceList != null)
            {
                mSourceList.ListChanged += BindableListSource_ListChanged;
                // ToList takes a snapshot before subscribing. Cast throws if any item is not an
                // IBindableEntity.
                foreach (var item in mSourceList.Cast<Pellarex.EstroAF.IBindableEntity>().ToList())
                    ItemSubscribeChangedEvent(item);
            }
        }
        private void BindableListSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (IsDisposing)
                return;
            IBindableEntity newEntry = null;

            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    newEntry = (IBindableEntity)((System.Collections.IList)sender)[e.NewIndex];
                    ItemSubscribeChangedEvent(newEntry);
                    break;
                // Deleted items keep their handlers until UnscribeChangedEvent, which reaches them
                // through IListTrackingDelete.GetAll when the source supports it.
                case ListChangedType.ItemDeleted:
                    break;
                case ListChangedType.ItemMoved:
                    break;
                case ListChangedType.ItemChanged:
                    break;
                case ListChangedType.Reset:
                    // Each item is unsubscribed and then resubscribed, so it ends with exactly one
                    // pair of handlers. Removing a handler that was never added has no effect.
                    foreach (var item in mSourceList.Cast<IBindableEntity>().ToList())
                    {
                        ItemUnscribeChangedEvent(item);
                        ItemSubscribeChangedEvent(item);
                    }
                    break;
                default:
                    break;
            }
        }

        private void ItemSubscribeChangedEvent(IBindableEntity listItem)
        {
            listItem.PropertyChanging += new PropertyChangingEventHandler(OnPropertyChanging);
            listItem.PropertyChanged += new PropertyChangedEventHandler(ListItem_PropertyChanged);
        }

        private void ListItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDisposing)
                return;

            string sPropertyName = e.PropertyName;
            object objOriginalValue = null;
            object objNewValue = null;
            // Read original value
            IFieldAccessor accessSender = sender as IFieldAccessor;
            sPropertyName = e.PropertyName;
            // accessSender is null when the sender is not an IFieldAccessor.
            objNewValue = accessSender.Properties[sPropertyName];
            this.OperateOnOldValueStorage(() =>
            {
                if (mOldValueStorage.ContainsKey(sPropertyName))
                {
                    objOriginalValue = mOldValueStorage[sPropertyName];
                    mOldValueStorage.Remove(sPropertyName);
                }
            });


            // Create event argument
            DataSlaveChangedEventArgs dataSlaveChangeArg = new DataSlaveChangedEventArgs()
            {
                CurrentItem = accessSender,
                DataSlave = this.SlaveName,
                OldValue = objOriginalValue,
                Property = sPropertyName
            };

            // 1) Notificare figlio del cambiamento
            if (this.EnableChangeNotification && !mNotifingObjects.Contains(sender))
            {
                // Values are compared as strings, so an old 3 and a new "3" both become "3" and
                // nothing is posted.
                if (Convert.ToString(objNewValue) != Convert.ToString(objOriginalValue))
                {
                    if (string.IsNullOrEmpty(SlaveName))
                    {
                        throw new NotSupportedException();
                    }
                    else
                    {
                        var state = mDataChangedSynchronizationContext.GetControlDescriptorState?.Invoke();
                        mDataChangedSynchronizationContext.SafePost(new DelegateExecutionArguments()
                        {
                            DelegateAction = new SendOrPostCallback(x =>
                            {
                                if (this.IsDisposing || mNotifingObjects == null)
                                    return;
                                try
                                {
                                    mNotifingObjects.Add(sender);
                                    // Widget listeners are notified before data-slave listeners,
                                    // and both calls happen inside the re-entrancy guard.
                                    this.OnWidgetDataSlaveChanged(dataSlaveChangeArg);
                                    this.OnDataSlaveChanged(dataSlaveChangeArg);
                                }
                                catch (Exception ex)
                                {
                                    ex.AddInfo("SlaveName", SlaveName);
                                    ex.AddDebugData("sender: " + (sender == null ? "nd" : sender.GetType().FullName));
                                    throw;
                                }
                                finally
                                {
                                    mNotifingObjects.Remove(sender);
                                }
                            }),
                            RaiseAllDelegateExecuted = true,
                            State = state
                        });
                    }
                }
            }
            else
            {
                // This path is reached when notification is disabled or the sender is already
                // being notified. It raises only the widget notification, synchronously, whether
                // or not the value changed.
                if (string.IsNullOrEmpty(SlaveName))
                {
                    throw new NotSupportedException();
                }
                else
                {
                    this.OnWidgetDataSlaveChanged(dataSlaveChangeArg);
                }
            }
        }

        protected override void UnscribeChangedEvent()
        {
            if (mSourceList != null)
            {
                mSourceList.ListChanged -= BindableListSource_ListChanged;
                var iListTrackingDelete = mSource as IListTrackingDelete;
                // Using GetAll lets items already removed from the list also lose their handlers.
                if (iListTrackingDelete != null)
                    foreach (IBindableEntity item in iListTrackingDelete.GetAll().Cast<IBindableEntity>().ToList())
                        ItemUnscribeChangedEvent(item);
                else
                    foreach (IBindableEntity item in mSourceList.Cast<IBindableEntity>().ToList())
                        ItemUnscribeChangedEvent(item);
            }
        }

        private void ItemUnscribeChangedEvent(IBindableEntity item)
        {
            item.PropertyChanging -= new PropertyChangingEventHandler(OnPropertyChanging);
            item.PropertyChanged -= new PropertyChangedEventHandler(ListItem_PropertyChanged);
        }

        protected override void UpdateSourceCore(object source)
        {
            SetSource(source);
        }

        public override NotifierType Type
        {
            get
            {
                return NotifierType.ObservableListSource;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first, and then this class's own list and source
            // references are released.
            base.Dispose(disposing);
            if (disposing)
            {
                mNotifingObjects.Clear();
                mSourceList = null;
                mSource = null;
            }
        }
    }
}
