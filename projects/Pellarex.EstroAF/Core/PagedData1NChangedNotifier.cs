/*
 * Watches a paged master/slave source for edits to the items of its master and slave lists and
 * turns each edit into a DataSlaveChangedEventArgs. SubscribeChangedEvent hooks the source, each
 * list's ListChanged, the table behind a DataView, and each item's change events.
 * UnscribeChangedEvent detaches the same set, and replacing Master or Slave re-runs the pair. Old
 * values recorded in the inherited mOldValueStorage are consumed when an item reports its change.
 * Real changes are queued on the shared single-thread context, while mNotifingObjects keeps an
 * item's follow-up edits from being queued again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    public class PagedData1NChangedNotifier
        : AbstractManagerNotifier
    {
        /// <summary>
        /// Items whose posted notification is running on the worker. A change reported by one of
        /// them during that window raises only the widget event, synchronously. Dispose clears and
        /// nulls the list, and the posted delegate checks for that.
        /// </summary>
        private List<object> mNotifingObjects = new List<object>();

        // Lists that currently carry the handlers, so they can be released after Master or Slave
        // is replaced.
        private IBindingList mSubscribedMasterView;
        private IBindingList mSubscribedSlaveView;

        public PagedData1NChangedNotifier(
            IPagedData1N source
            , PropertyDescriptor sourceProperty
            , INotifyChangedToUIManager parentNotifier
            , SingleThreadSynchronizationContext dataChangedSynchronizationContext)
            : base(source, sourceProperty, parentNotifier, dataChangedSynchronizationContext)
        {
        }

        #region - Properties -

        private IPagedData1N PagedData1NSource
        {
            get
            {
                return (IPagedData1N)Source;
            }
        }

        #endregion

        #region - EventHander -

        /// <summary>
        /// Replacing Master tears down and rebuilds every subscription, including this handler and
        /// the slave hooks. Replacing Slave rebuilds only the slave hooks. Every property name is
        /// then passed on through RaiseNotifyPropertyChanged.
        /// </summary>
        private void source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDisposing)
            {
                return;
            }

            if (e.PropertyName == "Master")
            {
                // Unsubscribing first releases the list remembered in mSubscribedMasterView before
                // SubscribeChangedEvent overwrites that field with the new Master list.
                UnscribeChangedEvent();
                SubscribeChangedEvent();
            }

            if (e.PropertyName == "Slave")
            {
                UnscribeSlaveChangedEvent();
                SubscribeSlaveChangedEvent();
            }

            RaiseNotifyPropertyChanged(e.PropertyName);
        }

        #endregion

        #region - protected method -

        protected override void SubscribeChangedEvent()
        {
            if (PagedData1NSource != null)
            {
                ((INotifyPropertyChanged)PagedData1NSource).PropertyChanged += source_PropertyChanged;

                IList subscribedItems = null;
                // Master is cast directly to IListSource, so a Master that is not one throws
                // InvalidCastException. The resulting list is remembered so it can still be
                // released after Master is replaced.
                IBindingList view = ((IListSource)PagedData1NSource.Master).GetList() as IBindingList;
                mSubscribedMasterView = view;
                if (view != null)
                {
                    view.ListChanged += viewMaster_ListChanged;
                    subscribedItems = view;

                    var view_dataView = view as System.Data.DataView;
                    if (view_dataView != null)
                    {
                        // RowChanging feeds Table_RowChanging, which records a column's pre-edit
                        // value for ChangedNotifier_PropertyChanged to report as OldValue.
                        view_dataView.Table.RowChanging += Table_RowChanging;
                    }
                }

                if (subscribedItems != null)
                {
                    foreach (var item in subscribedItems)
                    {
                        ItemSubscribeChangedEvent(item);
                    }
                }

                SubscribeSlaveChangedEvent();
            }
        }

        /// <summary>
        /// Mirrors SubscribeChangedEvent. It takes the remembered master list first, then falls
        /// back to the list of Master.Data through IListSource, and then to Master.Data itself. It
        /// detaches every hook and finishes with the slave side.
        /// </summary>
        protected override void UnscribeChangedEvent()
        {
            if (PagedData1NSource != null)
            {
                ((INotifyPropertyChanged)PagedData1NSource).PropertyChanged -= source_PropertyChanged;

                IList subscribedItems = null;
                IBindingList view = mSubscribedMasterView ?? ((PagedData1NSource.Master.Data as IListSource)?.GetList() as IBindingList);
                mSubscribedMasterView = null;
                if (view == null)
                {
                    view = PagedData1NSource.Master.Data as IBindingList;
                }

                if (view != null)
                {
                    view.ListChanged -= viewMaster_ListChanged;
                    subscribedItems = view;

                    var view_dataView = view as System.Data.DataView;
                    if (view_dataView != null)
                    {
                        view_dataView.Table.RowChanging -= Table_RowChanging;
                    }
                }

                if (subscribedItems != null)
                {
                    // Items are copied first so the enumeration works on a snapshot even if the
                    // list changes while handlers are detached.
                    foreach (var item in subscribedItems.OfType<object>().ToList())
                    {
                        ItemUnscribeChangedEvent(item);
                    }
                }

                UnscribeSlaveChangedEvent();
            }
        }


        #region - Master Event Handling -

        /// <summary>
        /// Keeps item subscriptions in step with the master list. An added item gets handlers and a
        /// Reset re-hooks every item of Master.Data. Deleted, moved and changed items leave
        /// subscriptions as they are.
        /// </summary>
        private void viewMaster_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (IsDisposing)
            {
                return;
            }

            var view = sender as IList;
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    // NewIndex is the added item's position in the list that raised the event, so
                    // the item is read from the sender.
                    ItemSubscribeChangedEvent(view[e.NewIndex]);
                    break;
                case ListChangedType.Reset:
                    // Detaching before attaching leaves each item with one handler of each kind,
                    // because removing an absent handler does nothing. An item hooked once before
                    // the Reset is still hooked once after it, not twice.
                    foreach (var item in PagedData1NSource.Master.Data)
                    {
                        ItemUnscribeChangedEvent(item);
                        ItemSubscribeChangedEvent(item);
                    }
                    break;
                case ListChangedType.ItemDeleted:
                case ListChangedType.ItemMoved:
                case ListChangedType.ItemChanged:
                default:
                    break;
            }
        }

        /// <summary>
        /// Same as viewMaster_ListChanged but for the slave list; a Reset re-hooks the items of
        /// Slave.Data.
        /// </summary>
        private void viewSlave_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (IsDisposing)
            {
                return;
            }

            var view = sender as IList;
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    ItemSubscribeChangedEvent(view[e.NewIndex]);
                    break;
                case ListChangedType.Reset:
                    foreach (var item in PagedData1NSource.Slave.Data)
                    {
                        ItemUnscribeChangedEvent(item);
                        ItemSubscribeChangedEvent(item);
                    }
                    break;
                case ListChangedType.ItemDeleted:
                case ListChangedType.ItemMoved:
                case ListChangedType.ItemChanged:
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs before a DataRow change is committed. For a Change action it reads DataRow's
        /// LastChangedColumn property through ReflectionHelper to find the column being edited.
        /// </summary>
        private void Table_RowChanging(object sender, System.Data.DataRowChangeEventArgs e)
        {
            if (IsDisposing)
            {
                return;
            }

            if (e.Action == System.Data.DataRowAction.Change)
            {
                var lastChangedColumnProperty = ReflectionHelper.GetProperty(typeof(System.Data.DataRow), "LastChangedColumn");
                var lastChangedColumn = (System.Data.DataColumn)lastChangedColumnProperty.GetValue(e.Row);
                // The Current version is taken as the value before the edit.
                var rowChangingValue = e.Row[lastChangedColumn, System.Data.DataRowVersion.Current];

                // Storage is keyed by column name alone, and only the first value is kept until an
                // item reports the change. A Price column edited from 5 to 6 and then to 7 before
                // that report still holds 5.
                OperateOnOldValueStorage(() =>
                {
                    if (!mOldValueStorage.ContainsKey(lastChangedColumn.ColumnName))
                    {
                        mOldValueStorage.Add(lastChangedColumn.ColumnName, rowChangingValue);
                    }
                });
            }
        }

        #endregion

        #region - Slave Event Handling -

        /// <summary>
        /// Hooks the list obtained from Slave through IListSource, its DataView table if there is
        /// one, and each item in it, remembering the list in mSubscribedSlaveView.
        /// </summary>
        private void SubscribeSlaveChangedEvent()
        {
            IList subscribedItems = null;
            var view = ((IListSource)PagedData1NSource.Slave).GetList() as IBindingList;
            mSubscribedSlaveView = view;
            if (view != null)
            {
                view.ListChanged += viewSlave_ListChanged;
                subscribedItems = view;

                var view_dataView = view as System.Data.DataView;
                if (view_dataView != null)
                {
                    view_dataView.Table.RowChanging += Table_RowChanging;
                }
            }

            if (subscribedItems != null)
            {
                foreach (var item in subscribedItems)
                {
                    ItemSubscribeChangedEvent(item);
                }
            }
        }

        private void UnscribeSlaveChangedEvent()
        {
            IList subscribedItems = null;
            // Prefers the remembered slave list so hooks come off the list they were put on, even
            // after Slave is replaced. Otherwise it looks at Slave.Data.
            var view = mSubscribedSlaveView ?? ((PagedData1NSource.Slave.Data as IListSource)?.GetList() as IBindingList);
            mSubscribedSlaveView = null;
            if (view == null)
            {
                view = PagedData1NSource.Slave.Data as IBindingList;
            }

            if (view != null)
            {
                view.ListChanged -= viewSlave_ListChanged;
                subscribedItems = view;

                var view_dataView = view as System.Data.DataView;
                if (view_dataView != null)
                {
                    view_dataView.Table.RowChanging -= Table_RowChanging;
                }
            }

            if (subscribedItems != null)
            {
                foreach (var item in subscribedItems.OfType<object>().ToList())
                {
                    ItemUnscribeChangedEvent(item);
                }
            }
        }

        #endregion

        #region - Item Event Handling -
        /// <summary>
        /// Attaches only the interfaces the item implements: PropertyChanging goes to the inherited
        /// OnPropertyChanging and PropertyChanged goes to ChangedNotifier_PropertyChanged.
        /// </summary>
        private void ItemSubscribeChangedEvent(object item)
        {
            if (item is INotifyPropertyChanging valueChanging)
            {
                valueChanging.PropertyChanging += OnPropertyChanging;
            }

            if (item is INotifyPropertyChanged valueChanged)
            {
                valueChanged.PropertyChanged += ChangedNotifier_PropertyChanged;
            }
        }

        private void ItemUnscribeChangedEvent(object item)
        {
            if (item is INotifyPropertyChanging valueChanging)
            {
                valueChanging.PropertyChanging -= OnPropertyChanging;
            }

            if (item is INotifyPropertyChanged valueChanged)
            {
                valueChanged.PropertyChanged -= ChangedNotifier_PropertyChanged;
            }
        }

        /// <summary>
        /// Builds the event for one item property change and chooses how to raise it. When
        /// notification is enabled and the item is not already being notified, it posts only if the
        /// value's string form differs from the old value. Otherwise it raises just the widget
        /// event on the calling thread.
        /// </summary>
        private void ChangedNotifier_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsDisposing)
            {
                return;
            }

            string property = e.PropertyName;
            object oldValue = null;

            property = e.PropertyName;

            var propertyValue = TypeHelper.GetValue<object>(sender, property);

            // The stored old value is removed as it is read, so each recorded value is reported
            // once. With nothing stored, OldValue stays null.
            OperateOnOldValueStorage(() =>
            {
                if (mOldValueStorage.ContainsKey(property))
                {
                    oldValue = mOldValueStorage[property];
                    mOldValueStorage.Remove(property);
                }
            });

            var slaveInstance = new DataSlaveChangedEventArgs();

            slaveInstance.CurrentItem = sender;
            // An item found in Master.Data is reported under the master's name; anything else is
            // reported under the slave's name.
            if (IsMasterEntry(sender))
            {
                slaveInstance.DataSlave = PagedData1NSource.Master.Name;
            }
            else
            {
                slaveInstance.DataSlave = PagedData1NSource.Slave.Name;
            }
            slaveInstance.OldValue = oldValue;
            slaveInstance.Property = property;

            if (EnableChangeNotification && !mNotifingObjects.Contains(sender))
            {
                // String forms are compared, so an old value 5 and a new value "5" count as
                // unchanged and raise nothing. So do a null old value and an empty string, because
                // Convert.ToString(null) gives an empty string.
                if (Convert.ToString(propertyValue) != Convert.ToString(oldValue))
                {
                    // Control state is captured on the reporting thread and travels with the
                    // bundle. The context applies it through SetControlDescriptorState before
                    // running the delegate.
                    var state = mDataChangedSynchronizationContext.GetControlDescriptorState?.Invoke();

                    mDataChangedSynchronizationContext.SafePost(new DelegateExecutionArguments()
                    {
                        DelegateAction = x =>
                        {
                            // Runs later on the worker thread, so it rechecks disposal; Dispose
                            // may have nulled mNotifingObjects by then.
                            if (IsDisposing || mNotifingObjects == null)
                            {
                                return;
                            }

                            try
                            {
                                //
                                // NOTE:
                                // sender有出現在 OnDataSlaveChanged內，會立即更改mNotifingObjects
                                // 因此需要在InvokeAction執行前保存sender
                                //
                                mNotifingObjects.Add(sender);
                                OnWidgetDataSlaveChanged(slaveInstance);
                                OnDataSlaveChanged(slaveInstance);
                            }
                            catch (Exception ex)
                            {
                                // Adds the sender type, whether it is a master item and the slave
                                // name to the exception, then rethrows it.
                                ex.AddDebugData("sender: " + (sender == null ? "nd" : sender.GetType().FullName));

                                if (sender != null)
                                {
                                    ex.AddInfo("IsMasterEntry", IsMasterEntry(sender));

                                    if (slaveInstance != null)
                                    {
                                        ex.AddInfo("DataSlave", slaveInstance.DataSlave ?? "nd");
                                    }
                                }

                                throw;
                            }
                            finally
                            {
                                // Null-conditional because Dispose sets mNotifingObjects to null
                                // and can run while this delegate is executing.
                                mNotifingObjects?.Remove(sender);
                            }
                        },
                        RaiseAllDelegateExecuted = true,
                        State = state
                    });
                }
            }
            else
            {
                // Reached when notification is disabled or the item is already being notified.
                // Only the widget event is raised, synchronously, whether or not the value
                // changed.
                OnWidgetDataSlaveChanged(slaveInstance);
            }
        }

        #endregion

        private bool IsMasterEntry(object sender)
        {
            return PagedData1NSource.Master.Data.Contains(sender);
        }

        #endregion

        #region - AbstractManagerNotifier -

        public override NotifierType Type => NotifierType.PagedData1N;

        protected override void UpdateSourceCore(object source)
        {
        }

        /// <summary>
        /// Base disposal runs first; then mNotifingObjects is emptied and nulled, and delegates
        /// that run afterwards see the null and return.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                mNotifingObjects.Clear();
                mNotifingObjects = null;
            }
        }

        #endregion
    }
}
